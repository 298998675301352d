/*
 * Builds the main window of a WPF app that drives a screwdriver controller over a TCP client. The
 * constructor does the startup work: it collects menu captions into the permission list, wires the
 * client, timer and network events, fills the language picker and seeds isolated storage with
 * folders, a first user entry and per-role permission files. Packets decoded elsewhere are cached
 * in the static properties. Code elsewhere raises RefreshProperties with a key naming the packet
 * that changed, and the matching handler copies that cache into controls on the UI thread. The
 * static mainWindow field must be set before any step that reads it.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Windows;
using System.Windows.Markup;

using SimpleTcp;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

using System.Timers;
using SimpleWifi;
using Notification.Wpf;
using Notification.Wpf.Controls;
using System.Windows.Controls.Primitives;
using System.IO.IsolatedStorage;
using Microsoft.Win32;
using System.IO;
using System.Security.Cryptography;
using System.Reflection;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Windows.Media.Converters;

namespace LANBEVIO
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        // Tcp Communication
        public static SimpleTcpClient client;
        /// <summary>
        /// Instance timer that the constructor does not configure; the timers used here are the
        /// static ones below.
        /// </summary>
        private DispatcherTimer _timer = new DispatcherTimer();
        static Wifi wifi;
        private System.Timers.Timer clockTimer;
        /// <summary>
        /// The four DispatcherTimers below raise Tick on the UI thread, so their handlers can touch
        /// controls directly. The constructor sets an interval for keepAliveTimer, downloadTimeout
        /// and recordTimeout only, and starts none of them.
        /// </summary>
        public static DispatcherTimer timeOutTimer = new DispatcherTimer();
        public static DispatcherTimer keepAliveTimer = new DispatcherTimer();
        public static DispatcherTimer downloadTimeout = new DispatcherTimer();
        public static DispatcherTimer recordTimeout = new DispatcherTimer();

        /// <summary>
        /// Counts how many times recordTimeout_Tick has resent the last record packet; once it
        /// passes 5, that handler stops resending.
        /// </summary>
        private int recordRetries = 0;
        // Language
        private LanguageManager languageManager = new LanguageManager();
        /// <summary>
        /// ASCII start-of-text and end-of-text control characters, exposed as public constants.
        /// </summary>
        public const char STX = '\x02';
        public const char ETX = '\x03';

        /// <summary>
        /// Read-only view of the static lang field for bindings, since DataContext is the window
        /// itself. It returns null until the constructor reads the selected language item.
        /// </summary>
        public string Lang { get { return lang; } }
        public static string lang = null;

        /// <summary>
        /// Source of the language ComboBox, filled with one item per file found in resources/lang/.
        /// </summary>
        private ObservableCollection<ComboBoxLangItem> _languages = new ObservableCollection<ComboBoxLangItem>();
        public ObservableCollection<ComboBoxLangItem> Languages
        {
            get { return _languages; }
            set { _languages = value; }
        }

        private System.Threading.Timer _backGroundTimer;
        private System.Threading.Timer displayResetTimer;
        private bool Expanded = false;
        /// <summary>
        /// Seconds value that the "SleepTimer" refresh shows as a TimeSpan. For example, 125 is
        /// shown as 00:02:05 after the localized stop message.
        /// </summary>
        public static int countSeconds = 0;
        public static bool jobRepeat = false;
        public static String prevJob = null;

        /// <summary>
        /// Shared program state; the constructor sets it to Login.
        /// </summary>
        public static ProgramState programState = ProgramState.Login;

        /// <summary>
        /// Role and name of the signed-in user, kept in static fields so other classes can read
        /// them without a window reference.
        /// </summary>
        public static UserLevel userLevel = UserLevel.NONE;
        public static string userName = null;
        /// <summary>
        /// Static handle to the single window. Static helpers such as CheckFrameworkVersion reach
        /// controls only through this field.
        /// </summary>
        public static MainWindow mainWindow;



        private bool loadingDataTimedOut = false;

        private DispatcherTimer checkDevices = new DispatcherTimer();


        private bool logging = false;
        /// <summary>
        /// The order of steps matters. InitializeComponent must run before mainWindow is read or
        /// MenuList is walked. The MenuList walks need the XAML children to exist, and
        /// CheckFrameworkVersion needs mainWindow to be set. The isolated-storage seeding writes
        /// files only when they are missing, so it does not overwrite files that already exist.
        /// </summary>
        public MainWindow()
        {
            this.DataContext = this;
            InitializeComponent();

            // This must be assigned before anything that reads the static field.
            // CheckFrameworkVersion and the permission seeding loops both reach the window
            // through mainWindow, so moving this line below them throws a NullReferenceException.
            mainWindow = this;
            // Builds the checkbox list of assignable menu permissions from the current XAML, one
            // unchecked entry per Button caption. Adding a menu button to the XAML adds it here
            // without any other change.
            PermissionSettings.MenuItems = new ObservableCollection<CheckBoxDatabase>();
            foreach (var child in mainWindow.MenuList.Children)
            {
                if (child is FrameworkElement)
                {
                    if (child is Button)
                    {
                        // Every Button in MenuList must have a TextBlock as its Content; otherwise
                        // the cast yields null and reading Text throws. "TELNENO Settings" is kept
                        // out of the list of assignable permissions.
                        if (((child as Button).Content as TextBlock).Text != "TELNENO Settings")
                        {
                            PermissionSettings.MenuItems.Add(new CheckBoxDatabase()
                            {
                                IsChecked = false,
                                Name = ((child as Button).Content as TextBlock).Text
                            });
                        }
                    }
                }
            }



            // ScrewDriver Machine Tcp Client init
            client = new SimpleTcpClient("192.168.100.1:5000");
            // All three handlers are attached before any connection attempt, so no Connected,
            // Disconnected or DataReceived event is missed.
            client.Events.Connected += Connected;
            client.Events.Disconnected += Disconnected;
            client.Events.DataReceived += DataReceived;

            // Runs after mainWindow is assigned because the check shows or hides frameWorkCheck
            // through that static field.
            CheckFrameworkVersion();

            // Interval for the keep-alive packet. The tick handler restarts the timer itself, so
            // the period is measured from each send.
            keepAliveTimer.Interval = TimeSpan.FromSeconds(30);
            keepAliveTimer.Tick += keepAliveTimer_Tick;

            // One-shot timeout: downloadTimeout_Tick stops the timer and shows the download
            // time-out overlay.
            downloadTimeout.Interval = TimeSpan.FromSeconds(5);
            downloadTimeout.Tick += downloadTimeout_Tick;

            // Retry period for the last record packet; see recordTimeout_Tick for the retry limit.
            recordTimeout.Interval = TimeSpan.FromSeconds(2);
            recordTimeout.Tick += recordTimeout_Tick;

            NetworkChange.NetworkAvailabilityChanged += (sender, eventArgs) =>
            {
                NetworkAvailabilityChangeHandler(sender, eventArgs);
            };

            timeOutTimer.Tick += new EventHandler(timeOutTimer_Tick);

            // Catches exceptions no other handler caught on any thread and shows their text in a
            // message box.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            // Reads the file version from the executing assembly's file on disk, not from the
            // assembly version attribute.
            Assembly asm = Assembly.GetExecutingAssembly();
            FileVersionInfo info = FileVersionInfo.GetVersionInfo(asm.Location);
            string version = info.FileVersion;
            this.Dispatcher.Invoke(() =>
            {
                versionNum.Text = "v" + version.Substring(0, version.Length-2);
            });

            ImageSourceConverter c = new ImageSourceConverter();
            // Languages
            var files = System.IO.Directory.GetFiles("resources/lang/");
            // GetFiles returns paths that begin with the path passed in, so the Replace calls
            // reduce "resources/lang/en.txt" to "en". That gives an LName of "EN" and a flag image
            // at "resources/en.png". Each file needs a matching PNG for the image conversion.
            foreach (var f in files)
            {
                string filename = f.Replace("resources/lang/", "").Replace(".txt", "");
                Languages.Add(new ComboBoxLangItem() { LName = filename.ToUpper(), Picture = (ImageSource)c.ConvertFromString($"resources/{filename.ToLower()}.png")});
            }
            languageSelect.ItemsSource = Languages;
            // Index 1 means at least two language files must exist. With fewer, SelectedItem is
            // null and the next line throws.
            languageSelect.SelectedIndex = 1;
            // Stores the selected language code in the static lang field. Every languageManager
            // lookup in the refresh handlers uses it as the second key.
            lang = (languageSelect.SelectedItem as ComboBoxLangItem).LName;

            // Local Storage Datas

            using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Domain | IsolatedStorageScope.Assembly, null, null))
            {

                // The first user file is written only when the Users folder itself is missing. A
                // Users folder that exists but is empty gets no seeded user.
                if (!isoStore.DirectoryExists("Users"))
                {
                    isoStore.CreateDirectory("Users");
                    // FileMode.CreateNew throws if the file already exists. The enclosing checks
                    // make sure that only happens when the file is really absent.
                    using (var isoStream = new IsolatedStorageFileStream("/Users/admin.txt",
                   System.IO.FileMode.CreateNew, isoStore))
                    {
                        using (var writer = new StreamWriter(isoStream))
                        {
                            // The three newline-separated fields are passed through
                            // EncryptOrDecrypt with key as one string. They are written with
                            // WriteLine, so the file ends in a newline after the transformed text.
                            writer.WriteLine(EncryptOrDecrypt($"admin\ntelneno\nAdmin", key));
                            writer.Close();
                        }
                    }
                }
            }

            // Creates the Jobs and Config folders that other code reads from and writes to. Both
            // checks are independent, so either one missing is created on its own.
            using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Domain | IsolatedStorageScope.Assembly, null, null))
            {

                if (!isoStore.DirectoryExists("Jobs"))
                {
                    isoStore.CreateDirectory("Jobs");
                }

                if (!isoStore.DirectoryExists("Config"))
                {
                    isoStore.CreateDirectory("Config");
                }
            }

            // Seeds two permission layouts. Permissions_new holds prefixed menu and submenu
            // entries for each role. Permissions holds plain button captions taken from MenuList.
            // A role file is written only when it is missing, so later edits persist across
            // restarts.
            using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Domain | IsolatedStorageScope.Assembly, null, null))
            {

                // This folder must exist before the CreateNew streams below open files inside it.
                if (!isoStore.DirectoryExists("Permissions_new"))
                {
                    isoStore.CreateDirectory("Permissions_new");
                }

                // The Debugger and TelnenoAdmin lists are identical, each with fourteen entries.
                if (!isoStore.FileExists("Permissions_new/Debugger.txt"))
                {
                    using (var isoStream = new IsolatedStorageFileStream("/Permissions_new/Debugger.txt",
                   System.IO.FileMode.CreateNew, isoStore))
                    {
                        using (var writer = new StreamWriter(isoStream))
                        {
                            // Each entry is a caption with a "menu_" or "submenu_" prefix.
                            // Debugger and TelnenoAdmin get every entry, Admin gets fewer, and
                            // Technician fewer still.
                            writer.WriteLine($"menu_Create Job");
                            writer.WriteLine($"menu_Send Job");
                            writer.WriteLine($"menu_Device Settings");
                            writer.WriteLine($"submenu_Safety Trigger");
                            writer.WriteLine($"menu_Device Info");
                            writer.WriteLine($"menu_User Manager");
                            writer.WriteLine($"menu_Documentation");
                            writer.WriteLine($"submenu_Manage Documentation");
                            writer.WriteLine($"submenu_Activator");
                            writer.WriteLine($"menu_TELNENO Settings");
                            writer.WriteLine($"submenu_Counter Service");
                            writer.WriteLine($"submenu_Show screw counters");
                            writer.WriteLine($"submenu_Reset screw counters");
                            writer.WriteLine($"submenu_Setup");
                            writer.Close();
                        }
                    }
                }

                if (!isoStore.FileExists("Permissions_new/TelnenoAdmin.txt"))
                {
                    using (var isoStream = new IsolatedStorageFileStream("/Permissions_new/TelnenoAdmin.txt", System.IO.FileMode.CreateNew, isoStore))
                    {
                        using (var writer = new StreamWriter(isoStream))
                        {
                            writer.WriteLine($"menu_Create Job");
                            writer.WriteLine($"menu_Send Job");
                            writer.WriteLine($"menu_Device Settings");
                            writer.WriteLine($"submenu_Safety Trigger");
                            writer.WriteLine($"menu_Device Info");
                            writer.WriteLine($"menu_User Manager");
                            writer.WriteLine($"menu_Documentation");
                            writer.WriteLine($"submenu_Manage Documentation");
                            writer.WriteLine($"submenu_Activator");
                            writer.WriteLine($"menu_TELNENO Settings");
                            writer.WriteLine($"submenu_Counter Service");
                            writer.WriteLine($"submenu_Show screw counters");
                            writer.WriteLine($"submenu_Reset screw counters");
                            writer.WriteLine($"submenu_Setup");
                            writer.Close();
                        }
                    }
                }

                // Admin gets ten entries. It loses the safety trigger and setup-related submenu
                // entries that the two full-access roles have.
                if (!isoStore.FileExists("Permissions_new/Admin.txt"))
                {
                    using (var isoStream = new IsolatedStorageFileStream("/Permissions_new/Admin.txt", System.IO.FileMode.CreateNew, isoStore))
                    {
                        using (var writer = new StreamWriter(isoStream))
                        {
                            writer.WriteLine($"menu_Create Job");
                            writer.WriteLine($"menu_Send Job");
                            writer.WriteLine($"menu_Device Settings");
                            writer.WriteLine($"menu_Device Info");
                            writer.WriteLine($"menu_User Manager");
                            writer.WriteLine($"menu_Documentation");
                            writer.WriteLine($"submenu_Manage Documentation");
                            writer.WriteLine($"submenu_Activator");
                            writer.WriteLine($"submenu_Counter Service");
                            writer.WriteLine($"submenu_Show screw counters");
                            writer.Close();
                        }
                    }
                }

                // Technician gets six entries: the job, device and documentation menus plus
                // document management, with no user manager.
                if(!isoStore.FileExists("Permissions_new/Technician.txt"))
                {
                    using (var isoStream = new IsolatedStorageFileStream("/Permissions_new/Technician.txt", System.IO.FileMode.CreateNew, isoStore))
                    {
                        using (var writer = new StreamWriter(isoStream))
                        {
                            writer.WriteLine($"menu_Create Job");
                            writer.WriteLine($"menu_Send Job");
                            writer.WriteLine($"menu_Device Settings");
                            writer.WriteLine($"menu_Device Info");
                            writer.WriteLine($"menu_Documentation");
                            writer.WriteLine($"submenu_Manage Documentation");
                            writer.Close();
                        }
                    }
                }

                // Worker, Guest and NONE files hold a single empty line, so reading them yields
                // one blank entry rather than no lines.
                if (!isoStore.FileExists("Permissions_new/Worker.txt"))
                {
                    using (var isoStream = new IsolatedStorageFileStream("/Permissions_new/Worker.txt", System.IO.FileMode.CreateNew, isoStore))
                    {
                        using (var writer = new StreamWriter(isoStream))
                        {
                            writer.WriteLine();
                            writer.Close();
                        }
                    }
                }

                if (!isoStore.FileExists("Permissions_new/Guest.txt"))
                {
                    using (var isoStream = new IsolatedStorageFileStream("/Permissions_new/Guest.txt", System.IO.FileMode.CreateNew, isoStore))
                    {
                        using (var writer = new StreamWriter(isoStream))
                        {
                            writer.WriteLine();
                            writer.Close();
                        }
                    }
                }

                // NONE has a file in Permissions_new only. The Permissions folder below gets no
                // NONE file.
                if (!isoStore.FileExists("Permissions_new/NONE.txt"))
                {
                    using (var isoStream = new IsolatedStorageFileStream("/Permissions_new/NONE.txt", System.IO.FileMode.CreateNew, isoStore))
                    {
                        using (var writer = new StreamWriter(isoStream))
                        {
                            writer.WriteLine();
                            writer.Close();
                        }
                    }
                }


                // Legacy-style folder whose role files list raw button captions instead of
                // prefixed entries.
                if (!isoStore.DirectoryExists("Permissions"))
                {
                    isoStore.CreateDirectory("Permissions");
                }

                // The Permissions folder stores plain button captions read from MenuList at
                // startup, so its defaults follow the XAML. Admin leaves out "TELNENO Settings",
                // TelnenoAdmin and Debugger get every button, and the remaining roles start empty.
                if (!isoStore.FileExists("Permissions/Admin.txt"))
                {
                    using (var isoStream = new IsolatedStorageFileStream("/Permissions/Admin.txt",
                   System.IO.FileMode.CreateNew, isoStore))
                    {
                        using (var writer = new StreamWriter(isoStream))
                        {
                            foreach (var child in mainWindow.MenuList.Children)
                            {
                                if (child is FrameworkElement)
                                {
                                    if (child is Button)
                                    {
                                        if (((child as Button).Content as TextBlock).Text != "TELNENO Settings")
                                            writer.WriteLine(((child as Button).Content as TextBlock).Text);
                                    }
                                }
                            }
                            writer.Close();
                        }
                    }
                }

                // TelnenoAdmin and Debugger take every MenuList button caption, including the one
                // Admin leaves out.
                if (!isoStore.FileExists("Permissions/TelnenoAdmin.txt"))
                {
                    using (var isoStream = new IsolatedStorageFileStream("/Permissions/TelnenoAdmin.txt", System.IO.FileMode.CreateNew, isoStore))
                    {
                        using (var writer = new StreamWriter(isoStream))
                        {
                            foreach (var child in mainWindow.MenuList.Children)
                            {
                                if (child is FrameworkElement)
                                {
                                    if (child is Button)
                                    {
                                        writer.WriteLine(((child as Button).Content as TextBlock).Text);
                                    }
                                }
                            }
                            writer.Close();
                        }
                    }
                }

                if (!isoStore.FileExists("Permissions/Debugger.txt"))
                {
                    using (var isoStream = new IsolatedStorageFileStream("/Permissions/Debugger.txt", System.IO.FileMode.CreateNew, isoStore))
                    {
                        using (var writer = new StreamWriter(isoStream))
                        {
                            foreach (var child in mainWindow.MenuList.Children)
                            {
                                if (child is FrameworkElement)
                                {
                                    if (child is Button)
                                    {
                                        writer.WriteLine(((child as Button).Content as TextBlock).Text);
                                    }
                                }
                            }
                            writer.Close();
                        }
                    }
                }

                // Worker, Technician and Guest start with a single blank line in this folder, even
                // though Technician has entries in Permissions_new.
                if (!isoStore.FileExists("Permissions/Worker.txt"))
                {
                    using (var isoStream = new IsolatedStorageFileStream("/Permissions/Worker.txt", System.IO.FileMode.CreateNew, isoStore))
                    {
                        using (var writer = new StreamWriter(isoStream))
                        {
                            writer.WriteLine();
                            writer.Close();
                        }
                    }
                }

                if (!isoStore.FileExists("Permissions/Technician.txt"))
                {
                    using (var isoStream = new IsolatedStorageFileStream("/Permissions/Technician.txt", System.IO.FileMode.CreateNew, isoStore))
                    {
                        using (var writer = new StreamWriter(isoStream))
                        {
                            writer.WriteLine();
                            writer.Close();
                        }
                    }
                }

                if (!isoStore.FileExists("Permissions/Guest.txt"))
                {
                    using (var isoStream = new IsolatedStorageFileStream("/Permissions/Guest.txt", System.IO.FileMode.CreateNew, isoStore))
                    {
                        using (var writer = new StreamWriter(isoStream))
                        {
                            writer.WriteLine();
                            writer.Close();
                        }
                    }
                }

            }

            // Sets Login again after the storage setup, matching the field's initial value.
            programState = ProgramState.Login;



            // The status handler is attached before Disconnect. Any status change that call raises
            // therefore reaches Wifi_ConnectionStatusChanged and sets the network indicator.
            wifi = new Wifi();
            wifi.ConnectionStatusChanged += Wifi_ConnectionStatusChanged;
            wifi.Disconnect();

            // Elapsed fires on a thread-pool thread every second, so clockTimer_Elapsed must marshal any
            // control access to the dispatcher.
            clockTimer = new System.Timers.Timer(1000);
            clockTimer.Elapsed += clockTimer_Elapsed;
            clockTimer.Start();



            // Single dispatcher for every cached-packet refresh, keyed by a string. Unknown keys
            // match no branch and are ignored. Each branch marshals to the UI thread because the
            // event can be raised from network callbacks.
            RefreshProperties += (s) =>
            {
                // Several independent if statements rather than else-if; only one can match a
                // given key.
                if (s == "ScrewDriverState")
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        RefreshGUI(s);
                    });
                }
                if (s == "ScrewDriverSettings")
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        DeviceSettingsPanel.userStationId.Text = ScrewDriverSettings.UserStationID;
                        // Controller flags arrive as strings. Only the exact value "1" checks a
                        // box; "0", any other text or null leaves it unchecked.
                        DeviceSettingsPanel.lockFunction.IsChecked = (ScrewDriverSettings.LockFunction == "1");
                        DeviceSettingsPanel.screwLoosening.IsChecked = (ScrewDriverSettings.ScrewLoosening == "1");
                    });
                }
                if (s == "ScrewDriverSleepTimerSettings")
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        Console.WriteLine("SLEEPT: " + ScrewDriverSleepTimerSettings.SleepTime);
                        DeviceSettingsPanel.sleepTime.Text = ScrewDriverSleepTimerSettings.SleepTime;
                        // Resets the floating tip text to the current language each time the
                        // sleep-timer settings arrive.
                        DeviceSettingsPanel.FloatingTipTextBox.Text = languageManager["DEVICESETTINGS_FLOATINGTIP", lang];
                    });
                }
                if (s == "ControllerDatas")
                {
                    // Updates DeviceInfoPanel controls through DeviceSettingsPanel's dispatcher.
                    // Both belong to the same window, so this runs on the same UI thread.
                    DeviceSettingsPanel.Dispatcher.Invoke(() =>
                    {
                        DeviceInfoPanel.TypeName.Text = languageManager["DEVICEINFO_TYPE",lang] + ControllerDatas.TypeName;
                        DeviceInfoPanel.HwVersion.Text = languageManager["DEVICEINFO_HW", lang] + ControllerDatas.HwVersion;
                        DeviceInfoPanel.SwVersion.Text = languageManager["DEVICEINFO_SW", lang] + ControllerDatas.SwVersion;
                        DeviceInfoPanel.MACAddress.Text = languageManager["DEVICEINFO_MAC", lang] + ControllerDatas.MACAddress;
                        // The language text stores line breaks as the two characters backslash and
                        // n. Replace turns them into real newlines before display.
                        DeviceInfoPanel.DocuFunc.Text = languageManager["DEVICEINFO_DOCUFUNC", lang].Replace("\\n", "\n") ?? "";
                    });
                }
                if (s == "ScrewDriverStatusSettings")
                {
                    DeviceSettingsPanel.Dispatcher.Invoke(() =>
                    {
                        // Same "1" rule as above: the direction, Wi-Fi, GPS logging and safety
                        // trigger boxes each show checked only for "1".
                        DeviceSettingsPanel.screwDirection.IsChecked = (ScrewDriverStatusSettings.ScrewDirection == "1");
                        DeviceSettingsPanel.wifiStatus.IsChecked = (ScrewDriverStatusSettings.WifiStatus == "1");
                        DeviceSettingsPanel.GpsLogging.IsChecked = (ScrewDriverStatusSettings.GpsLogging == "1");
                        DeviceSettingsPanel.safetyTrigger.IsChecked = (ScrewDriverStatusSettings.SafetyTrigger == "1");
                    });
                }
                if (s == "ScrewDriverLoggingDatas")
                {
                    DeviceSettingsPanel.Dispatcher.Invoke(() =>
                    {
                        DeviceSettingsPanel.ScrewLogging.IsChecked = (ScrewDriverLoggingDatas.Documentation == "1");
                        DeviceSettingsPanel.OKCount.IsChecked = (ScrewDriverLoggingDatas.OKCount == "1");
                        DeviceSettingsPanel.NGCount.IsChecked = (ScrewDriverLoggingDatas.NGCount == "1");
                        DeviceSettingsPanel.REVCount.IsChecked = (ScrewDriverLoggingDatas.REVCount == "1");
                        DeviceSettingsPanel.RESETCount.IsChecked = (ScrewDriverLoggingDatas.RESETCount == "1");
                    });
                }
                if (s == "SleepTimer")
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        // Formats countSeconds as hours, minutes and seconds after the localized
                        // stop message. For example, 3661 gives 01:01:01.
                        errorTextView.Text = languageManager["MAINWINDOW_STOPMESSAGE", lang] + TimeSpan.FromSeconds(countSeconds).ToString();
                    });
                }
            };

            // Static event with no arguments. Each time it is raised, the window fills its default
            // GUI values on the UI thread.
            sConnected += () =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    FillGUIDefaults();
                });
            };
            // Written last, after all event wiring and storage seeding have finished without
            // throwing.
            LOG("PROGRAM START");
        }

        /// <summary>
        /// Static events, so code without a window reference can raise them. The constructor
        /// subscribes the window's handlers.
        /// </summary>
        public static event Action<string> RefreshProperties;
        public static event Action sConnected;

       

        /// <summary>
        /// Static caches of the most recent packets of each kind. The refresh handlers read them
        /// when the matching key is raised, so each one must be assigned before its key is raised.
        /// </summary>
        public static Packet.ControllerDatas ControllerDatas
        {
            get;
            set;
        }

        public static Packet.ScrewDriverState ScrewDriverState
        {
            get;
            set;
        }

        public static Packet.ScrewDriverSettings ScrewDriverSettings
        {
            get;
            set;
        }

        public static Packet.ScrewDriverStatusSettings ScrewDriverStatusSettings
        {
            get;
            set;
        }

        public static Packet.ScrewDriverSleepTimerSettings ScrewDriverSleepTimerSettings
        {
            get;
            set;
        }
        public static Packet.ScrewDriverLoggingDatas ScrewDriverLoggingDatas
        {
            get;
            set;
        }

        

        private void NetworkAvailabilityChangeHandler(object sender, NetworkAvailabilityEventArgs e)
        {
        }

        /// <summary>
        /// The library can raise this off the UI thread, so the indicator is recolored through the
        /// dispatcher. Only the Connected status gives green; every other status gives red.
        /// </summary>
        private void Wifi_ConnectionStatusChanged(object sender, WifiStatusEventArgs e)
        {
            LOG2($"WIFI STATUS: {e.NewStatus}");
            this.Dispatcher.Invoke(() =>
            {
                if (e.NewStatus == WifiStatus.Connected) 
                {
                    networkSign.Fill = Brushes.Green;
                }
                else {
                    networkSign.Fill = Brushes.Red;
                }
            });
        }

        /// <summary>
        /// Stops, then decides. After retries pass 5 the timer stays stopped. Otherwise it resends
        /// TesztMenu.lastRecordPacket and restarts. Starting from 0, ticks one to six each resend,
        /// taking the count to 6, and the seventh tick gives up, so there are six resends in all.
        /// </summary>
        private void recordTimeout_Tick(object sender, EventArgs e)
        {
            if (recordRetries > 5)
            {
                recordTimeout.Stop();
                Console.WriteLine("record is dead");
            }
            else
            {
                recordTimeout.Stop();
                Console.WriteLine("record error [timeout]");
                // The resend runs on TesztMenu's dispatcher, and the counter is incremented inside
                // it before Send.
                TesztMenu.Dispatcher.Invoke(() =>
                {
                    recordRetries++;
                    Send(TesztMenu.lastRecordPacket);
                    Console.WriteLine("re-send " + recordRetries.ToString());
                });
                recordTimeout.Start();
            }
        }

        /// <summary>
        /// Stops the timer for the duration of the send, so ticks cannot overlap, then restarts it
        /// for the next period.
        /// </summary>
        private void keepAliveTimer_Tick(object sender, EventArgs e)
        {
            keepAliveTimer.Stop();
            Console.WriteLine("KeepAlive sended");
            Packet keepAlive = new Packet("017", "");
            // Marks the keep-alive packet as not needing an acknowledgement; it carries code "017"
            // with an empty payload.
            keepAlive.NeedACK = "0";
            SendData(keepAlive);
            keepAliveTimer.Start();
        }

        /// <summary>
        /// Logs which request timed out, using TesztMenu._lastGetData, and leaves the timer stopped
        /// until other code starts it again.
        /// </summary>
        private void downloadTimeout_Tick(object sender, EventArgs e)
        {
            downloadTimeout.Stop();
            Console.WriteLine("Timed out: " +  TesztMenu._lastGetData.ToString());
            TesztMenu.Dispatcher.Invoke(() =>
            {
                TesztMenu.downloadTimeOutOverlay.Visibility = Visibility.Visible;
            });
        }

        /// <summary>
        /// Reads the Release DWORD from the 32-bit registry view of the .NET Framework 4 setup key.
        /// If the key is absent, OpenSubKey returns null and the using body throws. A missing
        /// Release value converts to 0, which counts as too old, so the warning banner shows.
        /// </summary>
        private static void CheckFrameworkVersion()
        {
            using (RegistryKey ndpKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full\\"))
            {
                int releaseKey = Convert.ToInt32(ndpKey.GetValue("Release"));
                if (!IsFramework472OrLater(releaseKey))
                {
                    mainWindow.Dispatcher.Invoke(() =>
                    {
                        mainWindow.frameWorkCheck.Visibility = Visibility.Visible;
                    });
                }
                else
                {
                    mainWindow.Dispatcher.Invoke(() =>
                    {
                        mainWindow.frameWorkCheck.Visibility = Visibility.Hidden;
                    });
                }
            }
        }

        /// <summary>
        /// Both thresholds return true, so in effect this is releaseKey &gt;= 461808. For example,
        /// 461808 and 528040 pass, while 0 or 460805 fail.
        /// </summary>
        private static bool IsFramework472OrLater(int releaseKey)
        {
            if (releaseKey >= 528040)
            {
                return true; //"4.8 or later";
            }
            if (releaseKey >= 461808)
            {
                return true; //4.7.2
            }
            return false;
        }

        /// <summary>
        /// Only shows the exception text. The runtime still ends the process after this event
        /// returns, because the handler cannot mark the exception as handled.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            MessageBox.Show(e.ExceptionObject.ToString());
        }


        private Point m_start;
        private Vector m_startOffset;
    }
}
