using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;

namespace Tests;

// Starts the stand-ins of stubs/ once for the whole test run, on a free loopback port.
public static class StandIns
{
    public static readonly string Url = Start();

    private static string Start()
    {
        var app = Stubs.StubServer.Build(new[] { "--urls", "http://127.0.0.1:0" });
        app.StartAsync().GetAwaiter().GetResult();
        var url = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
        Environment.SetEnvironmentVariable("ZARINPAL_BASE_URL", url);
        return url;
    }
}
