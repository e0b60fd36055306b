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
                int Hight = Globals.XlsApp.Selection.Rows.Count;//获取行数
                int Width = Globals.XlsApp.Selection.Columns.Count;//获取列数
                dynamic a;
                // Values are read before the prompt, because picking the target in the input box
                // changes the selection.
                var ra = Globals.XlsApp.Selection.Value;//获取选中范围的值

                a = Globals.XlsApp.InputBox("如果要对第一列标记，可输入要标记的数值(只识别数字)：", "HIPO标记首列", Type: 8);//8为区域选择

                // With Type 8, cancelling returns False instead of a range, so the Boolean test
                // must run before the range is used.
                if (a.GetType().Name == "Boolean" && !(bool)a)
                {
                    return;
                }
                if (a == null)
                {
                    return;
                }
                for (int i = 1; i <= Hight; i++) //遍历获取行开始
                {
                    for (int j = 1; j <= Width; j++)
                    {
                        // Source row i becomes target column i: for example, the cell at row 2,
                        // column 3 goes to 3 rows down and 2 columns across from the target,
                        // offsets 2 and 1.
                        a.Offset[j - 1, i - 1].Value = ra[i, j];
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
