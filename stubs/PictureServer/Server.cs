// Stand-in for the game's picture server (api.example:8098/game/pintu/): lists the PNG files in
// its pictures/ folder, ten a page, and serves them. It listens on 127.0.0.1:8098; the game's
// fixed URL reaches it through http_proxy=http://127.0.0.1:8098.
using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace PictureServer
{
    public static class Server
    {
        private const int PageSize = 10;

        public static void Main(string[] args)
        {
            Create(args).Run();
        }

        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            if (builder.Configuration["urls"] == null)
            {
                builder.WebHost.UseUrls("http://127.0.0.1:8098");
            }
            var app = builder.Build();
            var folder = Path.Combine(AppContext.BaseDirectory, "pictures");

            app.MapGet("/game/pintu/list", (HttpRequest request, [FromQuery(Name = "page_num")] int pageNum) =>
            {
                if (pageNum < 1)
                {
                    return Results.Json(new { status = 400, msg = "page_num must be 1 or more", data = (object)null });
                }
                var files = Directory.GetFiles(folder, "*.png").Select(Path.GetFileName).OrderBy(name => name, StringComparer.Ordinal).ToArray();
                var pictures = Enumerable.Range((pageNum - 1) * PageSize, PageSize).Select(index =>
                {
                    var file = files[index % files.Length];
                    var name = Path.GetFileNameWithoutExtension(file);
                    return new { id = index + 1L, keyword = name, labels = name.Replace('-', ','), pic = $"{request.Scheme}://{request.Host}/pictures/{file}" };
                });
                return Results.Json(new { status = 200, msg = "ok", data = pictures });
            });

            app.MapGet("/pictures/{file}", (string file) =>
            {
                var path = Path.Combine(folder, Path.GetFileName(file));
                return File.Exists(path) ? Results.File(path, "image/png") : Results.NotFound();
            });
            return app;
        }
    }
}
