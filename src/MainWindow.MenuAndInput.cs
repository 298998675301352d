/*
 * Handles the main window's menu, session and input events. Logging out and disconnecting both
 * drop the TCP client and the Wi-Fi link and set programState. They then collapse every menu
 * sub-panel and switch the visible panel: logout returns to the login panel and disconnect returns
 * to the connect panel. The menu button shows the sub-panel named by the button's Tag and, in the
 * Display state, asks the device for data while a timer watches for a timeout. The remaining
 * handlers manage placeholder hints, Enter-key shortcuts, device-ID filtering, the hover list of
 * nearby devices and a daily log file.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using SimpleTcp;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Diagnostics;
using System.Text;
using System.Windows.Controls;
using SimpleWifi;
using System.Windows.Threading;
using System.Timers;
using System.Windows.Media.Effects;
using System.Windows.Interop;
using System.Linq;
using System.Diagnostics.Eventing.Reader;
using Notification.Wpf;
using System.Windows.Markup;
using Notification.Wpf.Utilities;
using System.IO;

namespace LANBEVIO
{
    public partial class MainWindow : Window
    {
        private void LogOutButton_Click(object sender, RoutedEventArgs e)
        {
            // The flag is raised before the client is disconnected, so anything that reads it
            // while the disconnect is in progress already sees true.
            manualDisconnect = true;
            if (client != null)
            {
                if (client.IsConnected)
                {
                    client.Disconnect();
                }
            }

            programState = ProgramState.Login;
            wifi.Disconnect();

            // The log line is built here, before the UI block below resets userLevel to Guest and
            // clears userName; after that reset the entry would no longer name the user who logged
            // out.
            LOG("<" + userLevel + "> " + userName + " -> LOGGED OUT");

            this.Dispatcher.Invoke(new Action(() =>
            {
                LogMenu.Visibility = Visibility.Collapsed;
                ConnectionErrorMessage.Text = "";

                userLevel = UserLevel.Guest;
                userName = "";

                // Only user controls whose Tag contains "MenuSubPanel" are hidden, so the next
                // session starts with no sub-panel open.
                foreach (var item in canvas.Children)
                {
                    if (item is FrameworkElement)
                    {
                        if (item is UserControl && (item as FrameworkElement).Tag.ToString().Contains("MenuSubPanel"))
                        {
                            (item as FrameworkElement).Visibility = Visibility.Collapsed;
                        }
                    }
                }

                MenuButton.IsChecked = false;
                UsernameHint.Visibility = Visibility.Visible;
                PasswordHint.Visibility = Visibility.Visible;
            }));

            // These controls are re-enabled and the progress bar hidden, so that a session ended
            // during a long device operation does not leave the next user with disabled test
            // buttons.
            TesztMenu.Dispatcher.Invoke(new Action(() =>
            {
                TesztMenu.progressBar.Visibility = Visibility.Hidden;
                TesztMenu.downloadMemBtn.IsEnabled = true;
                TesztMenu.setDateBtn.IsEnabled = true;
                TesztMenu.clearRecordsBtn.IsEnabled = true;
                TesztMenu.exportExcelBtn.IsEnabled = true;
                TesztMenu.exportPdfBtn.IsEnabled = true;
                TesztMenu.ActivatorTabItem.IsEnabled = true;
                TesztMenu.unitSwitchT.IsEnabled = true;
            }));

            this.Dispatcher.Invoke(new Action(() =>
            {
                MenuPanel.IsEnabled = true;
                MenuButton.IsEnabled = true;
            }));

            TesztMenu.Dispatcher.Invoke(new Action(() =>
            {
                TesztMenu.progressBar.Visibility = Visibility.Hidden;
            }));

            MenuPanel.Dispatcher.Invoke(new Action(() =>
            {
                MenuPanel.Visibility = Visibility.Collapsed;
            }));

            DisplayPanel.Dispatcher.Invoke(new Action(() =>
            {
                DisplayPanel.Visibility = Visibility.Collapsed;
            }));

            ConnectPanel.Dispatcher.Invoke(new Action(() =>
            {
                ConnectPanel.Visibility = Visibility.Collapsed;
            }));

            LoginPanel.Dispatcher.Invoke(new Action(() =>
            {
                LoginPanel.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// Both LOG and LOG2 are static and read the logging flag through the static mainWindow
        /// instance. That instance must already be set before either is called.
        /// </summary>
        public static void LOG(string log)
        {
            LOG2(log);
        }
        
        public static void LOG2(string log)
        {
            if (!mainWindow.logging) return;

            string year = DateTime.Now.ToString("yyyy");
            string month = DateTime.Now.ToString("MM");
            string day = DateTime.Now.ToString("dd");

            string hour = DateTime.Now.ToString("HH");
            string minute = DateTime.Now.ToString("mm");
            string second = DateTime.Now.ToString("ss");

            // The path is relative to the working directory and gives one file per day, such as
            // LOG/2024/03/07/log.txt. Each call opens that file in append mode, writes one line
            // and closes it again.
            string directory = "LOG/" + year + "/" + month + "/" + day + "/";
            if (!Directory.Exists(directory)) Directory.CreateDirectory(directory);

            using (StreamWriter streamWriter = new StreamWriter(directory + "log.txt", true))
            {
                // A call at 14:05:09 with the text "X" appends "[14:05:09] X" followed by a bare
                // line feed.
                streamWriter.Write("[{0}] {1}\n", hour + ":" + minute + ":" + second, log);
            }
        }

        private void Username_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {

        }
        
        private void ScrewDriverId_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Only the first character of the composed text is checked, and it is read through its
            // ASCII byte. A non-ASCII character becomes '?', which is not a digit, so it is
            // rejected as well.
            if (!char.IsDigit((char)Encoding.ASCII.GetBytes(e.Text)[0]))
            {
                e.Handled = true;
            }
        }

        private void MenuButtonClick(object sender, RoutedEventArgs e)
        {
            // The flag starts cleared. It is only set once the loading overlay is actually shown,
            // so the timeout tick does nothing for a menu opened outside the Display state.
            loadingDataTimedOut = false;
            timeOutTimer.Interval = new TimeSpan(0, 0, 5);
            UserManager.FillUserList();
            CreateJobPanel.FillJobList();
            SendJobPanel.FillSendJobList();
            DeviceSettingsPanel.DeviceSettingsErrorMessage.Text = "";
            SendJobPanel.SearchTextBox.Text = "";
            SendJobPanel.PIDTextbox.Text = "";
            SendJobPanel.SearchHint.Visibility = Visibility.Visible;
            SendJobPanel.PIDTextbox.Visibility = Visibility.Visible;
            // The debug page is shown only for the Debugger level and is collapsed for every other
            // level on each menu open.
            if (userLevel != UserLevel.Debugger) TesztMenu.debugPage.Visibility = Visibility.Collapsed; else TesztMenu.debugPage.Visibility = Visibility.Visible;

            if (programState == ProgramState.Display)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    loadingDataOverlay.Visibility = Visibility.Visible;
                    loadingDataInfoText.Text = languageManager["MAINWINDOW_DATA_LOADING", lang];
                    loadingDataTimedOut = true;
                }));
                // In the Display state the device is asked for its data, and the five-second timer
                // is started after the request has been sent.
                SendData(new Packet("11", "50"));
                timeOutTimer.Start();
            }

            this.Dispatcher.Invoke(new Action(() =>
            {
                foreach (var item in canvas.Children)
                {
                    if (item is FrameworkElement)
                    {
                        if (item is UserControl && (item as FrameworkElement).Tag.ToString().Contains("MenuSubPanel"))
                        {
                            // A match is a substring test of the button's Tag against the panel's
                            // Name. For example, a Tag of "PanelAB" would show panels named both
                            // "PanelA" and "PanelAB". Every other menu sub-panel is collapsed.
                            if ((sender as Button).Tag.ToString().Contains((item as FrameworkElement).Name))
                            {
                                Console.WriteLine((item as FrameworkElement).Name);
                                (item as FrameworkElement).Visibility = Visibility.Visible;
                            }
                            else
                            {
                                (item as FrameworkElement).Visibility = Visibility.Collapsed;
                            }
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// The timer is stopped only when the flag is still set at the tick. It then replaces the
        /// loading text with the timeout message, while the overlay itself stays visible.
        /// </summary>
        private void timeOutTimer_Tick(object sender, EventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (loadingDataTimedOut)
                {
                    loadingDataInfoText.Text = languageManager["MAINWINDOW_DATA_TIMEDOUT", lang];
                    timeOutTimer.Stop();
                }
            }));
        }

        /// <summary>
        /// The client, Wi-Fi and clock are shut down and the stop is logged before
        /// Environment.Exit, because Exit ends the process and nothing after it runs.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            if (client != null)
            {
                if (client.IsConnected)
                {
                    client.Disconnect();
                }
            }

            wifi.Disconnect();
            clockTimer.Stop();
            LOG("PROGRAM STOP (FORCED)");
            Environment.Exit(0);
        }

        /// <summary>
        /// Unlike logout, this keeps userLevel and userName. It returns to the connect panel so the
        /// same user can connect to another device.
        /// </summary>
        private void DisconnectButton_Click(object sender, RoutedEventArgs e)
        {
            manualDisconnect = true;
            if (client != null)
            {
                if (client.IsConnected)
                {
                    client.Disconnect();
                }
            }

            programState = ProgramState.Connect;
            wifi.Disconnect();

            // The device ID is read from the text box at the time of the disconnect and written
            // into the log entry.
            LOG("<" + userLevel + "> " + userName + " -> DISCONNECTED (ID: " + ScrewDriverId.Text + ")");

            this.Dispatcher.Invoke(new Action(() =>
            {
                ConnectionErrorMessage.Text = "";

                foreach (var item in canvas.Children)
                {
                    if (item is FrameworkElement)
                    {
                        if (item is UserControl && (item as FrameworkElement).Tag.ToString().Contains("MenuSubPanel"))
                        {
                            (item as FrameworkElement).Visibility = Visibility.Collapsed;
                        }
                    }
                }

                MenuButton.IsChecked = false;
            }));

            MenuPanel.Dispatcher.Invoke(new Action(() =>
            {
                MenuPanel.Visibility = Visibility.Collapsed;
            }));

            DisplayPanel.Dispatcher.Invoke(new Action(() =>
            {
                DisplayPanel.Visibility = Visibility.Collapsed;
            }));

            ConnectPanel.Dispatcher.Invoke(new Action(() =>
            {
                ConnectPanel.Visibility = Visibility.Visible;
            }));

            LoginPanel.Dispatcher.Invoke(new Action(() =>
            {
                LoginPanel.Visibility = Visibility.Collapsed;
            }));

            // This is set directly rather than through a Dispatcher, so it relies on the handler
            // running on the UI thread. It hides an overlay left open by a pending data load.
            loadingDataOverlay.Visibility = Visibility.Collapsed;
            
        }
        
        /// <summary>
        /// Each placeholder hint reappears on focus loss only when its field is empty, and is
        /// hidden again whenever the field gains focus.
        /// </summary>
        private void Username_LostFocus(object sender, RoutedEventArgs e)
        {
            if (Username.Text == "") UsernameHint.Visibility = Visibility.Visible;
        }
        
        private void Username_GotFocus(object sender, RoutedEventArgs e)
        {
            UsernameHint.Visibility = Visibility.Hidden;
        }
        
        private void Password_GotFocus(object sender, RoutedEventArgs e)
        {
            PasswordHint.Visibility = Visibility.Hidden;
        }
        
        private void Password_LostFocus(object sender, RoutedEventArgs e)
        {
            if (Password.Password == "") PasswordHint.Visibility = Visibility.Visible;
        }
        
        private void DeviceIdHint_LostFocus(object sender, RoutedEventArgs e)
        {
            if (ScrewDriverId.Text == "") DeviceIdHint.Visibility = Visibility.Visible;
        }
        
        private void DeviceIdHint_GotFocus(object sender, RoutedEventArgs e)
        {
            DeviceIdHint.Visibility = Visibility.Hidden;
        }
        
        private void ScrewDriverId_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Raising ClickEvent runs the connect button's Click handlers just as a mouse
                // click would, so Enter and clicking go through the same connect path.
                connectBtn.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }
        
        private void ScrewDriverId_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Spaces are removed from the device ID, including pasted ones that the preview filter
            // does not see. The caret is then moved to the end, because reassigning Text does not
            // keep its position.
            ScrewDriverId.Text = ScrewDriverId.Text.Replace(" ", "");
            ScrewDriverId.CaretIndex = ScrewDriverId.Text.Length;
        }

        public void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void checkDevices_Tick(object sender, EventArgs e)
        {
            // The prefix is chosen inside the loop from whichever radio button is checked first,
            // in the order ssid01, ssid02, ssid03. Access points without that prefix are skipped.
            List<string> items = new List<string>();

            foreach (AccessPoint accessPoint in wifi.GetAccessPoints())
            {
                string discoverSSID = "";

                if (ssid01.IsChecked == true) discoverSSID = "TELNENO_DA2 Blueline_";
                else if (ssid02.IsChecked == true) discoverSSID = "TELNENO_119W_";
                else if (ssid03.IsChecked == true) discoverSSID = "TALLEVO_119W_";

                // The prefix match guarantees the name is long enough for these substrings. For
                // the two "_WIFI" types the ID is the 5 characters before "_WIFI", otherwise the
                // last 5. For example "TELNENO_119W_12345_WIFI" gives "12345".
                if (ssid02.IsChecked == true || ssid03.IsChecked == true)
                {
                    if (accessPoint.Name.StartsWith(discoverSSID))
                    {
                        items.Add(accessPoint.Name.Substring(accessPoint.Name.Length - 10, 5));
                    }
                }
                else
                {
                    if (accessPoint.Name.StartsWith(discoverSSID))
                    {
                        items.Add(accessPoint.Name.Substring(accessPoint.Name.Length - 5));
                    }
                }
            }

            // The tooltip holds a header line followed by one ID per line. It is rebuilt on every
            // tick, so the list follows networks as they appear or disappear while the pointer
            // stays over the element.
            ToolTip toolTip = new ToolTip
            {
                Content = languageManager["MAINWINDOW_DEVICE_IDS", lang] + "\n" + string.Join("\n", items)
            };
            ToolTipService.SetInitialShowDelay(showDevices, 10);
            showDevices.ToolTip = toolTip;
        }

        private void showDevices_MouseEnter(object sender, MouseEventArgs e)
        {
            // The handler is removed before being added, so repeated hovers keep a single
            // subscription. Without this, each hover would add another handler and the scan would
            // run several times per tick. The first scan runs only after the first one-second
            // interval.
            checkDevices.Tick -= new EventHandler(checkDevices_Tick);
            checkDevices.Tick += new EventHandler(checkDevices_Tick);
            checkDevices.Interval = new TimeSpan(0, 0, 0, 1);
            checkDevices.Start();
        }

        private void showDevices_MouseLeave(object sender, MouseEventArgs e)
        {
            // Stopping on mouse leave ends the access-point scans. The last tooltip content stays
            // attached until the next tick replaces it.
            checkDevices.Stop();
        }

        private void DownloadFrameworkButton_Click(object sender, RoutedEventArgs e)
        {
            // The framework download page opens through the shell's default handler, and then the
            // program exits.
            Process.Start("https://dotnet.microsoft.com/download/dotnet-framework/net472");
            Environment.Exit(0);
        }

        private void MinimizeProgramButton_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void Username_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter in the user name field moves focus to the password field; Enter there
                // submits the login.
                Password.Focus();
            }
        }
        
        private void Password_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // This goes through the same login button handlers as a click.
                loginBtn.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }

        private void consoleBtn_Click(object sender, RoutedEventArgs e)
        {
            ConsoleWindow consoleWindow = new ConsoleWindow();

            // The owner is set so that CenterOwner can place the console over the main window.
            // Topmost is applied after Show, once the window exists.
            consoleWindow.Owner = Application.Current.MainWindow;
            consoleWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            consoleWindow.Show();
            consoleWindow.Topmost = true;
        }
    }
}
