/*
 * Static helpers for ribbon commands that edit the active Word document. Most of them work on the
 * range from GetContent, which is the selection, or the whole document when only a caret is
 * present. With that range they rewrite paragraphs with regular expressions, strip Markdown,
 * delete blank lines and leading spaces, and fix punctuation with Word wildcard Replace All. Two
 * commands work on files instead: one renders each page to a PNG and builds a PDF with PdfSharp,
 * and one saves a .docx copy and unzips it to collect the embedded media. Edits can be wrapped in
 * StartRecord and EndRecord so that Word undoes them as one step.
 */
using Library.Common;
using Microsoft.Office.Interop.Word;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text.RegularExpressions;

namespace Library
{
    internal class WordFunction
    {
        #region 参数
        #region PDF
        /// <summary>
        /// Pixel length of the short side of each exported page image. The long side is this times
        /// 1754/1240 in integer arithmetic, so 3000 becomes 4243.
        /// </summary>
        private const int _pageWidth = 3000; // 设置宽度
        /// <summary>
        /// Resolution stamped on each scaled bitmap. The PDF page size in points is pixels × 72 /
        /// this value, so 3000 pixels become 720 points.
        /// </summary>
        private const int _imageDpi = 300;  // 设置每英寸点数
        #endregion
        #endregion

        /// <summary>
        /// Opens a Word custom undo record, so edits made until EndRecord show up as one undo entry
        /// named by description. Each call should be followed by EndRecord.
        /// </summary>
        internal static void StartRecord(string description = "")
        {
            Globals.WordApp.UndoRecord.StartCustomRecord(description);
        }

        internal static void EndRecord()
        {
            Globals.WordApp.UndoRecord.EndCustomRecord();
        }

        /// <summary>
        /// When the selection is only a caret, or there is no selection, this returns the whole
        /// document content; otherwise it returns the selected range. Any caller that edits this
        /// range therefore changes the entire document when nothing is selected.
        /// </summary>
        public static Range GetContent()
        {
            if (Globals.WordApp.Selection.Type == WdSelectionType.wdSelectionIP || Globals.WordApp.Selection.Type == WdSelectionType.wdNoSelection)
            {
                return Globals.WordApp.ActiveDocument.Content;
            }
            return Globals.WordApp.Selection.Range;
        }

        private static void InsertStyledField()
        {
            try
            {
                // double.Parse throws on a missing or non-numeric setting, and the catch below
                // logs the error. Because this is the first step, nothing is inserted in that
                // case.
                double fontSize = double.Parse(Ini.Gets(StringLookup.cdw(-2064171711), StringLookup.cdw(-2064235475), StringLookup.cdw(-2064235503), string.Empty, string.Empty));
                Globals.WordApp.Selection.Font.Size = (float)Math.Round(fontSize, 1);
                Globals.WordApp.Selection.Font.Name = StringLookup.cdw(-2064235510);
                Globals.WordApp.Selection.TypeText(StringLookup.cdw(-2064235267));
                Fields fields = Globals.WordApp.Selection.Fields;
                // After TypeText the selection is a caret just past the typed text, so the field
                // lands there.
                Range fieldRange = Globals.WordApp.Selection.Range;
                // With wdFieldEmpty, the whole field code, keyword included, is taken from
                // fieldText.
                object fieldType = WdFieldType.wdFieldEmpty;
                object fieldText = StringLookup.cdw(-2064235280);
                object preserveFormatting = Type.Missing;
                fields.Add(fieldRange, ref fieldType, ref fieldText, ref preserveFormatting);
                Globals.WordApp.Selection.TypeText(StringLookup.cdw(-2064235299));
            }
            catch (Exception ex)
            {
                Log.Err(ex, true);
            }
        }

        #region 导出图片然后转PDF
        /// <summary>
        /// Word文档转成图片
        /// </summary>
        public static void Word2ImagePdf()
        {
            string temp_pdf_file_name;

            // The user picks the output folder first, and cancelling returns before any export
            // work starts. The PDF is named after the document with an _images suffix, so
            // Report.docx gives Report_images.pdf.
            System.Windows.Forms.FolderBrowserDialog foldr = new System.Windows.Forms.FolderBrowserDialog();
            string pdf_file_name = ""; // PDF名称
            foldr.Description = "选择保存PDF输出的目录";
            foldr.ShowNewFolderButton = true;

            if (foldr.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                pdf_file_name = System.IO.Path.Combine(foldr.SelectedPath, System.IO.Path.GetFileNameWithoutExtension(Globals.WordApp.ActiveDocument.Name) + "_images.pdf");
            }
            else { return; }

            try
            {
                Loading.Show("正在导出图片……");
                Pages pages = Globals.WordApp.ActiveDocument.ActiveWindow.ActivePane.Pages;

                PdfDocument pdfDocument = new PdfDocument();

                // Word's Pages collection is 1-based, so the loop runs from 1 to Count.
                for (int i = 1; i <= pages.Count; i++)
                {
                    Loading.Show(string.Format("正在提取第{0}页……", i));
                    Page page = pages[i];

                    // EnhMetaFileBits returns the page as metafile bytes. They are loaded as a
                    // System.Drawing image, which is used to decide orientation and as the drawing
                    // source.
                    System.Drawing.Image image = System.Drawing.Image.FromStream(
                            new System.IO.MemoryStream((byte[])System.Convert.ChangeType(page.EnhMetaFileBits, typeof(byte[])))
                        );

                    int scaledWidth, scaledHeight;
                    // A page wider than it is tall gets a 4243×3000 bitmap; portrait and square
                    // pages get 3000×4243. The metafile is stretched to fill the bitmap, so its
                    // own proportions are not kept.
                    if (image.Width > image.Height)
                    {
                        scaledWidth = _pageWidth * 1754 / 1240;
                        scaledHeight = _pageWidth;
                    }
                    else
                    {
                        scaledWidth = _pageWidth;
                        scaledHeight = _pageWidth * 1754 / 1240;
                    }

                    Bitmap scaled = new Bitmap(scaledWidth, scaledHeight);
                    scaled.SetResolution(_imageDpi, _imageDpi);

                    using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(scaled))
                    {
                        // A new Bitmap starts fully transparent, so it is painted white before the
                        // page is drawn onto it.
                        graphics.Clear(System.Drawing.Color.White);
                        graphics.DrawImage(image, 0, 0, scaledWidth, scaledHeight);
                    }

                    System.Drawing.Imaging.ImageFormat format = ImageFormat.Png;
                    // Each page goes through a PNG file named page_1.png, page_2.png and so on in
                    // a directory from BKFile.CreateTempDir. The file is deleted once the page has
                    // been drawn into the PDF.
                    temp_pdf_file_name = System.IO.Path.Combine(BKFile.CreateTempDir(), string.Format("page_{0}.png", i));
                    scaled.Save(temp_pdf_file_name, format);


                    // The PNG is read fully into memory before loading, which lets the file be
                    // deleted below while the image is still in use.
                    XImage img = XImage.FromStream(new MemoryStream(File.ReadAllBytes(temp_pdf_file_name))); // 载入图片
                    PdfSharp.Pdf.PdfPage pdfpage = pdfDocument.AddPage();

                    // 设置 PDF 页面大小以匹配图片
                    pdfpage.Width = XUnit.FromPoint(img.PixelWidth * 72 / scaled.HorizontalResolution);
                    // Since the bitmap carries 300 dpi, a 3000×4243 image becomes a 720 × 1018.32
                    // point page, so the image fills the page at that resolution.
                    pdfpage.Height = XUnit.FromPoint(img.PixelHeight * 72 / scaled.VerticalResolution);

                    XGraphics g = XGraphics.FromPdfPage(pdfpage);
                    g.DrawImage(img, 0, 0, pdfpage.Width, pdfpage.Height); // 绘制图片

                    System.IO.File.Delete(temp_pdf_file_name);
                    // Each page's drawing and pictures are released before the next page.
                    g.Dispose();
                    scaled.Dispose();
                    image.Dispose();
                }
                Loading.Show("正在保存文件……");
                // The PDF is saved only after every page has been added. An exception on any page
                // jumps to the catch, so no PDF file is written.
                pdfDocument.Save(pdf_file_name);
                pdfDocument.Close();
                Loading.Show("完成操作……");
                CToast.Success("PDF文档已保存！");
                // The PDF path is quoted so that paths containing spaces reach explorer.exe as a
                // single argument.
                Process.Start("explorer.exe", "\"" + pdf_file_name + "\"");
                return;
            }
            catch (Exception e)
            {
                // The finally block also hides the loading indicator, so it disappears on both the
                // success and the failure path.
                Log.Err(e, true);
                Loading.Hide();
                return;
            }
            finally
            {
                Loading.Hide();
            }
        }
        #endregion
        #region 批量处理文本替换
        /// <summary>
        /// Applies each pattern in search to every paragraph, using the entry of replace at the
        /// same index. Paragraphs are walked from last to first, so rewriting one paragraph cannot
        /// shift the indexes of paragraphs not yet visited. replace needs an entry for every
        /// pattern that matches, or the indexing throws.
        /// </summary>
        public static void HReplace(string[] search, string[] replace)
        {
            string text;
            int j, index;
            Range range = GetContent();
            #region 获取段落内容替换
            j = range.Paragraphs.Count;
            for (; j >= 1; j--)
            {
                index = 0;
                // A paragraph's text includes its closing \r, and the result is assigned back over
                // the whole range. A replacement that removes the \r therefore joins the paragraph
                // with the next one.
                text = range.Paragraphs[j].Range.Text;
                foreach (var pattern in search)
                {
                    // text carries the output of earlier patterns, so each later pattern sees text
                    // that has already been replaced.
                    Regex regex = new Regex(pattern);
                    if (regex.IsMatch(text))
                    {
                        string replacer = replace[index];
                        // The special formats are "中文,GroupN,template" and "数字,GroupN,template".
                        // Splitting on commas means a template cannot contain a comma; anything
                        // after a third comma is dropped.
                        if (replacer.StartsWith("中文,", StringComparison.Ordinal))
                        {
                            var parts = replacer.Split(',');
                            text = regex.Replace(text,
                            match => {
                                // "Group2" selects capture group 2. Take pattern 第(\d+)章 with
                                // "中文,Group1,第$TEXT$章": the text 第3章 has 3 parsed by Str2Int,
                                // converted by NumberToChinese, and placed at $TEXT$.
                                string number = BKMath.NumberToChinese(BKMath.Str2Int(match.Groups[Library.Common.BKMath.Str2Int(parts[1].Replace("Group", ""))].Value));
                                return parts[2].Replace("$TEXT$", number);
                            });
                        }
                        else if (replacer.StartsWith("数字,", StringComparison.Ordinal))
                        {
                            var parts = replacer.Split(',');

                            text = regex.Replace(text,
                            match => {
                                // This is the reverse conversion. The group's Chinese numeral goes
                                // through BKMath.ChineseToNumber and is written as decimal digits
                                // into the template at $TEXT$.
                                int number = BKMath.ChineseToNumber(match.Groups[Library.Common.BKMath.Str2Int(parts[1].Replace("Group", ""))].Value);
                                return parts[2].Replace("$TEXT$", number.ToString());
                            });
                        }
                        else
                        {
                            // Plain replacements use .NET substitution syntax, so $1 inserts
                            // capture group 1.
                            text = regex.Replace(text, replace[index]);
                        }
                        range.Paragraphs[j].Range.Text = text;
                    }
                    index++;
                }
            }
            #endregion
        }
        #endregion

        #region 删除水印
        /// <summary>
        /// 检查当前文本是水印
        /// </summary>
        /// <param name="Shape"></param>
        /// <returns></returns>
        internal static bool IsWatermarkShape(Shape Shape)
        {
            // Only text boxes and WordArt shapes can qualify. They count as watermarks when their
            // name or alternative text contains PowerPlusWaterMarkObject, and the check is
            // case-sensitive.
            if (Shape.Type == Microsoft.Office.Core.MsoShapeType.msoTextBox ||
                Shape.Type == Microsoft.Office.Core.MsoShapeType.msoTextEffect)
            {
                if (Shape.Name.Contains("PowerPlusWaterMarkObject") || Shape.AlternativeText.Contains("PowerPlusWaterMarkObject"))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region 清除标记和前字符
        /// <summary>
        /// 批量替换图片
        /// </summary>
        internal static async System.Threading.Tasks.Task ReplaceMarkdownImages()
        {
            Range range = GetContent();
            // Group 1 is the alt text and group 2 the url. Because \S+ is greedy, the url runs to
            // the last ) before the next whitespace.
            Regex mdImageRegex = new Regex(@"!\[(.*?)\]\((https?://\S+|www\.\S+)\)");

            foreach (Paragraph paragraph in range.Paragraphs)
            {
                string text = paragraph.Range.Text;
                MatchCollection matches = mdImageRegex.Matches(text);

                foreach (Match match in matches)
                {
                    if (match.Groups.Count > 1)
                    {
                        string imageUrl = match.Groups[2].Value;
                        // A duplicate of the paragraph range is searched for the exact matched
                        // text, so only the copy moves. The first remaining occurrence in the
                        // paragraph is the one found.
                        Range range1 = paragraph.Range.Duplicate;
                        range1.Find.Text = match.Value;
                        range1.Find.Execute();
                        // 处理空 URL 的情况
                        if (!String.IsNullOrEmpty(imageUrl))
                        {
                            // After the found text is selected and deleted, the caret sits where
                            // the Markdown was when InsertImage is called.
                            range1.Select();
                            range1.Delete();
                            WebScript.Word wordweb = new WebScript.Word();
                            // Awaiting each insert means the next match's Find runs only after the
                            // previous image call has finished.
                            await wordweb.InsertImage(imageUrl, "", "");
                        }
                        else
                        {
                            continue;
                        }
                    }
                }

                range.Select();
            }
        }
        /// <summary>
        /// 定位文档内容，清除<think>内容</think>之间的内容
        /// </summary>
        internal static void ClearThink(string regx_start, string regx_end, bool msgbox = true)
        {
            // Finds a start marker inside the working range, then the first end marker after it,
            // and clears everything from the start marker through the end marker, both included.
            // The search then resumes after the cleared spot, and the loop ends when either marker
            // is missing. For example, A<think>x</think>B becomes AB.
            Range content = GetContent(), start, end, removed;
            Range range = content.Duplicate;

            while (true)
            {
                start = range.Duplicate;
                start.Find.ClearFormatting();
                start.Find.Text = regx_start;
                // Start markers found at or past the end of the working range are ignored. content
                // is a live Word range, so its End moves left as text inside it is cleared.
                if (start.Find.Execute() == false || start.Start >= content.End) break;

                end = start.Duplicate;
                // The end search begins right after the start marker, so an end marker that comes
                // before the start marker is never paired with it.
                end.Start = start.End;
                end.End = content.End;
                end.Find.ClearFormatting();
                end.Find.Text = regx_end;
                if (end.Find.Execute() == false) break;

                removed = Globals.WordApp.ActiveDocument.Range(start.Start, end.End);
                removed.Text = string.Empty;
                // The cleared range is now empty, so its End is where the start marker used to be,
                // and the next search begins there.
                range = Globals.WordApp.ActiveDocument.Range(removed.End, content.End);
            }
            if (msgbox == true) CToast.Success("已清除" + regx_start + "之间内容 ");
        }
        /// <summary>
        /// 清除markdown标记
        /// </summary>
        /// <returns></returns>
        internal static async System.Threading.Tasks.Task ClearMarkDown(bool msgbox = true)
        {
            string[] strings =
            {"```","`","**"};

            // Images are converted first, while their Markdown is still intact. GetContent is read
            // afterwards, so the range reflects the inserted images.
            await ReplaceMarkdownImages();
            Range range = GetContent();
            #region 获取段落内容替换
            // 行首的标题、引用、列表、任务标记和分隔线
            foreach (Paragraph paragraph in range.Paragraphs)
            {
                // At most one marker is removed per paragraph: a heading of one to six #, a quote
                // >, a bullet (-, + or * followed by whitespace) with an optional [ ] or [x] box,
                // a bare box, or a rule of three or more hyphens ending the paragraph. For
                // example, "- [x] done" loses "- [x] " and "> - item" loses only "> ". Numbered
                // items such as "1. item" are left as they are.
                Match mark = Regex.Match(paragraph.Range.Text, @"^(#{1,6}\s*|>\s*|[-+*]\s+(\[[ xX]\]\s*)?|\[[ xX]\]\s*|-{3,}(?=\r))");
                if (mark.Success) Globals.WordApp.ActiveDocument.Range(paragraph.Range.Start, paragraph.Range.Start + mark.Length).Delete();
            }
            foreach (var pattern in strings)
            {
                // The same Find object is reused for every marker. Execute passes Missing for
                // everything except format=false and Replace All, so the text, MatchWildcards,
                // MatchByte and replacement set just above take effect.
                Microsoft.Office.Interop.Word.Find find = range.Find;
                find.Text = pattern;
                find.MatchWildcards = false;
                // MatchByte makes Word tell full-width from half-width characters, so full-width
                // look-alikes of ` and * are kept.
                find.MatchByte = true;
                find.Replacement.Text = string.Empty;

                object findText = Type.Missing;
                object matchCase = Type.Missing;
                object matchWholeWord = Type.Missing;
                object matchWildCards = Type.Missing;
                object matchSoundsLike = Type.Missing;
                object matchAllWordForms = Type.Missing;
                object forward = Type.Missing;
                object wrap = Type.Missing;
                object format = false;
                object replaceWithText = Type.Missing;
                object replace = WdReplace.wdReplaceAll;
                object matchKashida = Type.Missing;
                object matchDiacritics = Type.Missing;
                object matchAlefHamza = Type.Missing;
                object matchControl = Type.Missing;

                find.Execute(ref findText, ref matchCase, ref matchWholeWord, ref matchWildCards, ref matchSoundsLike, ref matchAllWordForms,
                ref forward, ref wrap, ref format, ref replaceWithText, ref replace, ref matchKashida, ref matchDiacritics, ref matchAlefHamza, ref matchControl);
            }
            if (msgbox == true) CToast.Success("已清除markdown标记");
            #endregion
        }
        /// <summary>
        /// 清除markdown标记
        /// </summary>
        /// <returns></returns>
        public static string RemoveMarkDownMarksByRalsaRen(string content)
        {
            // Runs a fixed chain of multiline regex replacements on the string, each applied to
            // the previous result. Most steps delete their matches and a few substitute lookup
            // text, and the first pattern is applied once more at the end. Multiline makes ^ and $
            // match at every line.
            string result = Regex.Replace(content, StringLookup.cdw(-2064234758), string.Empty, RegexOptions.Multiline);
            result = Regex.Replace(result, StringLookup.cdw(-2064234788), string.Empty, RegexOptions.Multiline);
            result = Regex.Replace(result, StringLookup.cdw(-2064234803), string.Empty, RegexOptions.Multiline);
            result = Regex.Replace(result, StringLookup.cdw(-2064234818), string.Empty, RegexOptions.Multiline);
            result = Regex.Replace(result, StringLookup.cdw(-2064234843), StringLookup.cdw(-2064234877), RegexOptions.Multiline);
            result = Regex.Replace(result, StringLookup.cdw(-2064234640), string.Empty, RegexOptions.Multiline);
            result = Regex.Replace(result, StringLookup.cdw(-2064234647), string.Empty, RegexOptions.Multiline);
            result = Regex.Replace(result, StringLookup.cdw(-2064234662), string.Empty, RegexOptions.Multiline);
            result = Regex.Replace(result, StringLookup.cdw(-2064234674), StringLookup.cdw(-2064234702), RegexOptions.Multiline);
            result = Regex.Replace(result, StringLookup.cdw(-2064234719), StringLookup.cdw(-2064234877), RegexOptions.Multiline);
            result = Regex.Replace(result, StringLookup.cdw(-2064234745), string.Empty, RegexOptions.Multiline);
            result = Regex.Replace(result, StringLookup.cdw(-2064234507), string.Empty, RegexOptions.Multiline);
            result = Regex.Replace(result, StringLookup.cdw(-2064234542), string.Empty, RegexOptions.Multiline);
            return Regex.Replace(result, StringLookup.cdw(-2064234758), string.Empty, RegexOptions.Multiline);
        }
        #endregion
        #region 文档美化
        /// <summary>
        /// 删除段前的空白行
        /// </summary>
        internal static void DeleteNothingParagraphs(bool msgbox = true)
        {
            // A paragraph whose text is one character, which is just its paragraph mark, is
            // deleted; a paragraph holding only spaces is kept. The walk runs backwards so that
            // deletions do not shift the indexes still to be visited, and num counts the deletions
            // for the message.
            int num = 0;
            Paragraphs paragraphs = GetContent().Paragraphs;
            for (int j = paragraphs.Count; j >= 1; j--)
            {
                Paragraph paragraph = paragraphs[j];
                // 获取段落的长度
                if (paragraph.Range.Text.Length == 1)
                {
                    paragraph.Range.Delete();
                    num++;
                }
            }
            if (msgbox == true) CToast.Success("共清除 " + num + "个空行");
        }
        /// <summary>
        /// 删除包括行首全角和半角的所有段落前置空白字符
        /// </summary>
        internal static void DeleteSpaceBeforeParagraphs(bool msgbox = true)
        {
            // Deletes leading full-width (U+3000) and ordinary spaces one character at a time and
            // stops at the first other character; tabs are not touched. Characters.Count > 1 keeps
            // the paragraph mark, so an all-space paragraph becomes empty rather than
            // disappearing.
            int num = 0;
            foreach (Paragraph paragraph in GetContent().Paragraphs)
            {
                while (paragraph.Range.Characters.Count > 1)
                {
                    if (paragraph.Range.Characters[1].Text == "　" || paragraph.Range.Characters[1].Text == " ")
                    {
                        paragraph.Range.Characters[1].Delete();
                        num++;
                    }
                    else { break; }
                }
            }
            if (msgbox == true) CToast.Success("共清除 " + num + "个空白字符");
        }
        #endregion
        #region 提取图片
        /// <summary>
        /// 提取图片
        /// </summary>
        internal static void ExtractPicture()
        {
            // Creates a folder next to the document named after it, followed by _Images and a
            // yyyyMMddHHmmss timestamp. The document is saved, a .docx copy is written into that
            // folder, the copy is renamed to .zip and unzipped, and every file from word\media is
            // moved into the folder. The unzipped tree and the zip are then deleted.
            string docx_file_path = Globals.WordApp.ActiveDocument.FullName;
            string docx_folder_path = Globals.WordApp.ActiveDocument.Path;
            string docx_file_name = Path.GetFileNameWithoutExtension(Globals.WordApp.ActiveDocument.Name);

            //生成导出的新目录
            string new_folder_path = Path.Combine(docx_folder_path, docx_file_name + "_Images"
                + DateTime.Now.ToString("yyyyMMddHHmmss")+ "//");
            if (!Directory.Exists(new_folder_path)) Directory.CreateDirectory(new_folder_path);
            //源文件保存一次，主要使用的是原文件的其中图片信息
            Globals.WordApp.ActiveDocument.Save();

            string time_stamp = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            //保存一次文件
            string zipfilename_directory = Path.Combine(new_folder_path, time_stamp + StringLookup.cdw(-2064220848));
            // Format 12 is wdFormatXMLDocument (.docx). After SaveAs2 the open document is the
            // copy, so it is closed and the original is reopened from its saved path.
            Globals.WordApp.ActiveDocument.SaveAs2(zipfilename_directory, 12, AddToRecentFiles: false);
            ((_Document)Globals.WordApp.ActiveDocument).Close();
            Globals.WordApp.Documents.Open(docx_file_path);

            //保存为Zip包
            string new_file_zip_path = Path.Combine(new_folder_path, time_stamp + ".zip");
            // A .docx file is a ZIP package, so renaming it lets the unzip helper treat it as an
            // archive.
            File.Move(zipfilename_directory, new_file_zip_path);

            //解压文件
            string new_folder_path_zip = Path.Combine(new_folder_path, "压缩包解压以后的文件");
            if (!Directory.Exists(new_folder_path_zip)) Directory.CreateDirectory(new_folder_path_zip);
            BKFile.ZipExeAllDeComp(new_file_zip_path, new_folder_path_zip);

            // Embedded pictures sit in the package's word\media folder. They are moved out before
            // the unzipped tree is deleted.
            BKFile.MoveAllFiles(Path.Combine(new_folder_path_zip, @"word\media"), new_folder_path);
            BKFile.DeleteFolder(new_folder_path_zip);
            File.Delete(Path.Combine(new_folder_path, time_stamp + ".zip"));
            Process.Start("explorer.exe", "\"" + new_folder_path + "\"");

            CToast.Success("图片已提取");
        }
        #endregion
        #region 插入图片
        /// <summary>
        /// 在光标处插入图片（替换所选内容）
        /// </summary>
        internal static void InsertImage(string path)
        {
            Globals.WordApp.Selection.InlineShapes.AddPicture(path);
        }
        #endregion
        #region 智能标点和书名号
        /// <summary>
        /// 智能标点：中文之间或紧跟中文的半角标点改为全角
        /// </summary>
        internal static void Jiouyema()
        {
            // Each row pairs a wildcard for a half-width mark, with ?, ( and ) escaped, and its
            // full-width form. [一-龥] covers U+4E00 to U+9FA5 and \1 puts the captured character
            // back, so 中,文 becomes 中，文. A mark is converted when either neighbour is Chinese.
            string[,] marks = { { ",", "，" }, { ";", "；" }, { ":", "：" }, { "\\?", "？" }, { "!", "！" }, { "\\(", "（" }, { "\\)", "）" } };
            for (int i = 0; i < marks.GetLength(0); i++)
            {
                ReplaceWildcards("([一-龥])" + marks[i, 0], "\\1" + marks[i, 1]);
                ReplaceWildcards(marks[i, 0] + "([一-龥])", marks[i, 1] + "\\1");
            }
            // A period becomes 。 only when it follows a Chinese character, so numbers such as 3.5
            // keep their point.
            ReplaceWildcards("([一-龥])\\.", "\\1。");
        }

        /// <summary>
        /// 智能书名号：&lt;&lt;书名&gt;&gt;、&lt;书名&gt; 和〈书名〉改为《书名》
        /// </summary>
        internal static void SmartTitleMarks()
        {
            // In Word wildcards, < and > mark word boundaries, so they are escaped here to match
            // literal brackets. [!...] excludes brackets and ^13 (the paragraph mark), and @ means
            // one or more, so a title stays within one paragraph. Double brackets run first;
            // otherwise <<书>> would become <《书》>.
            ReplaceWildcards("\\<\\<([!\\<\\>^13]@)\\>\\>", "《\\1》");
            // Mixed pairs such as <书〉 or 〈书> are also converted.
            ReplaceWildcards("[\\<〈]([!\\<\\>〈〉^13]@)[\\>〉]", "《\\1》");
        }

        /// <summary>
        /// 在所选内容（无选择时全文）中按通配符全部替换
        /// </summary>
        private static void ReplaceWildcards(string find, string replacement)
        {
            // The positional arguments set MatchWildcards true, Forward true, wdFindStop and
            // Replace All, so replacement stays inside the range. GetContent is fetched again for
            // each call, so every pass sees the results of the one before it.
            GetContent().Find.Execute(find, false, false, true, false, false, true, WdFindWrap.wdFindStop, false, replacement, WdReplace.wdReplaceAll);
        }
        #endregion
        #region 化学式匹配（Like 模式）
        // 规范化学式（Chemistry.Specification）：半角分隔符改全角，全角等号/加号改半角，
        // 字母先大写，再把两字母元素符号的第二个字母改回小写（前一字符 → 当前字符）。
        internal static string regularAsciiChar = "[,]";
        internal static string otherAsciiChar = "[;]";
        internal static string regularBottom = "[:]";
        internal static string surfaceChar = "＝";
        internal static string changeHeight = "=";
        internal static string positiveLmageNumber = "＋";
        internal static string changeLower = "+";
        internal static string baseChar = "[a-z]";
        /// <summary>
        /// The letter after C is matched in capitals because the letters have already been
        /// uppercased, so CL becomes Cl.
        /// </summary>
        internal static string numberChar1 = "[LAURDE]";   // Cl Ca Cu Cr Cd Ce
        internal static string beforeNumber = "C";
        internal static string numberChar2 = "Q";          // 状态符号 aq 中的 q
        internal static string afterChar = "[AEI]";        // Na Ne Ni
        internal static string charA = "N";
        internal static string charB = "[GN]";             // Mg Mn
        internal static string afterC = "M";
        internal static string afterCharB = "[LGRU]";      // Al Ag Ar Au
        internal static string chrs2 = "A";
        internal static string afterCharC = "E";           // Fe
        internal static string afterD = "F";
        internal static string afterCharE = "N";           // Zn
        internal static string afterCharD = "[Zz]";
        internal static string afterCharF = "[EG]";        // He Hg
        internal static string numA = "H";
        internal static string afterCharG = "[ARE]";       // Ba Br Be
        internal static string afterE = "B";
        internal static string afterH = "[INER]";          // Si Sn Se Sr
        internal static string afterG = "S";
        internal static string afterCharJ = "[BT]";        // Pb Pt
        internal static string afterI = "P";
        // 角标（Chemistry.Superscript）：1 = 元素或右括号后的数字为下标；2 = 电荷（数字后的 +/- 连同数字为上标）
        internal static string labelChar = "[0-9]";
        /// <summary>
        /// A digit becomes a subscript only after a letter or a closing parenthesis, as in H2O or
        /// (OH)2.
        /// </summary>
        internal static string numberOne = "[A-Za-z)]";
        /// <summary>
        /// A charge sign following a digit, as in Ca2+, is raised together with that digit.
        /// </summary>
        internal static string eBreakPoint = "[+-]";
        internal static string backChar = " ";
        internal static string aBreakPoint = "[=+]";
        // 更正特定字符（Chemistry.ReSymbol）：全大写写成的两字母元素符号，第二个字母改小写
        internal static string lmageRegex = @"(?:C[LAU]|N[AI]|M[GN]|A[LG]|FE|ZN|HG|B[AR]|S[IN]|PB)";
        #endregion
        #region 语言转换
        /// <summary>
        /// 是转换为int
        /// </summary>
        /// <param name="val"></param>
        /// <param name="i"></param>
        /// <returns></returns>
        internal static int Boolean2Int(string val, int i = 1)
        {
            // Returns i when val is "true" in any letter case and 0 for anything else, including
            // null. For example, ("TRUE", 2) returns 2.
            if (string.Equals(val, "true", StringComparison.OrdinalIgnoreCase)){ return i; }
            return 0;
        }

        internal static int Boolean2Int(bool val, int i = 1)
        {
            // The bool overload maps true to i and false to 0.
            if (val) { return i; }
            return 0;
        }
        #endregion

    }
}
