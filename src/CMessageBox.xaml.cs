using System.Windows.Controls;
using System.Windows.Input;

namespace LANBEVIO
{
    /// <summary>
    /// CMessageBox.xaml 的互動邏輯
    /// </summary>
    public partial class CMessageBox : System.Windows.Window
    {
        public CMessageBox()
        {
            InitializeComponent();
        }

        private void CloseBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            CloseDialog();
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
        public void ShowDialogWithOverlay()
        {
            try
            {
                // The overlay goes up first because ShowDialog blocks until this window closes.
                MainWindow.mainWindow.overlay.Visibility = System.Windows.Visibility.Visible;
                ShowDialog();
            }
            catch { }
        }

        public void CloseDialog()
        {
            // Hides the overlay before closing, since only this method clears it.
            MainWindow.mainWindow.overlay.Visibility = System.Windows.Visibility.Collapsed;
            Close();
        }

        private void Grid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.System && e.SystemKey == Key.F4)
            {
                e.Handled = true;
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Alt+F4 arrives as Key.System with SystemKey F4; handling it stops closing that would
            // skip CloseDialog.
            if (e.Key == Key.System && e.SystemKey == Key.F4)
            {
                e.Handled = true;
            }
        }
        private void MinimizeBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Minimizes the main window, not this dialog.
            MainWindow.mainWindow.WindowState = System.Windows.WindowState.Minimized;
        }
    }


}
