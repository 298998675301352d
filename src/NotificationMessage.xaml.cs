/*
 * Builds a short-lived notice that slides into place and then removes itself from the main
 * window's notification list two seconds later.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace LANBEVIO
{
    /// <summary>
    /// Interaction logic for NotificationMessage.xaml
    /// </summary>
    public partial class NotificationMessage : UserControl
    {
        public NotificationMessage(string Text)
        {
            this.InitializeComponent();
            msg.Text = Text;
            int offset = -75;
            TranslateTransform transform = new TranslateTransform();
            this.RenderTransform = transform;
            // Animates Y from -75 to 0 over 0.5 s, so the notice drops in from 75 units above its
            // layout position.
            DoubleAnimation doubleAnimation = new DoubleAnimation(offset, 0, TimeSpan.FromSeconds(0.5));
            transform.BeginAnimation(TranslateTransform.YProperty, doubleAnimation);

            Task.Delay(2000).ContinueWith((t) => {
                // The delay continuation runs off the UI thread, so the removal is marshalled
                // through the dispatcher.
                Dispatcher.Invoke(
                    () => {
                        MainWindow.mainWindow.notificationList.Children.Remove(this);
                    }
                );
            });
        }
    }
}
