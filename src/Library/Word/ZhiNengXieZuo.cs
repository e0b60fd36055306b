/*
 * Drives AI-assisted writing in Word. XieZuo takes the caret's paragraph or the selected text,
 * optionally prefixes an instruction, and opens a blank paragraph below as the insertion point.
 * The request runs as the Word macro GetChat on a worker task and reads the shared text field, so
 * text must be set before GetChat runs. Afterwards, the span between the recorded start and the
 * caret's new position is treated as the output and passed to WordFunction cleanup calls. The
 * static Writing flag stops a second run from starting while one is active.
 */
using Library.Common;
using Microsoft.Office.Interop.Word;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
namespace Library.Word
{
    public class ZhiNengXieZuo
    {
        private static string URL = string.Empty;
        public static bool Writing = false;
        private static string text = string.Empty;
        /// <summary>
        /// 发送模板
        /// </summary>
        private static string systemRule = string.Empty;
        private static Thread thread = null;
        private static int writeStart = 0;
        private static int writeEnd = 0;
        private static int aiStart = 0;
        private static Microsoft.Office.Interop.Word.Document Doc1;
        #region 预设提示词
        /// <summary>
        /// Maps each label to an instruction that XieZuo places directly in front of the user's
        /// text with no separator; most prefixes end with a colon so the result reads as one
        /// prompt.
        /// </summary>
        internal static Dictionary<string, string> AiPrompts = new Dictionary<string, string>
        {
            {"续写", "续写一段内容："},
            {"编写", "按照下面的大纲编写一段内容："},
            {"改写(长)", "对下面的一段内容进行改写使其更长："},
            {"改写(短)", "对下面的一段内容进行改写使其更短："},
            {"审校", "请作为专业作者，帮我检查一下一下一段文字的语法以及语义，逐句检查，在需要更正的地方用特殊符号表示出来并改正："},
            {"简洁", "请帮我对比一下两个句子表达出的意思有何不同，告诉我哪个更好"},
            {"专业", "请帮我对比一下两个句子表达出的意思有何不同，告诉我哪个更好"},
            {"学术化", "请将下面的一段进行改写以学术化表达："},
            {"文艺化", "请将下面的一段进行改写以文艺化表达："},
            {"简洁化", "请将下面的一段进行改写以简洁化表达："},
            {"同义替换", "请将下面的一段用同义词替换："},
            {"商务化", "请将下面的一段进行改写以商务化表达："},
            {"口语化", "请将下面的一段进行改写以口语化表达："},
        };
        #endregion
        /// <summary>
        /// Keeps the document that was active at start, so the later cleanup selects its range in
        /// that document.
        /// </summary>
        internal static void Init()
        {
            Doc1 = Globals.WordApp.ActiveDocument;
        }
        /// <summary>
        /// 插入data行发回的字符串
        /// </summary>
        private static void dataInsert(string data)
        {
            // Types at the Word application's current selection, not specifically in Doc1.
            Globals.WordApp.Selection.TypeText(data);
        }
        internal static void GetChat()
        {
            // Runs on a Task.Run worker started by XieZuo and sends the static text field, which
            // XieZuo sets just before.
            Globals.WordApp.Run("GetChat", text);
        }
        /// <summary>
        /// AI按照提示词写作
        /// </summary>
        internal async static Task XieZuo(string systemRule = "")
        {
            try
            {
                // A call while Writing is true starts no request; it only clears the flag and
                // refreshes the ribbon.
                if (!Writing)
                {
                    Writing = true;
                    Globals.RefreshRibbon();
                    try
                    {
                        // With only a caret or no selection, the first paragraph of the selection
                        // (the one holding the caret) is used; otherwise the selected text is
                        // used. Both are trimmed.
                        if (Globals.WordApp.Selection.Type == WdSelectionType.wdSelectionIP || Globals.WordApp.Selection.Type == WdSelectionType.wdNoSelection)
                        {
                            text = Globals.WordApp.Selection.Paragraphs[1].Range.Text.Trim();
                        }
                        else
                        {
                            text = Globals.WordApp.Selection.Text.Trim();
                        }
                        // The parameter shadows the static systemRule field, which this method
                        // never touches; prefix "续写一段内容：" with text "春天" becomes "续写一段内容：春天".
                        if (systemRule != string.Empty)
                        {
                            text = systemRule + text;
                        }
                        // These four steps open a blank paragraph after the selection's last
                        // paragraph: select it, move right past its end, type a paragraph break,
                        // then step back so the caret sits on the new blank line.
                        Globals.WordApp.Selection.Paragraphs[Globals.WordApp.Selection.Paragraphs.Count].Range.Select();
                        Globals.WordApp.Selection.MoveRight(Microsoft.Office.Interop.Word.WdUnits.wdCharacter, 1);
                        Globals.WordApp.Selection.TypeText("\n");
                        Globals.WordApp.Selection.MoveLeft(Microsoft.Office.Interop.Word.WdUnits.wdCharacter, 1);
                        Init();
                        // Both fields mark where output should begin; aiStart is read again after
                        // the macro to see how far the caret advanced.
                        writeStart = Globals.WordApp.Selection.Start;
                        aiStart = Globals.WordApp.Selection.Start;
                        await Task.Run(() =>
                        {
                            GetChat();
                        });
                        Globals.RefreshRibbon();
                        Thread.Sleep(100);
                        Globals.RunOnSAT(async () =>
                        {
                            aiStart = Globals.WordApp.Selection.Start;
                            // If the caret did not move past writeStart, nothing was inserted and
                            // the cleanup is skipped.
                            if (aiStart <= writeStart) return;
                            // The output span is selected in Doc1 and Doc1 is activated before the
                            // WordFunction cleanup calls run in order, each given false.
                            Doc1.Range(writeStart, aiStart).Select();
                            Doc1.Activate();
                            await WordFunction.ClearMarkDown(false);
                            WordFunction.DeleteNothingParagraphs(false);
                            WordFunction.DeleteSpaceBeforeParagraphs(false);
                        });
                    }
                    catch (Exception ex)
                    {
                        Log.Err(ex, true);
                    }
                    // Cleared whether the request finished or the inner catch logged an error, so
                    // the next call can start a new run.
                    Writing = false;
                }
                else
                {
                    Writing = false;
                    Globals.RefreshRibbon();
                }
            }
            catch (Exception ex)
            {
                Log.Err(ex, true);
            }
        }
    }
}
