/*
 * Removes blank and invisible characters from the cells selected in Excel when the ribbon button
 * is pressed. Cells whose text is longer than ten characters are set to text format and cleaned
 * one by one. Excel's own Replace then runs over the whole selection for each character, and a
 * success toast follows.
 */
using System;
using Library.Common;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Core;

namespace Library
{
    public partial class ExcelAction: CommonAction
    {

        /// <summary>
        /// 删除空白字符
        /// </summary>
        public static void Button_shanchu_string(IRibbonControl Control)
        {
            try
            {
                Range range;
                var replaceString = new string[] { " ", "　", "‌", "­", "\u00A0", "\u200B", "\u200C", "\u200D", "\u00AD" };
                foreach (Range item in (Range)Globals.XlsApp.Selection)
                {
                    range = item;
                    // A null cell value gives a null length, so the comparison is false and the
                    // cell is skipped.
                    if (range.Value?.ToString().Length > 10)
                    {
                        System.Diagnostics.Trace.WriteLine((object)range.Value);
                        // The text format is set before the cleaned value is written back, so long
                        // digit strings such as ID numbers keep every digit.
                        range.NumberFormatLocal = "@";
                        foreach (var item1 in replaceString)
                        {
                            range.Value = range.Value.ToString().Replace(item1, string.Empty);
                        }
                    }
                }
                // This pass also cleans the shorter cells, using partial matches that ignore case.
                foreach (var item1 in replaceString)
                {
                    ((Range)Globals.XlsApp.Selection).Replace(item1, string.Empty, XlLookAt.xlPart, XlSearchOrder.xlByRows, false);
                }
                CToast.Success("已完成");
            }
            catch (Exception e)
            {
                // Any failure stops the remaining work and is logged, so no success toast is
                // shown.
                Log.Err(e, true);
            }
        }
    }
}
