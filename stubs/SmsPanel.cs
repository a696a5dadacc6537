// Stand-in for the SMS panel's send web service (POST /api/v1/sms/send/webservice/single) that PazireshController
// posts to through the setting SmsPanelUrl. No or an empty apikey header gives 401; otherwise it prints the
// recipients and the text instead of sending them, and answers 200.
using System.Text.Json;

namespace Stubs;

public static class SmsPanel
{
    public static void Map(WebApplication app)
    {
        app.MapPost("/api/v1/sms/send/webservice/single", (HttpRequest request, JsonElement body) =>
        {
            if (string.IsNullOrEmpty(request.Headers["apikey"]))
            {
                return Results.StatusCode(401);
            }
            var recipients = string.Join(", ", body.GetProperty("recipients").EnumerateArray().Select(r => r.GetString()));
            Console.WriteLine($"SMS from {body.GetProperty("sender").GetString()} to {recipients}:\n{body.GetProperty("message").GetString()}");
            return Results.Json(new { status = "OK" });
        });
    }
}
