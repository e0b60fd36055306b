/*
 * Ribbon button handlers that act on the active Excel application through interop. Two colour
 * buttons store a picked colour as decimal "R,G,B" text in the RUNTIME section of Ini, and
 * Button_gehangtianse reads the gehangtianse key back to shade alternate rows of the selection.
 * Button_coushu splits a typed total into random integer shares across the selected cells, using
 * SumList and Shuffle. Button_ocr runs ExcelApp_ocr_data off the calling thread, then hands any
 * recognised text to DingDing.Transform. The remaining buttons open fixed web pages through
 * Globals.WebOpen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Threading.Tasks;

using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;

using Library.Common;

namespace Library
{
    public partial class ExcelAction : CommonAction
    {
        #region MSGBoxFunc
        /// <summary>
        /// Cancelling the colour dialog leaves the stored juguangdeng value unchanged.
        /// </summary>
        public static void Button_juguangdeng_set(IRibbonControl Control)
        {
            ColorDialog colorDialog = new ColorDialog();
            if (colorDialog.ShowDialog() == DialogResult.OK)
            {
                System.Drawing.Color selectedColor = colorDialog.Color;
                Ini.Sets("RUNTIME", "juguangdeng", string.Format("{0},{1},{2}", selectedColor.R, selectedColor.G, selectedColor.B), string.Empty, true);
                CToast.Success("设置聚光灯颜色成功");
            }
        }

        public static void Button_vba(IRibbonControl Control)
        {
        }

        /// <summary>
        /// Both prompts use InputBox type 8, so each returns a range reference; cancelling either
        /// one shows an error toast before anything is changed.
        /// </summary>
        public static void Button_gongzitiao(IRibbonControl Control)
        {
            dynamic titleRange = Globals.XlsApp.InputBox("选择要提取的标题", "选择范围", System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, 8);
            dynamic numberRange = Globals.XlsApp.InputBox("选择要对应的数值", "选择范围", System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, 8);
            short headerRowsCount = 0;
            short numberRowsCount = 0;

            if (Globals.IsInputCancel(titleRange) || Globals.IsInputCancel(numberRange))
            {
                CToast.Err("选择范围" + ERR.Cancel.ToLocalText());
                return;
            }
            headerRowsCount = (short)titleRange.Rows.Count;
            numberRowsCount = (short)numberRange.Rows.Count;

            // The loop runs once for each number row after the first. It inserts a copy of the
            // title rows at titleRange.Row + (headerRowsCount + 1) * (sr - 1). For example, with a
            // one-row title on row 1, sr = 2 inserts at row 3 and sr = 3 inserts at row 5.
            for (int sr = 2; sr <= numberRowsCount; ++sr)
            {
                titleRange.Select();
                Globals.XlsApp.Selection.EntireRow.Copy();
                int row = titleRange.Row + (headerRowsCount + 1) * (sr - 1);
                Globals.XlsApp.Rows[String.Format("{0}:{1}", row, row)].Insert();
                Globals.XlsApp.Selection.End(XlDirection.xlDown);
            }
        }


        public static void Button_coushu(IRibbonControl Control)
        {
            dynamic collectRange = Globals.XlsApp.Selection;
            // The cell count is the number of shares, so the total has to be at least this count
            // for each cell to get one or more.
            int collectionCount = collectRange.Cells.Count;
            object v = Library.WPF.Input.ShowInput(String.Format("输入需要分配的总数(不小于集合数：{0})", collectionCount), "分配总数", string.Empty);
            if (Globals.IsInputCancel(v)) return;
            int totalFields = BKMath.Str2Int(v.ToString());
            if (totalFields < collectionCount)
            {
                CToast.Alert("输入的总数小于集合数。", "错误");
                return;
            }
            List<int> randNums = new List<int>();
            Random ran = new System.Random();
            for (int t = 1; t <= collectionCount - 1; t++)
            {
                // Each share falls in [avg/2, avg*1.5) with avg = total / count (integer
                // division); e.g. total 100 over 4 cells gives avg 25 and shares in 12..36. It is
                // capped so that every cell still to come can get at least one.
                randNums.Add(Math.Min(ran.Next(totalFields / collectionCount / 2, (int)(totalFields / collectionCount * 1.5)), totalFields - SumList(randNums) - (collectionCount - t)));
            }
            // The last share absorbs the remainder so the values sum exactly to the total.
            randNums.Add(totalFields - SumList(randNums));
            // Without the shuffle, the remainder share would always land in the last cell.
            Shuffle(randNums);
            int quSeq = 1;
            foreach (int i in randNums)
            {
                // Cells takes a one-based linear index here, so the shares fill the selection cell
                // by cell in the order of randNums.
                collectRange.Cells[quSeq].Value = i;
                quSeq++;
            }
            CToast.Success("分配成功");
        }

        /// <summary>
        /// Shuffles the list in place with Fisher-Yates: each pass swaps position n with a random
        /// index k in 0..n. Lists of zero or one item are left as they are.
        /// </summary>
        static void Shuffle(List<int> source)
        {
            int n = source.Count;
            Random rd = new Random();
            while (n > 1)
            {
                n--;
                int k = rd.Next(n + 1);
                int value = source[k];
                source[k] = source[n];
                source[n] = value;
            }
        }

        static int SumList(List<int> lestInt)
        {
            return lestInt.Sum();
        }

        /// <summary>
        /// The handler is async void, so the file dialog and recognition run on a pool thread
        /// through Task.Run. Exceptions from that work are logged by message only, and the success
        /// toast appears only when the text is non-empty.
        /// </summary>
        public static async void Button_ocr(IRibbonControl Control)
        {
            string txt = null;
            try
            {
                await Task.Run(delegate { txt = ExcelApp_ocr_data(Control); });
            }
            catch (Exception ex)
            {
                Library.Common.Log.Write(ex.Message);
            }
            if (txt.IsNotEmpty())
            {
                DingDing.Transform(txt);
                CToast.Success("识别成功");
            }
        }

        /// <summary>
        /// 选择图片文件，返回识别出的文字；取消时为空
        /// </summary>
        public static string ExcelApp_ocr_data(IRibbonControl Control)
        {
            // The filter string pairs a description with its patterns, separated by a comma.
            object file = Globals.XlsApp.GetOpenFilename("图片文件 (*.jpg;*.jpeg;*.png;*.bmp),*.jpg;*.jpeg;*.png;*.bmp", Type.Missing, "请选择要识别的图片");
            return Globals.IsInputCancel(file) ? string.Empty : OCR.General(file.ToString());
        }
        #endregion

        /// <summary>
        /// Rows are numbered relative to the selection, not the sheet. A selection starting on
        /// sheet row 5 gets rows 6, 8 and so on coloured, while rows 5, 7 and so on have their fill
        /// cleared.
        /// </summary>
        public static void Button_gehangtianse(IRibbonControl Control)
        {
            dynamic ws = Globals.XlsApp.Selection;
            int contentRow;
            // Falls back to 218,237,255 when no colour is stored. The value must split into at
            // least three integers, or int.Parse and the index lookups throw.
            string[] colorInfo = Ini.Gets("RUNTIME", "gehangtianse", "218,237,255", string.Empty, string.Empty).Split(',');
            for (contentRow = 1; contentRow <= ws.Rows.Count; ++contentRow)
            {
                if (contentRow % 2 == 0)
                {
                    for (int c = 1; c <= ws.Columns.Count; ++c)
                    {
                        // ColorTranslator.ToOle turns the RGB colour into the OLE integer that
                        // Excel's Interior.Color takes.
                        ws.Cells[contentRow, c].Interior.Color = System.Drawing.ColorTranslator.ToOle(
                            System.Drawing.Color.FromArgb(
                                int.Parse(colorInfo[0]), int.Parse(colorInfo[1]), int.Parse(colorInfo[2])));
                    }
                }
                else
                {
                    for (int c = 1; c <= ws.Columns.Count; ++c)
                    {
                        dynamic interior = ws.Cells[contentRow, c].Interior;
                        // Setting ColorIndex to xlNone removes the fill, and resetting pattern and
                        // pattern colour clears any leftover pattern.
                        interior.ColorIndex = XlConstants.xlNone;
                        interior.Pattern = 0;
                        interior.PatternColorIndex = 0;
                    }
                }
            }
            CToast.Success("分色完成");
        }
        /// <summary>
        /// Stores the colour under RUNTIME/gehangtianse, the same key Button_gehangtianse reads.
        /// </summary>
        public static void Button_gehangtianse_color(IRibbonControl Control)
        {
            ColorDialog colorDialog = new ColorDialog();
            if (colorDialog.ShowDialog() == DialogResult.OK)
            {
                System.Drawing.Color selectedColor = colorDialog.Color;
                Ini.Sets("RUNTIME", "gehangtianse", string.Format("{0},{1},{2}", selectedColor.R, selectedColor.G, selectedColor.B), string.Empty, true);
                CToast.Success("设置隔行颜色成功");
            }
        }

        #region 其他功能
        /// <summary>
        /// Each handler here opens a fixed address through Globals.WebOpen and does not touch the
        /// workbook.
        /// </summary>
        public static void Button_FenBan(IRibbonControl Control)
        {
            Globals.WebOpen("https://www.schedule.example/class.html?date=1661001600&tabShow=class_select");
        }
        public static void Button_MicroMsg(IRibbonControl Control)
        {
            Globals.WebOpen("https://community.seer.qq.com/detail.html?plat=robot&goods_id=30342");
        }
        public static void Button_MsgOut(IRibbonControl Control)
        {
            Globals.WebOpen("https://community.seer.qq.com/detail.html?plat=robot&goods_id=30365");
        }
        #endregion

    }

}
