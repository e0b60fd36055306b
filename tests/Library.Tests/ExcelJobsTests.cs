/*
 * Runs Excel ribbon buttons through Host.Click on sheets built from comma-separated rows, then
 * checks the cells, formats and fills they leave. The ranges after the button name answer the
 * range prompts the button raises, in order, and an empty answer cancels. Dialog buttons are
 * pressed by AcceptNextDialog, whose handler is registered before the click that opens the dialog.
 * The tests cover ages, random data, Gantt bars, row banding, saved colours, pay slips, blank
 * stripping, deleting blank rows and columns, merging by key and listing distinct values.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Library.Common;
using Xunit;

namespace Library.Tests
{
    public class ExcelJobsTests
    {
        [Fact]
        public void Ages_go_to_the_picked_block()
        {
            // The quotes keep the 18-digit numbers as text, which the age calculation reads.
            using (var host = new Host("\"110101199001011234\"\n\"11010120000101123X\"\n"))
            {
                host.Click("Button_cardid_4", "A1:A2", "B1:C1");
                // The ages from A1:A2 are written across the row block B1:C1 in order. Both
                // birthdays fall on January 1, so the age is simply the current year minus the
                // birth year.
                Assert.Equal((double)(DateTime.Now.Year - 1990), host["B1"]);
                Assert.Equal((double)(DateTime.Now.Year - 2000), host["C1"]);
            }
        }

        [Fact]
        public void Random_data_follows_the_button()
        {
            using (var host = new Host("x\n"))
            {
                host.Click("xingming12", "A1:A2");
                host.Click("shenfenzheng12", "B1");
                host.Click("dianhua12", "C1");
                host.Click("shengfen12", "D1");
                Assert.Matches("^[\u4e00-\u9fa5].$", (string)host["A2"]);
                // The ID column gets the "@" text format, so the 18-digit number and any trailing
                // X are kept as text.
                Assert.Equal("@", host.Excel.ResolveRange("B1").NumberFormat);
                Assert.Matches("^[0-9]+X?$", (string)host["B1"]);
                // Phone numbers are stored as numbers. The pattern expects 1, then two digits from
                // 3 to 8, then eight digits: eleven digits in all.
                Assert.Matches("^1[3-8]{2}[0-9]{8}$", ((double)host["C1"]).ToString());
                // The province cell may end in 省, 市 or 区. The replacements fold all three into 省
                // for one check.
                Assert.EndsWith("省", ((string)host["D1"]).Trim().Replace("市", "省").Replace("区", "省"));
            }
        }

        [Fact]
        public void Gantt_bars_span_the_task_days_and_a_one_day_plan_still_draws()
        {
            using (var host = new Host("设计,2024-01-01,2024-01-10\n测试,2024-01-25,2024-02-05\n"))
            {
                host.Click("Button_gantetu", "A1:C2");
                // 35 days over 20 columns: 9 days take 6 columns, starting after the task names.
                Assert.Equal(new DateTime(2024, 1, 1), host["B1"]);
                // Row 2 holds the first task, 2024-01-01 to 01-10. Exactly six of columns 2 to 31
                // have a fill other than -4142, which is Excel's "no colour" index.
                Assert.Equal(6, Enumerable.Range(2, 30).Count(c => (int)host.Sheet.Cell(2, c).Interior.ColorIndex != -4142));
                Assert.Equal("设计", host["A2"]);
            }
            using (var host = new Host("会议,2024-03-01,2024-03-01\n"))
            {
                host.Click("Button_gantetu", "A1:C1");
                // When the start and the end are the same day, the chart is still drawn, with that
                // day as its first date.
                Assert.Equal(new DateTime(2024, 3, 1), host["B1"]);
            }
        }

        [Fact]
        public void Even_rows_get_the_saved_band_colour_and_odd_rows_are_cleared()
        {
            using (var host = new Host("1,2\n3,4\n5,6\n"))
            {
                Ini.Sets("RUNTIME", "gehangtianse", "1,2,3", string.Empty, false);
                // A1 is painted first, so the check below shows odd rows are cleared and not just
                // left as they were.
                host.Excel.ResolveRange("A1").Interior.Color = 255;
                host.Click("Button_gehangtianse", "A1:B3");
                // The saved "1,2,3" is read as red, green and blue, and Excel stores a colour as R
                // + G×256 + B×65536 = 1 + 512 + 196608 = 0x030201.
                Assert.Equal(0x030201, host.Excel.ResolveRange("B2").Interior.Color);
                Assert.Equal(-4142, host.Excel.ResolveRange("A1").Interior.ColorIndex);
                Assert.Equal(-4142, host.Excel.ResolveRange("A3").Interior.ColorIndex);
            }
        }

        [Fact]
        public void Colour_dialogs_save_the_chosen_colour()
        {
            using (var host = new Host("x\n"))
            {
                AcceptNextDialog();
                host.Click("Button_gehangtianse_color");
                // The colour dialog is accepted unchanged, so its black is saved as "0,0,0".
                Assert.Equal("0,0,0", Ini.Gets("RUNTIME", "gehangtianse", ""));
                AcceptNextDialog();
                host.Click("Button_juguangdeng_set");
                Assert.Equal("0,0,0", Ini.Gets("RUNTIME", "juguangdeng", ""));
            }
        }

        /// <summary>Presses OK (or another button) on the next modal dialog, as a user would.</summary>
        internal static void AcceptNextDialog(string button = "OK") =>
            Host.OnWindow<Form>(dialog => Host.Controls(dialog).OfType<Button>().First(b => b.Text == button).PerformClick(), f => f.Modal);


        [Fact]
        public void Pay_slips_repeat_the_header_and_a_cancel_says_so()
        {
            using (var host = new Host("姓名,工资\n张三,5000\n李四,6000\n王五,7000\n"))
            {
                host.Click("Button_gongzitiao", null, "A1:B1", "A2:B4");
                string[] names = Enumerable.Range(1, 6).Select(r => host["A" + r]?.ToString()).ToArray();
                // Each of the three records in A2:B4 is preceded by a copy of the header A1:B1,
                // which fills six rows.
                Assert.Equal(new[] { "姓名", "张三", "姓名", "李四", "姓名", "王五" }, names);
                Assert.Equal(7000.0, host["B6"]);
                Toasts.Clear();
                host.Click("Button_gongzitiao", null, "");
                Assert.Equal("[警告] 选择范围已取消", Toasts.Next());
                // After the cancel, the sheet keeps the earlier result.
                Assert.Equal("王五", host["A6"]);
            }
        }

        [Fact]
        public void Blank_characters_are_stripped_and_long_digits_stay_text()
        {
            using (var host = new Host("\"a b\",\"1 2345 6789 01\"\n"))
            {
                host.Click("Button_shanchu_string", "A1:B1");
                Assert.Equal("ab", host["A1"]);
                // The eleven digits stay text after the spaces are removed, rather than being
                // turned into a number.
                Assert.Equal("12345678901", host["B1"]);
            }
        }

        [Fact]
        public void Blank_rows_and_columns_are_deleted_wherever_the_data_starts()
        {
            // Column A, column C and row 2 are blank, and the data starts at B1, not A1. After the
            // deletions, rows 1, 3 and 4 become 1 to 3 and columns B and D become A and B.
            using (var host = new Host(",a,,b\n,,,\n,c,,\n,,,d\n"))
            {
                host.Click("Button_shanchu_konghang");
                host.Click("Button_shanchu_konglie");
                Assert.Equal("a", host["A1"]);
                Assert.Equal("b", host["B1"]);
                Assert.Equal("c", host["A2"]);
                Assert.Equal("d", host["B3"]);
                Assert.Equal("$A$1:$B$3", host.Sheet.UsedRange.get_Address());
            }
        }

        [Fact]
        public void Rows_sharing_a_key_merge_into_the_first()
        {
            using (var host = new Host("A,1,x\nB,2,y\nA,3,z\nC,5,q\n"))
            {
                host.Click("Button_datamerge2", "A1:C4");
                // The two "A" rows merge into the first of them, and their other columns are
                // joined as text: 1 and 3 give 13, read back as a number, and x and z give "xz".
                // The rows below move up.
                Assert.Equal(new object[] { "A", 13.0, "xz", "B", 2.0, "y", "C", 5.0, "q" },
                    host.Values("A1:C3"));
                Assert.Null(host["A4"]);
            }
        }

        [Fact]
        public void Distinct_values_are_listed_at_the_picked_cell_on_its_sheet()
        {
            using (var host = new Host("A\nB\nA\nC\n"))
            {
                host.Sheet.Workbook.Sheets.Add(After: host.Sheet);
                // Adding a sheet makes the new sheet active, so Sheet1 is activated again before
                // the click.
                host.Sheet.Workbook.Sheets[1].Activate();
                host.Click("Button_datamerge3", "A1:A4", "Sheet1!C2");
                // The distinct values A, B and C are written from the picked C2 down on Sheet1,
                // and C5 stays empty.
                Assert.Equal(new object[] { "A", "B", "C", null }, host.Values("Sheet1!C2:C5"));
            }
        }
    }
}
