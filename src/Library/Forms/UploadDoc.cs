/*
 * Presents a form that collects a title, link, description, optional cover image, a document and a
 * VIP flag, and posts them as one multipart request to the address from Ini.Gets, with the cookies
 * held in Auth.Cookie. The document path reaches textBox4 from a file dialog or as a temp copy of
 * the document open in the Word, Excel or PowerPoint instance in Globals. The cover path in File
 * comes from an image dialog or from a Word page or PowerPoint slide exported to an image. isPDF,
 * set when a document is picked, decides whether a cover is required and sent. Submitting disables
 * the inputs through UI, and UIEnd re-enables them when the request ends or fails.
 */
using Library.Common;
using Newtonsoft.Json.Linq;
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Drawing = System.Drawing;

namespace Library.Forms
{
    public class UploadDoc : BKBaseWindow
    {
        /// <summary>
        /// True after indFile picks a file whose extension is in sup; it makes the cover optional
        /// in button3_Click and keeps the logo field out of the request.
        /// </summary>
        private bool isPDF = false;
        /// <summary>
        /// Mirrors switch1 and is sent as "True" or "False", the text bool.ToString gives.
        /// </summary>
        private bool is_vip = false;
        private System.ComponentModel.IContainer components = null;
        private AntdUI.Label label1;
        private AntdUI.Label label2;
        private AntdUI.Label label3;
        private AntdUI.Label label4;
        private PictureBox pictureBox1;
        private AntdUI.Input textBox1;
        private AntdUI.Input textBox3;
        private AntdUI.Input textBox2;
        private AntdUI.Input textBox4;
        private AntdUI.Label label5;
        private AntdUI.Button button3;
        private AntdUI.Button button1;
        private AntdUI.Button button2;
        private AntdUI.Label label6;
        private AntdUI.Label label7;
        private AntdUI.Checkbox switch1;
        private AntdUI.PageHeader pageHeader1;
        private AntdUI.Button buttonClose;
        /// <summary>
        /// Path of the cover image, set by the picture dialog or by a page or slide export, and
        /// cleared when indFile picks a listed document.
        /// </summary>
        private string File = string.Empty;
        private string Title = string.Empty;
        private string Link = string.Empty;
        private string Content = string.Empty;
        private string Path = string.Empty;
        /// <summary>
        /// Extensions compared against the chosen file's lower-cased extension with the dot
        /// removed; docx, xlsx and pptx are not listed, so those files leave isPDF false and still
        /// need a cover.
        /// </summary>
        private string[] sup = new[] { "bmp", "jpg", "png", "pdf", "doc", "xls", "ppt" };
        public UploadDoc()
        {
            InitializeComponent();
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog theDialog = new OpenFileDialog())
            {
                theDialog.Filter = "图片|*.jpg;*.png;*.bmp";
                theDialog.Multiselect = false;
                theDialog.Title = "文档法律链图标";
                if (theDialog.ShowDialog() == DialogResult.OK)
                {
                    // File is assigned before the image is read, so it keeps the path even when
                    // loading fails and the toast appears.
                    File = theDialog.FileName;
                    try
                    {
                        using (FileStream fs = new FileStream(File, FileMode.Open, FileAccess.Read))
                        {
                            pictureBox1.Image = new Bitmap(fs);
                        }
                    }
                    catch (Exception ex)
                    {
                        CToast.Alert("读取图片失败：" + ex.Message, "Error");
                    }
                }
            }
        }


        /// <summary>
        /// Lets the user pick a document for textBox4 and sets isPDF from its extension.
        /// </summary>
        private void indFile()
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "文档|*.pdf;*.doc;*.docx;*.xls;*.xlsx;*.ppt;*.pptx";
                dialog.Multiselect = false;
                dialog.Title = "文档";
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    // Reset first so a previous pick does not leave the cover optional for a new
                    // file.
                    isPDF = false;
                    string file = dialog.FileName;
                    textBox4.Text = file;
                    // With no cover path, any preview left from an earlier pick is removed.
                    if (string.IsNullOrEmpty(File))
                    {
                        pictureBox1.Image = null;
                    }
                    // For example "C:\docs\Report.PDF" gives ".PDF", then ".pdf", then "pdf",
                    // which is in sup, so isPDF becomes true.
                    var ext = System.IO.Path.GetExtension(file).ToLower().Replace(".", string.Empty);
                    if (Array.IndexOf(sup, ext) != -1)
                    {
                        isPDF = true;
                        File = string.Empty;
                        // Only a picture is shown as the cover; PDF and Office documents are not images.
                        if (ext == "bmp" || ext == "jpg" || ext == "png")
                        {
                            using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read))
                            {
                                pictureBox1.Image = new Bitmap(fs);
                            }
                        }
                    }
                }
            }
        }

        private void textBox4_DoubleClick(object sender, EventArgs e)
        {
            indFile();
        }

        /// <summary>
        /// Validates in order title, description, cover, document path and size, stopping at the
        /// first gap with a toast, then sends the form and reports the server's answer.
        /// </summary>
        private async void button3_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.textBox1.Text))
            {
                CToast.Alert("请输入文件标题", "Error");
                return;
            }
            Title = this.textBox1.Text;
            if (string.IsNullOrEmpty(this.textBox2.Text))
            {
                CToast.Alert("请输入文件简介", "Error");
                return;
            }
            Content = this.textBox2.Text;
            // A cover is needed only when isPDF is false.
            if (!isPDF && string.IsNullOrEmpty(File))
            {
                CToast.Alert("请上传文档封面图标", "Error");
                return;
            }
            if (string.IsNullOrEmpty(textBox4.Text))
            {
                CToast.Alert("请上传文件", "Error");
                return;
            }
            Path = textBox4.Text;
            Link = this.textBox3.Text;
            var fileinfo = new System.IO.FileInfo(Path);
            // Size in MiB: 5,300,000 bytes gives about 5.05 and is refused, while exactly
            // 5,242,880 bytes gives 5.0 and passes, since the test is strictly greater than 5.
            if (((fileinfo.Length / 1048576.0) > 5))
            {
                CToast.Alert("证物附件不能超过5MB", "Error");
                return;
            }
            // From here the controls stay disabled until the finally block calls UIEnd, including
            // on the early return inside the try and on a cookie that cannot be read.
            UI();
            try
            {
                var cookieContainer = new CookieContainer();
                HttpClientHandler handler = new HttpClientHandler();
                handler.CookieContainer = cookieContainer;
                // The cookie string is split at each ';' into name=value pairs, all scoped to the
                // upload address.
                var cookies = Auth.Cookie.Split(';');
                string uploadUrl = Ini.Gets("Api", "Upload", "https://docs.example/upload.do");

                foreach (var cookie in cookies)
                {
                    // Only pieces with exactly one '=' are kept, so a value that itself contains
                    // '=' yields more than two parts and is skipped.
                    string[] parts = cookie.Trim().Split('=');
                    if (parts.Length == 2)
                    {
                        cookieContainer.Add(new Uri(uploadUrl), new Cookie(parts[0].Trim(), parts[1].Trim().Replace("undefined", String.Empty)));
                    }
                }

                using (HttpClient client = new HttpClient(handler))
                {
                    using (MultipartFormDataContent content = new MultipartFormDataContent())
                    {
                        // 添加表单字段
                        content.Add(new StringContent(Title), "title");
                        content.Add(new StringContent(Link), "link");
                        content.Add(new StringContent(Content), "content");
                        // is_vip holds the last switch1 value.
                        content.Add(new StringContent(is_vip.ToString()), "is_vip");
                        // 添加文件字段
                        if (!string.IsNullOrEmpty(File) && !isPDF)
                        {
                            // These streams belong to the multipart content and are released when
                            // its using block disposes it.
                            StreamContent imageContent = new StreamContent(new FileStream(File, FileMode.Open));
                            content.Add(imageContent, "logo", System.IO.Path.GetFileName(File));

                        }
                        else if (!isPDF)
                        {
                            CToast.Alert("请上传法律链图片", "Error");
                            return;
                        }
                        if (!string.IsNullOrEmpty(Path))
                        {
                            StreamContent fileContent = new StreamContent(new FileStream(Path, FileMode.Open));
                            // The bare file name goes out twice, as a name text field and as the
                            // file part's file name.
                            content.Add(new StringContent(System.IO.Path.GetFileName(Path)), "name");
                            content.Add(fileContent, "file", System.IO.Path.GetFileName(Path));
                        }
                        HttpResponseMessage response = await client.PostAsync(uploadUrl, content);

                        string responseBody = await response.Content.ReadAsStringAsync();
                        // A body that is not JSON, or one without a code entry, throws here and is
                        // logged by the catch below.
                        JObject jsonResponse = JObject.Parse(responseBody);
                        var code = (int)jsonResponse["code"];
                        var msg = jsonResponse["msg"].ToString();
                        // Code 1 is the failure case and shows the server's msg; every other code
                        // is reported as success.
                        if (code == 1)
                        {
                            CToast.Alert(msg, "Error");
                        }
                        else
                        {
                            CToast.Alert("已成功上传", "Error");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Library.Common.Log.Err(ex, true);
            }
            finally
            {
                UIEnd();
            }
        }

        /// <summary>
        /// Locks the inputs and relabels the submit button while the upload runs; UIEnd restores
        /// the same controls and the original button text.
        /// </summary>
        private void UI()
        {
            textBox1.Enabled = false;
            textBox2.Enabled = false;
            textBox3.Enabled = false;
            textBox4.Enabled = false;
            pictureBox1.Enabled = false;
            button3.Enabled = false;
            button3.Text = "正在上传";
        }
        private void UIEnd()
        {
            textBox1.Enabled = true;
            textBox2.Enabled = true;
            textBox3.Enabled = true;
            textBox4.Enabled = true;
            pictureBox1.Enabled = true;
            button3.Enabled = true;
            button3.Text = "提交上传";
        }

        /// <summary>
        /// For Excel no page is exported; the number is ignored and only a notice is shown.
        /// </summary>
        private void Tip_ExportWordNoData(int total)
        {
            CToast.Alert("提示：当前部分页, 如未提示“导出页数据异常”，请忽略此提示", "Error");
        }

        /// <summary>
        /// Exports slide p of the active presentation to a temp JPEG and makes it the cover; the
        /// random name falls between 10000 and 999998.
        /// </summary>
        private void PPT_Export_Slide(int p)
        {
            //PPT
            int rdcount = new Random().Next(10000, 999999);
            string newFilePath = BKFile.CreateTempDir() + rdcount + ".jpg";
            Globals.PPTApp.ActivePresentation.Slides[p].Export(newFilePath, "jpg", 0, 0);
            // File now points at the exported image, but the logo is still sent only while isPDF
            // is false.
            this.File = newFilePath;
            using (FileStream fs = new System.IO.FileStream(newFilePath, FileMode.Open, FileAccess.Read))
            {
                pictureBox1.Image = new Drawing.Bitmap(fs);
            }
        }

        /// <summary>
        /// Renders Word page number page to a 600-pixel-wide image from its metafile bits and makes
        /// it the cover.
        /// </summary>
        private void Export_Word(int page)
        {
            string filePath = string.Empty;
            int rdcount = new Random().Next(10000, 999999);
            Drawing.Image finalJpg = null;
            string temp_path = BKFile.CreateTempDir();
            int width = 600, PPI = 72;//PPI 分辨率 72、96、150、300、600
            Microsoft.Office.Interop.Word.Page wordPage = Globals.WordApp.ActiveDocument.ActiveWindow.ActivePane.Pages[page];
            finalJpg = Image.FromStream(new MemoryStream((byte[])wordPage.EnhMetaFileBits));
            int final_width, final_height;
            // A wider-than-tall page gets 848 by 600, since 600 * 1754 / 1240 truncates to 848;
            // square or taller pages get 600 by 848.
            if (finalJpg.Width > finalJpg.Height)
            {
                final_width = width * 1754 / 1240;//按照A4纸的宽高比
                final_height = width;
            }
            else
            {
                final_width = width;
                final_height = width * 1754 / 1240;
            }
            using (Drawing.Bitmap bitmap = new Drawing.Bitmap(final_width, final_height))
            {
                bitmap.SetResolution(PPI, PPI);
                using (Drawing.Graphics graphic = Drawing.Graphics.FromImage(bitmap))
                {
                    // White fill first so transparent parts of the metafile are not left
                    // transparent; the page is then stretched over the whole bitmap.
                    graphic.Clear(Drawing.Color.White);
                    graphic.DrawImage(finalJpg, 0, 0, final_width, final_height);
                }
                filePath = temp_path + rdcount + ".jpg";
                bitmap.Save(filePath, Drawing.Imaging.ImageFormat.Png);
            }
            File = filePath;
            using (FileStream fs = new System.IO.FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                pictureBox1.Image = new Drawing.Bitmap(fs);
            }
        }

        /// <summary>
        /// Wired to button2; checks Word, then Excel, then PowerPoint, and uses the first one
        /// present in Globals.
        /// </summary>
        private void textBox4_DoubleClick_1(object sender, EventArgs e)
        {
            int rdcount = new Random().Next(10000, 999999);
            string newFileName = string.Empty;
            string fileName = string.Empty;
            if (Globals.WordApp != null)
            {
                // No document, or one never saved (its FullName is a bare name), stops here with a toast.
                if (Globals.WordApp.Documents.Count == 0 || !System.IO.File.Exists(Globals.WordApp.ActiveDocument.FullName))
                {
                    CToast.Alert("文档没有打开", "Error");
                    return;
                }
                fileName = Globals.WordApp.ActiveDocument.Name;
                newFileName = System.IO.Path.Combine(BKFile.CreateTempDir(), fileName);
                // The upload reads this temp copy, overwritten if present, instead of the file the
                // Office app has open.
                System.IO.File.Copy(Globals.WordApp.ActiveDocument.FullName, newFileName, true);
            }
            else if (Globals.XlsApp != null)
            {
                // With no active workbook the null-conditional gives null, and File.Exists returns
                // false for null, so this also shows the toast.
                if (!System.IO.File.Exists(Globals.XlsApp.ActiveWorkbook?.FullName))
                {
                    CToast.Alert("文档没有打开", "Error");
                    return;
                }
                fileName = Globals.XlsApp.ActiveWorkbook.Name;
                newFileName = System.IO.Path.Combine(BKFile.CreateTempDir(), fileName);
                System.IO.File.Copy(Globals.XlsApp.ActiveWorkbook.FullName, newFileName, true);
            }
            else if (Globals.PPTApp != null)
            {
                if (Globals.PPTApp.Presentations.Count == 0 || !System.IO.File.Exists(Globals.PPTApp.ActivePresentation.FullName))
                {
                    CToast.Alert("文档没有打开", "Error");
                    return;
                }
                fileName = Globals.PPTApp.ActivePresentation.Name;
                newFileName = System.IO.Path.Combine(BKFile.CreateTempDir(), fileName);
                System.IO.File.Copy(Globals.PPTApp.ActivePresentation.FullName, newFileName, true);
            }
            // If none of the three apps is present, newFileName is still empty and textBox4 is
            // cleared; isPDF keeps whatever value it last had.
            textBox4.Text = newFileName;
            if (string.IsNullOrEmpty(this.textBox1.Text))
            {
                // Strips ".doc" plus at least one more character, so "Report.docx" becomes
                // "Report", while "Report.doc" and "Sheet.xlsx" stay as they are.
                string name = Regex.Replace(fileName, @"(\.doc.+)", string.Empty);
                textBox1.Text = name;
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // An empty result means the user cancelled. Any other text goes through int.Parse,
            // which throws if it is not a whole number; the catch below reports it.
            string result = WPF.Input.ShowInput("请输入导出的文档页码", "导出页数据异常", "1");
            if (string.IsNullOrEmpty(result)) 
            {
                return;
            }
            try
            {
                // The page number is handed to the first app found, in the same Word, Excel,
                // PowerPoint order as button2; Office collections count from 1, matching the
                // default.
                if (Globals.WordApp != null)
                {
                    Export_Word(int.Parse(result));
                }
                else if (Globals.XlsApp != null)
                {
                    Tip_ExportWordNoData(int.Parse(result));
                }
                else if(Globals.PPTApp != null)
                {
                    PPT_Export_Slide(int.Parse(result));
                }
            }
            catch (Exception ex)
            {
                // A page number that is not a number or not in the document is reported, not thrown.
                Library.Common.Log.Err(ex, true);
            }
        }

        private void linkLabel1_LinkClicked(object sender, EventArgs e)
        {
            Globals.WebOpen("https://docs.example/login");
        }

        /// <summary>
        /// Keeps is_vip in step with the checkbox so the next upload sends the current choice.
        /// </summary>
        private void switch1_CheckedChanged(object sender, AntdUI.BoolEventArgs e)
        {
            is_vip = e.Value;
        }

        /// <summary>
        /// Wired to buttonClose in the header; it closes the form.
        /// </summary>
        private void pictureBox4_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void UploadDoc_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Wired to the click of label6 and opens the site's login page in the browser.
        /// </summary>
        private void button4_Click(object sender, EventArgs e)
        {
            Globals.WebOpen("https://docs.example/login");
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
        /// Builds the layout and wiring: button2 runs textBox4_DoubleClick_1, label6 runs
        /// button4_Click, buttonClose runs pictureBox4_Click, and textBox3, the multiline box, sits
        /// beside the link label while textBox2 holds the description.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new AntdUI.Label();
            this.label2 = new AntdUI.Label();
            this.label3 = new AntdUI.Label();
            this.label4 = new AntdUI.Label();
            this.pictureBox1 = new PictureBox();
            this.textBox1 = new AntdUI.Input();
            this.textBox3 = new AntdUI.Input();
            this.textBox2 = new AntdUI.Input();
            this.textBox4 = new AntdUI.Input();
            this.label5 = new AntdUI.Label();
            this.button3 = new AntdUI.Button();
            this.button1 = new AntdUI.Button();
            this.button2 = new AntdUI.Button();
            this.label6 = new AntdUI.Label();
            this.label7 = new AntdUI.Label();
            this.switch1 = new AntdUI.Checkbox();
            this.pageHeader1 = new AntdUI.PageHeader();
            this.buttonClose = new AntdUI.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.pageHeader1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new Drawing.Point(31, 53);
            this.label1.Name = "label1";
            this.label1.Size = new Drawing.Size(75, 23);
            this.label1.TabIndex = 1;
            this.label1.Text = "文件标题";
            // 
            // label2
            // 
            this.label2.Location = new Drawing.Point(31, 82);
            this.label2.Name = "label2";
            this.label2.Size = new Drawing.Size(75, 23);
            this.label2.TabIndex = 2;
            this.label2.Text = "文件链接";
            // 
            // label3
            // 
            this.label3.Location = new Drawing.Point(31, 157);
            this.label3.Name = "label3";
            this.label3.Size = new Drawing.Size(75, 23);
            this.label3.TabIndex = 3;
            this.label3.Text = "文件简介";
            // 
            // label4
            // 
            this.label4.Location = new Drawing.Point(31, 190);
            this.label4.Name = "label4";
            this.label4.Size = new Drawing.Size(75, 23);
            this.label4.TabIndex = 4;
            this.label4.Text = "封面图标";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = Drawing.SystemColors.ControlLightLight;
            this.pictureBox1.Location = new Drawing.Point(97, 190);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Drawing.Size(194, 108);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 5;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new EventHandler(this.pictureBox1_Click);
            // 
            // textBox1
            // 
            this.textBox1.Location = new Drawing.Point(97, 53);
            this.textBox1.Name = "textBox1";
            this.textBox1.Radius = 4;
            this.textBox1.Size = new Drawing.Size(194, 23);
            this.textBox1.TabIndex = 6;
            this.textBox1.WaveSize = 0;
            // 
            // textBox3
            // 
            this.textBox3.Location = new Drawing.Point(97, 82);
            this.textBox3.Multiline = true;
            this.textBox3.Name = "textBox3";
            this.textBox3.Radius = 4;
            this.textBox3.Size = new Drawing.Size(194, 69);
            this.textBox3.TabIndex = 7;
            this.textBox3.WaveSize = 0;
            // 
            // textBox2
            // 
            this.textBox2.Location = new Drawing.Point(97, 157);
            this.textBox2.Name = "textBox2";
            this.textBox2.PlaceholderText = "请输入文件简介";
            this.textBox2.Radius = 4;
            this.textBox2.Size = new Drawing.Size(194, 23);
            this.textBox2.TabIndex = 8;
            this.textBox2.WaveSize = 0;
            // 
            // textBox4
            // 
            this.textBox4.Location = new Drawing.Point(97, 310);
            this.textBox4.Name = "textBox4";
            this.textBox4.Radius = 4;
            this.textBox4.Size = new Drawing.Size(194, 23);
            this.textBox4.SuffixFore = Drawing.Color.FromArgb(33, 150, 243);
            this.textBox4.SuffixText = "选择";
            this.textBox4.TabIndex = 10;
            this.textBox4.WaveSize = 0;
            this.textBox4.DoubleClick += new EventHandler(this.textBox4_DoubleClick);
            // 
            // label5
            // 
            this.label5.Location = new Drawing.Point(31, 310);
            this.label5.Name = "label5";
            this.label5.Size = new Drawing.Size(75, 23);
            this.label5.TabIndex = 9;
            this.label5.Text = "上传文件";
            // 
            // button3
            // 
            this.button3.Location = new Drawing.Point(95, 379);
            this.button3.Name = "button3";
            this.button3.Radius = 4;
            this.button3.Size = new Drawing.Size(194, 40);
            this.button3.TabIndex = 11;
            this.button3.Text = "提交上传";
            this.button3.WaveSize = 0;
            this.button3.Click += new EventHandler(this.button3_Click);
            // 
            // button1
            // 
            this.button1.Location = new Drawing.Point(297, 190);
            this.button1.Name = "button1";
            this.button1.Radius = 4;
            this.button1.Size = new Drawing.Size(75, 23);
            this.button1.TabIndex = 14;
            this.button1.Text = "导出页";
            this.button1.WaveSize = 0;
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new Drawing.Point(297, 310);
            this.button2.Name = "button2";
            this.button2.Radius = 4;
            this.button2.Size = new Drawing.Size(75, 23);
            this.button2.TabIndex = 15;
            this.button2.Text = "当前文档";
            this.button2.WaveSize = 0;
            this.button2.Click += new EventHandler(this.textBox4_DoubleClick_1);
            // 
            // label6
            // 
            this.label6.ForeColor = Drawing.Color.FromArgb(37, 132, 212);
            this.label6.Location = new Drawing.Point(146, 425);
            this.label6.Name = "label6";
            this.label6.Size = new Drawing.Size(81, 23);
            this.label6.TabIndex = 16;
            this.label6.Text = "查看文档";
            this.label6.TextAlign = Drawing.ContentAlignment.MiddleCenter;
            this.label6.Click += new EventHandler(this.button4_Click);
            // 
            // label7
            // 
            this.label7.Location = new Drawing.Point(31, 348);
            this.label7.Name = "label7";
            this.label7.Size = new Drawing.Size(59, 23);
            this.label7.TabIndex = 17;
            this.label7.Text = "VIP";
            // 
            // switch1
            // 
            this.switch1.Location = new Drawing.Point(97, 346);
            this.switch1.Name = "switch1";
            this.switch1.Size = new Drawing.Size(23, 23);
            this.switch1.TabIndex = 18;
            this.switch1.Text = string.Empty;
            this.switch1.CheckedChanged += this.switch1_CheckedChanged;
            // 
            // pageHeader1
            // 
            this.pageHeader1.CancelButton = true;
            this.pageHeader1.CloseSize = 30;
            this.pageHeader1.Controls.Add(this.buttonClose);
            this.pageHeader1.DividerShow = true;
            this.pageHeader1.Dock = DockStyle.Top;
            this.pageHeader1.Location = new Drawing.Point(0, 0);
            this.pageHeader1.MaximizeBox = false;
            this.pageHeader1.MinimizeBox = false;
            this.pageHeader1.Name = "pageHeader1";
            this.pageHeader1.Size = new Drawing.Size(400, 40);
            this.pageHeader1.TabIndex = 22;
            this.pageHeader1.Text = "上传文档";
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = AnchorStyles.Right;
            this.buttonClose.ForeColor = Drawing.Color.FromArgb(255, 87, 34);
            this.buttonClose.Ghost = true;
            this.buttonClose.IconPosition = AntdUI.TAlignMini.None;
            this.buttonClose.IconRatio = 1F;
            this.buttonClose.IconSize = new Drawing.Size(20, 20);
            this.buttonClose.IconSvg = "CloseOutlined";
            this.buttonClose.Location = new Drawing.Point(365, 5);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Radius = 15;
            this.buttonClose.Size = new Drawing.Size(30, 30);
            this.buttonClose.TabIndex = 22;
            this.buttonClose.WaveSize = 0;
            this.buttonClose.Click += new EventHandler(this.pictureBox4_Click);
            // 
            // UploadDoc
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.ClientSize = new Drawing.Size(400, 460);
            this.Controls.Add(this.pageHeader1);
            this.Controls.Add(this.switch1);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.textBox4);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.textBox3);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Margin = new Padding(6);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Mode = AntdUI.TAMode.Light;
            this.Name = "UploadDoc";
            this.Resizable = false;
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "上传文档";
            this.Load += new EventHandler(this.UploadDoc_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.pageHeader1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
