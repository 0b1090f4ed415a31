// Stand-in for the SimpleREST library (not served by any package registry): only the member the
// app calls, REST.Get<T>, a plain HTTP GET whose body is read as T (text as it is, else JSON).
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace SimpleREST
{
    public static class REST
    {
        private static readonly HttpClient client = new HttpClient();

        public static async Task<T> Get<T>(string url)
        {
            var body = await client.GetStringAsync(url);
            if (typeof(T) == typeof(string))
                return (T)(object)body;
            return JsonConvert.DeserializeObject<T>(body);
        }
    }
}
