/*
 * Copies the current selection transposed to a cell the user picks. It reads the selection's size
 * and values, asks for a destination range, then writes each cell so rows become columns; errors
 * are logged.
 */
using Library.Common;
using Microsoft.Office.Core;
using System;

namespace Library
{
    public partial class ExcelAction : CommonAction
    {

        #region 转置 CrossData
        /// <summary>
        /// 转置 CrossData
        /// </summary>
        public static async void Button_zhuanzhi(IRibbonControl Control)
        {
            try
            {
                int height = Globals.XlsApp.Selection.Rows.Count;//获取行数
                int width = Globals.XlsApp.Selection.Columns.Count;//获取列数
                dynamic target;
                var values = Globals.XlsApp.Selection.Value;//获取选中范围的值

                target = Globals.XlsApp.InputBox("如果要对第一列标记，可输入要标记的数值(只识别数字)：", "HIPO标记首列", Type: 8);//8为区域选择

                // Cancelling a Type 8 InputBox returns False rather than a range, so the command
                // ends without writing.
                if (target.GetType().Name == "Boolean" && !(bool)target)
                {
                    return;
                }
                if (target == null)
                {
                    return;
                }
                for (int i = 1; i <= height; i++) //遍历获取行开始
                {
                    for (int j = 1; j <= width; j++)
                    {
                        // Source row i, column j lands j-1 rows down and i-1 columns right of the
                        // chosen cell. For example, a 2x3 selection fills a 3x2 block, with value
                        // [1,3] at offset [2,0].
                        target.Offset[j - 1, i - 1].Value = values[i, j];
                    }
                }
                CToast.Success("表格已转置");
            } catch (Exception ex)
            {
                Log.Err(ex, true);
            }
       }
        #endregion

    }

}
