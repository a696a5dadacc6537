/*
 * End-to-end tests of the admin side over HTTP; each test builds its own WebApp. Most start from
 * app.Installed(), whose client the tests use as the logged-in admin, with user name admin and
 * password secret. They cover: installation happening only once, login and logout, password
 * recovery through two answers, monthly cost totals, account editing, the session cookies, and the
 * licence gate in front of the reception list.
 */
using System.Globalization;
using System.Net;
using Laser_Operation_Management_Asp.net_core.Class;
using Microsoft.Extensions.DependencyInjection;
using static Tests.WebApp;

namespace Tests;

public class AdminTests
{
    /// <summary>
    /// Before install, "/" already shows a page that links to /install/confirmAccount. After
    /// install, the stored password must differ from the plain "secret", "/" redirects to the
    /// dashboard, and the dashboard answers 200. A second confirmAccount from a cookie-less client
    /// is then answered with a redirect to /admin/login.
    /// </summary>
    [Fact]
    public async Task InstallMakesTheAdminOnceThenRedirects()
    {
        using var app = new WebApp();
        var client = app.Client();
        Assert.Contains("/install/confirmAccount", await client.GetStringAsync("/"));
        client = await app.Installed();
        AssertSessionCookies(app.Installation);
        using (var scope = app.Services.CreateScope())
            Assert.NotEqual("secret", scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().tbl_Users.Single().pass);
        Assert.Equal("/admin/dashboard", (await client.GetAsync("/")).Headers.Location.OriginalString);
        Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/admin/dashboard")).StatusCode);
        var again = await Post(app.Client(), "/install/confirmAccount", ("userName1", "other"), ("pass", "x"), ("namAvalinMoalem", "a"), ("namMashinMoredAlaghe", "b"));
        Assert.Equal("/admin/login", again.Headers.Location.OriginalString);
    }

    /// <summary>
    /// A wrong password gives success false and leaves /admin redirecting to login. The right pair
    /// sets the session cookies, after which /admin goes to the dashboard. After LogOut, the
    /// dashboard redirects to login again. A single client carries the cookies through every step.
    /// </summary>
    [Fact]
    public async Task LoginChecksThePairAndLogOutEndsTheSession()
    {
        using var app = new WebApp();
        await app.Installed();
        var client = app.Client();
        Assert.False((await Json(client, "/admin/Login", ("userName", "admin"), ("pass", "wrong"))).GetProperty("success").GetBoolean());
        Assert.Equal("/admin/login", (await client.GetAsync("/admin")).Headers.Location.OriginalString);
        AssertSessionCookies(await Post(client, "/admin/Login", ("userName", "admin"), ("pass", "secret")));
        Assert.Equal("/admin/dashboard", (await client.GetAsync("/admin")).Headers.Location.OriginalString);
        await Post(client, "/admin/LogOut");
        Assert.Equal("/admin/login", (await client.GetAsync("/admin/dashboard")).Headers.Location.OriginalString);
    }

    /// <summary>
    /// With both right answers, the reply does not contain the old password, and its last word must
    /// work as a password. If the second answer is wrong, success is false.
    /// </summary>
    [Fact]
    public async Task ForgottenPasswordNeedsBothAnswers()
    {
        using var app = new WebApp();
        var client = await app.Installed();
        var message = (await Json(client, "/admin/forgetPass", ("moalem", "مریم"), ("mashin", "پژو"))).GetProperty("message").GetString();
        Assert.DoesNotContain("secret", message);
        // Split(' ').Last() takes the final space-separated word of the message; a client without
        // cookies must be able to log in with it.
        Assert.True((await Json(app.Client(), "/admin/Login", ("userName", "admin"), ("pass", message.Split(' ').Last()))).GetProperty("success").GetBoolean());
        Assert.False((await Json(client, "/admin/forgetPass", ("moalem", "مریم"), ("mashin", "بنز"))).GetProperty("success").GetBoolean());
    }

    [Fact]
    public async Task MonthlyDataSumsTheCostsOfEachPersianMonth()
    {
        using var app = new WebApp();
        var client = await app.Installed();
        // A client without login cookies gets no "month" text back from GetMonthlyData.
        Assert.DoesNotContain("month", await app.Client().GetStringAsync("/admin/GetMonthlyData"));
        // These costs point at reception ids that do not exist, yet both still count. Worked
        // example: 1500 + 2500 = 4000 for the current Persian month.
        await Post(client, "/Paziresh/AddsetHazine", ("PazireshId_fk", Guid.NewGuid().ToString()), ("Kol", "1500"));
        await Post(client, "/Paziresh/AddsetHazine", ("PazireshId_fk", Guid.NewGuid().ToString()), ("Kol", "2500"));
        var months = (await (await client.GetAsync("/admin/GetMonthlyData")).Content.ReadAsStringAsync());
        var totals = System.Text.Json.JsonDocument.Parse(months).RootElement.EnumerateArray().ToList();
        var month = new PersianCalendar().GetMonth(DateTime.Now);
        // There are twelve entries, one per Persian month, indexed by month - 1. If today's
        // Persian month is 9, totals[8] holds 4000; since the sum is also 4000, every other month
        // is 0.
        Assert.Equal(12, totals.Count);
        Assert.Equal(4000, totals[month - 1].GetProperty("total").GetInt64());
        Assert.Equal(4000, totals.Sum(t => t.GetProperty("total").GetInt64()));
    }

    /// <summary>
    /// An empty pass keeps the stored password: after the rename to boss, boss still logs in with
    /// secret. A non-empty pass then replaces it.
    /// </summary>
    [Fact]
    public async Task MyAccountWithAnEmptyPasswordKeepsTheOldOne()
    {
        using var app = new WebApp();
        var client = await app.Installed();
        Assert.Contains("value=\"admin\"", await client.GetStringAsync("/admin/myAccount"));
        await Post(client, "/admin/myAccount", ("firstName", "حسن"), ("userName", "boss"), ("pass", ""), ("namAvalinMoalem", "مریم"), ("namMashinMoredAlaghe", "پژو"));
        var boss = app.Client();
        Assert.True((await Json(boss, "/admin/Login", ("userName", "boss"), ("pass", "secret"))).GetProperty("success").GetBoolean());
        await Post(boss, "/admin/myAccount", ("userName", "boss"), ("pass", "new"), ("namAvalinMoalem", "مریم"), ("namMashinMoredAlaghe", "پژو"));
        Assert.True((await Json(app.Client(), "/admin/Login", ("userName", "boss"), ("pass", "new"))).GetProperty("success").GetBoolean());
    }

    // The session cookies hide themselves from scripts and carry no plain password.
    private static void AssertSessionCookies(HttpResponseMessage response)
    {
        var cookies = response.Headers.GetValues("Set-Cookie").ToList();
        // ASP.NET Core writes the attribute in lower case. Exactly two Set-Cookie headers must
        // carry it; other cookies may lack it.
        Assert.Equal(2, cookies.Count(c => c.Contains("httponly")));
        Assert.DoesNotContain(cookies, c => c.StartsWith("pass=secret"));
    }

    /// <summary>
    /// validLicense accepts the code, yet /Paziresh/List still redirects to addLicense. Storing a
    /// code alone is not enough here, since IsLiceneseAsync needs the server to answer valid true.
    /// </summary>
    [Fact]
    public async Task ListStaysBehindTheLicenceAfterACodeIsStored()
    {
        using var app = new WebApp();
        var client = await app.Installed();
        Assert.True((await Json(client, "/admin/validLicense", ("code", "ABC-123"), ("url", "http://shop.test"))).GetProperty("success").GetBoolean());
        Assert.Equal("/admin/addLicense", (await client.GetAsync("/Paziresh/List")).Headers.Location.OriginalString);
    }
}
