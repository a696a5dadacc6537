using System.Text.Json;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;

namespace Tests;

// The real web app on a temporary SQLite file, its SMS panel and licence server pointed at the stand-ins.
public class WebApp : WebApplicationFactory<Program>
{
    private readonly string _db = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
    // Started here, before this factory builds the app: a host built while it does would be taken for the app's.
    private readonly string _stubs = StandIns.Url;

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        builder.UseSetting("ConnectionStrings:DefaultConnection", "Data Source=" + _db + ";Pooling=false");
        builder.UseSetting("SmsPanelUrl", _stubs + "/api/v1/sms/send/webservice/single");
        builder.UseSetting("LicenseServerUrl", _stubs + "/license/check");
    }

    public HttpClient Client() => CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });

    public HttpResponseMessage Installation { get; private set; }

    // Opens /install, then confirms the admin account; the client keeps the login cookies.
    public async Task<HttpClient> Installed()
    {
        var client = Client();
        await client.GetAsync("/");
        Installation = await Post(client, "/install/confirmAccount", ("firstName", "علی"), ("lastName", "رضایی"), ("userName1", "admin"),
            ("pass", "secret"), ("noeMarkaz", "تعمیرگاه"), ("name", "لیزر"), ("markazPhone", "021"), ("address", "تهران"),
            ("namAvalinMoalem", "مریم"), ("namMashinMoredAlaghe", "پژو"));
        return client;
    }

    public static Task<HttpResponseMessage> Post(HttpClient client, string url, params (string, string)[] fields) =>
        client.PostAsync(url, new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.Item1, f.Item2))));

    public static async Task<JsonElement> Json(HttpClient client, string url, params (string, string)[] fields) =>
        JsonDocument.Parse(await (await Post(client, url, fields)).Content.ReadAsStringAsync()).RootElement;

    // The ids that a list page's row forms carry, in the order of its rows.
    public static async Task<List<string>> Ids(HttpClient client, string url) =>
        System.Text.RegularExpressions.Regex.Matches(await client.GetStringAsync(url), "name=\"id\" value=\"([^\"]+)\"")
            .Select(m => m.Groups[1].Value).Distinct().ToList();

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        File.Delete(_db);
    }
}
