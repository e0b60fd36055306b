/*
 * Highlights repeated values: the selection, or the sheet's used range when only one cell is
 * selected, is grouped by each non-empty cell's value as text, and every group of two or more
 * cells gets its own light random fill colour.
 */
using System.Collections.Generic;
using System.Drawing;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using Library.Common;

#pragma warning disable CA1416

namespace Library
{
    public partial class ExcelAction : CommonAction
    {
        #region Excel
        /// <summary>
        /// Excel相同数据标色
        /// </summary>
        public static void Button_xls_search_repeat(IRibbonControl Control)
        {
            Range range = Globals.XlsApp.Selection;
            Range range2;
            // A single selected cell widens the scan to the whole used range.
            if (range.Cells.Count == 1)
            {
                // 选中一个单元格，获取整个表
                range2 = Globals.XlsApp.ActiveSheet.UsedRange;
            }
            else
            {
                range2 = range;
            }

            Dictionary<string, List<Range>> dict = new Dictionary<string, List<Range>>();
            foreach (Range item in range2)
            {
                if (item.Value != null)
                {
                    // Cells are grouped by string form, so a number and text that print the same
                    // end up in one group.
                    string val = item.Value.ToString();
                    if (!dict.ContainsKey(val))
                    {
                        dict.Add(val, new List<Range>());
                    }

                    dict[val].Add(item);
                }
            }

            HashSet<Color> colorSet = new HashSet<Color>();
            foreach (var v in dict)
            {
                if (v.Value.Count > 1)
                {
                    Color color;
                    // Redraw until the colour is unused, so no two groups share a fill.
                    do
                    {
                        color = BKMath.GetLightRandomColor();
                    } while (colorSet.Contains(color));

                    colorSet.Add(color);
                    foreach (var item in v.Value)
                    {
                        item.Interior.Color = ColorTranslator.ToOle(color);
                    }
                }
            }

            // One colour is added per duplicate group, so cells A, A, B, B, B, C report 2.
            CToast.Success($"{colorSet.Count} 个重复");
        }
        #endregion
    }
}
