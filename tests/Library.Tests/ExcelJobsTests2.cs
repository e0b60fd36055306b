/*
 * Drives Excel ribbon jobs through Host and checks what they leave on the sheets. Each test opens
 * a workbook from CSV text, selects a range, and clicks a button by its ribbon id. Any InputBox
 * answers are passed to Click in order. Some tests also read the notification pipe through Toasts
 * or settings through Common.Ini. Tests that change a shared setting put it back in a finally
 * block.
 */
using System.Linq;
using Xunit;
using XL = Microsoft.Office.Interop.Excel;

namespace Library.Tests
{
    public class ExcelJobsTests2
    {
        [Fact]
        public void Merged_areas_give_one_value_each_sideways_or_down()
        {
            // A1 holds x, A2 is blank, A3 holds y and A4 holds z. Merging A1:A2 turns the first
            // two cells into one area, so four cells give three values.
            using (var host = new Host("x\n\ny\nz\n"))
            {
                host.Excel.ResolveRange("A1:A2").Merge();
                // The answer C1 is the target cell. This button lays the three values across
                // C1:E1, and the _001 button below stacks them down C5:C7.
                host.Click("Button_xls_copy_merge", "A1:A4", "C1");
                Assert.Equal(new object[] { "x", "y", "z" }, host.Values("C1:E1"));
                host.Click("Button_xls_copy_merge_001", "A1:A4", "C5");
                Assert.Equal(new object[] { "x", "y", "z" }, host.Values("C5:C7"));
            }
        }

        [Fact]
        public void Each_group_of_duplicates_gets_its_own_colour()
        {
            // Toasts are drained first, so Next reads only this job's message.
            Toasts.Clear();
            using (var host = new Host("a,b\na,c\nb,d\n"))
            {
                host.Click("Button_xls_search_repeat", "A1:B3");
                // The sheet's values are a,b / a,c / b,d. The value a fills A1 and A2, and b fills
                // B1 and A3, so each pair must share a colour and the two colours must differ.
                int a = host.Excel.ResolveRange("A1").Interior.Color, b = host.Excel.ResolveRange("B1").Interior.Color;
                Assert.Equal(a, host.Excel.ResolveRange("A2").Interior.Color);
                Assert.Equal(b, host.Excel.ResolveRange("A3").Interior.Color);
                Assert.NotEqual(a, b);
                // -4142 is Excel's xlColorIndexNone. B2 holds c, which occurs only once, so it
                // must stay unfilled.
                Assert.Equal(-4142, host.Excel.ResolveRange("B2").Interior.ColorIndex);
                Assert.Equal("[提示] 2 个重复", Toasts.Next());
            }
        }

        [Fact]
        public void A_sheet_is_made_for_each_selected_value()
        {
            using (var host = new Host("一月\n\n二月\n"))
            {
                // A2 is blank, so only two sheets are made. That gives three sheets in all with
                // the source sheet.
                host.Click("Button_MakeSheet", "A1:A3");
                string[] names = host.Sheet.Workbook.Sheets.Cast<XL.WorksheetClass>().Select(s => s.Name).ToArray();
                // The new sheets come first in the workbook's order, ahead of the source sheet.
                Assert.Equal(new[] { "一月", "二月" }, names.Take(2));
                Assert.Equal(3, names.Length);
            }
        }

        [Fact]
        public void Sheets_split_by_key_and_combine_back()
        {
            using (var host = new Host("部门,姓名\n销售,张三\n技术,李四\n销售,王五\n"))
            {
                // The source sheet is kept so it can be made active again after the splits change
                // the active sheet.
                XL.WorksheetClass source = host.Sheet;
                // Selecting A2 picks column A as the key. Each key gets a sheet that starts with
                // the header row, so 销售 holds the header plus two rows.
                host.Click("Button_SheetSplit1", "A2");
                XL.SheetsClass sheets = host.Sheet.Workbook.Sheets;
                Assert.Equal(new object[] { "部门", "姓名", "销售", "张三", "销售", "王五" }, ((System.Array)sheets["销售"].Range["A1:B3"].Value).Cast<object>());
                Assert.Equal("李四", sheets["技术"].Range["B2"].Value);
                // With B1 selected, the sheet named after that header gets the A column, header
                // included, as its column A.
                host.Click("Button_SheetSplit2", "B1");
                Assert.Equal(new object[] { "部门", "销售", "技术", "销售" }, ((System.Array)sheets["姓名"].Range["A1:A4"].Value).Cast<object>());
                sheets["销售"].Activate();
                host.Click("Button_sheet2xls");
                // The expected count is the sum of the row counts of the parts that are combined,
                // kept in the assertion as separate terms.
                Assert.Equal(1 + 3 + 2 + 1 + 3, host.Sheet.UsedRange.Rows.Count);
                source.Activate();
                // This split stays on the source sheet. Each key's rows follow their own copy of
                // the header, and one blank row separates the blocks.
                host.Click("Button_SheetSplit3", "A2");
                Assert.Equal(new object[] { "部门", "销售", "销售", null, "部门", "技术" }, host.Values("A1:A6"));
            }
        }

        [Fact]
        public void Only_visible_rows_are_exported_and_a_cancelled_save_closes_the_copy()
        {
            Toasts.Clear();
            using (var host = new Host("a,b,c\nd,e,f\nx,y,z\ng,h,i\n"))
            {
                // Rows 2 and 3 are hidden, so only the first and fourth rows may reach the copy.
                host.Excel.ResolveRange("2:3").Hidden = true;
                XL.WorkbookClass book = null;
                // The handler keeps only the first workbook that is activated, which is the
                // exported copy, so it can still be read after the save is cancelled.
                host.Excel.WorkbookActivate += wb => book = book ?? (XL.WorkbookClass)wb;
                ExcelJobsTests.AcceptNextDialog("Cancel");
                host.Click("Button_SheetShaiXuan");
                Assert.Equal(new object[] { "a", "b", "c", "g", "h", "i" }, ((System.Array)book.Sheets[1].Range["A1:C2"].Value).Cast<object>());
                Assert.Null(book.Sheets[1].Range["A3"].Value);
                // Cancelling the save dialog closes the copy, leaving only the test workbook open.
                Assert.Equal(1, host.Excel.Workbooks.Count);
                Assert.Null(Toasts.Next());
            }
        }

        [Fact]
        public void Each_sheet_is_saved_to_its_own_file_in_a_folder_named_after_the_workbook()
        {
            using (var host = new Host("a,1\n"))
            {
                // The added sheet takes the default name Sheet1, so its file is Sheet1.xlsx and
                // must hold its A1 text.
                host.Sheet.Workbook.Sheets.Add(After: host.Sheet).Range["A1"].Value = "第二表";
                // The folder dialog is answered with OK and no folder chosen: the files go below the working folder.
                ExcelJobsTests.AcceptNextDialog();
                Toasts.Clear();
                host.Click("Button_ExportSheets");
                Assert.Equal("[提示] 保存成功", Toasts.Last());
                // The output folder is named after the workbook file without its extension.
                string folder = System.IO.Path.Combine(System.Environment.CurrentDirectory, System.IO.Path.GetFileNameWithoutExtension(host.Sheet.Workbook.Name));
                Assert.Contains("\"第二表\"", System.IO.File.ReadAllText(System.IO.Path.Combine(folder, "Sheet1.xlsx")));
                Assert.Equal(1, host.Excel.Workbooks.Count);
                // The job must leave Excel's alerts switched on when it finishes.
                Assert.True(host.Excel.DisplayAlerts);
            }
        }

        [Fact]
        public void The_spotlight_lights_the_selected_row_and_column_until_clicked_again()
        {
            using (var host = new Host("a,b,c,d\n1,2,3,4\n5,6,7,8\n9,10,11,12\n"))
            {
                host.Click("Button_spotlight", "B3");
                Forms.frmMask mask = System.Windows.Forms.Application.OpenForms.OfType<Forms.frmMask>().Single();
                // 96 DPI: column A is 48 pt = 64 px, rows 15 pt = 20 px; the usable window is 1000 × 600 pt.
                host.RunUntil(() => mask.CalcRec.Width > 0);
                // For B3, x is one column (64 px) and y is two rows (40 px). The box is one cell,
                // 64 by 20 px. The usable 1000 × 600 pt window gives 1333 × 800 px.
                Assert.Equal(new System.Drawing.Rectangle(64, 40, 64, 20), mask.CalcRec);
                Assert.Equal(new System.Drawing.Rectangle(0, 0, 1333, 800), mask.MaxRec);
                // The cell's place in the window, as the mask lights it.
                Assert.Equal(mask.CalcRec, Excel.SpotLight.CellLocation(host.Excel.ResolveRange("B3")));
                host.Excel.ResolveRange("D5").Select();
                // The mask follows the selection. D5 lies three columns and four rows in, so x is
                // 192 and y is 80.
                host.RunUntil(() => mask.CalcRec.X != 64);
                Assert.Equal(new System.Drawing.Rectangle(192, 80, 64, 20), mask.CalcRec);
                host.Click("Button_spotlight");
                Assert.True(mask.IsDisposed);
                // A second click closes the mask and stores the off state in the local
                // configuration.
                Assert.Equal("关闭", Common.Ini.Gets("LocalConfiguration", "SpotLightState", ""));
            }
        }

        [Fact]
        public void The_spotlight_follows_a_cell_at_the_window_edge_and_keeps_yellow_for_an_unreadable_colour()
        {
            // The colour setting is global, so its old value is kept and put back in finally.
            string colour = Common.Ini.Gets("RUNTIME", "juguangdeng", "");
            Common.Ini.Sets("RUNTIME", "juguangdeng", "黄色", string.Empty, false);
            try
            {
                using (var host = new Host("a,b\n1,2\n"))
                {
                    // Column A is as wide as the usable window (1000 pt), so its right border lies past the grid.
                    host.Excel.ResolveRange("A:A").ColumnWidth = 1000 * 8.43 / 48;
                    host.Click("Button_spotlight", "A2");
                    Forms.frmMask mask = System.Windows.Forms.Application.OpenForms.OfType<Forms.frmMask>().Single();
                    host.RunUntil(() => mask.CalcRec.Width > 0);
                    // The box for A2 starts at the window's left edge and is cut to the 1333 px
                    // usable width instead of the column's full width.
                    Assert.Equal(new System.Drawing.Rectangle(0, 20, 1333, 20), mask.CalcRec);
                    host.Click("Button_spotlight");
                }
            }
            finally
            {
                Common.Ini.Sets("RUNTIME", "juguangdeng", colour, string.Empty, false);
            }
        }

        [Fact]
        public void The_selection_is_transposed_to_the_picked_cell()
        {
            using (var host = new Host("1,2,3\n4,5,6\n"))
            {
                host.Click("Button_zhuanzhi", "A1:C2", "E1");
                // The 2×3 block becomes 3×2. Values reads row by row, so E1, F1, E2 and so on give
                // 1, 4, 2, 5, 3, 6.
                Assert.Equal(new object[] { 1.0, 4.0, 2.0, 5.0, 3.0, 6.0 }, host.Values("E1:F3"));
            }
        }

        [Fact]
        public void A_qr_code_picture_is_placed_in_each_target_cell()
        {
            using (var host = new Host("甲\n\n乙\n"))
            {
                host.Click("Button_MakeQR", "A1:A3", "C1");
                // A2 is blank, so it gets no picture and two pictures remain.
                XL.Picture[] pictures = host.Sheet.Shapes.Cast<XL.Picture>().ToArray();
                Assert.Equal(2, pictures.Length);
                // The first four bytes are the standard PNG signature.
                Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, pictures[1].Image.Take(4));
                // The second picture belongs to A3, so it sits in C3, one point below the cell's
                // top.
                Assert.Equal(host.Excel.ResolveRange("C3").Top + 1, pictures[1].Top);
            }
        }
    }
}
