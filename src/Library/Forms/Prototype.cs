/*
 * Builds a new slide from a template page of another PowerPoint file and fills that slide's shapes
 * with pictures of pages from the active presentation. On load, the selected slide numbers go into
 * the page box. The template file is then opened read-only, and a JPEG thumbnail of each of its
 * slides is exported into the list view. Picking a thumbnail sets tag to the template slide index
 * minus one. Generate exports the chosen pages, or all pages, as JPEGs and pastes the template
 * slide at the end of the active presentation. It then sets each shape's fill to one of those
 * pictures, moving the progress bar from 0 to 1.
 */
using AntdUI;
using Library.Common;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using Clipboard = System.Windows.Clipboard;
using DialogResult = System.Windows.Forms.DialogResult;
using ToolTip = System.Windows.Forms.ToolTip;
using _Slide = Microsoft.Office.Interop.PowerPoint._Slide;
using Color = System.Drawing.Color;

namespace Library.Forms
{
    public class Prototype : BKBaseWindow
    {
        /// <summary>
        /// Set true on load and false on closing, where PrototypeWindow is also cleared, so other
        /// code can tell whether the window is open.
        /// </summary>
        public static bool PrototypeShow;
        public static Prototype PrototypeWindow;
        private string pptPath;
        /// <summary>
        /// Zero-based index of the chosen thumbnail, which is the template slide number minus one.
        /// It is -1 when the template file is missing, has no slides or nothing is selected, and
        /// Generate refuses to run in that case.
        /// </summary>
        private int tag;
        private Presentation myPPT;
        private string _thumbnailDirPath;
        /// <summary>
        /// 0 takes pages from the page box and 1 takes every page of the active presentation. The
        /// radio buttons switch it, and the default matches the initially checked radioButton2.
        /// </summary>
        private int posttype=0;
        private List<string> _Thumbnail_size = new List<string>();

        /// <summary>
        /// Slide indices selected in the slide panel when the window loads; they are used only to
        /// fill the page box.
        /// </summary>
        private List<int> pageList = new List<int>();

        private IContainer components;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ImageList imageList1;
        private AntdUI.Input textBox;
        private AntdUI.Label labelPath;
        private AntdUI.Input input_path;
        private AntdUI.Button btnSelectFile;
        private AntdUI.Label labelModel;
        private AntdUI.Radio radioButton2;
        private AntdUI.Radio radioButton1;
        private AntdUI.Button btnGenerate;
        private AntdUI.Progress progress;
        private AntdUI.PageHeader pageHeader1;
        private AntdUI.Button btnClose;


        internal Prototype()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The selection COM object is released in finally whether or not reading it throws.
        /// Thumbnail creation runs on a worker task so the window can show while the template is
        /// exported, and its UI steps go through Invoke.
        /// </summary>
        private async void Prototype_Load(object? sender, EventArgs e)
        {
            PrototypeShow = true;
            // 检测当前处于Slides面板
            var selection = Globals.PPTApp.ActiveWindow.Selection;
            try
            {
                // Only a slide selection fills the page box; with text or shapes selected the box
                // stays empty.
                if (selection.Type == PpSelectionType.ppSelectionSlides)
                {
                    foreach (Slide slide in selection.SlideRange)
                    {
                        pageList.Add(slide.SlideIndex);
                    }
                    textBox.Text = string.Join(",",pageList);
                }
            }
            finally
            {
                Marshal.ReleaseComObject(selection);
            }

            // The template path saved in the ini file, falling back to DefaultPPTFile.pptx in the
            // application folder.
            pptPath = Ini.Gets("Prototype", "pptPath", Path.Combine(Info.AppPath, "DefaultPPTFile.pptx"), string.Empty, string.Empty);
            input_path.Text = pptPath;

            await Task.Run(() => CreateModelThumbnailImages());
            
        }

        private void BtnSelectFile_Click(object? sender, EventArgs e)
        {
            using (OpenFileDialog openDialog = new OpenFileDialog())
            {
                openDialog.Title = "选择文件";
                openDialog.Filter = "PPT文件|*.pptx";
                openDialog.InitialDirectory=Info.AppPath;

                if (openDialog.ShowDialog() == DialogResult.OK)
                {
                   pptPath = openDialog.FileName;
                    input_path.Text = pptPath;

                    // The path is stored before loading so the next opening of the window starts
                    // from it.
                    Ini.Sets("Prototype", "pptPath", pptPath, string.Empty, true);

                    // Runs on the UI thread here, unlike the call from load, so the Invoke calls
                    // inside run their delegates directly.
                    CreateModelThumbnailImages();
                }
            }
        }

        /// <summary>
        /// Disposes the old image list and puts a fresh one in its place. The new list is not owned
        /// by components and keeps the default image size until SetImageList sets 256×144 and
        /// attaches it.
        /// </summary>
        private void ClearListview()
        {
            listView1.Items.Clear();
            listView1.LargeImageList = null;
            listView1.SmallImageList = null;
            imageList1.Images.Clear();
            imageList1.Dispose();
            imageList1 = new System.Windows.Forms.ImageList();
        }

        private void CreateModelThumbnailImages()
        {
            Invoke(new System.Action(ClearListview));

            // With no template file, tag -1 blocks Generate and the list stays empty.
            if (!File.Exists(pptPath))
            {
                tag = -1;
                return;
            }

            // Opened read-only and without a window; both branches below close it.
            myPPT = Globals.PPTApp.Presentations.Open(pptPath, MsoTriState.msoCTrue,
                MsoTriState.msoFalse, MsoTriState.msoFalse);
            if (myPPT.Slides.Count > 0)
            {
                // 为幻灯片专门创建图片文件夹
                _thumbnailDirPath = BKFile.CreateTempDir();
                Invoke(new System.Action(SetImageList));
                
                foreach (Slide slide in myPPT.Slides)
                {
                    // Each file name carries a millisecond UTC timestamp and is deleted right
                    // after it is read, so the temp folder holds at most one thumbnail at a time.
                    var newSlideFileName = Path.Combine(_thumbnailDirPath,
                        @"slide" + DateTime.UtcNow.ToString("yyyyMMddHHmmssfff") + @".Jpeg");
                    _Slide slideTemp = slide;
                    slideTemp.Export(
                        newSlideFileName, // 指定的文件名
                        @"Jpeg", // 指定输出的格式
                        0, //使用默认创建幻灯片时的大小
                        0); //使用默认创建幻灯片时的大小
                    using (var imageStream = new MemoryStream())
                    {
                        using (var fileStreamScoreImage = new FileStream(newSlideFileName, FileMode.Open, FileAccess.Read))
                        {
                            fileStreamScoreImage.CopyTo(imageStream);
                            imageStream.Position = 0;
                            // 将图片显示到窗体的下拉列表中
                            Invoke(new System.Action(() =>
                            {
                                // The thumbnail keeps a stream of its own: the image reads from it
                                // after this one is disposed.
                                imageList1.Images.Add(@"ima" + slide.SlideNumber,
                                    System.Drawing.Image.FromStream(new MemoryStream(imageStream.ToArray())));
                                // Items are added in slide order, so item index i is slide i+1,
                                // which Generate relies on through tag+1.
                                listView1.Items.Add(new ListViewItem(@"" + slide.SlideNumber,
                                    @"ima" + slide.SlideNumber));
                            }));
                        }
                    }
                    File.Delete(newSlideFileName);
                }

                // Selects the first thumbnail and sets tag to 0, so a freshly loaded template uses
                // its first slide unless another is picked.
                Invoke(new System.Action(SetListSelected));
            }
            else
            {
                tag = -1;
                // The template without slides is closed as it would be after the thumbnails.
                myPPT.Close();
                myPPT = null;
                Library.Common.CToast.Alert("打开PPT失败，请检查文件是否存在异常");
                return;
            }

            myPPT.Close();
            myPPT = null;
        }

        private async void Generate_Click(object sender, EventArgs e)
        {
            // tag is -1 when no template page is usable; see the tag field.
            if (tag == -1)
            {
                Library.Common.CToast.Alert("请先选择并导入课件");
                return;
            }

            var pasteSlide=(Slide?)null;
            //计数器
            var count=0;
            var ActivePPT = Globals.PPTApp.ActivePresentation;
            var sourceDirPath=BKFile.CreateTempDir();
            var pasteSlidesPath = new List<string>();
            var allCount = 0;
            
            NewFormFunctions.UpdateProgress(progress,0);
            if (posttype == 0)
            {
                
                //处理输入的页
                async Task ProcessPage(string index)
                {
                    int number= BKMath.Str2Int(index);
                    if (number > 0 && number <= ActivePPT.Slides.Count)
                    {
                        var slidePath = Path.Combine(sourceDirPath, $"slide{number}.Jpeg");
                        ((Microsoft.Office.Interop.PowerPoint._Slide)ActivePPT.Slides[number]).Export(
                            slidePath,
                            @"Jpeg",
                            0,
                            0);
                        lock (pasteSlidesPath)
                            pasteSlidesPath.Add(slidePath);
                    }
                    count += 1;
                    // Exports fill 0 to 0.9 of the bar. For example, with 4 pages the second step
                    // gives 2/4*0.9 = 0.45.
                    await Task.Run(()=>NewFormFunctions.UpdateProgress(progress,(float)count/(float)allCount*0.9));
                }
                
                string pagesText = textBox.Text.Trim();
                if (string.IsNullOrEmpty(pagesText))
                {
                    Library.Common.CToast.Alert("页码不能为空");
                    return;
                }
                // Full-width commas are accepted as separators, so "1，3,5" gives three pages. A
                // repeated number exports the same file again and adds its path twice.
                pagesText = pagesText.Replace('，', ',');
                string[] selectPages = pagesText.Split(',');
                allCount += selectPages.Length;
                await Task.WhenAll(selectPages.Select(ProcessPage)); //必须等所有页导出后才能进行弹窗提醒
            }
            else
            {
                //处理所有页
                async Task ProcessSlidePage(int number)
                {
                    var slidePath = Path.Combine(sourceDirPath, $"slide{number}.Jpeg");
                    ((Microsoft.Office.Interop.PowerPoint._Slide)ActivePPT.Slides[number]).Export(
                        slidePath,
                        @"Jpeg",
                        0,
                        0);
                    lock (pasteSlidesPath)
                        pasteSlidesPath.Add(slidePath);
                    count += 1;
                    await Task.Run(()=>NewFormFunctions.UpdateProgress(progress,(float)count/(float)allCount*0.9));
                }

                allCount += BKMath.Str2Int(ActivePPT.Slides.Count.ToString());
                // Slide indices are 1-based, so the range runs from 1 to the slide count.
                await Task.WhenAll(Enumerable.Range(1, allCount).Select(ProcessSlidePage));
            }

            // Nothing was exported, for example because every typed number fell outside the slide
            // range.
            if (pasteSlidesPath.Count() < 1)
            {
                Library.Common.CToast.Alert("页码为空或格式错误");
                return;
            }

            List<string> shapeNamesWithIndex = new List<string>();

            int indexnumber = 0;
            
            myPPT = Globals.PPTApp.Presentations.Open(pptPath, MsoTriState.msoCTrue,
                MsoTriState.msoFalse, MsoTriState.msoFalse);

            // tag is the list index, so the third thumbnail (tag 2) picks slide 3.
            Slide FirstSlide = myPPT.Slides[tag+1];
            

            // Names are collected one level deep. A group contributes its members' names instead
            // of its own name, and every other shape contributes its own name, in the slide's
            // shape order.
            foreach (var shape in FirstSlide.Shapes)
            {
                if (((Microsoft.Office.Interop.PowerPoint.Shape)shape).Type == MsoShapeType.msoGroup)
                {
                    foreach(var childShape in ((Microsoft.Office.Interop.PowerPoint.Shape)shape).GroupItems)
                    {
                        indexnumber = indexnumber+1;
                        shapeNamesWithIndex.Add(((Microsoft.Office.Interop.PowerPoint.Shape)childShape).Name);
                    }
                }
                else
                {
                    indexnumber = indexnumber+1;
                    shapeNamesWithIndex.Add(((Microsoft.Office.Interop.PowerPoint.Shape)shape).Name);
                }
            }
            
            await Task.Run(()=> NewFormFunctions.UpdateProgress(progress,0.95));

            try
            {
                FirstSlide.Copy();
                // The pasted slide is then taken to be the last slide of the active presentation.
                ActivePPT.Slides.Paste(-1);
                pasteSlide = ActivePPT.Slides[ActivePPT.Slides.Count];
            }
            catch (Exception exe)
            {
                Library.Common.Log.Err(exe);
                // The template opened above is closed before giving up.
                myPPT.Close();
                Library.Common.CToast.Alert("复制失败，该页面存在异常无法复制");
                return;
            }
            // Gives the pasted copy the template slide's design.
            pasteSlide.Design = FirstSlide.Design;

            myPPT.Close();
            // A failure to move the view is ignored; the pasted slide is selected either way.
            try
            {
                Globals.PPTApp.ActiveWindow.View.GotoSlide(pasteSlide.SlideIndex);
            }
            catch
            {
                // ignored
            }
            finally
            {
                pasteSlide.Select();
            }
            

            await Task.Run(()=> NewFormFunctions.UpdateProgress(progress,0.98));

            var tnum = 0;
            // tnum counts filled shapes in name order and picks the picture for names without the
            // prefix. For example, with three pictures and shapes "A", "resource_5", "B": A gets
            // picture 0, resource_5 gets (5-1)%3 = 1, and B gets picture 2. A "resource_" suffix
            // that gives a number below 1 skips the shape without advancing tnum. The modulo
            // cycles through the pictures when there are more shapes than pages.
            foreach (var replaceName in shapeNamesWithIndex)
            {
                var numIndex = tnum;
                if (replaceName.StartsWith("resource_"))
                {
                    numIndex = BKMath.Str2Int(replaceName.Replace("resource_",string.Empty))-1; //截取
                    if (numIndex < 0)
                    {
                        continue;
                    }
                }
                pasteSlide.Shapes[replaceName].Fill.UserPicture(pasteSlidesPath[numIndex % pasteSlidesPath.Count]);
                tnum = tnum + 1;
            }
            await Task.Run(()=> NewFormFunctions.UpdateProgress(progress,1d));
            
            // The exported page pictures are removed once they have been applied as fills.
            foreach (var slidePath in pasteSlidesPath)
            {
                if (File.Exists(slidePath))
                {
                    File.Delete(slidePath);
                }
            }
            
        }

        /// <summary>
        /// The all-pages choice disables the page box, since every slide is used.
        /// </summary>
        private void RadioButton1_CheckedChanged(object? sender, BoolEventArgs e)
        {
            if (e.Value)
            {
                textBox.Enabled = false;
                posttype = 1;
            }
        }

        private void RadioButton2_CheckedChanged(object? sender, BoolEventArgs e)
        {
            if (e.Value)
            {
                textBox.Enabled = true;
                posttype = 0;
            }
        }

        private void listView1_SelectedIndexChanged(object? sender, EventArgs e)
        {
        }

        private void SetImageList()
        {
            imageList1.ImageSize = new System.Drawing.Size(256,144);
            listView1.View = System.Windows.Forms.View.LargeIcon;
            listView1.LargeImageList = imageList1;
        }

        /// <summary>
        /// Needs at least one item; it is only invoked after thumbnails were added for a template
        /// with slides.
        /// </summary>
        private void SetListSelected()
        {
            listView1.Items[0].Checked = true;
            listView1.Items[0].Selected = true;
            tag = 0;
        }



        /// <summary>
        /// Clears the thumbnails and resets the static state so the window can be opened again.
        /// </summary>
        private void PPTModelMainForm_FormClosing(object? sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            ClearListview();
            PrototypeShow = false;
            PrototypeWindow = null;
        }

        private void listView1_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // With MultiSelect off, only the first selected index matters. Deselecting everything
            // sets tag to -1, which blocks Generate.
            tag = listView1.SelectedIndices.Count > 0 ? listView1.SelectedIndices[0] : -1;
        }
        private void BtnClose_Click(object? sender, EventArgs e)
        {
            Close();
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
        /// Layout of the fixed 600×400 window. The progress bar sits on top of the Generate
        /// button's area and is slightly larger than it.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            listView1 = new System.Windows.Forms.ListView();
            imageList1 = new System.Windows.Forms.ImageList(components);
            textBox = new AntdUI.Input();
            labelPath = new AntdUI.Label();
            input_path = new AntdUI.Input();
            btnSelectFile = new AntdUI.Button();
            labelModel = new AntdUI.Label();
            radioButton2 = new AntdUI.Radio();
            radioButton1 = new AntdUI.Radio();
            btnGenerate = new AntdUI.Button();
            progress = new AntdUI.Progress();
            pageHeader1 = new AntdUI.PageHeader();
            btnClose = new AntdUI.Button();
            pageHeader1.SuspendLayout();
            SuspendLayout();
            // 
            // listView1
            // 
            listView1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            listView1.HideSelection = false;
            listView1.Location = new System.Drawing.Point(24, 199);
            listView1.MultiSelect = false;
            listView1.Name = "listView1";
            listView1.Size = new System.Drawing.Size(548, 135);
            listView1.TabIndex = 9;
            listView1.UseCompatibleStateImageBehavior = false;
            listView1.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(listView1_ItemSelectionChanged);
            listView1.SelectedIndexChanged += new System.EventHandler(listView1_SelectedIndexChanged);
            // 
            // imageList1
            // 
            imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            imageList1.ImageSize = new System.Drawing.Size(16, 16);
            imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // textBox
            // 
            textBox.Location = new System.Drawing.Point(105, 53);
            textBox.Name = "textBox";
            textBox.Radius = 2;
            textBox.Size = new System.Drawing.Size(376, 33);
            textBox.TabIndex = 8;
            // 
            // labelPath
            // 
            labelPath.Location = new System.Drawing.Point(24, 132);
            labelPath.Name = "labelPath";
            labelPath.Size = new System.Drawing.Size(60, 23);
            labelPath.TabIndex = 7;
            labelPath.Text = "模板路径";
            // 
            // input_path
            // 
            input_path.Location = new System.Drawing.Point(105, 126);
            input_path.Name = "input_path";
            input_path.Radius = 2;
            input_path.Size = new System.Drawing.Size(376, 33);
            input_path.TabIndex = 6;
            // 
            // btnSelectFile
            // 
            btnSelectFile.Location = new System.Drawing.Point(487, 126);
            btnSelectFile.Name = "btnSelectFile";
            btnSelectFile.Radius = 2;
            btnSelectFile.Size = new System.Drawing.Size(75, 33);
            btnSelectFile.TabIndex = 5;
            btnSelectFile.Text = "选择";
            btnSelectFile.Click += new System.EventHandler(BtnSelectFile_Click);
            // 
            // labelModel
            // 
            labelModel.Location = new System.Drawing.Point(24, 170);
            labelModel.Name = "labelModel";
            labelModel.Size = new System.Drawing.Size(60, 23);
            labelModel.TabIndex = 4;
            labelModel.Text = "模板页";
            // 
            // radioButton2
            // 
            radioButton2.Checked = true;
            radioButton2.Location = new System.Drawing.Point(24, 56);
            radioButton2.Name = "radioButton2";
            radioButton2.Size = new System.Drawing.Size(75, 23);
            radioButton2.TabIndex = 3;
            radioButton2.Text = "指定页";
            radioButton2.CheckedChanged += new AntdUI.BoolEventHandler(RadioButton2_CheckedChanged);
            // 
            // radioButton1
            // 
            radioButton1.Location = new System.Drawing.Point(24, 89);
            radioButton1.Name = "radioButton1";
            radioButton1.Size = new System.Drawing.Size(75, 23);
            radioButton1.TabIndex = 2;
            radioButton1.Text = "全部页";
            radioButton1.CheckedChanged += new AntdUI.BoolEventHandler(RadioButton1_CheckedChanged);
            // 
            // btnGenerate
            // 
            btnGenerate.Location = new System.Drawing.Point(176, 356);
            btnGenerate.Name = "btnGenerate";
            btnGenerate.Radius = 2;
            btnGenerate.Size = new System.Drawing.Size(200, 30);
            btnGenerate.TabIndex = 0;
            btnGenerate.Text = "生成";
            btnGenerate.WaveSize = 0;
            btnGenerate.Click += new System.EventHandler(Generate_Click);
            // 
            // progress
            // 
            progress.Back = System.Drawing.Color.FromArgb(250, 250, 250);
            progress.ContainerControl = this;
            progress.Location = new System.Drawing.Point(174, 354);
            progress.Name = "progress";
            progress.Radius = 2;
            progress.Shape = AntdUI.TShapeProgress.Round;
            progress.Size = new System.Drawing.Size(211, 34);
            progress.TabIndex = 1;
            progress.Text = "生成中";
            progress.TextUnit = string.Empty;
            progress.UseSystemText = true;
            progress.ValueRatio = 5F;
            // 
            // pageHeader1
            // 
            pageHeader1.CancelButton = true;
            pageHeader1.CloseSize = 30;
            pageHeader1.Controls.Add(btnClose);
            pageHeader1.DividerShow = true;
            pageHeader1.Dock = System.Windows.Forms.DockStyle.Top;
            pageHeader1.Location = new System.Drawing.Point(0, 0);
            pageHeader1.MaximizeBox = false;
            pageHeader1.MinimizeBox = false;
            pageHeader1.Name = "pageHeader1";
            pageHeader1.Size = new System.Drawing.Size(600, 40);
            pageHeader1.TabIndex = 22;
            pageHeader1.Text = "原型图生成";
            // 
            // btnClose
            // 
            btnClose.Anchor = System.Windows.Forms.AnchorStyles.Right;
            btnClose.ForeColor = System.Drawing.Color.FromArgb(255, 87, 34);
            btnClose.Ghost = true;
            btnClose.IconPosition = AntdUI.TAlignMini.None;
            btnClose.IconRatio = 1F;
            btnClose.IconSize = new System.Drawing.Size(20, 20);
            btnClose.IconSvg = "<svg viewBox=\"0 0 1024 1024\"><path d=\"M220 160L512 452 804 160 864 220 572 512 864 804 804 864 512 572 220 864 160 804 452 512 160 220z\"></path></svg>";
            btnClose.Location = new System.Drawing.Point(565, 5);
            btnClose.Name = "btnClose";
            btnClose.Radius = 15;
            btnClose.Size = new System.Drawing.Size(30, 30);
            btnClose.TabIndex = 22;
            btnClose.WaveSize = 0;
            btnClose.Click += new System.EventHandler(BtnClose_Click);
            // 
            // Prototype
            // 
            AllowDrop = true;
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
            ClientSize = new System.Drawing.Size(600, 400);
            Controls.Add(pageHeader1);
            Controls.Add(btnGenerate);
            Controls.Add(progress);
            Controls.Add(radioButton1);
            Controls.Add(radioButton2);
            Controls.Add(labelModel);
            Controls.Add(btnSelectFile);
            Controls.Add(input_path);
            Controls.Add(labelPath);
            Controls.Add(textBox);
            Controls.Add(listView1);
            Margin = new System.Windows.Forms.Padding(9);
            MaximumSize = new System.Drawing.Size(600, 400);
            MinimumSize = new System.Drawing.Size(600, 400);
            Name = "Prototype";
            Resizable = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Prototype";
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(PPTModelMainForm_FormClosing);
            Load += new System.EventHandler(Prototype_Load);
            pageHeader1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
