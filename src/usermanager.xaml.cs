/*
 * Manages application user accounts and drives the add, edit, remove, export and import panels of
 * this control. Each account is one small file in the current user's isolated storage. Its record
 * is the name, password and level joined by newlines, XOR-encoded with the shared key and written
 * with WriteLine, so a decoded file ends its level field with two extra characters from the line
 * terminator, which readers strip. The static userManager reference set by the constructor lets
 * the static FillUserList refresh the list box, and the add, save, remove and import paths call it
 * after writing. selectedLevel is filled in when a list entry is selected and feeds the last-admin
 * checks in the save and remove handlers, so those checks rely on a selection having been made
 * first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;

namespace LANBEVIO
{
    /// <summary>
    /// Interaction logic for UserManager.xaml
    /// </summary>
    public partial class UserManager : UserControl
    {
        /// <summary>
        /// XOR key used for every record read and write, including the import of exported files.
        /// Changing it makes existing stored records and exported files decode to garbage, so
        /// readers would split out the wrong names and levels.
        /// </summary>
        static string key = "p-3d=uCM";
        /// <summary>
        /// Last constructed instance. The static FillUserList and several handlers reach controls
        /// through it, so a UserManager must exist before FillUserList is called, and with several
        /// instances only the newest one is refreshed.
        /// </summary>
        public static UserManager userManager;

        public UserManager()
        {
            InitializeComponent();
            userManager = this;
        }

        private void CloseMenuSubPanel(object sender, RoutedEventArgs e)
        {
            // Hides the whole user manager control, not only the add or edit panel.
            Visibility = Visibility.Hidden;
        }
        private void createBtn_Click(object sender, RoutedEventArgs e)
        {
            // Clears any earlier error and swaps the edit panel for the add form.
            UserManagerErrorMessage.Text = "";
            EditUser.Visibility = Visibility.Hidden;
            AddUser.Visibility = Visibility.Visible;
        }
        private void addBtn_Click(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("s1");
            bool filled = true;
            // The click arrives on the UI thread, so Invoke runs the check synchronously and
            // filled is set before the return below reads it.
            userManager.Dispatcher.Invoke(() =>
            {
                if (Username.Text == "" || Password.Text == "" || Level.Text == "")
                {
                    Console.WriteLine("s2");
                    filled = false;
                    UserManagerErrorMessage.Text = "Please fill all fields!";
                }
                else
                {
                    userManager.UserManagerErrorMessage.Text = "";
                }
            });
            Console.WriteLine("s3");
            // Stops with the error shown, and the add panel stays open so the user can complete
            // the fields.
            if (!filled) return;
            EditUser.Visibility = Visibility.Hidden;
            AddUser.Visibility = Visibility.Hidden;

            string user = Username.Text;
            string pass = Password.Text;
            string level = Level.Text;

            // The combo labels Level1 and Level2 are stored as Worker and Technician, and any
            // other label, such as Admin, is stored unchanged. UserList_SelectionChanged maps them
            // back.
            if (Level.Text == "Level1") level = "Worker";
            if (Level.Text == "Level2") level = "Technician";

            // Every handler uses the same scope combination, so all of them see one store for the
            // current user, domain and assembly.
            IsolatedStorageFile isoStore = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Domain | IsolatedStorageScope.Assembly, null, null);

            // The file name is the user name, so this existence check is what keeps names unique;
            // CreateNew below would also throw if the file already existed.
            if (!isoStore.FileExists("Users/" + user + ".txt"))
            {
                using (IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream("/Users/" + user + ".txt", FileMode.CreateNew, isoStore))
                {
                    using (StreamWriter writer = new StreamWriter(fileStream))
                    {
                        // One record is name, password and level joined by \n and encoded as one
                        // string from key offset 0. WriteLine then appends an unencoded line
                        // terminator, which decodes to two extra characters at the end of the
                        // level field; for example, "ann\npw\nWorker" is 13 characters and the
                        // file holds 15.
                        writer.WriteLine(EncryptOrDecrypt(user + "\n" + pass + "\n" + level, key));
                        writer.Close();
                    }
                }
                // Reloads the list so the new name appears in it.
                FillUserList();
            }
            else
            {
                UserManagerErrorMessage.Text = "The username is already taken!";
            }
        }

        /// <summary>
        /// Rebuilds the list box from storage: it clears the error and the items, decodes every
        /// record file found by GetAllFiles and adds the first line of each, which is the user
        /// name. The work goes through the dispatcher of the static instance, so it can be called
        /// from static context and from the other handlers.
        /// </summary>
        public static void FillUserList()
        {
            userManager.Dispatcher.Invoke(() =>
            {
                userManager.UserManagerErrorMessage.Text = "";
                userManager.UserList.Items.Clear();

                IsolatedStorageFile isoStore = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Domain | IsolatedStorageScope.Assembly, null, null);

                foreach (string path in GetAllFiles("*", isoStore))
                {
                    using (IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream(path, FileMode.Open, isoStore))
                    {
                        using (StreamReader reader = new StreamReader(fileStream))
                        {
                            // Decoding the whole file at once keeps the key positions aligned with
                            // the ones used on write. The trailing terminator characters fall only
                            // in the last field, so the name at index 0 is intact.
                            string output = EncryptOrDecrypt(reader.ReadToEnd(), key);
                            userManager.UserList.Items.Add(output.Split('\n')[0]);
                        }
                    }
                }
            });
        }

        public static List<string> GetAllDirectories(string pattern, IsolatedStorageFile storeFile)
        {
            string root = Path.GetDirectoryName(pattern);

            if (root != "")
            {
                root += "/";
            }

            List<string> alldirs = new List<string>(storeFile.GetDirectoryNames(pattern));

            for (int i = 0, n = alldirs.Count; i < n; i++)
            {
                string subdir = alldirs[i] + "/";
                List<string> subdirfiles = GetAllDirectories(root + subdir + "*", storeFile);

                for (int j = 0; j < subdirfiles.Count; j++)
                    subdirfiles[j] = subdir + subdirfiles[j];

                alldirs.InsertRange(i + 1, subdirfiles);
                i += subdirfiles.Count;
                n += subdirfiles.Count;
            }

            return alldirs;
        }

        /// <summary>
        /// Returns the files matching pattern at the store root by bare name, plus the files in the
        /// Users directory matching the same file-name part, prefixed with "/Users/" so they can be
        /// opened directly. Callers pass "*", so every root file and every Users file is treated as
        /// a user record.
        /// </summary>
        public static List<string> GetAllFiles(string pattern, IsolatedStorageFile storeFile)
        {
            string name = Path.GetFileName(pattern);
            List<string> allfiles = new List<string>(storeFile.GetFileNames(pattern));

            foreach (string file in storeFile.GetFileNames("/Users/" + name))
            {
                allfiles.Add("/Users/" + file);
            }

            return allfiles;
        }

        // This is a very simple encryption method
        private static string EncryptOrDecrypt(string text, string key)
        {
            // Applies a repeating-key XOR: character c is XORed with key[c % key.Length], so with
            // an eight-character key the ninth character reuses key[0]. XORing twice with the same
            // key restores the text, so this one method both encodes and decodes, but only when
            // both passes start the key at the same offset; that is why callers always pass whole
            // records. Empty text gives an empty string.
            var result = new StringBuilder();

            for (int c = 0; c < text.Length; c++)
                result.Append((char)(text[c] ^ key[c % key.Length]));

            return result.ToString();
        }
        private void UserList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clears the error on both selection and deselection.
            userManager.Dispatcher.Invoke(() =>
            {
                userManager.UserManagerErrorMessage.Text = "";
            });
            // An index of -1 means nothing is selected, and then only the edit panel is hidden.
            if (UserList.SelectedIndex != -1)
            {
                IsolatedStorageFile isoStore = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Domain | IsolatedStorageScope.Assembly, null, null);

                // The list holds user names, which are also the file names, so the selected entry
                // maps straight to its record.
                using (IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream("Users/" + UserList.SelectedItem.ToString() + ".txt", FileMode.Open, isoStore))
                {
                    using (StreamReader reader = new StreamReader(fileStream))
                    {
                        string output = EncryptOrDecrypt(reader.ReadToEnd(), key);

                        userManager.Dispatcher.Invoke(() =>
                        {
                            editUsername.Text = output.Split('\n')[0];
                            editPassword.Text = output.Split('\n')[1];
                            // Remembers the stored level, minus the two trailing terminator
                            // characters. saveBtn_Click and the remove confirmation compare it
                            // with "Admin" to protect the last admin.
                            selectedLevel = output.Split('\n')[2].Substring(0, output.Split('\n')[2].Length - 2);
                            string level = output.Split('\n')[2].Substring(0, output.Split('\n')[2].Length - 2);

                            // Reverses the mapping made when saving, so the combo shows Level1 or
                            // Level2 for those two stored values, while other levels are looked up
                            // as stored.
                            if (level == "Worker") level = "Level1";
                            if (level == "Technician") level = "Level2";

                            // Selects the matching entry in two ways: first by the position of an
                            // equal item, then by an element registered under that name in the
                            // control's name scope.
                            editLevel.SelectedIndex = editLevel.Items.IndexOf(level);
                            editLevel.SelectedItem = editLevel.FindName(level);

                            AddUser.Visibility = Visibility.Hidden;
                            EditUser.Visibility = Visibility.Visible;
                        });
                    }
                }
            }
            else
            {
                userManager.Dispatcher.Invoke(() =>
                {
                    EditUser.Visibility = Visibility.Hidden;
                });
            }
            
        }
        private void saveBtn_Click(object sender, RoutedEventArgs e)
        {
            bool success = false;
            // The whole save runs inside one dispatcher call on the UI thread, so validation, the
            // checks and the write all happen in order before the list refresh.
            userManager.Dispatcher.Invoke(() =>
            {
                if (editUsername.Text == "" || editPassword.Text == "" || editLevel.Text == "")
                {
                    UserManagerErrorMessage.Text = "Please fill all fields!";
                }
                else
                {
                    // The selected name from before editing is needed to delete the old file when
                    // the user is renamed. The edit panel is only made visible by a selection, so
                    // SelectedItem is set here.
                    string oldUser = UserList.SelectedItem.ToString();
                    string user = editUsername.Text;
                    string pass = editPassword.Text;
                    string level = editLevel.Text;

                    if (editLevel.Text == "Level1") level = "Worker";
                    if (editLevel.Text == "Level2") level = "Technician";

                    IsolatedStorageFile isoStore = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Domain | IsolatedStorageScope.Assembly, null, null);

                    // Collects one entry per record whose level is Admin, and only its Count is
                    // read.
                    List<string> allAdminNames = new List<string>();

                    foreach (string path in GetAllFiles("*", isoStore))
                    {
                        using (IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream(path, FileMode.Open, isoStore))
                        {
                            using (StreamReader reader = new StreamReader(fileStream))
                            {
                                Console.WriteLine("Reading contents:");

                                string output = EncryptOrDecrypt(reader.ReadToEnd(), key);
                                Console.WriteLine(output.Split('\n')[2]);
                                // Substring drops the two terminator characters before the
                                // comparison, so the plain text "Admin" matches.
                                if (output.Split('\n')[2].Substring(0, output.Split('\n')[2].Length - 2) == "Admin") allAdminNames.Add(output.Split('\n')[2]);
                            }
                        }
                    }

                    // Refuses to demote the last admin. With exactly one Admin record, and the
                    // selected user (per selectedLevel) being that admin, a change of its level to
                    // anything else is rejected. For example, a sole admin set to Worker gets the
                    // error, while with two admins the change goes through.
                    if (allAdminNames.Count == 1 && selectedLevel == "Admin" && level != "Admin")
                    {
                        UserManagerErrorMessage.Text = "Must be at least 1 admin user!";
                    }
                    else
                    {
                        // The new name must be free unless it equals the current one, in which
                        // case the old file is the one being replaced.
                        if (!isoStore.FileExists("Users/" + user + ".txt") || UserList.SelectedItem.ToString() == user)
                        {
                            // Deleting before CreateNew is what lets an unchanged name be
                            // rewritten, since CreateNew throws on an existing file. On a rename,
                            // it removes the old name's record.
                            isoStore.DeleteFile("Users/" + oldUser + ".txt");

                            using (IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream("/Users/" + user + ".txt", FileMode.CreateNew, isoStore))
                            {
                                using (StreamWriter writer = new StreamWriter(fileStream))
                                {
                                    writer.WriteLine(EncryptOrDecrypt(user + "\n" + pass + "\n" + level, key));
                                    writer.Close();
                                }
                            }

                            success = true;
                            EditUser.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            success = false;
                            UserManagerErrorMessage.Text = "The username is already taken!";
                        }
                    }

                    // Only a written change reloads the list; after an error, the edit panel stays
                    // open with the message.
                    if (success) FillUserList();
                }
            });
        }

        /// <summary>
        /// Asks for confirmation in a localized dialog and, on yes, deletes the selected user's
        /// record unless that would remove the only admin.
        /// </summary>
        private void removeBtn_Click(object sender, RoutedEventArgs e)
        {
            if (UserList.SelectedIndex == -1)
            {
                UserManagerErrorMessage.Text = "Please select a user!";
            }
            else
            {
                // The dialog texts come from LanguageManager, keyed by the main window's current
                // language.
                string lang = MainWindow.mainWindow.Lang;
                LanguageManager languageManager = new LanguageManager();

                CMessageBox cMessageBox = new CMessageBox();
                cMessageBox.Owner = Application.Current.MainWindow;
                cMessageBox.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                cMessageBox.title.Content = languageManager["USERMANAGER_DELUSERTITLE", lang];
                cMessageBox.message.Text = languageManager["USERMANAGER_DELUSERTEXT", lang];
                cMessageBox.yesBtn.Content = languageManager["USERMANAGER_DELUSERBTNYES", lang];
                cMessageBox.noBtn.Content = languageManager["USERMANAGER_DELUSERBTNNO", lang];

                // The handlers are attached before ShowDialogWithOverlay so the buttons are live
                // when the dialog opens, and the deletion runs after the dialog is closed.
                cMessageBox.yesBtn.Click += (se, ev) =>
                {
                    cMessageBox.CloseDialog();
                    userManager.Dispatcher.Invoke(() =>
                    {
                        string user = UserList.SelectedItem.ToString();
                        List<string> allAdminNames = new List<string>();

                        IsolatedStorageFile isoStore = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Domain | IsolatedStorageScope.Assembly, null, null);

                        foreach (string path in GetAllFiles("*", isoStore))
                        {
                            using (IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream(path, FileMode.Open, isoStore))
                            {
                                using (StreamReader reader = new StreamReader(fileStream))
                                {
                                    Console.WriteLine("Reading contents:");

                                    string output = EncryptOrDecrypt(reader.ReadToEnd(), key);
                                    Console.WriteLine(output.Split('\n')[2]);
                                    if (output.Split('\n')[2].Substring(0, output.Split('\n')[2].Length - 2) == "Admin") allAdminNames.Add(output.Split('\n')[2]);
                                }
                            }
                        }

                        // Applies the same last-admin rule as saving: with a single Admin record
                        // and the selected user being an admin, removal is refused. selectedLevel
                        // comes from the latest selection.
                        if (allAdminNames.Count == 1 && selectedLevel == "Admin")
                        {
                            UserManagerErrorMessage.Text = "Must be at least 1 admin user!";
                        }
                        else
                        {
                            isoStore.DeleteFile("Users/" + user + ".txt");

                            FillUserList();

                            EditUser.Visibility = Visibility.Hidden;
                        }
                    });
                };
                // No just closes the dialog and leaves storage untouched.
                cMessageBox.noBtn.Click += (se, ev) =>
                {
                    cMessageBox.CloseDialog();
                };

                cMessageBox.ShowDialogWithOverlay();
            }
        }

        /// <summary>
        /// Opens the permission settings dialog, showing or hiding the Admin and TelnenoAdmin
        /// choices according to the current user's level in MainWindow.userLevel.
        /// </summary>
        private void permissionBtn_Click(object sender, RoutedEventArgs e)
        {
            PermissionSettings permissionSettings = new PermissionSettings();
            permissionSettings.Owner = Application.Current.MainWindow;
            permissionSettings.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // A Debugger sees and may pick both choices. A TelnenoAdmin may pick Admin, while the
            // TelnenoAdmin entry is disabled but keeps the visibility the dialog gives it. Every
            // other level has both choices hidden and disabled.
            if (MainWindow.userLevel == MainWindow.UserLevel.Debugger)
            {
                permissionSettings.ComboBoxItemAdmin.Visibility = Visibility.Visible;
                permissionSettings.ComboBoxItemAdmin.IsEnabled = true;
                permissionSettings.ComboBoxItemTelnenoAdmin.Visibility = Visibility.Visible;
                permissionSettings.ComboBoxItemTelnenoAdmin.IsEnabled = true;
            }
            else if (MainWindow.userLevel == MainWindow.UserLevel.TelnenoAdmin)
            {
                permissionSettings.ComboBoxItemAdmin.Visibility = Visibility.Visible;
                permissionSettings.ComboBoxItemAdmin.IsEnabled = true;
                permissionSettings.ComboBoxItemTelnenoAdmin.IsEnabled = false;
            }
            else
            {
                permissionSettings.ComboBoxItemAdmin.Visibility = Visibility.Hidden;
                permissionSettings.ComboBoxItemAdmin.IsEnabled = false;
                permissionSettings.ComboBoxItemTelnenoAdmin.Visibility = Visibility.Hidden;
                permissionSettings.ComboBoxItemTelnenoAdmin.IsEnabled = false;
            }
            permissionSettings.ShowDialog();
        }

        private void exportUsersBtn_Click(object sender, RoutedEventArgs e)
        {
            // Writes every record to the chosen file still encoded, exactly as read from storage
            // including each trailing line terminator, and ends each one with "?-?". Because the
            // separator follows every record, the file ends with it, and importUsersBtn_Click
            // relies on that when it drops the last split piece.
            userManager.Dispatcher.Invoke(() =>
            {
                Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
                saveFileDialog.Filter = "User file (*.userconfig)|*.userconfig";
                bool? result = saveFileDialog.ShowDialog();
                if (result == true)
                {
                    IsolatedStorageFile isoStore = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Domain | IsolatedStorageScope.Assembly, null, null);

                    string txt = "";

                    foreach (string path in GetAllFiles("*", isoStore))
                    {
                        using (IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream(path, FileMode.Open, isoStore))
                        {
                            using (StreamReader reader = new StreamReader(fileStream))
                            {
                                // Each piece is a whole file's content, so on import it can be
                                // decoded from key offset 0 like a stored record.
                                txt += reader.ReadToEnd() + "?-?";
                            }
                        }
                    }
                    // File.WriteAllText replaces any existing file of that name.
                    File.WriteAllText(saveFileDialog.FileName, txt);
                }
            });
            
        }

        /// <summary>
        /// Stored level of the user last selected in the list, without the terminator characters;
        /// it is empty until a selection is made, and the save and remove admin checks share it.
        /// </summary>
        private static string selectedLevel = "";

        private void importUsersBtn_Click(object sender, RoutedEventArgs e)
        {
            // The skipAll and overwriteAll flags are captured by the ImportUsers dialog's button
            // handlers. Since that dialog is shown with ShowDialog, a flag set there is seen by
            // the rest of the loop.
            bool skipAll = false;
            bool overwriteAll = false;
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.Filter = "User file (*.userconfig)|*.userconfig";
            bool? result = openFileDialog.ShowDialog();
            if (result == true)
            {
                List<string> alreadyExistUsers = new List<string>();
                List<string> newUsers = new List<string>();
                using (StreamReader reader = new StreamReader(openFileDialog.FileName))
                {
                    string txt = reader.ReadToEnd();
                    // Split keeps empty entries, so the empty piece after the final "?-?" is
                    // decoded to an empty string and removed below.
                    string[] values = txt.Split(new[] { "?-?" }, StringSplitOptions.None);
                    foreach (string val in values)
                    {
                        newUsers.Add(EncryptOrDecrypt(val, key));
                    }
                }

                IsolatedStorageFile isoStore = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Domain | IsolatedStorageScope.Assembly, null, null);

                // Names already in storage before the import starts. This list is not updated
                // during the loop, so two imported entries with the same new name both take the
                // new-user path, and the later one replaces the earlier.
                foreach (string path in GetAllFiles("*", isoStore))
                {
                    using (IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream(path, FileMode.Open, isoStore))
                    {
                        using (StreamReader reader = new StreamReader(fileStream))
                        {
                            string allText = reader.ReadToEnd();
                            // The whole entry is decrypted before it is split, since an encrypted
                            // letter of the name can equal the encrypted '\n'.
                            string decAllText = EncryptOrDecrypt(allText, key);
                            string usr = decAllText.Split('\n')[0];
                            alreadyExistUsers.Add(usr);
                        }
                    }
                }

                // Drops the last piece, which for a file written by exportUsersBtn_Click is the
                // empty one after the final separator. An empty file splits to one empty piece, so
                // nothing is left to import.
                newUsers.RemoveAt(newUsers.Count - 1);

                foreach (string user in newUsers)
                {
                    Console.WriteLine(newUsers.Count);
                    Console.WriteLine("q:" + String.Join(", ", alreadyExistUsers.ToArray()));
                    Console.WriteLine("u:" + user.Split('\n')[0] + " - " + user.Split('\n')[2]);
                    // Once overwriteAll is set, this question block is skipped and the overwrite
                    // block further down handles every remaining user.
                    if (!overwriteAll)
                    {
                        Console.WriteLine("STAGE A");
                        Console.WriteLine(user.Split('\n')[0]);
                        // Matches on the name only; the stored password and level are not
                        // compared.
                        if (alreadyExistUsers.Contains(user.Split('\n')[0]))
                        {
                            Console.WriteLine("STAGE B");
                            ImportUsers importUsers = new ImportUsers();
                            importUsers.Owner = Application.Current.MainWindow;
                            importUsers.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                            importUsers.message.Text = "User '" + user.Split('\n')[0] + "' is already exist.";

                            // Skip just closes the dialog, leaving the stored record as it is.
                            importUsers.skipBtn.Click += (se, ev) =>
                            {
                                Console.WriteLine("skip");
                                importUsers.Close();
                            };

                            // Skip all also sets skipAll, so later existing names get no dialog,
                            // while names not yet in storage are still imported.
                            importUsers.skipAllBtn.Click += (se, ev) =>
                            {
                                skipAll = true;
                                importUsers.Close();
                            };

                            // Overwrites this one user: replaces the stored file with the imported
                            // name, password and level, then refreshes the list.
                            importUsers.overwriteBtn.Click += (se, ev) =>
                            {
                                Console.WriteLine("overwrite");
                                EditUser.Visibility = Visibility.Hidden;
                                AddUser.Visibility = Visibility.Hidden;

                                string userName = user.Split('\n')[0];
                                string pass = user.Split('\n')[1];
                                // The imported level still carries the two terminator characters
                                // from the export, so they are dropped before re-encoding, which
                                // keeps the stored format the same as the one addBtn_Click writes.
                                string level = user.Split('\n')[2].Substring(0, user.Split('\n')[2].Length - 2);

                                isoStore.DeleteFile("Users/" + userName + ".txt");
                                using (IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream("/Users/" + userName + ".txt", FileMode.CreateNew, isoStore))
                                {
                                    using (StreamWriter writer = new StreamWriter(fileStream))
                                    {
                                        writer.WriteLine(EncryptOrDecrypt(userName + "\n" + pass + "\n" + level, key));
                                        writer.Close();
                                    }
                                }
                                FillUserList();
                                importUsers.Close();
                            };

                            // Sets overwriteAll. Because the check below runs after this block in
                            // the same iteration, the current user is overwritten too, and then
                            // every later one without asking.
                            importUsers.overwriteAllBtn.Click += (se, ev) =>
                            {
                                overwriteAll = true;
                                importUsers.Close();
                            };

                            // With skipAll set from an earlier dialog, the handlers are attached
                            // but the dialog is never shown, so this user is left unchanged.
                            if (skipAll)
                            {
                                Console.WriteLine("skip");
                            }
                            else
                            {
                                importUsers.ShowDialog();
                            }


                        }
                        else
                        {
                            Console.WriteLine("STAGE C");
                            EditUser.Visibility = Visibility.Hidden;
                            AddUser.Visibility = Visibility.Hidden;

                            string userName = user.Split('\n')[0];
                            string pass = user.Split('\n')[1];
                            string level = user.Split('\n')[2].Substring(0, user.Split('\n')[2].Length - 2);

                            // The name was not in storage when the import began, so the delete
                            // normally finds nothing. The empty catch ignores any failure of the
                            // delete so the write below still runs, and it also lets a repeated
                            // name from the same file be replaced.
                            try
                            {
                                isoStore.DeleteFile("Users/" + userName + ".txt");
                            }
                            catch
                            {

                            }

                            using (IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream("/Users/" + userName + ".txt", FileMode.CreateNew, isoStore))
                            {
                                using (StreamWriter writer = new StreamWriter(fileStream))
                                {
                                    writer.WriteLine(EncryptOrDecrypt(userName + "\n" + pass + "\n" + level, key));
                                    writer.Close();
                                }
                            }
                            FillUserList();
                        }
                    }
                    // Once overwriteAll is set, this runs for existing and new names alike,
                    // deleting any stored file of that name and writing the imported record.
                    if (overwriteAll)
                    {
                        Console.WriteLine("overwrite");
                        EditUser.Visibility = Visibility.Hidden;
                        AddUser.Visibility = Visibility.Hidden;

                        string userName = user.Split('\n')[0];
                        string pass = user.Split('\n')[1];
                        string level = user.Split('\n')[2].Substring(0, user.Split('\n')[2].Length - 2);

                        try
                        {
                            isoStore.DeleteFile("Users/" + userName + ".txt");
                        }
                        catch
                        {

                        }

                        using (IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream("/Users/" + userName + ".txt", FileMode.CreateNew, isoStore))
                        {
                            using (StreamWriter writer = new StreamWriter(fileStream))
                            {
                                writer.WriteLine(EncryptOrDecrypt(userName + "\n" + pass + "\n" + level, key));
                                writer.Close();
                            }
                        }
                        FillUserList();
                    }
                }
            }
        }
    }
}
