// Stand-in for the payment gateway's REST API (/pg/rest/WebGate/*.json). It is a billing service:
// no payment is ever made here, so every verification answers unpaid.
using System.Collections.Concurrent;
using System.Text.Json;

namespace Stubs;

public static class PaymentGateway
{
    private record Issued(string Merchant, long Amount);

    private static readonly ConcurrentDictionary<string, Issued> Authorities = new();

    public static void Map(WebApplication app)
    {
        var root = "/pg/rest/WebGate/";
        app.MapPost(root + "PaymentRequest.json", (JsonElement body) => Request(body));
        app.MapPost(root + "PaymentRequestWithExtra.json", (JsonElement body) => Request(body));
        app.MapPost(root + "PaymentVerification.json", (JsonElement body) =>
        {
            var status = !Authorities.TryGetValue(Text(body, "Authority"), out var issued) || issued.Merchant != Text(body, "MerchantID")
                ? -11
                : issued.Amount != Number(body, "Amount") ? -33 : -21;
            return Results.Json(new { Status = status, RefID = 0 });
        });
        app.MapPost(root + "RefreshAuthority.json", (JsonElement body) =>
        {
            var known = Authorities.TryGetValue(Text(body, "Authority"), out var issued) && issued.Merchant == Text(body, "MerchantID");
            return Results.Json(new { Status = known ? 100 : -11 });
        });
        app.MapPost(root + "UnverifiedTransactions.json", (JsonElement body) =>
        {
            var merchant = Text(body, "MerchantID");
            // This lists every authority issued to the merchant, paid or not, and never drops one.
            // The real gateway lists only successful payments that still await verification.
            var list = Authorities.Where(a => a.Value.Merchant == merchant).Select(a => a.Key).ToList();
            return Results.Json(new { Status = 100, Authorities = list });
        });
    }

    private static IResult Request(JsonElement body)
    {
        var merchant = Text(body, "MerchantID");
        var amount = Number(body, "Amount");
        if (merchant.Length == 0 || amount <= 0)
        {
            return Results.Json(new { Status = -1, Authority = "" });
        }
        var authority = Guid.NewGuid().ToString();
        Authorities[authority] = new Issued(merchant, amount);
        return Results.Json(new { Status = 100, Authority = authority });
    }

    private static string Text(JsonElement body, string name) =>
        body.TryGetProperty(name, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : "";

    private static long Number(JsonElement body, string name) =>
        body.TryGetProperty(name, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetInt64() : 0;
}
