/*
 * Turns the spotlight on or off. Both workbook handlers are removed first, so repeated calls with
 * On true never attach them twice. Turning on then runs the activate handler once for the current
 * workbook; turning off stops the ticker and closes the mask.
 */
namespace Library.Excel
{
    internal partial class SpotLight
    {
        /// <summary>
        /// 开启或关闭聚光灯：开启时读取颜色，跟随工作簿的激活与关闭，并在当前工作簿上建遮罩；
        /// 关闭时停止计时、关闭遮罩，不再跟随
        /// </summary>
        public void StartSpotLight(bool On)
        {
            Globals.XlsApp.WorkbookActivate -= OnWorkbookActivate;
            Globals.XlsApp.WorkbookBeforeClose -= OnWorkbookBeforeClose;
            if (On)
            {
                Globals.XlsApp.WorkbookActivate += OnWorkbookActivate;
                Globals.XlsApp.WorkbookBeforeClose += OnWorkbookBeforeClose;
                OnWorkbookActivate(Globals.XlsApp.ActiveWorkbook);
                return;
            }
            Ticker?.Stop();
            MaskForm?.Close();
            MaskForm = null;
        }
    }
}
