using System.Runtime.InteropServices;

namespace Library.Common
{
    /// <summary>
    /// Windows API
    /// </summary>
    internal static class Win32
    {
        /// <summary>注册字体文件，返回加入的字体数，失败为 0</summary>
        [DllImport("gdi32.dll", EntryPoint = "AddFontResourceW", CharSet = CharSet.Unicode)]
        internal static extern int AddFontResource(string lpFileName);
    }
}
