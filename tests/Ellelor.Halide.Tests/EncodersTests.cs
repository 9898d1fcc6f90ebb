/*
 * Tests the string, byte and Guid encoding extensions. The standard Base64 forms keep padding and
 * use "+" and "/". The URL-safe forms use "-" and "_" and drop the "=" padding. A Guid shrinks to
 * 22 characters and expands back to the same value.
 */
using System;
using Ellelor.Halide;
using Xunit;

namespace Ellelor.Halide.Tests
{
    public class EncodersTests
    {
        [Fact]
        public void EncodesAndDecodes()
        {
            var guid = Guid.NewGuid();

            Assert.Equal("aMOpPz4=", "hé?>".Base64Encode());
            Assert.Equal("hé?>", "aMOpPz4=".Base64DecodeToString());
            Assert.Equal(new byte[] { 0xfb, 0xff }, "+/8=".Base64DecodeToBytes());
            Assert.Equal("aMOpPz4", "hé?>".Base64UrlEncode());
            // Here the bytes that give "+/8=" in standard form give "-_8".
            Assert.Equal("-_8", new byte[] { 0xfb, 0xff }.Base64UrlEncode());
            Assert.Equal(new byte[] { 0xfb, 0xff }, "-_8".Base64UrlDecodeToBytes());
            Assert.Equal("hé?>", "aMOpPz4".Base64UrlDecodeToString());
            Assert.Equal(22, guid.ShrinkGuid().Length);
            Assert.Equal(guid, guid.ShrinkGuid().ExpandGuid());
        }


        [Fact]
        public void EmptyAndInvalidInput()
        {
            Assert.Equal("", "".Base64Encode());
            // Empty input decodes to null, not to an empty array.
            Assert.Null("".Base64DecodeToBytes());
            // "AAAA" is valid Base64 but does not decode to a Guid, so the result is null.
            Assert.Null("AAAA".ExpandGuid());
            // Five characters is an invalid Base64 length, and the URL decoder reports it as
            // ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => "abcde".Base64UrlDecodeToBytes());
            // "*" is outside the Base64 alphabet, so decoding throws FormatException.
            Assert.Throws<FormatException>(() => "a*b=".Base64DecodeToString());
        }
    }
}
