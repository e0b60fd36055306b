/*
 * Appends timestamped entries to the system log file, or to a temporary log file, under the app
 * folder. When the caller asks and the Logs/ShowErr setting is "1", the message is also shown as
 * an error toast. Every entry embeds several System.ini values, the app version and the OS
 * version, so each call reads the INI more than once.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Threading;

namespace Library.Common
{
    public static class Log
    {
        public static void Err(Exception Ex, bool ShowErr = true)
        {
            // Only the bare message goes to the toast; the file receives the message, the stack
            // trace and Ex.ToString().
            var Msg = Ex.Message;
            // Carriage returns are replaced with spaces before writing, but line feeds are left in
            // place.
            var NowErr = "[Warning] " + Ex.Message + " | Stack：" + Ex.StackTrace;
            var NowTime = DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]");
            var LogFilePath = Info.AppPath + BKStrings.属性.系统日志文件;
            // Ex.ToString() includes the type, any inner exceptions and the full stack trace.
            var LogStr = $"{NowTime} | IP:{Ini.Gets("Logs", "DingDelay", "0")}/{Ini.Gets("Logs", "DingKey", "0")}/{Ini.Gets("Logs", StringLookup.cdw(-2064156098), "0")} | Version：{Info.AppV} | Windows系统版本：{Environment.OSVersion.ToString()} | 软件版本：{Globals.Soft}" + StringLookup.cdw(-2064174775) + NowErr.Replace('\r', ' ') + StringLookup.cdw(-2064174775) + Ex.ToString();
            // Append mode creates the file if it is missing and never overwrites earlier entries.
            using (StreamWriter LogFile = new StreamWriter(LogFilePath, true))
            {
                LogFile.WriteLine("************************************************************************************************************************");
                LogFile.WriteLine(LogStr);
            }
            // When the ShowErr key is absent it defaults to "1", so toasts are shown unless the
            // setting is explicitly turned off.
            if (ShowErr && Ini.Gets("Logs", "ShowErr", "1") == "1")
            {
                // If this toast fails, CToast.Err logs it with ShowErr false, so the report does
                // not loop back here.
                CToast.Err(Msg);
            }
        }

        /// <summary>
        /// Uses the same layout as Err but for a plain message, with no exception details.
        /// </summary>
        public static void Write(string Str, bool ShowErr = true)
        {
            var NowTime = DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]");
            var LogFilePath = Info.AppPath + BKStrings.属性.系统日志文件;
            var LogStr = $"{NowTime}/{Ini.Gets("Logs", "DingKey", "0")}/{Ini.Gets("Logs", StringLookup.cdw(-2064156098), "0")}{StringLookup.cdw(-2064171474)}{Info.AppV} | Windows系统版本：{Environment.OSVersion.ToString()}{StringLookup.cdw(-2064174775)}{Str.Replace('\r', ' ')}{StringLookup.cdw(-2064174775)}";
            using (StreamWriter LogFile = new StreamWriter(LogFilePath, true))
            {
                LogFile.WriteLine("************************************************************************************************************************");
                LogFile.WriteLine(LogStr);
            }
            if (ShowErr && Ini.Gets("Logs", "ShowErr", "1") == "1")
            {
                CToast.Err(Str);
            }
        }

        /// <summary>
        /// Unlike Write, it adds no separator line and calls Write rather than WriteLine, and
        /// ShowErr defaults to false, so no toast is shown unless asked.
        /// </summary>
        public static void WriteTemp(string Str, bool ShowErr = false)
        {
            var NowTime = DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]");
            var LogFilePath = Info.AppPath + BKStrings.属性.临时系统日志文件;
            var LogStr = $"{NowTime}/{Ini.Gets("Logs", "DingKey", "0")}/{Ini.Gets("Logs", StringLookup.cdw(-2064156098), "0")}{StringLookup.cdw(-2064171474)}{Info.AppV} | Windows系统版本：{Environment.OSVersion.ToString()}{StringLookup.cdw(-2064174775)}{Str.Replace('\r', ' ')}{StringLookup.cdw(-2064174775)}";
            using (StreamWriter LogFile = new StreamWriter(LogFilePath, true))
            {
                LogFile.Write(LogStr);
            }
            if (ShowErr && Ini.Gets("Logs", "ShowErr", "1") == "1")
            {
                CToast.Err(Str);
            }
        }
    }
}
