/*
 * Merges the rows of the current Excel selection that share a first-column value. Each later
 * duplicate's other columns are appended as text onto the first row with that value, and the
 * duplicate row is then emptied. A row with a new value is moved up into the earliest emptied row,
 * so the distinct keys end up packed at the top of the selection in first-seen order. A dictionary
 * maps each key to the row that now holds it, and a list keeps the emptied rows still free to
 * fill.
 */
using Library.Common;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;

namespace Library
{
    /// <summary>
    /// 以下为按纽操作方法
    /// </summary>
    public partial class ExcelAction : CommonAction
    {

        /// <summary>
        /// Ribbon button handler. Row and column indexes are relative to the selection and start at
        /// 1. Any exception is logged instead of being passed back to Excel.
        /// </summary>
        public static void Button_datamerge2(IRibbonControl Control)
        {
            try
            {
                var sheet = Globals.XlsApp.ActiveSheet;
                Range sel = Globals.XlsApp.Selection;
                if (sel != null){
                    // Merging needs at least two rows, so a smaller selection only shows a notice.
                    if(sel.Cells.Rows.Count < 2)
                    {
                        CToast.Alert("请至少选择2行以上的数据", "提示");
                        return;
                    }
                    int start = 1;
                    // 列数
                    int columnCount = sel.Cells.Columns.Count;
                    // 行数
                    int rowCount = sel.Cells.Rows.Count;
                    string strValue;
                    //  创建字典，key为单元格的值，以此维系上一次key对应的行
                    Dictionary<string, int> dict = new Dictionary<string, int>();
                    // 用于存储待处理的行号数据
                    List<int> temp = new List<int>();
                    for (int i = 1; i <= rowCount; i++)
                    {
                        //  获取指定行第一列的值
                        strValue = sel.Cells[i, 1].Value?.ToString();
                        //  单元格为空为空字符串
                        if (string.IsNullOrEmpty(strValue))
                        {
                            // All blank first cells share this placeholder key, so blank-keyed
                            // rows are merged with each other.
                            strValue = "空行";
                        }
                        //  判断该字符串是否存在
                        if (dict.ContainsKey(strValue))
                        {
                           //  一列一列的拼接，并清空当前行
                            for (int j = 2; j <= columnCount; j++)
                            {
                                // Joined as text, so numbers are put side by side and not added up.
                                sel.Cells[dict[strValue], j].Value = string.Concat(sel.Cells[dict[strValue], j].Value, sel.Cells[i, j].Value);
                                sel.Cells[i, j].Value = string.Empty;
                            }
                            //  清空当前行第一列
                            sel.Cells[i, 1].Value = null;
                            // 将下一个需要保存的字符串所对应的索引值添加到集合
                            temp.Add(i);
                        }
                        else
                        {
                            // Example: rows A,x / A,y / B,z. Row 1 becomes A,xy and row 2 is
                            // freed. B,z then moves into row 2 and row 3 is freed, leaving A,xy /
                            // B,z / blank.
                            var index = i;
                            //  如果集合中有保存数据
                            if (temp.Count > 0)
                            {
                               // 取出该循环首张保存数据的行
                               index = temp[0];
                                //  将当前行内容移到空出的行
                                sel.Cells[index, 1].Value = strValue;
                                // Because start is 1, this loop also rewrites column 1 with row
                                // i's raw value, replacing the key written just above.
                                for (int j = start; j <= columnCount; j++)
                                {
                                    //  赋值
                                    sel.Cells[index, j].Value = sel.Cells[i, j].Value;
                                    sel.Cells[i, j].Value = string.Empty;
                                }
                                // 移出列表
                                temp.RemoveAt(0);
                                // Rows are added in rising order, so the list stays sorted and
                                // each move fills the lowest free row.
                                temp.Add(i);
                            }
                            //  将该值添加到字典中
                            dict.Add(strValue, index);
                        }
                    }
                    {
                        CToast.Success("内容已合并！");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Err(ex, true);
            }
        }
    }
}
