/*
 * Loads TrueType files from the app's Res\Font folder into the Windows font table. Each file's
 * family name is remembered, so repeat requests for the same file name return the cached family
 * without reading the disk. Whenever loading is impossible, the requested file name itself is
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Text;
using System.IO;

namespace Library.Common
{
    internal static class FontManager
    {
        /// <summary>
        /// Keyed by file name without extension; only loads where AddFontResource succeeded are
        /// stored here.
        /// </summary>
        private static Dictionary<string, string> PrivateFontSearch = new Dictionary<string, string>();

        /// <summary>
        ///     安装字体
        /// </summary>
        /// <param name="fontName">字体文件名（不含扩展名）</param>
        internal static string LoadFont(string fontName)
        {
            // A name that failed earlier is not cached, so every later call retries the file.
            if (PrivateFontSearch.ContainsKey(fontName)) return PrivateFontSearch[fontName];
            try
            {
                var fontPath = Path.Combine(Info.AppPath, "Res", "Font", fontName + ".ttf");
                if (File.Exists(fontPath))
                {
                    // The family name is read before registering. A file with no families makes
                    // Families[0] throw, and the catch then returns fontName.
                    var realName = GetFontRealName(fontPath);
                    // Only a nonzero result counts as success; on zero, the bare file name is
                    // returned and nothing is cached.
                    if (Win32.AddFontResource(fontPath) != 0)
                    {
                        PrivateFontSearch.Add(fontName, realName);
                        return realName;
                    }
                    return fontName;
                }
            }
            catch (Exception)
            {
                return fontName;
            }
            return fontName;
        }

        /// <summary>
        /// Loads the file into a private collection only to read the name of its first font family.
        /// </summary>
        private static string GetFontRealName(string fontPath)
        {
            var pfc = new PrivateFontCollection();
            pfc.AddFontFile(fontPath);
            return pfc.Families[0].Name;
        }
    }
}
