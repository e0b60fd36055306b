/*
 * Splits the active sheet's data rows into one new worksheet per distinct value in a column the
 * user names. Three prompts ask for the key column, the header row count and the footer row count,
 * and cancelling any of them ends the method early. Each data row between the headers and footers
 * is copied below the last filled row of its key's sheet. The first row seen with a key creates
 * that sheet at the end of the workbook and pastes the header range into it. After the loop, the
 * footer range is pasted under the data on every created sheet.
 */
using Library.Common;
using Library.WPF;
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Library
{
    public partial class ExcelAction : CommonAction
    {
        private async Task SplitRowsToSheets()
        {
            // Turned off for speed while rows are copied; the finally block turns it back on after
            // a cancel, an error or success.
            Globals.XlsApp.ScreenUpdating = false;
            try
            {
                // Held here so later reads still use the source sheet, since adding a sheet makes
                // the new one active.
                dynamic activeSheet = Globals.XlsApp.ActiveSheet;
                object keyColumnInput = Input.ShowInput(StringLookup.cdw(-2064179281), StringLookup.cdw(-2064179326), string.Empty);
                if (Globals.IsInputCancel(keyColumnInput))
                {
                    return;
                }
                string keyColumn = keyColumnInput.ToString();
                object headerRowsInput = Input.ShowInput(StringLookup.cdw(-2064129929), StringLookup.cdw(-2064179326), StringLookup.cdw(-2064161059));
                if (Globals.IsInputCancel(headerRowsInput))
                {
                    return;
                }
                // Data starts below the header rows, at row headerRows + 1.
                int headerRows = BKMath.Str2Int(headerRowsInput.ToString());
                // Built once from headerRows and pasted into every new sheet as its header.
                Range range = activeSheet.Range[StringLookup.cdw(-2064129956) + headerRows];
                object footerRowsInput = Input.ShowInput(StringLookup.cdw(-2064129963), StringLookup.cdw(-2064179326), StringLookup.cdw(-2064161051));
                if (Globals.IsInputCancel(footerRowsInput))
                {
                    return;
                }
                // Footer rows are counted back from the last used cell's row.
                int footerRows = BKMath.Str2Int(footerRowsInput.ToString());
                int end = activeSheet.Cells.SpecialCells(XlCellType.xlCellTypeLastCell).Row;
                // Spans the footer rows: with end = 11 and footerRows = 2 this is rows 10 to 11.
                Range range2 = activeSheet.Range[string.Format(StringLookup.cdw(-2064130003), end - footerRows + 1, end)];
                Loading.Show(StringLookup.cdw(-2064130013));
                // Keys in first-seen order; this list decides when a sheet is created and drives
                // the footer pass.
                List<string> shtList = new List<string>();
                // A blank key cell is one more distinct key, named 空行 as the merge names it, since
                // a sheet cannot be named with nothing.
                for (int j = headerRows + 1; j <= end - footerRows; j++)
                {
                    string key = activeSheet.Range[keyColumn + j].Value?.ToString();
                    if (string.IsNullOrEmpty(key)) key = "空行";
                    if (!shtList.Contains(key))
                    {
                        shtList.Add(key);
                        dynamic newSheet = Globals.XlsApp.Sheets.Add(After: Globals.XlsApp.ActiveWorkbook.Sheets[Globals.XlsApp.ActiveWorkbook.Sheets.Count]);
                        // An invalid or duplicate sheet name throws here; the catch logs it, and
                        // the sheets made so far remain.
                        newSheet.Name = key;
                        range.Copy();
                        newSheet.Range[StringLookup.cdw(-2064129820)].PasteSpecial(XlPasteType.xlPasteAll);
                    }
                    activeSheet.Range[string.Format(StringLookup.cdw(-2064129856), keyColumn, j)].EntireRow.Copy();
                    // Looked up by name on every row because the key's sheet may have been created
                    // on an earlier row.
                    Worksheet targetSheet = Library.Excel.ExcelFunction.GetWorksheetByName(key);
                    // Next free row is one below the last filled cell in the looked-up column: if
                    // that cell is row 3, the paste goes to row 4.
                    int pasteRow = targetSheet.Range[StringLookup.cdw(-2064129865)].End[XlDirection.xlUp].Row + 1;
                    targetSheet.Range[StringLookup.cdw(-2064172917) + pasteRow].PasteSpecial(XlPasteType.xlPasteAll, XlPasteSpecialOperation.xlPasteSpecialOperationNone);
                    // Data rows fill 0 to 90 percent of the progress; footers fill the rest. With
                    // headerRows = 1, footerRows = 2 and end = 11, row 6 shows 5 / 8 * 90 = 56.
                    Library.Common.Loading.Show(string.Format(StringLookup.cdw(-2064129884), (int)((double)(j - headerRows) / (double)(end - headerRows - footerRows) * 90.0)));
                }
                // Skipped when footerRows is 0, where range2 would run from end + 1 back to end.
                if (footerRows > 0)
                {
                    int process = 0;
                    // Copied once, and every sheet in the loop pastes from this same copy.
                    range2.Copy();
                    foreach (string item in shtList)
                    {
                        Worksheet itemSheet = Library.Excel.ExcelFunction.GetWorksheetByName(item);
                        // Uses the same free-row rule, so the footers sit directly under each
                        // sheet's last data row.
                        int footerRow = itemSheet.Range[StringLookup.cdw(-2064129865)].End[XlDirection.xlUp].Row + 1;
                        itemSheet.Range[StringLookup.cdw(-2064172917) + footerRow].PasteSpecial(XlPasteType.xlPasteAll, XlPasteSpecialOperation.xlPasteSpecialOperationNone);
                        process++;
                        // With 4 sheets, the second one shows 2 / 4 * 10 + 90 = 95.
                        Loading.Show(string.Format(StringLookup.cdw(-2064129884), (int)((double)process / (double)shtList.Count * 10.0 + 90.0)));
                    }
                }
                Library.Common.CToast.Success(StringLookup.cdw(-2064129901));
            }
            catch (Exception ex)
            {
                Library.Common.Log.Err(ex, true);
            }
            finally
            {
                Library.Common.Loading.Hide();
                Globals.XlsApp.ScreenUpdating = true;
            }
        }
    }
}
