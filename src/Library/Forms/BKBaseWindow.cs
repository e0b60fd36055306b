/*
 * Base window built on AntdUI.Window that lets the user move it by holding the left mouse button
 * anywhere on the form's own surface. The constructor wires MouseDown to a handler that releases
 * mouse capture and sends the window WM_NCLBUTTONDOWN with HTCAPTION, so Windows runs its normal
 * title-bar move loop.
 */
using Library.Common;
using Library.Forms;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Library.Forms
{
    /// <summary>
    /// 盒子基础窗口
    /// </summary>
    public class BKBaseWindow : AntdUI.Window
    {
        #region 启用
        /// <summary>
        /// 启用拖动
        /// </summary>
        /// <returns></returns>
        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();
        /// <summary>
        /// 启用拖动
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="Msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <returns></returns>
        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);
        #endregion
        /// <summary>
        /// 盒子基础窗口
        /// </summary>
        public BKBaseWindow()
        {
            // Only presses on the form itself raise this; child controls get their own MouseDown,
            // so dragging starts from them only if they forward the event.
            MouseDown += new MouseEventHandler(Form1_MouseDown);

        }

        /// <summary>
        /// 鼠标按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form1_MouseDown(object sender, MouseEventArgs e)
        {
            // Dragging applies only when the form is a top-level window, not when it is hosted
            // inside another control.
            if (!TopLevel) return;
            if (e.Button == MouseButtons.Left)
            {
                // The capture taken on button-down must be released first so the system move loop
                // receives the mouse.
                ReleaseCapture();
                SendMessage(Handle, 0xA1, (IntPtr)0x2, IntPtr.Zero);//拖动窗体
            }
        }
        /// <summary>
        /// 加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BKBaseWindow_Load(object sender, EventArgs e)
        {

        }

        #region 析构

        private IContainer components = null;

        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the component container only on an explicit dispose, then lets the base
            // window release its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region 组件

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // BKBaseWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(931, 621);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "BKBaseWindow";
            this.Text = "窗口基础类";
            this.Load += new System.EventHandler(this.BKBaseWindow_Load);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
