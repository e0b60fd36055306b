/*
 * Writes the distinct values of the current selection down one column, starting at a cell the user
 * picks. The ribbon handler checks the selection, asks for a target through Excel's input box,
 * gathers the unique cell texts in selection order and writes them one per row. Any exception goes
 * to the log.
 */
using Library.Common;
using System;
using System.Collections.Generic;

namespace Library
{
    public partial class ExcelAction : CommonAction
    {
        /// <summary>
        /// 合并内容 至多条
        /// </summary>
        /// <param name="Control"></param>
        public static void Button_datamerge3(Microsoft.Office.Core.IRibbonControl Control)
        {
            try
            {
                Microsoft.Office.Interop.Excel.Worksheet xlsSheet = Globals.XlsApp.ActiveSheet;

                Microsoft.Office.Interop.Excel.Range selection = (Microsoft.Office.Interop.Excel.Range)Globals.XlsApp.Selection;

                if (selection == null)
                    return;
                // At least two cells are required before anything is asked or written.
                if (selection.Cells.Count < 2)
                {
                    Library.Common.CToast.Alert("Please select a Range", "未选择区域");
                    return;
                }

                // Type 8 makes the box return a Range, or the Boolean false when the user cancels.
                dynamic paramRange = Globals.XlsApp.InputBox("Add to the end", "合并后对应位置内容存放的新区域", Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, 8);

                if (!(paramRange.GetType().Name == "Boolean" && !(bool)paramRange))
                {
                    List<string> mergettext = new List<string>();
                    foreach (Microsoft.Office.Interop.Excel.Range newrange in selection)
                    {
                        // Values are compared as strings, so 1 and "1" count as one entry; empty
                        // cells give null, which is kept once.
                        if (!mergettext.Contains(newrange.get_Value(Type.Missing)?.ToString()))
                        {
                            mergettext.Add(newrange.get_Value(Type.Missing)?.ToString());
                        }
                    }

                    // Only the first cell of the picked range is used, on the sheet it was picked on.
                    Microsoft.Office.Interop.Excel.Range paramrange = (Microsoft.Office.Interop.Excel.Range)paramRange.Worksheet.Range[paramRange.Address.Replace("$", string.Empty)];
                    string textmerge = Library.Excel.ExcelFunction.Num2Char(paramrange.Column);
                    int textrow = paramrange.Row;
                    int num = 0;
                    foreach (string mert in mergettext)
                    {
                        // Example: values "x","y","x" with target C5 write "x" to C5 and "y" to
                        // C6, overwriting whatever is there.
                        paramrange.Worksheet.Range[textmerge + (textrow + num).ToString()].Value = mert;
                        num = num + 1;
                    }
                    CToast.Success("合并成功");
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.Err(ex, true);
            }
        }
    }
}
