/*
 * Draws a Gantt chart on a new worksheet from a selection of three columns: task name, start date
 * and end date. Names go into column A from row 2. Each task's dates are collected, and the
 * earliest start and latest end set the time scale in cells per day. Each task then gets a row of
 * colored cells, with its start and end dates written in row 1 above the bar's ends. The bars are
 * drawn through ActiveSheet, so the code relies on the added sheet becoming the active one.
 */
using System;
using System.Drawing;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Core;
using Library.Common;
using System.Collections.Generic;

namespace Library
{
    public partial class ExcelAction : CommonAction
    {
        public static void Button_gantetu(IRibbonControl Control)
        {
            Range range = Globals.XlsApp.Selection;
            int rowcount = range.Rows.Count;
            // Any selection that is not exactly three columns wide is rejected before a sheet is
            // added.
            if(range.Columns.Count != 3)
            {
                CToast.Alert("在下方输入任务数据，输入完成后将3列单元格全部框选，并在[甘特图]菜单中单击按钮，请严格按照截图所示的方式输入源数据", "请参考示范截图排列源数据");
                return;
            }
            //添加工作表
            dynamic sheet = Globals.XlsApp.Sheets.Add();
            //设置任务名称、宽度和对齐方式
            dynamic colname = range.Columns[1].Value;
            // A one-cell range returns a single value rather than a 1-based two-dimensional array,
            // so a single task is handled on its own.
            if(rowcount==1)
            {
                sheet.Range["A2"].Value = colname;
                sheet.Range["A2"].ColumnWidth = 20;
                sheet.Range["A2"].HorizontalAlignment = XlConstants.xlCenter;
            }
            else
            {
                // Selection row i goes to sheet row i + 1, which keeps row 1 free for the dates.
                for (int i = 1; i <= colname.GetUpperBound(0); i++)
                {
                    sheet.Range["A" + (i + 1)].Value = colname.GetValue(i, 1);
                    sheet.Range["A" + (i + 1)].ColumnWidth = 20;
                    sheet.Range["A" + (i + 1)].HorizontalAlignment = XlConstants.xlCenter;
                }
            }
            
            //设置列宽
            sheet.Range["A:A"].ColumnWidth = 30;
            //保存时间序列
            List<DateTime> lstStart = new List<DateTime>();
            List<DateTime> lstEnd = new List<DateTime>();
            //求出最小的开始时间和最大的结束时间
            DateTime first;
            DateTime last;
            if(rowcount==1)
            {
                lstStart.Add((DateTime)(range.Columns[2].Value));
                lstEnd.Add((DateTime)(range.Columns[3].Value));
                first = lstStart[0];
                last = lstEnd[0];
            }
            else
            {
                // The earliest and latest dates start from the first task and are then narrowed
                // over all rows.
                first = (DateTime)range.Columns[2].Value.GetValue(1, 1);
                last = (DateTime)range.Columns[3].Value.GetValue(1, 1);
                for (int i = 1; i <= range.Columns[2].Value.GetUpperBound(0); i++)
                {
                    dynamic starts = range.Columns[2].Value;
                    dynamic ends = range.Columns[3].Value;
                    lstStart.Add((DateTime)starts.GetValue(i, 1));
                    lstEnd.Add((DateTime)ends.GetValue(i, 1));
                    DateTime start = (DateTime)starts.GetValue(i, 1);
                    // A start equal to DateTime.MinValue is never taken as the earliest start.
                    if (start != DateTime.MinValue && (first == DateTime.MinValue || (first - start).Days > 0))
                    {
                        first = start;
                    }
                    DateTime end = (DateTime)ends.GetValue(i, 1);
                    // The latest end wins. The earliest start is not checked for DateTime.MinValue
                    // here.
                    if ((last - end).Days < 0)
                    {
                        last = end;
                    }
                }
            }
            //求时间跨度
            TimeSpan days = last - first;
            int daynum = days.Days;
            //设置每一天的跨度
            int span = 20;
            // Projects shorter than 20 days use 10 cells. For example, a 10-day project gives a
            // rate of 1 cell per day.
            if (daynum < 20)
            {
                span = 10;
            }
            // A one-day span (daynum 0) counts as one day; a 40-day project at span 20 gives 0.5
            // cells per day.
            double rate = (double)span / Math.Max(daynum, 1);
            //生成甘特图
            int width ;
            int del;
            Random random = new Random();
            for (int i = 0; i < lstStart.Count; i++)
            {
                // Tasks with a DateTime.MinValue start or end are skipped, and their rows stay
                // uncolored.
                if (lstStart[i] != DateTime.MinValue && lstEnd[i]!= DateTime.MinValue)
                {
                    days = lstEnd[i] - lstStart[i];
                    // Bar lengths are rounded up, e.g. 7 days at rate 0.5 gives 4 cells, so a short
                    // task still draws a bar.
                    width = (int)Math.Ceiling(days.Days * rate);
                    days = lstStart[i] - first;
                    // The offset is truncated. A task starting 7 days after the first at rate 0.5
                    // gives del 3, so its bar starts in column del + 2 = 5.
                    del = (int)(days.Days * rate);
                    int color = ColorTranslator.ToOle(Color.FromArgb(random.Next(50, 200), random.Next(50, 200), random.Next(50, 200)));
                    for (int j = 1; j <= width; j++)
                    {
                        // Row i + 2 matches the row that holds this task's name.
                        Globals.XlsApp.ActiveSheet.Cells[(i + 2), del + j + 1].Interior.Color = color;
                    }
                    // Tasks landing in the same column overwrite each other's date label, and the
                    // last task written wins.
                    Range rg = Globals.XlsApp.ActiveSheet.Cells[1, del + 2];
                    rg.Value = lstStart[i];
                    rg.EntireColumn.AutoFit();
                    // A task of no length still puts its end date in its own start column.
                    rg = Globals.XlsApp.ActiveSheet.Cells[1, del + 1 + Math.Max(width, 1)];
                    rg.Value = lstEnd[i];
                    rg.EntireColumn.AutoFit();
                }
            }
            CToast.Success("操作完成");
        }
    }
}
