using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Library.Common;
using Microsoft.Office.Interop.Excel;

namespace Library.Excel
{
    /// <summary>
    /// 工作表的拆分与合并。工作表的第一行（按列拆分时为第一列）是表头。
    /// </summary>
    internal static class xlHelper
    {
        /// <summary>是否有活动工作表</summary>
        public static bool HasSheet => Globals.XlsApp.ActiveSheet != null;

        /// <summary>
        /// 按活动单元格所在列的值，把活动工作表的各数据行分到多个新工作表（表名为该值），每表带表头；
        /// ByColumn 为 false 时按活动单元格所在行的值分各列
        /// </summary>
        public static async Task SplitSheet在多表中(Application App, bool ByColumn)
        {
            Worksheet source = App.ActiveSheet;
            var groups = Groups(source, App.ActiveCell, ByColumn);
            foreach (var group in groups)
            {
                Worksheet sheet = App.Sheets.Add(After: App.ActiveWorkbook.Sheets[App.ActiveWorkbook.Sheets.Count]);
                // Sheet names come from cell text, so text that Excel refuses as a sheet name (too
                // long, certain characters, or already taken) makes this assignment throw.
                sheet.Name = group.Key;
                int at = 1;
                foreach (int line in new[] { 1 }.Concat(group.Value))
                {
                    Line(source, line, ByColumn).Copy(Line(sheet, at++, ByColumn));
                }
            }
            source.Activate();
            CToast.Success($"已拆分为 {groups.Count} 个工作表");
        }

        /// <summary>按活动单元格所在列的值把数据行分组，放到一个新工作表：每组带表头，组间空一行</summary>
        public static async Task SplitSheet在单表中(Application App)
        {
            Worksheet source = App.ActiveSheet;
            var groups = Groups(source, App.ActiveCell, true);
            Worksheet sheet = App.Sheets.Add(After: App.ActiveWorkbook.Sheets[App.ActiveWorkbook.Sheets.Count]);
            int at = 1;
            foreach (var group in groups)
            {
                foreach (int line in new[] { 1 }.Concat(group.Value))
                {
                    Line(source, line, true).Copy(Line(sheet, at++, true));
                }
                // Skipping one line leaves a blank row between groups.
                at++;
            }
            CToast.Success($"已按 {groups.Count} 组拆分");
        }

        /// <summary>把所有工作表的数据行依次合并到一个新工作表，表头取第一个工作表的</summary>
        public static async Task Combine多表数据(Application App)
        {
            List<Worksheet> sources = App.ActiveWorkbook.Worksheets.Cast<Worksheet>().ToList();
            Worksheet sheet = App.Sheets.Add(After: App.ActiveWorkbook.Sheets[App.ActiveWorkbook.Sheets.Count]);
            int at = 1;
            foreach (Worksheet source in sources)
            {
                int last = source.UsedRange.SpecialCells(XlCellType.xlCellTypeLastCell).Row;
                // Only the first sheet contributes its header; by the time later sheets are read,
                // at is past 1, so they start at row 2.
                for (int line = at == 1 ? 1 : 2; line <= last; line++)
                {
                    Line(source, line, true).Copy(Line(sheet, at++, true));
                }
            }
            CToast.Success($"已合并 {sources.Count} 个工作表");
        }

        /// <summary>数据行（或列）号按关键值分组，按首次出现的顺序；空值归入“空白”</summary>
        private static Dictionary<string, List<int>> Groups(Worksheet Sheet, Range Key, bool ByColumn)
        {
            Range last = Sheet.UsedRange.SpecialCells(XlCellType.xlCellTypeLastCell);
            var groups = new Dictionary<string, List<int>>();
            for (int line = 2; line <= (ByColumn ? last.Row : last.Column); line++)
            {
                string value = (string)(ByColumn ? Sheet.Cells[line, Key.Column] : Sheet.Cells[Key.Row, line]).Text;
                // Grouping uses the displayed .Text, so equal values with different number formats
                // land in different groups.
                if (value.Length == 0) value = "空白";
                if (!groups.ContainsKey(value)) groups.Add(value, new List<int>());
                groups[value].Add(line);
            }
            return groups;
        }

        private static Range Line(Worksheet Sheet, int Index, bool Row)
        {
            return Row ? Sheet.Rows[Index] : Sheet.Columns[Index];
        }
    }
}
