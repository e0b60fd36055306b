/*
 * Handles two Excel menu actions: switching the spotlight on or off, and reading VAT invoice
 * images or PDFs with OCR into the active sheet. Toggling the menu item's check state creates or
 * drops the shared CurrentSpotLight, updates SpotLight.State and saves the choice to the
 * LocalConfiguration section of the ini file. The invoice handler finds the first free row, can
 * write a header row, then writes one row per selected file, placing each OCR field under the
 * header whose text matches its key.
 */
using Library.Excel;
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Library
{
    public partial class ExcelAction : CommonAction
    {
        /// <summary>当前的聚光灯（未开启时为 null）</summary>
        internal static SpotLight CurrentSpotLight { get; set; }

        /// <summary>“开启划词”菜单项：每次点击在开和关之间切换</summary>
        private readonly ToolStripMenuItem 开启划词ToolStripMenuItem = new ToolStripMenuItem { Checked = !SpotLight.State };

        private void 开启划词ToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            // Checked on reuses any existing spotlight instead of creating a second one; checked
            // off stops it and clears the static reference so the next check creates a fresh
            // instance.
            if (this.开启划词ToolStripMenuItem.Checked)
            {
                if (Library.ExcelAction.CurrentSpotLight == null)
                {
                    Library.ExcelAction.CurrentSpotLight = new SpotLight();
                }
                Library.ExcelAction.CurrentSpotLight.StartSpotLight(true);
                SpotLight.State = true;
                Library.Common.Ini.Sets("LocalConfiguration", "SpotLightState", "开启", string.Empty, true);
                return;
            }
            Library.ExcelAction.CurrentSpotLight.StartSpotLight(false);
            Library.ExcelAction.CurrentSpotLight = null;
            SpotLight.State = false;
            Library.Common.Ini.Sets("LocalConfiguration", "SpotLightState", "关闭", string.Empty, true);
        }

        private async void 增值发票图片识别ToolStripMenuItem_Click1(object sender, EventArgs e)
        {
            try
            {
                OpenFileDialog of = new OpenFileDialog();
                of.Title = "请选择图片文件";
                of.Filter = "图片文件(*.jp?g;*.pdf)|*.jp?g;*.pdf";
                of.Multiselect = true;
                if (of.ShowDialog() == DialogResult.OK)
                {
                    Microsoft.Office.Interop.Excel.Worksheet sheet = (Microsoft.Office.Interop.Excel.Worksheet)Globals.XlsApp.ActiveSheet;
                    bool add = true;
                    string message = "是否需要添加表头（如是同一发票多次识别此处选择否）";
                    string title = "提示";
                    MessageBoxButtons buttons = MessageBoxButtons.YesNo;
                    MessageBoxIcon icon = MessageBoxIcon.Question;
                    if (MessageBox.Show(message, title, buttons, icon) == DialogResult.No)
                    {
                        add = false;
                    }
                    // The 23 headers fix the column layout: a header's array index plus one is its
                    // column number. 纳税人识别号 appears twice (indices 13 and 15), so Array.IndexOf
                    // always maps that key to column 14.
                    string[] headers = new string[] { 
                        "发票代码", "发票号码", "开票日期", "校验码", "总计", "合计税额", "价税合计（小写）", "销售方名称", "机器编码", "开票人", 
                        "复核人", "收款人", "购买方名称", "纳税人识别号", "供货方名称", "纳税人识别号", "文件名", "货物或应税劳务、服务名称", "规格型号", "单位", 
                        "数量", "单价", "金额"
                     };
                    Library.Common.Loading.Show("处理中");
                    // Despite its name, column holds a row number: the last used row in column A,
                    // found by jumping up from the sheet's bottom row.
                    int column = Globals.XlsApp.ActiveSheet.Cells[Globals.XlsApp.ActiveSheet.Rows.Count, "A"].End[XlDirection.xlUp].Row;
                    // End(xlUp) also stops at row 1 on an empty sheet, so A1 is checked; if empty,
                    // 0 makes the first written row 1.
                    if (column == 1)
                    {
                        if (string.IsNullOrEmpty(Globals.XlsApp.ActiveSheet.Range["A1"].Value?.ToString()))
                        {
                            column = 0;
                        }
                    }

                    // With headers, the header row goes right after the last used row and data
                    // starts one row later. Example: last row 5 puts headers in row 6 and data
                    // from row 7; an empty sheet puts headers in row 1 and data from row 2.
                    if (add)
                    {
                        int headerColumn = 1;
                        column++;
                        int headerCount = headers.Length;
                        for (int headerIndex = 0; headerIndex < headerCount; headerIndex++)
                        {
                            string header = headers[headerIndex];
                            sheet.get_Range("" + ExcelFunction.Num2Char(headerColumn) + column, Type.Missing).set_Value(Type.Missing, header);
                            headerColumn++;
                        }
                    }
                    column++;
                    int fileNumber = 1;
                    string[] files = of.FileNames;
                    for (int j = 0; j < files.Length; j++)
                    {
                        string file = files[j];
                        Library.Common.Loading.Show($"图片{fileNumber}/{of.FileNames.Length}进行识别...");
                        // ToUpper makes the extension test case-insensitive, so .pdf and .PDF both
                        // count as PDF.
                        bool isPDF = Path.GetExtension(file).ToUpper() == ".PDF";
                        Dictionary<string, string> dictionary = Common.OCR.VatInvoice(file, isPDF);
                        // The file name goes in the 文件名 column.
                        sheet.get_Range(ExcelFunction.Num2Char(Array.IndexOf(headers, "文件名") + 1) + column, Type.Missing).set_Value(Type.Missing, Path.GetFileName(file));
                        
                        foreach (KeyValuePair<string, string> pair in dictionary)
                        {
                            // A key not in headers gives -1 + 1 = 0 and is skipped by the index
                            // check.
                            int index = Array.IndexOf(headers, pair.Key) + 1;
                            if (index > 0)
                            {
                                switch (index)
                                {
                                    // Columns 4, 8 and 9 (校验码, 销售方名称, 机器编码) are set to text format
                                    // before the value is written, so Excel stores the string as
                                    // it is rather than turning digit strings into numbers.
                                    case 4:
                                    case 8:
                                    case 9:
                                        sheet.get_Range("" + ExcelFunction.Num2Char(index) + column, Type.Missing).NumberFormat = "@";
                                        break;
                                }
                                sheet.get_Range("" + ExcelFunction.Num2Char(index) + column, Type.Missing).set_Value(Type.Missing, pair.Value);
                            }
                        }
                        // Each file takes exactly one row, even when OCR returns no matching keys.
                        column++;
                        fileNumber++;
                    }
                    Library.Common.CToast.Success("提取完成"); 
                }
            }
            catch (Exception ex)
            {
                Library.Common.Log.Err(ex, true);
            }
            finally
            {
            // Runs on every path, including a cancelled dialog or an exception, so the loading
            // indicator shown during processing is always hidden.
            Library.Common.Loading.Hide();
            }
        }
    }
}
