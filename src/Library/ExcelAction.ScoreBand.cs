/*
 * Counts how many non-empty cells in the current selection fall into a score band measured against
 * a full mark the user enters. It then writes either that count or a percentage into a range the
 * user picks. The band comes from the number after "ScoreButton_" in the ribbon control's id:
 * bands 1 to 4 write a count, while 5 and 6 write a pass or fail rate. Exceptions are logged
 * instead of rethrown.
 */
using Library.Common;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using System;
using static Library.WPF.Input;

namespace Library
{
    public partial class ExcelAction : CommonAction
    {
        /// <summary>
        /// 计算得分
        /// </summary>
        public static void Button_Score_1(IRibbonControl Control)
        {
            try
            {
                string sum = ShowInput("满分", "一键自动计算选中区域得分", "100");
                if (Globals.IsInputCancel(sum))
                {
                    return;
                }
                // Bands are fractions of this full mark; with 100, band 2 covers 80 up to but not
                // including 90.
                int su = BKMath.Str2Int(sum);
                // Scores come from this selection, captured before the output range is requested.
                Range R = Globals.XlsApp.Selection;

                dynamic baseStep = Globals.XlsApp.InputBox("请选中得分区域", "得分计算器", Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, 8);
                // With type 8 the InputBox returns a Range, or the boolean False on cancel.
                if (baseStep.ToString() == "False" && !(bool)baseStep)
                {
                    return;
                }

                // For example, the id "ScoreButton_3" gives n = 3.
                int n = BKMath.Str2Int(Control.Id.Replace("ScoreButton_", string.Empty));
                int count = 0, all = 0;
                foreach (Range item in R)
                {
                    // Empty cells are skipped and are not added to the total.
                    if (item.Value != null && item.Value.ToString().Length > 0)
                    {
                        all++;
                        double no = BKMath.Str2Double(item.Value.ToString());
                        switch (n)
                        {
                            case 1:
                                if (no >= su * 0.9) { count++; }
                                break;
                            case 2:
                                if (no >= su * 0.8 && no < su * 0.9) { count++; }
                                break;
                            case 3:
                                if (no >= su * 0.6 && no < su * 0.8) { count++; }
                                break;
                            case 4:
                                if (no < su * 0.6) { count++; }
                                break;
                            case 5:
                                if (no >= su * 0.6) { count++; }
                                break;
                            case 6:
                                if (no < su * 0.6) { count++; }
                                break;
                        }
                    }
                }
                if (n <= 4)
                {
                    baseStep.Value = count;
                }
                else if (n == 5 || n == 6)
                {
                    // For example, 15 of 20 scores at or above 60% of the full mark writes "75%".
                    baseStep.Value = $"{(double)count / (double)all * 100}%";
                }
                CToast.Success("运算结束");
            }
            catch (Exception e)
            {
                Log.Err(e, true);
            }
        }
    }
}
