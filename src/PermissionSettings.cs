/*
 * Lets the user choose, for each user level, which menus and submenus are allowed, and keeps the
 * choice as a text file in per-user isolated storage. The constructor builds a checkbox list from
 * MainWindow's menu buttons and puts localized captions on a fixed tree of checkbox headers.
 * Choosing a level in the Level combo box runs Level_SelectionChanged, which opens that level's
 * file and ticks each box whose marker text appears in it. SaveBtn_Click does the reverse and
 * writes one line per ticked box. Both handlers must map level names and marker strings the same
 * way, or a saved file will not load back into the same boxes.
 */
using Notification.Wpf;
using System.IO.IsolatedStorage;
using System.IO;
using System.Text;
using System;

namespace LANBEVIO
{
    public partial class PermissionSettings : System.Windows.Window
    {
        public static PermissionSettings permissionSettings;

        /// <summary>
        /// Looks up captions through its [key, lang] indexer, as the constructor does for each tree
        /// header.
        /// </summary>
        private LanguageManager languageManager=new LanguageManager();
        /// <summary>
        /// Copied from MainWindow.lang when the window is created, before the constructor body
        /// runs. Captions set in the constructor use this value, and a later change to
        /// MainWindow.lang does not relabel a window that is already open.
        /// </summary>
        private string lang = MainWindow.lang;

        /// <summary>
        /// Holds one CheckBoxDatabase entry per MainWindow menu button. Level_SelectionChanged
        /// clears the IsChecked flag of every entry whenever the level changes.
        /// </summary>
        public static System.Collections.ObjectModel.ObservableCollection<CheckBoxDatabase> MenuItems
        {
            get; set;
        }

        /// <summary>
        /// Must run after MainWindow.mainWindow is set, because the menu list is copied from that
        /// window's MenuList.
        /// </summary>
        public PermissionSettings()
        {
            // Comes first so that the named tree items, such as CreateJobTVI, exist before their
            // headers are cast and relabelled below.
            InitializeComponent();

            // MenuItems is static, so each new window replaces the list that any earlier window
            // held.
            MenuItems = new System.Collections.ObjectModel.ObservableCollection<CheckBoxDatabase>();
           
            // Create list entries from the MainWindow menu buttons
            foreach (object obj in MainWindow.mainWindow.MenuList.Children)
            {

                // Children that are not buttons are skipped. Each Button's Content must be a
                // TextBlock: for any other content the cast below gives null, and reading Text
                // then throws.
                if (obj is System.Windows.FrameworkElement && obj is System.Windows.Controls.Button)
                {
                    // dont add TELNENO Settings to the list
                    if (((obj as System.Windows.Controls.Button).Content as System.Windows.Controls.TextBlock).Text!="TELNENO Settings")
                    {
                        // Entries start unticked and take the button's visible text as their name;
                        // for example, a button showing Send Job becomes an entry named Send Job.
                        MenuItems.Add(new CheckBoxDatabase { IsChecked = false, Name = ((obj as System.Windows.Controls.Button).Content as System.Windows.Controls.TextBlock).Text });
                    }
                   
                }
            }
            (CreateJobTVI.Header as System.Windows.Controls.CheckBox).Content = languageManager["MENU_CREATEJOB", lang];
            (SendJobTVI.Header as System.Windows.Controls.CheckBox).Content = languageManager["MENU_SENDJOB", lang];
            (DeviceSettingsTVI.Header as System.Windows.Controls.CheckBox).Content = languageManager["MENU_DEVICESETTINGS", lang];
            (DeviceInfoTVI.Header as System.Windows.Controls.CheckBox).Content = languageManager["MENU_DEVICEINFO", lang];
            (UserManagerTVI.Header as System.Windows.Controls.CheckBox).Content = languageManager["MENU_USERMANAGER", lang];
            (DocumentationTVI.Header as System.Windows.Controls.CheckBox).Content = languageManager["MENU_DOCUMENTATION", lang];
            (TelnenoSettingsTVI.Header as System.Windows.Controls.CheckBox).Content = languageManager["MENU_PLARADSETTINGS", lang];

            (SafetyTriggerTVI.Header as System.Windows.Controls.CheckBox).Content = languageManager["DEVICESETTINGS_SAFETYTRIGGERTEXT", lang];

            (ShowScrewCountersTVI.Header as System.Windows.Controls.CheckBox).Content = languageManager["DOCU_SHOWSCREWS", lang];
            (ResetScrewCountersTVI.Header as System.Windows.Controls.CheckBox).Content = languageManager["DOCU_RESETSCREWS", lang];
            (ManageDocumentationTVI.Header as System.Windows.Controls.CheckBox).Content = languageManager["DOCU_MANAGEDOCU", lang];
            (CounterServiceTVI.Header as System.Windows.Controls.CheckBox).Content = languageManager["DOCU_COUNTERSERVICE", lang];
            (ActivatorTVI.Header as System.Windows.Controls.CheckBox).Content = languageManager["DOCU_ACTIVATOR", lang];

            // Bindings in the XAML resolve against the window itself, including the static
            // MenuItems.
            this.DataContext = this; 
        }

        private void CloseBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Closes without saving, so ticks that were not saved are lost.
            this.Close();
        }
        private void Grid_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Moves the window with the mouse while the user presses on the grid and drags.
            this.DragMove();
        }

        /// <summary>
        /// Writes the ticked tree boxes to the file of the level chosen in Level. Each line is a
        /// prefix (menu_ or submenu_) followed by the checkbox Tag. The Tags must therefore equal
        /// the names Level_SelectionChanged looks for; for example, a Tag of Create Job gives
        /// menu_Create Job.
        /// </summary>
        private void SaveBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // One manager serves both the error message and the success message.
            NotificationManager notificationManager = new NotificationManager();

            // With nothing chosen there is no level to name the file after, so only an error is
            // shown and nothing is written.
            if (Level.SelectedValue == null)
            {
                notificationManager.Show("Error", "Invalid selection", NotificationType.Error);
            }
            else
            {
                // SelectedValue must be a ComboBoxItem whose Content is the level name, such as
                // Level1 or Admin.
                string userLevel = (Level.SelectedValue as System.Windows.Controls.ComboBoxItem).Content.ToString();
                // Level1 and Level2 are stored under the names Worker and Technician, while Admin
                // and TelnenoAdmin keep their own names. Level_SelectionChanged maps the same way,
                // and both must stay in step or save and load use different files.
                if (userLevel == "Level1")
                    userLevel = "Worker";
                if (userLevel == "Level2")
                    userLevel = "Technician";
                // Opens the store scoped to the current user, domain and assembly.
                // Level_SelectionChanged opens the same scope, so saving and loading reach the
                // same files.
                using (IsolatedStorageFile storage = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Domain | IsolatedStorageScope.Assembly, null, null))
                {
                    // FileMode.CreateNew below throws if the file already exists, so the old file
                    // for this level, if there is one, is removed first. The file is rewritten in
                    // full on every save.
                    if (storage.FileExists("Permissions_new/" + userLevel + ".txt"))
                        storage.DeleteFile("Permissions_new/" + userLevel + ".txt");
                    // Create settings file for the selected user level
                    using (IsolatedStorageFileStream storageStream = new IsolatedStorageFileStream("/Permissions_new/" + userLevel + ".txt", FileMode.CreateNew, storage))
                    {
                        using (StreamWriter writer = new StreamWriter(storageStream))
                        {
                            // Each box is tested on its own, so only ticked boxes produce a line.
                            // Line order does not matter to the reader, which searches the whole
                            // text.
                            if ((CreateJobTVI.Header as System.Windows.Controls.CheckBox).IsChecked == true)
                                writer.WriteLine("menu_" + (CreateJobTVI.Header as System.Windows.Controls.CheckBox).Tag);
                            if ((SendJobTVI.Header as System.Windows.Controls.CheckBox).IsChecked == true)
                                writer.WriteLine("menu_" + (SendJobTVI.Header as System.Windows.Controls.CheckBox).Tag);
                            if ((DeviceSettingsTVI.Header as System.Windows.Controls.CheckBox).IsChecked == true)
                                writer.WriteLine("menu_" + (DeviceSettingsTVI.Header as System.Windows.Controls.CheckBox).Tag);
                            // Safety Trigger is written with the submenu_ prefix, and the reader
                            // checks for submenu_Safety Trigger. The two must stay alike.
                            if ((SafetyTriggerTVI.Header as System.Windows.Controls.CheckBox).IsChecked == true)
                                writer.WriteLine("submenu_" + (SafetyTriggerTVI.Header as System.Windows.Controls.CheckBox).Tag);
                            if ((DeviceInfoTVI.Header as System.Windows.Controls.CheckBox).IsChecked == true)
                                writer.WriteLine("menu_" + (DeviceInfoTVI.Header as System.Windows.Controls.CheckBox).Tag);
                            if ((UserManagerTVI.Header as System.Windows.Controls.CheckBox).IsChecked == true)
                                writer.WriteLine("menu_" + (UserManagerTVI.Header as System.Windows.Controls.CheckBox).Tag);
                            if ((DocumentationTVI.Header as System.Windows.Controls.CheckBox).IsChecked == true)
                                writer.WriteLine("menu_" + (DocumentationTVI.Header as System.Windows.Controls.CheckBox).Tag);
                            if ((ManageDocumentationTVI.Header as System.Windows.Controls.CheckBox).IsChecked == true)
                                writer.WriteLine("submenu_" + (ManageDocumentationTVI.Header as System.Windows.Controls.CheckBox).Tag);
                            if ((ActivatorTVI.Header as System.Windows.Controls.CheckBox).IsChecked == true)
                                writer.WriteLine("submenu_" + (ActivatorTVI.Header as System.Windows.Controls.CheckBox).Tag);
                            if ((TelnenoSettingsTVI.Header as System.Windows.Controls.CheckBox).IsChecked == true)
                                writer.WriteLine("menu_" + (TelnenoSettingsTVI.Header as System.Windows.Controls.CheckBox).Tag);

                            if ((CounterServiceTVI.Header as System.Windows.Controls.CheckBox).IsChecked == true)
                                writer.WriteLine("submenu_" + (CounterServiceTVI.Header as System.Windows.Controls.CheckBox).Tag);  
                            if ((ShowScrewCountersTVI.Header as System.Windows.Controls.CheckBox).IsChecked == true)
                                writer.WriteLine("submenu_" + (ShowScrewCountersTVI.Header as System.Windows.Controls.CheckBox).Tag);
                            if ((ResetScrewCountersTVI.Header as System.Windows.Controls.CheckBox).IsChecked == true)
                                writer.WriteLine("submenu_" + (ResetScrewCountersTVI.Header as System.Windows.Controls.CheckBox).Tag);
                            // SetupTVI gets no caption in the constructor, but its state is saved
                            // and loaded like the others.
                            if ((SetupTVI.Header as System.Windows.Controls.CheckBox).IsChecked == true)
                                writer.WriteLine("submenu_" + (SetupTVI.Header as System.Windows.Controls.CheckBox).Tag);

                            // Flushes the buffered lines into the storage stream before the
                            // enclosing using blocks dispose it.
                            writer.Close();
                        }
                    }
                }

                // Reached only when writing succeeded: an exception from the storage calls leaves
                // the method before this message is shown.
                notificationManager.Show("", "Settings saved!", NotificationType.Success);
            }
        }

        /// <summary>
        /// Key used by EncryptOrDecrypt. It repeats over the text, so its length sets the repeat
        /// period.
        /// </summary>
        private static String key = "KEY_PLACEHOLDER";
        /// <summary>
        /// XORs each character of text with the key character at the same position modulo the key
        /// length. For example, with a three-character key, text positions 0 to 4 use key positions
        /// 0, 1, 2, 0, 1. Because XOR undoes itself, a second call with the same key returns the
        /// original text, so one method serves both directions.
        /// </summary>
        private static String EncryptOrDecrypt(String text, String key)
        {
            var str = new StringBuilder();
            for (var c = 0; c < text.Length; c++)
                str.Append((char)(text[c] ^ key[c % key.Length]));
            return str.ToString();
        }

        /// <summary>
        /// Loads the chosen level's saved permissions into the tree. The marker strings tested here
        /// must match what SaveBtn_Click writes, which is its prefix followed by the checkbox Tag.
        /// </summary>
        private void Level_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (Level.SelectedItem != null)
            {
                // Reset all checkboxes
                foreach (var t in MenuItems)
                {
                    // Clears only the flat MenuItems list; the tree checkboxes are set separately
                    // from the file below.
                    t.IsChecked = false;
                }

                // Uses the same ComboBoxItem precondition and the same level-name mapping as
                // SaveBtn_Click.
                string userLevel = (Level.SelectedValue as System.Windows.Controls.ComboBoxItem).Content.ToString();

                if (userLevel == "Level1")
                    userLevel = "Worker";

                if (userLevel == "Level2")
                    userLevel = "Technician";

                // Telneno level only if user is telneno admin
                if (MainWindow.userLevel == MainWindow.UserLevel.Admin)
                {
                    // Disabling the parent TreeViewItem also disables its child items (Counter
                    // Service, the screw counter items and Setup), since WPF passes IsEnabled down
                    // the tree. Only an Admin MainWindow user level disables it; every other
                    // level, TelnenoAdmin included, enables it.
                    TelnenoSettingsTVI.IsEnabled = false;
                    // Dims the disabled branch so it looks inactive as well as being unclickable.
                    TelnenoSettingsTVI.Opacity = 0.5;
                }
                else
                {
                    TelnenoSettingsTVI.IsEnabled = true;
                    TelnenoSettingsTVI.Opacity = 1;
                }

                // Read the level permissions from file
                using IsolatedStorageFile storage = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Domain | IsolatedStorageScope.Assembly, null, null);
                // A level that was never saved gets an empty file here, so all its boxes stay
                // unticked.
                using (IsolatedStorageFileStream storageStream = new IsolatedStorageFileStream("Permissions_new/" + userLevel + ".txt", FileMode.OpenOrCreate, storage))
                {
                    using (StreamReader reader = new StreamReader(storageStream))
                    {
                        // Reads the whole file as one string and searches for each marker anywhere
                        // in it, so line order and line breaks do not matter.
                        string filecontent = reader.ReadToEnd();
                        // Contains matches substrings, so a submenu_ line also contains menu_
                        // followed by the same name; a submenu Tag equal to a menu name would tick
                        // both boxes. Each box is set to true or false explicitly, so no tick from
                        // the previously chosen level remains.
                        if (filecontent.Contains("menu_Create Job"))
                            (CreateJobTVI.Header as System.Windows.Controls.CheckBox).IsChecked = true;
                        else
                            (CreateJobTVI.Header as System.Windows.Controls.CheckBox).IsChecked = false;

                        if (filecontent.Contains("menu_Send Job"))
                            (SendJobTVI.Header as System.Windows.Controls.CheckBox).IsChecked = true;
                        else
                            (SendJobTVI.Header as System.Windows.Controls.CheckBox).IsChecked = false;

                        if (filecontent.Contains("menu_Device Settings"))
                            (DeviceSettingsTVI.Header as System.Windows.Controls.CheckBox).IsChecked = true;
                        else
                            (DeviceSettingsTVI.Header as System.Windows.Controls.CheckBox).IsChecked = false;

                        if (filecontent.Contains("submenu_Safety Trigger"))
                            (SafetyTriggerTVI.Header as System.Windows.Controls.CheckBox).IsChecked = true;
                        else
                            (SafetyTriggerTVI.Header as System.Windows.Controls.CheckBox).IsChecked = false;

                        if (filecontent.Contains("menu_Device Info"))
                            (DeviceInfoTVI.Header as System.Windows.Controls.CheckBox).IsChecked = true;
                        else
                            (DeviceInfoTVI.Header as System.Windows.Controls.CheckBox).IsChecked = false;

                        if (filecontent.Contains("menu_User Manager"))
                            (UserManagerTVI.Header as System.Windows.Controls.CheckBox).IsChecked = true;
                        else
                            (UserManagerTVI.Header as System.Windows.Controls.CheckBox).IsChecked = false;

                        // menu_Documentation does not occur inside submenu_Manage Documentation,
                        // because Manage comes before Documentation there, so these two boxes load
                        // independently.
                        if (filecontent.Contains("menu_Documentation"))
                            (DocumentationTVI.Header as System.Windows.Controls.CheckBox).IsChecked = true;
                        else
                            (DocumentationTVI.Header as System.Windows.Controls.CheckBox).IsChecked = false;

                        if (filecontent.Contains("submenu_Manage Documentation"))
                            (ManageDocumentationTVI.Header as System.Windows.Controls.CheckBox).IsChecked = true;
                        else
                            (ManageDocumentationTVI.Header as System.Windows.Controls.CheckBox).IsChecked = false;

                        if (filecontent.Contains("submenu_Activator"))
                            (ActivatorTVI.Header as System.Windows.Controls.CheckBox).IsChecked = true;
                        else
                            (ActivatorTVI.Header as System.Windows.Controls.CheckBox).IsChecked = false;

                        // Loaded even while TelnenoSettingsTVI is disabled, so an Admin sees the
                        // stored state but cannot change it.
                        if (filecontent.Contains("menu_TELNENO Settings"))
                            (TelnenoSettingsTVI.Header as System.Windows.Controls.CheckBox).IsChecked = true;
                        else
                            (TelnenoSettingsTVI.Header as System.Windows.Controls.CheckBox).IsChecked = false;

                        if (filecontent.Contains("submenu_Counter Service"))
                            (CounterServiceTVI.Header as System.Windows.Controls.CheckBox).IsChecked = true;
                        else
                            (CounterServiceTVI.Header as System.Windows.Controls.CheckBox).IsChecked = false;

                        if (filecontent.Contains("submenu_Show screw counters"))
                            (ShowScrewCountersTVI.Header as System.Windows.Controls.CheckBox).IsChecked = true;
                        else
                            (ShowScrewCountersTVI.Header as System.Windows.Controls.CheckBox).IsChecked = false;

                        if (filecontent.Contains("submenu_Reset screw counters"))
                            (ResetScrewCountersTVI.Header as System.Windows.Controls.CheckBox).IsChecked = true;
                        else
                            (ResetScrewCountersTVI.Header as System.Windows.Controls.CheckBox).IsChecked = false;
                        // SaveBtn_Click writes submenu_ followed by SetupTVI's Tag, so that Tag
                        // must be Setup for this box to load back ticked.
                        if (filecontent.Contains("submenu_Setup"))
                            (SetupTVI.Header as System.Windows.Controls.CheckBox).IsChecked = true;
                        else
                            (SetupTVI.Header as System.Windows.Controls.CheckBox).IsChecked = false;
                    }
                }
            }
        }
    }
}
