/*
 * Checks the cookie helpers on a bare DefaultHttpContext. Reads come from the request's Cookie
 * header. SetCookie and RemoveCookie only add to the response's Set-Cookie header, so the test
 * inspects that header as text.
 */
using Ellelor.Carbide;
using Microsoft.AspNetCore.Http;
using Xunit;

namespace Ellelor.Halide.Tests
{
    public class CookiesTests
    {
        [Fact]
        public void ReadsSetsAndRemovesCookies()
        {
            var ctx = new DefaultHttpContext();
            ctx.Request.Headers.Cookie = "visits=3";

            Assert.True(ctx.CookieExists("visits"));
            Assert.Equal("3", ctx.GetCookie("visits"));
            Assert.False(ctx.CookieExists("other"));
            // A missing cookie reads as an empty string, not null.
            Assert.Equal("", ctx.GetCookie("other"));

            ctx.SetCookie("visits", "4", 7, "/app");
            ctx.RemoveCookie("old");

            var setCookie = ctx.Response.Headers.SetCookie.ToString();
            Assert.Contains("visits=4; expires=", setCookie);
            Assert.Contains("path=/app", setCookie);
            // Removal is written as an empty value whose expiry is at the Unix epoch.
            Assert.Contains("old=; expires=Thu, 01 Jan 1970", setCookie);
        }
    }
}
