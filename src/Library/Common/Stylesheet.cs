/*
 * Section and key names in System.ini under which a web-view window's size is stored.
 */
namespace Library.Common
{
    /// <summary>
    /// 窗口外观的设置名（System.ini）
    /// </summary>
    public static class Stylesheet
    {
        /// <summary>网页窗口位置和大小所在的节</summary>
        public const string WindowPosistion = "WebView2Window";
        public const string WindowWidth = "Width";
        public const string WindowHeight = "Height";
    }
}
