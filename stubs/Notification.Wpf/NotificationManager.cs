// Stand-in for the Notification.Wpf library: shows a title and message in a named area of an open
// window for a while, with only the members LANBEVIO calls.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace Notification.Wpf
{
    public enum NotificationType
    {
        Success,
        Error
    }

    public class NotificationContent
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public NotificationType Type { get; set; }
    }

    public class NotificationManager
    {
        private static readonly TimeSpan DefaultExpiration = TimeSpan.FromSeconds(5);

        /// <summary>
        /// Shows the content in the Panel named areaName in one of the open windows; without such a
        /// panel, in the active window's content if that is a Panel, otherwise in a small window of
        /// its own. It goes away after expirationTime (5 s when null or not positive) or when
        /// clicked; onClick runs on a click and onClose when it goes away. Safe from any thread.
        /// </summary>
        public void Show(object content, string areaName = "", TimeSpan? expirationTime = null, Action onClick = null, Action onClose = null)
        {
            Application application = Application.Current;
            if (application == null) return;

            TimeSpan expiration = expirationTime ?? DefaultExpiration;
            if (expiration <= TimeSpan.Zero) expiration = DefaultExpiration;

            application.Dispatcher.BeginInvoke(new Action(() => Display(content, areaName, expiration, onClick, onClose)));
        }

        public void Show(string title, string message, NotificationType type)
        {
            Show(new NotificationContent { Title = title, Message = message, Type = type });
        }

        private static void Display(object content, string areaName, TimeSpan expiration, Action onClick, Action onClose)
        {
            Border card = CreateCard(content);
            Panel area = FindArea(areaName);
            Window ownWindow = null;

            if (area != null)
            {
                Panel.SetZIndex(card, int.MaxValue);
                area.Children.Add(card);
            }
            else
            {
                ownWindow = new Window
                {
                    WindowStyle = WindowStyle.None,
                    ResizeMode = ResizeMode.NoResize,
                    SizeToContent = SizeToContent.WidthAndHeight,
                    ShowInTaskbar = false,
                    ShowActivated = false,
                    Topmost = true,
                    Content = card
                };
                ownWindow.Show();
                Rect workArea = SystemParameters.WorkArea;
                ownWindow.Left = workArea.Right - ownWindow.ActualWidth;
                ownWindow.Top = workArea.Bottom - ownWindow.ActualHeight;
            }

            DispatcherTimer timer = new DispatcherTimer { Interval = expiration };
            bool closed = false;
            Action close = () =>
            {
                if (closed) return;
                closed = true;
                timer.Stop();
                if (ownWindow != null) ownWindow.Close();
                else area.Children.Remove(card);
                onClose?.Invoke();
            };

            timer.Tick += (s, e) => close();
            card.MouseLeftButtonUp += (s, e) =>
            {
                onClick?.Invoke();
                close();
            };
            timer.Start();
        }

        private static Panel FindArea(string areaName)
        {
            if (!string.IsNullOrEmpty(areaName))
            {
                foreach (Window window in Application.Current.Windows)
                {
                    if (window.FindName(areaName) is Panel panel) return panel;
                }
            }

            foreach (Window window in Application.Current.Windows)
            {
                if (window.IsActive && window.Content is Panel panel) return panel;
            }
            return null;
        }

        private static Border CreateCard(object content)
        {
            NotificationContent notification = content as NotificationContent
                ?? new NotificationContent { Message = content?.ToString(), Type = NotificationType.Success };

            StackPanel text = new StackPanel();
            if (!string.IsNullOrEmpty(notification.Title))
            {
                text.Children.Add(new TextBlock
                {
                    Text = notification.Title,
                    FontWeight = FontWeights.Bold,
                    Foreground = Brushes.White,
                    TextWrapping = TextWrapping.Wrap
                });
            }
            text.Children.Add(new TextBlock
            {
                Text = notification.Message ?? "",
                Foreground = Brushes.White,
                TextWrapping = TextWrapping.Wrap
            });

            return new Border
            {
                Child = text,
                Background = notification.Type == NotificationType.Error
                    ? new SolidColorBrush(Color.FromRgb(200, 50, 50))
                    : new SolidColorBrush(Color.FromRgb(50, 160, 90)),
                CornerRadius = new CornerRadius(4),
                Padding = new Thickness(12, 8, 12, 8),
                Margin = new Thickness(8),
                MinWidth = 240,
                MaxWidth = 360,
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Bottom,
                Cursor = System.Windows.Input.Cursors.Hand
            };
        }
    }
}

namespace Notification.Wpf.Controls
{
    // Present so that "using Notification.Wpf.Controls;" resolves; the program takes nothing from it.
    internal static class ControlsNamespace
    {
    }
}

namespace Notification.Wpf.Utilities
{
    // Present so that "using Notification.Wpf.Utilities;" resolves; the program takes nothing from it.
    internal static class UtilitiesNamespace
    {
    }
}
