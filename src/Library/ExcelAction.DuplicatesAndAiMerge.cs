/*
 * Adds two ribbon button handlers that work on the active Excel sheet. The first asks for a column
 * letter and scans that column from row 2 down. It keeps the first row for each distinct text
 * value and deletes every later row that repeats one, treating the row-1 header as already seen.
 * The second joins GetHashRows(7, 20) into a prompt for an AI text service, reads a JSON string
 * array from the reply, and shows the items comma-joined in a result window. Both call StartAction
 * first and route any exception to Err.
 */
using Library.Common;
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections;
using System.Collections.Generic;

//数据录入
namespace Library
{
    public partial class ExcelAction : CommonAction
    {
        //数据去重复
        public static void Button_shanchu_chongfu(Microsoft.Office.Core.IRibbonControl Control)
        {
            try
            {
                StartAction();
                string column = Library.WPF.Input.ShowInput("指定重复列，默认为A列", string.Empty, "A");
                // Cancelling the prompt returns before the sheet is read or changed.
                if (Globals.IsInputCancel(column)) return;
                dynamic sheet = Globals.XlsApp.ActiveSheet;
                // The last row is found from the checked column.
                int lastRow = sheet.Range[column + "1048576"].End[XlDirection.xlUp].Row;
                List<string> quchuchongfu = new List<string>();
                List<int> duplicateRows = new List<int>();
                object header = ((Range)sheet.Range[column + "1"]).Value;
                // Seeding the list with the header means a data row equal to the header is deleted
                // too; with header "SKU" and A5 = "SKU", row 5 goes.
                if (header != null) quchuchongfu.Add(header.ToString());
                IEnumerator enumerator;
                // Rows start at 2, also when only row 1 is filled.
                for (enumerator = ((IEnumerable)sheet.Range[column + "2:" + column + Math.Max(lastRow, 2).ToString()]).GetEnumerator(); enumerator.MoveNext();)
                {
                    global::Microsoft.Office.Interop.Excel.Range cell = (Range)enumerator.Current;
                    string value = cell.get_Value(global::System.Reflection.Missing.Value)?.ToString();
                    // A blank cell is no value to repeat, so rows with a blank cell are kept.
                    if (string.IsNullOrEmpty(value)) continue;
                    // Matching is exact on the cell's string form. With rows 2 to 5 holding "a",
                    // "b", "a", "a", rows 4 and 5 are recorded and row 2 stays.
                    if (!quchuchongfu.Contains(value)) quchuchongfu.Add(value);
                    else duplicateRows.Add(cell.Row);
                }
                // Deletes bottom-up so earlier deletions do not shift the row numbers still
                // waiting in duplicateRows; deleting top-down would remove the wrong rows.
                for (int j = duplicateRows.Count - 1; j >= 0; j--) sheet.Range[column + duplicateRows[j]].EntireRow.Delete();
                quchuchongfu = null;
                duplicateRows = null;
                Library.Common.CToast.Success("去除重复SKU任务执行成功");
            }
            catch (Exception ex)
            {
                Err(ex, true);
            }
        }

        //数据拆分
        public static async void Button_datamerge1(Microsoft.Office.Core.IRibbonControl Control)
        {
            try
            {
                StartAction();
                // The method is async void, so the ribbon does not wait, and a failure in the
                // request is caught by this try and sent to Err.
                string json = await Helper.Tools.JuheAiAsync(
                   $@"[请我处理这段文本]
                   ""{string.Join("，", GetHashRows(7, 20))}""
                   [请你仅输出json格式]
                    示例 [0803_1,0803_2]
                    "
                );
                // If the reply cannot be read as a list of strings, the exception goes to Err and
                // no window opens.
                List<string> list = Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(Library.Helper.Tools.GetJsonArray(json));

                Library.WPF.ExcelResult excelResult = new WPF.ExcelResult();
                excelResult.textbox1.Text = string.Join(",", list);
                excelResult.ShowDialog();
            }
            catch (Exception ex)
            {
                Err(ex, true);
            }
        }

    }
}
