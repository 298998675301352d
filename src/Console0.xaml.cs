using System.Windows.Controls;

namespace LANBEVIO
{
    /// <summary>
    /// Console0.xaml 的互動邏輯
    /// </summary>
    public partial class Console0 : System.Windows.Window
    {
        public Console0()
        {
            // The markup holds only an empty grid, so this window shows nothing.
            InitializeComponent();
        }
    }
}
