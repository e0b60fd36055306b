/*
 * Sends text to a translation web service and returns the translated text. Each call signs the
 * request with the key pair given to the constructor, posts JSON to the address from System.ini,
 * and blocks until the reply arrives.
 */
using System;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Library.Common
{
    /// <summary>
    /// 机器翻译：把文本交给翻译服务（地址为设置 [Api] Translate），请求以密钥签名
    /// </summary>
    public class BKTranslate
    {
        private readonly string KeyId;
        private readonly string KeyCode;

        public BKTranslate(string KeyId, string KeyCode)
        {
            this.KeyId = KeyId;
            this.KeyCode = KeyCode;
        }

        /// <summary>把文本从 From 语言译成 To 语言（语言代码），返回译文；服务报错时抛出其原因</summary>
        public string Translate(string Text, string From, string To)
        {
            // Trailing line breaks are trimmed before signing, so the signed text and the q field
            // match.
            string query = Text.TrimEnd('\r', '\n');
            string salt = DateTime.Now.Ticks.ToString();
            string sign;
            using (MD5 md5 = MD5.Create())
            {
                // The sign is the lowercase hex MD5 of KeyId + query + salt + KeyCode; the
                // tick-count salt makes each request's sign differ.
                sign = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(KeyId + query + salt + KeyCode))).Replace("-", "").ToLowerInvariant();
            }
            var request = new JObject { ["appid"] = KeyId, ["q"] = query, ["from"] = From, ["to"] = To, ["salt"] = salt, ["sign"] = sign };
            using (var client = new HttpClient())
            {
                HttpResponseMessage response = client.PostAsync(Ini.Gets("Api", "Translate", BKStrings.域名 + "Api/Translate"),
                    new StringContent(request.ToString(), Encoding.UTF8, "application/json")).Result;
                JObject answer = JObject.Parse(response.Content.ReadAsStringAsync().Result);
                // A reply without a result field throws with the service's msg, or with a default
                // message when msg is absent.
                if (answer["result"] == null) throw new InvalidOperationException((string)answer["msg"] ?? "翻译失败");
                return (string)answer["result"];
            }
        }
    }
}
