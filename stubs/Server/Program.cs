// Stand-in for the game's server, which can't be had here: it answers the requests the game sends,
// keeping players, votes and uploaded creations in a data folder.
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public static class DominoServer
{
    public static void Main(string[] args)
    {
        string url = Environment.GetEnvironmentVariable("DOMINOES_SERVER_URL") ?? "http://127.0.0.1:5080";
        string dataFolder = Environment.GetEnvironmentVariable("DOMINOES_SERVER_DATA") ?? Path.Combine(Directory.GetCurrentDirectory(), "server-data");
        WebApplication app = Start(url, dataFolder);
        Console.WriteLine("Dominoes server listening on " + string.Join(", ", app.Urls) + ", data in " + Path.GetFullPath(dataFolder));
        app.WaitForShutdown();
    }

    public static WebApplication Start(string url, string dataFolder)
    {
        dataFolder = Path.GetFullPath(dataFolder);
        Directory.CreateDirectory(dataFolder);

        WebApplicationBuilder builder = WebApplication.CreateBuilder();
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.WebHost.UseUrls(url);
        WebApplication app = builder.Build();

        app.MapPost("/", (HttpRequest request) => HandleAction(request, dataFolder));
        app.MapGet("/settings.json", () => Results.File(Path.Combine(AppContext.BaseDirectory, "settings.json"), "application/json"));
        app.MapPost("/creations", (HttpRequest request) => Upload(request, dataFolder));
        app.MapGet("/dominoes/{cid}/creation.xml", (string cid) => Kept(dataFolder, cid, "creation.xml", "application/xml"));
        app.MapGet("/dominoes/{cid}/thumbnail.png", (string cid) => Kept(dataFolder, cid, "thumbnail.png", "image/png"));

        app.StartAsync().GetAwaiter().GetResult();
        return app;
    }

    private static async Task<IResult> HandleAction(HttpRequest request, string dataFolder)
    {
        IFormCollection form = await request.ReadFormAsync();
        JsonElement root = JsonDocument.Parse(form["json"].ToString()).RootElement;
        string action = Text(root, "action");
        if (action == "createPlayer")
        {
            Append(Path.Combine(dataFolder, "players.txt"), Text(root, "uid") + " " + Text(root, "system"));
            return Results.Text("0");
        }
        if (action == "castVote")
        {
            Append(Path.Combine(dataFolder, "votes.txt"), Text(root, "uid") + " " + Text(root, "cid"));
            return Results.Text("0");
        }
        if (action == "getCreations")
        {
            var creations = new DirectoryInfo(dataFolder).GetDirectories()
                .Where(folder => File.Exists(Path.Combine(folder.FullName, "info.xml")))
                .OrderBy(folder => folder.CreationTimeUtc)
                .Select(folder => new { cid = folder.Name, name = (string)XDocument.Load(Path.Combine(folder.FullName, "info.xml")).Root.Element("name") })
                .ToList();
            return Results.Json(creations);
        }
        return Results.BadRequest();
    }

    private static async Task<IResult> Upload(HttpRequest request, string dataFolder)
    {
        IFormCollection form = await request.ReadFormAsync();
        string folder = Path.Combine(dataFolder, Path.GetFileName(form["cid"].ToString()));
        Directory.CreateDirectory(folder);
        foreach (IFormFile file in form.Files)
        {
            using (FileStream stream = File.Create(Path.Combine(folder, Path.GetFileName(file.FileName))))
            {
                await file.CopyToAsync(stream);
            }
        }
        return Results.Ok();
    }

    private static IResult Kept(string dataFolder, string cid, string fileName, string contentType)
    {
        string path = Path.Combine(dataFolder, cid, fileName);
        if (!File.Exists(path))
        {
            return Results.NotFound();
        }
        return Results.File(path, contentType);
    }

    private static string Text(JsonElement root, string name)
    {
        return root.TryGetProperty(name, out JsonElement value) ? value.ToString() : null;
    }

    private static void Append(string path, string line)
    {
        File.AppendAllText(path, line + "\n");
    }
}
