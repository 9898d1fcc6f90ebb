/*
 * Tests how a DataStoreObject looks up its properties by PropertyType. Each test builds its own
 * object with four properties: text, enum text, null and a list. The tests cover typed reads, the
 * two lookup styles and the dirty flag.
 */
using System;
using System.Collections.Generic;
using Ellelor.Halide;
using Xunit;

namespace Ellelor.Halide.Tests
{
    public class DataStoreObjectTests
    {
        /// <summary>
        /// Used to show that Value&lt;T&gt; turns the stored text "Active" into an enum member.
        /// </summary>
        private enum Status { Draft, Active }


        private static DataStoreObject MakeObject()
        {
            var o = new DataStoreObject("page");
            o.Properties.Add(new DataStoreProperty { PropertyType = "Age", Value = "42" });
            o.Properties.Add(new DataStoreProperty { PropertyType = "Status", Value = "Active" });
            o.Properties.Add(new DataStoreProperty { PropertyType = "Empty", Value = null });
            // A list-valued property, read back through List and GetList.
            o.Properties.Add(new DataStoreProperty { PropertyType = "Items", Value = new List<DataStoreProperty> { new DataStoreProperty { Value = 1 } } });
            return o;
        }


        [Fact]
        public void ReadsValuesByPropertyName()
        {
            var o = MakeObject();

            Assert.Equal("42", o["Age"].GetValue());
            Assert.Equal("42", o.Value("Age"));
            // The text "42" is converted to the requested int.
            Assert.Equal(42, o.Value<int>("Age"));
            Assert.Equal(Status.Active, o.Value<Status>("Status"));
            Assert.Equal(Status.Active, o.GetProperty("Status").GetValue<Status>());
            Assert.Single(o.List("Items"));
            // Assert.Same shows that both routes return the stored list itself.
            Assert.Same(o.List("Items"), o["Items"].GetList());
            Assert.True(o.HasProperty("Empty"));
            // HasProperty only needs the property to exist, while HasValue also needs a non-null
            // value.
            Assert.False(o.HasValue("Empty"));
            Assert.True(o.HasValue("Age"));
        }


        [Fact]
        public void MissingPropertiesAndNullsGiveDefaults()
        {
            var o = MakeObject();

            Assert.Null(o.GetProperty("Nope"));
            Assert.Equal(0, o.Value<int>("Nope"));
            // A null value converts to default(int), which is 0, just as a missing property does.
            Assert.Equal(0, o.Value<int>("Empty"));
            Assert.Equal(0, o["Empty"].GetValue<int>());
            // The indexer throws for a missing name, while GetProperty returns null for it.
            Assert.Throws<InvalidOperationException>(() => o["Nope"]);
        }


        [Fact]
        public void FailedConversionThrows()
        {
            var o = MakeObject();

            // Text that cannot become an int throws InvalidCastException instead of falling back
            // to the default.
            Assert.Throws<InvalidCastException>(() => o.Value<int>("Status"));
            Assert.Throws<InvalidCastException>(() => o["Status"].GetValue<int>());
        }


        [Fact]
        public void AssigningAValueMarksThePropertyDirty()
        {
            var p = new DataStoreProperty();
            Assert.False(p.IsDirty);

            // Assigning Value is enough to set IsDirty; no other call is needed.
            p.Value = 1;

            Assert.True(p.IsDirty);
        }
    }
}
