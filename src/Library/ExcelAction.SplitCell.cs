/*
 * Splits the text of each selected cell on a delimiter the user types and writes the pieces down
 * that cell's column, the first piece replacing the cell itself. The handler reads the
 * application's current selection, asks for the delimiter once, then walks the cells in selection
 * order. Any exception is passed to the error log.
 */
using System;

namespace Library;

public partial class ExcelAction : CommonAction
{
    #region 单元格文本内容拆分

    public static void Button_splitcell(Microsoft.Office.Core.IRibbonControl Control)
    {
        try
        {
            var flag = Globals.XlsApp.ActiveSheet;

            int i;


            dynamic selection = Globals.XlsApp.Selection;


            if (selection == null)
            {
                return;
            }

            // A selection with no cells shows an alert instead of the delimiter prompt.
            int count = selection.Count;
            if (count < 1)
            {
                Library.Common.CToast.Alert("请先选中你要拆分的单元格或单元格区域！", StringLookup.cdw(-2064156173));
            }
            else
            {
                string strChar = Library.WPF.Input.ShowInput("请输入文本分割字符", StringLookup.cdw(-2064179326), string.Empty);
                // A cancelled prompt ends the action before anything is read or written.
                if (!Globals.IsInputCancel(strChar))
                {

                    // Every selected value is read before any piece is written, so pieces landing
                    // on selected cells below do not change what is split.
                    var items = new System.Collections.Generic.List<(Microsoft.Office.Interop.Excel.Range, object)>();
                    foreach (Microsoft.Office.Interop.Excel.Range cell in selection) items.Add((cell, cell.Value));
                    foreach (var (item, cellValue) in items)
                    {
                        string cellText = cellValue?.ToString();
                        // Empty cells give a null value and are skipped; numbers and dates are
                        // split on their ToString text.
                        if (cellText == null)
                        {
                            continue;
                        }

                        // StringSplitOptions.None keeps empty pieces, so "a,,b" split on ","
                        // writes three rows, the middle one an empty string.
                        string[] rowArrays = cellText.Split(new string[] { strChar }, StringSplitOptions.None);
                        string newCol = Library.Excel.ExcelFunction.Num2Char(item.Column);
                        // Piece i goes to row currRow + i, so a cell in row 5 split into three
                        // pieces fills rows 5, 6 and 7 of the same column.
                        int currRow = item.Row;

                        for (i = 0; i < rowArrays.Length; i++)
                        {
                            // Writes go through the application's Range on the active sheet.
                            // Pieces from one cell can overwrite cells below it.
                            Globals.XlsApp.Range[newCol + (currRow + i)].Value = rowArrays[i];
                        }

                    }
                    // This message appears even when every selected cell was skipped.
                    Library.Common.CToast.Success("拆分成功！");
                }

            }
        }
        catch (Exception ex)
        {
            Library.Common.Log.Err(ex, true);
        }
    }

    #endregion



}
