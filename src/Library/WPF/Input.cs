/*
 * Shows a modal prompt with a text box, OK and Cancel, and returns what was typed through the
 * static ShowInput.
 */
using System.Windows;
using System.Windows.Controls;

namespace Library.WPF
{
    /// <summary>
    /// 输入框：提示、输入框和“确定”“取消”按钮
    /// </summary>
    public class Input : Window
    {
        private readonly TextBox textBox;

        /// <summary>
        /// Private, so the dialog can only be built and shown through ShowInput.
        /// </summary>
        private Input(string Prompt, string Title, string DefaultValue)
        {
            this.Title = Title;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ResizeMode = ResizeMode.NoResize;
            textBox = new TextBox { Text = DefaultValue, Width = 300, Margin = new Thickness(10) };
            Button ok = new Button { Content = "确定", Width = 80, Margin = new Thickness(5), IsDefault = true };
            // Setting DialogResult closes the modal window and makes ShowDialog return true.
            ok.Click += (s, e) => DialogResult = true;
            // IsCancel makes both Esc and this button close the window with a false result.
            Button cancel = new Button { Content = "取消", Width = 80, Margin = new Thickness(5), IsCancel = true };
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            StackPanel panel = new StackPanel { Margin = new Thickness(10) };
            panel.Children.Add(new TextBlock { Text = Prompt, Margin = new Thickness(10, 10, 10, 0) });
            panel.Children.Add(textBox);
            panel.Children.Add(buttons);
            Content = panel;
        }

        /// <summary>显示输入框，返回输入的文本；取消时返回 null</summary>
        public static string ShowInput(string Prompt, string Title, string DefaultValue = "")
        {
            Input input = new Input(Prompt, Title, DefaultValue);
            // Any close other than OK, including the title bar's close button, gives null; after
            // OK the text is returned as typed, untrimmed and possibly empty.
            return input.ShowDialog() == true ? input.textBox.Text : null;
        }
    }
}
