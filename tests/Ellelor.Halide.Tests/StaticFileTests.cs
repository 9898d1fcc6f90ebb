/*
 * Tests Http.StaticFile against a real web root inside a temporary content root. With the minify
 * flag, a .js link points to a minified copy written next to the source. That result is reused
 * from the cache until the source changes. Other files are linked as they are, with a
 * cache-busting "_hcb" parameter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ellelor.Halide;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Xunit;

namespace Ellelor.Halide.Tests
{
    public class StaticFileTests : IDisposable
    {
        /// <summary>
        /// A dictionary-backed ICacheService, so the tests can inspect exactly what StaticFile
        /// stores.
        /// </summary>
        private class DictionaryCache : ICacheService
        {
            public Dictionary<string, object> Items = new Dictionary<string, object>();

            public bool Exists(string key) => Items.ContainsKey(key);

            /// <summary>
            /// A stored value of another type makes the cast throw.
            /// </summary>
            public T Value<T>(string key) => (T)Items[key];

            public void AddPermanent(string key, object value) => Items[key] = value;
        }


        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own folder, which
        /// Dispose deletes.
        /// </summary>
        private readonly string _root = Directory.CreateTempSubdirectory().FullName;
        private readonly DictionaryCache _cache = new DictionaryCache();
        private readonly HttpContext _ctx;


        public StaticFileTests()
        {
            // The wwwroot folder is created before Build so that the built app uses it as its web
            // root.
            Directory.CreateDirectory(Path.Combine(_root, "wwwroot", "js"));
            File.WriteAllText(Path.Combine(_root, "wwwroot", "js", "app.js"), "// note\nfunction add(first, second) {\n    return first + second;\n}\n");
            var app = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = _root }).Build();
            // StaticFile resolves IWebHostEnvironment through RequestServices, so the context
            // needs the built app's services.
            _ctx = new DefaultHttpContext { RequestServices = app.Services };
        }


        public void Dispose() => Directory.Delete(_root, true);


        [Fact]
        public void LinksMinifiedCopyAndReusesIt()
        {
            var minPath = Path.Combine(_root, "wwwroot", "js", "_halide.generated.min_app.js");

            var link = Http.StaticFile("/js/app.js", _ctx, _cache, true);

            Assert.Matches(@"^/js/_halide\.generated\.min_app\.js\?_hcb=\w+$", link);
            // The comment is dropped and the parameters are renamed in the minified output.
            Assert.Equal("function add(n,t){return n+t}", File.ReadAllText(minPath));

            // Overwriting the minified copy shows that the second call reuses the cached result
            // instead of rewriting the file.
            File.WriteAllText(minPath, "kept");
            Assert.Equal(link, Http.StaticFile("/js/app.js", _ctx, _cache, true));
            Assert.Equal("kept", File.ReadAllText(minPath));
        }


        [Fact]
        public void ChangedSourceIsMinifiedAgain()
        {
            var source = Path.Combine(_root, "wwwroot", "js", "app.js");
            var first = Http.StaticFile("/js/app.js?v=1", _ctx, _cache, true);

            File.WriteAllText(source, "var x = 1 ;");
            // The later write time and the new length change the cache buster, so the cached link
            // is no longer used.
            File.SetLastWriteTimeUtc(source, DateTime.UtcNow.AddMinutes(1));
            var second = Http.StaticFile("/js/app.js?v=1", _ctx, _cache, true);

            // The existing query is kept, and _hcb is joined to it with "&".
            Assert.StartsWith("/js/_halide.generated.min_app.js?v=1&_hcb=", second);
            Assert.NotEqual(first, second);
            Assert.Equal("var x=1", File.ReadAllText(Path.Combine(_root, "wwwroot", "js", "_halide.generated.min_app.js")));
        }


        [Fact]
        public void OtherFilesAreLinkedAsTheyAre()
        {
            Assert.Matches(@"^/js/app\.js\?_hcb=\w+$", Http.StaticFile("/js/app.js", _ctx, _cache));
            // A missing file gets an empty _hcb value, and a .png is not minified even with the
            // flag.
            Assert.Equal("/img/none.png?_hcb=", Http.StaticFile("/img/none.png", _ctx, _cache, true));
            // Neither call stored anything in the cache.
            Assert.Empty(_cache.Items);
        }
    }
}
