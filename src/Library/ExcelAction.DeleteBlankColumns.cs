/*
 * Deletes each column of the active sheet, up to the last cell of the used range, that has no
 * non-empty value in rows 1 through that cell's row, then shows a success toast.
 */
using Library.Common;
using library = Library.Excel;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using System;

namespace Library
{
    /// <summary>
    /// Excel操作
    /// </summary>
    public partial class ExcelAction: CommonAction
    {
        /// <summary>
		/// 删除空白列
		/// </summary>
		public static void Button_shanchu_konglie(IRibbonControl Control)
        {
            try
            {
                // The last cell of the used range sets the scan bounds; for example, a last cell
                // at D10 gives hang 10 and len 4.
                int hang = Globals.XlsApp.ActiveSheet.UsedRange.SpecialCells(XlCellType.xlCellTypeLastCell).Row;
                int len = Globals.XlsApp.ActiveSheet.UsedRange.SpecialCells(XlCellType.xlCellTypeLastCell).Column;

                // Columns are checked right to left so that a deletion does not shift the columns
                // still to be checked.
                for (int x = len; x >= 1; x--)
                {
                    var count = 0;
                    string col = library.ExcelFunction.Num2Char(x);
                    for (int y = hang; y >= 1; y--)
                    {
                        // A null Value, or one whose text is empty, is not counted.
                        if (Globals.XlsApp.ActiveSheet.Range[col + y.ToString()].Value?.ToString().Length > 0)
                        {
                            count = count + 1;
                        }
                    }


                    if (count == 0)
                    {
                        Globals.XlsApp.ActiveSheet.Range[col + ":" + col].EntireColumn.Delete();
                    }


                }
                // The toast is shown only when no exception occurred; any failure goes to Log.Err
                // instead.
                CToast.Success($"执行完成！");
            }
            catch (Exception ex) { Log.Err(ex, true); }
        }
    }
}
