// Stand-in for the maker's AbCommons library (no registry serves it): an HTTP GET with query parameters.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace AbCommons.Helper
{
    public static class InternetHelper
    {
        public static async Task<string> GetRequest(string url, Dictionary<string, string> parameter, int timeoutMilliseconds)
        {
            var query = string.Join("&", parameter.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
            using (var client = new HttpClient { Timeout = TimeSpan.FromMilliseconds(timeoutMilliseconds) })
            {
                return await client.GetStringAsync(url + "?" + query);
            }
        }
    }
}
