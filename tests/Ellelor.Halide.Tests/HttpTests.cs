/*
 * Tests the URL query-string extensions. Most take a URL or query text, and a few take the current
 * request's query from an HttpContext. Parameters match only on their whole name. The "?"
 * separator is added or dropped as parameters appear or vanish.
 */
using Ellelor.Halide;
using Microsoft.AspNetCore.Http;
using Xunit;

namespace Ellelor.Halide.Tests
{
    public class HttpTests
    {
        [Fact]
        public void WorksOnUrlStrings()
        {
            Assert.Equal("/p", "/p?a=1".RemoveQueryString());
            Assert.Equal("?a=1", "/p?a=1".QueryString());
            // Passing false leaves off the leading "?".
            Assert.Equal("a=1", "/p?a=1".QueryString(false));
            Assert.Equal("?a=1", "a=1".AddUrlParamPrefix());
            Assert.Equal("a=1&c=3", "a=1&b=2&c=3".DeleteUrlParameter("b"));
            // The new value is URL-encoded: "&" becomes %26 and the apostrophe becomes %27.
            Assert.Equal("a=1&b=x%26y%27", "a=1&b=2".SetUrlParameterValue("b", "x&y'"));
            Assert.Equal("/p?a=1&b=2", "/p?a=1".AddUrlParameter("b", "2"));
            // When there is no query, AddUrlParameter adds the "?".
            Assert.Equal("/p?a=2", "/p".AddUrlParameter("a", "2"));
            Assert.Equal("/p?b=2", "/p?a=1&b=2".RemoveUrlParameter("a"));
            // Removing the only parameter also removes the "?".
            Assert.Equal("/p", "/p?a=1".RemoveUrlParameter("a"));
            Assert.True("/p?a=1&b=2".HasUrlParameter("b"));
            Assert.True("?a=1&b=2".HasUrlParameterValue("b", "2"));
        }


        [Fact]
        public void ParameterMatchingRules()
        {
            // "ab" is left alone because names must match whole. Only "a=2" goes, and the bare "a"
            // with no "=" stays.
            Assert.Equal("ab=1&a", "ab=1&a=2&a".DeleteUrlParameter("a"));
            // Only the first "a" is replaced.
            Assert.Equal("a=9&a=2", "a=1&a=2".SetUrlParameterValue("a", "9"));
            // A parameter that is not there is appended.
            Assert.Equal("b=1&a=9", "b=1".SetUrlParameterValue("a", "9"));
            Assert.False("ab=1".HasUrlParameter("a"));
            // A value containing "=" does not match.
            Assert.False("a=1=2".HasUrlParameterValue("a", "1=2"));
            // Only the first "a" is compared, so its value "1" fails against "2".
            Assert.False("a=1&a=2".HasUrlParameterValue("a", "2"));
        }


        [Fact]
        public void QuestionMarkAtEitherEndIsTheSeparator()
        {
            // A leading "?" is taken as the separator, so the path part is empty.
            Assert.Equal("", "?a=1".RemoveQueryString());
            // A trailing "?" is reused instead of doubled.
            Assert.Equal("/p?a=1", "/p?".AddUrlParameter("a", "1"));
        }


        [Fact]
        public void WorksOnTheRequestQueryString()
        {
            var ctx = new DefaultHttpContext();
            ctx.Request.QueryString = new QueryString("?a=1&b=2");

            // With no argument, GetUrlParams returns the query without "?", the same as passing
            // false.
            Assert.Equal("a=1&b=2", ctx.GetUrlParams());
            Assert.Equal("a=1&b=2", ctx.GetUrlParams(false));
            Assert.Equal("?a=1&b=2", ctx.GetUrlParams(true));
            Assert.Equal("b=2", ctx.DeleteUrlParameter("a"));
            Assert.Equal("a=9&b=2", ctx.SetUrlParameterValue("a", "9"));
        }
    }
}
