/*
 * Keeps named jobs in the user's isolated storage, one text file per job under Jobs, where each
 * line holds one sub-job as four comma-separated integers. The digit-only, range-clamped text
 * boxes feed CreateBtn, which appends sub-jobs to subJobs, the collection behind SubJobList. Add
 * writes a new job file, and Save replaces the selected job's file. FillJobList re-reads every
 * stored file into JobList. Selecting a job copies its sub-jobs into subJobs and switches the
 * panel from Add to Save. Import and export move all jobs through one .jobconfig file made of
 * "name;lines" records, each followed by "?-?".
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.Win32;

namespace LANBEVIO
{
    /// <summary>
    /// Interaction logic for CreateJobPanel.xaml
    /// </summary>
    public partial class CreateJobPanel : UserControl
    {
        /// <summary>
        /// Set by the constructor to the most recently created panel. The static FillJobList and
        /// the export handler reach the controls through it, so it must be set before either runs.
        /// </summary>
        public static CreateJobPanel createJobPanel;
        private string filterText;
        private CollectionViewSource usersCollection;
        private static string key = "KEY_PLACEHOLDER";
        /// <summary>
        /// The list of sub-jobs being edited, shown in SubJobList through ItemsSource. Selecting a
        /// job or starting a new one replaces it with a fresh collection, so each handler that
        /// changes it rebinds SubJobList afterwards.
        /// </summary>
        ObservableCollection<JobItem> subJobs = new ObservableCollection<JobItem>();

        public CreateJobPanel() {
            InitializeComponent(); createJobPanel = this;
        }
        /// <summary>
        /// One sub-job step. CreateBtn_Click fills T from TighteningCount, D from DialPos and G
        /// from GearPos. The same four values, in the same order, make up one line of a job file.
        /// </summary>
        public class JobItem
        {
            private const string V = "asd";

            public int T { get; set; }
            public int D { get; set; }
            public int G { get; set; }
            /// <summary>
            /// Two flags packed as a number: 1 when only freeDialSwitch was checked, 2 when only
            /// freeGearSwitch was checked, 3 when both were checked and 0 when neither was.
            /// </summary>
            public int FreeValue { get; set; }


            public string FreeValueString1
            {
                // Reads the value that freeDialSwitch added: "yes" for 1 or 3. For example, 2
                // (gear switch only) gives "no".
                get { if (FreeValue == 3 || FreeValue == 1) return "yes"; else return "no"; }
            }
            public string FreeValueString2
            {
                // Reads the value that freeGearSwitch added: "yes" for 2 or 3. For example, 1
                // (dial switch only) gives "no".
                get { if (FreeValue == 3 || FreeValue == 2) return "yes"; else return "no"; }
            }
        }
        /// <summary>
        /// One stored job as FillJobList reads it back. Count is the number of newline-terminated
        /// lines in the file, so it equals Items.Count.
        /// </summary>
        public class Job
        {
            public string Name { get; set; }
            public int Count { get; set; }
            public List<JobItem> Items { get; set; }
        }
        private void CloseMenuSubPanel(object sender, RoutedEventArgs e)
        {
            // Hidden, rather than Collapsed, keeps the panel's space in the layout while it is not
            // shown.
            this.Visibility = Visibility.Hidden;
        }
        private void TighteningCount_GotFocus(object sender, RoutedEventArgs e)
        {
            // The hint is a separate element drawn over the text box. It is hidden while the box
            // has focus and comes back on LostFocus only when the box is still empty. The other
            // GotFocus and LostFocus pairs below follow the same pattern.
            TighteningHint.Visibility = Visibility.Hidden;
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        #region CreateJobTab
        private void TighteningCount_LostFocus(object sender, RoutedEventArgs e)
        {
            if (TighteningCount.Text == "") TighteningHint.Visibility = Visibility.Visible;
        }

        private void DialPos_LostFocus(object sender, RoutedEventArgs e)
        {
            if (DialPos.Text == "") DialPosHint.Visibility = Visibility.Visible;
        }

        private void DialPos_GotFocus(object sender, RoutedEventArgs e)
        {
            DialPosHint.Visibility = Visibility.Hidden;
        }

        private void GearPos_GotFocus(object sender, RoutedEventArgs e)
        {
            GearPosHint.Visibility = Visibility.Hidden;
        }

        private void GearPos_LostFocus(object sender, RoutedEventArgs e)
        {
            if (GearPos.Text == "") GearPosHint.Visibility = Visibility.Visible;
        }

        private void JobName_LostFocus(object sender, RoutedEventArgs e)
        {
            if (JobName.Text == "") JobNameHint.Visibility = Visibility.Visible;
        }

        private void JobName_GotFocus(object sender, RoutedEventArgs e)
        {
            JobNameHint.Visibility = Visibility.Hidden;
        }

        private void Search_GotFocus(object sender, RoutedEventArgs e)
        {
            // The search hint is cleared through its Text rather than hidden, and Search_LostFocus
            // writes "Search" back when the box is empty.
            SearchHint.Text = "";
        }

        private void Search_LostFocus(object sender, RoutedEventArgs e)
        {
            if (Search.Text == "") SearchHint.Text = "Search";
        }

        private void CreateBtn_Click(object sender, RoutedEventArgs e)
        {
            CreateJobPanelErrorMessage.Text = "";
            // The check runs before the new sub-job is added, so the ninth sub-job is still
            // accepted and the tenth is refused.
            if (SubJobList.Items.Count == 9)
            {
                CreateJobPanelErrorMessage.Text = "Maximum 9 sub-jobs allowed!";
                return;
            }
            // The TextChanged handlers leave each box either empty or holding an in-range number,
            // so once this check passes, the Convert.ToInt32 calls below get parsable text.
            if (GearPos.Text == "" || DialPos.Text == "" || TighteningCount.Text == "")
            {
                CreateJobPanelErrorMessage.Text = "Please fill all fields!";
                return;
            }

            // IsChecked is a nullable bool. If either switch is in the indeterminate state (null),
            // none of the branches below match and freeValue stays 0.
            int freeValue = 0;
            if (freeDialSwitch.IsChecked == true && freeGearSwitch.IsChecked == true)
            {
                freeValue = 3;
            }
            else if (freeDialSwitch.IsChecked == false && freeGearSwitch.IsChecked == true)
            {
                freeValue = 2;
            }
            else if (freeDialSwitch.IsChecked == true && freeGearSwitch.IsChecked == false)
            {
                freeValue = 1;
            }
            else if (freeDialSwitch.IsChecked == false && freeGearSwitch.IsChecked == false)
            {
                freeValue = 0;
            }

            // T is 1 to 99, D is 1 to 15 and G is 1 to 4, as enforced by the TextChanged handlers.
            // Example: TighteningCount "12", DialPos "3", GearPos "2" with only the gear switch on
            // gives T=12, D=3, G=2, FreeValue=2.
            subJobs.Add(new JobItem { T = Convert.ToInt32(TighteningCount.Text), D = Convert.ToInt32(DialPos.Text), G = Convert.ToInt32(GearPos.Text), FreeValue = freeValue });

            // Items.Clear throws while ItemsSource is set, so ItemsSource is detached first.
            // Reassigning it also binds the list to subJobs when subJobs was replaced by a new
            // collection.
            SubJobList.ItemsSource = null;
            SubJobList.Items.Clear();
            SubJobList.ItemsSource = subJobs;
        }
        private void TighteningCount_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {

            // Only the first character of the typed text is checked. A character outside ASCII is
            // encoded as '?', which is not a digit, so it is rejected as well. Setting Handled
            // stops the character from reaching the box.
            if (!char.IsDigit((char)(Encoding.ASCII.GetBytes(e.Text))[0]))
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// Keeps the text within 1 to 99: "0" becomes "1", "150" becomes "99", and empty stays
        /// empty. Each assignment raises TextChanged again, and this stops once the text no longer
        /// changes. Replacing Text moves the caret to the start, so it is put back at the end.
        /// Pasted text bypasses PreviewTextInput, so every character but a digit is dropped here,
        /// and a number too long for an int counts as above the range.
        /// </summary>
        private void TighteningCount_TextChanged(object sender, TextChangedEventArgs e)
        {
            // After this replacement the text contains only the digits 0–9. "1a2" becomes "12",
            // which then passes the range checks unchanged.
            TighteningCount.Text = Regex.Replace(TighteningCount.Text, "[^0-9]", "");
            TighteningCount.CaretIndex = TighteningCount.Text.Length;
            if (TighteningCount.Text == "")
                TighteningCount.Text = "";
            else if (!int.TryParse(TighteningCount.Text, out int value) || value > 99)
                TighteningCount.Text = "99";
            else if (value <= 0)
                TighteningCount.Text = "1";
        }

        private void DialPos_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Same clamping as TighteningCount_TextChanged, with a range of 1 to 15. For example,
            // "20" becomes "15", "0" becomes "1" and "7" is left alone.
            DialPos.Text = Regex.Replace(DialPos.Text, "[^0-9]", "");
            DialPos.CaretIndex = DialPos.Text.Length;
            if (DialPos.Text == "")
                DialPos.Text = "";
            else if (!int.TryParse(DialPos.Text, out int value) || value > 15)
                DialPos.Text = "15";
            else if (value <= 0)
                DialPos.Text = "1";
        }
        /// <summary>
        /// Same first-character digit filter as TighteningCount_PreviewTextInput. Text pasted into
        /// the box is filtered by DialPos_TextChanged instead.
        /// </summary>
        private void DialPos_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!char.IsDigit((char)(Encoding.ASCII.GetBytes(e.Text))[0]))
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// Same first-character digit filter as TighteningCount_PreviewTextInput, applied to the
        /// gear position box.
        /// </summary>
        private void GearPos_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!char.IsDigit((char)(Encoding.ASCII.GetBytes(e.Text))[0]))
            {
                e.Handled = true;
            }
        }

        private void GearPos_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Same clamping with a range of 1 to 4. For example, "9" becomes "4" and "0" becomes
            // "1".
            GearPos.Text = Regex.Replace(GearPos.Text, "[^0-9]", "");
            GearPos.CaretIndex = GearPos.Text.Length;
            if (GearPos.Text == "")
                GearPos.Text = "";
            else if (!int.TryParse(GearPos.Text, out int value) || value > 4)
                GearPos.Text = "4";
            else if (value <= 0)
                GearPos.Text = "1";
        }
        private void AddJobButton_Click(object sender, RoutedEventArgs e)
        {
            CreateJobPanelErrorMessage.Text = "";
            // The checks run in order: job name, then at least one sub-job, then a free name. Only
            // the first failing check sets the message.
            if (JobName.Text != "")
            {
                if (SubJobList.Items.Count > 0)
                {
                    string jobName = JobName.Text;
                    // The store is scoped to the user, domain and assembly. Every read, write and
                    // delete in this class opens it with the same scope, so they all see the same
                    // Jobs folder.
                    IsolatedStorageFile isoStore = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Domain | IsolatedStorageScope.Assembly, null, null);
                    // The existence check and FileMode.CreateNew together mean that adding a job
                    // never replaces an existing file of the same name.
                    if (!isoStore.FileExists("Jobs/" + jobName + ".txt"))
                    {
                        using (IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream("/Jobs/" + jobName + ".txt", FileMode.CreateNew, isoStore))
                        {
                            using (StreamWriter objfile = new StreamWriter(isoStream))
                            {
                                foreach (var item in SubJobList.Items)
                                {
                                    // Writes one line per sub-job in the form "T,D,G,FreeValue",
                                    // ending in '\n'. For example, T=12, D=3, G=2, FreeValue=2
                                    // becomes "12,3,2,2". FillJobList depends on that trailing
                                    // newline when it counts lines.
                                    objfile.Write((item as JobItem).T.ToString() + ',' + (item as JobItem).D.ToString() + ',' + (item as JobItem).G.ToString() + "," + (item as JobItem).FreeValue.ToString() + "\n");
                                }
                                objfile.Close();
                            }
                        }
                        // Reloading clears JobList, so any selection is lost and the panel goes
                        // back to Add mode through JobList_SelectionChanged.
                        FillJobList();
                        MainWindow.LOG("<" + MainWindow.userLevel.ToString() + "> " + MainWindow.userName + " -> ADD JOB (JOB NAME: " + jobName + ")");
                    }
                    else
                    {
                        CreateJobPanelErrorMessage.Text = "The job name is already taken!";
                    }
                }
                else
                {
                    CreateJobPanelErrorMessage.Text = "Please add at least one sub-job!";
                }
            }
            else
            {
                CreateJobPanelErrorMessage.Text = "Please add a job name!";
            }
        }
        public static void FillJobList()
        {
            // The body runs on the panel's UI thread through Dispatcher.Invoke, so the method can
            // be called from code running on another thread.
            createJobPanel.Dispatcher.Invoke(() =>
            {
                createJobPanel.CreateJobPanelErrorMessage.Text = "";
                // Clearing the items resets JobList's selection, which raises SelectionChanged
                // with -1 and empties subJobs and SubJobList.
                createJobPanel.JobList.Items.Clear();
                IsolatedStorageFile isoStore = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Domain | IsolatedStorageScope.Assembly, null, null);
                foreach (string file_name in GetAllFiles("*", isoStore))
                {
                    using (IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream(file_name, FileMode.Open, isoStore))
                    {
                        using (StreamReader objfile = new StreamReader(isoStream))
                        {
                            List<JobItem> items = new List<JobItem>();
                            string val = objfile.ReadToEnd();
                            // Substring(6) removes the six-character "/Jobs/" prefix that
                            // GetAllFiles adds, and the next line removes ".txt". For example,
                            // "/Jobs/Bolt A.txt" becomes "Bolt A".
                            string name = file_name.Substring(6);
                            name = name.Substring(0, name.Length - 4);
                            // Every line ends with '\n', so splitting leaves an empty last piece,
                            // which the -1 skips. For example, "12,3,2,2\n5,1,1,0\n" splits into
                            // three pieces and yields two items. An empty file yields a job with
                            // no items.
                            for (int i = 0; i < val.Split(new char[] { '\n' }).Length - 1; i++)
                            {
                                string item = val.Split(new char[] { '\n' })[i];

                                items.Add(new JobItem
                                {
                                    T = Convert.ToInt32(item.Split(new char[] { ',' })[0]),
                                    D = Convert.ToInt32(item.Split(new char[] { ',' })[1]),
                                    G = Convert.ToInt32(item.Split(new char[] { ',' })[2]),
                                    FreeValue = Convert.ToInt32(item.Split(new char[] { ',' })[3]),
                                });
                            }
                            // Count uses the same line count as the loop, so it matches
                            // items.Count.
                            createJobPanel.JobList.Items.Add(new Job { Name = name, Count = val.Split(new char[] { '\n' }).Length - 1, Items = items });
                        }
                    }
                }
            });
        }

        public static List<string> GetAllFiles(string pattern, IsolatedStorageFile storeFile)
        {
            // For the "*" pattern this stays "*". Path.GetFileName keeps only the file part of a
            // pattern that contains a folder.
            string patternFile = Path.GetFileName(pattern);
            // Files at the store root are returned as bare names. Files in Jobs, added below, get
            // a "/Jobs/" prefix, because GetFileNames returns names without their folder.
            List<string> fileNames = new List<string>(storeFile.GetFileNames(pattern));
            foreach (string jobFileName in storeFile.GetFileNames("/Jobs/" + patternFile))
            {
                fileNames.Add("/Jobs/" + jobFileName);
            }
            return fileNames;
        }
        #endregion

        private static string EncryptOrDecrypt(string text, string key)
        {
            StringBuilder result = new StringBuilder();
            for (int c = 0; c < text.Length; c++)
                result.Append((char)(text[c] ^ key[c % key.Length]));
            return result.ToString();
        }
        private void RemoveBtn_Click(object sender, RoutedEventArgs e)
        {
            CreateJobPanelErrorMessage.Text = "";
            // SelectedIndex is -1 when no sub-job is highlighted. Since the list is bound to
            // subJobs, an index other than -1 is a valid position in subJobs.
            if (SubJobList.SelectedIndex == -1)
            {
                CreateJobPanelErrorMessage.Text = "Please select a sub-item!";
                return;
            }
            // subJobs backs SubJobList, so the selected index is the same position in subJobs.
            subJobs.RemoveAt(SubJobList.SelectedIndex);
            // As in CreateBtn_Click, ItemsSource is detached before Items.Clear, which would throw
            // while a source is set, and is then attached again.
            SubJobList.ItemsSource = null;
            SubJobList.Items.Clear();
            SubJobList.ItemsSource = subJobs;
        }

        private void RemoveJobButton_Click(object sender, RoutedEventArgs e)
        {
            string lang = MainWindow.mainWindow.Lang;
            LanguageManager languageManager = new LanguageManager();
            CMessageBox CMessageBox = new CMessageBox();
            CMessageBox.Owner = Application.Current.MainWindow;
            CMessageBox.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            CMessageBox.title.Content = languageManager["CREATEJOB_DELJOBTITLE", lang];
            CMessageBox.message.Text = languageManager["CREATEJOB_DELJOBTEXT", lang];
            CMessageBox.yesBtn.Content = languageManager["CREATEJOB_DELJOBBTNYES", lang];
            CMessageBox.noBtn.Content = languageManager["CREATEJOB_DELJOBBTNNO", lang];
            // The job is chosen when Yes is clicked, not when the dialog opens. If nothing is
            // selected at that point, only the message is shown and no file is deleted.
            CMessageBox.yesBtn.Click += (se, ev) =>
            {
                CMessageBox.CloseDialog();
                CreateJobPanelErrorMessage.Text = "";
                if (JobList.SelectedIndex == -1)
                {
                    CreateJobPanelErrorMessage.Text = "Please select a job!";
                    return;
                }
                IsolatedStorageFile isoStore = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Domain | IsolatedStorageScope.Assembly, null, null);
                // The file name is built from the selected Job's Name, which FillJobList took from
                // the stored file name, so it names the job's own file.
                isoStore.DeleteFile("Jobs/" + (JobList.Items[JobList.SelectedIndex] as Job).Name + ".txt");
                JobName.Text = "";
                JobNameHint.Visibility = Visibility.Visible;
                // The log reads the job name from JobList after the file is deleted. This works
                // only because FillJobList, which clears JobList, is called after this line.
                MainWindow.LOG("<" + MainWindow.userLevel.ToString() + "> " + MainWindow.userName + " -> DELETE JOB (JOB NAME: " + (JobList.Items[JobList.SelectedIndex] as Job).Name + ")");
                FillJobList();
            };
            CMessageBox.noBtn.Click += (se, ev) =>
            {
                CMessageBox.CloseDialog();
            };
            CMessageBox.ShowDialogWithOverlay();
        }

        private void JobList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when FillJobList clears JobList or when NewJobButton_Click
            // clears the selection. In both cases the panel returns to Add mode with an empty
            // sub-job list.
            if (JobList.SelectedIndex == -1)
            {
                subJobs = new ObservableCollection<JobItem>();
                SubJobList.ItemsSource = null;
                SubJobList.Items.Clear();
                SaveBtn.Visibility = Visibility.Hidden;
                AddBtn.Visibility = Visibility.Visible;  
                return;
            }
            // Clearing the name first raises JobName_TextChanged, which shows the hint. The hint
            // is hidden again when the job's name is set below.
            JobName.Text = "";
            SubJobList.ItemsSource = null;
            SubJobList.Items.Clear();

            AddBtn.Visibility = Visibility.Hidden;
            // In Save mode, SaveBtn_Click reads JobList.SelectedIndex, so Save is shown only while
            // a job is selected.
            SaveBtn.Visibility = Visibility.Visible;
            // ObservableCollection copies the job's list. Adding or removing sub-jobs therefore
            // changes only subJobs, and the stored file changes only on Save.
            subJobs = new ObservableCollection<JobItem>((JobList.Items[JobList.SelectedIndex] as Job).Items);
            SubJobList.ItemsSource = subJobs;
            JobName.Text = (JobList.Items[JobList.SelectedIndex] as Job).Name;
        }

        private void JobName_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Keeps the hint in step with the text when the data context changes, so a bound value
            // that fills the box also hides the hint.
            if (JobName.Text != "") JobNameHint.Visibility = Visibility.Hidden;
            else JobNameHint.Visibility = Visibility.Visible;
        }

        private void JobName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Every change to the name, including the programmatic ones in
            // JobList_SelectionChanged and NewJobButton_Click, shows or hides the hint.
            if (JobName.Text != "") JobNameHint.Visibility = Visibility.Hidden;
            else JobNameHint.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Clearing the selection raises SelectionChanged with -1, which also resets subJobs and
        /// the buttons.
        /// </summary>
        private void NewJobButton_Click(object sender, RoutedEventArgs e)
        {
            subJobs = new ObservableCollection<JobItem>();
            SubJobList.ItemsSource = null;
            JobList.SelectedItem = null;
            SaveBtn.Visibility = Visibility.Hidden;
            AddBtn.Visibility = Visibility.Visible;

            // Setting the boxes' text to empty below does not raise LostFocus, so the hints are
            // shown here directly.
            GearPosHint.Visibility = Visibility.Visible;
            DialPosHint.Visibility = Visibility.Visible;
            TighteningHint.Visibility = Visibility.Visible;

            JobName.Text = "";
            GearPos.Text = "";
            DialPos.Text = "";
            freeGearSwitch.IsChecked = false;
            freeDialSwitch.IsChecked = false;
            TighteningCount.Text = "";
        }

        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            CreateJobPanelErrorMessage.Text = "";
            // Runs the same checks in the same order as AddJobButton_Click.
            if (JobName.Text != "")
            {
                if (SubJobList.Items.Count > 0)
                {
                    string jobName = JobName.Text;
                    IsolatedStorageFile isoStore = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Domain | IsolatedStorageScope.Assembly, null, null);
                    // Uses the selected job's stored name, so renaming the job in the JobName box
                    // changes which file is written but not which file is removed.
                    string oldName = (JobList.Items[JobList.SelectedIndex] as Job).Name;
                    // Keeping the same name always passes. A new name passes only when no other
                    // job's file already uses it. For example, renaming "A" to "B" fails if
                    // "Jobs/B.txt" exists.
                    if (oldName == jobName || !isoStore.FileExists("Jobs/" + jobName + ".txt"))
                    {
                        // The old file must be deleted before the CreateNew below. When the name
                        // is unchanged, CreateNew would otherwise throw because the file still
                        // exists.
                        isoStore.DeleteFile("Jobs/" + oldName + ".txt");
                        using (IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream("/Jobs/" + jobName + ".txt", FileMode.CreateNew, isoStore))
                        {
                            using (StreamWriter objfile = new StreamWriter(isoStream))
                            {
                                foreach (var item in SubJobList.Items)
                                {
                                    objfile.Write((item as JobItem).T.ToString() + ',' + (item as JobItem).D.ToString() + ',' + (item as JobItem).G.ToString() + "," + (item as JobItem).FreeValue.ToString() + "\n");
                                }
                                objfile.Close();
                            }
                        }
                        // Reloading clears the selection, so after saving the panel returns to Add
                        // mode with an empty sub-job list.
                        FillJobList();
                    }
                    else
                    {
                        CreateJobPanelErrorMessage.Text = "The job name is already taken!";
                    }
                }
                else
                {
                    CreateJobPanelErrorMessage.Text = "Please add at least one sub-job!";
                }
            }
            else
            {
                CreateJobPanelErrorMessage.Text = "Please add a job name!";
            }
        }

        private void ImportJobsBtn_Click(object sender, RoutedEventArgs e)
        {
            // These flags are shared by all records in one import. Overwrite all and Skip all in
            // the conflict dialog set them, and they stay set for every later record.
            bool skipAll = false;
            bool overwriteAll = false;


            OpenFileDialog fd = new OpenFileDialog();
            fd.Filter = "Job file (*.jobconfig)|*.jobconfig";
            if (fd.ShowDialog() == true)
            {
                List<string> names = new List<string>();
                List<string> records = new List<string>();
                using (StreamReader objfile = new StreamReader(fd.FileName))
                {
                    string text = objfile.ReadToEnd();
                    // Export ends each record with "?-?", so the last piece after this split is
                    // empty. It is dropped once the stored names have been collected.
                    string[] jobs = text.Split(new string[] { "?-?" }, StringSplitOptions.None);

                    foreach (var job in jobs)
                    {
                        records.Add(job);
                    }
                }

                IsolatedStorageFile isoStore = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Domain | IsolatedStorageScope.Assembly, null, null);

                foreach (string file_name in GetAllFiles("*", isoStore))
                {
                    using (IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream(file_name, FileMode.Open, isoStore))
                    {
                        using (StreamReader objfile = new StreamReader(isoStream))
                        {
                            string val = objfile.ReadToEnd();
                            // Collects the names of the jobs already stored, as they were before
                            // this import. A job written during the loop is not added here.
                            names.Add(file_name.Replace("/Jobs/", "").Replace(".txt", ""));
                        }
                    }
                }

                // Removes that trailing empty piece. An empty file splits into a single empty
                // piece, so no records remain and nothing is imported.
                records.RemoveAt(records.Count - 1);
                foreach (var job in records)
                {
                    // A record is "name;lines", e.g. "Bolt A;12,3,2,1\n". The lines end with '\n',
                    // so the last piece after this split is empty and is removed next. A record
                    // without the name separator, or with a step that FillJobList can't read as
                    // four numbers, is skipped, since storing it would break every job list load.
                    if (!job.Contains(";"))
                        continue;
                    List<string> jobParts = job.Split(new char[] { ';' })[1].Split(new char[] { '\n' }).ToList();
                    jobParts.RemoveAt(jobParts.Count - 1);
                    if (jobParts.Any(step => step.Split(',').Length < 4 || step.Split(',').Take(4).Any(value => !int.TryParse(value, out _))))
                        continue;
                    foreach (var v in names)
                        Console.WriteLine("f " + v);

                    var user = job;
                    // Once overwriteAll is set, the conflict check is bypassed and the block after
                    // it writes every remaining record.
                    if (!overwriteAll)
                    {
                        // A job counts as existing when its name, the text before the first ';',
                        // matches a stored name exactly, including case.
                        if (names.Contains(job.Split(new char[] { ';' })[0]))
                        {
                            ImportUsers importUsers = new ImportUsers();
                            importUsers.Owner = Application.Current.MainWindow;
                            importUsers.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            // ShowDialog blocks the loop until a button closes the window. Each
                            // handler below therefore acts on the current record.
                            importUsers.message.Text = $"Job '{job.Split(new char[] { ';' })[0]}' is already exist.";
                            importUsers.skipBtn.Click += (se, ev) =>
                            {
                                Console.WriteLine("skip");
                                importUsers.Close();
                            };
                            importUsers.skipAllBtn.Click += (se, ev) =>
                            {
                                // Skip all only prevents this dialog from opening for later
                                // conflicts. Records whose name is not already stored are still
                                // imported.
                                skipAll = true;
                                importUsers.Close();
                            };
                            importUsers.overwriteBtn.Click += (se, ev) =>
                            {
                                Console.WriteLine("overwrite");

                                string name = job.Split(new char[] { ';' })[0];

                                try
                                {
                                    // Delete errors are ignored, so a file that is already gone
                                    // does not stop the overwrite. CreateNew then writes the new
                                    // content.
                                    isoStore.DeleteFile("Jobs/" + name + ".txt");
                                }
                                catch
                                {

                                }
                                using (IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream("/Jobs/" + name + ".txt", FileMode.CreateNew, isoStore))
                                {
                                    using (StreamWriter objfile = new StreamWriter(isoStream))
                                    {
                                        foreach (string s in jobParts)
                                        {
                                            // WriteLine ends each line with the platform newline.
                                            // FillJobList splits on '\n', and the parse ignores
                                            // the '\r' that Windows leaves at the end of each
                                            // line, since it is white space.
                                            objfile.WriteLine(s);
                                        }
                                        objfile.Close();
                                    }
                                }
                                FillJobList();
                                importUsers.Close();
                            };
                            importUsers.overwriteAllBtn.Click += (se, ev) =>
                            {
                                // The dialog only sets the flag. Once it closes, the overwriteAll
                                // block below writes this same record, so Overwrite all overwrites
                                // the current job too, not only the later ones.
                                overwriteAll = true;
                                importUsers.Close();
                            };
                            // Checked only when a conflict was found, so with skipAll set, every
                            // conflicting record is left unchanged.
                            if (skipAll)
                            {
                                Console.WriteLine("skip");
                            }
                            else
                            importUsers.ShowDialog();
                        }
                        else
                        {
                            // A name that is not already stored is written straight away without
                            // asking. The delete below then usually finds nothing to remove.
                            string name = job.Split(new char[] { ';' })[0];

                            try
                            {
                                isoStore.DeleteFile("Jobs/" + name + ".txt");
                            }
                            catch
                            {

                            }
                            using (IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream("/Jobs/" + name + ".txt", FileMode.CreateNew, isoStore))
                            {
                                using (StreamWriter objfile = new StreamWriter(isoStream))
                                {
                                    foreach (string s in jobParts)
                                    {
                                        objfile.WriteLine(s);
                                    }
                                    objfile.Close();
                                }
                            }
                            FillJobList();
                        }
                    }
                    // Reached both for records after Overwrite all was chosen and for the record
                    // on which it was clicked. The record is written whether or not a job of that
                    // name exists.
                    if (overwriteAll)
                    {
                        Console.WriteLine("overwrite");
                        string name = job.Split(new char[] { ';' })[0];

                        try
                        {
                            isoStore.DeleteFile("Jobs/" + name + ".txt");
                        }
                        catch
                        {

                        }
                        using (IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream("/Jobs/" + name + ".txt", FileMode.CreateNew, isoStore))
                        {
                            using (StreamWriter objfile = new StreamWriter(isoStream))
                            {
                                foreach (string s in jobParts)
                                {
                                    objfile.WriteLine(s);
                                }
                                objfile.Close();
                            }
                        }
                        FillJobList();
                    }
                }
            }
        }

        private void ExportJobsBtn_Click(object sender, RoutedEventArgs e)
        {
            // Like FillJobList, runs on the panel's UI thread, which the save dialog needs.
            createJobPanel.Dispatcher.Invoke(() =>
            {
                SaveFileDialog fd = new SaveFileDialog();
                fd.Filter = "Job file (*.jobconfig)|*.jobconfig";
                if (fd.ShowDialog() == true)
                {
                    IsolatedStorageFile isoStore = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Domain | IsolatedStorageScope.Assembly, null, null);

                    string all = "";
                    foreach (string file_name in GetAllFiles("*", isoStore))
                    {
                        using (IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream(file_name, FileMode.Open, isoStore))
                        {
                            using (StreamReader objfile = new StreamReader(isoStream))
                            {
                                // Each job becomes its name, ';', the raw file text, and "?-?".
                                // For example, the file "/Jobs/Bolt A.txt" holding "12,3,2,2\n"
                                // becomes "Bolt A;12,3,2,2\n?-?", which ImportJobsBtn_Click splits
                                // back apart.
                                all += file_name.Replace("/Jobs/", "").Replace(".txt", "") + ';' + objfile.ReadToEnd() + "?-?";
                            }
                        }
                    }
                    // Replaces any existing file at the chosen path. With no stored jobs, the file
                    // is written empty.
                    File.WriteAllText(fd.FileName, all);
                }
            });
        }
    }
}
