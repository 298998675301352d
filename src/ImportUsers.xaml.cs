/*
 * A window that closes from its close button and can be dragged with the left mouse button, plus a
 * checkbox item that pairs a name with a checked flag and raises PropertyChanged whenever either
 * is set, so bound list controls refresh.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.IO.Packaging;
using System.Windows.Markup;
using System.ComponentModel;
using System.Data.SqlClient;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Notification.Wpf;


namespace LANBEVIO
{
    public partial class ImportUsers : Window
    {
        public ImportUsers()
        {
            InitializeComponent();
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove only works while the left button is held, so other buttons are ignored.
            if (e.ChangedButton == MouseButton.Left)
                DragMove();
        }
    }

    public class CheckBoxDatabase : INotifyPropertyChanged
    {
        private string name;
        private bool isChecked;

        public bool IsChecked
        {
            get
            {
                return this.isChecked;
            }

            // Raises the change event on every assignment, even when the value is unchanged.
            set
            {
                this.isChecked = value;
                this.NotifyPropertyChanged("IsChecked");
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.name = value;
                this.NotifyPropertyChanged("Name");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string strPropertyName)
        {
            // Skips raising the event when no handler is attached.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(strPropertyName));
        }
    }
}
