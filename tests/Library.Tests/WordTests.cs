/*
 * Each test builds a Word document from newline-separated text in a disposable host, drives one
 * feature through a button click, a hotkey or a direct call, and then asserts on the resulting
 * text, fonts, files or toasts. Toasts are cleared before a toast is read, so the assertion sees
 * only messages from the action under test.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Library.Common;
using Library.Word;
using Xunit;
using WD = Microsoft.Office.Interop.Word;

namespace Library.Tests
{
    public class WordTests
    {
        /// <summary>
        /// Word paragraphs are numbered from 1, so n = 1 is the first line of the host text; the
        /// trailing paragraph mark is trimmed so texts compare without it.
        /// </summary>
        private static string Paragraph(Host host, int n) => host.Doc.Paragraphs[n].Range.Text.TrimEnd('\r');

        [Fact]
        public void A_hotkey_registered_at_start_applies_its_heading_format()
        {
            using (var host = new Host("标题\n一、范围\n正文\n", word: true))
            {
                host.Select("一、范围");
                // Press returns true only if the hotkey was handled; after the press, only
                // paragraph 2 is expected to have the heading font, while the body below keeps 宋体.
                Assert.True(HotKeys.HotkeyListener.Press("Ctrl + M"));
                var font = host.Doc.Paragraphs[2].Range.Font;
                Assert.Equal(("黑体", 16f), (font.NameFarEast, font.Size));
                Assert.Equal("宋体", host.Doc.Paragraphs[3].Range.Font.NameFarEast);
            }
        }

        [Fact]
        public void One_click_layout_formats_title_headings_body_margins_and_punctuation()
        {
            using (var host = new Host("通知\n一、范围\n（一）时间\n正文,见<<安全生产法>>。\n", word: true))
            {
                Toasts.Clear();
                // This entry point is expected to refuse without a login: it raises a warning
                // toast and leaves the body at its starting 10.5 pt. The formatting checked below
                // therefore comes only from the Auto2Real call.
                new WebScript.Word().Auto2("0");
                Assert.Equal("[警告] 当前账号没有此功能的权限，请登录后使用", Toasts.Next());
                Assert.Equal(10.5f, host.Doc.Paragraphs[4].Range.Font.Size);

                Auto2Real.Auto2(0);
                WD.Paragraph title = host.Doc.Paragraphs[1], body = host.Doc.Paragraphs[4];
                Assert.Equal(("方正小标宋简体", 22f, WD.WdParagraphAlignment.wdAlignParagraphCenter), (title.Range.Font.NameFarEast, title.Range.Font.Size, title.Alignment));
                Assert.Equal("黑体", host.Doc.Paragraphs[2].Range.Font.NameFarEast);
                Assert.Equal("楷体_GB2312", host.Doc.Paragraphs[3].Range.Font.NameFarEast);
                Assert.Equal(("仿宋_GB2312", "Times New Roman", 16f), (body.Range.Font.NameFarEast, body.Range.Font.NameAscii, body.Range.Font.Size));
                Assert.Equal((2f, 28f), (body.Format.CharacterUnitFirstLineIndent, body.LineSpacing));
                // Layout also fixes punctuation: the ASCII comma becomes a full-width comma and
                // the doubled angle brackets become 《》.
                Assert.Equal("正文，见《安全生产法》。", Paragraph(host, 4));
                // The expected top margin is 37 mm in points: 37 / 25.4 × 72 ≈ 104.88. The check
                // is to two decimal places.
                Assert.Equal(37 / 25.4f * 72, host.Doc.TopMargin, 2);
            }
        }

        [Fact]
        public void Chemistry_fixes_case_widens_separators_and_sets_scripts()
        {
            using (var host = new Host("x nacl + h2so4 ＝ na2so4 + hcl, fe3+\n", word: true))
            {
                host.Click("Button_Specification", "nacl + h2so4 ＝ na2so4 + hcl, fe3+");
                // The result shows which parts change. Formula case is restored, the full-width
                // equals sign becomes ASCII and the comma becomes full-width. The leading "x"
                // outside the clicked text stays the same.
                Assert.Equal("x NaCl + H2SO4 = Na2SO4 + HCl， Fe3+", Paragraph(host, 1));
                host.Select("NaCl + H2SO4 = Na2SO4 + HCl， Fe3+");
                Chemistry.Superscript(1);
                Chemistry.Superscript(2);
                WD.Characters chars = host.Doc.Content.Characters;
                // Characters is 1-based, while IndexOf is 0-based, so IndexOf("H2") + 2 points at
                // the "2" and IndexOf("Fe3") + 3 points at the "3". The next character, fe3 + 1,
                // is the "+".
                int h2 = host.Doc.Text.IndexOf("H2") + 2, fe3 = host.Doc.Text.IndexOf("Fe3") + 3;
                // Word reports font flags as -1 for true and 0 for false. The "2" after H becomes
                // a subscript, and the "H" at h2 - 1 is checked to stay plain.
                Assert.Equal((-1, 0), (chars[h2].Font.Subscript, chars[h2].Font.Superscript));
                Assert.Equal((-1, -1), (chars[fe3].Font.Superscript, chars[fe3 + 1].Font.Superscript));
                Assert.Equal(0, chars[h2 - 1].Font.Subscript);
            }
            using (var host = new Host("MGO 和 NACL\n", word: true))
            {
                host.Click("Button_ReSymbol", "MGO 和 NACL");
                // Only MGO is rewritten; NACL is expected to stay in upper case.
                Assert.Equal("MgO 和 NACL", Paragraph(host, 1));
            }
        }

        [Fact]
        public void Numbers_and_chinese_numerals_convert_both_ways()
        {
            Assert.Equal(new[] { "零", "十", "十五", "一百零五", "一百一十", "一千零五", "一万零一", "十万", "一亿二千万" },
                new[] { 0, 10, 15, 105, 110, 1005, 10001, 100000, 120000000 }.Select(BKMath.NumberToChinese));
            // The inputs cover several forms. "两" counts as 2, "二〇二四" is read digit by digit as
            // 2024, and a plain Arabic "7" passes through unchanged.
            Assert.Equal(new[] { 123, 15, 2000, 10001, 2024, 120000000, 7 }, new[] { "一百二十三", "十五", "两千", "一万零一", "二〇二四", "一亿二千万", "7" }.Select(BKMath.ChineseToNumber));
            using (var host = new Host("第3章 总则\n第十二条 附则\n", word: true))
            {
                // Each rule pairs with the pattern at the same index. The rule names a direction,
                // "中文" or "数字", and a group to convert, and $TEXT$ in the template receives the
                // converted group. That turns 3 into 三 and 十二 into 12.
                WordFunction.HReplace(new[] { @"第(\d+)章", @"第(.+?)条" }, new[] { "中文,Group1,第$TEXT$章", "数字,Group1,第$TEXT$条" });
                Assert.Equal(("第三章 总则", "第12条 附则"), (Paragraph(host, 1), Paragraph(host, 2)));
            }
        }

        [Fact]
        public void Markdown_marks_think_blocks_blank_paragraphs_and_leading_spaces_are_cleared()
        {
            using (var host = new Host("<think>想一想</think>## 标题\n\n\n- [x] 完成 **重点** `code`\n> 引用 3-2=1 a+b\n---\n　 　正文\n", word: true))
            {
                // The think block goes first, then Markdown marks and the "---" rule line, then
                // the blank paragraphs, then the leading full-width and ASCII spaces. The expected
                // text keeps "3-2=1" and "a+b", so arithmetic signs are not treated as Markdown.
                WordFunction.ClearThink("<think>", "</think>", false);
                host.Await(WordFunction.ClearMarkDown(false));
                WordFunction.DeleteNothingParagraphs(false);
                WordFunction.DeleteSpaceBeforeParagraphs(false);
                Assert.Equal("标题\r完成 重点 code\r引用 3-2=1 a+b\r正文\r", host.Doc.Text);
            }
        }

        [Fact]
        public void A_custom_undo_record_undoes_as_one_step()
        {
            using (var host = new Host("　一\n\n　二\n", word: true))
            {
                // Both cleanups run between StartRecord and EndRecord, so the single Undo below
                // restores the blank paragraph and the leading spaces together.
                WordFunction.StartRecord("清理");
                WordFunction.DeleteNothingParagraphs(false);
                WordFunction.DeleteSpaceBeforeParagraphs(false);
                WordFunction.EndRecord();
                Assert.Equal("一\r二\r", host.Doc.Text);
                host.Doc.Undo();
                Assert.Equal("　一\r\r　二\r", host.Doc.Text);
            }
        }

        [Fact]
        public void Markdown_images_are_downloaded_in_place_and_numbered()
        {
            // Next has an exclusive upper bound, so the port falls in 20000–29999.
            int port = new Random().Next(20000, 30000);
            var png = new MemoryStream();
            new System.Drawing.Bitmap(4, 4).Save(png, System.Drawing.Imaging.ImageFormat.Png);
            HttpListener listener = Host.Serve(port, "image/png", png.ToArray());
            using (var host = new Host($"图 1\n见 ![示意](http://127.0.0.1:{port}/a-b.png) 下\n", word: true))
            {
                host.Await(WordFunction.ReplaceMarkdownImages());
                // The listener is stopped only after the awaited download has finished.
                listener.Stop();
                Assert.Equal("见 \u0001\r图 2 下", Paragraph(host, 2) + "\r" + Paragraph(host, 3));
                // Single requires exactly one glyph with a picture, and the path it names must
                // exist on disk.
                Assert.True(File.Exists(host.Doc.Glyphs.Single(g => g.Picture != null).Picture));
            }
        }

        [Fact]
        public void Pages_become_an_image_pdf_of_page_size()
        {
            using (var host = new Host(string.Concat(Enumerable.Repeat("一段文字。\n", 60)), word: true))
            {
                ExcelJobsTests.AcceptNextDialog();
                Toasts.Clear();
                host.Click("Button_Word2ImagePdf");
                Assert.Equal("[提示] PDF文档已保存！", Toasts.Last());
                // The image PDF is written to the current directory as the document name plus
                // "_images.pdf".
                string pdf = Path.Combine(Environment.CurrentDirectory, Path.GetFileNameWithoutExtension(host.Doc.Name) + "_images.pdf");
                string text = File.ReadAllText(pdf, System.Text.Encoding.ASCII);
                // The \b stops "/Pages" from matching, so the count equals the page objects, one
                // per Word page.
                Assert.Equal(host.Doc.Pages.Count, System.Text.RegularExpressions.Regex.Matches(text, @"/Type\s*/Page\b").Count);
                Assert.Contains("/MediaBox[0 0 720 1018.32]", text);
            }
        }

        [Fact]
        public void Pictures_are_extracted_from_the_saved_document()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            new System.Drawing.Bitmap(3, 3).Save(Path.Combine(folder, "p.png"));
            File.WriteAllText(Path.Combine(folder, "doc.txt"), "图：{@p.png}\n");
            using (var host = new Host("", word: true))
            {
                host.Word.Open(Path.Combine(folder, "doc.txt"));
                Toasts.Clear();
                host.Click("Button_ExtractPicture");
                Assert.Equal("[提示] 图片已提取", Toasts.Last());
                // Extraction is expected to create exactly one subfolder next to the document,
                // holding only image1.png.
                string images = Directory.GetDirectories(folder).Single();
                Assert.Equal(new[] { "image1.png" }, Directory.GetFiles(images).Select(Path.GetFileName));
                Assert.Equal("图：\u0001\r", host.Doc.Text);
            }
        }

        [Fact]
        public void Macro_jobs_run_the_project_macro_or_say_it_is_missing()
        {
            using (var host = new Host("写一首诗\n", word: true))
            {
                Toasts.Clear();
                host.Click("Button_WordAddPinyinGezi");
                // Before any module exists, the click reports that the macro cannot run. After the
                // module below adds both macros, the click and the hotkey run them.
                Assert.Contains("无法运行指定的宏: WordAddPinyinGezi", Toasts.Next());
                var module = host.Word.VBE.ActiveVBProject.VBComponents.Add(Microsoft.Vbe.Interop.vbext_ComponentType.vbext_ct_StdModule);
                module.CodeModule.AddFromString("Sub WordAddPinyinGezi(g)\nEnd Sub\nSub GetChat(q)\nEnd Sub");
                host.Click("Button_WordAddPinyinGezi");
                host.Select("写一首诗");
                HotKeys.HotkeyListener.Press("Ctrl + Alt + E");
                // Writing stays true while the chat macro runs; RunUntil waits for it to clear
                // before the recorded macro calls are checked.
                host.RunUntil(() => !ZhiNengXieZuo.Writing);
                Assert.Equal(new[] { "WordAddPinyinGezi(Tian)", "GetChat(写一首诗)" }, host.Word.MacrosRun);
                Assert.False(ZhiNengXieZuo.Writing);
                host.Click("Button_InsertFont2Word");
                // All three font-embedding options must be set by the one click.
                Assert.True(host.Doc.EmbedTrueTypeFonts && host.Doc.SaveSubsetFonts && host.Doc.DoNotEmbedSystemFonts);
            }
        }
    }
}
