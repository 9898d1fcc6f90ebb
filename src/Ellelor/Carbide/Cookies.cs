/*
 * Extension methods on HttpContext that read cookies from the incoming request and write or expire
 * them on the response; because reads and writes use separate collections, a cookie set during a
 * request is not visible to GetCookie until a later request.
 */
using System;
using Microsoft.AspNetCore.Http;
using Ellelor.Halide;

namespace Ellelor.Carbide
{
    public static class Cookies
    {
        # region CookieExists
        /// <summary>
        /// Verifies if an HTTP cookie exists 
        /// </summary>
        /// <param name="context">The current HttpContext</param>
        /// <param name="cookieName">Name of the cookie to find.</param>
        public static bool CookieExists( this HttpContext context, string cookieName )
        {
            return context.Request.Cookies.ContainsKey( cookieName );
        }
        # endregion

        # region GetCookie
        /// <summary> 
        /// Gets the value of an HTTP cookie
        /// </summary>
        /// <param name="context">The current HttpContext</param>
        /// <param name="cookieName">Name of the cookie to get.</param>
        public static string GetCookie( this HttpContext context, string cookieName )
        {
            // The request cookie indexer returns null for a missing name, so an absent cookie
            // yields an empty string instead of null.
            if( context.Request.Cookies[ cookieName ] != null )
            {
                string value = "";
                context.Request.Cookies.TryGetValue( cookieName, out value );
                return value;
            }
            else
                return string.Empty;
        }
        # endregion

        # region SetCookie
        public static void SetCookie( this HttpContext context, string cookieName, string cookieValue, int days = 7, string path = "", string domain = "" )
        {
            CookieOptions options = new CookieOptions();
            // Expiry is local time plus days, e.g. seven days ahead by default; zero or negative
            // days make the cookie already expired.
            options.Expires = DateTime.Now.AddDays( days );

            // Path and domain are set only when supplied, otherwise CookieOptions defaults apply.
            if( path.HasValue() ) options.Path = path;
            if( domain.HasValue() ) options.Domain = domain;

            context.Response.Cookies.Append( cookieName, cookieValue, options );
        }
        # endregion

        # region RemoveCookie
        public static void RemoveCookie( this HttpContext context, string cookieName, string path = "", string domain = "" )
        {
            CookieOptions options = new CookieOptions();

            if( path.HasValue() ) options.Path = path;
            if( domain.HasValue() ) options.Domain = domain;

            // The path and domain must match those used when setting, or the browser keeps the
            // original cookie.
            context.Response.Cookies.Delete( cookieName, options );
        }
        # endregion
    }
}
