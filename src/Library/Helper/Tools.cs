/*
 * Posts a question as UTF-8 plain text to an AI chat service and returns the reply, and cuts a
 * JSON array out of a text.
 */
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Library.Common;

namespace Library.Helper
{
    /// <summary>
    /// AI 对话等在线工具
    /// </summary>
    public static class Tools
    {
        /// <summary>把提问发给 AI 对话服务（System.ini 中 [AI] Url），返回回答文本</summary>
        public static async Task<string> JuheAiAsync(string Question)
        {
            using (HttpClient client = new HttpClient())
            {
                HttpResponseMessage response = await client.PostAsync(Ini.Gets("AI", "Url", BKStrings.域名 + "Api/JuheAi"), new StringContent(Question, Encoding.UTF8, "text/plain"));
                // A non-success status throws HttpRequestException instead of returning the body.
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStringAsync();
            }
        }

        /// <summary>文本中的 JSON 数组（第一个“[”到最后一个“]”），没有时为空</summary>
        public static string GetJsonArray(string Text)
        {
            int start = Text.IndexOf('['), end = Text.LastIndexOf(']');
            // For "x[1,2]y", start is 1 and end is 5, giving "[1,2]"; with no "[", or with "]"
            // appearing only before it, the result is empty.
            return start >= 0 && end > start ? Text.Substring(start, end - start + 1) : string.Empty;
        }
    }
}
