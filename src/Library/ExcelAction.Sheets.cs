/*
 * Ribbon button handlers for worksheet tasks, all working on the Excel instance held in
 * Globals.XlsApp. One handler adds a sheet for each non-empty selected cell, named after that
 * cell's value. Three split handlers and a combine handler hand the application to xlHelper. The
 * filter handler copies the active sheet into a new workbook, strips hidden rows and columns, then
 * saves it through a file dialog. The last handler opens a web page.
 */
using Library.Common;
using Library.Excel;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using System;
using System.Windows.Forms;

namespace Library
{
    public partial class ExcelAction : CommonAction
    {
        #region ***工作表***
        /// <summary>
        /// 生成工作表
        /// </summary>
        /// <param name="Control"></param>
        public static void Button_MakeSheet(IRibbonControl Control)
        {
            // The as-cast yields null when the selection is not a range, such as a selected shape,
            // so the command then does nothing.
            var cell = Globals.XlsApp.Selection as Range;
            if (cell == null) return;
            if (cell.Cells.Count < 1)
            {
                CToast.Alert("请先选择参数所在列上的单元格，再执行本命令。", "选择");
                return;
            }
            int iCount = 0;
            int iFailCount = 0;
            foreach (Range r in cell)
            {
                try
                {
                    if (r.Value != null)
                    {
                        // Passing the last sheet as Before inserts the new sheet just ahead of it:
                        // with three sheets, the new one becomes third and the old third moves to
                        // fourth.
                        var shl = Globals.XlsApp.Sheets.Add(Before: Globals.XlsApp.ActiveWorkbook.Sheets[Globals.XlsApp.ActiveWorkbook.Sheets.Count]);
                        //重命名工作表名称
                        shl.Name = r.get_Value();
                        iCount += 1;
                    }
                }
                catch (Exception)
                {
                    iFailCount += 1;
                    continue;
                }
            }
            // Empty cells are skipped and counted in neither total.
            CToast.Success($"共生成 {iCount}个工作表，{iFailCount}个失败。");
        }
        /// <summary>
        /// 工作表模式按列拆分
        /// </summary>
        /// <param name="Control"></param>
        public async static void Button_SheetSplit1(IRibbonControl Control)
        {
            // This handler and Button_SheetSplit2 differ only in the flag passed to the helper; as
            // async void handlers, their exceptions cannot be caught by the ribbon caller.
            await xlHelper.SplitSheet在多表中(Globals.XlsApp, true);
        }
        /// <summary>
        /// 工作表模式按行拆分
        /// </summary>
        /// <param name="Control"></param>
        public async static void Button_SheetSplit2(IRibbonControl Control)
        {
            await xlHelper.SplitSheet在多表中(Globals.XlsApp, false);
        }
        /// <summary>
        ///  分离所有工作表
        /// </summary>
        /// <param name="Control"></param>
        public async static void Button_SheetSplit3(IRibbonControl Control)
        {
            // When xlHelper.HasSheet is false the command silently does nothing.
            if (xlHelper.HasSheet) await xlHelper.SplitSheet在单表中(Globals.XlsApp);
        }
        /// <summary>
        /// 多表合成
        /// </summary>
        /// <param name="Control"></param>
        public async static void Button_sheet2xls(IRibbonControl Control)
        {
            await xlHelper.Combine多表数据(Globals.XlsApp);
        }
        /// <summary>
        /// 筛选符合条件的行列复制到新表
        /// </summary>
        /// <param name="Control"></param>
        public static void Button_SheetShaiXuan(IRibbonControl Control)
        {
            try
            {
                Worksheet sh = Globals.XlsApp.ActiveSheet;
                // The last-cell position bounds the area to copy and to scan, so content past it
                // is ignored.
                int maxRows = sh.Cells.SpecialCells(XlCellType.xlCellTypeLastCell).Row;
                int maxColumns = sh.Cells.SpecialCells(XlCellType.xlCellTypeLastCell).Column;
                var wb = Globals.XlsApp.Workbooks.Add(XlSheetType.xlWorksheet);
                Worksheet sh1 = wb.Worksheets[1];
                // Page setup is copied field by field so the new sheet prints with the source's
                // headers, margins, paper and print titles.
                sh1.PageSetup.LeftHeader = sh.PageSetup.LeftHeader;
                sh1.PageSetup.RightHeader = sh.PageSetup.RightHeader;
                sh1.PageSetup.LeftFooter = sh.PageSetup.LeftFooter;
                sh1.PageSetup.RightFooter = sh.PageSetup.RightFooter;
                sh1.PageSetup.CenterHeader = sh.PageSetup.CenterHeader;
                sh1.PageSetup.CenterFooter = sh.PageSetup.CenterFooter;
                sh1.PageSetup.LeftMargin = sh.PageSetup.LeftMargin;
                sh1.PageSetup.RightMargin = sh.PageSetup.RightMargin;
                sh1.PageSetup.TopMargin = sh.PageSetup.TopMargin;
                sh1.PageSetup.BottomMargin = sh.PageSetup.BottomMargin;
                sh1.PageSetup.HeaderMargin = sh.PageSetup.HeaderMargin;
                sh1.PageSetup.FooterMargin = sh.PageSetup.FooterMargin;
                sh1.PageSetup.PrintArea = sh.PageSetup.PrintArea;
                sh1.PageSetup.Orientation = sh.PageSetup.Orientation;
                sh1.PageSetup.PaperSize = sh.PageSetup.PaperSize;
                sh1.PageSetup.FirstPageNumber = sh.PageSetup.FirstPageNumber;
                sh1.PageSetup.Order = sh.PageSetup.Order;
                sh1.PageSetup.BlackAndWhite = sh.PageSetup.BlackAndWhite;
                sh1.PageSetup.PrintTitleColumns = sh.PageSetup.PrintTitleColumns;
                sh1.PageSetup.PrintTitleRows = sh.PageSetup.PrintTitleRows;
                // Pasting whole rows at A1 keeps every cell at its source address, so maxRows and
                // maxColumns still describe the copied area.
                sh.Rows[$"1:{maxRows}"].Copy();
                sh1.Range["A1"].PasteSpecial(XlPasteType.xlPasteAll, XlPasteSpecialOperation.xlPasteSpecialOperationNone, Type.Missing, Type.Missing);
                // Walking from the last cell back deletes each hidden row or column after every cell
                // that a deletion would shift. A cell in a hidden row removes the row. Otherwise its
                // hidden column is removed.
                Range all = sh1.Range[$"A1:{Excel.ExcelFunction.Num2Char(maxColumns)}{maxRows}"];
                // Cells are numbered row by row: 10 rows by 4 columns gives 40, and n = 40 is the
                // bottom-right cell.
                for (int n = all.Count; n >= 1; n--)
                {
                    Range i = all.Cells[n];
                    if (i.EntireRow.Hidden || i.EntireColumn.Hidden)
                    {
                        // When a cell's row and column are both hidden, the row is deleted first.
                        if (i.EntireRow.Hidden)
                        {
                            i.EntireRow.Delete();
                        }
                        else
                        {
                            i.EntireColumn.Delete();
                        }

                    }
                }
                // Only .xlsx is offered, matching the default format SaveAs uses for a new
                // workbook.
                var sfd = new SaveFileDialog
                {
                    Filter = @"EXCEL文件|*.xlsx",
                    Title = @"另存为"
                };
                // If the dialog is cancelled, the new workbook is closed unsaved.
                if (sfd.ShowDialog() != DialogResult.OK)
                {
                    wb.Close(false);
                    return;
                }
                wb.SaveAs(sfd.FileName);
                wb.Close();
                CToast.Success("任务完成！");
            }
            catch (Exception ErrMsg)
            {
                // Any failure from reading the sheet through saving is passed to Log.Err instead
                // of leaving the ribbon callback.
                Log.Err(ErrMsg, true);
            }
        }
        /// <summary>
        /// 转换成模板
        /// </summary>
        /// <param name="Control"></param>
        #endregion

        public static void Button_ToTemplate(IRibbonControl Control)
        {
            // The handler changes no workbook; it only passes a fixed address to Globals.WebOpen.
            Globals.WebOpen("https://shop.example/template");
        }



    }


}
