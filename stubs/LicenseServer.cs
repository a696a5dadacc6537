// Stand-in for the licence server that check_license asks (POST /license/check with the stored code and url).
// It always refuses: no code is valid here.
namespace Stubs;

public static class LicenseServer
{
    public static void Map(WebApplication app)
    {
        app.MapPost("/license/check", () => Results.Json(new { valid = false }));
    }
}
