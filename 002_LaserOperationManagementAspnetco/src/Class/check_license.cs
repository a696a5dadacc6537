/*
 * Decides whether the app is licensed by posting the first user's stored licence code and url to
 * the server named in the LicenseServerUrl setting. Program registers the class as scoped, so it
 * gets a per-request ApplicationDbContext, while the static HttpClient is shared by every
 * instance.
 */
using System.Net.Http.Json;
using System.Text.Json;

namespace Laser_Operation_Management_Asp.net_core.Class
{
    public class check_license
    {
        private static readonly HttpClient client = new HttpClient();
        private readonly ApplicationDbContext db;
        private readonly IConfiguration _configuration;

        public check_license(ApplicationDbContext _db, IConfiguration configuration)
        {
            db = _db;
            _configuration = configuration;
        }

        // Asks the licence server at LicenseServerUrl about the stored code and url; only its yes is true.
        public async Task<bool> IsLiceneseAsync()
        {
            var user = db.tbl_Users.FirstOrDefault();
            string serverUrl = _configuration["LicenseServerUrl"];
            // If there is no user, no stored code or no server url, the method returns false
            // without sending any request.
            if (user == null || string.IsNullOrEmpty(user.licenseCode) || string.IsNullOrEmpty(serverUrl))
            {
                return false;
            }
            try
            {
                var response = await client.PostAsJsonAsync(serverUrl, new { code = user.licenseCode, url = user.license_Url });
                if (!response.IsSuccessStatusCode)
                {
                    return false;
                }
                // Network errors, invalid JSON, and a JSON body that is not an object (which makes
                // TryGetProperty throw) all reach the catch and give false. A string "true" in
                // valid also gives false.
                var answer = await response.Content.ReadFromJsonAsync<JsonElement>();
                return answer.TryGetProperty("valid", out var valid) && valid.ValueKind == JsonValueKind.True;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
