/*
 * Ribbon button handlers that act on the current Excel selection: one converts cell text to
 * numbers or numbers to text depending on which button fired, one formats the selection for
 * entering long identifiers as text, and one copies eight characters out of each selected value
 * into target cells. The last handler writes through the application selection, moving it cell by
 * cell as it goes.
 */
using System;
using Library.Common;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;

namespace Library
{
    public partial class ExcelAction : CommonAction
    {
        #region 文本数值转换数值
        //文本数值转换数值
        public static void Button_wen_shu(Microsoft.Office.Core.IRibbonControl Control)
        {
            foreach (Range cell in Globals.XlsApp.Selection)
            {
                var cell_text = cell.Value;
                if (cell_text != null)
                {
                    // One handler serves both conversion buttons; any other Id leaves cells
                    // untouched.
                    switch (Control.Id)
                    {
                        case "Button_wen_shu":
                            // Text that does not read as a number is left as it is, and the loop
                            // goes on to the next cell. Exponents are read too, as a number cell
                            // such as 1.5E+20 gives them.
                            if (!decimal.TryParse(cell.Value.ToString(), System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.CurrentCulture, out decimal number)) break;
                            cell.NumberFormatLocal = @"0.00_);[Red](0.00)";
                            cell.Value = number;
                            break;
                        case "Button_shu_wen":
                            // The text format is set before the value so the assigned string stays
                            // text and is not read back as a number.
                            cell.NumberFormatLocal = "@";
                            cell.Value = cell.Value.ToString();
                            break;
                    }
                }
            }
            // The toast appears even when no cell was converted.
            CToast.Success("转换成功");
        }
        #endregion

        #region 身份证应用
        public static void Button_cardid_1(IRibbonControl Control)
        {
            Auth.ExecuteWithPermissionCheck("Button_cardid_1", false, () =>
            {
                // Formats the selection as text and widens its columns to 18 characters.
                ExcelAction.Insert_ys("CardId", true, 18);
            }, "此功能需要专业版");
        }

        /// <summary>
        /// 录入样式（Name 为录入项，如 CardId）：AsText 时按文本录入，长数字不被转成数值；列宽容纳 Length 个字符
        /// </summary>
        internal static void Insert_ys(string Name, bool AsText, int Length)
        {
            Range range = Globals.XlsApp.Selection;
            if (AsText)
            {
                range.NumberFormatLocal = "@";
            }
            range.ColumnWidth = Length;
        }

        #region 通配符
        public static void Button_cardid_2(IRibbonControl Control)
        {
            //遍历所选区域
            Range source_range = Globals.XlsApp.Selection;
            if (source_range is null)
            {
                return;
            }
            //选择返回目标单元格区域
            Range cell = Globals.XlsApp.InputBox("请选择通配符公式起始单元格！", Type: 8) as Range;
            if (cell is null)
            {
                return;
            }
            int output_range = 0;
            //单元格大于1个
            if (cell.Cells.Count > 1)
            {
                //如果输出单元格小于输入单元格
                if (cell.Cells.Count < source_range.Cells.Count)
                {
                    CToast.Alert("输入单元格不同，请选择正确单元格", "（输入单元格为" + source_range.Cells.Count + "个）");
                    return;
                }
                // Flag 1 writes to the matching cell of the chosen target range; 0 writes down the
                // column from the chosen start cell.
                output_range = 1;
            }
            // The counter advances for empty source cells too, so target positions stay aligned
            // with source positions.
            int _row_ = 1;
            //遍历行
            foreach (Range i in source_range)
            {
                if (i.Value != null)
                {
                    string id_text = i.Value.ToString();
                    string global_text;
                    //截取身份证中间八位数
                    if (id_text.Length > 14)
                    {
                        // Takes characters 7 through 14, e.g. "123456789012345678" gives
                        // "78901234".
                        global_text = id_text.Substring(6, 8);
                    }
                    else
                    {
                        // Values of 14 characters or fewer produce "0".
                        global_text = "0";
                    }
                    if (output_range == 1)
                    {
                        //选中目标区域中对应的单元格
                        cell.Cells[_row_].Select();
                    }
                    else
                    {
                        //从起始单元格向下依次选中
                        Range start_cell = Globals.XlsApp.ActiveSheet.Range(cell.Address[Type.Missing, Type.Missing, XlReferenceStyle.xlA1].Replace("$", string.Empty));
                        // Builds an A1 address in the start column, offset down by the counter;
                        // with start B2, the third source cell writes to B4.
                        Globals.XlsApp.ActiveSheet.Range(Library.Excel.ExcelFunction.Num2Char(start_cell.Column) + (start_cell.Row + _row_ - 1).ToString()).Select();
                    }
                    Globals.XlsApp.Selection.Value = global_text;
                }
                _row_++;
            }
        }
        #endregion
        #endregion
    }
}
