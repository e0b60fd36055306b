/*
 * Event handlers and layout for a WinForms browser window. Enter in the address box navigates, a
 * finished navigation writes the current address back and enables the back button, and the start
 * of content loading stores the address in the url field. The context menu gets custom items whose
 * clicks go to a ContextMenuActions object. SetControlPosition places the toolbar row and the page
 * according to the current ClientSize.
 */
using System;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;

namespace Library.Forms
{
    internal partial class WebView2
    {
        /// <summary>
        /// 地址栏回车：打开输入的地址（没有协议时按 https）
        /// </summary>
        private void txtUrl_KeyDown(object sender, KeyEventArgs e)
        {
            // Other keys, and Enter in a blank box, pass through untouched.
            if (e.KeyCode != Keys.Enter || string.IsNullOrWhiteSpace(txtUrl.Text)) return;
            string address = txtUrl.Text.Trim();
            Navigate(address.Contains("://") ? address : "https://" + address);
            e.Handled = true;
        }

        /// <summary>
        /// 打开完成：地址栏显示当前地址，可后退时启用后退
        /// </summary>
        private void webView21_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            // A null Source leaves the box empty.
            txtUrl.Text = webView21.Source?.ToString();
            btnGoback.Enabled = webView21.CanGoBack;
        }

        /// <summary>
        /// 开始载入内容：记下地址
        /// </summary>
        private void CoreWebView2_ContentLoading(object sender, CoreWebView2ContentLoadingEventArgs e)
        {
            url = webView21.Source?.ToString();
        }

        /// <summary>
        /// 右键菜单：执行脚本、插入图片或视频、输入选中的文字
        /// </summary>
        private void CoreWebView2_ContextMenuRequested(object sender, CoreWebView2ContextMenuRequestedEventArgs e)
        {
            // One actions object per menu request holds this window and the event arguments, and
            // every item added below shares it.
            var actions = new ContextMenuActions { owner = this, contextTarget = e };
            CoreWebView2Environment environment = webView21.CoreWebView2.Environment;
            void Add(string label, EventHandler<object> click)
            {
                CoreWebView2ContextMenuItem item = environment.CreateContextMenuItem(label, null, CoreWebView2ContextMenuItemKind.Command);
                item.CustomItemSelected += click;
                e.MenuItems.Add(item);
            }
            Add("执行脚本", actions.OnScriptInsertClick);
            // The image and video items need both a source URI and the matching target kind.
            if (e.ContextMenuTarget.HasSourceUri && e.ContextMenuTarget.Kind == CoreWebView2ContextMenuTargetKind.Image) Add("插入图片", actions.OnInsertImageClick);
            if (e.ContextMenuTarget.HasSourceUri && e.ContextMenuTarget.Kind == CoreWebView2ContextMenuTargetKind.Video) Add("插入视频", actions.OnInsertVideoClick);
            if (e.ContextMenuTarget.HasSelection) Add("输入选中文字", actions.OnTypeTextClick);
        }

        /// <summary>
        /// 布局：上方一行后退、停止/刷新、地址栏、关闭和菜单按钮，下面是网页
        /// </summary>
        private void SetControlPosition()
        {
            int top = _space1, height = _space2, x = _space1;
            foreach (Control button in new Control[] { btnGoback, btnCancel })
            {
                button.SetBounds(x, top, height, height);
                x += height + _space3;
            }
            // Placed on the same square as btnCancel, so the two share one slot.
            btnCheckUrl.SetBounds(btnCancel.Left, top, height, height);
            btnMenu.SetBounds(ClientSize.Width - _space1 - height, top, height, height);
            btnClose.SetBounds(btnMenu.Left - _space3 - height, top, height, height);
            // The box runs from just after the left buttons to just before btnClose, and is never
            // narrower than one button height.
            txtUrl.SetBounds(x, top, Math.Max(height, btnClose.Left - _space3 - x), height);
            // The page fills the space below the toolbar; its height is clamped at zero when the
            // window is very short.
            webView21.SetBounds(0, top + height + _space1, ClientSize.Width, Math.Max(0, ClientSize.Height - top - height - _space1));
        }
    }
}
