// Stand-in for the vendor's web API (api.dock.vendor.example), which can't be had here. It answers
// from its data files (data/) or from what it is sent. Its trials endpoint is a licence server and
// always refuses. start.sh points the host name at this machine and starts it on ports 80 and 443.
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;

var builder = WebApplication.CreateBuilder(args);
string certificates = builder.Configuration["certs"] ?? "certs";
builder.WebHost.ConfigureKestrel(kestrel =>
{
    kestrel.ListenLocalhost(80);
    kestrel.ListenLocalhost(443, listen => listen.UseHttps(X509Certificate2.CreateFromPemFile(
        Path.Combine(certificates, "server.crt"), Path.Combine(certificates, "server.key"))));
});

var app = builder.Build();

List<JsonElement> ReadData(string file) =>
    JsonSerializer.Deserialize<List<JsonElement>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", file)))!;

string Field(JsonElement request, string name) =>
    request.ValueKind == JsonValueKind.Object && request.TryGetProperty(name, out var value) && value.ValueKind == JsonValueKind.String
        ? value.GetString()!
        : string.Empty;

IResult Answer(bool success, string message, string code = "") =>
    Results.Json(new { success = success ? 1 : 0, message, code });

app.MapGet("/public/common/guidmap", () => ReadData("guidmap.json"));

app.MapGet("/public/vendors/{vendor}/subscriptions", (string vendor, string[] keys) =>
    ReadData("subscriptions.json").Where(s => keys.Contains(Field(s, "code"), StringComparer.OrdinalIgnoreCase)));

app.MapPost("/public/trials", (JsonElement request) =>
    Answer(false, $"No trial of {Field(request, "GroupName")} can be granted for this computer."));

app.MapPost("/public/deactivations", (JsonElement request) =>
{
    string key = Field(request, "ActivationKey");
    return string.IsNullOrEmpty(key) ? Answer(false, "No activation key was sent.") : Answer(true, $"{key} is deactivated.", key);
});

app.MapPost("/public/activations", (JsonElement request) =>
{
    string key = Field(request, "ActivationKey");
    return string.IsNullOrEmpty(key) ? Answer(false, "No activation key was sent.") : Answer(true, $"{key} is registered.", key);
});

app.MapPost("/public/freetools", (JsonElement request) =>
{
    string email = request.TryGetProperty("ClientData", out var client) ? Field(client, "Email") : string.Empty;
    return email.Contains('@') && Field(request, "FreeToolName").Length > 0
        ? Answer(true, $"{Field(request, "FreeToolName")} is registered for {email}.")
        : Answer(false, "A free tool and the e-mail address of its user are needed.");
});

app.Run();
