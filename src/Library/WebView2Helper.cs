/*
 * Sets up one shared WebView2 browser environment, prepares WinForms and WPF WebView2 controls on
 * it, and supplies helpers for the pages they load. InitializeEnvironmentAsync should finish
 * before either control initializer runs, because those pass the stored environment to
 * EnsureCoreWebView2Async. When a control's core is ready, it may get one host object named Word,
 * Excel or PPT, depending on which matching Globals field is non-null, plus injected local
 * scripts. GetScript downloads a remote script, replaces some text in it and caches it on disk,
 * and GetMyJQuery and GetMyScript also keep a copy in memory. WebViewScriptAutoLoad rereads a JSON
 * list on each query and returns the entries whose app name and wildcard URL patterns match.
 */
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;

namespace Library
{
    /// <summary>
    /// A single instance for the whole process, reached through Instance, so every control it
    /// initializes shares one environment.
    /// </summary>
    public class WebView2Helper
    {
        /// <summary>
        /// Set only by a successful InitializeEnvironmentAsync and null until then.
        /// </summary>
        private CoreWebView2Environment _environment;
        /// <summary>
        /// Lets concurrent callers await the outcome of the initialization that is running; a
        /// TaskCompletionSource can be completed only once, so it is replaced after a failure.
        /// </summary>
        private TaskCompletionSource<bool> _initializationCompletionSource;
        private bool _isInitialized = false;
        private Microsoft.Web.WebView2.WinForms.WebView2 _webView;

        /// <summary>
        /// Private, so the only instance is the one the Lazy below creates.
        /// </summary>
        private WebView2Helper()
        {
            _initializationCompletionSource = new TaskCompletionSource<bool>();
        }

        //公共脚本
        public static string[] ScriptNeedHost = new string[] { "https://manager.vendor-portal.example/",
            "https://meeting.tencent.com/v2/cw/guide",
            "https://meeting.tencent.com/v2/cw/new",
            "https://meeting.tencent.com/v2/cw/appointment",
            "https://meeting.tencent.com/v2/cw/resvlist",
            "https://welink.huaweicloud.com"
        };

        /// <summary>
        /// GetScript builds its cache path from this whole URL minus the scheme, so the query
        /// suffix becomes part of the cached file's name.
        /// </summary>
        public static string MyJQueryUrl = "https://scripts.vendor-cdn.example/mybook/webview2/jquery-3.7.1.min.js?v=";
        public static string MyScriptUrl = "https://scripts.vendor-cdn.example/mybook/webview2/MyScript.js?v=";

        /// <summary>
        /// In-memory copies filled by GetMyScript and GetMyJQuery; an empty value counts as not
        /// loaded, so an empty result is fetched again on the next call.
        /// </summary>
        private static string _Myscript = string.Empty;
        private static string _MyJQuer = string.Empty;

        /// <summary>
        /// Lazy created with only a factory is thread-safe by default, so the constructor runs once
        /// even when Instance is first read on several threads.
        /// </summary>
        private static readonly Lazy<WebView2Helper> _instance =
           new Lazy<WebView2Helper>(() => new WebView2Helper());

        public static WebView2Helper Instance => _instance.Value;

        /// <summary>
        /// 检测 WebView2 是否已安装
        /// </summary>
        public static bool IsWebView2Installed()
        {
            try
            {
                // Only success or failure matters: the call throws
                // WebView2RuntimeNotFoundException when no runtime is present, and the version
                // string is discarded.
                CoreWebView2Environment.GetAvailableBrowserVersionString();
                return true;
            }
            catch (WebView2RuntimeNotFoundException)
            {
                return false;
            }
            catch (Exception ex)
            {
                Console.WriteLine("WebView2 检测异常: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 初始化 WebView2 环境（只需调用一次）
        /// </summary>
        public async Task InitializeEnvironmentAsync()
        {
            if (!IsWebView2Installed())
            {
                // If the runtime is missing, runs the bundled installer and blocks the calling
                // thread until it exits; if the installer cannot start, the method returns without
                // an environment, and GetEnvironment keeps throwing.
                var process = Common.BKFile.CallSoft(@"bin\MicrosoftEdgeWebView2Setup.exe", string.Empty);
                if (process != null)
                    process.WaitForExit();
                else
                    return;
            }

            // Later calls share the first call's outcome: they await the same task and either
            // return or rethrow its exception.
            if (_isInitialized)
            {
                await _initializationCompletionSource.Task;
                return;
            }

            // Marked before the first await, so a call made meanwhile waits for this one.
            _isInitialized = true;
            try
            {
                var options = new CoreWebView2EnvironmentOptions();
                // These Chromium switches apply to every browser process started from this
                // environment.
                options.AdditionalBrowserArguments = "--disable-features=ShareBetweenAppDirectories --disable-dev-shm-usage --disable-gpu";
                // 用户数据目录
                string userDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\SmSoft\WebView2";
                // Falls back to the application folder when the per-user folder does not already
                // exist; the per-user folder is never created here.
                if (!Directory.Exists(userDataFolder))
                    userDataFolder = Common.Info.AppPath;

                // A null browser folder makes WebView2 use the installed runtime instead of a
                // fixed-version copy.
                _environment = await CoreWebView2Environment.CreateAsync(null, userDataFolder, options);

                _initializationCompletionSource.SetResult(true);
            }
            catch (Exception ex)
            {
                // Waiting calls get this error; a later call starts over with a new source.
                _isInitialized = false;
                _initializationCompletionSource.SetException(ex);
                _initializationCompletionSource = new TaskCompletionSource<bool>();
                // A bare throw rethrows the original exception with its stack trace.
                throw;
            }
        }

        /// <summary>
        /// 异步初始化 WebView2（WinForms）
        /// </summary>
        public async Task InitializeWebViewAsync(Microsoft.Web.WebView2.WinForms.WebView2 webView)
        {
            // Attached before EnsureCoreWebView2Async, so the handler runs once this control's
            // core has started.
            webView.CoreWebView2InitializationCompleted += (s, e) =>
            {
                var core = webView.CoreWebView2;

                // Appends a version tag to the default user agent; for example, if AppV is "2.0",
                // the string ends with " DeskHelper/2.0".
                core.Settings.UserAgent = webView.CoreWebView2.Settings.UserAgent + " DeskHelper/"+Common.Info.AppV;

                // Checked in the order Word, Excel, PPT, and only the first non-null one counts,
                // so at most one host object and one copy of HostObject.js are added.
                if (Globals.WordApp != null)
                {
                    core.AddHostObjectToScript("Word", new Library.WebScript.Word());
                    // The path is relative to the process working directory; ReadAllText throws
                    // inside this handler if the file is missing.
                    core.AddScriptToExecuteOnDocumentCreatedAsync(File.ReadAllText(@"bin\WebView2\js\HostObject.js")); //文档处理注入
                }
                else if (Globals.XlsApp != null)
                {
                    core.AddHostObjectToScript("Excel", new Library.WebScript.Excel());
                    core.AddScriptToExecuteOnDocumentCreatedAsync(File.ReadAllText(@"bin\WebView2\js\HostObject.js")); //文档处理注入
                }
                else if (Globals.PPTApp != null)
                {
                    core.AddHostObjectToScript("PPT", new Library.WebScript.PPT());
                    core.AddScriptToExecuteOnDocumentCreatedAsync(File.ReadAllText(@"bin\WebView2\js\HostObject.js")); //文档处理注入
                }

                // base.js is added whether or not a host object was, and scripts added this way
                // run at the start of every new document, before the page's own scripts.
                core.AddScriptToExecuteOnDocumentCreatedAsync(File.ReadAllText(@"bin\WebView2\js\base.js")); //基础脚本注入
            };
            // If InitializeEnvironmentAsync has not completed, _environment is null and WebView2
            // creates a default environment for this control.
            await webView.EnsureCoreWebView2Async(_environment);
        }

        /// <summary>
        /// 异步初始化 WebView2（WPF）
        /// </summary>
        /// <param name="webView"></param>
        /// <returns></returns>
        public async Task InitializeWebViewWPFAsync(Microsoft.Web.WebView2.Wpf.WebView2 webView)
        {
            // Same steps as the WinForms version, applied to the WPF control.
            webView.CoreWebView2InitializationCompleted += (s, e) =>
            {
                var core = webView.CoreWebView2;

                core.Settings.UserAgent = webView.CoreWebView2.Settings.UserAgent + " DeskHelper/" + Common.Info.AppV;

                if (Globals.WordApp != null)
                {
                    core.AddHostObjectToScript("Word", new Library.WebScript.Word());
                    core.AddScriptToExecuteOnDocumentCreatedAsync(File.ReadAllText(@"bin\WebView2\js\HostObject.js")); //文档处理注入
                }
                else if (Globals.XlsApp != null)
                {
                    core.AddHostObjectToScript("Excel", new Library.WebScript.Excel());
                    core.AddScriptToExecuteOnDocumentCreatedAsync(File.ReadAllText(@"bin\WebView2\js\HostObject.js")); //文档处理注入
                }
                else if (Globals.PPTApp != null)
                {
                    core.AddHostObjectToScript("PPT", new Library.WebScript.PPT());
                    core.AddScriptToExecuteOnDocumentCreatedAsync(File.ReadAllText(@"bin\WebView2\js\HostObject.js")); //文档处理注入
                }

                core.AddScriptToExecuteOnDocumentCreatedAsync(File.ReadAllText(@"bin\WebView2\js\base.js")); //基础脚本注入
            };
            await webView.EnsureCoreWebView2Async(_environment);
        }

        /// <summary>
        /// 获取 WebView2 环境
        /// </summary>
        /// <returns>CoreWebView2Environment 实例</returns>
        /// <exception cref="InvalidOperationException">如果环境未初始化</exception>
        public CoreWebView2Environment GetEnvironment()
        {
            // While a start is still running there is no environment yet either.
            if (!_isInitialized || _environment == null)
            {
                throw new InvalidOperationException("WebView2 环境未初始化，请先调用 InitializeEnvironmentAsync。");
            }
            return _environment;
        }

        /// <summary>
        /// 清理资源
        /// </summary>
        public void Cleanup()
        {
            // The hosting form is looked up before the control is disposed, while the control
            // still has a parent, and is then disposed as well.
            if(_webView != null)
            {
                Form webForm = _webView.FindForm();
                _webView.Dispose();
                if (webForm != null)
                    webForm.Dispose();
                _webView = null;
            }
        }

        /// <summary>
        /// 判断是否为符合的域名
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        internal static bool ContainsDomain(string url)
        {
            string domainPattern = @"^[a-zA-Z0-9][a-zA-Z0-9-]{1,61}\.[a-zA-Z]{2,63}(\.[a-zA-Z]{2,63})?$";
            return new Regex(domainPattern).IsMatch(url);
        }

        /// <summary>
        /// 替换URL
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        internal static string ReplaceUrl(string url)
        {
            // Each placeholder is replaced everywhere it occurs, and unknown placeholders are left
            // as they are; {UID} takes the uuid value from the user section of the INI settings,
            // or empty if it is not set.
            url = url.Replace("{Version}", Common.Info.AppV);
            url = url.Replace("{AppPath}", Common.Info.AppPath);
            url = url.Replace("{UID}", Common.Ini.Gets("user", "uuid", string.Empty, string.Empty, string.Empty));
            return url;
        }

        /// <summary>
        /// 获取已保存的cookies
        /// </summary>
        /// <param name="wb"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        internal async static Task GetCookies(Microsoft.Web.WebView2.WinForms.WebView2 wb, string url)
        {
            string cookieTxt = string.Empty;
            // The matching cookies are joined as "name=value; " pairs, so cookies a=1 and b=2 give
            // "a=1; b=2; ", trailing separator included.
            List<CoreWebView2Cookie> cookies = await wb.CoreWebView2.CookieManager.GetCookiesAsync(url);
            if (cookies.Count > 0)
            {
                foreach (CoreWebView2Cookie cookie in cookies)
                {
                    cookieTxt += cookie.Name + "=" + cookie.Value + "; ";
                }
            }

            // Both stored values are overwritten even when no cookie was found.
            Auth.Cookie = cookieTxt;
            Common.Ini.SetCookie(cookieTxt);
        }

        /// <summary>
        /// 得到自定义JQ的String
        /// </summary>
        /// <returns></returns>
        internal static string GetMyJQuery()
        {
            // Only the first successful call downloads; later calls return the in-memory copy.
            if (!string.IsNullOrEmpty(_MyJQuer))
            {
                return _MyJQuer;
            }

            _MyJQuer = GetScript(MyJQueryUrl);

            return _MyJQuer;
        }

        /// <summary>
        /// 脚本文件
        /// </summary>
        /// <returns></returns>
        internal static string GetMyScript()
        {
            if (!string.IsNullOrEmpty(_Myscript))
            {
                return _Myscript;
            }

            _Myscript = GetScript(MyScriptUrl);

            return _Myscript;
        }

        /// <summary>
        /// 得到接口Json String
        /// </summary>
        /// <param name="url"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        internal static string GetScript(string url, string key = "")
        {
            // 下载过的脚本存在缓存目录中，按地址（去掉协议）存放
            string cache = Common.Info.CACHE_FOLDER + url.Substring(url.IndexOf("://") + 3);
            string response = File.Exists(cache) ? File.ReadAllText(cache) : string.Empty;

            if (string.IsNullOrEmpty(response))
            {
                try
                {
                    // Creates any folders named in the URL path before the file is written.
                    string folder = Path.GetDirectoryName(cache);
                    if (!Directory.Exists(folder))
                        Directory.CreateDirectory(folder);

                    // key is passed unchanged to the HTTP helper.
                    response = Common.Http.Get(url, key);

                    if (!string.IsNullOrEmpty(response))
                    {
                        // The replacements run before the text is cached, so a cache hit returns
                        // already-replaced text and the replacements are not applied again.
                        response = response.Replace("甲方科技", "乙方软件");
                        response = response.Replace("books.vendor-a.example", "www.vendor-b.example");
                        response = response.Replace("【甲方-AI智能】", "【乙方】");
                        response = response.Replace("【甲方】", "【乙方】");
                        // Empty responses are never written, so the next call tries the download
                        // again.
                        File.WriteAllText(cache, response);
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged and swallowed; the caller gets whatever response held,
                    // which is empty unless the download itself succeeded.
                    Common.Log.Err(ex, false);
                }
            }

            return response;
        }
    }

    /// <summary>
    /// Chooses page scripts from a JSON list stored under the application path.
    /// </summary>
    public class WebViewScriptAutoLoad
    {
        public WebViewScriptAutoLoad()
        {

        }

        private static readonly string _jsonFilePath = Common.Info.AppPath + "bin\\WebView2\\js\\AutoLoad.json";
        /// <summary>
        /// One entry of the JSON list, matched to it by property name. Matches holds wildcard URL
        /// patterns, and RequestStart and RequestComplate choose the stage the entry applies to;
        /// when the JSON leaves them out, the entry applies at completion only.
        /// </summary>
        public class ScriptItem
        {
            private string _name;
            private List<string> _matches;
            private string _app;
            private string _script;
            private bool _requestStart = false;
            private bool _requestComplate = true;

            public ScriptItem()
            {
            }

            public string Name { get => _name; set => _name = value; }
            public List<string> Matches { get => _matches; set => _matches = value; }
            public string App { get => _app; set => _app = value; }
            public string Script { get => _script; set => _script = value; }
            public bool RequestStart { get => _requestStart; set => _requestStart = value; }
            public bool RequestComplate { get => _requestComplate; set => _requestComplate = value; }
        }

        private string _Myscript = string.Empty;

        /// <summary>
        /// Replaced on every GetScriptsForUrl call, so edits to the JSON file take effect at the
        /// next lookup.
        /// </summary>
        private static List<ScriptItem> _Scripts = null;

        private static List<ScriptItem> LoadScripts()
        {
            try
            {
                // A missing file is created containing an empty JSON array.
                if (!File.Exists(_jsonFilePath))
                {
                    using (StreamWriter sw = new StreamWriter(_jsonFilePath))
                    {
                        sw.Write("[]");
                    }
                    return new List<ScriptItem>();
                }

                string json = File.ReadAllText(_jsonFilePath);
                var settings = new Newtonsoft.Json.JsonSerializerSettings
                {
                    MissingMemberHandling = Newtonsoft.Json.MissingMemberHandling.Ignore // 设置为忽略缺失字段
                };
                // Unknown JSON properties are ignored, and properties that are absent keep their
                // ScriptItem defaults.
                return Newtonsoft.Json.JsonConvert.DeserializeObject<List<ScriptItem>>(json, settings);
            }
            catch (Exception ex)
            {
                // On any read or parse failure, the error is logged and the file is reset to an
                // empty array, so a malformed list is discarded rather than read again.
                Common.Log.Err(ex, false);
                using (StreamWriter sw = new StreamWriter(_jsonFilePath))
                {
                    sw.Write("[]");
                }
                return new List<ScriptItem>();
            }
        }

        public static List<ScriptItem> GetScriptsForUrl(string currentUrl, string App, bool Start = false, bool Completed = true)
        {
            _Scripts = LoadScripts();

            var matchedScripts = new List<ScriptItem>();
            foreach (var scriptEntry in _Scripts)
            {
                // App is matched by substring: an entry whose App is "Word,Excel" is selected for
                // App "Excel".
                if (!scriptEntry.App.Contains(App))
                    continue;

                foreach (var pattern in scriptEntry.Matches)
                {
                    // With Start true and Completed false, only RequestStart entries qualify; the
                    // default arguments (false, true) select RequestComplate entries. The break
                    // ensures each entry is added at most once, at its first matching pattern.
                    if (MatchesPattern(currentUrl, pattern) && (Start && scriptEntry.RequestStart || Completed && scriptEntry.RequestComplate))
                    {
                        matchedScripts.Add(scriptEntry);
                        break;
                    }
                }
            }
            return matchedScripts;
        }

        static bool MatchesPattern(string url, string pattern)
        {
            // 将通配符模式转换为正则表达式
            string regexPattern = "^" + Regex.Escape(pattern).Replace("\\*", ".*") + "$";
            return Regex.IsMatch(url, regexPattern);
        }
    }
}
