/*
 * Serves one page that counts visits in a cookie and links its stylesheet and script through
 * Http.StaticFile. A single IMemoryCache is registered with the app. Each request wraps it in a
 * new MemoryCacheService, so whatever StaticFile stores is still there on later requests. The
 * page's link to page 2 is built from the current request's query string with "page" set to 2.
 */
using Ellelor.Carbide;
using Ellelor.Halide;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;

var builder = WebApplication.CreateBuilder(args);
// The "/" handler asks for IMemoryCache as a parameter, and this registration is what lets it
// resolve.
builder.Services.AddMemoryCache();
var app = builder.Build();
// Serves the files that the StaticFile links point to in the web root.
app.UseStaticFiles();

app.MapGet("/", (HttpContext ctx, IMemoryCache memoryCache) =>
{
    // The wrapper holds no state of its own, so making a new one for each request is cheap. The
    // entries live in the shared IMemoryCache.
    var cache = new MemoryCacheService(memoryCache);
    // When the cookie is missing or not a number, the count starts from 0. A first visit therefore
    // shows 1, and a cookie of "3" shows 4.
    var visits = (int.TryParse(ctx.GetCookie("visits"), out var count) ? count : 0) + 1;
    ctx.SetCookie("visits", visits.ToString());

    var html = "<!DOCTYPE html>\n<html>\n<head>\n<title>Ellelor.Halide example</title>\n"
        + "<link rel=\"stylesheet\" href=\"" + Http.StaticFile("/site.css", ctx, cache, true) + "\">\n"
        + "<script src=\"" + Http.StaticFile("/site.js", ctx, cache, true) + "\"></script>\n"
        + "</head>\n<body>\n<h1>Ellelor.Halide example</h1>\n"
        + "<p>Visits: " + visits + "</p>\n"
        + "<p><a href=\"?" + ctx.SetUrlParameterValue("page", "2") + "\">Page 2</a></p>\n"
        + "</body>\n</html>\n";

    return Results.Content(html, "text/html");
});

app.Run();


/// <summary>
/// The application's ICacheService, over the framework's memory cache.
/// </summary>
class MemoryCacheService : ICacheService
{
    /// <summary>
    /// The framework cache that every method of this class delegates to.
    /// </summary>
    private readonly IMemoryCache _cache;


    public MemoryCacheService(IMemoryCache cache)
    {
        _cache = cache;
    }


    public bool Exists(string key)
    {
        return _cache.TryGetValue(key, out _);
    }


    public T Value<T>(string key)
    {
        return _cache.Get<T>(key);
    }


    public void AddPermanent(string key, object value)
    {
        // Set without entry options gives the entry no expiration, which matches what AddPermanent
        // means.
        _cache.Set(key, value);
    }
}
