/*
 * Code-behind for a WPF window that does nothing beyond loading its XAML-defined layout.
 */
using System.Windows;

namespace Library.WPF
{
    /// <summary>
    /// Test.xaml 的交互逻辑
    /// </summary>
    public partial class Test : Window
    {
        public Test()
        {
            InitializeComponent();
        }
    }
}
