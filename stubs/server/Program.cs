// Stand-in for the company's server, which can't be had here: the submission API that SolmenoApi
// calls (log-in, sessions, project blocks, drawings import) and the drawings index service that
// GoodsRepository asks for a file's path under the drawings root. Users and project blocks come
// from the data file (--data, default data.json beside the program); the index service searches
// --drawings-root. Sessions and imported drawings are kept in memory while it runs.
using System.Text.Json;

// Sessions and imported goods are kept in memory under one lock: a log-in with a matching user
// stores a new session by its token, project blocks and drawings import need a securityToken
// cookie naming a known session, and import counts each configuration code as created, updated
// (another version or Overwrite) or not changed, then stores its version; unknownComponents lists
// component codes neither stored nor in this import.
var builder = WebApplication.CreateBuilder(args);
var app = builder.Build();

var data = JsonSerializer.Deserialize<ServerData>(
    File.ReadAllText(app.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "data.json")),
    new JsonSerializerOptions(JsonSerializerDefaults.Web));
string drawingsRoot = app.Configuration["drawings-root"];
var sessions = new Dictionary<string, Session>();
var goods = new Dictionary<string, int>();
var gate = new object();

Session KnownSession(HttpRequest request)
{
    lock (gate)
    {
        return request.Cookies.TryGetValue("securityToken", out var token) && sessions.TryGetValue(token, out var session) ? session : null;
    }
}

app.MapPost("/api/login/username", (Credentials credentials) =>
{
    var user = data.Users.FirstOrDefault(u => u.Username == credentials.Username && u.Password == credentials.Password);
    if (user == null)
    {
        return Results.Json(new { session = (Session)null });
    }
    var session = new Session(Guid.NewGuid().ToString(), Guid.NewGuid().ToString("N"), user.PersonId);
    lock (gate)
    {
        sessions[session.Token] = session;
    }
    return Results.Json(new { session });
});

app.MapGet("/api/session/{token}", (string token) =>
{
    lock (gate)
    {
        return sessions.TryGetValue(token, out var session) ? Results.Json(session) : Results.Text("null", "application/json");
    }
});

app.MapGet("/api/cad/project-blocks", (HttpRequest request) =>
    KnownSession(request) == null ? Results.Unauthorized() : Results.Json(data.ProjectBlocks));

app.MapPost("/api/cad/drawings-import", (HttpRequest request, List<DrawingData> drawings) =>
{
    if (KnownSession(request) == null)
    {
        return Results.Unauthorized();
    }
    int created = 0, updated = 0, notChanged = 0;
    var configurations = drawings.SelectMany(d => d.Configurations ?? new List<ConfigurationData>()).ToList();
    lock (gate)
    {
        var known = new HashSet<string>(goods.Keys.Concat(configurations.Select(c => c.Code)));
        var unknown = configurations.SelectMany(c => c.Components ?? new List<ComponentData>())
            .Select(c => c.Code).Where(code => !known.Contains(code)).Distinct().ToList();
        foreach (var configuration in configurations)
        {
            if (!goods.TryGetValue(configuration.Code, out int version))
            {
                created++;
            }
            else if (version != configuration.Version || configuration.Overwrite)
            {
                updated++;
            }
            else
            {
                notChanged++;
            }
            goods[configuration.Code] = configuration.Version;
        }
        return Results.Json(new { created, updated, notChanged, unknownComponents = unknown, message = $"Přijato výkresů: {drawings.Count}" });
    }
});

app.MapGet("/drawing", (string fileName) =>
{
    string path = string.IsNullOrEmpty(drawingsRoot) || !Directory.Exists(drawingsRoot) ? null
        : Directory.EnumerateFiles(drawingsRoot, "*", SearchOption.AllDirectories)
            .FirstOrDefault(f => Path.GetFileName(f).Equals(fileName, StringComparison.OrdinalIgnoreCase));
    return Results.Json(path == null ? "" : Path.GetRelativePath(drawingsRoot, path));
});

app.Run();

record Credentials(string Username, string Password);
record Session(string Id, string Token, string PersonId);
record User(string Username, string Password, string PersonId);
record ProjectBlock(string Project, string Code, string Label, string Customer, string Name, long? Id);
record ServerData(List<User> Users, List<ProjectBlock> ProjectBlocks);
record ComponentData(string Code);
record ConfigurationData(string Code, int Version, bool Overwrite, List<ComponentData> Components);
record DrawingData(List<ConfigurationData> Configurations);
