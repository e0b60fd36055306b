using System;
using System.Collections.Generic;
using System.Net;
using Newtonsoft.Json.Linq;

namespace Library.Common
{
    public class NetWork
    {
        private static Dictionary<string, string> textCache = new Dictionary<string, string>();
        private static Dictionary<string, JObject> jsonCache = new Dictionary<string, JObject>();

        public NetWork()
        {
        }

        public static string GetLocalNetworkIP()
        {
            // Returns the first address that DNS lists for this host name, which can be IPv4 or
            // IPv6 depending on its order.
            return Dns.GetHostByName(Dns.GetHostName()).AddressList[0].ToString();
        }

        private static string SqlText(string value)
        {
            // Doubling quotes keeps a value such as it's inside the quoted literal as it''s; null
            // passes through as null.
            return value?.Replace("'", "''");
        }

        public static string GetCity(string Name)
        {
            // Matches any city containing the name and keeps only the one with the highest id.
            return Db.RunF<string>("SELECT city FROM zz_city WHERE city LIKE '%{0}%' ORDER BY id DESC LIMIT 1", SqlText(Name));
        }

        public static string GetFontCopyRight(string FontName)
        {
            return Db.RunF<string>("select content from ziti_copyright where ziti='{0}'", SqlText(FontName));
        }

        public static JObject GetWordSvg(string Word)
        {
            return Db.RunF<JObject>("SELECT svg FROM word_svg WHERE word='{0}'", SqlText(Word));
        }

        public static string[] GetPinyin(string Text)
        {
            return Db.RunF<string[]>("SELECT pinyin FROM bk_words WHERE text='{0}'", SqlText(Text));
        }

        internal static BKWords.Char GetWord(string word)
        {
            return Db.RunF<BKWords.Char>("SELECT dcxml FROM word2 WHERE Char ='{0}'", SqlText(word));
        }
    }
}
