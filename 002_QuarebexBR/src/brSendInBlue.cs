using System.Configuration;
using System.Net;
using System.Text;

namespace Quarebex.BR
{
    /// <summary>
    /// Reads the mail provider's statistics: the event log and the daily reports. Its base
    /// address is the "UrlSendInBlue" setting and the key goes in the "api-key" header.
    /// </summary>
    public class brSendInBlue
    {
        private readonly string base_url = ConfigurationManager.AppSettings["UrlSendInBlue"];
        private readonly string apiKey;

        public brSendInBlue(string apiKey)
        {
            this.apiKey = apiKey;
        }

        public object get_report(string parameters)
        {
            return get_request("/smtp/statistics/events" + parameters);
        }

        public object get_statistics(string parameters)
        {
            return get_request("/smtp/statistics/reports" + parameters);
        }

        private string get_request(string resource)
        {
            using (WebClient client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                client.Headers.Add("api-key", apiKey);
                client.Headers.Add("Accept", "application/json");
                return client.DownloadString(base_url + resource);
            }
        }
    }
}
