/*
 * Static application-wide values: the version string, the base directory, a user agent and cache
 * folder derived from them, web endpoints built from BKStrings, and a 64-bit OS check.
 */
using System;
using System.Reflection;

namespace Library.Common
{
    public static class Info
    {
        public static string AppV = "1.1.0";
        private static Module _MainModule = Assembly.GetExecutingAssembly().GetModules()[0];
        /// <summary>
        /// AppDomain.BaseDirectory normally ends with a separator, which is why CACHE_FOLDER
        /// appends "Cache\" without adding one.
        /// </summary>
        public static string AppPath = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Static fields initialize in textual order, so AppV must stay above this line; with the
        /// current value this gives "BKSoft1.1.0".
        /// </summary>
        public static string UserAgent = "BKSoft" + AppV;

        public static object RunningApp = null;

        public static string BaseString = "BASE_STRING_PLACEHOLDER";

        public static string PwaHost = BKStrings.域名 + "app/";

        /// <summary>下载的网页脚本的缓存目录</summary>
        public static string CACHE_FOLDER = AppPath + @"Cache\";

        public static bool IsSys64bit()
        {
            return Environment.Is64BitOperatingSystem;
        }
    }
}
