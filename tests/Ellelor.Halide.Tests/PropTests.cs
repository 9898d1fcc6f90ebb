/*
 * Tests the typed property classes built on DsProperty. Values and type flags must survive a
 * Newtonsoft JSON round trip. Empty or invalid constructor input stays untyped. Each Value setter
 * flags its own type alone, and BoolProp reads text held in Data.
 */
using System;
using Ellelor.Halide;
using Newtonsoft.Json;
using Xunit;

namespace Ellelor.Halide.Tests
{
    public class PropTests
    {
        private static T RoundTrip<T>(T prop)
        {
            // Serializes and deserializes the property as its own type T, so the derived Value
            // getter reads from the restored Data.
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(prop));
        }


        [Fact]
        public void ValuesSurviveJsonRoundTrip()
        {
            var id = Guid.NewGuid();

            var b = RoundTrip(new BoolProp("On", true));
            var g = RoundTrip(new GuidProp("Ref", id));
            var i = RoundTrip(new IntProp("Age", 42));
            // 5000000000 is beyond the int range, which checks that the long survives JSON without
            // being truncated.
            var l = RoundTrip(new LongProp("Views", 5000000000L));
            var t = RoundTrip(new TextProp("Title", "Hello"));

            Assert.True(b.Value);
            // Only the property's own flag is set.
            Assert.True(b.IsBool && !b.IsText);
            Assert.Equal(id, g.Value);
            Assert.True(g.IsGuid);
            Assert.Equal(42, i.Value);
            Assert.True(i.IsInt);
            Assert.Equal(5000000000L, l.Value);
            Assert.True(l.IsLong);
            Assert.Equal("Hello", t.Value);
            Assert.Equal("Title", t.Name);
            Assert.True(t.IsText);
        }


        [Fact]
        public void ConstructorsLeaveEmptyOrInvalidInputUntyped()
        {
            // Empty text, an unparsable guid and a null int all leave Value null and every type
            // flag false.
            var t = new TextProp("Title", "");
            var g = new GuidProp("Ref", "not a guid");
            var i = new IntProp("Age", (int?)null);

            Assert.Null(t.Value);
            Assert.False(t.IsText);
            Assert.Null(g.Value);
            Assert.False(g.IsGuid);
            Assert.Null(i.Value);
            Assert.False(i.IsInt);
        }


        [Fact]
        public void SettingAValueClearsOtherTypeFlags()
        {
            // The initializer runs after the constructor, so IsText is true alongside IsInt until
            // Value is assigned.
            var p = new IntProp("Age", 1) { IsText = true };

            // The setter clears every flag before setting IsInt.
            p.Value = 2;

            Assert.True(p.IsInt);
            Assert.False(p.IsText);
        }


        [Fact]
        public void NumberSetToNullReadsNull()
        {
            // Setting a number to null reads back as null, not 0.
            var i = new IntProp("Age", 1) { Value = null };
            var l = new LongProp("Views", 1L) { Value = null };

            Assert.Null(i.Value);
            Assert.Null(l.Value);
        }


        [Fact]
        public void BoolPropReadsTextData()
        {
            // Data "-1" reads as true, while "yes" reads as false.
            Assert.True(new BoolProp { Data = "-1" }.Value);
            Assert.False(new BoolProp { Data = "yes" }.Value);
        }
    }
}
