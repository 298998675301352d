/*
 * Shows the jobs saved in user isolated storage and sends a chosen one to the connected device.
 * FillSendJobList reads each job file through GetAllFiles, turns its comma-separated rows into
 * JobItem objects and fills JobList with one Job per file. SendJobBtn_Click checks the selection
 * and inputs, then encodes the PID and every row into one string and passes it to
 * MainWindow.SendData as a "40" packet. In repeat mode it first sends a "50" packet built from
 * DeviceSettingsPanel and keeps the job in MainWindow state. The static methods reach the control
 * through the instance saved by the constructor, so a panel must be built before they are called.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;

namespace LANBEVIO
{
    /// <summary>
    /// Interaction logic for SendJobPanel.xaml
    /// </summary>
    public partial class SendJobPanel : UserControl
    {
        /// <summary>
        /// One row of a job file: the four integers come from its four comma-separated columns in
        /// this order, and SendJobBtn_Click writes them out in the same order.
        /// </summary>
        public class JobItem 
        {
            public int T { get; set; }
            public int D { get; set; }
            public int G { get; set; }
            public int FreeValue { get; set; }

        }

        /// <summary>
        /// One saved job as listed in JobList: Name is the file name without folder and extension,
        /// and Count is the number of rows.
        /// </summary>
        public class Job
        {

            public string Name { get; set; }
            public int Count { get; set; }
            public List<JobItem> Items { get; set; }

        }

        /// <summary>
        /// Set by SendJobBtn_Click in repeat mode to "1" when DeviceSettingsPanel.lockFunction is
        /// checked and to "0" otherwise.
        /// </summary>
        public static string disabled = "0";
        /// <summary>
        /// Holds the last job string sent in repeat mode, after its repeat index has been
        /// rewritten.
        /// </summary>
        public static string jData = "";
        /// <summary>
        /// Set by each constructor call, so the static methods act on the most recently built panel
        /// and fail with a null reference if none was built.
        /// </summary>
        private static SendJobPanel sendJobPanel;
        public SendJobPanel()
        {
            this.InitializeComponent();
            sendJobPanel = this;
        }

        private void CloseMenuSubPanel(object sender, RoutedEventArgs e)
        {
            this.Visibility = Visibility.Collapsed;
        }

        public static void FillSendJobList()
        {
            // Runs the work on the panel's UI thread, so callers on other threads can refresh the
            // list.
            sendJobPanel.Dispatcher.Invoke(new Action(() =>
            {
                sendJobPanel.SendJobPanelErrorMessage.Text = "";
                sendJobPanel.JobList.Items.Clear();

                using IsolatedStorageFile isoStore = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Domain | IsolatedStorageScope.Assembly, null, null);
                foreach (string file in GetAllFiles("*", isoStore))
                {
                    using (var stream = new IsolatedStorageFileStream(file, FileMode.Open, isoStore))
                    {
                        using (StreamReader reader = new StreamReader(stream))
                        {
                             List<JobItem> items = new List<JobItem>();

                            string data = reader.ReadToEnd();
                            // Drops the six-character "/Jobs/" prefix and then the last four
                            // characters, the extension, so "/Jobs/Torque.txt" becomes "Torque".
                            string name = file.Substring(6);
                            name = name.Substring(0, name.Length-4);
                            // Each row must end with '\n' because the text after the last newline
                            // is skipped, so "1,2,3,0\n4,5,6,1\n" gives two items. Every kept row
                            // needs four integer columns, or the index or Convert.ToInt32 throws.
                            for (int i = 0; i < data.Split('\n').Length-1; i++)
                            {
                                 String row = data.Split('\n')[i];
                                items.Add(new JobItem()
                                {
                                    T = Convert.ToInt32(row.Split(',')[0]),
                                    D = Convert.ToInt32(row.Split(',')[1]),
                                    G = Convert.ToInt32(row.Split(',')[2]),
                                    FreeValue = Convert.ToInt32(row.Split(',')[3])
                                });
                            };

                            sendJobPanel.JobList.Items.Add(new Job()
                            {
                                Name = name, 
                                Count = data.Split('\n').Length-1,
                                Items = items,
                            });


                        }
                    }
                }
            }));
        }

        /// <summary>
        /// Returns the root-level names that match the pattern as given, then the matches inside
        /// /Jobs/ with that folder prefixed; only the file-name part of the pattern is applied to
        /// /Jobs/.
        /// </summary>
        public static List<string> GetAllFiles(string pattern,IsolatedStorageFile storeFile)
        {
            string name = System.IO.Path.GetFileName(pattern);
            var list = new List<string>(storeFile.GetFileNames(pattern));
            foreach (var d in storeFile.GetFileNames("/Jobs/" + name))
            {
                list.Add("/Jobs/" + d);
            }

            return list;
        }


        private void SearchTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            this.SearchHint.Visibility = Visibility.Collapsed;
        }

        private void SearchTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if(this.SearchTextBox.Text == "") this.SearchHint.Visibility = Visibility.Visible;
        }

        private void SendJobBtn_Click(object sender, RoutedEventArgs e)
        {
            // The checks run in order and only the first failing one is reported; nothing is sent
            // unless all of them pass.
            if (this.JobList.SelectedIndex == -1)
            {
                var notificationManager = new Notification.Wpf.NotificationManager();
                notificationManager.Show(new Notification.Wpf.NotificationContent
                {
                    Title = "Error",
                    Message = "Please select a job!",
                    Type = Notification.Wpf.NotificationType.Error
                }, areaName: "WindowArea");
            }else if(this.PIDTextbox.Text == "")
            {
                var notificationManager = new Notification.Wpf.NotificationManager();
                notificationManager.Show(new Notification.Wpf.NotificationContent
                {
                    Title = "Error",
                    Message = "PID cannot by empty!",
                    Type = Notification.Wpf.NotificationType.Error
                }, areaName: "WindowArea");
            }else if (jobRepeatSwitch.IsChecked == true && this.jobRepeatTimesTextBox.Text == "")
            {
                var notificationManager = new Notification.Wpf.NotificationManager();
                notificationManager.Show(new Notification.Wpf.NotificationContent
                {
                    Title = "Error",
                    Message = "Repeat count cannot be empty!",
                    Type = Notification.Wpf.NotificationType.Error
                }, areaName: "WindowArea");
            }
            else
            {
                MainWindow.mainWindow.MenuPanel.Visibility = Visibility.Collapsed;
                MainWindow.mainWindow.SendJobPanel.Visibility = Visibility.Collapsed;
                MainWindow.mainWindow.MenuButton.IsChecked = false;
                // Resets the repeat counter kept on MainWindow, so each send starts from pass 1.
                MainWindow.jobRepeatIndex = 1;
                String PID = "";
                if (jobRepeatSwitch.IsChecked == true)
                {
                   
                    MainWindow.jobRepeat = true;
                    // The two-digit prefix is the length of the text that follows it up to the
                    // item count: the PID text plus "/" and the two-digit repeat index, hence the
                    // +3. PID "AB" gives "05AB/01" with repeat on and "02AB" with it off.
                    PID = (PIDTextbox.Text.Length + 3).ToString().PadLeft(2, '0');
                    PID += PIDTextbox.Text;
                    PID += "/" + MainWindow.jobRepeatIndex.ToString().PadLeft(2, '0');
                }
                else
                {
                    MainWindow.jobRepeat = false;
                    PID = (PIDTextbox.Text.Length).ToString().PadLeft(2, '0');
                    PID += (PIDTextbox.Text);
                }
                // The item count is written unpadded, then each row as T, D and G in two digits
                // each and FreeValue at its own width. PID "AB" without repeat and a single row
                // 1,5,3,0 give "02AB" + "1" + "0105030".
                PID +=  (this.JobList.SelectedItem as Job).Items.Count.ToString();
                foreach (JobItem item in (this.JobList.SelectedItem as Job).Items)
                {
                    PID += item.T.ToString().PadLeft(2, '0');
                    PID += item.D.ToString().PadLeft(2, '0');
                    PID += item.G.ToString().PadLeft(2, '0');
                    // PadLeft(1) never adds a character, so FreeValue keeps the width of its own
                    // digits.
                    PID += item.FreeValue.ToString().PadLeft(1, '0');
                }

                
                if (MainWindow.jobRepeat)
                {
                    // Reads the settings controls on their own panel's dispatcher and sends a "50"
                    // packet before the job: the station id padded to eight digits, a fixed "0",
                    // then the screw loosening flag.
                    DeviceSettingsPanel.deviceSettingsPanel.Dispatcher.Invoke(new Action(() =>
                    {
                       
                        disabled = (DeviceSettingsPanel.deviceSettingsPanel.lockFunction.IsChecked == true)?"1":"0";
                        String data = "";
                        data += DeviceSettingsPanel.deviceSettingsPanel.userStationId.Text.PadLeft(8, '0') + "0" + (DeviceSettingsPanel.deviceSettingsPanel.screwLoosening.IsChecked == true?"1":"0");
                        Packet packet = new Packet("50", data);
                        MainWindow.SendData(packet);
                    }));

                    MainWindow.jobRepeatIndex = 1;
                    // Convert.ToInt32 throws on empty text; the earlier check and the TextChanged
                    // handler keep this box either empty or between 1 and 99.
                    MainWindow.jobRepeatCount = Convert.ToInt32(this.jobRepeatTimesTextBox.Text);

                    // The prefix value equals the offset of the repeat index digits, counting the
                    // two prefix digits, the PID text and the slash. In "05AB/01", offset 5 points
                    // at "01", which is replaced with the current jobRepeatIndex.
                    int index = int.Parse(PID.Substring(0, 2));
                    PID = PID.Remove(index, 2);
                    PID = PID.Insert(index, MainWindow.jobRepeatIndex.ToString().PadLeft(2, '0'));

                    Console.WriteLine(PID);
                    jData = PID;
                    MainWindow.SendData(new Packet("40", PID));
                    // The repeat state (prevJob, jobRepeatIndex, jobRepeatCount) lives on
                    // MainWindow, not in this panel.
                    MainWindow.prevJob = PID;

                }
                else
                {
                    MainWindow.SendData(new Packet("40", PID));
                }
                

                var notificationManager = new Notification.Wpf.NotificationManager();
                notificationManager.Show(new Notification.Wpf.NotificationContent
                {
                    Title = "",
                    Message = "Job sent successfully!",
                    Type = Notification.Wpf.NotificationType.Success
                }, areaName: "WindowArea");
                // Clears repeat mode in the UI only; MainWindow.jobRepeat keeps the value set
                // above.
                this.jobRepeatSwitch.IsChecked = false;
            }
        }

        private void PIDTextbox_GotFocus(object sender, RoutedEventArgs e)
        {
            this.PidHint.Visibility = Visibility.Collapsed;
        }

        private void PIDTextbox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (this.PIDTextbox.Text == "") this.PidHint.Visibility = Visibility.Visible;
        }

        private void JobRepeatChanged(object sender, RoutedEventArgs e)
        {
            if (jobRepeatSwitch.IsChecked == true)
            {
                jobRepeatTimes.Visibility = Visibility.Visible;
            }
            else
            {
                // Hidden, unlike Collapsed, keeps the space of the repeat field reserved in the
                // layout.
                jobRepeatTimes.Visibility = Visibility.Hidden;
            }
        }

        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            // Records the switch state without sending anything, unlike SendJobBtn_Click.
            MainWindow.jobRepeat = jobRepeatSwitch.IsChecked == true;
            this.SaveBtn.IsEnabled = false;
            IsolatedStorageFile isoStore = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Domain | IsolatedStorageScope.Assembly, null, null);
            sendJobPanel.Dispatcher.Invoke(new Action(() =>
            {
                // The setting is stored only as the presence of an empty Config/RepeatJob.txt;
                // FileMode.Create empties any file that is already there.
                if (jobRepeatSwitch.IsChecked == true)
                {
                    var isoStream = new IsolatedStorageFileStream("Config/RepeatJob.txt", FileMode.Create, isoStore);
                    isoStream.Close();

                }
                else
                {
                    if (isoStore.FileExists("Config/RepeatJob.txt"))
                        isoStore.DeleteFile("Config/RepeatJob.txt");

                }

                this.SaveBtn.IsEnabled = true;
            }));
        }

        private void PIDTextbox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Rejects the whole input if it holds any character other than an ASCII letter, a
            // digit or whitespace.
            Regex regex = new Regex("[^a-zA-Z0-9\\s]");
            if (regex.IsMatch(e.Text))
            {
                e.Handled = true;
            }
        }

        private void jobRepeatTimesTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Only the first typed character is tested; Encoding.ASCII turns any non-ASCII
            // character into '?', which is not a digit, so it is rejected.
            if (!char.IsDigit((char)Encoding.ASCII.GetBytes(e.Text)[0]))
            {
                e.Handled = true;
            }
        }

        private void jobRepeatTimesTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Writing Text here raises TextChanged again. The second pass finds the value already
            // cleaned and in range, so it stops.
            // Pasted text bypasses PreviewTextInput, so every character but a digit is dropped,
            // and a number too long for an int counts as above the range.
            this.jobRepeatTimesTextBox.Text = Regex.Replace(this.jobRepeatTimesTextBox.Text, "[^0-9]", "");
            // Setting Text moves the caret, so it is put back at the end and typing carries on
            // after the last digit.
            this.jobRepeatTimesTextBox.CaretIndex = this.jobRepeatTimesTextBox.Text.Length;
            // Empty text stays empty so SendJobBtn_Click can report it; "150" becomes "99", and
            // "0" or "00" becomes "1".
            if (this.jobRepeatTimesTextBox.Text == "")
                this.jobRepeatTimesTextBox.Text = "";
            else if (!int.TryParse(this.jobRepeatTimesTextBox.Text, out int times) || times > 99)
                this.jobRepeatTimesTextBox.Text = "99";
            else if (times < 1)
                this.jobRepeatTimesTextBox.Text = "1";
        }
    }

}
