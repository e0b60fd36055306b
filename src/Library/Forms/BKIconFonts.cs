/*
 * Lets the user pick three colors, stores them through Ini and then draws every icon in
 * FontIcon.uicons for three categories. On Load, LoadColors turns each stored comma-separated
 * R,G,B value into its picker's color. The save click writes the pickers back, then draws the
 * icons on a background task while progress1 advances. The isGenerating flag makes a click during
 * a run show a toast instead of starting a second run.
 */
using AntdUI;
using Library.Common;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Button = AntdUI.Button;
using Label = AntdUI.Label;

namespace Library.Forms
{
    internal class BKIconFonts : BKBaseWindow
    {
        /// <summary>
        /// Holds what ChangeButtonStatus returns when a run starts and ends; btn_Save_Click reads
        /// it to refuse a second run.
        /// </summary>
        private bool isGenerating = false;
        public BKIconFonts()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A missing or empty Ini value falls back to the same default lookup. Each value must then
        /// split into at least three integer parts, or int.Parse or the indexing throws; any parts
        /// after the third are ignored.
        /// </summary>
        private void LoadColors()
        {
            string text = Ini.Gets(StringLookup.cdw(-2064160550), StringLookup.cdw(-2064135074), StringLookup.cdw(-2064135171), string.Empty, string.Empty);
            string text2 = Ini.Gets(StringLookup.cdw(-2064160550), StringLookup.cdw(-2064135090), StringLookup.cdw(-2064135171), string.Empty, string.Empty);
            string text3 = Ini.Gets(StringLookup.cdw(-2064160550), StringLookup.cdw(-2064135107), StringLookup.cdw(-2064135171), string.Empty, string.Empty);
            if (string.IsNullOrEmpty(text))
            {
                text = StringLookup.cdw(-2064135171);
            }
            if (string.IsNullOrEmpty(text2))
            {
                text2 = StringLookup.cdw(-2064135171);
            }
            if (string.IsNullOrEmpty(text3))
            {
                text3 = StringLookup.cdw(-2064135171);
            }
            string[] array = text.Split(new char[]
            {
                ','
            });
            // Alpha is fixed at 255, so a stored value like "22,119,255" becomes the opaque color
            // (22, 119, 255).
            colorPicker1.Value = Color.FromArgb(255, int.Parse(array[0]), int.Parse(array[1]), int.Parse(array[2]));
            string[] array2 = text2.Split(new char[]
            {
                ','
            });
            colorPicker2.Value = Color.FromArgb(255, int.Parse(array2[0]), int.Parse(array2[1]), int.Parse(array2[2]));
            string[] array3 = text3.Split(new char[]
            {
                ','
            });
            colorPicker3.Value = Color.FromArgb(255, int.Parse(array3[0]), int.Parse(array3[1]), int.Parse(array3[2]));
        }

        private void BKIconFonts_Load(object sender, EventArgs e)
        {
            LoadColors();
        }

        private async void btn_Save_Click(object sender, EventArgs e)
        {
            if (isGenerating)
            {
                CToast.Alert("请等生成完成再保存", "提示");
                return;
            }
            // isGenerating takes the value returned for the Working state here and for EndWork in
            // the finally block; the guard above depends on that pair.
            isGenerating = NewFormFunctions.ChangeButtonStatus(btn_Save, NewFormFunctions.ButtonStatus.Working, "保存");
            // All three colors are written before drawing starts, each passing R, G and B in that
            // order to the same format string.
            Ini.Sets(StringLookup.cdw(-2064160550), StringLookup.cdw(-2064135074), string.Format(StringLookup.cdw(-2064125674), colorPicker1.Value.R, colorPicker1.Value.G, colorPicker1.Value.B), string.Empty, true);
            Ini.Sets(StringLookup.cdw(-2064160550), StringLookup.cdw(-2064135090), string.Format(StringLookup.cdw(-2064125674), colorPicker2.Value.R, colorPicker2.Value.G, colorPicker2.Value.B), string.Empty, true);
            Ini.Sets(StringLookup.cdw(-2064160550), StringLookup.cdw(-2064135107), string.Format(StringLookup.cdw(-2064125674), colorPicker3.Value.R, colorPicker3.Value.G, colorPicker3.Value.B), string.Empty, true);
            string[] categories = new string[]
            {
                StringLookup.cdw(-2064180040),
                StringLookup.cdw(-2064180045),
                StringLookup.cdw(-2064135123)
            };
            // Each icon is drawn once per category, and done starts at 1 so the last ratio is
            // exactly 1: with 10 icons, total is 30 and the ratios run from 1/30 to 30/30.
            int total = FontIcon.uicons.Count * 3;
            int done = 1;
            try
            {
                await Task.Run(() =>
                {
                    // The return below exits the whole lambda, so a null drawing stops the
                    // remaining categories too, not just the current one.
                    foreach (string str in categories)
                    {
                        foreach (var item in FontIcon.uicons)
                        {
                            // Without the icon font nothing is drawn; the warning is shown once.
                            if (FontIcon.DrawImage(item.Key, str) == null) return;
                            NewFormFunctions.UpdateProgress(progress1, (double)done / (double)total);
                            done++;
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                // A failed drawing is logged; the button is given back below either way.
                Log.Err(ex, true);
            }
            finally
            {
                // This runs after success, after a caught exception and after that early return,
                // so the button is always restored.
                isGenerating = NewFormFunctions.ChangeButtonStatus(btn_Save, NewFormFunctions.ButtonStatus.EndWork, "保存");
            }
            // Back on the form's thread after the await, the main UI is repainted once the run
            // ends.
            Globals.UI.Invalidate();
        }

        private void btn_back_Click(object sender, EventArgs e)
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

        private IContainer components = null;
        private Label label1;
        private ColorPicker colorPicker1;
        private Button btn_Save;
        private ColorPicker colorPicker2;
        private Label label2;
        private ColorPicker colorPicker3;
        private Label label3;
        private Progress progress1;
        private PageHeader pageHeader1;
        private Button btn_back;

        /// <summary>
        /// progress1 overlaps btn_Save and is added to Controls after it, which puts it lower in
        /// the z-order, beneath the button.
        /// </summary>
        private void InitializeComponent()
        {
            label1 = new Label();
            colorPicker1 = new ColorPicker();
            btn_Save = new Button();
            colorPicker2 = new ColorPicker();
            label2 = new Label();
            colorPicker3 = new ColorPicker();
            label3 = new Label();
            progress1 = new Progress();
            pageHeader1 = new PageHeader();
            btn_back = new Button();
            pageHeader1.SuspendLayout();
            SuspendLayout();
            // 
            // label1
            // 
            label1.Location = new Point(82, 69);
            label1.Margin = new Padding(9);
            label1.Name = "label1";
            label1.Size = new Size(80, 32);
            label1.TabIndex = 1;
            label1.Text = "字体颜色";
            label1.TextAlign = ContentAlignment.MiddleRight;
            // 
            // colorPicker1
            // 
            colorPicker1.Location = new Point(180, 70);
            colorPicker1.Margin = new Padding(9);
            colorPicker1.Name = "colorPicker1";
            colorPicker1.Radius = 2;
            colorPicker1.Size = new Size(81, 30);
            colorPicker1.TabIndex = 2;
            colorPicker1.Text = "colorPicker1";
            colorPicker1.Value = Color.FromArgb(22, 119, 255);
            // 
            // btn_Save
            // 
            btn_Save.Location = new Point(101, 186);
            btn_Save.Margin = new Padding(0);
            btn_Save.Name = "btn_Save";
            btn_Save.Radius = 2;
            btn_Save.Size = new Size(200, 40);
            btn_Save.TabIndex = 7;
            btn_Save.Text = "生成字体";
            btn_Save.WaveSize = 0;
            btn_Save.Click += new EventHandler(btn_Save_Click);
            // 
            // colorPicker2
            // 
            colorPicker2.Location = new Point(180, 106);
            colorPicker2.Margin = new Padding(9);
            colorPicker2.Name = "colorPicker2";
            colorPicker2.Radius = 2;
            colorPicker2.Size = new Size(81, 30);
            colorPicker2.TabIndex = 9;
            colorPicker2.Text = "colorPicker2";
            colorPicker2.Value = Color.FromArgb(22, 119, 255);
            // 
            // label2
            // 
            label2.Location = new Point(82, 105);
            label2.Margin = new Padding(9);
            label2.Name = "label2";
            label2.Size = new Size(80, 32);
            label2.TabIndex = 8;
            label2.Text = "背景颜色";
            label2.TextAlign = ContentAlignment.MiddleRight;
            // 
            // colorPicker3
            // 
            colorPicker3.Location = new Point(180, 142);
            colorPicker3.Margin = new Padding(9);
            colorPicker3.Name = "colorPicker3";
            colorPicker3.Radius = 2;
            colorPicker3.Size = new Size(81, 30);
            colorPicker3.TabIndex = 11;
            colorPicker3.Text = "colorPicker3";
            colorPicker3.Value = Color.FromArgb(22, 119, 255);
            // 
            // label3
            // 
            label3.Location = new Point(82, 141);
            label3.Margin = new Padding(9);
            label3.Name = "label3";
            label3.Size = new Size(80, 32);
            label3.TabIndex = 10;
            label3.Text = "字体大小";
            label3.TextAlign = ContentAlignment.MiddleRight;
            // 
            // progress1
            // 
            progress1.Back = Color.FromArgb(250, 250, 250);
            progress1.ContainerControl = this;
            progress1.Location = new Point(99, 184);
            progress1.Name = "progress1";
            progress1.Radius = 2;
            progress1.Shape = TShapeProgress.Round;
            progress1.Size = new Size(212, 44);
            progress1.TabIndex = 12;
            progress1.Text = "进度";
            progress1.TextUnit = string.Empty;
            progress1.UseSystemText = true;
            progress1.ValueRatio = 5f;
            // 
            // pageHeader1
            // 
            pageHeader1.CancelButton = true;
            pageHeader1.CloseSize = 30;
            pageHeader1.Controls.Add(btn_back);
            pageHeader1.DividerShow = true;
            pageHeader1.Dock = DockStyle.Top;
            pageHeader1.Location = new Point(0, 0);
            pageHeader1.MaximizeBox = false;
            pageHeader1.MinimizeBox = false;
            pageHeader1.Name = "pageHeader1";
            pageHeader1.Size = new Size(400, 40);
            pageHeader1.TabIndex = 21;
            pageHeader1.Text = "图标生成器V1.0";
            // 
            // btn_back
            // 
            btn_back.Anchor = AnchorStyles.Right;
            btn_back.ForeColor = Color.FromArgb(255, 87, 34);
            btn_back.Ghost = true;
            btn_back.IconPosition = TAlignMini.None;
            btn_back.IconRatio = 1f;
            btn_back.IconSize = new Size(20, 20);
            btn_back.IconSvg = "MinimizeOutlined";
            btn_back.Location = new Point(365, 5);
            btn_back.Name = "btn_back";
            btn_back.Radius = 15;
            btn_back.Size = new Size(30, 30);
            btn_back.TabIndex = 22;
            btn_back.WaveSize = 0;
            btn_back.Click += new EventHandler(btn_back_Click);
            // 
            // BKIconFonts
            // 
            AllowDrop = true;
            AutoScaleMode = AutoScaleMode.Inherit;
            BackColor = Color.FromArgb(250, 250, 250);
            ClientSize = new Size(400, 250);
            ControlBox = false;
            Controls.Add(pageHeader1);
            Controls.Add(btn_Save);
            Controls.Add(colorPicker3);
            Controls.Add(label3);
            Controls.Add(colorPicker2);
            Controls.Add(label2);
            Controls.Add(colorPicker1);
            Controls.Add(label1);
            Controls.Add(progress1);
            Margin = new Padding(27);
            MaximumSize = new Size(400, 250);
            MinimumSize = new Size(400, 250);
            Name = "BKIconFonts";
            Resizable = false;
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "BKIconFonts";
            Load += new EventHandler(BKIconFonts_Load);
            pageHeader1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
