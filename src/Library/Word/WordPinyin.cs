/*
 * Provides pinyin and character-grid features for Word, and can also read text from a selected
 * PowerPoint shape. Most pinyin operations are thin wrappers that run Word macros of the same
 * name. The C# side stores the selected text, or the whole document when only a caret is present,
 * in shared static fields. GetTextArray then splits that stored text into newline-terminated
 * pieces, so GetSelectedText must run first. Font names are resolved once, when the class is first
 * used, and one helper turns on font embedding for the active document.
 */
using Library.Common;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Interop.Word;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Text.RegularExpressions;
namespace Library.Word
{
    public static class WordPinyin
    {
        /// <summary>
        /// 选中文字
        /// </summary>
        private static string SelectedText = string.Empty;
        /// <summary>
        /// 缓存段落文本
        /// </summary>
        private static List<string> textArrayCache = new List<string>();
        /// <summary>
        /// 缓存请求
        /// </summary>
        private static List<string[]> requestCache = new List<string[]>();
        /// <summary>
        /// 选中文字坐标
        /// </summary>
        private static Microsoft.Office.Interop.Word.Range SelectedTextRange = null;
        /// <summary>
        /// Maps each grid style's display name to the font file that draws that grid.
        /// </summary>
        internal static Dictionary<string, string> GridMap=new Dictionary<string, string>
        {
            {"田字格","tianzige.ttf" },
            {"口字格","kouzige.ttf" },
            {"米字格","mizige.ttf" },
            {"光栅格","guangshanzige.ttf" }
        };
        /// <summary>
        /// Static initializers run once, on first use of the class, and nothing here reloads them.
        /// </summary>
        internal static string GeFont = FontManager.LoadFont("tianzige");
        /// <summary>
        /// The pinyin font name is looked up from the INI entry of the pinyin toolbar dropdown and
        /// handed to FontManager.LoadFont.
        /// </summary>
        internal static string PinyinFont = FontManager.LoadFont(Ini.Gets("文字汉语拼音工具栏", "下拉框_待用拼音", string.Empty, string.Empty, Globals.Ps));
        /// <summary>
        /// Each wrapper runs the Word macro of the same name through Application.Run and forwards
        /// its argument, here the grid name; the actual work happens inside that macro.
        /// </summary>
        internal static void WordAddPinyinGezi(string geName = "Tian")
        {
            Globals.WordApp.Run("WordAddPinyinGezi", geName);
        }
        internal static void WordAddPinyinKuo()
        {
            Globals.WordApp.Run("WordAddPinyinKuo");
        }
        internal static void WordGetPinyinKuo()
        {
            Globals.WordApp.Run("WordGetPinyinKuo");
        }
        internal static void WordGetPinyin()
        {
            Globals.WordApp.Run("WordGetPinyin");
        }
        internal static void DePinyin()
        {
            Globals.WordApp.Run("DePinyin");
        }
        /// <summary>
        /// rowcount is passed unchanged to the macro.
        /// </summary>
        internal static void WordAddDuoyinzi(int rowcount = 1)
        {
            Globals.WordApp.Run("WordAddDuoyinzi", rowcount);
        }
        /// <summary>
        /// 获取选中的文本
        /// </summary>
        private static void GetSelectedText()
        {
            // Cleared first, so an early return or a missing application leaves an empty string
            // instead of the previous selection's text.
            SelectedText = string.Empty;
            if (Globals.WordApp != null)
            {
                Microsoft.Office.Interop.Word.Range range = Globals.WordApp.Selection.Range;
                // A collapsed range (Start equals End) means only a caret, so the whole document
                // is used instead.
                if (range.Start != range.End)
                {
                    SelectedText = range.Text;
                    SelectedTextRange = range;
                }
                else
                {
                    SelectedText = Globals.WordApp.ActiveDocument.Range().Text;
                    object missingType = Type.Missing;
                    // Passing Type.Missing for both bounds yields the range covering the entire
                    // main document story.
                    SelectedTextRange = Globals.WordApp.ActiveDocument.Range(ref missingType, ref missingType);
                }
            }
            else if (Globals.PPTApp != null)
            {
                // This path fills only SelectedText; SelectedTextRange keeps whatever Word range
                // it held before.
                if (Globals.PPTApp.ActiveWindow.Selection.Type == PpSelectionType.ppSelectionShapes)
                {
                    // Only the first shape of a multi-shape selection is read.
                    Microsoft.Office.Interop.PowerPoint.Shape shape = Globals.PPTApp.ActiveWindow.Selection.ShapeRange[1];
                    if (shape.HasTextFrame == MsoTriState.msoFalse)
                    {
                        CToast.Alert("所选形状不包含文本", "提示");
                        return;
                    }
                    SelectedText = shape.TextFrame.TextRange.Text;
                }
                else
                {
                    // Without a shape selection, SelectedText stays empty.
                    CToast.Alert("请先选择一个形状", "提示");
                }
            }
        }
        /// <summary>
        /// 获取除换行符以外的段落文本
        /// </summary>
        /// <returns>段落数组</returns>
        internal static List<string> GetTextArray()
        {
            // The returned list is the shared cache itself, cleared and refilled on every call, so
            // a caller holding an earlier result sees it replaced.
            textArrayCache.Clear();
            string text = string.Empty;
            char[] newlineChars = { '\n', '\r' };
            int startIndex = 0;
            int index = 0;
            // An empty SelectedText skips the loop and returns an empty list. For "ab\r", the
            // first pass adds "ab\r" and leaves index at 2, which is still below the length 3. The
            // next search then returns -1 and adds an empty string.
            while (index < SelectedText.Length)
            {
                // 查找换行符的位置，除了换行符以外按句子返回编号
                index = SelectedText.IndexOfAny(newlineChars, startIndex);
                // Each piece keeps its terminating newline character; "ab\rcd" yields "ab\r" then
                // "cd", while a "\r\n" pair produces a separate "\n" piece.
                if (index == -1)
                {
                    // 如果没有找到换行符，则将剩余的文本添加到字符串数组中
                    text = SelectedText.Substring(startIndex);
                    textArrayCache.Add(text);
                    break;
                }
                else
                {
                    // 将从当前索引到换行符的文本添加到字符串数组中
                    text = SelectedText.Substring(startIndex, index - startIndex + 1);
                    textArrayCache.Add(text);
                    // 将索引设置为换行符的下一个字符
                    startIndex = index + 1;
                }
            }
            return textArrayCache;
        }
        /// <summary>
        /// 检测是域内部是否为PINYIN
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        private static bool IsPinyinFieldType(Microsoft.Office.Interop.Word.Field field)
        {
            // 获取域的内部文本
            string text = field.Code.Text;
            // 使用正则表达式检测括号内的PINYIN关键词
            Regex regexp = new Regex(@"(?<=\{\s?)PINYIN(?=\s)");

            // The lookbehind counts "PINYIN" only right after "{" with at most one whitespace
            // between, and only when whitespace follows. So "{PINYIN x" and "{ PINYIN x" match,
            // but "{  PINYIN x" and a bare "PINYIN x" do not.
            return regexp.IsMatch(text);
        }
        /// <summary>
        /// 检查字体是否已安装
        /// </summary>
        /// <param name="fontName"></param>
        private static bool IsFontInstalled(string fontName)
        {
            using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                // Compares family names case-insensitively against the fonts installed on the
                // system.
                return new InstalledFontCollection().Families.Any(font => font.Name.Equals(fontName, StringComparison.OrdinalIgnoreCase));
            }
        }
        #region Word应用字体
        /// <summary>
        /// 将字体通过VSTO嵌入文档
        /// </summary>
        internal static void InsertFont2Word()
        {
            Globals.WordApp.ScreenUpdating = false;
            Globals.WordApp.ScreenUpdating = true;
            // Word embeds TrueType fonts when the document is saved. SaveSubsetFonts limits them
            // to the characters used, and DoNotEmbedSystemFonts leaves out common system fonts.
            Globals.WordApp.ActiveDocument.EmbedTrueTypeFonts = true;
            Globals.WordApp.ActiveDocument.SaveSubsetFonts = true;
            Globals.WordApp.ActiveDocument.DoNotEmbedSystemFonts = true;
        }
        #endregion
    }
}
