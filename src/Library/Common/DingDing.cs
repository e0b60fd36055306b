/*
 * Writes text into the sheet as a grid that starts at the active cell. Blank lines are dropped and
 * each line is trimmed before splitting, so "a  b\nc" with A1 active fills A1, B1 and A2.
 */
using System;
using System.Text.RegularExpressions;
using Microsoft.Office.Interop.Excel;

namespace Library.Common
{
    /// <summary>
    /// 识别结果转表格
    /// </summary>
    public static class DingDing
    {
        /// <summary>从活动单元格起写入文字：每行一行，行内以两个及以上空白分列</summary>
        public static void Transform(string Text)
        {
            Range start = Globals.XlsApp.ActiveCell;
            string[] lines = Text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            for (int r = 0; r < lines.Length; r++)
            {
                string[] cells = Regex.Split(lines[r].Trim(), @"\s{2,}");
                for (int c = 0; c < cells.Length; c++)
                {
                    start.Cells[r + 1, c + 1].Value = cells[c];
                }
            }
        }
    }
}
