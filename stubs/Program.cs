// Starts the stand-ins of this folder in one web server:
// dotnet run --project stubs --urls http://127.0.0.1:5050
namespace Stubs;

public static class StubServer
{
    public static void Main(string[] args) => Build(args).Run();

    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
        var app = builder.Build();
        PaymentGateway.Map(app);
        LicenseServer.Map(app);
        SmsPanel.Map(app);
        return app;
    }
}
