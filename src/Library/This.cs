/*
 * Holds interface texts in a static two-level dictionary, keyed first by a window name and then by
 * a numeric id.
 */
using System.Collections.Generic;

namespace Library
{
    /// <summary>
    /// 界面文字
    /// </summary>
    internal static class This
    {
        internal static class Themes
        {
            /// <summary>
            /// 各窗口的文字，按编号取。Translation 中成对的是语言代码和语言名称
            /// </summary>
            internal static readonly Dictionary<string, Dictionary<int, string>> _Language = new Dictionary<string, Dictionary<int, string>>
            {
                ["Translation"] = new Dictionary<int, string>
                {
                    [3] = "zh", [4] = "中文", [11] = "en", [12] = "英语",
                    [21] = "ja", [22] = "日语", [23] = "ko", [24] = "韩语", [25] = "fr", [26] = "法语",
                    [27] = "es", [28] = "西班牙语", [29] = "ru", [30] = "俄语", [31] = "de", [32] = "德语",
                    [33] = "it", [34] = "意大利语", [35] = "pt", [36] = "葡萄牙语", [37] = "ar", [38] = "阿拉伯语",
                    [39] = "th", [40] = "泰语", [41] = "vi", [42] = "越南语", [43] = "el", [44] = "希腊语",
                    [45] = "nl", [46] = "荷兰语", [47] = "pl", [48] = "波兰语", [49] = "sv", [50] = "瑞典语",
                    [51] = "fi", [52] = "芬兰语", [53] = "zh-TW", [54] = "繁体中文",
                },
                ["Affix"] = new Dictionary<int, string>
                {
                    [2] = "请先在设置中填写翻译密钥（KeyID 和 KeyCode）",
                },
            };
        }
    }
}
