/*
 * Applies paragraph formats taken from a JSON settings token. SetFirstWord applies format 0.
 * SetShortcut works out a heading level from the paragraph's opening characters using
 * TitlePatterns and applies the format for that level. MenSetType applies a chosen format to the
 * Word selection, using the first entry of the saved 自定义格式2 list. Each hands a range on to the
 * Range overloads of SetShortcut and SetMainWord.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Library.Common;
using Microsoft.Office.Interop.Word;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Library.Word
{
    internal static partial class Auto2Real
    {
        /// <summary>
        /// 各级标题的段首：格式[1] 为“一、”，格式[2] 为“（一）”，格式[3] 为“1.”，格式[4] 为“（1）”
        /// </summary>
        private static readonly string[] TitlePatterns = { @"^[一二三四五六七八九十]+、", @"^[（(][一二三四五六七八九十]+[）)]", @"^\d+[.．、]", @"^[（(]\d+[）)]" };

        /// <summary>
        /// 设置首段（标题）：格式[0]
        /// </summary>
        private static void SetFirstWord(Paragraph p, JToken value)
        {
            SetShortcut(p.Range, value, 0);
        }

        /// <summary>
        /// 设置正文段落
        /// </summary>
        private static void SetMainWord(Paragraph p, JToken value)
        {
            SetMainWord(p.Range, value);
        }

        /// <summary>
        /// 段首是几级标题就套用对应的格式
        /// </summary>
        private static void SetShortcut(Paragraph p, JToken value)
        {
            string text = p.Range.Text;
            // Patterns are tried in order and the first match wins, so "（二）" matches the second
            // pattern and format 2 is applied. n must also stay below the number of formats: with
            // three formats only levels 1 and 2 are tried. A paragraph that matches no pattern is
            // left as it is.
            for (int n = 1; n <= TitlePatterns.Length && n < value["格式"].Count(); n++)
            {
                if (Regex.IsMatch(text, TitlePatterns[n - 1]))
                {
                    SetShortcut(p.Range, value, n);
                    return;
                }
            }
        }

        /// <summary>
        /// 快捷键：把第一套格式的格式[n]套用到所选内容
        /// </summary>
        internal static void MenSetType(int n)
        {
            try
            {
                // Any failure here, such as unparsable JSON or a missing 自定义格式2 entry, is caught
                // and passed to Log.Err instead of being thrown.
                var alljson = JsonConvert.DeserializeObject(Ini.Gets("设置", "格式参数", string.Empty, string.Empty, introjson));
                SetShortcut(Globals.WordApp.Selection.Range, ((JObject)alljson)["自定义格式2"][0], n);
            }
            catch (System.Exception e)
            {
                Log.Err(e, true);
            }
        }
    }
}
