/*
 * Scales a size given at 96 dpi to the screen's horizontal DPI, rounded to the nearest integer;
 * for example, 100 at 144 dpi becomes 150.
 */
using System;
using System.Drawing;

namespace Library.Common
{
    /// <summary>
    /// 屏幕
    /// </summary>
    public static class BKScreen
    {
        /// <summary>按屏幕缩放（96 dpi 为 1 倍）换算的像素数</summary>
        public static int GetDpiSize(int Size)
        {
            using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                return (int)Math.Round(Size * graphics.DpiX / 96f);
            }
        }
    }
}
