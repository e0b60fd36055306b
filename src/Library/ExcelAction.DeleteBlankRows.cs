/*
 * Deletes each row of the active sheet, from the used range's last row up to row 1, whose cells in
 * columns 1 through the last used column all show empty text, then shows a success toast;
 * exceptions are logged.
 */
using System;
using Library.Common;
using Microsoft.Office.Interop.Excel;

namespace Library
{
    public partial class ExcelAction : CommonAction
    {

        public static void Button_shanchu_konghang(Microsoft.Office.Core.IRibbonControl Control)
        {
            try
            {
                // A last cell at D10 gives rows 10 down to 1 and columns A to D.
                int RowCount = Globals.XlsApp.ActiveSheet.UsedRange.SpecialCells(XlCellType.xlCellTypeLastCell).Row;
                int ColumnCount = Globals.XlsApp.ActiveSheet.UsedRange.SpecialCells(XlCellType.xlCellTypeLastCell).Column;
                string TemporaryDirectory;
                int nullCount;
                // Going bottom up, a deletion only shifts rows that were already checked.
                for (int Row = RowCount; Row >= 1; Row--)
                {
                    nullCount = 0;
                    TemporaryDirectory = "";
                    for (int Index = 1; Index <= ColumnCount; Index++)
                    {
                        TemporaryDirectory = Library.Excel.ExcelFunction.Num2Char(Index);
                        // The displayed text is tested, so a formula showing an empty string
                        // counts as blank.
                        if (Globals.XlsApp.ActiveSheet.Range[TemporaryDirectory + Row.ToString()].Text?.ToString().Length > 0)
                        {
                            nullCount = nullCount + 1;
                        }
                    }

                    if (nullCount == 0)//如果是空白行
                    {
                        // Any column letter serves here, since EntireRow removes the whole row.
                        Globals.XlsApp.ActiveSheet.Range[TemporaryDirectory + Row.ToString()].EntireRow.Delete();
                    }
                }
                CToast.Success("删除成功！");
            }
            catch (Exception e)
            {
                Log.Err(e, true);
            }
        }



    }
}
