/*
 * Builds a fixed-size message window, centred on screen, whose OK button closes it; the caller
 * decides whether to show it modally.
 */
using System.Windows;
using System.Windows.Controls;

namespace Library.WPF
{
    /// <summary>
    /// 提示框：标题、消息和“确定”按钮
    /// </summary>
    public class Alert : Window
    {
        public Alert(string Message, string Title)
        {
            this.Title = Title;
            // The window takes the size of its content, and MaxWidth 400 on the text below makes
            // long messages wrap instead of widening the window.
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ResizeMode = ResizeMode.NoResize;
            // IsDefault lets Enter press OK.
            Button ok = new Button { Content = "确定", Width = 80, Margin = new Thickness(10), IsDefault = true, HorizontalAlignment = HorizontalAlignment.Right };
            ok.Click += (s, e) => Close();
            StackPanel panel = new StackPanel { Margin = new Thickness(10) };
            panel.Children.Add(new TextBlock { Text = Message, TextWrapping = TextWrapping.Wrap, MaxWidth = 400, Margin = new Thickness(10) });
            panel.Children.Add(ok);
            Content = panel;
        }
    }
}
