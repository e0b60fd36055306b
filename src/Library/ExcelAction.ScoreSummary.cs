/*
 * Grades a block of selected score cells against a full mark the user enters, then writes a
 * summary table. The full mark comes from a WPF prompt and the output anchor from Excel's
 * range-picking InputBox. Non-empty cells are sorted into four bands while their values are
 * summed. Six label/value rows are then written from the picked cell, and any exception is logged.
 */
using System;
using Microsoft.Office.Core;
using Library.Common;

namespace Library
{
    public partial class ExcelAction : CommonAction
    {
        public static void Button_Score_2(IRibbonControl Control)
        {
            try
            {
                //总分
                string fullScoreStr = WPF.Input.ShowInput("满分", "请输入满分");
                if (Globals.IsInputCancel(fullScoreStr))
                {
                    return;
                }
                int fullScore = BKMath.Str2Int(fullScoreStr.ToString());
                //选中区域
                Microsoft.Office.Interop.Excel.Range selectedRange = Globals.XlsApp.Selection;

                //起始得分行
                dynamic responseRow = Globals.XlsApp.InputBox("得分分数开始行", "", Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, 8);

                // Type 8 makes InputBox return a Range, but Cancel returns the boolean false, so
                // that case exits before any counting.
                if (responseRow is bool && !(bool)responseRow)
                {
                    return;
                }
                else
                {
                    // These count the excellent, good, pass and fail bands and all counted cells,
                    // while score sums every counted value.
                    int rowEd = 0;
                    int rowSc = 0;
                    int rowSt = 0;
                    int rowCu = 0;
                    int rowNo = 0;
                    double score = 0;

                    foreach (Microsoft.Office.Interop.Excel.Range range in selectedRange)
                    {
                        // Blank cells are skipped, so they change neither the band counts nor the
                        // divisor of the average.
                        if (range.Value != null && range.Value.ToString().Length > 0)
                        {
                            rowNo += 1;
                            // Bands are checked from highest down and each threshold is inclusive:
                            // with full mark 100, 90 is excellent, 85 good, 60 pass and 59.5 fail.
                            if (BKMath.Str2Double(range.Value.ToString()) >= fullScore * 0.9)
                            {
                                rowEd += 1;
                                score += BKMath.Str2Double(range.Value.ToString());
                            }
                            else if (BKMath.Str2Double(range.Value.ToString()) >= fullScore * 0.8)
                            {
                                rowSc += 1;
                                score += BKMath.Str2Double(range.Value.ToString());
                            }
                            else if (BKMath.Str2Double(range.Value.ToString()) >= fullScore * 0.6)
                            {
                                rowSt += 1;
                                score += BKMath.Str2Double(range.Value.ToString());
                            }
                            else
                            {
                                rowCu += 1;
                                score += BKMath.Str2Double(range.Value.ToString());
                            }
                        }
                    }

                    //区间统计：选中单元格起，每行一个名称和数值
                    responseRow.Cells[1, 1].Value = "总分";
                    // Cells are relative to the picked range's top-left, so the table fills two
                    // columns and six rows from there and overwrites their contents.
                    responseRow.Cells[1, 2].Value = score;
                    responseRow.Cells[2, 1].Value = "平均分";
                    // The average divides by the count of non-blank cells, e.g. 255 over 3 cells
                    // gives 85, rounded to two decimals.
                    responseRow.Cells[2, 2].Value = Math.Round(score / rowNo, 2);
                    responseRow.Cells[3, 1].Value = "优秀";
                    responseRow.Cells[3, 2].Value = rowEd;
                    responseRow.Cells[4, 1].Value = "良好";
                    responseRow.Cells[4, 2].Value = rowSc;
                    responseRow.Cells[5, 1].Value = "及格";
                    responseRow.Cells[5, 2].Value = rowSt;
                    responseRow.Cells[6, 1].Value = "不及格";
                    responseRow.Cells[6, 2].Value = rowCu;

                    CToast.Success("成绩统计完成");
                }
            }
            catch (Exception ex)
            {
                // Failures from the prompts, the selection or the writes land here and are logged
                // instead of reaching the ribbon.
                Log.Err(ex, true);
            }
        }
    }
}
