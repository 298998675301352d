using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace LANBEVIO
{
    /// <summary>
    /// ActivatorPanel.xaml 的互動邏輯
    /// </summary>
    public partial class ActivatorPanel : UserControl
    {
        public ActivatorPanel()
        {
            InitializeComponent();
        }
        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Sends the key exactly as typed; empty or whitespace text is sent unchanged.
            MainWindow.SendData(new Packet("87", activateKey.Text));
        }
        private void CloseMenuSubPanel(object sender, System.Windows.RoutedEventArgs e)
        {
            // Collapsed keeps the control alive, so typed text remains when reopened.
            this.Visibility = System.Windows.Visibility.Collapsed;
        }
    }
}
