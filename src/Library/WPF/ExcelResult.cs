/*
 * A centred 500 by 300 window whose only content is a text box that the caller fills.
 */
using System.Windows;
using System.Windows.Controls;

namespace Library.WPF
{
    /// <summary>
    /// 结果窗口：在可复制的文本框中显示处理结果
    /// </summary>
    public class ExcelResult : Window
    {
        /// <summary>
        /// Public so that callers can set its text; it is read-only but still selectable, so the
        /// result can be copied.
        /// </summary>
        public TextBox textbox1 = new TextBox { TextWrapping = TextWrapping.Wrap, AcceptsReturn = true, IsReadOnly = true, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };

        public ExcelResult()
        {
            Title = "处理结果";
            Width = 500;
            Height = 300;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Content = textbox1;
        }
    }
}
