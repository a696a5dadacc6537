/*
 * Tests of the reception flow: step one finds or makes the customer, and Add stores a reception
 * with a tracking code and may send an SMS. The tests then cover the ticket, cost, details,
 * editing, removal and the public tracking page. xUnit makes a new instance per test, so each test
 * gets a fresh WebApp, which Dispose frees. Ready must run first because it sets _client. Page and
 * PostPage decode HTML entities, so Persian text, which Razor's default encoder writes as numeric
 * entities, can be matched.
 */
using System.Net;
using System.Text.Json;
using Laser_Operation_Management_Asp.net_core.Class;
using Laser_Operation_Management_Asp.net_core.Models;
using Microsoft.Extensions.DependencyInjection;
using static Tests.WebApp;

namespace Tests;

public class ReceptionTests : IDisposable
{
    private readonly WebApp _app = new WebApp();
    /// <summary>
    /// Set by Ready and null until then, so the helpers fail if a test skips Ready.
    /// </summary>
    private HttpClient _client;

    public void Dispose() => _app.Dispose();

    // Installs, logs in and adds a device; with a brand too unless told otherwise.
    private async Task Ready(bool brand = true)
    {
        _client = await _app.Installed();
        await Post(_client, "/Devices/Add_device", ("DeviceName", "Laptop"), ("IsActive", "true"));
        if (brand)
        {
            await AddBrand();
        }
    }

    /// <summary>
    /// Uses the only device on the list; Single throws if there are zero or several.
    /// </summary>
    private async Task AddBrand() =>
        await Post(_client, "/Brand/Add_Brand", ("deviceId_Fk", (await Ids(_client, "/Devices/List")).Single()), ("brandName", "Asus"), ("IsActive", "true"));

    private async Task<string> Page(string url) => WebUtility.HtmlDecode(await _client.GetStringAsync(url));

    private async Task<string> PostPage(string url, params (string, string)[] fields) =>
        WebUtility.HtmlDecode(await (await Post(_client, url, fields)).Content.ReadAsStringAsync());

    // Step 1 for the phone, then step 2's form: returns the Add_Step2 page.
    private async Task<string> StepOne(string phone)
    {
        // Add_Step_2 answers with JSON whose redirectUrl is Add_Step2, without the second
        // underscore. The test then loads that page with the same _client, which therefore carries
        // step one's result.
        Assert.Equal("/Paziresh/Add_Step2", (await Json(_client, "/Paziresh/Add_Step_2", ("FullName", "Mehdi"), ("PhoneNumber", phone))).GetProperty("redirectUrl").GetString());
        return await Page("/Paziresh/Add_Step2");
    }

    private async Task<JsonElement> Add()
    {
        var page = await StepOne("0935");
        // Hidden reads the value of a named input on the step-2 page, such as clientId_Fk; a
        // missing input gives an empty string instead of an exception.
        string Hidden(string name) => System.Text.RegularExpressions.Regex.Match(page, $"name=\"{name}\" value=\"([^\"]*)\"").Groups[1].Value;
        var device = (await Ids(_client, "/Devices/List")).Single();
        // GetSubServices lists a device's brands as JSON; the first entry's id is the brand that
        // Ready added.
        var brandId = JsonDocument.Parse(await _client.GetStringAsync("/Paziresh/GetSubServices?mainServiceId=" + device)).RootElement[0].GetProperty("id").GetString();
        return await Json(_client, "/Paziresh/Add", ("clientId_Fk", Hidden("clientId_Fk")), ("clientName", Hidden("clientName")), ("phoneNumber", Hidden("phoneNumber")),
            ("dastgahId_fk", device), ("brandId_fk", brandId), ("model", "X550"), ("sharheMoshkel", "no power"), ("hazineTakhmini", "900"), ("vaziat", "نوبت بررسی"));
    }

    private Paziresh Stored()
    {
        // Reads through a new scope, so it uses its own DbContext rather than one a request used.
        // Ordering by pazireshTime picks the earliest reception, and First throws if there is
        // none.
        using var scope = _app.Services.CreateScope();
        return scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().tbl_Paziresh.OrderBy(x => x.pazireshTime).First();
    }

    /// <summary>
    /// Sets the key and turns both SMS switches on; before this, Add's message reports an error for
    /// the SMS.
    /// </summary>
    private Task SetApiKey() => Post(_client, "/SmsSetting/Index", ("ApiKey", "key-1"), ("ersalLinkeRahgiri", "true"), ("taghyirVazeiat", "true"));

    /// <summary>
    /// Without a brand, check fails. Step one for 0935 first says this is the customer's first
    /// visit and lists the customer. After one Add, the same phone reports one visit so far, and
    /// still only one customer exists, so step one reuses the customer with that phone.
    /// </summary>
    [Fact]
    public async Task StepOneNeedsABrandMakesTheCustomerAndCountsVisits()
    {
        await Ready(brand: false);
        Assert.False((await Json(_client, "/Paziresh/check")).GetProperty("success").GetBoolean());
        await AddBrand();
        Assert.True((await Json(_client, "/Paziresh/check")).GetProperty("success").GetBoolean());
        Assert.Contains("اولین مراجعه این مشتری است.", await StepOne("0935"));
        Assert.Contains("<td>0935</td>", await Page("/Client/List"));
        await Add();
        Assert.Contains("این مشتری تاکنون 1 بار مراجعه کرده است", await StepOne("0935"));
        Assert.Single(await Ids(_client, "/Client/List"));
    }

    /// <summary>
    /// Before a key is set, Add still saves a reception, but its message says the SMS went with an
    /// error; the stored tracking code is exactly five digits. With the key set, the message says
    /// the tracking SMS was sent. The reception list stays behind the licence.
    /// </summary>
    [Fact]
    public async Task AddGivesATrackingCodeAndSendsTheSmsOnceAKeyIsSet()
    {
        await Ready();
        Assert.Contains("با خطا", (await Add()).GetProperty("message").GetString());
        // Stored() can only pick the first reception here, since just one exists.
        Assert.Matches("^[0-9]{5}$", Stored().codeRahgiri);
        await SetApiKey();
        Assert.Contains("پیامک رهگیری وضعیت برای مشتری ارسال گردید", (await Add()).GetProperty("message").GetString());
        Assert.Equal("/admin/addLicense", (await _client.GetAsync("/Paziresh/List")).Headers.Location.OriginalString);
    }

    /// <summary>
    /// The ticket shows the tracking code in bold, and the brand name.
    /// </summary>
    [Fact]
    public async Task TicketShowsTheTrackingCode()
    {
        await Ready();
        await Add();
        var p = Stored();
        var ticket = await Page("/Paziresh/ticket?id=" + p.Id);
        Assert.Contains("<b>" + p.codeRahgiri + "</b>", ticket);
        Assert.Contains("Asus", ticket);
    }

    /// <summary>
    /// A reception has one cost: the first save of 1300 creates it, the second, 1200, edits it, and
    /// each reply and the form reflect which happened.
    /// </summary>
    [Fact]
    public async Task FirstCostIsMadeAndASecondSaveEditsIt()
    {
        await Ready();
        await Add();
        var id = Stored().Id.ToString();
        Assert.Contains($"value=\"{id}\"", await Page("/Paziresh/setHazine?id=" + id));
        Assert.Equal("هزینه ثبت شد", (await Json(_client, "/Paziresh/AddsetHazine", ("PazireshId_fk", id), ("Kol", "1300"))).GetProperty("message").GetString());
        Assert.Contains("value=\"1300\"", await Page("/Paziresh/setHazine?id=" + id));
        Assert.Equal("ویرایش هزینه انجام شد.", (await Json(_client, "/Paziresh/AddsetHazine", ("PazireshId_fk", id), ("Kol", "1200"))).GetProperty("message").GetString());
        Assert.Contains("value=\"1200\"", await Page("/Paziresh/setHazine?id=" + id));
    }

    /// <summary>
    /// With no key and the status unchanged, the edit answers just the plain edit message. Once a
    /// key is set, changing the status to ready for delivery sends the status SMS, and the customer
    /// report then shows the new status next to the code. RemovePaziresh then hides the reception
    /// from the report and its 1300 cost from the monthly totals.
    /// </summary>
    [Fact]
    public async Task DetailsShowTheCostEditSendsTheStatusSmsAndRemoveHidesBoth()
    {
        await Ready();
        await Add();
        var p = Stored();
        var id = p.Id.ToString();
        await Post(_client, "/Paziresh/AddsetHazine", ("PazireshId_fk", id), ("Kol", "1300"));
        Assert.Contains("مبلغ کل: 1300", await PostPage("/Paziresh/Details_paziresh", ("id", id)));
        Assert.Contains("X550", await Page("/Paziresh/EditPaziresh?Id=" + id));
        // Every EditPaziresh1 post sends dastgahId_fk again, taken from the stored reception.
        Assert.Equal("ویرایش ثبت شد.", (await Json(_client, "/Paziresh/EditPaziresh1", ("Id", id), ("dastgahId_fk", p.dastgahId_fk.ToString()), ("model", "X551"), ("vaziat", "نوبت بررسی"))).GetProperty("message").GetString());
        await SetApiKey();
        Assert.Contains("پیامک تغییر وضعیت برای مشتری ارسال گردید", (await Json(_client, "/Paziresh/EditPaziresh1", ("Id", id), ("dastgahId_fk", p.dastgahId_fk.ToString()), ("vaziat", "آماده تحویل"))).GetProperty("message").GetString());
        var report = await PostPage("/Client/view_client_report", ("id", p.clientId_Fk.ToString()));
        Assert.Contains($"<td>{p.codeRahgiri}</td><td>آماده تحویل</td>", report);
        Assert.True((await Json(_client, "/Paziresh/RemovePaziresh", ("SubServicesid", id))).GetProperty("success").GetBoolean());
        Assert.DoesNotContain(p.codeRahgiri, await PostPage("/Client/view_client_report", ("id", p.clientId_Fk.ToString())));
        Assert.DoesNotContain("\"total\":1300", await _client.GetStringAsync("/admin/GetMonthlyData"));
    }

    [Fact]
    public async Task TrackingPageShowsTheStatusOfAKnownCode()
    {
        await Ready();
        await Add();
        var code = Stored().codeRahgiri;
        // A fresh client without cookies reads the page, since TrackController checks no login.
        // The shown status is the one Add stored, and the device name comes from dastgahId_fk.
        var page = WebUtility.HtmlDecode(await _app.Client().GetStringAsync("/track/status?code=" + code));
        Assert.Contains("وضعیت: نوبت بررسی", page);
        Assert.Contains("دستگاه: Laptop", page);
        // Prefixing a 1 makes a six-digit code that no reception has, so the page says not found.
        Assert.Contains("یافت نشد", WebUtility.HtmlDecode(await _app.Client().GetStringAsync("/track/status?code=1" + code)));
    }
}
