/*
 * Tests of the base-data pages, each on its own installed WebApp: devices, brands (which need a
 * device), customers, the customer report and the login redirect. Ids(client, page) reads the row
 * ids that a list page shows. Most checks look for exact table cells in the returned HTML.
 */
using static Tests.WebApp;

namespace Tests;

public class BaseDataTests
{
    /// <summary>
    /// The name is sent with spaces around it and must show as a cell holding just Laptop, so
    /// adding trims it. Removing must redirect to "/Devices/list" with a lower-case l; the
    /// comparison is exact, so any change of case fails.
    /// </summary>
    [Fact]
    public async Task DeviceIsAddedEditedAndRemoved()
    {
        using var app = new WebApp();
        var client = await app.Installed();
        await Post(client, "/Devices/Add_device", ("DeviceName", " Laptop "), ("IsActive", "true"));
        Assert.Contains("<td>Laptop</td>", await client.GetStringAsync("/Devices/List"));
        var id = (await Ids(client, "/Devices/List")).Single();
        Assert.Contains("Laptop", await client.GetStringAsync("/Devices/Editdevice?id=" + id));
        await Post(client, "/Devices/Editdevice1", ("Id", id), ("DeviceName", "Printer"), ("IsActive", "true"));
        // Details_device is reached by POST with the id, not by GET.
        Assert.Contains("Printer", await (await Post(client, "/Devices/Details_device", ("id", id))).Content.ReadAsStringAsync());
        Assert.Equal("/Devices/list", (await Post(client, "/Devices/Removedevice", ("Servicesid", id))).Headers.Location.OriginalString);
        Assert.DoesNotContain("Printer", await client.GetStringAsync("/Devices/List"));
    }

    /// <summary>
    /// Brand/check answers success false while no device exists and true once one does.
    /// </summary>
    [Fact]
    public async Task BrandNeedsADeviceThenIsAddedEditedAndRemoved()
    {
        using var app = new WebApp();
        var client = await app.Installed();
        Assert.False((await Json(client, "/Brand/check")).GetProperty("success").GetBoolean());
        await Post(client, "/Devices/Add_device", ("DeviceName", "Laptop"), ("IsActive", "true"));
        Assert.True((await Json(client, "/Brand/check")).GetProperty("success").GetBoolean());
        var device = (await Ids(client, "/Devices/List")).Single();
        await Post(client, "/Brand/Add_Brand", ("deviceId_Fk", device), ("brandName", "Asus"), ("IsActive", "true"));
        // A brand row shows the brand's name and then its device's name, in adjacent cells.
        Assert.Contains("<td>Asus</td><td>Laptop</td>", await client.GetStringAsync("/Brand/Index"));
        var id = (await Ids(client, "/Brand/Index")).Single();
        Assert.Contains("Asus", await client.GetStringAsync("/Brand/EditBrand?id=" + id));
        await Post(client, "/Brand/EditBrand1", ("Id", id), ("brandName", "Dell"), ("IsActive", "true"));
        Assert.Contains("<td>Dell</td>", await client.GetStringAsync("/Brand/Index"));
        // RemoveBrand takes the id in a field named SubServicesid and redirects to /Brand.
        Assert.Equal("/Brand", (await Post(client, "/Brand/RemoveBrand", ("SubServicesid", id))).Headers.Location.OriginalString);
        Assert.DoesNotContain("Dell", await client.GetStringAsync("/Brand/Index"));
    }

    [Fact]
    public async Task CustomerIsAddedOncePerPhoneEditedAndRemoved()
    {
        using var app = new WebApp();
        var client = await app.Installed();
        // The birth date goes in with Persian digits, and Details shows it with Latin digits as
        // 1370/05/12.
        Assert.True((await Json(client, "/Client/Add_MorajeeKonnde", ("fullName", "Sara"), ("phoneNumber", "0912"), ("tarikhTavalod", "۱۳۷۰/۰۵/۱۲"))).GetProperty("success").GetBoolean());
        // A second customer with the same phone number, 0912, is refused whatever the name.
        Assert.False((await Json(client, "/Client/Add_MorajeeKonnde", ("fullName", "Other"), ("phoneNumber", "0912"))).GetProperty("success").GetBoolean());
        // Single also proves that the refused customer left no row.
        var id = (await Ids(client, "/Client/List")).Single();
        Assert.Contains("1370/05/12", await (await Post(client, "/Client/Details", ("id", id))).Content.ReadAsStringAsync());
        Assert.Contains("Sara", await client.GetStringAsync("/Client/EditClient?id=" + id));
        await Post(client, "/Client/EditClient1", ("Id", id), ("fullName", "Sara Ahmadi"), ("phoneNumber", "0935"), ("tarikhTavalod", "۱۳۷۱/۰۱/۰۲"), ("isActive", "true"));
        var details = await (await Post(client, "/Client/Details", ("id", id))).Content.ReadAsStringAsync();
        Assert.Contains("Sara Ahmadi", details);
        Assert.Contains("1371/01/02", details);
        // RemoveClient takes the id in a field named Servicesid, as Removedevice does.
        await Post(client, "/Client/RemoveClient", ("Servicesid", id));
        Assert.DoesNotContain("Sara", await client.GetStringAsync("/Client/List"));
    }

    [Fact]
    public async Task ReportShowsThePickedCustomer()
    {
        using var app = new WebApp();
        var client = await app.Installed();
        await Post(client, "/Client/Add_MorajeeKonnde", ("fullName", "Reza"), ("phoneNumber", "0913"));
        // The customer's id is scraped from the option in ClientReport's picker whose text is the
        // added name; if that option were missing, the id would be an empty string.
        var id = System.Text.RegularExpressions.Regex.Match(await client.GetStringAsync("/Client/ClientReport"), "option value=\"([^\"]+)\">Reza").Groups[1].Value;
        Assert.Contains("Reza", await (await Post(client, "/Client/view_client_report", ("id", id))).Content.ReadAsStringAsync());
    }

    /// <summary>
    /// After install, pages behind the login still answer a fresh client, which has no cookies,
    /// with a redirect to /admin/login.
    /// </summary>
    [Theory]
    [InlineData("/Devices/List")]
    [InlineData("/Client/List")]
    public async Task PagesWithoutTheLoginCookiesGoToLogin(string page)
    {
        using var app = new WebApp();
        await app.Installed();
        Assert.Equal("/admin/login", (await app.Client().GetAsync(page)).Headers.Location.OriginalString);
    }
}
