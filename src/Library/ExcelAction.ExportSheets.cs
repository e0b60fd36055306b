/*
 * Splits every worksheet of the active workbook into its own .xlsx file, saved in a subfolder of a
 * folder the user picks, then opens that subfolder in Explorer. Each sheet is copied into a new
 * workbook, which is saved and closed before the next sheet. The progress indicator and Excel's
 * alert setting span the whole loop and are reset in finally; exceptions are logged, not rethrown.
 */
using Library.Common;
using Microsoft.Office.Interop.Excel;
using System;
using System.Windows.Forms;

namespace Library
{
    public partial class ExcelAction : CommonAction
    {
        /// <summary>
        /// 工作表各个分拆成新工作簿并保存到用户指定的目录
        /// </summary>
        public async void ExportSheets()
        {
            Workbook activeWorkbook = Globals.XlsApp.ActiveWorkbook;

            Sheets sheets = activeWorkbook.Sheets;

            using (var fd = new FolderBrowserDialog
            {
                Description = "请选择要保存文件的目录",
                ShowNewFolderButton = true
            })
            {
                try
                {
                    if (fd.ShowDialog() == DialogResult.OK)
                    {
                        var folder = fd.SelectedPath;

                        // The folder is named after the workbook without its extension, so
                        // "Report.xlsx" gives a subfolder "Report".
                        var bookfolder = System.IO.Path.GetFileNameWithoutExtension(activeWorkbook.Name);

                        var path = System.IO.Path.Combine(folder, bookfolder);

                        if (!System.IO.Directory.Exists(path))
                            System.IO.Directory.CreateDirectory(path);

                        Loading.Show("正在处理...");

                        // Alerts stay off during the loop so deleting the placeholder and
                        // overwriting files raise no prompts; they come back on in finally.
                        Globals.XlsApp.DisplayAlerts = false;

                        var i = 1;

                        foreach (Worksheet item in sheets)
                        {
                            // The counter starts at 1, so the third of five sheets shows 3/5.
                            Loading.Show($"保存中{i}/{sheets.Count}");

                            var visible = item.Visible;

                            // Hidden and very hidden sheets are shown for the copy; the saved
                            // state in visible is put back after the new workbook closes.
                            if (visible == XlSheetVisibility.xlSheetHidden || visible == XlSheetVisibility.xlSheetVeryHidden)
                                item.Visible = XlSheetVisibility.xlSheetVisible;

                            var newWb = Globals.XlsApp.Workbooks.Add();

                            Microsoft.Office.Interop.Excel.Worksheet newSheet = newWb.Sheets[1];

                            newSheet.Name = "Sheet1";

                            // The copy is inserted before this blank sheet, which is then deleted,
                            // so the saved workbook holds only the copied sheet.
                            item.Copy(newSheet);

                            newSheet.Delete();

                            // A sheet named Jan becomes Jan.xlsx, and an existing file of that
                            // name is overwritten without a prompt because alerts are off.
                            var filepath = System.IO.Path.Combine(path, item.Name + ".xlsx");

                            newWb.SaveAs(filepath, XlFileFormat.xlOpenXMLWorkbook);

                            newWb.Close(false);

                            item.Visible = visible;

                            i++;
                        }

                        Globals.XlsApp.DisplayAlerts = true;

                        Common.CToast.Success("保存成功");

                        System.Diagnostics.Process.Start("explorer.exe", path);
                    }
                }
                catch (Exception ex)
                {
                    Log.Err(ex, true);
                }
                finally
                {
                    // This also runs when the user cancels the dialog or a sheet fails, so Excel's
                    // prompts return and the progress indicator closes.
                    Globals.XlsApp.DisplayAlerts = true;
                    Loading.Hide();
                }
            }
        }
    }
}
