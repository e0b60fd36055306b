/*
 * Static state shared by the whole add-in: the host Office application references, the ribbon, the
 * document interface and a synchronization context. Start reads the installed version from the
 * registry, marks the add-in as running and captures the context of the thread that calls it.
 * RunOnSAT uses that context to bring work onto an STA thread, and RefreshRibbon relies on it to
 * invalidate the ribbon. The app getters check Word, then Excel, then PowerPoint, and the first
 * reference that is set wins.
 */
namespace Library
{
    /// <summary>
    /// 全局变量类
    /// 存储插件运行时的全局状态和对象引用
    /// </summary>
    public class Globals
    {
        /// <summary>
        /// 加载项对象
        /// Office插件的全局引用
        /// </summary>
        public static object Addin = null;

        /// <summary>
        /// Word应用程序对象
        /// </summary>
        public static Microsoft.Office.Interop.Word.Application WordApp = null;

        /// <summary>
        /// 配置文件路径
        /// </summary>
        public static string Ps = Library.Common.Info.AppPath + @"\System.ini";

        /// <summary>
        /// Excel应用程序对象
        /// </summary>
        public static Microsoft.Office.Interop.Excel.Application XlsApp = null;

        /// <summary>
        /// PowerPoint应用程序对象
        /// </summary>
        public static Microsoft.Office.Interop.PowerPoint.Application PPTApp = null;

        /// <summary>
        /// Ribbon界面对象
        /// </summary>
        public static Microsoft.Office.Core.IRibbonUI UI = null;

        /// <summary>
        /// 文档处理接口对象
        /// </summary>
        public static IDocument iDocument = null;

        /// <summary>
        /// 当前软件名称
        /// </summary>
        public static string Soft = System.Windows.Forms.Application.ProductName;

        /// <summary>
        /// 同步上下文
        /// </summary>
        public static System.Threading.SynchronizationContext SATContext = null;

        /// <summary>
        /// 运行状态标志
        /// </summary>
        public static bool IsRunning = false;

        /// <summary>
        /// 启动插件
        /// 初始化插件运行环境
        /// </summary>
        public static void Start()
        {
            // The version is read before IsRunning is set; a failed read only logs and does not
            // stop startup.
            Globals.GetVersionInSoftList();
            Globals.IsRunning = true;
            // The context is captured on the thread calling Start, so Start should run on the
            // add-in's UI thread.
            Globals.EnsureSatContext();
        }

        /// <summary>
        /// 确保同步上下文已创建
        /// </summary>
        private static void EnsureSatContext()
        {
            // Only the first capture counts; later calls keep the stored context even when made
            // from other threads.
            if (Globals.SATContext == null)
            {
                Globals.SATContext = System.Threading.SynchronizationContext.Current;
                if (Globals.SATContext == null)
                {
                    // A thread with no current context gets a new Windows Forms context bound to
                    // that calling thread.
                    Globals.SATContext = new System.Windows.Forms.WindowsFormsSynchronizationContext();
                }
            }
        }

        /// <summary>
        /// 关闭插件
        /// 清理资源并停止运行
        /// </summary>
        public static void Shutdown()
        {
            Globals.CleanThread();
            Globals.IsRunning = false;
        }

        /// <summary>
        /// 清理线程
        /// </summary>
        public static void CleanThread()
        {
        }

        /// <summary>
        /// 在STA线程执行
        /// </summary>
        public static void RunOnSAT(System.Action action)
        {
            // The action is wrapped so it fits the SendOrPostCallback signature, which takes an
            // object state argument.
            SatActionHolder syncWrapper = new SatActionHolder
            {
                Callback = action
            };
            try
            {
                // If Start was never called, the context is captured lazily from whichever thread
                // calls here first.
                if (Globals.SATContext == null)
                {
                    Globals.EnsureSatContext();
                }
                // Any STA thread runs the action inline; it is not checked against the thread the
                // context belongs to.
                if ((System.Threading.Thread.CurrentThread.GetApartmentState() == System.Threading.ApartmentState.STA))
                {
                    syncWrapper.Callback();
                }
                else
                {
                    System.Threading.SynchronizationContext context = Globals.SATContext;
                    if (context != null)
                    {
                        // Send is synchronous, so the caller blocks until the action has finished
                        // on the context's thread.
                        context.Send(new System.Threading.SendOrPostCallback(syncWrapper.RunCallback), null);
                    }
                }
            }
            catch (System.Exception exception)
            {
                // Exceptions from the action or from marshaling are logged with the true flag and
                // never reach the caller.
                Library.Common.Log.Err(exception, true);
            }
        }

        /// <summary>
        /// 从安装列表获取版本
        /// </summary>
        public static string GetVersionInSoftList()
        {
            try
            {
                // The key is looked up under the current user's uninstall entries, not the
                // machine-wide ones.
                using (Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\MyOffice"))
                {
                    if (registryKey != null)
                    {
                        object value = registryKey.GetValue("DisplayVersion");
                        if (value != null)
                        {
                            // A found version is also stored in Info.AppV; on every empty return
                            // AppV keeps its previous value.
                            Library.Common.Info.AppV = value.ToString();
                            System.Console.WriteLine(string.Format("获取到的版本：{0}", value));
                            return Library.Common.Info.AppV;
                        }
                    }
                }
                // A missing key or a missing DisplayVersion value both yield an empty string.
                return string.Empty;
            }
            catch (System.Exception exception)
            {
                Library.Common.Log.Err(exception, false);
                return string.Empty;
            }
        }

        /// <summary>
        /// 刷新Ribbon
        /// </summary>
        public static void RefreshRibbon()
        {
            // The delegate is created once and cached in PendingRefresh, so repeated refreshes
            // reuse the same Action.
            System.Action action = RibbonInvalidator.PendingRefresh ?? (RibbonInvalidator.PendingRefresh = new System.Action(RibbonInvalidator.Instance.InvalidateRibbon));
            Globals.RunOnSAT(action);
        }

        /// <summary>
        /// 让网页浏览器控件打开URL
        /// </summary>
        public static void NavigateUrl(System.Windows.Forms.Control Control, string Url)
        {
            ((dynamic)Control).Navigate(Url);
        }

        /// <summary>
        /// 在默认浏览器中打开URL
        /// </summary>
        public static void WebOpen(string OldUrl)
        {
            ScriptHost.GetProxy().aej(ScriptHost.OpenResourceStream(), "", new object[]
            {
            OldUrl
            });
        }

        /// <summary>
        /// 显示窗体（可带Type、Title、Url）
        /// </summary>
        public static void ShowForm(System.Windows.Forms.Form _Form, int Type = 1, string Title = "", string Url = "")
        {
            ScriptHost.GetProxy().aej(ScriptHost.OpenResourceStream(), "", new object[]
            {
            _Form,
            Type,
            Title,
            Url
            });
        }

        /// <summary>
        /// 判断当前是否为WPS（WPS时提示不支持）
        /// </summary>
        public static bool NoWPS()
        {
            // Soft is the running product's name; the substring test is case-sensitive.
            if (Globals.Soft.Contains("WPS"))
            {
                Library.Common.CToast.Alert("当前程序不支持ＷＰＳ", "温馨提示");
                // True means "stop": the user has already been alerted, and the caller is expected
                // to abort.
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取Office应用程序对象
        /// </summary>
        public static object GetApp()
        {
            // Only one host is expected to be set; if several were, Word would take precedence.
            if (Globals.WordApp != null) return Globals.WordApp;
            if (Globals.XlsApp != null) return Globals.XlsApp;
            if (Globals.PPTApp != null) return Globals.PPTApp;
            return null;
        }

        /// <summary>
        /// 获取活动文档
        /// </summary>
        public static object GetActiveDocument()
        {
            // Word and PowerPoint throw for the active document when none is open.
            if (Globals.WordApp != null) return Globals.WordApp.Documents.Count > 0 ? Globals.WordApp.ActiveDocument : null;
            // Excel's ActiveWorkbook is returned without a count check; it is null when no
            // workbook is open.
            if (Globals.XlsApp != null) return Globals.XlsApp.ActiveWorkbook;
            if (Globals.PPTApp != null) return Globals.PPTApp.Presentations.Count > 0 ? Globals.PPTApp.ActivePresentation : null;
            return null;
        }

        /// <summary>
        /// 判断输入是否取消
        /// </summary>
        internal static bool IsInputCancel(object e)
        {
            // Null or a boxed false counts as a cancel, which is what Excel's InputBox returns.
            // Other values, such as 0 or an empty string, are treated as input.
            return e == null || (e.GetType().Name == "Boolean" && (bool)e == false);
        }

        /// <summary>
        /// 获取Office版本
        /// </summary>
        internal static string GetOfficeVersion()
        {
            // Returns the Version string of the first host that is set, or an empty string when
            // none is.
            if (Globals.WordApp != null) return Globals.WordApp.Version;
            if (Globals.XlsApp != null) return Globals.XlsApp.Version;
            if (Globals.PPTApp != null) return Globals.PPTApp.Version;
            return "";
        }

        /// <summary>
        /// 更新：将安装程序复制到临时目录并以管理员身份运行
        /// </summary>
        internal static void Update()
        {
            try
            {
                string src = Library.Common.Info.AppPath + "\\Setup.exe";
                // A missing installer alerts the user and returns without copying or starting
                // anything.
                if (!System.IO.File.Exists(src)) { Library.Common.CToast.Alert("最新版本下载出错，请尝试下载安装包", "温馨提示"); return; }
                string tmp = Library.Common.BKFile.CreateTempDir();
                // The installer is copied into a fresh temp folder, overwriting any copy already
                // there, and started from that copy.
                System.IO.File.Copy(src, tmp + "\\Setup.exe", true);
                var psi = new System.Diagnostics.ProcessStartInfo(tmp + "\\Setup.exe");
                // The "runas" verb with shell execute asks Windows for elevation. If the user
                // declines, Process.Start throws, and the exception is logged below.
                psi.UseShellExecute = true; psi.Verb = ("runas");
                System.Diagnostics.Process.Start(psi);
            }
            catch (System.Exception ex) { Library.Common.Log.Err(ex, true); }
        }

        [System.Serializable]
        private sealed class RibbonInvalidator
        {
            public static System.Action PendingRefresh;

            /// <summary>
            /// A single shared instance provides the target of the cached refresh delegate.
            /// </summary>
            public static readonly RibbonInvalidator Instance = new RibbonInvalidator();
            internal void InvalidateRibbon()
            {
                // Before the ribbon has been assigned, a refresh does nothing.
                if (Globals.UI != null) Globals.UI.Invalidate();
            }
        }

        private sealed class SatActionHolder
        {
            public System.Action Callback;
            internal void RunCallback(object state)
            {
                // The state argument passed by Send is ignored; only the stored callback runs.
                this.Callback();
            }
        }
    }
}
