/*
 * Hosts a WebView2 browser in a form that works alongside Word, Excel or PowerPoint, showing the
 * page title in an address box and swapping it for the URL while the box is edited. The
 * constructor builds the controls and starts asynchronous browser setup, after which CoreWebView2
 * events are wired; Load restores the saved position and size from an Ini section and creates the
 * long-press timer that turns a held close button into a maximize toggle. A menu button offers two
 * page exports, each posted back to the UI context: a stitched full-page PNG inserted into the
 * active Office host, and a PDF written to a chosen folder. Closing writes the window bounds back
 * to the Ini section, and a nested class holds context-menu actions that run scripts or copy page
 * images, videos and selected text into the Office document.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Windows.Forms;
using Library.Common;
using Library.WebScript;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Interop.PowerPoint;
using System.Collections.Generic;
using Library.WPF;
using System.Diagnostics;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using Microsoft.Web.WebView2.Core;
using AntdUI;
using Button = AntdUI.Button;
using static Library.Common.Stylesheet;
using Application = Microsoft.Office.Interop.Excel.Application;
using Microsoft.Web.WebView2.WinForms;
using Color = System.Drawing.Color;
using Size = System.Drawing.Size;
using Point = System.Drawing.Point;
using Font = System.Drawing.Font;
using FontStyle = System.Drawing.FontStyle;

namespace Library.Forms
{
    internal partial class WebView2 : BKBaseWindow
    {
        /// <summary>
        /// Text shown in the address box when it is not being edited: the document title once
        /// known, otherwise the URL set when navigation starts.
        /// </summary>
        string title = string.Empty;
        /// <summary>
        /// Address of the latest navigation; txtUrl_Click shows it while editing and blanks the box
        /// for about:blank pages.
        /// </summary>
        string url = string.Empty;
        /// <summary>
        /// Created in Main_Load with a 500 ms interval; a tick while the close button is still held
        /// counts as a long press.
        /// </summary>
        System.Windows.Forms.Timer timer;
        /// <summary>
        /// True only between a press on the close button and its release or the pointer leaving the
        /// button.
        /// </summary>
        bool mouseDown = false;
        /// <summary>
        /// Set by a long press so the Click that follows the release does not close the window;
        /// each new press clears it.
        /// </summary>
        bool IsMax = false;
        /// <summary>
        /// Spacings of 10, 30 and 3 scaled for the display by GetDpiSize; _space1 also sets the
        /// menu item heights.
        /// </summary>
        int _space1= Library.Common.BKScreen.GetDpiSize(10);
        int _space2 = Library.Common.BKScreen.GetDpiSize(30);
        int _space3 = Library.Common.BKScreen.GetDpiSize(3);

        private System.ComponentModel.IContainer components = null;
        private Button btnGoback;
        private Button btnCancel;
        private AntdUI.Input txtUrl;
        private Button btnMenu;
        private Button btnClose;
        /// <summary>
        /// Internal so the nested ContextMenuActions can reach the browser through its owner form.
        /// </summary>
        internal Microsoft.Web.WebView2.WinForms.WebView2 webView21;
        private Button btnCheckUrl;

        /// <summary>
        /// LoadWindow is async void, so the constructor returns before the browser is ready;
        /// CoreWebView2 handlers are attached only once initialization completes.
        /// </summary>
        public WebView2()
        {
            
            InitializeComponent();
            // 加载窗口
            LoadWindow();

        }

        /// <summary>
        /// Only a top-level window restores its saved place; each Ini read defaults to the current
        /// value, so a missing key leaves the designer location and size unchanged.
        /// </summary>
        private void Main_Load(object? sender, EventArgs e)
        {
            Trace.WriteLine($"Form.TopLevel:{TopLevel}");
            if (TopLevel)
            {
                Location = new System.Drawing.Point(Library.Common.BKMath.Str2Int(Library.Common.Ini.Gets(WindowPosistion, "StartPosX", Location.X.ToString())),
                                         Library.Common.BKMath.Str2Int(Library.Common.Ini.Gets(WindowPosistion, "StartPosY", Location.Y.ToString())));

                Size = new System.Drawing.Size(Library.Common.BKMath.Str2Int(Library.Common.Ini.Gets(WindowPosistion, Stylesheet.WindowWidth, Width.ToString())),
Library.Common.BKMath.Str2Int(Library.Common.Ini.Gets(WindowPosistion, Stylesheet.WindowHeight, Height.ToString())));
            }
            SetControlPosition();

            // The timer is only created here; MouseDown_Click starts it.
            timer = new System.Windows.Forms.Timer();
            timer.Interval = 500;  // 设置时间间隔为500毫秒
            timer.Tick += new EventHandler(LongPressTimer_Tick);  // 当 Timer 事件触发时，调用 LongPressTimer_Tick 方法
        }

        /// <summary>
        /// CoreWebView2 is null until WebView2Helper finishes initializing the control, so the
        /// settings and event hookups must come after the await.
        /// </summary>
        private async void LoadWindow()
        {
            await WebView2Helper.Instance.InitializeWebViewAsync(webView21);
            webView21.CoreWebView2.Settings.IsScriptEnabled = true;
            webView21.CoreWebView2.NewWindowRequested += CoreWebView2_NewWindowRequested;
            webView21.CoreWebView2.DocumentTitleChanged += CoreWebView2_DocumentTitleChanged;
            webView21.CoreWebView2.ContextMenuRequested += CoreWebView2_ContextMenuRequested;

        }

        /// <summary>
        /// Setting Handled stops WebView2 from opening its own popup. A URI lacking the fixed host
        /// string replaces the current page in this window; one containing it opens in a fresh
        /// WebView2 form, which runs its own browser initialization.
        /// </summary>
        private void CoreWebView2_NewWindowRequested(object? sender, CoreWebView2NewWindowRequestedEventArgs e)
        {
                if (e.Uri.IndexOf("when.zenlania.com") == -1)
                {
                    e.Handled = true;
                    webView21.Source = new Uri(e.Uri);
            }
                else
                {
                    e.Handled = true;
                    WebView2 web = new WebView2();
                    web.Navigate(e.Uri);
                    web.Show();
                }
       }

        /// <summary>
        /// Setting Source starts navigation; new Uri throws UriFormatException for a relative or
        /// malformed string, and that exception reaches the caller.
        /// </summary>
        public void Navigate(string url)
        {
            webView21.Source = new Uri(url);
        }

        /// <summary>
        /// Creates and navigates a form without showing it; the caller decides when to call Show.
        /// </summary>
        public static WebView2 NewWindow(string url)
        {
            var web = new WebView2();
            web.Navigate(url);
            return web;
        }
        /// <summary>
        /// Click also fires after a long press on this button; IsMax, set by LongPressTimer_Tick,
        /// turns that Click into a no-op, so the window is maximized or restored instead of closed.
        /// </summary>
        private void Close_Click(object sender, EventArgs e)
        {
            if (IsMax)
            {
                return;
            }
            Trace.WriteLine("Close:MainWindow");
            this.Close();
        }

        /// <summary>
        /// Leaves the address box alone while it has focus so the title never overwrites an address
        /// being typed; title is still updated for txtUrl_Leave to restore.
        /// </summary>
        private void CoreWebView2_DocumentTitleChanged(object? sender, object? e)
        {
            title = webView21.CoreWebView2.DocumentTitle;
            if (!txtUrl.Focused)
            {
                txtUrl.Text = title;
                txtUrl.TextAlign = HorizontalAlignment.Center;
            }
        }

        /// <summary>
        /// Each navigation shows its URL and swaps btnCheckUrl (reload) for btnCancel (stop), two
        /// buttons placed at the same spot.
        /// </summary>
        private void webView21_NavigationStarting(object? sender, CoreWebView2NavigationStartingEventArgs e)
        {
            url = e.Uri;
            title = url;
            txtUrl.Text = url;
            btnCheckUrl.Visible = false;
            btnCancel.Visible = true;
        }

        /// <summary>
        /// Entering the box swaps the centered title for the left-aligned URL; any URL containing
        /// about:blank gives an empty box to type into.
        /// </summary>
        private void txtUrl_Click(object sender, EventArgs e)
        {
            if (url.IndexOf("about:blank") == -1)
            {
                txtUrl.Text = url;
            }
            else
            {
                txtUrl.Text = string.Empty;   
            }
            txtUrl.TextAlign = HorizontalAlignment.Left;
        }

        /// <summary>
        /// Also wired to clicks on the browser and on the form, so clicking away restores the
        /// centered title.
        /// </summary>
        private void txtUrl_Leave(object sender, EventArgs e)
        {
            txtUrl.TextAlign = HorizontalAlignment.Center;
            txtUrl.Text = title;
        }   

        private void Stop_Click(object sender, EventArgs e)
        {
            webView21.Stop();
        }

        private void Reload_Click(object sender, EventArgs e)
        {
            webView21.Reload();
        }

        private void Goback_Click(object sender, EventArgs e)
        {
            webView21.GoBack();
        }

        private void MaximizeWindow(object? sender, PaintEventArgs e)
        {
        }

        /// <summary>
        /// Toggles between maximized and normal only for a top-level window; an embedded one is
        /// left as it is.
        /// </summary>
        private void DoubleClickHandler(object sender, MouseEventArgs e)
        {
            if (this.TopLevel)
            {
                if (WindowState == FormWindowState.Normal)
                {
                    WindowState = FormWindowState.Maximized;
                }
                else
                {
                    WindowState = FormWindowState.Normal;
                }
            }
        }

        private void MouseDown_Click(object sender, MouseEventArgs e)
        {
            mouseDown = true;
            IsMax = false;
            timer.Start();  // 开始计时
        }

        /// <summary>
        /// Releasing before the 500 ms tick stops the timer, so the Click that follows closes the
        /// window as usual.
        /// </summary>
        private void MouseUp_Click(object sender, MouseEventArgs e)
        {
            mouseDown = false;
            // 如果计时未超过500毫秒，则是单击事件
            timer.Stop();
        }

        /// <summary>
        /// Moving off the button also cancels a pending long press.
        /// </summary>
        private void mouseleavehandler(object sender, EventArgs e)
        {
            mouseDown = false;
            timer.Stop();
        }

        /// <summary>
        /// The mouseDown check guards against a tick that was already queued when the button was
        /// released; stopping the timer keeps it to one toggle per press.
        /// </summary>
        private void LongPressTimer_Tick(object sender, EventArgs e)
        {
            if (mouseDown)
            {
                // 如果计时器正在运行，说明鼠标已经按下500毫秒以上，这是一个长按事件
                timer.Stop();
                IsMax = true;
                ToggleMaximized();
            }
        }
        /// <summary>
        /// Same toggle as DoubleClickHandler, reached through a long press on the close button.
        /// </summary>
        private void ToggleMaximized()
        {
            if (this.TopLevel)
            {
                if (WindowState == FormWindowState.Normal)
                {
                    WindowState = FormWindowState.Maximized;
                }
                else
                {
                    WindowState = FormWindowState.Normal;
                }
            }
        }

        private void GetCurrentPos(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Keeps the layout in step with the window size; Main_Load calls the same method once at
        /// start.
        /// </summary>
        private void Main_Resize(object sender, EventArgs e)
        {
            SetControlPosition();
        }

        /// <summary>
        /// Builds a new two-item menu under btnMenu on each click. The item handlers post the
        /// export to the UI SynchronizationContext captured here instead of running it inline, so
        /// it runs after the click handling returns; errors while building or showing the menu go
        /// to Log.Err.
        /// </summary>
        private void contentmenu_Click(object? sender, EventArgs e)
        {
            try
            {
                 SynchronizationContext context = SynchronizationContext.Current;

                 ContextMenuStrip cms = new ContextMenuStrip();

                ToolStripMenuItem toutputPDF = new ToolStripMenuItem("整页截图");

                ToolStripMenuItem tcaptureToDocumentAsPicture = new ToolStripMenuItem("截图保存为图片");

                // Heights are DPI-scaled through _space1: four times and two times that spacing.
                toutputPDF.Height = 4 * this._space1;

                tcaptureToDocumentAsPicture.Height = 2 * this._space1;

                // 将菜单项添加到右键菜单
                cms.Items.AddRange(new ToolStripItem[] { toutputPDF, tcaptureToDocumentAsPicture });

                // 给菜单项添加菜单
                toutputPDF.Click += delegate (object? i, EventArgs j)
                {
                    // The first item posts CapturePageCallback, which stitches a full-page PNG and
                    // inserts it into the Office host.
                    context.Post(new SendOrPostCallback(CapturePageCallback),null);
                };

                tcaptureToDocumentAsPicture.Click += delegate (object? i, EventArgs j)
                {
                    // The second item posts PrintPageCallback, which saves the page as a PDF.
                    context.Post(new SendOrPostCallback(PrintPageCallback),null);
                };

                cms.Items.Add(toutputPDF);

                cms.Items.Add(tcaptureToDocumentAsPicture);

                // The menu is made anew on each click, so it is disposed once it has closed.
                cms.Closed += delegate { context.Post(_ => cms.Dispose(), null); };
                // Opens the menu at the button's bottom-left corner.
                cms.Show(btnMenu, new Point(0, btnMenu.Height));

            }
            catch (Exception ex)
            {
                Library.Common.Log.Err(ex,true);
            }
        }

        /// <summary>
        /// Invoke runs the capture on the UI thread, where the WebView2 calls must be made.
        /// </summary>
        private void CapturePage_Click(object sender, EventArgs e)
        {
            Invoke(new System.Action(CapturePage));
        }

        private void PrintPage_Click(object sender, EventArgs e)
        {
            Invoke(new System.Action(PrintPage));
        }

        /// <summary>
        /// Asks for a folder, names the file from a 14-digit timestamp plus .pdf, and prints the
        /// whole page into it with backgrounds. Cancelling the dialog does nothing, and any
        /// exception is passed to Log.Err.
        /// </summary>
        private async void page2pic()
        {
            try
            {

            var currentTime = DateTime.Now;
            string dt = currentTime.ToString("yyyyMMddHHmmss")+".pdf";

            var path = new FolderBrowserDialog();

            path.Description = "请选择你要保存PDF的目录";

            if (path.ShowDialog() == DialogResult.OK)
            {
                dt = Path.Combine(path.SelectedPath, dt);
                // ExecuteScriptAsync returns the result as JSON, here a bare whole number because
                // of Math.floor, which Convert.ToInt32 can parse.
                int totalHeight = Convert.ToInt32(await webView21.CoreWebView2.ExecuteScriptAsync("Math.floor(document.documentElement.scrollHeight)"));
                // Walks the page in 20-pixel steps so content that loads on scroll gets rendered,
                // then returns to the top and waits a second before printing.
                for (int scrollY = 0; scrollY <= totalHeight; scrollY += 20)
                {
                    await webView21.CoreWebView2.ExecuteScriptAsync($"window.scrollTo(0, {scrollY})");
                    await System.Threading.Tasks.Task.Delay(1);
                }
                await webView21.CoreWebView2.ExecuteScriptAsync($"window.scrollTo(0, 0)");
                await System.Threading.Tasks.Task.Delay(1000);
                var printsettings = webView21.CoreWebView2.Environment.CreatePrintSettings();
                printsettings.ShouldPrintBackgrounds = true;
                await webView21.CoreWebView2.PrintToPdfAsync(dt, printsettings);
                CToast.Success("导出PDF成功");
                dt = null;
            }
            }
            catch (Exception ex)
            {
                Log.Err(ex, true);
            }
        }

        /// <summary>
        /// Measures the page height, scrolls through it once, then captures it one viewport at a
        /// time into a single bitmap. The bitmap is saved as a PNG in a temp folder and inserted
        /// into the first open Office host, checked in the order Word, Excel, PowerPoint. A Loading
        /// overlay reports progress and is hidden in finally, whether the capture succeeds or
        /// fails.
        /// </summary>
        private async System.Threading.Tasks.Task<Bitmap> web2pic()
        {
            Bitmap bitmap = null;
            try
            {
                Library.Common.Loading.Show("正在计算页面高度");
                // The page height is in CSS pixels while bitmap rows are device pixels, so the
                // bitmap height and every draw offset pass through GetDpiSize.
                int totalHeight = Convert.ToInt32(await webView21.CoreWebView2.ExecuteScriptAsync("Math.floor(document.documentElement.scrollHeight)"));
                Library.Common.Loading.Show("正在加载页面内容");
                Trace.WriteLine($"PageHeight:{totalHeight}");
                // Scrolling in 50-pixel steps lets content that appears on scroll load before the
                // captures.
                for (int scrollY = 0; scrollY <= totalHeight; scrollY += 50)
                {
                    await webView21.CoreWebView2.ExecuteScriptAsync($"window.scrollTo(0, {scrollY})");
                    await System.Threading.Tasks.Task.Delay(1);
                }

                // 创建一个 Bitmap 对象，宽度与 WebView2 相同，高度是预期的总高度
                bitmap = new Bitmap(webView21.Width, Library.Common.BKScreen.GetDpiSize(totalHeight));
                Library.Common.Loading.Show("开始处理Web页面滚动");
                // One step is the control's height in page pixels: its screen height over the
                // display scale (GetDpiSize(100) is the scale in percent, e.g. 125).
                int step = webView21.Height * 100 / Library.Common.BKScreen.GetDpiSize(100);
                // Example at 125% with a 750-pixel control: step is 750*100/125 = 600. On a
                // 1500-pixel page the captures are taken at 0 and 600, then at 1200, where the
                // browser can only scroll to 900, the page height less one viewport. The remainder
                // of 300 is under 600, so scrollY becomes 1200-600+300 = 900 and the shot is drawn
                // at GetDpiSize(900); the next step reaches 1500 and ends the loop.
                for (int scrollY = 0; scrollY < totalHeight; scrollY += step)
                {
                    // 滚动 WebView2 控件的内容
                    string script = $"window.scrollTo(0, {scrollY})";
                    await webView21.CoreWebView2.ExecuteScriptAsync(script);
                    // Half a second lets the page repaint at its new position before the preview
                    // is taken.
                    await System.Threading.Tasks.Task.Delay(500);
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        // 截取 WebView2 控件的当前视图
                        await webView21.CoreWebView2.CapturePreviewAsync(CoreWebView2CapturePreviewImageFormat.Png, memoryStream);

                        if(totalHeight - scrollY < step)
                        {
                            scrollY = scrollY - step + (totalHeight - scrollY);
                        }

                        using (Bitmap tempBitmap = new Bitmap(memoryStream))
                        {
                            // 将临时 Bitmap 对象绘制到最终的 Bitmap 对象上
                            using (Graphics graphics = Graphics.FromImage(bitmap))
                            {
                                graphics.DrawImage(tempBitmap, new System.Drawing.Point(0, Library.Common.BKScreen.GetDpiSize(scrollY)));
                            }
                        }
                    }
                }

                // The PNG goes into a folder from BKFile.CreateTempDir under a timestamped name.
                string text = Library.Common.BKFile.CreateTempDir();
                var currentTime = DateTime.Now;
                string file = Path.Combine(text, "page" + currentTime.ToString("yyyyMMddHHmmss") + ".png");
              
                bitmap.Save(file, ImageFormat.Png);

                // The picture is embedded, not linked, so it stays when the temp file is gone.
                if (Globals.WordApp != null)
                {
                    object linkToFile = MsoTriState.msoFalse;
                    object saveWithDocument = MsoTriState.msoTrue;
                    // Word puts the picture inline at the current selection.
                    object range = Globals.WordApp.Selection.Range;
                    Globals.WordApp.Selection.InlineShapes.AddPicture(file, ref linkToFile, ref saveWithDocument, ref range);
                }
                else if (Globals.XlsApp != null)
                {
                    // Excel places it at the sheet's top-left corner; a width and height of -1
                    // keep the picture's own size.
                    var objectshape = Globals.XlsApp.ActiveSheet.Shapes.AddPicture(file, MsoTriState.msoFalse, MsoTriState.msoTrue, 0, 0, -1, -1);
                    objectshape.Visible = MsoTriState.msoTrue;
                }
                else if (Globals.PPTApp != null)
                {
                    // PowerPoint adds it to the slide shown in the active window, at the top-left
                    // corner and at its own size.
                    Globals.PPTApp.ActiveWindow.View.Slide.Shapes.AddPicture(file, MsoTriState.msoFalse, MsoTriState.msoTrue, 0, 0, -1, -1);
                }
                CToast.Success("截图成功");
                // Disposed and cleared here so the finally block does not dispose it a second
                // time.
                bitmap.Dispose();
                bitmap = null;
            }
            catch (Exception ex)
            {
                Log.Err(ex, true);
            }
            finally
            {
                Library.Common.Loading.Hide();
                // A failure after the page bitmap was made releases it too.
                bitmap?.Dispose();
            }
            return null;
        }

        /// <summary>
        /// Saves bounds only for a top-level window in normal state. The position is skipped when X
        /// or Y equals 100, the designer start point. The size is written only when the width is
        /// not 1200, the height is not 960 and the form has no parent.
        /// </summary>
        private void Main_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (TopLevel)
            {
                if (WindowState == FormWindowState.Minimized || WindowState == FormWindowState.Maximized)
                {
                    return;
                }
                if (Location.X != 100 && Location.Y != 100)
                {
                    Library.Common.Ini.Sets(WindowPosistion, "StartPosX", Location.X.ToString(), string.Empty, false);
                    Library.Common.Ini.Sets(WindowPosistion, "StartPosY", Location.Y.ToString(), string.Empty, false);
                }
                Size size = Size;
                Trace.WriteLine(size.Width);
                Trace.WriteLine(size.Height);
                if (size.Width != 1200 && size.Height != 960 && Parent == null)
                {
                    Trace.WriteLine(string.Format("WindowSize:{0},{1}", size.Width, size.Height));
                    Library.Common.Ini.Sets(WindowPosistion, Stylesheet.WindowWidth, size.Width.ToString(), string.Empty, false);
                    Library.Common.Ini.Sets(WindowPosistion, Stylesheet.WindowHeight, size.Height.ToString(), string.Empty, false);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Places the controls at fixed designer coordinates and wires every event handler used
        /// above; Load and Resize then call SetControlPosition. btnCheckUrl and btnCancel share one
        /// position, and NavigationStarting shows one and hides the other.
        /// </summary>
        private void InitializeComponent()
        {
            btnGoback = new Button();
            btnCancel = new Button();
            txtUrl = new AntdUI.Input();
            btnMenu = new Button();
            btnClose = new Button();
            webView21 = new Microsoft.Web.WebView2.WinForms.WebView2();
            btnCheckUrl = new Button();
            ((System.ComponentModel.ISupportInitialize)webView21).BeginInit();
            SuspendLayout();
            // 
            // btnGoback
            // 
            btnGoback.Anchor = AnchorStyles.None;
            btnGoback.Enabled = false;
            btnGoback.Ghost = true;
            btnGoback.IconPosition = TAlignMini.None;
            btnGoback.IconRatio = 1F;
            btnGoback.IconSize = new Size(20, 20);
            btnGoback.IconSvg = "ArrowLeftOutlined";
            btnGoback.Location = new Point(310, 310);
            btnGoback.Name = "btnGoback";
            btnGoback.Radius = 2;
            btnGoback.Size = new Size(30, 30);
            btnGoback.TabIndex = 1;
            btnGoback.WaveSize = 0;
            btnGoback.Click += Goback_Click;
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.None;
            btnCancel.Ghost = true;
            btnCancel.IconPosition = TAlignMini.None;
            btnCancel.IconRatio = 1F;
            btnCancel.IconSize = new Size(20, 20);
            btnCancel.IconSvg = "CloseOutlined";
            btnCancel.Location = new Point(350, 310);
            btnCancel.Name = "btnCancel";
            btnCancel.Radius = 0;
            btnCancel.Size = new Size(30, 30);
            btnCancel.TabIndex = 2;
            btnCancel.WaveSize = 0;
            btnCancel.Click += Stop_Click;
            // 
            // txtUrl
            // 
            txtUrl.Anchor = AnchorStyles.None;
            txtUrl.Font = new Font("Microsoft YaHei UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            txtUrl.Location = new Point(390, 310);
            txtUrl.Name = "txtUrl";
            txtUrl.Size = new Size(424, 30);
            txtUrl.TabIndex = 0;
            txtUrl.WaveSize = 0;
            txtUrl.Click += txtUrl_Click;
            txtUrl.KeyDown += txtUrl_KeyDown;
            txtUrl.Leave += txtUrl_Leave;
            // 
            // btnMenu
            // 
            btnMenu.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnMenu.Ghost = true;
            btnMenu.IconPosition = TAlignMini.None;
            btnMenu.IconRatio = 1F;
            btnMenu.IconSize = new Size(20, 20);
            btnMenu.IconSvg = "MenuOutlined";
            btnMenu.Location = new Point(1120, 10);
            btnMenu.Name = "btnMenu";
            btnMenu.Radius = 2;
            btnMenu.Size = new Size(30, 30);
            btnMenu.TabIndex = 4;
            btnMenu.WaveSize = 0;
            btnMenu.Click += contentmenu_Click;
            // 
            // btnClose
            // 
            btnClose.Anchor = AnchorStyles.None;
            btnClose.ForeColor = Color.FromArgb(255, 87, 34);
            btnClose.Ghost = true;
            btnClose.IconPosition = TAlignMini.None;
            btnClose.IconRatio = 1F;
            btnClose.IconSize = new Size(20, 20);
            btnClose.IconSvg = "CloseCircleFilled";
            btnClose.Location = new Point(860, 310);
            btnClose.Name = "btnClose";
            btnClose.Radius = 15;
            btnClose.Size = new Size(30, 30);
            btnClose.TabIndex = 5;
            btnClose.WaveSize = 0;
            btnClose.Click += Close_Click;
            btnClose.MouseDown += MouseDown_Click;
            btnClose.MouseLeave += mouseleavehandler;
            btnClose.MouseUp += MouseUp_Click;
            // 
            // webView21
            // 
            webView21.AllowExternalDrop = true;
            webView21.Anchor = AnchorStyles.None;
            webView21.CreationProperties = null;
            webView21.DefaultBackgroundColor = Color.White;
            webView21.Location = new Point(304, 350);
            webView21.Name = "webView21";
            webView21.Size = new Size(592, 305);
            webView21.TabIndex = 1;
            webView21.ZoomFactor = 1D;
            webView21.NavigationStarting += webView21_NavigationStarting;
            webView21.NavigationCompleted += webView21_NavigationCompleted;
            webView21.ContentLoading += CoreWebView2_ContentLoading;
            webView21.Click += txtUrl_Leave;
            // 
            // btnCheckUrl
            // 
            btnCheckUrl.Anchor = AnchorStyles.None;
            btnCheckUrl.Ghost = true;
            btnCheckUrl.IconPosition = TAlignMini.None;
            btnCheckUrl.IconRatio = 1F;
            btnCheckUrl.IconSize = new Size(20, 20);
            btnCheckUrl.IconSvg = "ReloadOutlined";
            btnCheckUrl.Location = new Point(350, 310);
            btnCheckUrl.Name = "btnCheckUrl";
            btnCheckUrl.Radius = 2;
            btnCheckUrl.Size = new Size(30, 30);
            btnCheckUrl.TabIndex = 7;
            btnCheckUrl.WaveSize = 0;
            btnCheckUrl.Click += Reload_Click;
            // 
            // WebView2
            // 
            AutoScaleMode = AutoScaleMode.Inherit;
            ClientSize = new Size(1200, 960);
            Controls.Add(btnCheckUrl);
            Controls.Add(webView21);
            Controls.Add(btnClose);
            Controls.Add(btnMenu);
            Controls.Add(txtUrl);
            Controls.Add(btnCancel);
            Controls.Add(btnGoback);
            Location = new Point(100, 100);
            Margin = new System.Windows.Forms.Padding(1);
            MinimumSize = new Size(220, 120);
            Name = "WebView2";
            StartPosition = FormStartPosition.Manual;
            Text = "Name";
            FormClosing += Main_FormClosing;
            Load += Main_Load;
            LocationChanged += GetCurrentPos;
            Click += txtUrl_Leave;
            Paint += MaximizeWindow;
            MouseDoubleClick += DoubleClickHandler;
            Resize += Main_Resize;
            ((System.ComponentModel.ISupportInitialize)webView21).EndInit();
            ResumeLayout(false);
        }

        /// <summary>
        /// Has the SendOrPostCallback signature so the menu can post it; awaiting web2pic lets any
        /// exception it lets through reach this catch.
        /// </summary>
        private async void CapturePageCallback(object? state)
        {
            try
            {
                await web2pic();
            }
            catch (Exception ex)
            {
                Log.Err(ex, true);
            }
        }

        /// <summary>
        /// page2pic is async void and not awaited, so this catch only sees exceptions raised before
        /// its first await; page2pic logs later ones itself.
        /// </summary>
        private void PrintPageCallback(object? state)
        {
            try
            {
                page2pic();
            }
            catch (Exception ex)
            {
                Log.Err(ex, true);
            }
        }

        private async void CapturePage()
        {
            await web2pic();
        }

        private void PrintPage()
        {
            page2pic();
        }

        /// <summary>
        /// Pairs the form with the context-menu request it was built for: each handler reads the
        /// clicked target from contextTarget and reaches the browser through owner.
        /// </summary>
        private sealed class ContextMenuActions
        {
            public WebView2 owner;
            public CoreWebView2ContextMenuRequestedEventArgs contextTarget;

            /// <summary>
            /// Runs one line typed by the user. Input starting with http is passed to
            /// WebView2Helper.GetScript first, and anything else runs as typed; the script task is
            /// not awaited.
            /// </summary>
            internal void OnScriptInsertClick(object? sender, object? e)
            {
                string script = Library.WPF.Input.ShowInput("执行单行脚本", "Name", string.Empty);
                if (!string.IsNullOrEmpty(script))
                {
                    string tempScript = string.Empty;
                    if (script.StartsWith("http", StringComparison.Ordinal))
                    {
                        tempScript = WebView2Helper.GetScript(script, string.Empty);
                    }
                    else
                    {
                        tempScript = script;
                    }
                    owner.webView21.CoreWebView2.ExecuteScriptAsync(tempScript);
                }
            }

            /// <summary>
            /// Passes the clicked element's source URI to the inserter for the first open host
            /// among Word, Excel and PowerPoint; without a source or an open host nothing happens.
            /// </summary>
            internal void OnInsertImageClick(object? sender, object? e)
            {
                string imageUrl = contextTarget.ContextMenuTarget.SourceUri;
                if (!string.IsNullOrEmpty(imageUrl))
                {
                    if (Globals.WordApp != null)
                    {
                        (new Library.WebScript.Word()).InsertImage(imageUrl, string.Empty, string.Empty);
                    }
                    else if (Globals.XlsApp != null)
                    {
                        (new Library.WebScript.Excel()).InsertImage(imageUrl, string.Empty, string.Empty);
                    }
                    else if (Globals.PPTApp != null)
                    {
                        (new Library.WebScript.PPT()).InsertImage(imageUrl, string.Empty, string.Empty);
                    }
                }
            }

            /// <summary>
            /// Accepts only a URI whose last three characters read mp4 in any case, so one ending
            /// in .MP4 passes, and it always inserts into PowerPoint.
            /// </summary>
            internal void OnInsertVideoClick(object? sender, object? e)
            {
                string videoUrl = contextTarget.ContextMenuTarget.SourceUri;
                if (!string.IsNullOrEmpty(videoUrl))
                {
                    if (videoUrl.Substring(videoUrl.Length - 3).ToLower() != "mp4")
                    {
                        CToast.Alert("视频链接填写有问题", "错误");
                        return;
                    }
                    (new Library.WebScript.PPT()).InsertVideo(videoUrl, string.Empty, string.Empty);
                }
            }

            /// <summary>
            /// Copies the selected page text into the active Office host; Excel's TypeText also
            /// gets a fixed second argument.
            /// </summary>
            internal void OnTypeTextClick(object? sender, object? e)
            {
                string content = contextTarget.ContextMenuTarget.SelectionText;
                if (!string.IsNullOrEmpty(content))
                {
                    if (Globals.WordApp != null)
                    {
                        (new Library.WebScript.Word()).TypeText(content);
                    }
                    else if (Globals.XlsApp != null)
                    {
                        (new Library.WebScript.Excel()).TypeText(content, "文字");
                    }
                    else if (Globals.PPTApp != null)
                    {
                        (new Library.WebScript.PPT()).TypeText(content);
                    }
                }
            }
        }

    }

    
}
