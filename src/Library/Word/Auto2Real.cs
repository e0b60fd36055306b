/*
 * Applies a stored formatting preset to the Word content: the presets are a JSON array under the
 * key 自定义格式2, read through Ini.Gets from the file at introjson and picked by index r. Auto2 and
 * Auto3_bak walk the paragraphs of WordFunction.GetContent(). The first paragraph goes to
 * SetFirstWord under a selection condition, every other one goes to SetMainWord, and SetShortcut
 * follows when the preset's 格式 list has more than three entries. After the loop come the margins
 * from ApplyPageSettings, the optional punctuation and title-mark passes, and a success toast; any
 * exception is logged instead of thrown.
 */
using Library.Common;
using Microsoft.Office.Interop.Word;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Library.Word
{
    /// <summary>
    /// 实现一键
    /// 自动化实现
    /// </summary>
    internal static partial class Auto2Real
    {
        /// <summary>
        /// Path of the settings file; the presets are read from it again on every call rather than
        /// cached, so edits to the file take effect on the next run.
        /// </summary>
        private static string introjson = BKFile.AddPath("data\\常规设置.ini");

        /// <summary>
        /// 实现
        /// 
        /// 神经病文章格式
        /// </summary>
        /// <param name="r"></param>
        internal static void Auto3_bak(int r)
        {
            // The JSON parse, the cast to JObject and the whole paragraph loop share one try, so a
            // missing key, a non-object top level or an index r past the array end is logged and
            // ends the run with no toast, leaving paragraphs already formatted as they are.
            try
            {
                var alljson = JsonConvert.DeserializeObject(Ini.Gets("设置", "格式参数", string.Empty, string.Empty, introjson));
                var value = ((JObject)alljson)["自定义格式2"];
                // Range here is the JSON preset at index r, not a Word Range; every setter below
                // reads its keys from this token.
                var Range = value[r];
                var Content = WordFunction.GetContent();

                var Paragraphs = Content.Paragraphs;
                // The count is read once before the loop; Word collections are 1-based, hence the
                // loop from 1 to count inclusive.
                var count = Paragraphs.Count;

                // One paragraph after another on this thread: Word's objects are not driven from
                // worker threads.
                for (int i = 1; i <= count; i++)
                {
                    var p = Paragraphs[i];//当前段落
                    // Only the first paragraph, and only when nothing is selected, gets
                    // SetFirstWord; with any selection, including a bare insertion point, every
                    // paragraph goes through SetMainWord.
                    if (i == 1 && Globals.WordApp.Selection.Type == WdSelectionType.wdNoSelection)
                    {
                        SetFirstWord(p, Range);
                    }
                    else
                    {
                        SetMainWord(p, Range);
                    }
                    // The extra step runs when the preset's 格式 token has more than three children;
                    // with three or fewer it is skipped for every paragraph.
                    if (Range["格式"].Count() > 3)
                    {
                        SetShortcut(p, Range);
                    }
                }

                // Unlike Auto2, margins and the two text passes run after the loop whatever the
                // selection is.
                ApplyPageSettings(Range);
                // Convert.ToBoolean reads the flag from the preset token; a value it cannot
                // convert throws into the catch, so the toast is skipped.
                if (Convert.ToBoolean(Range["智能标点"]))
                {
                    WordFunction.Jiouyema();
                }
                if (Convert.ToBoolean(Range["智能书名号"]))
                {
                    WordFunction.SmartTitleMarks();
                }

                CToast.Success("排版完成");
            }
            catch (Exception e)
            {
                Log.Err(e);
            }
        }

        /// <summary>
        /// 实现
        /// 
        /// 神经病文章格式
        /// </summary>
        /// <param name="r"></param>
        internal static void Auto2(int r)
        {
            try
            {
                // Starts the clock read later by TimeTracker.EndTime(false) for the remaining-time
                // estimate; screen updating is switched off so Word does not redraw after each
                // paragraph, and the finally block turns it back on.
                TimeTracker.StartTime();  // 计时 开始
                Globals.WordApp.ScreenUpdating = false;
                var alljson = JsonConvert.DeserializeObject(Ini.Gets("设置", "格式参数", string.Empty, string.Empty, introjson));
                var value = ((JObject)alljson)["自定义格式2"][r];
                // i counts paragraphs from 1 in step with the foreach; it drives both the
                // first-paragraph test and the progress text.
                int i = 1;
                Range Content = WordFunction.GetContent();
                foreach (Paragraph item in Content.Paragraphs)
                {
                    // Progress scales to 95, not 100: paragraph 10 of 40 shows 23 (10/40*95 =
                    // 23.75, truncated by the int cast). Remaining time is the elapsed value
                    // divided by i times the paragraphs left, e.g. 4 elapsed at i = 10 of 40 gives
                    // 4/10*30 = 12. Paragraphs.Count is asked of Word twice per paragraph.
                    Loading.Show(string.Format("当前执行第 {0}%，剩余时间：{1}秒", (int)((double)i / (double)Content.Paragraphs.Count * 95), Math.Round(TimeTracker.EndTime(false) / i * (Content.Paragraphs.Count - i), 1)));
                    // Unlike Auto3_bak, a bare insertion point counts the same as no selection, so
                    // a cursor placed without selecting text still gets the first-paragraph
                    // format.
                    if (i == 1 && (Globals.WordApp.Selection.Type == WdSelectionType.wdSelectionIP ||
                                   Globals.WordApp.Selection.Type == WdSelectionType.wdNoSelection))
                    {
                        SetFirstWord(item, value);
                    }
                    else
                    {
                        SetMainWord(item, value);
                    }
                    if (value["格式"].Count() > 3)
                    {
                        SetShortcut(item, value);
                    }
                    i += 1;
                }

                // Margins and the two text passes run only when there is no real selection, so
                // formatting a selected block leaves page setup untouched.
                if (Globals.WordApp.Selection.Type == WdSelectionType.wdSelectionIP ||
                    Globals.WordApp.Selection.Type == WdSelectionType.wdNoSelection)
                {
                    ApplyPageSettings(value);
                    if (Convert.ToBoolean(value["智能标点"]))
                    {
                        WordFunction.Jiouyema();
                    }
                    if (Convert.ToBoolean(value["智能书名号"]))
                    {
                        WordFunction.SmartTitleMarks();
                    }
                }

                CToast.Success("排版完成");
            }
            catch (Exception e)
            {
                Log.Err(e);
            }
            finally
            {
                // Runs on success and failure alike, so the loading box never stays open and
                // Word's screen updating is always restored.
                Loading.Hide();
                Globals.WordApp.ScreenUpdating = true;
            }
        }

        /// <summary>
        /// 设置第三段
        /// </summary>
        /// <param name="p"></param>
        /// <param name="value"></param>
        private static void SetThreeWord(Paragraph p, JToken value)
        {
            // 首行缩进 is parsed with Str2Float and written both as CharacterUnitFirstLineIndent and
            // as FirstLineIndent, the latter last.
            p.Format.CharacterUnitFirstLineIndent = BKMath.Str2Float((value["首行缩进"]).ToString());
            p.Format.CharacterUnitRightIndent = 0;
            p.Format.CharacterUnitLeftIndent = 0;
            p.Format.FirstLineIndent = BKMath.Str2Float((value["首行缩进"]).ToString());
            p.Format.LineSpacingRule = (WdLineSpacing)Convert.ToInt32(value["行距规则"]);   //指定行中最大的文本或图形。
            // For 行距规则 4 the 行距量 value is used as points directly; for any other rule it is taken
            // as a number of lines and converted with LinesToPoints, so 1.5 becomes 18 points.
            if (Convert.ToInt32(value["行距规则"]) == 4)
            {
                p.Format.LineSpacing = BKMath.Str2Float((value["行距量"]).ToString());
            }
            else
            {
                p.Format.LineSpacing = Globals.WordApp.LinesToPoints(BKMath.Str2Float((value["行距量"]).ToString()));
            }

            p.Format.Alignment = (WdParagraphAlignment)BKMath.Str2Int(value["对齐方式"].ToString());
            p.Alignment = (WdParagraphAlignment)BKMath.Str2Float(value["对齐方式"].ToString());

            // Space before and after are forced to zero and their Auto flags cleared, whatever the
            // preset holds.
            p.SpaceBefore = 0;
            p.SpaceBeforeAuto = 0;
            p.SpaceAfter = 0;
            p.SpaceAfterAuto = 0;     //指定不自动在各段之间添加间距
        }

        /// <summary>
        /// 设置主体部分
        /// </summary>
        /// <param name="r"></param>
        /// <param name="value"></param>
        private static void SetMainWord(Range r, JToken value)
        {
            // 中文字体 goes to Name and NameFarEast, then 英文字体 is written to NameAscii after them, so
            // ASCII text ends up in the English font.
            r.Font.Name = (value["中文字体"]).ToString();
            r.Font.NameFarEast = (value["中文字体"]).ToString();
            r.Font.NameAscii = (value["英文字体"]).ToString();
            r.Font.Size = BKMath.Str2Float((value["字号"]).ToString());
            r.Font.Bold = WordFunction.Boolean2Int((value["加粗"]).ToString());//加粗
            r.Font.Italic = WordFunction.Boolean2Int((value["倾斜"]).ToString());//倾斜

            r.ParagraphFormat.LineSpacingRule = (WdLineSpacing)Convert.ToInt32(value["行距规则"]);   //指定行中最大的文本或图形。
            // Same split as in SetThreeWord: rule 4 takes 行距量 as points, any other rule converts
            // it from lines.
            if (Convert.ToInt32(value["行距规则"]) == 4)
            {
                r.ParagraphFormat.LineSpacing = BKMath.Str2Float((value["行距量"]).ToString());
            }
            else
            {
                r.ParagraphFormat.LineSpacing = Globals.WordApp.LinesToPoints(BKMath.Str2Float((value["行距量"]).ToString()));
            }

            r.ParagraphFormat.Alignment = (WdParagraphAlignment)Convert.ToInt32(value["对齐方式"]);

            // Here the indent is converted with Convert.ToInt32, so it is applied as a whole
            // number of character units; left and right character indents are reset to 0.
            r.ParagraphFormat.CharacterUnitFirstLineIndent = Convert.ToInt32(value["首行缩进"]);
            r.ParagraphFormat.CharacterUnitRightIndent = 0;
            r.ParagraphFormat.CharacterUnitLeftIndent = 0;

            r.ParagraphFormat.SpaceBefore = 0;
            r.ParagraphFormat.SpaceBeforeAuto = 0;
            r.ParagraphFormat.SpaceAfter = 0;
            r.ParagraphFormat.SpaceAfterAuto = 0;     //指定不自动在各段之间添加间距
        }

        /// <summary>
        /// 设置快捷键
        /// </summary>
        /// <param name="r"></param>
        /// <param name="value"></param>
        /// <param name="n"></param>
        private static void SetShortcut(Range r, JToken value, int n)
        {
            // Same steps as SetMainWord, but every value comes from entry n of the preset's 格式
            // array; an n past its end throws to the caller.
            r.Font.Name = (value["格式"][n]["中文字体"]).ToString();
            r.Font.NameFarEast = (value["格式"][n]["中文字体"]).ToString();
            r.Font.NameAscii = (value["格式"][n]["英文字体"]).ToString();
            r.Font.Size = BKMath.Str2Float((value["格式"][n]["字号"]).ToString());
            r.Font.Bold = WordFunction.Boolean2Int((value["格式"][n]["加粗"]).ToString());//加粗
            r.Font.Italic = WordFunction.Boolean2Int((value["格式"][n]["倾斜"]).ToString());//倾斜

            // LeftIndent in points is cleared as well as the character-unit indents, which
            // SetMainWord does not do.
            r.ParagraphFormat.LeftIndent = 0;
            r.ParagraphFormat.CharacterUnitFirstLineIndent = Convert.ToInt32(value["格式"][n]["首行缩进"]);
            r.ParagraphFormat.CharacterUnitLeftIndent = 0;
            r.ParagraphFormat.CharacterUnitRightIndent = 0;
            r.ParagraphFormat.LineSpacingRule = (WdLineSpacing)BKMath.Str2Int(value["格式"][n]["行距规则"].ToString());   //指定行中最大的文本或图形。
            if (Convert.ToInt32(value["格式"][n]["行距规则"]) == 4)
            {
                r.ParagraphFormat.LineSpacing = BKMath.Str2Float((value["格式"][n]["行距量"]).ToString());
            }
            else
            {
                r.ParagraphFormat.LineSpacing = Globals.WordApp.LinesToPoints(BKMath.Str2Float((value["格式"][n]["行距量"]).ToString()));
            }

            r.ParagraphFormat.Alignment = (WdParagraphAlignment)BKMath.Str2Int(value["格式"][n]["对齐方式"].ToString());
            r.ParagraphFormat.SpaceBefore = 0;
            r.ParagraphFormat.SpaceBeforeAuto = 0;
            r.ParagraphFormat.SpaceAfter = 0;
            r.ParagraphFormat.SpaceAfterAuto = 0;     //指定不自动在各段之间添加间距
        }

        /// <summary>
        /// 设置页边距
        /// </summary>
        /// <param name="value"></param>
        private static void ApplyPageSettings(JToken value)
        {
            try
            {
                // Margins are stored in tenths of a centimetre: 25 becomes 2.5 cm, which
                // CentimetersToPoints turns into about 70.9 points. The four writes share one try,
                // so a failure on one stops the ones after it, and the error is only logged.
                Globals.WordApp.ActiveDocument.PageSetup.TopMargin = Globals.WordApp.CentimetersToPoints(BKMath.Str2Float(value["页边距"]["上"].ToString()) / 10);
                Globals.WordApp.ActiveDocument.PageSetup.BottomMargin = Globals.WordApp.CentimetersToPoints(BKMath.Str2Float(value["页边距"]["下"].ToString()) / 10);
                Globals.WordApp.ActiveDocument.PageSetup.LeftMargin = Globals.WordApp.CentimetersToPoints(BKMath.Str2Float(value["页边距"]["左"].ToString()) / 10);
                Globals.WordApp.ActiveDocument.PageSetup.RightMargin = Globals.WordApp.CentimetersToPoints(BKMath.Str2Float(value["页边距"]["右"].ToString()) / 10);
            }
            catch (Exception e)
            {
                Log.Err(e);
            }
        }

        /// <summary>
        /// 设置页边距
        /// </summary>
        /// <param name="r"></param>
        internal static void ApplyPageSettings(int r = 0)
        {
            try
            {
                // Standalone entry point: loads the presets itself and applies preset r, 0 by
                // default, with the same division by 10 and point conversion as the overload
                // taking a token.
                var alljson = JsonConvert.DeserializeObject(Ini.Gets("设置", "格式参数", string.Empty, string.Empty, introjson));
                var value = ((JObject)alljson)["自定义格式2"][r];
                Globals.WordApp.ActiveDocument.PageSetup.TopMargin = Globals.WordApp.CentimetersToPoints(BKMath.Str2Float(value["页边距"]["上"].ToString()) / 10);
                Globals.WordApp.ActiveDocument.PageSetup.BottomMargin = Globals.WordApp.CentimetersToPoints(BKMath.Str2Float(value["页边距"]["下"].ToString()) / 10);
                Globals.WordApp.ActiveDocument.PageSetup.LeftMargin = Globals.WordApp.CentimetersToPoints(BKMath.Str2Float(value["页边距"]["左"].ToString()) / 10);
                Globals.WordApp.ActiveDocument.PageSetup.RightMargin = Globals.WordApp.CentimetersToPoints(BKMath.Str2Float(value["页边距"]["右"].ToString()) / 10);
            }
            catch (Exception e)
            {
                Log.Err(e);
            }
        }
    }
}
