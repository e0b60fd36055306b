/*
 * Checks the Excel number and ID jobs, error logging and the licence refusal, along with the
 * permission and ini helpers and the ribbon each host receives. Jobs run through Host. Messages
 * are read from Toasts.
 */
using System;
using System.IO;
using Library.Common;
using Xunit;

namespace Library.Tests
{
    public class StartTests
    {
        [Fact]
        public void Text_numbers_become_numbers_and_blanks_stay_blank()
        {
            Toasts.Clear();
            using (var host = new Host("\"12\"\n\nabc\n\"7.5\"\n"))
            {
                // The quoted CSV values arrive as text. The job turns 12 and 7.5 into numbers,
                // leaves the blank cell and abc as they are, and keeps going past abc.
                host.Click("Button_wen_shu", "A1:A4");
                Assert.Equal(12.0, host["A1"]);
                // The converted cell shows two decimals followed by a space.
                Assert.Equal("12.00 ", host.Excel.ResolveRange("A1").Text);
                Assert.Null(host["A2"]);
                // Text that is no number stays as it is, and the cells after it are converted.
                Assert.Equal("abc", host["A3"]);
                Assert.Equal(7.5, host["A4"]);
                Assert.Equal("[提示] 转换成功", Toasts.Next());
            }
        }

        [Fact]
        public void Numbers_become_text()
        {
            using (var host = new Host("12,x\n"))
            {
                host.Click("Button_shu_wen", "A1:B1");
                Assert.Equal("12", host["A1"]);
                // The cell gets the "@" text format, and x, which is not a number, is left alone.
                Assert.Equal("@", host.Excel.ResolveRange("A1").NumberFormat);
                Assert.Equal("x", host["B1"]);
            }
        }

        [Fact]
        public void A_failing_job_is_logged_and_shown()
        {
            Toasts.Clear();
            string colour = Ini.Gets("RUNTIME", "gehangtianse", "");
            // This colour value makes the job throw a format error, which must be logged and sent
            // as a warning toast.
            Ini.Sets("RUNTIME", "gehangtianse", "浅蓝", string.Empty, false);
            try
            {
                using (var host = new Host("abc\n"))
                {
                    host.Click("Button_gehangtianse", "A1:A2");
                    Assert.StartsWith("[警告] ", Toasts.Next());
                    Assert.Contains("Input string was not in a correct format", File.ReadAllText(Info.AppPath + "System.log"));
                }
            }
            finally
            {
                Ini.Sets("RUNTIME", "gehangtianse", colour, string.Empty, false);
            }
        }

        [Fact]
        public void Birth_dates_run_down_from_the_picked_cell()
        {
            using (var host = new Host("\"110101199003071234\"\n12345\n\n\"44030419851122567X\"\n"))
            {
                // Digits 7 to 14 of an 18-digit ID hold the birth date, so 110101199003071234
                // gives 19900307. The short 12345 gives 0, and the blank row stays blank. Results
                // run down from C2, one row per source row.
                host.Click("Button_cardid_2", "A1:A4", "C2");
                Assert.Equal(19900307.0, host["C2"]);
                Assert.Equal(0.0, host["C3"]);
                Assert.Null(host["C4"]);
                Assert.Equal(19851122.0, host["C5"]);
            }
        }

        [Fact]
        public void Birth_dates_fill_a_picked_block_by_position_and_a_cancel_writes_nothing()
        {
            using (var host = new Host("\"110101199003071234\"\n\"44030419851122567X\"\n"))
            {
                // An empty answer cancels the job, so the used range still holds only the two IDs.
                host.Click("Button_cardid_2", "A1:A2", "");
                                Assert.Equal(2, host.Sheet.UsedRange.Count);
                // A picked block is filled by position, so the first ID goes to C1 and the second
                // to D1.
                host.Click("Button_cardid_2", "A1:A2", "C1:D1");
                Assert.Equal(19900307.0, host["C1"]);
                Assert.Equal(19851122.0, host["D1"]);
            }
        }

        [Fact]
        public void Id_entry_is_refused_without_a_professional_licence()
        {
            Toasts.Clear();
            using (var host = new Host("x\n"))
            {
                host.Click("Button_cardid_1", "A1");
                Assert.Equal("[警告] 此功能需要专业版", Toasts.Next());
                // The refused job leaves the cell's General format and default 8.43 width
                // unchanged.
                Assert.Equal("General", host.Excel.ResolveRange("A1").NumberFormat);
                Assert.Equal(8.43, host.Excel.ResolveRange("A1").ColumnWidth);
            }
        }

        [Fact]
        public void No_permission_is_held_or_can_be_granted()
        {
            // Even with the decrypted map saying 1 for this button, access stays 0 and the guarded
            // action never runs.
            Auth.GetAuthsDeEncryed()["Button_cardid_1"] = "1";
            Assert.Equal(0, Auth.getAccess("Button_cardid_1", false));
            bool ran = false;
            Auth.ExecuteWithPermissionCheck("Button_cardid_1", false, () => ran = true, "denied");
            Assert.False(ran);
        }

        [Fact]
        public void Ini_settings_round_trip_through_the_profile_functions()
        {
            // A fresh key for each run means no value is left from an earlier run.
            string key = "Key" + Guid.NewGuid().ToString("N");
            Assert.Equal("默认", Ini.Gets("Tests", key, "默认"));
            Assert.True(Ini.Sets("Tests", key, "值 1", string.Empty, false));
            // The second write replaces the first, and the value is visible only under its own
            // section.
            Assert.True(Ini.Sets("Tests", key, "值 2", string.Empty, false));
            Assert.Equal("值 2", Ini.Gets("Tests", key, "默认"));
            Assert.Equal("默认", Ini.Gets("Other", key, "默认"));
        }

        [Fact]
        public void The_ribbon_holds_the_host_tab_only()
        {
            using (var host = new Host("x\n"))
            {
                Assert.Contains("Button_wen_shu", host.Ribbon.ToString());
                // The Excel ribbon lacks the Word tab, though the add-in still gives it to a Word
                // host.
                Assert.DoesNotContain("Tab_Word", host.Ribbon.ToString());
                Assert.Contains("Tab_Word", host.AddIn.GetCustomUI("Microsoft.Word.Document"));
            }
        }
    }
}
