/*
 * Handles the window's login, Wi‑Fi and TCP connection lifecycle, the side menu, the clock and
 * exit. A login, local or read from a per-user file in isolated storage, sets userName and
 * userLevel and moves programState from Login to Connect. The connect button joins the device's
 * access point, then a six-second countdown calls connectToAP. The Connected and Disconnected TCP
 * handlers switch panels and reset or re-enable the test menu. programState, userLevel and the
 * per-level permission files in isolated storage decide which panels, menu buttons and tabs the
 * user sees.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Notification.Wpf;
using SimpleTcp;
using SimpleWifi;

namespace LANBEVIO
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Runs when the TCP client drops. In Display state it tries one reconnect on the UI
        /// thread; otherwise, or if that reconnect throws, it returns the window to the Connect
        /// panel and re-enables the test menu controls a transfer may have left disabled.
        /// </summary>
        private void Disconnected(object sender, ClientDisconnectedEventArgs e)
        {
            // Stops keep-alives first so none are sent on the dropped link while the UI work below
            // runs.
            keepAliveTimer.Stop();
            LOG2(string.Format("TCP DISCONNECTED FROM: {0} REASON: {1}", e.IpPort, e.Reason));

            // Only a drop during Display, an established session, triggers an automatic reconnect;
            // drops in any other state just reset the UI.
            if (programState == ProgramState.Display)
            {
                // The whole reconnect runs inside Dispatcher.Invoke, so the UI thread is held for
                // as long as ConnectWithRetries takes, up to its 8000 ms argument.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    errorTextView.Text = "TCP reconnecting..";
                    try
                    {
                        client.ConnectWithRetries(8000);
                    }
                    catch
                    {
                        // Dropping the Wi‑Fi link means the next attempt has to go through
                        // connectBtn_Click and join the access point again.
                        wifi.Disconnect();
                        NotificationManager notificationManager = new NotificationManager();
                        notificationManager.Show(new NotificationContent { Title = "", Message = "TCP Timed out", Type = NotificationType.Error }, "WindowArea");

                        foreach (var item in canvas.Children)
                        {
                            if (item is FrameworkElement)
                            {
                                // Only UserControls whose Tag contains MenuSubPanel are hidden;
                                // Tag.ToString() is called on every UserControl on the canvas, so
                                // each one needs a non-null Tag.
                                if (item is UserControl && (item as FrameworkElement).Tag.ToString().Contains("MenuSubPanel"))
                                {
                                    (item as FrameworkElement).Visibility =Visibility.Hidden;
                                }
                            }
                        }

                        // These settings are the same Connect-state layout used in the else branch
                        // below.
                        programState = ProgramState.Connect;
                        LoginPanel.Visibility = Visibility.Hidden;
                        ConnectPanel.Visibility = Visibility.Visible;
                        MenuPanel.Visibility = Visibility.Hidden;
                        DisplayPanel.Visibility = Visibility.Hidden;
                        loadingDataOverlay.Visibility = Visibility.Hidden;

                        // Re-enables the buttons a download or export may have disabled, so the
                        // user is not left with a locked test menu after the link is lost.
                        TesztMenu.Dispatcher.Invoke(() =>
                        {
                            TesztMenu.progressBar.Visibility = System.Windows.Visibility.Collapsed;
                            TesztMenu.downloadMemBtn.IsEnabled = true;
                            TesztMenu.setDateBtn.IsEnabled = true;
                            TesztMenu.clearRecordsBtn.IsEnabled = true;
                            TesztMenu.exportExcelBtn.IsEnabled = true;
                            TesztMenu.exportPdfBtn.IsEnabled = true;
                            TesztMenu.ActivatorTabItem.IsEnabled = true;
                            TesztMenu.unitSwitchT.IsEnabled = true;
                        });

                        // Calling Dispatcher.Invoke from the dispatcher's own thread runs the
                        // delegate at once, so this nested call completes before the outer
                        // delegate continues.
                        this.Dispatcher.Invoke(() =>
                        {
                            MenuPanel.IsEnabled = true;
                            MenuButton.IsEnabled = true;
                        });

                        this.TesztMenu.Dispatcher.Invoke(() =>
                        {
                            this.TesztMenu.progressBar.Visibility = System.Windows.Visibility.Collapsed;
                            this.TesztMenu.unitSwitch.IsEnabled = true;
                        });
                    }
                }));
            }
            else
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    foreach (var item in canvas.Children)
                    {
                        if (item is FrameworkElement)
                        {
                            if (item is UserControl && (item as FrameworkElement).Tag.ToString().Contains("MenuSubPanel"))
                            {
                                (item as FrameworkElement).Visibility = Visibility.Hidden;
                            }
                        }
                    }

                    // A drop while still in Login keeps the login screen; any other non-Display
                    // state is sent back to Connect.
                    if (programState != ProgramState.Login)
                    {
                        programState = ProgramState.Connect;
                        LoginPanel.Visibility = Visibility.Hidden;
                        ConnectPanel.Visibility = Visibility.Visible;
                        MenuPanel.Visibility = Visibility.Hidden;
                        DisplayPanel.Visibility = Visibility.Hidden;
                        loadingDataOverlay.Visibility = Visibility.Hidden;
                    }
                }));

                // This and the two Invoke calls after it run even when programState is Login, so
                // the test menu is always left enabled after a drop.
                TesztMenu.Dispatcher.Invoke(() =>
                {
                    TesztMenu.progressBar.Visibility = System.Windows.Visibility.Collapsed;
                    TesztMenu.downloadMemBtn.IsEnabled = true;
                    TesztMenu.setDateBtn.IsEnabled = true;
                    TesztMenu.clearRecordsBtn.IsEnabled = true;
                    TesztMenu.exportExcelBtn.IsEnabled = true;
                    TesztMenu.exportPdfBtn.IsEnabled = true;
                    TesztMenu.ActivatorTabItem.IsEnabled = true;
                    TesztMenu.unitSwitchT.IsEnabled = true;
                });

                this.Dispatcher.Invoke(() =>
                {
                    MenuPanel.IsEnabled = true;
                    MenuButton.IsEnabled = true;
                });

                this.TesztMenu.Dispatcher.Invoke(() =>
                {
                    this.TesztMenu.progressBar.Visibility = System.Windows.Visibility.Collapsed;
                    this.TesztMenu.unitSwitch.IsEnabled = true;
                });
            }
        }

        /// <summary>
        /// Runs when the TCP connection comes up. It switches to the Display panel, clears
        /// everything the test menu showed for the previous device, resets the message counter,
        /// puts the device into programming mode 0 and, 250 ms later, sends one further command
        /// packet.
        /// </summary>
        private void Connected(object sender, ClientConnectedEventArgs e)
        {
            LOG2("TCP CONNECTED TO: " + e.IpPort);

            // _connecting is set before any UI work so it is already true when the dispatcher
            // delegates run.
            _connecting = true;

            this.Dispatcher.Invoke(new Action(() =>
            {
                // Stops the countdown timer started in connectBtn_Click, so connectToAP is not
                // called again once a connection exists.
                _timer.Stop();
                ConnectionErrorMessage.Text = "";
                programState = ProgramState.Display;

                LoginPanel.Visibility = Visibility.Hidden;
                ConnectPanel.Visibility = Visibility.Hidden;
                MenuPanel.Visibility = Visibility.Hidden;
                DisplayPanel.Visibility = Visibility.Visible;
                // connectBtn was disabled for the whole connect attempt; it is re-enabled only
                // here on success.
                connectBtn.IsEnabled = true;
            }));

            TesztMenu.Dispatcher.Invoke(new Action(() =>
            {
                TesztMenu.serialNumberTextBox.Text = "";
                TesztMenu.modelTextBox.Text = "";
                TesztMenu.dateTextBox.Text = "";
                TesztMenu.testBoltTextBox.Text = "";
                TesztMenu.kvlHWVersionTextBox.Text = "";
                TesztMenu.kvlFWVersionTextBox.Text = "";
                TesztMenu.fwToolTextBox.Text = "";
                TesztMenu.telnenoServiceIDTextBox.Text = "";
                TesztMenu.progressBar.Value = 0;
                TesztMenu.progressBar.Visibility = System.Windows.Visibility.Collapsed;
                TesztMenu._gpsRecords.Clear();

                // Column 0 of both tightening tables is skipped, so it keeps its contents while
                // every other cell is set to "0".
                foreach (DataRow item in TesztMenu._tighteningsTable.Rows)
                {
                    for (int i = 1; i < TesztMenu._tighteningsTable.Columns.Count; i++)
                    {
                        item[i] = "0";
                    }
                }

                foreach (DataRow item in TesztMenu._tighteningsTable2.Rows)
                {
                    for (int i = 1; i < TesztMenu._tighteningsTable2.Columns.Count; i++)
                    {
                        item[i] = "0";
                    }
                }

                // Unlike the two tables above, every column of this table, including column 0, is
                // reset to "0".
                foreach (DataRow item in TesztMenu._telnenoTable.Rows)
                {
                    for (int i = 0; i < TesztMenu._telnenoTable.Columns.Count; i++)
                    {
                        item[i] = "0";
                    }
                }


                TesztMenu.tabControl.SelectedIndex = 0;
                // Clearing both last-request markers means a reply still in flight from a previous
                // session is not matched to a request.
                TesztMenu._lastGetData = Packet.GET_DATA.None;
                TesztMenu._lastSetData = Packet.GET_DATA.None;
                TesztMenu.unitSwitch.IsEnabled = true;

                TesztMenu.downloadMemBtn.IsEnabled = true;
                TesztMenu.setDateBtn.IsEnabled = true;
                TesztMenu.clearRecordsBtn.IsEnabled = true;
                TesztMenu.exportExcelBtn.IsEnabled = true;
                TesztMenu.exportPdfBtn.IsEnabled = true;
                TesztMenu.ActivatorTabItem.IsEnabled = true;
                TesztMenu.unitSwitchT.IsEnabled = true;
                TesztMenu.TotalRecordsCountLabel.Text = "Total records count: ";
            }));

            // The counter is reset before the first packet of the session, so message ids restart
            // from zero for each new connection.
            Packet.MessageIDCounter = 0;
            // A failure to send programming mode is only written to the console; the session still
            // continues to the delayed packet below.
            try
            {
                SetProgrammingMode(0);

            }
            catch (Exception ex)
            {
                Console.WriteLine("ERROR: " + ex.ToString());
            }
            // The continuation runs on a thread-pool thread after 250 ms, giving the device time
            // after the programming-mode frame before the next packet goes out.
            Task.Delay(250).ContinueWith(_ =>
            {
                SendData(new Packet("11", "15"));

            });
        }


        /// <summary>
        /// Builds one framed message by hand and sends it with Send: STX, the header fields as
        /// text, the raw one-byte payload, the CRC and ETX. The CRC is computed over the finished
        /// frame with the placeholder CRC still in place, then swapped in.
        /// </summary>
        public void SetProgrammingMode(int value)
        {
            List<byte> data = new List<byte>();
            // The cast keeps only the low 8 bits, so under the default unchecked context 256 is
            // sent as 0 and 300 as 44.
            data.Add((byte)value);

            // The header is built from the payload decoded as UTF-8 text; the payload bytes
            // written into the frame further down come from data, not from the header.
            var header = new Packet("88", Encoding.UTF8.GetString(data.ToArray()));

            List<byte> byteList = new List<byte>();
            byteList.Add(Convert.ToByte(STX));
            // Field order matters to the receiver: Length, Command, RevNumber, MessageID,
            // CRCCheck, NeedACK, Sender, Receiver, Reserved, then the payload.
            foreach (var b in Encoding.Default.GetBytes(header.Length))
                byteList.Add(b);
            foreach (var b in Encoding.Default.GetBytes((header.Command)))
                byteList.Add(b);
            foreach (var b in Encoding.Default.GetBytes(header.RevNumber))
                byteList.Add(b);
            foreach (var b in Encoding.Default.GetBytes(header.MessageID))
                byteList.Add(b);
            foreach (var b in Encoding.Default.GetBytes(header.CRCCheck))
                byteList.Add(b);
            foreach (var b in Encoding.Default.GetBytes(header.NeedACK))
                byteList.Add(b);
            foreach (var b in Encoding.Default.GetBytes(header.Sender))
                byteList.Add(b);
            foreach (var b in Encoding.Default.GetBytes(header.Receiver))
                byteList.Add(b);
            foreach (var b in Encoding.Default.GetBytes(header.Reserved))
                byteList.Add(b);

            foreach (var b in data.ToArray())
                byteList.Add(b);

            // header.CRC is written as a placeholder so the frame has its final length when
            // getRawDataCRC runs over it.
            foreach (var b in Encoding.Default.GetBytes(header.CRC))
                byteList.Add(b);
            byteList.Add(Convert.ToByte(ETX));

            // The CRC is computed over the whole frame, placeholder and ETX included. Only the
            // first two bytes of its encoding are used below.
            var crcBytes = Encoding.Default.GetBytes(getRawDataCRC(byteList.ToArray()));
            // Trace for a frame ending [p1, p2, ETX] with count n: the first RemoveAt(n-2) drops
            // p1, the second drops p2, leaving [..., ETX]. Each Insert at Count-1 then places a
            // byte just before ETX, giving [..., c0, c1, ETX]. This only works if the placeholder
            // encodes to exactly two bytes.
            byteList.RemoveAt(byteList.Count - 2);
            byteList.RemoveAt(byteList.Count - 2);
            byteList.Insert(byteList.Count - 1, crcBytes[0]);
            byteList.Insert(byteList.Count - 1, crcBytes[1]);
            Console.WriteLine("output raw: " + Encoding.ASCII.GetString(byteList.ToArray()));
            Send(byteList.ToArray());
        }

        /// <summary>
        /// XORs each character with the key character at the same position, wrapping around the
        /// key; applying it twice with the same key gives back the input. An empty key makes the
        /// modulo divide by zero.
        /// </summary>
        private static string EncryptOrDecrypt(string text, string key)
        {
            var result = new StringBuilder();

            for (int c = 0; c < text.Length; c++)
                result.Append((char)(text[c] ^ key[c % key.Length]));

            return result.ToString();
        }

        /// <summary>
        /// Each position independently picks one of the 36 characters from the shared random field;
        /// a length of 0 returns an empty string.
        /// </summary>
        public static string RandomString(int length)
        {
            return new string(Enumerable.Repeat("ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789", length)
              .Select(s => s[random.Next(s.Length)]).ToArray());
        }

        
        /// <summary>
        /// Checks the entered name and password against two built-in accounts, then against a
        /// per-user file in isolated storage. A successful login moves to the Connect panel and
        /// clears both input boxes; a failure only shows a notification and leaves the inputs as
        /// typed.
        /// </summary>
        private void loginBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                string username = Username.Text;
                string password = Password.Password;

                // The first two branches do not touch isolated storage. Each sets a fixed display
                // name and level, with Debugger and TelnenoAdmin reachable only this way, and
                // shows LogMenu.
                if (username == adminID && password == adminPW)
                {
                    LogMenu.Visibility = System.Windows.Visibility.Visible;
                    MenuPanel.Visibility = Visibility.Hidden;
                    MenuButton.IsChecked = false;

                    LoginPanel.Visibility = Visibility.Hidden;
                    ConnectPanel.Visibility = Visibility.Visible;

                    userName = "KVLADMIN";
                    userLevel = UserLevel.Debugger;

                    Username.Text = "";
                    Password.Password = "";

                    programState = ProgramState.Connect;
                }
                else
                if (username == pAdminID && password == pAdminPW)
                {
                    LogMenu.Visibility = System.Windows.Visibility.Visible;
                    MenuPanel.Visibility = Visibility.Hidden;
                    MenuButton.IsChecked = false;

                    LoginPanel.Visibility = Visibility.Hidden;
                    ConnectPanel.Visibility = Visibility.Visible;

                    userName = "PLARADADMIN";
                    userLevel = UserLevel.TelnenoAdmin;

                    Username.Text = "";
                    Password.Password = "";

                    programState = ProgramState.Connect;
                }
                else
                {
                    // LogMenu is hidden before the file check, so a failed login also hides it.
                    LogMenu.Visibility = System.Windows.Visibility.Hidden;
                    // The User | Domain | Assembly scope must match the scope used when the user
                    // files are written, or the lookup finds nothing.
                    var isoStore = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Domain | IsolatedStorageScope.Assembly, null, null);
                    // The typed name is used directly as the file name, so a name with no file
                    // falls into the generic login-fail message below.
                    if (isoStore.FileExists(@"Users/" + username + ".txt"))
                    {
                        string storedUsername, storedPassword, storedLevel;
                        using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(@"Users/" + username + ".txt", FileMode.Open, isoStore))
                        {
                            using (StreamReader reader = new StreamReader(stream))
                            {
                                // Read the data
                                string result = EncryptOrDecrypt(reader.ReadToEnd(), key);

                                storedUsername = result.Split('\n')[0];
                                storedPassword = result.Split('\n')[1];
                                // The last two characters of the level line are dropped, so the
                                // stored third line must carry two trailing characters after the
                                // level name, for example "Admin" plus two more gives "Admin".
                                storedLevel = result.Split('\n')[2].Substring(0, result.Split('\n')[2].Length - 2);
                            }
                        }

                        if (username == storedUsername && password == storedPassword)
                        {
                            MenuPanel.Visibility = Visibility.Hidden;
                            MenuButton.IsChecked = false;

                            // For this one account name the handler stops here: the menu is closed
                            // but the login panel stays visible and no user state is set.
                            if (Username.Text == "MEMZV1234")
                            {
                                return;
                            }

                            LoginPanel.Visibility = Visibility.Hidden;
                            ConnectPanel.Visibility = Visibility.Visible;

                            userName = username;

                            // A stored level that matches none of these three names leaves
                            // userLevel at whatever value it held before this login.
                            if (storedLevel == UserLevel.Worker.ToString())
                                userLevel = UserLevel.Worker;
                            else if (storedLevel == UserLevel.Technician.ToString())
                                userLevel = UserLevel.Technician;
                            else if (storedLevel == UserLevel.Admin.ToString())
                                userLevel = UserLevel.Admin;

                            Username.Text = "";
                            Password.Password = "";

                            programState = ProgramState.Connect;

                            LOG("<" + userLevel.ToString() + "> " + userName + " -> LOGGED IN");
                            // Worker and Technician are shown to the user as Level1 and Level2;
                            // other levels are shown by their enum name. MenuButton_Click uses the
                            // same mapping.
                            string levelText = userLevel.ToString();
                            if (userLevel.ToString() == "Worker")
                                levelText = "Level1";
                            if (userLevel.ToString() == "Technician")
                                levelText = "Level2";
                            NotificationManager notificationManager = new NotificationManager();
                            notificationManager.Show(new NotificationContent { Title = "", Message = languageManager["MAINWINDOW_LOGIN_SUCCESS", lang] + " " + levelText, Type = NotificationType.Success }, "WindowArea");

                        }
                        else
                        {
                            NotificationManager notificationManager = new NotificationManager();
                            notificationManager.Show(new NotificationContent { Title = languageManager["MAINWINDOW_ERROR", lang], Message = languageManager["MAINWINDOW_LOGIN_FAIL", lang] + " ", Type = NotificationType.Error }, "WindowArea");
                        }
                    }
                    else
                    {
                        NotificationManager notificationManager = new NotificationManager();
                        notificationManager.Show(new NotificationContent { Title = languageManager["MAINWINDOW_ERROR", lang], Message = languageManager["MAINWINDOW_LOGIN_FAIL", lang] + " ", Type = NotificationType.Error }, "WindowArea");
                    }
                }
            }));
        }

        /// <summary>
        /// Joins the Wi‑Fi access point whose name is built from the entered device id. On success
        /// it starts a one-second timer that calls connectToAP after six ticks; otherwise it tells
        /// the user whether the device looked present but not ready, or the id matched nothing.
        /// </summary>
        private void connectBtn_Click(object sender, RoutedEventArgs e)
        {
            // An empty id returns without feedback and leaves connectBtn enabled.
            if (ScrewDriverId.Text.Length == 0)
                return;

            this.Dispatcher.Invoke(new Action(() =>
            {
                // connectBtn stays disabled for a successful Wi‑Fi join and is re-enabled only in
                // Connected or in the failure branch below.
                connectBtn.IsEnabled = false;
                // Ids shorter than five characters are left-padded with zeros, so "42" becomes
                // "00042"; longer ids are left as typed.
                _ScrewdriverId = ScrewDriverId.Text.PadLeft(5, '0');
                // The original message colour is saved so the error paths can restore it; on
                // success the message stays white.
                var currentColor = ConnectionErrorMessage.Foreground;

                ConnectionErrorMessage.Foreground = Brushes.White;

                MenuPanel.Visibility = Visibility.Hidden;
                MenuButton.IsChecked = false;

                ConnectionErrorMessage.Text = languageManager["MAINWINDOW_WIFI_CONNECTING", lang];

                bool isConnected = false;

                List<AccessPoint> listOfAPs = wifi.GetAccessPoints();

                List<string> apList = new List<string>();

                // The one-second sleep runs on the UI thread, so the window does not respond
                // during it.
                System.Threading.Thread.Sleep(1000);
                foreach (AccessPoint ap in listOfAPs)
                {
                    apList.Add(ap.Name);

                    string SSID = "";

                    // The expected network name depends on which radio button is checked; with
                    // none checked SSID stays empty and no access point matches.
                    if (ssid01.IsChecked == true)
                    {
                        SSID = "TELNENO_DA2 Blueline_" + _ScrewdriverId;
                    }
                    else if (ssid02.IsChecked == true)
                    {
                        SSID = "TELNENO_119W_" + _ScrewdriverId + "_WIFI";
                    }
                    else if (ssid03.IsChecked == true)
                    {
                        SSID = "TALLEVO_119W_" + _ScrewdriverId + "_WIFI";
                    }
                    Console.WriteLine(SSID);
                    // Only an exact name match is tried; if several access points matched,
                    // isConnected would hold the result of the last attempt.
                    if (ap.Name == SSID)
                    {
                        AuthRequest authRequest = new AuthRequest(ap);

                        // The network password is derived from the padded device id, so it must be
                        // padded the same way as the SSID.
                        authRequest.Password = "KVLPASSW" + _ScrewdriverId;

                        try
                        {
                            Console.WriteLine("[SYSTEM MESSAGE] Wifi connection attempt: " + ap.Name);
                            isConnected = ap.Connect(authRequest, false);
                        }
                        catch (Exception ex)
                        {
                            // A failed join restores the message colour and shows the error, but
                            // connectBtn stays disabled because isConnected remains false and the
                            // else branch below re-enables it.
                            ConnectionErrorMessage.Foreground = currentColor;
                            ConnectionErrorMessage.Text = languageManager["MAINWINDOW_WIFI_FAIL", lang];


                            NotificationManager notificationManager = new NotificationManager();
                            notificationManager.Show(new NotificationContent { Title = languageManager["MAINWINDOW_ERROR", lang], Message = languageManager["MAINWINDOW_WIFI_FAIL", lang], Type = NotificationType.Error }, "WindowArea");

                            Console.WriteLine(ex.Message);
                            Console.WriteLine("error");

                        }

                    }

                }

                if (isConnected)
                {
                    // Trace: timeSpan starts at 6 s and each one-second tick subtracts 1 s, so the
                    // sixth tick brings it to zero, stops the timer and calls connectToAP, about
                    // six seconds after the Wi‑Fi join.
                    var timeSpan = TimeSpan.FromSeconds(6.0);
                    _timer = new DispatcherTimer(new TimeSpan(0, 0, 1), DispatcherPriority.Normal, delegate
                    {
                        if ((timeSpan -= new TimeSpan(0, 0, 1)) <= TimeSpan.Zero)
                        {
                            _timer.Stop();
                            // TCP Connection, retried while the device's server starts listening
                            connectToAP();
                        }
                    }, Application.Current.Dispatcher);
                    _timer.Start();
                }
                else
                {
                    connectBtn.IsEnabled = true;
                    // The access points carry the padded id inside their full network names.
                    if (apList.Any(name => name.Contains("_" + ScrewDriverId.Text.PadLeft(5, '0'))) && ScrewDriverId.Text != "")
                    {
                        ConnectionErrorMessage.Foreground = currentColor;
                        ConnectionErrorMessage.Text = languageManager["MAINWINDOW_ACCESSPOINT_NOTREADY", lang];



                        NotificationManager notificationManager = new NotificationManager();
                        notificationManager.Show(new NotificationContent { Title = languageManager["MAINWINDOW_ERROR", lang], Message = languageManager["MAINWINDOW_ACCESSPOINT_NOTREADY", lang], Type = NotificationType.Error }, "WindowArea");
                        LOG("<" + userLevel.ToString() + "> " + userName + " -> CONNECTION FAILED - DEVICE WAS NOT READY(ID: " + (ScrewDriverId.Text != "" ? ScrewDriverId.Text : "empty") + ")");
                    }
                    else
                    {
                        ConnectionErrorMessage.Foreground = currentColor;
                        ConnectionErrorMessage.Text = languageManager["MAINWINDOW_INVALID_DEVICEID", lang];


                        NotificationManager notificationManager = new NotificationManager();
                        notificationManager.Show(new NotificationContent { Title = languageManager["MAINWINDOW_ERROR", lang], Message = languageManager["MAINWINDOW_INVALID_DEVICEID", lang], Type = NotificationType.Error }, "WindowArea");
                        LOG("<" + userLevel.ToString() + "> " + userName + " -> CONNECTION FAILED - INVALID DEVICE(ID: " + (ScrewDriverId.Text != "" ? ScrewDriverId.Text : "empty") + ")");

                    }
                }
            }));
        }

        /// <summary>
        /// Takes the time before marshalling to the UI thread, then formats it with the
        /// language-specific pattern and turns every '-' into '/', so the clock always shows
        /// slashes whatever the pattern produces.
        /// </summary>
        private void clockTimer_Elapsed(object sender, EventArgs e)
        {
            DateTime dateTime = DateTime.Now;
            this.Dispatcher.Invoke(() =>
            {
                DigitalClock.Text = dateTime.ToString(languageManager["MAINWINDOW_DATEFORMAT", lang]);
                DigitalClock.Text = DigitalClock.Text.Replace('-', '/');
            });
        }

        /// <summary>
        /// Returns the whole text of the permission file for the given level; callers test it with
        /// substring checks. FileMode.Open requires the file to exist, and there is no fallback
        /// here.
        /// </summary>
        public string GetPermittedMenus(UserLevel userLevel)
        {
            string levelName = userLevel.ToString();
            var isoStore = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Domain | IsolatedStorageScope.Assembly, null, null);
            using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(@"Permissions_new/" + levelName + ".txt", FileMode.Open, isoStore))
            {
                using (StreamReader reader = new StreamReader(stream))
                {
                    // Read the data
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Opening the toggle applies the current level's permissions to tabs, buttons and menu
        /// entries, then shows the menu panel. Closing it hides every MenuSubPanel control and the
        /// menu panel.
        /// </summary>
        private void MenuButton_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as System.Windows.Controls.Primitives.ToggleButton).IsChecked == true)
            {
                this.Dispatcher.Invoke(new System.Action(() =>
                {
                    // Each check re-reads the permission file from isolated storage. Contains is a
                    // substring test, so an entry whose name starts with a listed name also
                    // matches.
                    if (GetPermittedMenus(userLevel).Contains("submenu_Safety Trigger"))
                        DeviceSettingsPanel.safetyTrigger.IsEnabled = true;
                    else
                        DeviceSettingsPanel.safetyTrigger.IsEnabled = false;
                    if (GetPermittedMenus(userLevel).Contains("submenu_Manage Documentation"))
                        TesztMenu.manageDocTabItem.IsEnabled = true;
                    else
                        TesztMenu.manageDocTabItem.IsEnabled = false;
                    if (GetPermittedMenus(userLevel).Contains("submenu_Activator"))
                        TesztMenu.ActivatorTabItem.IsEnabled = true;
                    else
                        TesztMenu.ActivatorTabItem.IsEnabled = false;
                    if (GetPermittedMenus(userLevel).Contains("submenu_Counter Service"))
                        TesztMenu.counterServiceTabItem.IsEnabled = true;
                    else
                        TesztMenu.counterServiceTabItem.IsEnabled = false;
                    if (GetPermittedMenus(userLevel).Contains("submenu_Show screw counters"))
                        TesztMenu.downloadDataBtn.IsEnabled = true;
                    else
                        TesztMenu.downloadDataBtn.IsEnabled = false;
                    if (GetPermittedMenus(userLevel).Contains("submenu_Reset screw counters"))
                        TesztMenu.resetBtn.IsEnabled = true;
                    else
                        TesztMenu.resetBtn.IsEnabled = false;
                    if (GetPermittedMenus(userLevel).Contains("submenu_Setup"))
                        TesztMenu.setupTabPage.IsEnabled = true;
                    else
                        TesztMenu.setupTabPage.IsEnabled = false;
                    if (GetPermittedMenus(userLevel).Contains("menu_TELNENO Settings"))
                        TesztMenu.programmingPage.IsEnabled = true;
                    else
                        TesztMenu.programmingPage.IsEnabled = false;

                    // Each menu button's visibility is decided in two steps: the program state and
                    // level decide whether it may show, then the permission file can hide it
                    // again.
                    foreach (var item in MenuList.Children)
                    {
                        if (item is FrameworkElement && item is Button)
                        {
                            (item as FrameworkElement).Visibility = Visibility.Hidden;

                            // In Display every button starts visible; before that, Debugger sees
                            // all and other levels see only buttons whose Tag lacks
                            // RequiredDisplay.
                            if (programState == ProgramState.Display)
                            {
                                (item as FrameworkElement).Visibility = Visibility.Visible;
                            }
                            else
                            {
                                if (userLevel == UserLevel.Debugger)
                                {
                                    (item as FrameworkElement).Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    if (!(item as FrameworkElement).Tag.ToString().Contains("RequiredDisplay"))
                                    {
                                        (item as FrameworkElement).Visibility = Visibility.Visible;
                                    }
                                }
                            }



                            // The key is "menu_" plus the TextBlock Uid, so each button's Content
                            // must be a TextBlock. Because "submenu_X" contains "menu_X", a
                            // submenu entry of the same name also passes this test; Debugger is
                            // filtered here too.
                            if (!GetPermittedMenus(userLevel).Contains("menu_" + ((item as Button).Content as TextBlock).Uid))
                            {
                                Console.WriteLine(((item as Button).Content as TextBlock).Text);
                                (item as FrameworkElement).Visibility = Visibility.Hidden;
                            }
                        }
                    }

                    // Disconnect is offered only in Display and Log out only after login; Exit is
                    // always shown.
                    if (programState == ProgramState.Display)
                    {
                        ExitButton.Visibility = Visibility.Visible;
                        LogOutButton.Visibility = Visibility.Visible;
                        DisconnectButton.Visibility = Visibility.Visible;
                    }
                    else if (programState == ProgramState.Login)
                    {
                        ExitButton.Visibility = Visibility.Visible;
                        LogOutButton.Visibility = Visibility.Hidden;
                        DisconnectButton.Visibility = Visibility.Hidden;
                    }
                    else if (programState == ProgramState.Connect)
                    {
                        ExitButton.Visibility = Visibility.Visible;
                        LogOutButton.Visibility = Visibility.Visible;
                        DisconnectButton.Visibility = Visibility.Hidden;
                    }
                    string levelText = userLevel.ToString();
                    if (userLevel.ToString() == "Worker")
                        levelText = "Level1";
                    if (userLevel.ToString() == "Technician")
                        levelText = "Level2";
                    userInfoLabel.Text = languageManager["USER", lang] + ": " + userName + " (" + levelText + ")";
                    MenuPanel.Visibility = Visibility.Visible;
                }));
               
            }
            else
            {
                this.Dispatcher.Invoke(new System.Action(() =>
                {
                    foreach (var item in canvas.Children)
                    {
                        if (item is FrameworkElement)
                        {
                            if (item is UserControl && (item as FrameworkElement).Tag.ToString().Contains("MenuSubPanel"))
                            {
                                (item as FrameworkElement).Visibility = Visibility.Hidden;
                            }
                        }
                    }
                    MenuPanel.Visibility = Visibility.Hidden;
                }));
            }
        }

        /// <summary>
        /// Asks for confirmation in a modal dialog. Yes closes the TCP link if open, drops Wi‑Fi,
        /// stops the clock, logs the exit and ends the process with Environment.Exit(0); No only
        /// closes the dialog.
        /// </summary>
        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            CMessageBox cMessageBox = new CMessageBox();
            cMessageBox.Owner = Application.Current.MainWindow;
            cMessageBox.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            cMessageBox.title.Content = languageManager["MAINWINDOW_WARNING", lang];
            cMessageBox.message.Text = languageManager["MAINWINDOW_EXITTEXT", lang];
            cMessageBox.yesBtn.Content = languageManager["MAINWINDOW_BTNYES", lang];
            cMessageBox.noBtn.Content = languageManager["MAINWINDOW_BTNNO", lang];

            cMessageBox.yesBtn.Click += (se, ev) =>
            {
                cMessageBox.CloseDialog();

                // The null and IsConnected check lets Exit be used before any TCP session was ever
                // made.
                if (client != null && client.IsConnected)
                {
                    // TCP Disconnection
                    client.Disconnect();
                }
                wifi.Disconnect();
                clockTimer.Stop();

                LOG("<" + userLevel.ToString() + "> " + userName + " -> EXIT");
                LOG("PROGRAM STOP");
                // Environment.Exit ends the process at once, so the two LOG calls above must
                // finish before it.
                Environment.Exit(0);
            };
            cMessageBox.noBtn.Click += (se, ev) =>
            {
                cMessageBox.CloseDialog();
            };
            cMessageBox.ShowDialogWithOverlay();
        }
    }
}
