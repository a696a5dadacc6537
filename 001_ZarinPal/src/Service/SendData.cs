using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;

namespace Service
{
    /// <summary>
    /// Posts the data as JSON and reads the JSON reply into TOutput. When ZARINPAL_BASE_URL is set,
    /// the call goes to that base instead of the scheme and host of the given URL.
    /// </summary>
    public class SendData<TInput, TOutput>
    {
        private static readonly HttpClient Client = new HttpClient();
        // Field names as declared: PostAsJsonAsync alone would send them camel-cased.
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions();
        private readonly string _url;
        private readonly TInput _data;

        public SendData(string url, TInput data)
        {
            string baseUrl = Environment.GetEnvironmentVariable("ZARINPAL_BASE_URL");
            _url = string.IsNullOrEmpty(baseUrl) ? url : new Uri(new Uri(baseUrl), new Uri(url).PathAndQuery).ToString();
            _data = data;
        }

        public async Task<TOutput> Post()
        {
            HttpResponseMessage response = await Client.PostAsJsonAsync(_url, _data, Options);
            return await response.Content.ReadFromJsonAsync<TOutput>(Options);
        }
    }
}
