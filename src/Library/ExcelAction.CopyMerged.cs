/*
 * Copies the values of the current Excel selection into a target range the user picks in an input
 * box, and treats each merged area as one cell. If the target spans more than one cell, each
 * source value fills the next distinct target merged area in enumeration order. Otherwise, values
 * are written one after another starting at the single target cell, moving down or right depending
 * on the pressed button and stepping past merged target cells. Errors are logged, and the result
 * is reported through toasts.
 */
using System;
using System.Collections.Generic;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using Library.Common;
using Library.Excel;

namespace Library
{
    public partial class ExcelAction : CommonAction
    {
        /// <summary>
        /// 单元格文本合并
        /// </summary>
        public static void Button_xls_copy_merge(IRibbonControl Control)
        {
            // Distinct source merge-area addresses, so each merged block contributes only one
            // value.
            List<string> m_list = new List<string>();
            // Distinct target merge-area addresses; these are filled positionally in the
            // multi-cell case.
            List<string> m_xlist = new List<string>();
            // Source values kept parallel to m_list, taken from the first enumerated cell of each
            // merged area.
            List<string> m_list_k = new List<string>();

            try
            {
                Range selectRange;

                try
                {
                    selectRange = Globals.XlsApp.Selection as Range;
                    // A selection that is not a Range, such as a shape, casts to null and ends the
                    // command without a message.
                    if (selectRange == null) return;
                }
                catch (Exception)
                {
                    return;
                }

                Range destRange;

                try
                {
                    // Type 8 makes the input box return a Range; cancelling returns a non-Range
                    // value, so the cast gives null.
                    destRange = Globals.XlsApp.InputBox("目标选区单元格", "请框选目标选区", Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, 8) as Range;
                    if (destRange == null) return;
                }
                catch (Exception)
                {
                    return;
                }

                if (destRange.Cells.Count > 1)
                {
                    foreach (Range c in selectRange)
                    {
                        if (!m_list.Contains(c.MergeArea.Address[Type.Missing, Type.Missing, XlReferenceStyle.xlA1, Type.Missing, Type.Missing]))
                        {
                            m_list.Add(c.MergeArea.Address[Type.Missing, Type.Missing, XlReferenceStyle.xlA1, Type.Missing, Type.Missing]);
                            m_list_k.Add(c.Value?.ToString());
                        }
                    }

                    foreach (Range c0 in destRange)
                    {
                        if (!m_xlist.Contains(c0.MergeArea.Address[Type.Missing, Type.Missing, XlReferenceStyle.xlA1, Type.Missing, Type.Missing]))
                        {
                            m_xlist.Add(c0.MergeArea.Address[Type.Missing, Type.Missing, XlReferenceStyle.xlA1, Type.Missing, Type.Missing]);
                        }
                    }

                    // Only a shortage of targets is rejected; for example, 3 source blocks into 5
                    // target blocks fill the first 3 and leave 2 untouched.
                    if (m_list.Count > m_xlist.Count)
                    {
                        CToast.Alert("选区单元格个数不满足合并要求");
                        return;

                    }
                              
                    int k = 0;

                    foreach (string v in m_list_k)
                    {
                        // The target is resolved through destRange's own sheet, so the selection
                        // and the target may be on different sheets.
                        Globals.XlsApp.ActiveWorkbook.Sheets[destRange.Parent.Name].Range[m_xlist[k]].Value = v;
                        k++;
                    }

                    CToast.Success("生成文字表完成");
                    return;
                }

                // Column and row of the top-left target cell, used as a moving write cursor.
                int m_x = destRange.Column;
                int m_y = destRange.Row;

                foreach (Range c1 in selectRange)
                {
                    if (!m_list.Contains(c1.MergeArea.Address[Type.Missing, Type.Missing, XlReferenceStyle.xlA1, Type.Missing, Type.Missing]))
                    {
                        m_list.Add(c1.MergeArea.Address[Type.Missing, Type.Missing, XlReferenceStyle.xlA1, Type.Missing, Type.Missing]);
                        // Builds the next target cell address from the cursor, and writes only
                        // when a new source merged area appears.
                        Range dest_cell = Globals.XlsApp.ActiveWorkbook.Sheets[destRange.Parent.Name].Range[ExcelFunction.Num2Char(m_x) + m_y.ToString()] as Range;
                        dest_cell.Value = c1.Value;

                        // The "_001" button stacks values vertically; any other id lays them out
                        // horizontally.
                        if (Control.Id == "Button_xls_copy_merge_001")
                        {
                            if (dest_cell.MergeCells == true)
                            {
                                var eCell = dest_cell.MergeArea;

                                // Skips the whole merged target block; for example, a cell at row
                                // 5 merged over 2 rows moves the cursor to row 7.
                                m_y = m_y + eCell.Rows.Count;
                            }
                            else
                            {
                                m_y = m_y + 1;
                            }
                        }
                        else
                        {
                            if (dest_cell.MergeCells == true)
                            {
                                var eCell = dest_cell.MergeArea;

                                // Same skip sideways; for example, a block at column 3 spanning 3
                                // columns moves the cursor to column 6.
                                m_x = m_x + eCell.Columns.Count;
                            }
                            else
                            {
                                m_x = m_x + 1;
                            }
                        }
                    }
                }

                CToast.Success("生成文字表完成");
            }
            catch (Exception error)
            {
                Log.Err(error, true);
            }
            finally
            {
                m_list = null;
                m_list_k = null;
                m_xlist = null;
            }
        }
    }
}
