using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Library.Common;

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
