// Stands in for VallatraWeb (the maker's server): sign-in for the users of users.json; every licence endpoint refuses.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

var builder = WebApplication.CreateBuilder(args); // listens only where --urls says
var app = builder.Build();

var users = JsonSerializer.Deserialize<List<User>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "users.json")),
    new JsonSerializerOptions { PropertyNameCaseInsensitive = true })!;
var sessions = new ConcurrentDictionary<string, User>();
const string CookieName = "SESSION";

// The app reads the roles to grant its SolveTia licences (SOLVETIA_INTERNAL / SOLVETIA_ADVANCED): this server grants none.
static string[] Roles(User u) => u.Roles.Where(r => !r.Contains("SOLVETIA", StringComparison.OrdinalIgnoreCase)).ToArray();
static object UserJson(User u) => new { username = u.Username, enabled = u.Enabled, roles = Roles(u) };
User? Current(HttpRequest r) => r.Cookies.TryGetValue(CookieName, out var t) && sessions.TryGetValue(t, out var u) ? u : null;
static async Task<JsonElement?> Body(HttpRequest r)
{
    try { return (await JsonDocument.ParseAsync(r.Body)).RootElement; } catch (JsonException) { return null; }
}
static bool Has(JsonElement? b, JsonValueKind kind, params string[] names) =>
    b is { ValueKind: JsonValueKind.Object } o && names.All(n => o.TryGetProperty(n, out var v)
        && (v.ValueKind == kind || (kind == JsonValueKind.True && v.ValueKind == JsonValueKind.False)));
static IResult Refused(string what) => Results.Json(new { errorCode = 403, errorMessage = what }, statusCode: 403);

app.MapGet("/api/alive", () => Results.Ok());

app.MapPost("/api/rest/login", async (HttpContext ctx) =>
{
    var b = await Body(ctx.Request);
    if (!Has(b, JsonValueKind.String, "username", "password")) return Results.BadRequest();
    var name = b!.Value.GetProperty("username").GetString();
    var hash = Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(b.Value.GetProperty("password").GetString()!)));
    var user = users.FirstOrDefault(u => u.Username == name);
    if (user is null || !CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(hash), Encoding.ASCII.GetBytes(user.PasswordSha256)))
        return Results.Json(new { errorCode = 401, errorMessage = "Identifiant ou mot de passe incorrect" }, statusCode: 401);
    if (user.Enabled)
    {
        var token = Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(32));
        sessions[token] = user;
        ctx.Response.Cookies.Append(CookieName, token, new CookieOptions { HttpOnly = true, Path = "/" });
    }
    return Results.Json(UserJson(user)); // enabled:false → the app says the user is disabled
});

app.MapPost("/api/rest/logout", (HttpContext ctx) =>
{
    if (ctx.Request.Cookies.TryGetValue(CookieName, out var t) && sessions.TryRemove(t, out _))
    {
        ctx.Response.Cookies.Delete(CookieName);
        return Results.Ok();
    }
    return Results.Unauthorized();
});

app.MapGet("/api/rest/users/me", (HttpContext ctx) => Current(ctx.Request) is { } u ? Results.Json(UserJson(u)) : Results.Unauthorized());

// The app opens {server}/reset-password in the browser.
app.MapGet("/reset-password", () => Results.Text(
    "<!DOCTYPE html><html lang=\"fr\"><meta charset=\"utf-8\"><title>Mot de passe oublié</title>"
    + "<p>Ce serveur ne réinitialise pas les mots de passe : les comptes sont dans son fichier users.json.</p></html>", "text/html; charset=utf-8"));

// Sensor licence pairing (new VallatraBox / VallatraCRN): cookie required, body checked, then refused.
const string Pairing = "/api/functional/sensor-license-pairing";
app.MapPost(Pairing + "/check-sensor", async (HttpContext ctx) =>
{
    if (Current(ctx.Request) is null) return Results.Unauthorized();
    var b = await Body(ctx.Request);
    if (!Has(b, JsonValueKind.Number, "family", "variant", "increment") || !Has(b, JsonValueKind.True, "license_renewal")) return Results.BadRequest();
    // No sensor is registered here, so none can be paired.
    return Results.Json(new { sensor_exist = false, already_paired = false }, statusCode: 201);
});
app.MapPost(Pairing + "/create-license", async (HttpContext ctx) =>
{
    if (Current(ctx.Request) is null) return Results.Unauthorized();
    var b = await Body(ctx.Request);
    if (!Has(b, JsonValueKind.Number, "family", "variant", "increment") || !Has(b, JsonValueKind.True, "license_renewal")) return Results.BadRequest();
    return Refused("Ce serveur ne délivre aucune licence de capteur.");
});
app.MapPost(Pairing + "/pair-license", async (HttpContext ctx) =>
{
    if (Current(ctx.Request) is null) return Results.Unauthorized();
    if (!Has(await Body(ctx.Request), JsonValueKind.String, "license_id", "device_public_key", "authentication_hash")) return Results.BadRequest();
    return Refused("Ce serveur n'appaire aucune licence.");
});

// Legacy QR licences (old VallatraBox, VallatraOp): POST {url}/api/qr_v3, no cookie.
app.MapPost("/api/qr_v3", async (HttpContext ctx) =>
{
    if (!Has(await Body(ctx.Request), JsonValueKind.String, "clepubliquea", "idappli", "idqr", "sha")) return Results.BadRequest();
    return Refused("Licence QR refusée : ce serveur ne valide aucune licence.");
});

app.Run();

record User(string Username, string PasswordSha256, bool Enabled, string[] Roles);
