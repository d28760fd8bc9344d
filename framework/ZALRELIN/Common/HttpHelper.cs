using System;
using System.Net;
using System.Text;

namespace ZALRELIN.Common
{
    public class HttpHelper
    {
        private static readonly HttpHelper instance = new HttpHelper();

        public static HttpHelper Instance
        {
            get { return instance; }
        }

        /// <summary>The body of a GET request as UTF-8 text; throws WebException when it fails.</summary>
        public string Get(string url)
        {
            using (WebClient client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                return client.DownloadString(url);
            }
        }

        /// <summary>Undoes %-escapes, as in file URLs; a '+' stays a '+'.</summary>
        public static string UrlDecode(string url)
        {
            return url == null ? null : Uri.UnescapeDataString(url);
        }
    }
}
