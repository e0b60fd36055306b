/*
 * Exposes Word editing actions as COM-visible methods that a script host calls with plain strings
 * and numbers, each acting on the shared Globals.WordApp and mostly on its current Selection. Tag,
 * InsertRotatedTable and HandWrite first ask Auth.getAccess and return silently on 0, then wrap
 * their edits between WordFunction.StartRecord and EndRecord, with EndRecord in finally so it runs
 * after early returns and logged exceptions. InsertImage resolves a URL or path to a temp file
 * before WordFunction.InsertImage. SuperReplace turns JSON into DataItem rules, and ExecuteVBAText
 * injects a temporary module, runs one macro and removes the module.
 */
using System;
using System.Collections.Generic;

namespace Library.WebScript
{
    /// <summary>
    /// The AutoDual class interface publishes every public method on a dual interface, so both
    /// late-bound script callers and early-bound COM clients can reach them.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true), System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class Word : Base
    {
        //===============================================
        //获取选中的文字
        //===============================================
        public string GetText()
        {
            // Word returns paragraph marks inside this text as "\r", not "\n".
            return Globals.WordApp.Selection.Range.Text;
        }
        //===============================================
        //自动排版2
        //===============================================
        public void Auto2(string id)
        {
            // A result of 0 means access is refused; the method returns without touching the
            // document.
            if (Auth.getAccess("fas4545fddd4dd76a3tfhlrt7878", true) == 0)
            {
                return;
            }
            // The id arrives as a string from the script side and is converted with BKMath.Str2Int
            // before the call.
            Library.Word.Auto2Real.Auto2(Library.Common.BKMath.Str2Int(id));
        }
        //===============================================
        //复制选中内容
        //===============================================
        public void CopySelect(string type = "")
        {
            // "chars" demands a normal text selection and "image" demands an inline or floating
            // shape; any other type, including the empty default, copies whatever is selected
            // unchecked.
            if(type == "chars" && Globals.WordApp.Selection.Type != Microsoft.Office.Interop.Word.WdSelectionType.wdSelectionNormal)
            {
                ShowMessage("请选择文字");
                return;
            }
            if (type == "image" && Globals.WordApp.Selection.Type != Microsoft.Office.Interop.Word.WdSelectionType.wdSelectionInlineShape && Globals.WordApp.Selection.Type != Microsoft.Office.Interop.Word.WdSelectionType.wdSelectionShape)
            {
                ShowMessage("请选择图片");
                return;
            }
            // Puts the selection on the system clipboard, where Paste below can take it from.
            Globals.WordApp.Selection.Copy();
            Globals.WordApp.Selection.Copy();
        }
        //===============================================
        //粘贴一份
        //===============================================
        public void Paste()
        {
            // Pastes the clipboard at the selection, replacing any selected content.
            Globals.WordApp.Selection.Paste();
        }
        //===============================================
        //插入图片
        //===============================================
        public async System.Threading.Tasks.Task InsertImage(string url, string ref_, string cookie)
        {
            // The GUID name keeps each call's file distinct; this path is used only by the
            // local-copy branch, since the download branch swaps in the downloader's own file.
            string tempFile = System.IO.Path.GetTempPath() + Guid.NewGuid().ToString() + ".png";
            string url1 = url.Replace("file://", "");
            url1 = url1.Replace("file:/", "");
            url1 = url1.Replace("https://bkimg.cdn.bcebos.com/pic/", "https://bkimg.cdn.bcebos.com/pic/");
            // Both http and https start with "http" and are downloaded; any other string is
            // treated as a local file path.
            if (url1.StartsWith("http"))
            {
                // A failed download ends the method here, so nothing is inserted.
                Library.WebScript.Base.DownloadResult result = await DownLoad(url1, ref_, cookie);
                if (!result.Success) return;
                tempFile = result.TempFileName;
                if (result.Success)
                {
                    // A WMF result is redrawn onto a bitmap and saved under a new temp name; a
                    // metafile reporting 50×30 becomes a 1000×600 bitmap.
                    if (result.Image != null && result.Image.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Wmf))
                    {
                        System.Drawing.Imaging.Metafile metaFile = new System.Drawing.Imaging.Metafile(tempFile);
                        System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(metaFile.Width * 20, metaFile.Height * 20);
                        System.Drawing.Graphics graph = System.Drawing.Graphics.FromImage(bitmap);
                        // Clearing to white first means areas the metafile leaves undrawn come out
                        // white.
                        graph.Clear(System.Drawing.Color.White);
                        System.Drawing.GraphicsUnit unit = System.Drawing.GraphicsUnit.Pixel;
                        // With a pixel unit, GetBounds is the whole bitmap, so the metafile is
                        // stretched to fill it.
                        graph.DrawImage(metaFile, bitmap.GetBounds(ref unit));
                        tempFile = System.IO.Path.GetTempPath() + Guid.NewGuid() + ".png";
                        bitmap.Save(tempFile);
                    }
                }
            }
            else
            {
                // File.Copy throws if the source is missing; the target is the fresh GUID name, so
                // it never overwrites.
                System.IO.File.Copy(url1, tempFile);
            }
            WordFunction.InsertImage(tempFile);
            Library.WordScript.Auto.TryAddTitleNumber(Globals.WordApp);
        }
        //===============================================
        //输入文字
        //===============================================
        public void TypeText(string text)
        {
            // Types at the selection as keyboard input would; whether selected text is replaced
            // follows Word's typing-replaces-selection setting.
            Globals.WordApp.Selection.TypeText(text);
        }
        //===============================================
        //插入视频
        //===============================================
        public void InsertVideo(string url, string ref_, string cookie)
        {
            ShowMessage("请选择图片");
        }
        //===============================================
        //标签
        //===============================================
        public void Tag(double w, double h,int n, string text, string font, bool border)
        {
            try
            {
                // Same gate as Auto2: on 0 the method returns, and the finally block still calls
                // EndRecord.
                if (Auth.getAccess("e1c3f4b1b2dc65c930ca932215eaf34d", true) == 0)
                {
                    return;
                }
                // Opens a recorded action named for label printing; the matching EndRecord sits in
                // finally.
                WordFunction.StartRecord("标签打印");
                // 28.35 is points per centimetre, so w and h arrive in centimetres; w = 5 becomes
                // 141.75 pt.
                w = w * 28.35;
                h = h * 28.35;
                // Splitting on '\n' alone leaves a trailing '\r' on each line of "\r\n" input, and
                // that character is typed and counted in Length.
                string[] lines = text.Split('\n');

                // Checked before any table is made, so nothing is inserted when the caret is
                // already in a table.
                if (Globals.WordApp.Selection.Information[Microsoft.Office.Interop.Word.WdInformation.wdWithInTable])
                {
                    alert("请在表格外粘贴");
                    return;
                }
                // Each text line yields n consecutive one-cell tables; n of 0 or less yields none
                // for that line.
                foreach (String i in lines)
                {
                    for (int k = 1; k <= n; k++)
                    {
                        // Creates a 1×1 fixed-width table at the selection; border maps to line
                        // style 1 (single) or 0 (none). The TypeText after it relies on the
                        // selection now being inside the new cell.
                        Globals.WordApp.ActiveDocument.Tables.Add(Globals.WordApp.Selection.Range, 1, 1, Microsoft.Office.Interop.Word.WdDefaultTableBehavior.wdWord9TableBehavior, Microsoft.Office.Interop.Word.WdAutoFitBehavior.wdAutoFitFixed).Borders.OutsideLineStyle = (Microsoft.Office.Interop.Word.WdLineStyle)(border ? 1 : 0);
                        Globals.WordApp.Selection.TypeText(i);
                        // Selecting the whole cell makes the font and paragraph settings below
                        // apply to its full content.
                        Globals.WordApp.Selection.Cells[1].Select();
                        Globals.WordApp.Selection.Cells[1].Width = (float)w;
                        Globals.WordApp.Selection.Cells[1].Height = (float)h;
                        Globals.WordApp.Selection.Cells[1].VerticalAlignment = Microsoft.Office.Interop.Word.WdCellVerticalAlignment.wdCellAlignVerticalCenter;
                        long size;
                        // Size is (width − 20) divided by the character count, treating short text
                        // as 3 characters. With w = 141.75: "AB" gives 121.75/3 → 40, and five
                        // characters give 24; the cast truncates.
                        if (i.Length <= 3)
                        {
                            size = (long)((w - 20) / 3);
                        }
                        else
                        {
                            size = (long)((w - 20) / i.Length);
                        }
                        // Caps the size at the cell height; with h = 1 cm (28.35 pt), 40 becomes
                        // 28.
                        if(size > h)
                        {
                            size = (long)h;
                        }
                        Globals.WordApp.Selection.Font.Size = size;
                        Globals.WordApp.Selection.Font.Name = font;
                        // Distributed alignment spreads the characters across the full cell width.
                        Globals.WordApp.Selection.ParagraphFormat.Alignment = Microsoft.Office.Interop.Word.WdParagraphAlignment.wdAlignParagraphDistribute;
                        Globals.WordApp.Selection.Range.ParagraphFormat.LineSpacingRule = Microsoft.Office.Interop.Word.WdLineSpacing.wdLineSpaceSingle;
                        //单元格结束
                        Globals.WordApp.Selection.MoveRight(Microsoft.Office.Interop.Word.WdUnits.wdCharacter,2);
                        Globals.WordApp.Selection.TypeParagraph();
                    }
                }
            }
            catch(Exception err)
            {
                Library.Common.Log.Err(err, true);
            }
            finally
            {
                WordFunction.EndRecord();
            }
        }
        //===============================================
        //座签
        //===============================================
        public void InsertRotatedTable(double w, double h, string text, string font, bool border)
        {
            try
            {
                // Same gate as in Tag; on 0 the method returns, and finally still ends the
                // recording.
                if (Auth.getAccess("e1c3f4b1b2dc65c930ca932215eaf34d", true) == 0)
                {
                    return;
                }
                WordFunction.StartRecord("座签打印");
                // This sets the orientation of the whole active document, not just the new
                // content.
                Globals.WordApp.ActiveDocument.PageSetup.Orientation = Microsoft.Office.Interop.Word.WdOrientation.wdOrientLandscape;
                w = w * 28.35;
                h = h * 28.35;
                string[] lines = text.Split('\n');

                if (Globals.WordApp.Selection.Information[Microsoft.Office.Interop.Word.WdInformation.wdWithInTable])
                {
                    alert("请在表格外粘贴");
                    return;
                }
                foreach (string i in lines)
                {
                    Globals.WordApp.Selection.ParagraphFormat.Alignment = Microsoft.Office.Interop.Word.WdParagraphAlignment.wdAlignParagraphCenter;

                    // Each line gets a 1×2 table holding the same text twice, the first cell
                    // rotated downward and the second upward, so the two copies read in opposite
                    // directions.
                    Microsoft.Office.Interop.Word.Table table = Globals.WordApp.ActiveDocument.Tables.Add(Globals.WordApp.Selection.Range, 1, 2, Microsoft.Office.Interop.Word.WdDefaultTableBehavior.wdWord9TableBehavior, Microsoft.Office.Interop.Word.WdAutoFitBehavior.wdAutoFitFixed);
                    table.Borders.OutsideLineStyle = (Microsoft.Office.Interop.Word.WdLineStyle)(border ? 1 : 0);

                    Globals.WordApp.Selection.TypeText(i);
                    Globals.WordApp.Selection.Cells[1].Select();
                    // Height takes w and width takes h because the text is rotated; the text then
                    // runs along the w dimension, which the size formula below also uses.
                    Globals.WordApp.Selection.Cells[1].Height = (float)w;
                    Globals.WordApp.Selection.Cells[1].Width = (float)h;
                    Globals.WordApp.Selection.Cells[1].VerticalAlignment = Microsoft.Office.Interop.Word.WdCellVerticalAlignment.wdCellAlignVerticalCenter;
                    Globals.WordApp.Selection.Range.ParagraphFormat.Alignment = Microsoft.Office.Interop.Word.WdParagraphAlignment.wdAlignParagraphDistribute;
                    Globals.WordApp.Selection.Range.Orientation = Microsoft.Office.Interop.Word.WdTextOrientation.wdTextOrientationDownward;
                    Globals.WordApp.Selection.Range.ParagraphFormat.LineSpacingRule = Microsoft.Office.Interop.Word.WdLineSpacing.wdLineSpaceSingle;

                    //第二列
                    table.Rows.Alignment = Microsoft.Office.Interop.Word.WdRowAlignment.wdAlignRowCenter;
                    // Moves the caret from the selected first cell into the second cell before
                    // typing the second copy.
                    Globals.WordApp.Selection.MoveRight(Microsoft.Office.Interop.Word.WdUnits.wdCharacter, 1);
                    Globals.WordApp.Selection.TypeText(i);
                    Globals.WordApp.Selection.Cells[1].Select();
                    Globals.WordApp.Selection.Cells[1].Height = (float)w;
                    Globals.WordApp.Selection.Cells[1].Width = (float)h;
                    Globals.WordApp.Selection.Cells[1].VerticalAlignment = Microsoft.Office.Interop.Word.WdCellVerticalAlignment.wdCellAlignVerticalCenter;
                    Globals.WordApp.Selection.Range.ParagraphFormat.Alignment = Microsoft.Office.Interop.Word.WdParagraphAlignment.wdAlignParagraphDistribute;
                    Globals.WordApp.Selection.Range.Orientation = Microsoft.Office.Interop.Word.WdTextOrientation.wdTextOrientationUpward;
                    Globals.WordApp.Selection.Range.ParagraphFormat.LineSpacingRule = Microsoft.Office.Interop.Word.WdLineSpacing.wdLineSpaceSingle;

                    // Same sizing rule as Tag; it is applied to the whole table range below, so
                    // both cells share one size.
                    long size;
                    if (i.Length <= 3)
                    {
                        size = (long)((w - 20) / 3);
                    }
                    else
                    {
                        size = (long)((w - 20) / i.Length);
                    }
                    if (size > h)
                    {
                        size = (long)h;
                    }
                    table.Range.Font.Size = size;
                    table.Range.Font.Name = font;

                    //单元格结束
                    Globals.WordApp.Selection.MoveRight(Microsoft.Office.Interop.Word.WdUnits.wdCharacter, 2);
                }
            }
            catch (Exception err)
            {
                Library.Common.Log.Err(err, true);
            }
            finally
            {
                WordFunction.EndRecord();
            }
        }
        //===============================================
        //手写效果
        //===============================================
        public void HandWrite(string FontNameString, string fontSizes, double lineHeight)
        {
            try
            {
                // Same access gate; a denied call returns before anything is recorded.
                if (Auth.getAccess("2d0ed4e386b217326e20915cec0f75e3", true) == 0)
                {
                    return;
                }
                //开启动作录制
                WordFunction.StartRecord("手写效果");
                // Both arguments are comma-separated lists, and every character draws its own
                // random font and size from them.
                string[] size = fontSizes.Split(',');
                string[] names = FontNameString.Split(',');
                if (names.Length < 1)
                {
                    alert("请输入字体");
                    return;
                }

                // levelG is a base raise added to each position jitter; fontGap is the base for
                // character spacing.
                double levelG = 1;
                double fontGap = 0;
                double lineG = lineHeight;
                // One generator for the whole run: new ones made in a tight loop share a seed
                // and repeat the same values.
                Random rnd = new Random();

                // Walks each character of the range WordFunction.GetContent returns, styling it
                // independently.
                foreach (Microsoft.Office.Interop.Word.Range range in WordFunction.GetContent().Characters)
                {
                    int nameCount = names.Length;
                    int sizeCount = size.Length;
                    // NextDouble is in [0, 1), so the index is always 0 to count − 1; with three
                    // fonts, 0.7 picks index 2.
                    range.Font.Name = names[(int)(rnd.NextDouble() * nameCount)];
                    range.Font.Size = Library.Common.BKMath.Str2Float(size[(int)(rnd.NextDouble() * sizeCount)]);

                    double[] gaps = new double[] { -1, -0.5, 0, 0.5, 1 };
                    // The offsets −1, −0.5, 0, 0.5 and 1 plus levelG 1 give 0, 0.5, 1, 1.5 and 2,
                    // truncated by the int cast to 0, 0, 1, 1 and 2 points. Spacing keeps the
                    // halves.
                    range.Font.Position = (int)(gaps[(int)(rnd.NextDouble() * 5)] + levelG);
                    range.Font.Spacing = (float)(gaps[(int)(rnd.NextDouble() * 5)] + fontGap);
                    
                    // Listed comma and full-stop characters are forced back to one fixed font,
                    // overriding the random pick.
                    if ("，,.。".Contains(range.Text))
                    {
                        range.Font.Name = "宋体";
                    }
                }
                
                // Covers every paragraph of the active document, not only the content range above.
                // With lineHeight 20, exact spacing falls between 21 and just under 26 points.
                foreach (Microsoft.Office.Interop.Word.Paragraph paragraph in Globals.WordApp.ActiveDocument.Paragraphs)
                {
                    paragraph.LineSpacingRule = Microsoft.Office.Interop.Word.WdLineSpacing.wdLineSpaceExactly;
                    paragraph.LineSpacing = (float)(rnd.NextDouble() * 5 + 1 + lineG);
                }

                //所有
                Globals.WordApp.Selection.Find.ClearFormatting();
                Globals.WordApp.Selection.Find.Replacement.ClearFormatting();

                // Replaces every occurrence of this character with nothing; wdFindContinue wraps
                // the search over the whole document.
                Globals.WordApp.Selection.Find.Text = "寢";
                Globals.WordApp.Selection.Find.Replacement.Text = "";
                Globals.WordApp.Selection.Find.Forward = true;
                Globals.WordApp.Selection.Find.Wrap = Microsoft.Office.Interop.Word.WdFindWrap.wdFindContinue;
                Globals.WordApp.Selection.Find.Format = false;
                Globals.WordApp.Selection.Find.MatchCase = false;
                Globals.WordApp.Selection.Find.MatchWholeWord = false;
                Globals.WordApp.Selection.Find.MatchByte = true;
                Globals.WordApp.Selection.Find.MatchWildcards = false;
                Globals.WordApp.Selection.Find.MatchSoundsLike = false;
                Globals.WordApp.Selection.Find.MatchAllWordForms = false;
                Globals.WordApp.Selection.Find.Execute(Replace: Microsoft.Office.Interop.Word.WdReplace.wdReplaceAll);

                Globals.WordApp.Selection.Find.ClearFormatting();
                Globals.WordApp.Selection.Find.Replacement.ClearFormatting();
                Globals.WordApp.Selection.Find.Execute(Replace: Microsoft.Office.Interop.Word.WdReplace.wdReplaceAll);
                // The toast is reached only when every step above succeeded.
                toast("已处理");
            }
            catch (Exception err)
            {
                Library.Common.Log.Err(err, true);
            }
            finally
            {
                WordFunction.EndRecord();
            }
        }
        /// <summary>
        /// 生成片段
        /// </summary>
        public void ToImage(
            string pageType,
            string pages,
            int dpi,
            double h,
            string type)
        {
            // Passes all arguments through unchanged to PageImages.Done.
            Library.Word.PageImages.Done(pageType, pages, dpi, h, type);
        }
        //===============================================
        //批量替换
        //===============================================
        public void SuperReplace(string DataJson)
        {
            try
            {
                // Expects a JSON array of objects with Old, _New and Rex fields, one replacement
                // rule each, applied in array order.
                List<DataItem> data = Newtonsoft.Json.JsonConvert.DeserializeObject<List<DataItem>>(DataJson);
                System.Diagnostics.Trace.WriteLine(DataJson);
                Library.Common.Loading.Show("正在进行批量替换");
                int i = 1;
                foreach (DataItem item in data)
                {
                    System.Diagnostics.Trace.WriteLine($"查找:{item.Old},将替换为:{item._New},是否启用正则:{item.Rex}");
                    // "↓" in the rules stands for a paragraph mark, which Word stores as "\r".
                    item.Old = item.Old.Replace("↓", "\r");
                    item._New = item._New.Replace("↓", "\r");
                    if (!item.Rex)
                    {
                        // Positional arguments map to FindText, MatchWildcards = false, Format =
                        // false and ReplaceWith, so Old is matched literally and every hit inside
                        // the content range is replaced.
                        WordFunction.GetContent().Find.Execute(item.Old, Type.Missing, Type.Missing, false, Type.Missing, Type.Missing, Type.Missing, Type.Missing, false, item._New, Replace: Microsoft.Office.Interop.Word.WdReplace.wdReplaceAll);
                    }
                    else
                    {
                        // The regex runs once over the content's text, and each match is replaced
                        // literally through Word's Find. Group references such as $1 in _New are
                        // therefore not expanded, and a repeated match value just reruns a
                        // replace-all.
                        System.Text.RegularExpressions.MatchCollection matches = System.Text.RegularExpressions.Regex.Matches(WordFunction.GetContent().Text, item.Old);
                        foreach (System.Text.RegularExpressions.Match match in matches)
                        {
                            // Empty matches, as from a pattern like "a*", are skipped.
                            if (!string.IsNullOrEmpty(match.Value))
                            {
                                System.Diagnostics.Trace.WriteLine(match.Value);
                                WordFunction.GetContent().Find.Execute(match.Value, Type.Missing, Type.Missing, false, Type.Missing, Type.Missing, Type.Missing, Type.Missing, false, item._New, Replace: Microsoft.Office.Interop.Word.WdReplace.wdReplaceAll);
                            }
                        }
                    }
                    // Progress is i out of the rule count, rounded; three rules show 33%, 67%,
                    // then 100%.
                    Library.Common.Loading.Show($"已替换{System.Math.Round((((double)i) / data.Count * 100), 0)}%");
                    i += 1;
                }

                //完成
                Library.Common.CToast.Success("批量替换完成");
            }
            catch (Exception err)
            {
                Library.Common.Log.Err(err, true);
            }
            finally
            {
                // The loading indicator is hidden even when deserialising or replacing throws.
                Library.Common.Loading.Hide();
            }
        }
        /// <summary>
        /// One replacement rule: Old is the text or pattern to find, _New the replacement, and Rex
        /// selects regex matching over literal matching.
        /// </summary>
        public class DataItem
        {
            private string oldd;
            public DataItem()
            {
            }
            public string Old
            {
                get
                {
                    return oldd;
                }
                set
                {
                    oldd = value;
                }
            }
            private string newd;
            public string _New
            {
                get
                {
                    return newd;
                }
                set
                {
                    newd = value;
                }
            }
            private bool rex;
            public bool Rex
            {
                get
                {
                    return rex;
                }
                set
                {
                    rex = value;
                }
            }
        }
        //===============================================
        //执行VBA代码
        //===============================================
        public void ExecuteVBAText(string vbaText,string excIndex)
        {
            try
            {
                // Reading VBE throws when trusted access to the VBA project object model is off;
                // the catch turns that into setup instructions.
                Microsoft.Vbe.Interop.VBE test = Globals.WordApp.VBE;
            }
            catch
            {
                Library.Common.CToast.Alert("安装此功能需要先信任vba项目访问，对Office进行如下操作：\r\n1、打开Office\r\n2、点击文件-选项-信任中心-信任中心设置-宏设置\r\n3、勾选信任对 VBA 工程对象模型的访问", "启用高级功能");
                // Opens a help page on enabling VBA project access, then stops without running
                // anything.
                Globals.WebOpen("https://docs.microsoft.com/en-us/office/troubleshoot/macros/programmatic-access-vba-project");
                return;
            }
            try
            {
                // ToList snapshots the components first, so removing one does not alter the
                // collection being enumerated.
                foreach (Microsoft.Vbe.Interop.VBComponent test in System.Linq.Enumerable.ToList(System.Linq.Enumerable.Cast<Microsoft.Vbe.Interop.VBComponent>(Globals.WordApp.VBE.ActiveVBProject.VBComponents)))
                {
                    // Removes a module left by an earlier run, so the rename below does not clash
                    // with an existing name.
                    if (test.Name == "BKTempModule")
                    {
                        Globals.WordApp.VBE.ActiveVBProject.VBComponents.Remove(test);
                    }
                }
                // Adds a standard module, names it and loads the supplied code, then runs the
                // macro whose name excIndex holds.
                Microsoft.Vbe.Interop.VBComponent newModule = Globals.WordApp.VBE.ActiveVBProject.VBComponents.Add(Microsoft.Vbe.Interop.vbext_ComponentType.vbext_ct_StdModule);
                newModule.Name = "BKTempModule";
                newModule.CodeModule.AddFromString(vbaText);
                Globals.WordApp.Run(excIndex);
                Library.Common.CToast.Success("已自动执行VBA代码");
                // Removal happens only after Run returns; if Run throws, the module stays until
                // the cleanup loop above removes it on the next call.
                Globals.WordApp.VBE.ActiveVBProject.VBComponents.Remove(newModule);
            }
            catch(Exception err)
            {
                Library.Common.Log.Err(err, true);
            }
        }
    }
}
