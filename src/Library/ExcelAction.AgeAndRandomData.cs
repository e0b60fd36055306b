/*
 * Ribbon button handlers for Excel that work on the current selection. One reads a birth date from
 * fixed character positions of each selected value, computes the age as of today, and writes it
 * into a target area picked through an input box. The other fills every selected cell with a
 * random value from MyRandom, chosen by the pressed control's Id. The age handler writes by
 * selecting each target cell and setting Selection, so the active selection moves as it runs.
 */
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using System;
using Library.Common;

namespace Library
{
    public partial class ExcelAction : CommonAction
    {

        public static void Button_cardid_4(IRibbonControl Control)
        {
            Range range = Globals.XlsApp.Selection as Range;
            if (range == null)
            {
                return;
            }
            // InputBox type 8 asks for a cell reference; if the user cancels, the result is not a
            // Range, the cast gives null and the method stops.
            Range range2 = Globals.XlsApp.InputBox("请选择存放生日的单个区域或和数据区域相同列数的区域", "请选择目标区域", Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, 8) as Range;
            if (range2 == null)
            {
                return;
            }
            // 0 means a single target cell, whose results run down its column; 1 means a
            // multi-cell target filled by position.
            int type = 0;
            if (range2.Cells.Count > 1)
            {
                // A target with fewer cells than the source would run out of positions.
                if (range2.Cells.Count < range.Cells.Count)
                {
                    CToast.Alert("目标区域单元格总数应与选中数据区域相等或仅为1个单元格", "提示");
                    return;
                }
                type = 1;
            }
            // num is the 1-based position in the source and grows for every cell, including empty
            // ones, so results stay aligned with their source cells.
            int num = 1;
            foreach (Range item in range)
            {
                if (item.Value != null)
                {
                    string text = item.Value.ToString();
                    string age = "";
                    // Characters 6-9 give the year, 10-11 the month and 12-13 the day; a non-digit
                    // there makes Convert throw. For example, a birth date of 2000-08-15 on
                    // 2024-05-01 gives 24, and because month 5 is before 8 the age becomes 23.
                    if (text.Length > 14)
                    {
                        int birthYear = Convert.ToInt32(text.Substring(6, 4));
                        int birthMonth = Convert.ToInt32(text.Substring(10, 2));
                        int birthDay = Convert.ToInt32(text.Substring(12, 2));
                        int years = DateTime.Now.Year - birthYear;
                        age = years.ToString();
                        if (DateTime.Now.Month < birthMonth || (DateTime.Now.Month == birthMonth && DateTime.Now.Day < birthDay))
                        {
                            years = Convert.ToInt32(age) - 1;
                            age = years.ToString();
                        }
                        if (type == 1)
                        {
                            // Cells[num] counts through the target range row by row.
                            range2.Cells[num].Select();
                        }
                        else
                        {
                            // Only the first cell of the target is used: for target C5 and num 3,
                            // the result goes to C7.
                            Range range3 = Globals.XlsApp.ActiveSheet.Range(range2.get_Address(Type.Missing, Type.Missing, XlReferenceStyle.xlA1, Type.Missing, Type.Missing).Replace("$", string.Empty));
                            Globals.XlsApp.ActiveSheet.Range(Library.Excel.ExcelFunction.Num2Char(range3.Column) + (range3.Row + num - 1)).Select();
                        }
                        Globals.XlsApp.Selection.Value = age;
                    }
                }
                num++;
            }
        }

        public static void Button_suiji(IRibbonControl Control)
        {
            foreach (Range item in Globals.XlsApp.Selection)
            {
                Range range = (Range)item;
                switch (Control.Id)
                {
                    case "xingming12":
                        range.Value = MyRandom.SJ_XingMing(2);
                        break;
                    default:
                        switch (Control.Id)
                        {
                            case "shenfenzheng12":
                                // Text format keeps Excel from turning the long digit string into
                                // a number.
                                range.NumberFormat = "@";
                                range.Value = MyRandom.RandomIdCard();
                                break;
                            default:
                                switch (Control.Id)
                                {
                                    case "dianhua12":
                                        range.Value = MyRandom.SJ_phone();
                                        break;
                                    default:
                                        switch (Control.Id)
                                        {
                                            case "xueli12":
                                                range.Value = MyRandom.RandomEducation();
                                                break;
                                            default:
                                                switch (Control.Id)
                                                {
                                                    case "shengfen12":
                                                        range.Value = MyRandom.SJ_shengfen();
                                                        break;
                                                }
                                                break;
                                        }
                                        break;
                                }
                                break;
                        }
                        break;
                }
            }
        }
    }
}
