using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace LANBEVIO
{
    /// <summary>
    /// DeviceInfoPanel.xaml 的互動邏輯
    /// </summary>
    public partial class DeviceInfoPanel : UserControl
    {
        public DeviceInfoPanel()
        {
            InitializeComponent();
        }
        private void CloseMenuSubPanel(object sender, System.Windows.RoutedEventArgs e)
        {
            // Collapsing frees layout space while the info text blocks keep their values.
            this.Visibility = System.Windows.Visibility.Collapsed;
        }
    }
}
