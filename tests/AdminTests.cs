using System.Globalization;
using System.Net;
using static Tests.WebApp;

namespace Tests;

public class AdminTests
{
    [Fact]
    public async Task InstallMakesTheAdminOnceThenRedirects()
    {
        using var app = new WebApp();
        var client = app.Client();
        Assert.Contains("/install/confirmAccount", await client.GetStringAsync("/"));
        client = await app.Installed();
        Assert.Equal("/admin/dashboard", (await client.GetAsync("/")).Headers.Location.OriginalString);
        Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/admin/dashboard")).StatusCode);
        var again = await Post(app.Client(), "/install/confirmAccount", ("userName1", "other"), ("pass", "x"), ("namAvalinMoalem", "a"), ("namMashinMoredAlaghe", "b"));
        Assert.Equal("/admin/login", again.Headers.Location.OriginalString);
    }

    [Fact]
    public async Task LoginChecksThePairAndLogOutEndsTheSession()
    {
        using var app = new WebApp();
        await app.Installed();
        var client = app.Client();
        Assert.False((await Json(client, "/admin/Login", ("userName", "admin"), ("pass", "wrong"))).GetProperty("success").GetBoolean());
        Assert.Equal("/admin/login", (await client.GetAsync("/admin")).Headers.Location.OriginalString);
        Assert.True((await Json(client, "/admin/Login", ("userName", "admin"), ("pass", "secret"))).GetProperty("success").GetBoolean());
        Assert.Equal("/admin/dashboard", (await client.GetAsync("/admin")).Headers.Location.OriginalString);
        await Post(client, "/admin/LogOut");
        Assert.Equal("/admin/login", (await client.GetAsync("/admin/dashboard")).Headers.Location.OriginalString);
    }

    [Fact]
    public async Task ForgottenPasswordNeedsBothAnswers()
    {
        using var app = new WebApp();
        var client = await app.Installed();
        Assert.Contains("secret", (await Json(client, "/admin/forgetPass", ("moalem", "مریم"), ("mashin", "پژو"))).GetProperty("message").GetString());
        Assert.False((await Json(client, "/admin/forgetPass", ("moalem", "مریم"), ("mashin", "بنز"))).GetProperty("success").GetBoolean());
    }

    [Fact]
    public async Task MonthlyDataSumsTheCostsOfEachPersianMonth()
    {
        using var app = new WebApp();
        var client = await app.Installed();
        await Post(client, "/Paziresh/AddsetHazine", ("PazireshId_fk", Guid.NewGuid().ToString()), ("Kol", "1500"));
        await Post(client, "/Paziresh/AddsetHazine", ("PazireshId_fk", Guid.NewGuid().ToString()), ("Kol", "2500"));
        var months = (await (await client.GetAsync("/admin/GetMonthlyData")).Content.ReadAsStringAsync());
        var totals = System.Text.Json.JsonDocument.Parse(months).RootElement.EnumerateArray().ToList();
        var month = new PersianCalendar().GetMonth(DateTime.Now);
        Assert.Equal(12, totals.Count);
        Assert.Equal(4000, totals[month - 1].GetProperty("total").GetInt64());
        Assert.Equal(4000, totals.Sum(t => t.GetProperty("total").GetInt64()));
    }

    [Fact]
    public async Task MyAccountWithAnEmptyPasswordKeepsTheOldOne()
    {
        using var app = new WebApp();
        var client = await app.Installed();
        Assert.Contains("value=\"admin\"", await client.GetStringAsync("/admin/myAccount"));
        await Post(client, "/admin/myAccount", ("firstName", "حسن"), ("userName", "boss"), ("pass", ""), ("namAvalinMoalem", "مریم"), ("namMashinMoredAlaghe", "پژو"));
        var login = await Json(app.Client(), "/admin/Login", ("userName", "boss"), ("pass", "secret"));
        Assert.True(login.GetProperty("success").GetBoolean());
    }

    [Fact]
    public async Task ListStaysBehindTheLicenceAfterACodeIsStored()
    {
        using var app = new WebApp();
        var client = await app.Installed();
        Assert.True((await Json(client, "/admin/validLicense", ("code", "ABC-123"), ("url", "http://shop.test"))).GetProperty("success").GetBoolean());
        Assert.Equal("/admin/addLicense", (await client.GetAsync("/Paziresh/List")).Headers.Location.OriginalString);
    }
}
