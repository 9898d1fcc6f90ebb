using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;

namespace Ellelor.Halide
{
    /// <summary>
    /// Various extension methods that assist with various HTTP-related operations.
    /// </summary>
    public static class Http
    {
        /// <summary>
        /// Return the URL portion of a URL provided by a implicit Http.Context.Current. object. The URL is what appears before the ? in the request. If you need
        /// the whole thing with parameters, use Http.Context.Current.Request.Url instead.
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string RemoveQueryString(this string url)
        {
            string file = url;

            // A '?' at index 0 is the separator too, so "?a=1" gives "".
            if (url.HasValue() && url.IndexOf("?") >= 0)
            {
                file = url.Substring(0, url.IndexOf("?"));
            }

            return file;
        }


        /// <summary>
        /// Return a URL's query string, if present.
        /// </summary>
        /// <param name="url"></param>
        /// <param name="includePrefix"></param>
        /// <returns></returns>
        public static string QueryString(this string url, bool includePrefix = true)
        {
            // A null url throws here. The result keeps the '?' unless includePrefix is false.
            if (url.Contains("?"))
            {
                return url.Substring(url.IndexOf("?") + (includePrefix ? 0 : 1));
            }
            else
            {
                return "";
            }
        }


        /// <summary>
        /// Return the URL parameters portion of a URL provided by a implicit Http.Context.Current. object. The URL parameters is what appears after the ? in the request. Set
        /// includePrefix to true to include the ? with the parameter string.
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="includePrefix"></param>
        /// <returns></returns>
        public static string GetUrlParams(this HttpContext ctx, bool includePrefix)
        {
            string urlParameters = "";

            if (ctx.Request.QueryString.ToString().Length > 0)
            {
                urlParameters = ctx.Request.QueryString.ToString().Substring(1);
            }

            // The ASP.NET Core QueryString value starts with "?" when it is not empty; it is taken
            // off above and put back here only when includePrefix is true.
            if (includePrefix && urlParameters.HasValue() && !urlParameters.StartsWith("?"))
            {
                urlParameters = "?" + urlParameters;
            }

            return urlParameters;
        }


        /// <summary>
        /// Add a ? character to URL Parameter Lists that don't have them. Leave them unchanged otherwise.
        /// </summary>
        /// <param name="urlParams"></param>
        /// <returns></returns>
        public static string AddUrlParamPrefix(this string urlParams)
        {
            var urlParameters = urlParams;

            if (urlParameters.HasValue() && !urlParameters.StartsWith("?"))
            {
                urlParameters = "?" + urlParameters;
            }

            return urlParameters;
        }


        /// <summary>
        /// Return the URL parameters portion of a URL provided by a implicit Http.Context.Current. object. The URL parameters is what appears after the ? in the request.
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static string GetUrlParams(this HttpContext ctx)
        {
            // The result has no leading "?", so the DeleteUrlParameter and SetUrlParameterValue
            // overloads for a context match the first name too.
            return GetUrlParams(ctx, false);
        }


        /// <summary>
        /// Removes the parameter and value from a URL parameter string (or uses an implicit URL).
        /// </summary>
        /// <param name="urlParameterString"></param>
        /// <param name="urlParam"></param>
        /// <returns></returns>
        public static string DeleteUrlParameter(this string urlParameterString, string urlParam)
        {
            var result = "";

            if (urlParameterString.Length > 0)
            {
                string[] pairs = urlParameterString.Split('&');

                for (int i = 0; i < pairs.Length; i++)
                {
                    // Parameter names are matched by an exact, case-sensitive "name=" prefix; a
                    // bare "name" with no '=' is kept.
                    if (!pairs[i].StartsWith(urlParam + "="))
                    {
                        result += "&" + pairs[i];
                    }
                }

                result = result.TrimStart('&');
            }

            return result;
        }


        /// <summary>
        /// Removes the parameter and value from a URL parameter string (or uses an implicit URL).
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="urlParam"></param>
        /// <returns></returns>
        public static string DeleteUrlParameter(this HttpContext ctx, string urlParam)
        {
            return DeleteUrlParameter(ctx.GetUrlParams(), urlParam);
        }


        /// <summary>
        /// Adds a parameter and value to a URL parameter string (or uses an implicit URL).
        /// </summary>
        /// <param name="urlParameterString"></param>
        /// <param name="urlParam"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string SetUrlParameterValue(this string urlParameterString, string urlParam, string value)
        {
            var result = "";

            if (urlParameterString.Length > 0)
            {
                string[] pairs = urlParameterString.Split('&');
                bool found = false;

                for (int i = 0; i < pairs.Length; i++)
                {
                    // Only the first match is replaced; later duplicates are kept unchanged.
                    if (pairs[i].StartsWith(urlParam + "=") && !found)
                    {
                        found = true;
                        // UrlEncode leaves apostrophes unencoded, so they are encoded by hand to
                        // keep the value safe inside quoted HTML attributes.
                        pairs[i] = urlParam + "=" + System.Web.HttpUtility.UrlEncode(value).Replace("'", "%27");
                    }

                    result += "&" + pairs[i];
                }

                if (!found)
                {
                    result += "&" + urlParam + "=" + System.Web.HttpUtility.UrlEncode(value).Replace("'", "%27");
                }

                result = result.TrimStart('&');
            }
            else
            {
                result = urlParam + "=" + System.Web.HttpUtility.UrlEncode(value).Replace("'", "%27");
            }
            
            return result;
        }


        /// <summary>
        /// Adds a parameter and value to a URL parameter string (or uses an implicit URL).
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="urlParam"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string SetUrlParameterValue(this HttpContext ctx, string urlParam, string value)
        {
            return SetUrlParameterValue(ctx.GetUrlParams(), urlParam, value);
        }


        /// <summary>
        /// Add a parameter and value to a URL string.
        /// </summary>
        /// <param name="URL"></param>
        /// <param name="parameter"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string AddUrlParameter(this string URL, string parameter, string value)
        {
            string url = URL;

            if (URL.Contains("?"))
            {
                // Strings.Left and Right split at the first '?'; a URL that ends with a lone "?"
                // gives an empty parameter string, which SetUrlParameterValue starts anew.
                var query = Strings.Right(URL, "?");
                url = Strings.Left(URL, "?");

                query = query.SetUrlParameterValue(parameter, value);
                url += "?" + query;
            }
            else
            {
                url += "?" + parameter + "=" + System.Web.HttpUtility.UrlEncode(value).Replace("'", "%27");
            }

            return url;
        }


        /// <summary>
        /// Remove a parameter in a URL string.
        /// </summary>
        /// <param name="URL"></param>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public static string RemoveUrlParameter(this string URL, string parameter)
        {
            string url = URL;

            if (URL.Contains("?"))
            {
                var query = Strings.Right(URL, "?");
                url = Strings.Left(URL, "?");

                query = query.DeleteUrlParameter(parameter);
                url += query.HasValue() ? "?" + query : "";
            }

            return url;
        }


        /// <summary>
        /// Generate a HREF for a static file, including a cache buster value.
        /// </summary>
        /// <param name="contentPath"></param>
        /// <param name="urlParam"></param>
        /// <returns></returns>
        public static string StaticFile(string contentPath, HttpContext ctx, ICacheService CacheService, bool minify = false, string urlParam = "_hcb")
        {
            string file = contentPath.RemoveQueryString();
            string cacheBuster = Storage.MakeCacheBuster(file, ctx, "");
            // If the path already has a query the buster is added with '&', otherwise with '?'.
            // For example "a.js?v=1" becomes "a.js?v=1&_hcb=<buster>".
            string urlParams = contentPath.QueryString().AddUrlParamPrefix() + (contentPath.QueryString().Contains("?") ? "&" : "?") + urlParam + "=" + cacheBuster;

            if (minify && (file.EndsWith(".js") || file.EndsWith(".css")))
            {
                // The cache key stores the buster of the last minified source, which is used to
                // tell whether the generated file is stale.
                string key = Storage.ConvertFilePathToKey(file);
                string minFile;
                if (file.Contains("/"))
                {
                    // The generated file sits next to its source; "/js/app.js" becomes
                    // "/js/_halide.generated.min_app.js".
                    minFile = file.Substring(0, file.LastIndexOf("/") + 1) + "_halide.generated." + (minify ? "min_" : "") + file.Substring(file.LastIndexOf("/") + 1);
                }
                else
                {
                    minFile = "_halide.generated." + (minify ? "min_" : "") + file;
                }

                bool isNew = true;

                // File was previously minified from the current version
                if (Storage.WebFileExists(minFile, ctx, false) && CacheService.Exists(key) && CacheService.Value<string>(key) == cacheBuster)
                {
                    isNew = false;
                    file = minFile;
                }

                // Create new minified file
                if (isNew)
                {
                    if (Storage.WebFileExists(minFile, ctx, false))
                    {
                        // A stale copy is deleted before the new write.
                        System.IO.File.Delete(Storage.MapPath(minFile, ctx, false));
                    }

                    // Get current file content
                    var content = "";
                    if (file.EndsWith(".js"))
                    {
                        var js = System.IO.File.ReadAllText(Storage.MapPath(file, ctx, false));
                        content = NUglify.Uglify.Js(js, new NUglify.JavaScript.CodeSettings { OutputMode = NUglify.OutputMode.SingleLine }).Code;
                    }

                    if (file.EndsWith(".css"))
                    {
                        var css = System.IO.File.ReadAllText(Storage.MapPath(file, ctx, false));
                        content = NUglify.Uglify.Css(css, new NUglify.Css.CssSettings { OutputMode = NUglify.OutputMode.SingleLine }).Code;
                    }

                    // Write minified file
                    try
                    {
                        Storage.WriteWebFile(minFile, content, ctx, false);
                        CacheService.AddPermanent(key, cacheBuster);
                        file = minFile;
                    }
                    catch
                    {
                    }
                }
            }

            // The query string is built from the source file, so the minified link carries the
            // source's cache buster.
            return file + urlParams;
        }


        /// <summary>
        /// Returns true if the URL has the parameter and false if it doesn't. Supply either a URL or a URL Parameter List as a parameter. If a URL
        /// is provided, the method assumes the URL Parameter List is the string after the question mark.
        /// </summary>
        /// <param name="urlOrQueryString"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public static bool HasUrlParameter(this string urlOrQueryString, string param = "")
        {
            var found = false;

            if (urlOrQueryString.HasValue() && param.HasValue())
            {
                // Strip away everything but the URL params
                string parameters = urlOrQueryString.StartsWith("?") ? urlOrQueryString.TrimStart('?') :
                    urlOrQueryString.Contains("?") ? urlOrQueryString.QueryString(false) :
                    urlOrQueryString;

                if (parameters.HasValue())
                {
                    var pairs = parameters.Split('&', StringSplitOptions.RemoveEmptyEntries);

                    for (int i = 0; i < pairs.Length; i++)
                    {
                        if (pairs[i].StartsWith(param + "="))
                        {
                            found = true;
                            // Setting i past the end stops the loop at the first match.
                            i = pairs.Length;
                        }
                    }
                }
            }

            return found;
        }


        /// <summary>
        /// Returns true if the URL has the parameter and value, and false if it doesn't. Supply either a URL or a URL Parameter List as a parameter. If a URL
        /// is provided, the method assumes the URL Parameter List is the string after the question mark.
        /// </summary>
        /// <param name="urlOrQueryString"></param>
        /// <param name="param"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool HasUrlParameterValue(this string urlOrQueryString, string param = "", string value = "")
        {
            var found = false;

            if (urlOrQueryString.HasValue() && param.HasValue() && value.HasValue())
            {
                // Strip away everything but the URL params
                string parameters = urlOrQueryString.StartsWith("?") ? urlOrQueryString.TrimStart('?') :
                    urlOrQueryString.Contains("?") ? urlOrQueryString.QueryString(false) :
                    urlOrQueryString;

                if (parameters.HasValue())
                {
                    var pairs = parameters.Split('&', StringSplitOptions.RemoveEmptyEntries);

                    for (int i = 0; i < pairs.Length; i++)
                    {
                        if (pairs[i].StartsWith(param + "="))
                        {
                            // Splitting on every '=' means a value that contains '=' gives more
                            // than two parts and never matches. An empty value is always treated
                            // as absent.
                            var parts = pairs[i].Split('=', StringSplitOptions.RemoveEmptyEntries);

                            if (parts != null && parts.Length == 2 && parts[1] == value)
                            {
                                found = true;
                            }

                            // Only the first parameter with this name is checked; later duplicates
                            // are ignored.
                            i = pairs.Length;
                        }
                    }
                }
            }

            return found;
        }
    }
}
