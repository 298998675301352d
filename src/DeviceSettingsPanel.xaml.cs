/*
 * Code-behind for a settings panel that checks a screwdriver device's settings fields, encodes
 * them and sends them to the device through MainWindow.SendData. Apply validates the fields, then
 * schedules five packets on short staggered delays, each built on the UI thread, and finally
 * switches MainWindow to its Connect state and disconnects the client. Reset schedules four
 * packets whose data names the same settings codes. The text handlers keep the numeric boxes
 * digit-only and in range, and the mouse handlers move a tooltip popup with the cursor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Notification.Wpf;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Text;
using System.Text.RegularExpressions;

namespace LANBEVIO
{
    public partial class DeviceSettingsPanel : UserControl
    {
        /// <summary>
        /// Holds the most recently constructed panel, assigned in the constructor, so other code
        /// can reach the instance through the class; it stays null until a panel is built.
        /// </summary>
        public static DeviceSettingsPanel deviceSettingsPanel = null;

        public DeviceSettingsPanel()
        {
            InitializeComponent();

            deviceSettingsPanel = this;
        }

        private void CloseMenuSubPanel(object sender, RoutedEventArgs e)
        {
            // Collapsing hides the panel and frees its layout space, while the control and its
            // field values stay alive for the next time it is shown.
            Visibility = Visibility.Collapsed;
        }

        private void applyBtn_Click(object sender, RoutedEventArgs e)
        {
            // Flag set on MainWindow before any packet goes out; the sequence ends with a client
            // disconnect at about 110 ms.
            MainWindow.manualDisconnect = true;
            // Resets the message to the red error colour and clears its text; the success step
            // later switches the colour to green.
            DeviceSettingsErrorMessage.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 94, 94));
            DeviceSettingsErrorMessage.Text = "";

            // Empty checks come first so the Convert.ToInt32 call in the next branch never sees an
            // empty sleep time; the text handlers leave only digits, so a non-empty value parses.
            if ((sleepTime.Text == "") || (userStationId.Text == "") || wifiChannel.Text == "")
            {
                var notificationManager = new NotificationManager();
                notificationManager.Show(new NotificationContent { Title = "Error", Message = "Please fill all the fields!", Type = NotificationType.Error }, "WindowArea");
            }
            else if (Convert.ToInt32(sleepTime.Text) < 5)
            {
                var notificationManager = new NotificationManager();
                notificationManager.Show(new NotificationContent { Title = "Error", Message = "Sleep time must be between 5-255 minutes!", Type = NotificationType.Error }, "WindowArea");
            }
            else
            {
                // Shared by all five callbacks below; each one clears or reassigns it before
                // building its packet, so earlier content does not carry into later packets.
                string data = "";

                // Task.Delay continuations run off the UI thread, so each block reads the controls
                // through Dispatcher.Invoke. Delays of 10, 30, 50, 70, 90 and 110 ms space the
                // sends about 20 ms apart in that order.
                Task.Delay(10).ContinueWith(_ =>
                {
                    Dispatcher.Invoke(() =>
                    {
                        // Station id left-padded to eight digits, then one flag digit each for
                        // lock and loosening: id "42" with lock on and loosening off gives
                        // "0000004210".
                        data += userStationId.Text.PadLeft(8, '0');
                        data += lockFunction.IsChecked == true ? "1" : "0";
                        data += screwLoosening.IsChecked == true ? "1" : "0";
                        Packet packet = new Packet("50", data);
                        MainWindow.SendData(packet);
                    });
                });

                Task.Delay(30).ContinueWith(_ =>
                {
                    Dispatcher.Invoke(() =>
                    {
                        data = "";
                        // Four flag digits, '1' for checked, in this fixed order: direction, wifi,
                        // GPS logging, safety trigger.
                        data += screwDirection.IsChecked == true ? "1" : "0";
                        data += wifiStatus.IsChecked == true ? "1" : "0";
                        data += GpsLogging.IsChecked == true ? "1" : "0";
                        data += safetyTrigger.IsChecked == true ? "1" : "0";
                        Packet packet = new Packet("71", data);
                        MainWindow.SendData(packet);
                    });
                });

                Task.Delay(50).ContinueWith(_ =>
                {
                    Dispatcher.Invoke(() =>
                    {
                        data = "";
                        // Sleep time padded to three digits, so "7" is sent as "007" and "255"
                        // goes unchanged.
                        data = sleepTime.Text.PadLeft(3, '0');
                        Packet packet = new Packet("72", data);
                        MainWindow.SendData(packet);
                    });
                });

                Task.Delay(70).ContinueWith(_ =>
                {
                    Dispatcher.Invoke(() =>
                    {
                        data = "";
                        // Five flag digits in order: screw logging, then the OK, NG, REV and RESET
                        // counts.
                        data += ScrewLogging.IsChecked == true ? "1" : "0";
                        data += OKCount.IsChecked == true ? "1" : "0";
                        data += NGCount.IsChecked == true ? "1" : "0";
                        data += REVCount.IsChecked == true ? "1" : "0";
                        data += RESETCount.IsChecked == true ? "1" : "0";
                        Packet packet = new Packet("70", data);
                        MainWindow.SendData(packet);
                    });
                });

                Task.Delay(90).ContinueWith(_ =>
                {
                    Dispatcher.Invoke(() =>
                    {
                        data = "";
                        // Channel padded to two digits, so "6" becomes "06".
                        data = wifiChannel.Text.PadLeft(2, '0');
                        Packet packet = new Packet("74", data);
                        MainWindow.SendData(packet);

                        // The message colour turns green and the success notification appears
                        // together with the last settings packet.
                        DeviceSettingsErrorMessage.Foreground = new SolidColorBrush(Color.FromArgb(255, 50, 186, 124));
                        var notificationManager = new NotificationManager();
                        notificationManager.Show(new NotificationContent { Title = "", Message = "Screwdriver settings saved!", Type = NotificationType.Success }, "WindowArea");
                    });
                });

                Task.Delay(110).ContinueWith(_ =>
                {
                    Dispatcher.Invoke(() =>
                    {
                        // Runs last, after all settings packets have been scheduled on earlier
                        // delays.
                        MainWindow.programState = MainWindow.ProgramState.Connect;
                        MainWindow.client.Disconnect();
                    });
                });
            }
        }

        private void resetBtn_Click(object sender, RoutedEventArgs e)
        {
            DeviceSettingsErrorMessage.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 94, 94));
            DeviceSettingsErrorMessage.Text = "";

            // Each reset packet uses code "11" with the code of one settings block as its data, in
            // the same order and timing as apply; the "74" channel block has no reset. These
            // callbacks touch no controls, so they skip Dispatcher.Invoke.
            Task.Delay(10).ContinueWith(_ =>
            {
                Packet packet = new Packet("11", "50");
                MainWindow.SendData(packet);
            });
            Task.Delay(30).ContinueWith(_ =>
            {
                Packet packet = new Packet("11", "71");
                MainWindow.SendData(packet);
            });
            Task.Delay(50).ContinueWith(_ =>
            {
                Packet packet = new Packet("11", "72");
                MainWindow.SendData(packet);
            });
            Task.Delay(70).ContinueWith(_ =>
            {
                Packet packet = new Packet("11", "70");
                MainWindow.SendData(packet);
            });
        }

        private void userStationId_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Only the first character of the typed text is checked; Encoding.ASCII turns any
            // non-ASCII character into '?', which is not a digit, so it is rejected too. Marking
            // the event handled keeps the text out of the box.
            if (!Char.IsDigit((char)(Encoding.ASCII.GetBytes(e.Text))[0]))
            {
                e.Handled = true;
            }
        }

        private void userStationId_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Spaces are stripped after the fact; replacing Text moves the caret, so it is put
            // back at the end.
            userStationId.Text = userStationId.Text.Replace(" ", "");
            userStationId.CaretIndex = userStationId.Text.Length;
        }

        private void userStationId_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void Grid_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
        }

        private void sleepTime_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Same first-character digit filter as the station id box.
            if (!Char.IsDigit((char)(Encoding.ASCII.GetBytes(e.Text))[0]))
            {
                e.Handled = true;
            }
        }

        private void sleepTime_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Assigning Text resets the caret, hence the move to the end afterwards.
            sleepTime.Text = Regex.Replace(sleepTime.Text, "[^0-9]", "");
            sleepTime.CaretIndex = sleepTime.Text.Length;

            // Pasted text bypasses PreviewTextInput, so every character but a digit is dropped
            // above; MaxLength 3 keeps the parse small. An empty field is left empty so the user
            // can clear it. Other values are clamped to 0..255, so "300" becomes "255".
            if (sleepTime.Text == "") sleepTime.Text = "";
            else if (Convert.ToInt32(sleepTime.Text) <= 0) sleepTime.Text = "0";
            else if (Convert.ToInt32(sleepTime.Text) > 255) sleepTime.Text = "255";
        }

        private void wifiChannel_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Same first-character digit filter as the other numeric boxes.
            if (!Char.IsDigit((char)(Encoding.ASCII.GetBytes(e.Text))[0]))
            {
                e.Handled = true;
            }
        }

        private void wifiChannel_TextChanged(object sender, TextChangedEventArgs e)
        {
            wifiChannel.Text = Regex.Replace(wifiChannel.Text, "[^0-9]", "");
            wifiChannel.CaretIndex = wifiChannel.Text.Length;

            // Digits only, as for the sleep time. Clamped to 0..13, so "20" becomes "13".
            // MaxLength 2 keeps the parse small.
            if (wifiChannel.Text == "") wifiChannel.Text = "";
            else if (Convert.ToInt32(wifiChannel.Text) <= 0) wifiChannel.Text = "0";
            else if (Convert.ToInt32(wifiChannel.Text) > 13) wifiChannel.Text = "13";
        }

        private void rect_MouseMove(object sender, MouseEventArgs e)
        {
            // Opens the popup on the first move over rect; leaving rect closes it again.
            if (!floatingTip.IsOpen)
            {
                floatingTip.IsOpen = true;
            }
            // The cursor position is taken relative to rect, and the popup is placed 20 px to its
            // right at the same height.
            Point pos = e.GetPosition(rect);
            floatingTip.HorizontalOffset = pos.X + 20; // offset from cursor
            floatingTip.VerticalOffset = pos.Y;
        }

        private void rect_MouseLeave(object sender, MouseEventArgs e)
        {
            floatingTip.IsOpen = false;
        }
    }
}
