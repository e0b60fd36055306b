/*
 * Merges rows of the active sheet that share a value in a chosen key column onto a new sheet added
 * after the workbook's last sheet. MergeRows prompts for the key column, a comma-separated list of
 * columns to combine, the header row and the number of footer rows, and stops quietly if any
 * prompt is cancelled. It copies the header range across, then walks the data rows between header
 * and footer. The first row for each key is copied whole, and each later row with that key is
 * folded into it column by column. A dictionary shared across the loop maps each key to its row on
 * the new sheet.
 */
using Library.Common;
using Library.Excel;
using Library.WPF;
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Library
{
    public partial class ExcelAction : CommonAction
    {
            /// <summary>
            /// All settings are read from the prompts before the workbook is touched, so cancelling
            /// any prompt returns before a sheet is added.
            /// </summary>
            private async Task MergeRows()
            {
                double number = default(double);
                dynamic cellValue, targetSheet, sourceSheet;
                string key;
                int index;
                string keyColumn;
                Dictionary<string, int> rowsByKey;
                int row, position;
                string column, columnsInput, headerInput;
                int headerRow;
                string footerInput;
                int footerRows, lastRow;
                string[] columns;
                dynamic existing, incoming, merged;
                try
                {
                    sourceSheet = Globals.XlsApp.ActiveSheet;
                    keyColumn = Input.ShowInput(StringLookup.cdw(-2064129765), StringLookup.cdw(-2064179326), string.Empty);
                    if (Globals.IsInputCancel(keyColumn))
                    {
                        return;
                    }
                    columnsInput = Input.ShowInput(StringLookup.cdw(-2064129582), StringLookup.cdw(-2064179326), string.Empty);
                    if (Globals.IsInputCancel(columnsInput))
                    {
                        return;
                    }
                    // Entries are trimmed, so a space typed after a comma is not part of the column
                    // letter used in each address.
                    string[] sumColumns = Array.ConvertAll(columnsInput.Split(new char[] { ',' }), c => c.Trim());
                    headerInput = Input.ShowInput(StringLookup.cdw(-2064129929), StringLookup.cdw(-2064179326), StringLookup.cdw(-2064161059));
                    if (Globals.IsInputCancel(headerInput))
                    {
                        return;
                    }
                    headerRow = Library.Common.BKMath.Str2Int(headerInput);
                    Range headerRange = sourceSheet.Range[StringLookup.cdw(-2064129956) + headerRow.ToString()];
                    footerInput = Input.ShowInput(StringLookup.cdw(-2064129963), StringLookup.cdw(-2064179326), StringLookup.cdw(-2064161051));
                    if (Globals.IsInputCancel(footerInput))
                    {
                        return;
                    }
                    footerRows = Library.Common.BKMath.Str2Int(footerInput);
                    // The loop stops footerRows rows above Excel's last used row; for example
                    // lastRow 50 with footerRows 2 processes rows headerRow+1 through 48.
                    lastRow = sourceSheet.Cells.SpecialCells(Microsoft.Office.Interop.Excel.XlCellType.xlCellTypeLastCell).Row;
                    Loading.Show(StringLookup.cdw(-2064129659));
                    // Maps each key to the row on the new sheet that holds its merged values; it
                    // starts empty, so the first row seen for every key takes the copy branch.
                    rowsByKey = new Dictionary<string, int>();
                    targetSheet = Globals.XlsApp.ActiveWorkbook.Sheets.Add(After: Globals.XlsApp.ActiveWorkbook.Sheets[Globals.XlsApp.ActiveWorkbook.Sheets.Count]);
                    targetSheet.Name = sourceSheet.Name + StringLookup.cdw(-2064129427);
                    headerRange.Copy(Type.Missing);
                    targetSheet.Range[StringLookup.cdw(-2064129820)].PasteSpecial(Microsoft.Office.Interop.Excel.XlPasteType.xlPasteAll);
                    row = headerRow + 1;
                    for (; row <= lastRow - footerRows; row = row + 1)
                    {
                        cellValue = sourceSheet.Range[keyColumn + row.ToString()].Value;
                        // An empty key cell gives the empty key, so blank rows merge together.
                        key = cellValue?.ToString() ?? string.Empty;
                        if (!rowsByKey.ContainsKey(key))
                        {
                            Trace.WriteLine(key);
                            sourceSheet.Range[StringLookup.cdw(-2064172445) + keyColumn + StringLookup.cdw(-2064172445) + row.ToString()].EntireRow.Copy();
                            // The row after the one GetMaxRow returns for the key column receives
                            // the copy, and that same row is stored for the key; a return of 5
                            // pastes at row 6 and records 6.
                            position = ExcelFunction.GetMaxRow(targetSheet, keyColumn);
                            Trace.WriteLine(position);
                            targetSheet.Range[StringLookup.cdw(-2064172917) + (position + 1).ToString()].PasteSpecial(Microsoft.Office.Interop.Excel.XlPasteType.xlPasteAll);
                            rowsByKey.Add(key, position + 1);
                        }
                        else
                        {
                            // Only the listed columns are combined; other cells keep the values
                            // from the first row copied for the key.
                            columns = sumColumns;
                            index = 0;
                            for (; index < columns.Length; index = index + 1)
                            {
                                column = columns[index];
                                existing = targetSheet.Range[column + rowsByKey[key].ToString()].Value;
                                incoming = sourceSheet.Range[column + row.ToString()].Value;
                                // A numeric incoming value is added to the existing one, with a
                                // null existing cell counting as 0: existing 3 and incoming "4.5"
                                // give 7.5. Otherwise the two texts are joined, so "a" then "b"
                                // give "ab".
                                if (double.TryParse(incoming?.ToString(), out number))
                                {
                                    merged = Convert.ToDouble(existing) + number;
                                }
                                else
                                {
                                    merged = existing?.ToString() + incoming?.ToString();
                                }
                                targetSheet.Range[column + rowsByKey[key].ToString()].Value = merged;
                            }
                        }
                        // Progress is the share of data rows done; with headerRow 1, lastRow 11,
                        // footerRows 0 and row 6 it shows (5 / 10) * 100 = 50.
                        Loading.Show(string.Format(StringLookup.cdw(-2064129483), (int)((double)(row - headerRow) / (double)(lastRow - footerRows - headerRow) * 100.0)));
                    }
                    // Reached only when every row was processed without an exception.
                    CToast.Success(StringLookup.cdw(-2064129508));
                }
                catch (Exception ex)
                {
                    // Errors are logged rather than rethrown, so the task completes, and any partly
                    // built sheet stays in the workbook.
                    Library.Common.Log.Err(ex, true);
                }
                finally
                {
                    // Hides the progress display whether the merge finished or threw.
                    Loading.Hide();
                }
            }
    }
}
