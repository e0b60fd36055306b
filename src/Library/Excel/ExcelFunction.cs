/*
 * Drives Excel through COM interop: it creates an application instance and workbooks, looks up
 * worksheets, converts between column letters and numbers, finds a column's last used row, checks
 * an 18-character ID number, and places QR or barcode pictures over cells. Most members act on the
 * shared Globals.XlsApp and its active workbook or sheet, so that instance must exist before they
 * are called. MakeQR ties several together: it reads the selection and a target range from the
 * user, uses Num2Char to address target cells, and turns each cell value into an image file
 * through the QR helper.
 */
using System;
using System.Reflection;
using Microsoft.Office.Interop.Excel;
using System.Runtime.InteropServices;
using Library.Common;

namespace Library.Excel
{
    class ExcelFunction
    {
        //=== == 判断工作表是否存在 === == 
        static bool SheetExists(object sheet)
        {
            bool result;
            // Indexing Sheets with a missing name or number throws, so any exception is read as
            // the sheet being absent.
            try
            {
                object worksheet =
                    Globals.XlsApp.ActiveWorkbook.Sheets[sheet];
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }
        //=== == 创建一个Excel进程 === == 
        internal static Microsoft.Office.Interop.Excel.Application CreateApp()
        {
            //创建excel进程 
            Microsoft.Office.Interop.Excel.Application ExcelApp =
            (Microsoft.Office.Interop.Excel.Application)Activator.CreateInstance(
                Marshal.GetTypeFromCLSID(new Guid("{00024500-0000-0000-C000-000000000046}")));
            return ExcelApp;
        }

        //=== == 创建工作薄 === == 
        internal static Microsoft.Office.Interop.Excel.Workbook CreateWorkBook(
            Microsoft.Office.Interop.Excel.Application App = null)
        {
            // With no application passed, the shared instance is used.
            if (App == null)
            {
                App = Globals.XlsApp;
            }
            return App.Workbooks.Add(System.Reflection.Missing.Value);// 在进城里新建立一个工作薄        
        }

        /// <summary>
        /// Turns a 1-based column number into letters with no zero digit: for 28, m = 27 % 26 = 1
        /// gives 'B' and num becomes 1, then m = 0 gives 'A', so the result is "AB". Zero or
        /// negative input gives an empty string.
        /// </summary>
        public static string Num2Char(int num)
        {
            string str = string.Empty;
            //26个字母 
            while (num > 0)
            {
                // Subtracting 1 before both % and / maps 26 to a single 'Z' instead of carrying
                // into another letter.
                int m = (num - 1) % 26;
                char ch = (char)((int)'A' + m);
                str = ch.ToString() + str;
                num = (num - 1) / 26;
            }
            return str;
        }

        /// <summary>
        /// Reverses Num2Char by reading letters right to left with rising powers of 26: "AB" gives
        /// 2*1 + 1*26 = 28. Lower case is accepted, and an empty string gives 0.
        /// </summary>
        public static int Chr2Num(string str)
        {
            int num = 0;
            int n = 1;
            str = str.ToUpper();
            for (int i = str.Length - 1; i >= 0; i--)
            {
                int tnum = Convert.ToInt32(str[i]) - Convert.ToInt32('A') + 1;
                num = num + tnum * n;
                n = n * 26;
            }
            return num;
        }

        //=== == 返回一个工作表对象  === == 
        internal static Microsoft.Office.Interop.Excel.Worksheet GetWorksheetByName(string SheetName)
        {
            Microsoft.Office.Interop.Excel.Worksheet worksheet = null;

            // Takes the first worksheet whose name matches exactly, case included; with no match
            // the result stays null.
            foreach (Microsoft.Office.Interop.Excel.Worksheet ws in Globals.XlsApp.Worksheets)
            {
                if (ws.Name == SheetName)
                {
                    worksheet = ws;
                    break;
                }
            }
            return worksheet;
        }

        //=== == 返回工作表A列的最大行 === == 
        internal static int GetMaxRow(Microsoft.Office.Interop.Excel.Worksheet ws, string Col = "A")
        {
            // Starts at the sheet's last row in the given column and moves up to the last
            // non-empty cell; an empty column ends at row 1.
            return ws.Cells[ws.Rows.Count, Col].End[XlDirection.xlUp].Row;
        }

        //验证身份证号码是否合法
        internal static bool IsIdCardValid(string inputCard)
        {
            inputCard = inputCard.ToString().Trim();
            // Only 18 characters whose first 17 are digits reach the checksum; the last may be a
            // digit or X.
            if (inputCard.Length != 18) return false;
            for (int index = 0; index < 17; index++)
            {
                if (!Char.IsDigit(inputCard[index]))
                {
                    return false;
                }
            }
            // Weighted sum of the 17 digits, reduced mod 11 to choose the expected check
            // character.
            int sum = 0;
            int[] factors = new int[17] { 7, 9, 10, 5, 8, 4, 2, 1, 6, 3, 7, 9, 10, 5, 8, 4, 2 };
            for (int i = 0; i < 17; i++)
            {
                sum += int.Parse(inputCard[i].ToString()) * factors[i];
            }
            int remainder = sum % 11;
            var rearr = '0';
            // Remainder 0 gives '1', 1 gives '0', 2 gives 'X', and 3 through 10 give 12 -
            // remainder, a single digit from 9 down to 2; for example 3 gives '9' and 10 gives
            // '2'.
            if (remainder == 0)
            {
                rearr = '1';
            }
            else if (remainder == 1)
            {
                rearr = '0';
            }
            else if (remainder == 2)
            {
                rearr = 'X';
            }
            else
            {
                int LastBit = 12 - remainder;
                rearr = LastBit.ToString()[0];
            }
            // Upper-casing the last character lets a lower-case x pass.
            if (inputCard[17].ToString().ToUpper() != rearr.ToString())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// ServiceType "0" makes square QR images; "1" and "2" make barcodes in a box four times as
        /// wide as high.
        /// </summary>
        internal static void MakeQR(string ServiceType = "0")
        {
            try
            {
                Microsoft.Office.Interop.Excel.Range CurrentSelection = Globals.XlsApp.Selection;
                if (CurrentSelection != null)
                {
                    // Type 8 makes the input box return a Range; pressing Cancel returns false
                    // instead.
                    dynamic inputObj = Globals.XlsApp.InputBox("输入二维码最大宽度", "请设置", Missing.Value,
                        Missing.Value, Missing.Value, Missing.Value, Missing.Value, 8);
                    if (inputObj is bool &&
                        (bool)inputObj == false)
                    {
                        return;
                    }
                    int cunrrrentSelectionCount = 0;
                    // A multi-cell target range is paired with the selection by position, so it
                    // must have at least as many cells.
                    if (inputObj.Cells.Count > 1)
                    {
                        if (inputObj.Cells.Count < CurrentSelection.Cells.Count)
                        {
                            CToast.Alert("尚未输入二维码的大小，", "可点击输入框切换2个选项：二维码列宽基准 或者 二维码最大单元格数量");
                            return;
                        }
                        else
                        {
                            cunrrrentSelectionCount =1;
                        }
                    }
                    // i is the 1-based position of the current selected cell, used both as an
                    // index into the target range and as a row offset.
                    int i = 1;
                    // The pictures actually placed; empty cells are not counted.
                    int made = 0;
                    foreach (Microsoft.Office.Interop.Excel.Range range in CurrentSelection)
                    {
                        Microsoft.Office.Interop.Excel.Range localRange;
                        if (cunrrrentSelectionCount == 1)
                        {
                            localRange = inputObj.Cells[i];
                        }
                        else
                        {
                            // With a single target cell, its address is stripped of $ and re-read,
                            // then the code steps down i-1 rows in that column: a target of C5
                            // sends the third selected cell to C7.
                            Microsoft.Office.Interop.Excel.Range inputRange = Globals.XlsApp.ActiveSheet.Range(inputObj.Address.Replace("$", string.Empty));
                            localRange = Globals.XlsApp.ActiveSheet.Range(Num2Char(inputRange.Column) + (inputRange.Row + i - 1).ToString());
                        }
                        localRange.Select();
                        double rangeWidth = localRange.Width;
                        double rangeHeight = localRange.RowHeight;
                        double rangeTop = localRange.Top;
                        double rangeLeft = localRange.Left;
                        double space = 1;
                        double widthHeightOffset = 4;
                        // Square mode centres a square of the shorter side: a cell 60 wide and 20
                        // high gives left + 20 and width 20.
                        if (ServiceType == "0")
                        {
                            if (rangeWidth > rangeHeight)
                            {
                                rangeLeft = rangeLeft + (rangeWidth - rangeHeight) / 2;
                                rangeWidth = rangeHeight;
                            }
                            else
                            {
                                rangeTop = rangeTop + (rangeHeight - rangeWidth) / 2;
                                rangeHeight = rangeWidth;
                            }
                        }
                        else
                        {
                            // Barcode mode fits a 4:1 box: 100 wide and 20 high exceeds 80, so
                            // left moves by 10 and width becomes 80.
                            if (rangeWidth > rangeHeight * widthHeightOffset)
                            {
                                rangeLeft = rangeLeft + (rangeWidth - rangeHeight * widthHeightOffset) / 2;
                                rangeWidth = rangeHeight * widthHeightOffset;
                            }
                            else
                            {
                                rangeTop = rangeTop + (rangeHeight - rangeWidth / widthHeightOffset) / 2;
                                rangeHeight = rangeWidth / widthHeightOffset;
                            }
                        }
                        // Leaves a 1-point margin on every side so the picture sits inside the
                        // cell borders.
                        rangeLeft = rangeLeft + space;
                        rangeTop = rangeTop + space;
                        rangeWidth = rangeWidth - space * 2;
                        rangeHeight = rangeHeight - space * 2;
                        // Appending an empty string turns a null value into "", so empty cells
                        // place no picture but still advance i below.
                        if (!string.IsNullOrEmpty(range.get_Value(Missing.Value) + string.Empty))
                        {
                            string makeResult = string.Empty;
                            if (ServiceType == "0")
                            {
                                makeResult = Library.Common.QR.SaveQrCodeToFile((string)(range.get_Value(Missing.Value) + string.Empty));
                            }
                            else if (ServiceType == "1")
                            {
                                makeResult = Library.Common.QR.SaveBarCode128ToFile((string)(range.get_Value(Missing.Value) + string.Empty), string.Empty);
                            }
                            else if (ServiceType == "2")
                            {
                                makeResult = Library.Common.QR.SaveBarEAN13ToFile((string)(range.get_Value(Missing.Value) + string.Empty), string.Empty);
                            }
                            // The picture is embedded, not linked, which is why its file can be
                            // deleted right after.
                            Globals.XlsApp.ActiveSheet.Shapes.AddPicture(makeResult, false,
                true, rangeLeft, rangeTop, rangeWidth, rangeHeight);
                            made++;
                            if (System.IO.File.Exists(makeResult))
                            {
                                System.IO.File.Delete(makeResult);
                            }
                        }
                        i++;
                    }
                    // Reports how many pictures were placed, not how many cells were selected.
                    CToast.Success(string.Format("成功生成了{0}个二维码", made));
                }
            }
            catch (Exception ex)
            {
                // Any failure, including COM errors from the selection or input box, is logged
                // instead of thrown.
                Log.Err(ex, true);
            }
        }

    }
}
