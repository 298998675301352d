using System.Windows.Controls;

namespace LANBEVIO
{
    /// <summary>
    /// ConsoleWindow.xaml 的互動邏輯
    /// </summary>
    public partial class ConsoleWindow : System.Windows.Window
    {
        public ConsoleWindow()
        {
            // The markup holds only an empty grid, so this window shows nothing.
            InitializeComponent();
        }
    }
}
