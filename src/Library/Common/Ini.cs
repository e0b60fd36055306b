/*
 * Reads and writes key/value pairs in System.ini under the app folder, or another given path,
 * through the Win32 private-profile API. After a write it may upload the whole file with the login
 * cookie, but only when the Logs section allows it. It can also create the file, overwrite it with
 * downloaded text, and write defaults. The login cookie is stored encrypted with DPAPI for the
 * current Windows user.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Library.Common
{
    public class Ini
    {
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString", CharSet = CharSet.Unicode)]
        private static extern int GetPrivateProfileString(string p0, string p1, string p2, string p3, int p4, string p5);

        [DllImport("kernel32", EntryPoint = "WritePrivateProfileString", CharSet = CharSet.Unicode)]
        private static extern int WritePrivateProfileString(string p0, string p1, string p2, string p3);

        /// <summary>
        /// Info.AppPath usually already ends with a separator, so this path typically contains a
        /// doubled backslash, which Windows path parsing accepts.
        /// </summary>
        private static string cf_INI_Path = Info.AppPath + @"\System.ini";

        /// <summary>
        /// 根据指定的Section来获取INI配置文件下的AppName
        /// </summary>
        /// <param name="Section">Section节点(不区分大小写)</param>
        /// <param name="AppName">应用程序名称(不区分大小写)</param>
        /// <param name="lpDefault">默认返回字符串(通常设置为空)</param>
        /// <param name="Str">初始化字符串数(通常设置为空)</param>
        /// <param name="IniPath">Ini标记文件路径(通常设置为空)</param>
        /// <returns></returns>
        public static string Gets(string Section, string AppName, string lpDefault = "", string Str = "", string IniPath = "")
        {
            try
            {
                // The padded string serves as the output buffer whose length is passed to the
                // native call; the value is then taken as the text before the first NUL character.
                Str = Str.PadRight(256000);//对字符串进行初始化填充
                if (IniPath == string.Empty)
                    GetPrivateProfileString(Section, AppName, lpDefault, Str, Str.Length, cf_INI_Path);
                else
                    GetPrivateProfileString(Section, AppName, lpDefault, Str, Str.Length, IniPath);
                // If no NUL is found, IndexOf returns -1 and Substring throws; the catch logs the
                // error and lpDefault is returned instead. For a stored value "1", the buffer
                // reads "1\0…" and "1" comes back.
                return Str.Substring(0, Str.IndexOf('\0'));
            }
            catch (Exception Ex)
            { Log.Err(Ex); }
            return lpDefault;
        }

        /// <summary>
        /// 根据指定的Section来为INI下的AppName写入默认值
        /// </summary>
        /// <param name="AppName">应用程序名称(不区分大小写)</param>
        /// <param name="KeyName">应用程序key(不区分大小写)</param>
        /// <param name="KeyValue">应用程序key值</param>
        /// <param name="IniPath">Ini标记文件路径(通常设置为空)</param>
        /// <returns></returns>
        public static bool Sets(string AppName, string KeyName, string KeyValue, string IniPath = "", bool Upload = true)
        {
            try
            {
                // An empty IniPath selects System.ini; any other value is used as the full file
                // path.
                if (IniPath == string.Empty)
                    WritePrivateProfileString(AppName, KeyName, KeyValue, cf_INI_Path);
                else
                    WritePrivateProfileString(AppName, KeyName, KeyValue, IniPath);
                // An upload happens only when Upload is true, Logs/DingKey is "1" and
                // Logs/DingDelay parses above 0. A non-numeric DingDelay makes Int32.Parse throw,
                // so the method returns false even though the write already happened.
                if (Upload && Ini.Gets("Logs", "DingKey", "0") == "1" && Int32.Parse(Ini.Gets("Logs", "DingDelay", "0")) > 0)
                {
                    // Exceptions raised during the upload reach the catch below, so a failed
                    // upload also makes Sets return false.
                    UpdateIniCfg();
                }
                return true;
            }
            catch (Exception Ex)
            {
                Log.Err(Ex);
            }
            return false;
        }

        /// <summary>
        /// 重建INI配置文件
        /// </summary>
        private static void Create_INI_File()
        {
            // Creates an empty file only if none exists; an existing file is left untouched.
            if (!File.Exists(cf_INI_Path))//如果INI配置文件不存在，则重建配置文件
            {
                // The using block closes the handle immediately, so the private-profile API can
                // open the file afterwards.
                using (FileStream fs = File.Create(cf_INI_Path)) { }
            }
        }

        /// <summary>
        /// Replaces the entire file with Str, written as UTF-16 with a byte order mark. Only
        /// WebException is caught, so I/O errors from the writer reach the caller.
        /// </summary>
        public static void DownloadIni(string Str)
        {
            try
            {
                using (StreamWriter sw = new StreamWriter(cf_INI_Path, false, System.Text.Encoding.Unicode))
                {
                    sw.Write(Str);
                }
            }
            catch (System.Net.WebException Ex)
            {
                Log.Err(Ex, false);
            }
        }

        /// <summary>
        /// Posts the INI file to the upload endpoint with the stored cookie. Returns silently when
        /// the cookie is empty; errors before the response is read propagate to the caller.
        /// </summary>
        private static void UpdateIniCfg()
        {
            HttpWebRequest req;
            WebResponse rsp = null;
            Stream P_Data, T_Data;
            var cookie = Auth.Cookie;
            if (cookie == string.Empty) return;
            // The endpoint is read from the Api/UpLoadIni key, with the built-in address as the
            // fallback.
            Uri httpURL = new Uri(Ini.Gets("Api", "UpLoadIni", "https://app.example/Public/UpLoadIni"));
            // File.ReadAllText honours a byte order mark, so a file written by DownloadIni is read
            // as UTF-16; GB2312 applies only to files without one. The text is then re-encoded as
            // UTF-8 for the body.
            var filestr = File.ReadAllText(cf_INI_Path, Encoding.GetEncoding("GB2312"));
            byte[] bArr = Encoding.GetEncoding("utf-8").GetBytes(filestr);
            req = (HttpWebRequest)WebRequest.Create(httpURL);
            req.Method = "POST";
            req.Credentials = CredentialCache.DefaultCredentials;
            req.UserAgent = Info.UserAgent;
            req.ContentType = "text/plain; charset=utf-8";
            req.Headers.Add("Cookie", cookie);
            req.Timeout = 30000;
            // The request body must be written and its stream closed before GetResponse is called.
            using (T_Data = req.GetRequestStream())
            {
                T_Data.Write(bArr, 0, bArr.Length);
            }
            rsp = req.GetResponse();
            try
            {
                //获取POST返回结果 
                P_Data = rsp.GetResponseStream();
                StreamReader reader = new StreamReader(P_Data, Encoding.UTF8);
                try
                {
                    string value = reader.ReadToEnd();
                    Trace.WriteLine(value);
                    JObject Rjson = (JObject)JsonConvert.DeserializeObject(value);
                    // Any Code other than "0" is logged together with Msg, and Log.Write may show
                    // it as a toast.
                    if (Rjson[BKStrings.返回.Code].ToString() != "0")
                    {
                        Log.Write(Rjson[BKStrings.返回.Msg].ToString(), true);
                    }
                }
                finally
                {
                    reader.Dispose();
                }
                P_Data.Close();
            }
            catch (WebException Ex)
            {
                Log.Err(Ex, false);
            }
            finally
            {
                // Runs after either branch. Only WebException is caught above, so a JSON parse
                // error still closes the response before it propagates.
                rsp.Close();
            }
        }

        public static void WriteDefaultIni()
        {
            try
            {
                Create_INI_File();
                // Each default is written with Upload true, so every one of these writes may
                // trigger a separate upload.
                Ini.Sets("LastOffice", "Address", StringLookup.cdw(-2064171700), string.Empty, true);
                Ini.Sets("Storage", "LastAddress", string.Empty, string.Empty, true);
                Ini.Sets("Logs", StringLookup.cdw(-2064171734), "0", string.Empty, true);
            }
            catch (Exception Ex)
            {
                Log.Err(Ex);
            }
        }

        /// <summary>
        /// DPAPI with CurrentUser scope means only the same Windows user can decrypt the file; the
        /// Login folder must already exist or WriteAllBytes throws.
        /// </summary>
        public static void SetCookie(string Cookie)
        {
            byte[] toEncrypt = System.Text.Encoding.UTF8.GetBytes((Cookie));
            byte[] encryptedData = ProtectedData.Protect(toEncrypt, null, DataProtectionScope.CurrentUser);
            File.WriteAllBytes(Info.AppPath + @"\Login\cache", encryptedData);
        }

        /// <summary>
        /// Throws if the cache file is missing, and throws CryptographicException if it cannot be
        /// decrypted, for example when a different user or machine wrote it.
        /// </summary>
        public static string GetCookie()
        {
            byte[] encryptedData = File.ReadAllBytes(Info.AppPath + @"\Login\cache");
            byte[] decryptedData = ProtectedData.Unprotect(encryptedData, null, DataProtectionScope.CurrentUser);
            return System.Text.Encoding.UTF8.GetString(decryptedData);
        }
    }
}
