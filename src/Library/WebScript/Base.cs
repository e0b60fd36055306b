/*
 * Exposes host operations to page script: messages, ini settings, files under the application
 * folder, fonts, authorization checks and downloads. Downloads handle inline data images and svg
 * markup locally. Otherwise they ask the server for the content type with a HEAD request, name a
 * random temp file after that type, and turn WebClient's completion event into an awaitable task.
 * OpenNetFile gives script a blocking call by running the download on the thread pool and waiting
 * for it. Many operations log their errors and return empty or default results instead of throwing
 * into the script.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Web;
using Library.Common;
using Microsoft.Win32;
using Newtonsoft.Json;
using Thread = System.Threading.Thread;
using Timer = System.Timers.Timer;

namespace Library.WebScript
{
    /// <summary>
    /// AutoDual builds the COM interface from the public members, so each public method here is
    /// callable by name from script, and renaming one breaks the script that calls it.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class Base
    {
        #region JS调用C# 示例

        public string GetMessageInfo()
        {
            return "OK";
        }

        /// <summary>
        /// Serializes any object with Json.NET, so a string dictionary becomes a flat JSON object.
        /// </summary>
        private string MessageToString(dynamic jsobject)
        {
            return JsonConvert.SerializeObject(jsobject);
        }

        #endregion

        /// <summary>
        /// Builds a comma-separated list of installed font family names by appending a comma after
        /// each name and then cutting off the final one; families A and B give "A,B".
        /// </summary>
        public string GetFonts()
        {
            var str = string.Empty;
            // 读取字体
            var ff = new InstalledFontCollection().Families;
            foreach (var t in ff)
            {
                str += t.Name + ",";
            }

            str = str.Substring(0, str.Length - 1);
            return str;
        }

        public string GetV()
        {
            return Info.AppV;
        }

        /// <summary>
        /// Returns a JSON object of the form {"token":...,"user_id":...}, read from the VideoInfo
        /// ini section with "nihao" as the third argument.
        /// </summary>
        public string GetUserInfo()
        {
            var token = Ini.Gets("VideoInfo", "token", "nihao");
            var userId =
                Ini.Gets("VideoInfo", "user_id", "nihao");

            return MessageToString(new Dictionary<string, string>()
            {
                { "token", token },
                { "user_id", userId }
            });
        }

        public void ShowMessage(string arg)
        {
            // Any of these exact, case-sensitive strings suppresses the message entirely.
            var arr = new string[] { "undefined", "Cancel", "ExceptionBox" };
            foreach (var s in arr)
            {
                if (arg == s)
                {
                    return;
                }
            }

            var str = arg;
            // Null, unlike the sentinel strings, still shows a message with empty text.
            if (arg == null)
            {
                str = string.Empty;
            }

            CToast.Alert(str, "提示");
        }

        public void WriteFile(string FileName, string Content)
        {
            // The name is resolved under the application folder first, so a name leading outside
            // it throws before anything is written; an existing file is overwritten, and Content
            // is followed by a newline.
            using (var sw = new StreamWriter(ResolveAppPath(FileName)))
            {
                sw.WriteLine(Content);
            }
        }

        /// <summary>
        /// Unlike ShowMessage, this passes the text straight through, with no sentinel filtering,
        /// no null handling and no title.
        /// </summary>
        public void alert(string arg)
        {
            CToast.Alert(arg);
        }

        public void toast(string arg)
        {
            CToast.Success(arg);
        }

        public void SetTile(string arg)
        {
        }

        /// <summary>
        /// Update errors are caught and logged here, so they never propagate back into page script.
        /// </summary>
        public void OneKeyUpdate()
        {
            try
            {
                Globals.Update();
            }
            catch (Exception e)
            {
                Log.Err(e,true);
            }
        }

        public bool GetAuth(string str)
        {
            try
            {
                // Only the presence of the key in the decrypted auth table matters, and its value
                // is discarded; any exception while loading the table yields false.
                if (Auth.GetAuthsDeEncryed().TryGetValue(str, out _))
                {
                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                Log.Err(e,true);
            }

            return false;
        }

        public void SendKey(string Key)
        {
            // Creates the Windows Script Host shell through its COM ProgID and sends the string,
            // in SendKeys syntax, to whichever window has focus.
            dynamic sh = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell"));
            sh.SendKeys(Key);
        }

        public string GetCookie()
        {
            return Ini.GetCookie();
        }


        public void ShowPath()
        {
            var exePath = Info.AppPath;
            // The path is wrapped in quotes so that a folder containing spaces reaches explorer as
            // a single argument.
            Process.Start("explorer", "\"" + exePath + "\"");
        }

        public void OpenFile(string FileName)
        {
            // The literal "undefined" skips resolution and is handed to explorer as it is; any
            // other name must resolve inside the application folder, or ResolveAppPath throws.
            if (FileName != "undefined")
            {
                FileName = ResolveAppPath(FileName);
            }

            Process.Start("explorer", "\"" + FileName + "\"");
        }


        /// <summary>
        /// Maps a name relative to the application folder to a full path, and throws
        /// UnauthorizedAccessException when the result lies outside that folder. Both the folder
        /// and the candidate end in a separator before the case-insensitive prefix test, so the
        /// folder itself passes and a sibling that shares its prefix does not. With folder C:\App\,
        /// "logs\a.txt" gives C:\App\logs\a.txt, "..\a.txt" gives C:\a.txt and throws, and
        /// C:\App2\x fails because C:\App2\x\ does not start with C:\App\.
        /// </summary>
        private static string ResolveAppPath(string fileName)
        {
            var appPath = Info.AppPath;
            var separator = Path.DirectorySeparatorChar.ToString();
            var baseDir = Path.GetFullPath(string.IsNullOrEmpty(appPath) ? "." : appPath);
            if (!baseDir.EndsWith(separator))
            {
                baseDir += separator;
            }

            // The folder string and the name are joined with no separator inserted, so the name
            // attaches directly to whatever the folder string ends with.
            var fullPath = Path.GetFullPath(appPath + fileName);
            if (!(fullPath.TrimEnd(Path.DirectorySeparatorChar) + separator).StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
            {
                throw new UnauthorizedAccessException("Path is outside the application folder.");
            }

            return fullPath;
        }

        public void SaveIni(string sec, string name, string value)
        {
            Ini.Sets(sec, name, value);
        }

        public string GetIni(string sec, string name)
        {
            return Ini.Gets(sec, name);
        }


        /// <summary>
        /// Downloads url into a new temp file and reports its path and content type. The await sits
        /// inside the try, so the finally hides the loading indicator only after the download has
        /// completed.
        /// </summary>
        protected async Task<DownloadResult> DownLoad(string url, string referer, string cookie)
        {
            var TempFileName = string.Empty;
            string TempFileType;
            try
            {
                // Inline sources skip the network: data URLs go to Base642Image and svg markup to
                // SvgSave. Their type is then an extension such as ".png" rather than a MIME type.
                if (url.StartsWith("data:image"))
                {
                    return new DownloadResult()
                    {
                        TempFileName = BKFile.Base642Image(url),
                        TempFileType = ".png"
                    };
                }

                if (url.StartsWith("<svg"))
                {
                    return new DownloadResult()
                    {
                        TempFileName = BKFile.SvgSave(url),
                        TempFileType = ".svg"
                    };
                }

                // "undefined" is the sentinel for no cookie; any other value, even an empty one,
                // is sent as given.
                if (cookie == "undefined")
                {
                    cookie = Ini.GetCookie();
                }


                Loading.Show("正在下载中..请等待...");
                // The content type picks the extension: "image/jpeg" gives the suffix "jpeg" and a
                // name such as 123456.jpeg in the temp folder; when the HEAD request fails,
                // GetFileType answers image/png.
                TempFileType = GetFileType(url, referer, cookie);
                var rand = new System.Random();
                // Random.Next excludes its upper bound, so names run from 10000 to 999998.
                var rnum = rand.Next(10000, 999999);
                var suffix = TempFileType.Split('/')[1];
                TempFileName = BKFile.CreateTempDir() + $@"\{rnum}.{suffix}";
                using (var web = new WebClient())
                {
                    web.Headers.Add("User-Agent", Info.UserAgent);
                    web.Headers.Add("Cookie", cookie);
                    web.Headers.Add("Referer", referer);
                    // The completion source turns WebClient's event-based completion into a task
                    // the method can await, and the completed handler resolves it once per
                    // download.
                    var tcs = new TaskCompletionSource<DownloadResult>();

                    // Progress updates reuse the loading indicator to show the percentage.
                    web.DownloadProgressChanged += DownloadProgressChanged;
                    web.DownloadFileCompleted += (sender, args) =>
                    {
                        // Failed or cancelled downloads keep the content type but clear the file
                        // name, which makes Success false.
                        var result = new DownloadResult()
                        {
                            // 下载出错或取消时没有文件
                            TempFileName = args.Error == null && !args.Cancelled ? TempFileName : string.Empty,
                            TempFileType = TempFileType
                        };
                        tcs.SetResult(result);
                    };

                    web.DownloadFileAsync(new Uri(url), TempFileName);
                    return await tcs.Task;
                }
            }
            catch (Exception e)
            {
                Log.Err(e, true);
                // After an exception the error text travels in TempFileType, so callers must check
                // Success rather than read the type.
                return new DownloadResult()
                {
                    TempFileName = "",
                    TempFileType = e.ToString()
                };
            }
            finally
            {
                Loading.Hide();
            }
        }

        internal void DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            Loading.Show($"{e.ProgressPercentage}%");
        }

        /// <summary>
        /// Asks for the Content-Type with a HEAD request that carries the same user agent, referer
        /// and cookie as the download itself. Any failure is logged and reported as image/png, so
        /// the download then gets a .png name.
        /// </summary>
        internal string GetFileType(string url, string referer, string cookie)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "HEAD";
                request.AddRange(0, 5140);
                request.UserAgent = Info.UserAgent;
                request.Referer = referer;
                request.Headers.Add("Cookie", cookie);
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    return response.ContentType;
                }
            }
            catch (Exception e)
            {
                Log.Err(e, true);
                return "image/png";
            }
        }

        /// <summary>
        /// Reads the file name from the Content-Disposition header of a HEAD response. It returns
        /// an empty string when the header or its filename= part is missing, and null when the
        /// request fails.
        /// </summary>
        protected string GetFileName(string url, string referer, string cookie)
        {
            try
            {
                if (cookie == "undefined")
                {
                    cookie = Ini.GetCookie();
                }

                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "HEAD";
                request.AddRange(0, 5140);
                request.UserAgent = Info.UserAgent;
                request.Referer = referer;
                request.Headers.Add("Cookie", cookie);
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    var contentDisposition = response.Headers["Content-Disposition"];
                    var fileName = string.Empty;

                    if (!string.IsNullOrEmpty(contentDisposition))
                    {
                        // 从 Content-Disposition 中提取文件名
                        int startIndex = contentDisposition.IndexOf("filename=") + 9;
                        // IndexOf returns -1 when filename= is absent, and adding 9 turns that
                        // into 8, so only a value above 8 means a match. For attachment;
                        // filename="a%20b.txt" the text after the marker is stripped of quotes and
                        // URL-decoded to "a b.txt".
                        if (startIndex > 8)
                        {
                            fileName = contentDisposition.Substring(startIndex);
                            fileName = fileName.Trim('\"');
                            fileName = HttpUtility.UrlDecode(fileName);
                        }
                    }

                    return fileName;
                }
            }
            catch (Exception e)
            {
                Log.Err(e, true);
                return null;
            }
        }

        /// <summary>
        /// Returns the first installed GDI+ encoder whose MIME type matches exactly, or null when
        /// none does.
        /// </summary>
        private ImageCodecInfo GetEncoder(string mimeType)
        {
            var encoders = ImageCodecInfo.GetImageEncoders();
            foreach (ImageCodecInfo encoder in encoders)
            {
                if (encoder.MimeType == mimeType)
                {
                    return encoder;
                }
            }

            return null;
        }

        /// <summary>
        /// Re-encodes an image file as PNG beside the original, named by replacing .webp with .png.
        /// Save and delete failures are only logged, and the png path is returned either way. Read
        /// or decode failures happen before the try and reach the caller.
        /// </summary>
        protected string ConvertWebPtoPNG(string FileName)
        {
            // Read from memory, so the webp file is not held open and can be deleted below.
            using (var image = new Bitmap(new MemoryStream(File.ReadAllBytes(FileName))))
            {
                var imageFilePath = FileName.Replace(".webp", ".png");

                try
                {
                    // 获取png图片的编码器ImageCodecInfo
                    var encoder = GetEncoder("image/png");

                    // 对图片编码器(encoder)进行配置
                    //   Encoder.Quality属性，jpeg图片有效，取值范围[0-100]，否则报错！
                    var encParams = new EncoderParameters(1);
                    encParams.Param[0] = new EncoderParameter(Encoder.Quality, 100L);

                    // 保存图片，3个参数分别为路径，编码器和编码器配置
                    image.Save(imageFilePath, encoder, encParams);
                    // The source is deleted only after the png has been written, because a failed
                    // Save jumps to the catch first.
                    if (File.Exists(FileName))
                    {
                        File.Delete(FileName);
                    }
                }
                catch (Exception e)
                {
                    Log.Err(e, true);
                }

                return imageFilePath;
            }
        }

        /// <summary>
        /// Decodes raw base64 text, which must have no data: prefix since FromBase64String rejects
        /// one. Whatever the source format, it re-encodes the image as JPEG under a random name in
        /// the temp folder. Decode and save errors are not caught and reach the caller.
        /// </summary>
        public string SaveBase64Image(string base64Image)
        {
            // 生成一个随机数
            var random = new Random();
            var randomNum = random.Next(10000, 999999); // 生成一个大于等于10000且小于999999的随机整数

            // 设置保存路径
            var savePath = Path.Combine(BKFile.CreateTempDir(), $"{randomNum}.jpg"); // 使用随机数命名保存的文件

            // 将base64编码的图片解码成字节数组
            byte[] imageBytes = Convert.FromBase64String(base64Image);

            // 将字节数组转换为MemoryStream对象
            using (MemoryStream memoryStream = new MemoryStream(imageBytes))
            {
                // 创建Image对象并加载图片
                using (Image image = Image.FromStream(memoryStream))
                {
                    // 保存图片到指定路径
                    image.Save(savePath, ImageFormat.Jpeg); // 指定保存格式   
                }
            }

            return savePath;
        }


        /// <summary>
        /// Outcome of a download: the temp file path, empty on failure, and the content type, which
        /// after an exception holds the error text instead.
        /// </summary>
        public class DownloadResult
        {
            public string TempFileName { get; set; }
            public string TempFileType { get; set; }
            /// <summary>下载到了文件</summary>
            public bool Success => !string.IsNullOrEmpty(TempFileName) && File.Exists(TempFileName);
            /// <summary>下载的图片，不是图片时为 null</summary>
            public Image Image
            {
                // Each access reads the file from disk into memory again, so the file stays
                // unlocked, but every call decodes a new Image that the caller must dispose;
                // missing, unreadable or non-image files give null.
                get
                {
                    try { return Image.FromStream(new MemoryStream(File.ReadAllBytes(TempFileName))); }
                    catch (Exception) { return null; }
                }
            }
        }

        /// <summary>
        /// Blocks the calling thread until the download finishes, then hands the result to script.
        /// </summary>
        [ComVisible(true)]
        public DownloadResult OpenNetFile(string url)
        {
            // GetResult rethrows an exception as it is rather than wrapping it in an
            // AggregateException.
            var result = ImitateAsyncCalls(url).GetAwaiter().GetResult();
            return result;
        }
        [ComVisible(false)]
        async Task<DownloadResult> ImitateAsyncCalls(string url)
        {
            // 页面在界面线程上同步等待结果，续体不能再回到界面线程
            return await Task.Run(() => OpenNetFileGo(url)).ConfigureAwait(false);
        }

        /// <summary>
        /// Follows the same steps as DownLoad, except that it always uses the stored cookie, sends
        /// no Referer header to the file, and probes the content type with an empty referer.
        /// </summary>
        async Task<DownloadResult> OpenNetFileGo(string url)
        {
            try
            {
                var TempFileName = string.Empty;
                var TempFileType = string.Empty;
                if (url.StartsWith("data:image"))
                {
                    return new DownloadResult()
                    {
                        TempFileName = BKFile.Base642Image(url),
                        TempFileType = ".png"
                    };
                }

                if (url.StartsWith("<svg"))
                {
                    return new DownloadResult()
                    {
                        TempFileName = BKFile.SvgSave(url),
                        TempFileType = ".svg"
                    };
                }

                var cookie = Ini.GetCookie();


                Loading.Show("正在下载中..请等待...");
                TempFileType = GetFileType(url, "", cookie);
                var rand = new System.Random();
                var rnum = rand.Next(10000, 999999);
                var suffix = TempFileType.Split('/')[1];
                TempFileName = BKFile.CreateTempDir() + $@"\{rnum}.{suffix}";
                using (var web = new WebClient())
                {
                    web.Headers.Add("User-Agent", Info.UserAgent);
                    web.Headers.Add("Cookie", cookie);
                    var tcs = new TaskCompletionSource<DownloadResult>();

                    web.DownloadProgressChanged += DownloadProgressChanged;
                    web.DownloadFileCompleted += (sender, args) =>
                    {
                        var result = new DownloadResult()
                        {
                            // 下载出错或取消时没有文件
                            TempFileName = args.Error == null && !args.Cancelled ? TempFileName : string.Empty,
                            TempFileType = TempFileType
                        };
                        tcs.SetResult(result);
                    };

                    web.DownloadFileAsync(new Uri(url), TempFileName);
                    return await tcs.Task;
                }
            }
            catch (Exception e)
            {
                Log.Err(e, true);
                // As in DownLoad, an exception yields an empty name with the error text as the
                // type.
                return new DownloadResult()
                {
                    TempFileName = "",
                    TempFileType = e.ToString()
                };
            }
            finally
            {
                // Runs once the awaited download completes or fails; the data image and svg
                // branches also pass through here, although they never showed the indicator.
                Loading.Hide();
            }
        }
    }
}
