using System.IO;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace Ellelor.Halide
{
    /// <summary>
    /// File operations on the web application's folders, where a web path is a site path such as "/js/app.js".
    /// </summary>
    public static class Storage
    {
        /// <summary>
        /// Returns the physical path of a web path under the web root, or under the content root when contentRoot is true.
        /// </summary>
        /// <param name="webPath"></param>
        /// <param name="ctx"></param>
        /// <param name="contentRoot"></param>
        /// <returns></returns>
        public static string MapPath(string webPath, HttpContext ctx, bool contentRoot)
        {
            var env = ctx.RequestServices.GetRequiredService<IWebHostEnvironment>();
            var root = contentRoot ? env.ContentRootPath : env.WebRootPath;

            return Path.Combine(root, webPath.TrimStart('/'));
        }


        /// <summary>
        /// Returns true when the file at the web path exists.
        /// </summary>
        /// <param name="webPath"></param>
        /// <param name="ctx"></param>
        /// <param name="contentRoot"></param>
        /// <returns></returns>
        public static bool WebFileExists(string webPath, HttpContext ctx, bool contentRoot)
        {
            return File.Exists(MapPath(webPath, ctx, contentRoot));
        }


        /// <summary>
        /// Writes the text to the file at the web path, replacing any file there.
        /// </summary>
        /// <param name="webPath"></param>
        /// <param name="content"></param>
        /// <param name="ctx"></param>
        /// <param name="contentRoot"></param>
        public static void WriteWebFile(string webPath, string content, HttpContext ctx, bool contentRoot)
        {
            File.WriteAllText(MapPath(webPath, ctx, contentRoot), content);
        }


        /// <summary>
        /// Returns a short text, made from the length and last write time of the file at the web path in the web root, that
        /// changes whenever the file changes; defaultValue when there is no such file.
        /// </summary>
        /// <param name="webPath"></param>
        /// <param name="ctx"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static string MakeCacheBuster(string webPath, HttpContext ctx, string defaultValue)
        {
            var buster = defaultValue;
            var info = new FileInfo(MapPath(webPath, ctx, false));

            if (info.Exists)
            {
                buster = info.LastWriteTimeUtc.Ticks.ToString("x") + info.Length.ToString("x");
            }

            return buster;
        }


        /// <summary>
        /// Returns the cache key for the file at the web path; different paths give different keys.
        /// </summary>
        /// <param name="webPath"></param>
        /// <returns></returns>
        public static string ConvertFilePathToKey(string webPath)
        {
            return "Ellelor.Halide.Storage:" + webPath;
        }
    }
}
