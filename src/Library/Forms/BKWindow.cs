/*
 * Provides a window whose top is a PageHeader holding a right-anchored btn_back; the Load handler
 * does nothing.
 */
using AntdUI;
using System;
using System.ComponentModel;

namespace Library.Forms
{
    public class BKWindow : BKBaseWindow
    {
        public BKWindow()
        {
            InitializeComponent();
        }

        private void Window_Load(object sender, EventArgs e)
        {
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
        /// Internal, so other code in this assembly can set the header's text or controls.
        /// </summary>
        internal PageHeader Title1;

        private IContainer components = null;
        private Button btn_back; private void InitializeComponent()
        {
            Title1 = new AntdUI.PageHeader();
            btn_back = new AntdUI.Button();


            Title1.SuspendLayout();
            SuspendLayout();
            // 
            // pageHeader2
            // 
            Title1.CancelButton = true;
            Title1.CloseSize = 30;
            Title1.Controls.Add(btn_back);
            
            Title1.DividerShow = true;
            Title1.Dock = System.Windows.Forms.DockStyle.Top;
            Title1.Location = new System.Drawing.Point(0, 0);
            Title1.MaximizeBox = false;
            Title1.MinimizeBox = false;
            Title1.Name = "pageHeader2";
            Title1.Size = new System.Drawing.Size(800, 40);
            Title1.TabIndex = 24;
            Title1.Text = "提示";
            // 
            // btn_back
            // 
            btn_back.Anchor = System.Windows.Forms.AnchorStyles.Right;
            btn_back.ForeColor = System.Drawing.Color.FromArgb(255, 87, 34);
            btn_back.Ghost = true;
            btn_back.IconPosition = AntdUI.TAlignMini.None;
            btn_back.IconRatio = 1F;
            btn_back.IconSize = new System.Drawing.Size(20, 20);
            btn_back.IconSvg = "MinimizeOutlined";
            btn_back.Location = new System.Drawing.Point(765, 5);
            btn_back.Name = "btn_back";
            btn_back.Radius = 15;
            btn_back.Size = new System.Drawing.Size(30, 30);
            btn_back.TabIndex = 22;
            btn_back.WaveSize = 0;

            // 
            // Window
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(800, 450);
            Controls.Add(Title1);

            Name = "Window";
            Text = "Window";
            Load += new System.EventHandler(Window_Load);

            Title1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
