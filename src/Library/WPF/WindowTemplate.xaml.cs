/*
 * A reusable window frame: a user control that exposes Title and Content as dependency properties
 * for its XAML to bind to, plus a close button and a draggable header that act on whichever window
 * hosts the control. The constructor sets DataContext to the control itself so those bindings
 * resolve.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Library.WPF
{
    /// <summary>
    /// WindowTemplate.xaml 的交互逻辑
    /// </summary>
    public partial class WindowTemplate : UserControl
    {
        public WindowTemplate()
        {
            InitializeComponent();
            this.DataContext = this;
        }

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(WindowTemplate));

        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register("Content", typeof(object), typeof(WindowTemplate));

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        /// <summary>
        /// The new modifier only hides the inherited Content, so code that sets Content through a
        /// UserControl or ContentControl reference reaches the base property and replaces the whole
        /// template.
        /// </summary>
        public new object Content
        {
            get => GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            var window = Window.GetWindow(this);
            // GetWindow returns null when the control is not inside a window, and both handlers
            // then do nothing.
            if (window == null)
            {
                return;
            }

            window.Close();
        }

        private void ContentHeader_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var window = Window.GetWindow(this);
            if (window == null)
            {
                return;
            }

            window.DragMove();
        }
    }
}
