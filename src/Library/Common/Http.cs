/*
 * Downloads a URL's body as UTF-8 text with a blocking WebClient, sending the plug-in's user agent
 * and, when given, a key header. HTTP errors surface as WebException.
 */
using System.Net;
using System.Text;

namespace Library.Common
{
    /// <summary>
    /// 网络请求
    /// </summary>
    public static class Http
    {
        /// <summary>GET 地址的文本（UTF-8），Key 不为空时放在请求头 key 中</summary>
        public static string Get(string Url, string Key = "")
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                client.Headers.Add("User-Agent", Info.UserAgent);
                if (!string.IsNullOrEmpty(Key)) client.Headers.Add("key", Key);
                return client.DownloadString(Url);
            }
        }
    }
}
