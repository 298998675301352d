/*
 * Rewrites the visible texts of the main window and its child panels in the language held in the
 * shared field lang, and keeps two settings menus in step with the fields displayReset and
 * logging. languageSelect_SelectionChanged looks up each text through the languageManager indexer
 * by a fixed key and lang, then assigns it to a control on the window, CreateJobPanel,
 * UserManager, SendJobPanel, DeviceSettingsPanel, DeviceInfoPanel or TesztMenu. The click handlers
 * only write displayReset or logging. The SubmenuOpened handlers read those fields back and draw a
 * " ✓" on the matching item, so a mark shows the state as of the last opening. The SSID handlers
 * show or hide the expandable connect panel and fill its two texts.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Notification.Wpf;
using SimpleTcp;
using SimpleWifi;

namespace LANBEVIO
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The change in value: when language changed in combobox, update the UI.
        /// </summary>
        public void languageSelect_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // lang is taken from the combobox only while the settings drop-down is visible. When
            // it is hidden, the handler keeps the current lang and simply reapplies every text in
            // that language.
            if (settingsDropDown.Visibility == Visibility.Visible)
                lang = ((ComboBoxLangItem)languageSelect.SelectedItem).LName;

            // One try covers every assignment. If a lookup, cast or index throws, the remaining
            // controls keep their old text and only the message reaches the console.
            try
            {
                // Each text is fetched with a key and lang. The key strings must match the
                // manager's keys exactly, so renaming a key means changing it here as well.
                ConnectPanelSSIDTitle.Text = languageManager["MAINWINDOW_SSIDTITLE", lang];
                ConnectPanelSSIDText.Text = languageManager["MAINWINDOW_SSIDTEXT", lang];

                loginBtnText.Text = languageManager["BTN_LOGIN", lang];
                loginPanelTitle.Text = languageManager["LOGIN_TITLE", lang];
                UsernameHint.Text = languageManager["PLACEHOLDER_USERNAME", lang];
                PasswordHint.Text = languageManager["PLACEHOLDER_PASSWORD", lang];
                connectBtnText.Text = languageManager["BTN_CONNECT", lang];
                ConnectPanelTitle.Text = languageManager["CONNECT_TITLE", lang];
                DeviceIdHint.Text = languageManager["PLACEHOLDER_DEVICEID", lang];
                showDevices.Text = languageManager["HOVER_DEVICES", lang];

                menuBtnCreateJob.Text = languageManager["MENU_CREATEJOB", lang];
                menuBtnSendJob.Text = languageManager["MENU_SENDJOB", lang];
                menuBtnDeviceSettings.Text = languageManager["MENU_DEVICESETTINGS", lang];
                menuBtnDeviceInfo.Text = languageManager["MENU_DEVICEINFO", lang];
                menuBtnUserManager.Text = languageManager["MENU_USERMANAGER", lang];
                menuBtnDocumentation.Text = languageManager["MENU_DOCUMENTATION", lang];
                menuBtnTelnenoSettings.Text = languageManager["MENU_PLARADSETTINGS", lang];
                menuBtnExit.Text = languageManager["MENU_EXIT", lang];
                menuBtnLogOut.Text = languageManager["MENU_LOGOUT", lang];
                menuBtnDisconnect.Text = languageManager["MENU_DISCONNECT", lang];

                string levelDesc = userLevel.ToString();
                // Worker and Technician are shown with the fixed, untranslated labels Level1 and
                // Level2. Any other level builds a key from its upper-cased name, so a level named
                // Foo would read PERMISSION_FOO, and double quotes are removed from the result.
                if (userLevel.ToString() == "Worker")
                {
                    levelDesc = "Level1";
                    userInfoLabel.Text = $"{languageManager["USER", lang]}: {userName} ({levelDesc})";
                }
                else if (userLevel.ToString() == "Technician")
                {
                    levelDesc = "Level2";
                    userInfoLabel.Text = $"{languageManager["USER", lang]}: {userName} ({levelDesc})";
                }
                else
                { userInfoLabel.Text = $"{languageManager["USER", lang]}: {userName} ({languageManager["PERMISSION_" + userLevel.ToString().ToUpper(), lang].Replace("\"", "")})"; }

                // Invoke runs the block synchronously on the panel's dispatcher. An exception
                // inside it comes back out through Invoke to the outer catch.
                CreateJobPanel.Dispatcher.Invoke(() =>
                {
                    // Every text for this panel is trimmed, which the main window texts above are
                    // not.
                    CreateJobPanel.createJobTitleText.Text = languageManager["CREATEJOB_PAGETITLE", lang].Trim();
                    CreateJobPanel.SearchHint.Text = languageManager["CREATEJOB_JOBLIST", lang].Trim();
                    // The header text is split on single spaces. Only the first two words are
                    // used, the first here and the second, without parentheses, in the next
                    // column, so "Name (ID)" gives "Name" and "ID".
                    CreateJobPanel.JobListHeaderP1.Header = languageManager["CREATEJOB_JOBLISTHEADER", lang].Trim().Split(' ')[0];
                    // A header text with no space has no index 1. The resulting exception ends the
                    // whole update at this point.
                    CreateJobPanel.JobListHeaderP2.Header = languageManager["CREATEJOB_JOBLISTHEADER", lang].Trim().Split(' ')[1].Replace("(", "").Replace(")", "");
                    CreateJobPanel.AddJobButtonText.Text = languageManager["CREATEJOB_NEWJOBBTNTEXT", lang].Trim();
                    CreateJobPanel.RemoveJobButtonText.Text = languageManager["CREATEJOB_DELJOBBTNTEXT", lang].Trim();
                    CreateJobPanel.JobNameHint.Text = languageManager["CREATEJOB_JOBNAME", lang].Trim();
                    CreateJobPanel.listTight.Header = languageManager["CREATEJOB_LISTTIGHT", lang].Trim();
                    CreateJobPanel.listValue.Header = languageManager["CREATEJOB_LISTVALUE", lang].Trim();
                    CreateJobPanel.listGear.Header = languageManager["CREATEJOB_LISTGEAR", lang].Trim();
                    CreateJobPanel.listFreeV.Header = languageManager["CREATEJOB_LISTFREEV", lang].Trim();
                    CreateJobPanel.listFreeG.Header = languageManager["CREATEJOB_LISTFREEG", lang].Trim();
                    CreateJobPanel.TighteningCountText.Text = languageManager["CREATEJOB_TIGHTPLACEHOLDER", lang].Trim();
                    CreateJobPanel.DialPosText.Text = languageManager["CREATEJOB_VALUEPLACEHOLDER", lang].Trim();
                    CreateJobPanel.GearPosText.Text = languageManager["CREATEJOB_GEARPLACEHOLDER", lang].Trim();
                    CreateJobPanel.freeValueSwitchText.Text = languageManager["CREATEJOB_FREEVALUESWITCHTEXT", lang].Trim();
                    CreateJobPanel.freeGearSwitchText.Text = languageManager["CREATEJOB_FREEGEARSWITCHTEXT", lang].Trim();
                    CreateJobPanel.CreateBtnText.Text = languageManager["CREATEJOB_CREATEBTN", lang].Trim();
                    CreateJobPanel.RemoveBtnText.Text = languageManager["CREATEJOB_REMOVEBTN", lang].Trim();
                    CreateJobPanel.SaveBtnText.Text = languageManager["CREATEJOB_SAVEBTN", lang].Trim();
                    CreateJobPanel.AddBtnText.Text = languageManager["CREATEJOB_ADDBTN", lang].Trim();
                    CreateJobPanel.importJobsBtnText.Text = languageManager["CREATEJOB_IMPORTJOBS", lang].Trim();
                    CreateJobPanel.exportJobsBtnText.Text = languageManager["CREATEJOB_EXPORTJOBS", lang].Trim();
                });

                // These UserManager assignments run directly on the calling thread, not through a
                // dispatcher like the blocks before and after.
                UserManager.UserManagerTitle.Text = languageManager["USERMANAGER_PAGETITLE", lang];
                UserManager.SearchHint.Text = languageManager["USERMANAGER_USERLISTTEXT", lang];
                UserManager.createBtnText.Text = languageManager["USERMANAGER_CREATEBTN", lang];
                UserManager.removeBtnText.Text = languageManager["USERMANAGER_REMOVEBTN", lang];
                UserManager.usernameTextH.Header = languageManager["USERMANAGER_USERNAMETEXT", lang];
                // The chained assignment puts the same looked-up text into both controls.
                UserManager.usernameText.Text = UserManager.usernameText2.Text = languageManager["USERMANAGER_USERNAMETEXT", lang];
                UserManager.passwordText.Text = UserManager.passwordText2.Text = languageManager["USERMANAGER_PASSWORDTEXT", lang];
                UserManager.levelText.Text = UserManager.levelText2.Text = languageManager["USERMANAGER_LEVELTEXT", lang];
                UserManager.addBtnText.Text = languageManager["USERMANAGER_ADDBTNTEXT", lang];
                UserManager.saveBtn.Text = languageManager["USERMANAGER_SAVETEXT", lang];
                UserManager.permissionBtnText.Text = languageManager["USERMANAGER_PERMISSIONBTN", lang];
                UserManager.importUsersBtnText.Text = languageManager["USERMANAGER_IMPORTUSERBTN", lang];
                UserManager.exportUsersBtnText.Text = languageManager["USERMANAGER_EXPORTUSERBTN", lang];

                SendJobPanel.SendJobTitle.Text = languageManager["SENDJOB_PAGETITLE", lang].Trim();
                SendJobPanel.SearchHint.Text = languageManager["SENDJOB_JOBLISTTITLE", lang].Trim();
                // This is the same two-word split as in CreateJobPanel: "Name (ID)" gives the
                // headers "Name" and "ID". A text without a space throws here.
                SendJobPanel.JobListHeaderP1.Header = languageManager["SENDJOB_JOBLISTHEADER", lang].Trim().Split(' ')[0];
                SendJobPanel.JobListHeaderP2.Header = languageManager["SENDJOB_JOBLISTHEADER", lang].Trim().Split(' ')[1].Replace("(", "").Replace(")", "");
                SendJobPanel.SendJobBtnText.Text = languageManager["SENDJOB_SENDJOBBTN", lang].Trim();
                SendJobPanel.repeatJobText.Text = languageManager["SENDJOB_REPEATJOBTEXT", lang].Trim();
                SendJobPanel.repeatJobInstr.Text = languageManager["SENDJOB_REPEATJOBINSTR", lang].Trim();

                // Replace turns the two-character sequence backslash-n in a stored text into a
                // real line break, so one entry can span several lines. Trim runs first, so a
                // trailing escaped \n still survives as a final line break.
                DeviceSettingsPanel.deviceSettingsTitle.Text = languageManager["DEVICESETTINGS_PAGETTTLE", lang].Trim().Replace("\\n", "\n");
                DeviceSettingsPanel.userStationIdText.Text = languageManager["DEVICESETTINGS_USERSTATIONIDTEXT", lang].Trim().Replace("\\n", "\n");
                DeviceSettingsPanel.sleepTimeText.Text = languageManager["DEVICESETTINGS_SLEEPTIMETEXT", lang].Trim().Replace("\\n", "\n");
                DeviceSettingsPanel.wifiChannelText.Text = languageManager["DEVICESETTINGS_WIFICHANNELTEXT", lang].Trim().Replace("\\n", "\n");
                DeviceSettingsPanel.lockFunctionText.Text = languageManager["DEVICESETTINGS_LOCKFUNCTIONTEXT", lang].Trim().Replace("\\n", "\n");
                DeviceSettingsPanel.screwLooseningText.Text = languageManager["DEVICESETTINGS_SCREWLOOSENINGTEXT", lang].Trim().Replace("\\n", "\n");
                DeviceSettingsPanel.screwDirectionText.Text = languageManager["DEVICESETTINGS_SCREWDIRECTIONTEXT", lang].Trim().Replace("\\n", "\n");
                DeviceSettingsPanel.wifiStatusText.Text = languageManager["DEVICESETTINGS_WIFISTATUSTEXT", lang].Trim().Replace("\\n", "\n");
                DeviceSettingsPanel.safetyTriggerText.Text = languageManager["DEVICESETTINGS_SAFETYTRIGGERTEXT", lang].Trim().Replace("\\n", "\n");
                DeviceSettingsPanel.gpsLoggingText.Text = languageManager["DEVICESETTINGS_GPSLOGGINGTEXT", lang].Trim().Replace("\\n", "\n");
                DeviceSettingsPanel.documentLoggingText.Text = languageManager["DEVICESETTINGS_DOCUMENTLOGGINGTEXT", lang].Trim().Replace("\\n", "\n");
                DeviceSettingsPanel.countOkText.Text = languageManager["DEVICESETTINGS_COUNTOKTEXT", lang].Trim().Replace("\\n", "\n");
                DeviceSettingsPanel.countNgText.Text = languageManager["DEVICESETTINGS_COUNTNGTEXT", lang].Trim().Replace("\\n", "\n");
                DeviceSettingsPanel.countRevText.Text = languageManager["DEVICESETTINGS_COUNTREVTEXT", lang].Trim().Replace("\\n", "\n");
                DeviceSettingsPanel.countResetText.Text = languageManager["DEVICESETTINGS_COUNTRESETTEXT", lang].Trim().Replace("\\n", "\n");
                DeviceSettingsPanel.userStationIdText2.Text = languageManager["DEVICESETTINGS_USERSTATIONIDTEXT2", lang].Trim().Replace("\\n", "\n");
                DeviceSettingsPanel.sleepTimeText2.Text = languageManager["DEVICESETTINGS_SLEEPTIMETEXT2", lang].Trim().Replace("\\n", "\n");
                DeviceSettingsPanel.wifiChannelText2.Text = languageManager["DEVICESETTINGS_WIFICHANNELTEXT2", lang].Trim().Replace("\\n", "\n");
                DeviceSettingsPanel.lockFunctionText2.Text = languageManager["DEVICESETTINGS_LOCKFUNCTIONTEXT2", lang].Trim().Replace("\\n", "\n");
                DeviceSettingsPanel.screwLooseningText2.Text = languageManager["DEVICESETTINGS_SCREWLOOSENINGTEXT2", lang].Trim().Replace("\\n", "\n");
                DeviceSettingsPanel.screwDirectionText2.Text = languageManager["DEVICESETTINGS_SCREWDIRECTIONTEXT2", lang].Trim().Replace("\\n", "\n");
                DeviceSettingsPanel.wifiStatusText2.Text = languageManager["DEVICESETTINGS_WIFISTATUSTEXT2", lang].Trim().Replace("\\n", "\n");
                DeviceSettingsPanel.safetyTriggerText2.Text = languageManager["DEVICESETTINGS_SAFETYTRIGGERTEXT2", lang].Trim().Replace("\\n", "\n");
                DeviceSettingsPanel.gpsLoggingText2.Text = languageManager["DEVICESETTINGS_GPSLOGGINGTEXT2", lang].Trim().Replace("\\n", "\n");
                DeviceSettingsPanel.documentLoggingText2.Text = languageManager["DEVICESETTINGS_DOCUMENTLOGGINGTEXT2", lang].Trim().Replace("\\n", "\n");
                DeviceSettingsPanel.countOkText2.Text = languageManager["DEVICESETTINGS_COUNTOKTEXT2", lang].Trim().Replace("\\n", "\n");
                DeviceSettingsPanel.countNgText2.Text = languageManager["DEVICESETTINGS_COUNTNGTEXT2", lang].Trim().Replace("\\n", "\n");
                DeviceSettingsPanel.countRevText2.Text = languageManager["DEVICESETTINGS_COUNTREVTEXT2", lang].Trim().Replace("\\n", "\n");
                DeviceSettingsPanel.countResetText2.Text = languageManager["DEVICESETTINGS_COUNTRESETTEXT2", lang].Trim().Replace("\\n", "\n");
                DeviceSettingsPanel.applyBtn.Text = languageManager["DEVICESETTINGS_APPLYBTN", lang].Trim().Replace("\\n", "\n");
                DeviceSettingsPanel.resetBtn.Text = languageManager["DEVICESETTINGS_RESETBTN", lang].Trim().Replace("\\n", "\n");

                // Only the title of the device info panel is localized here.
                DeviceInfoPanel.DeviceInfoTitle.Text = languageManager["DEVICEINFO_PAGETITLE", lang].Trim().Replace("\\n", "\n");

                TesztMenu.documentationTitle.Text = languageManager["RECORDPAGE_PAGETITLE", lang].Trim().Replace("\\n", "\n");
                TesztMenu.downloadMemBtn.Content = languageManager["RECORDPAGE_DOWNLOADBTN", lang].Trim().Replace("\\n", "\n");
                // setDateBtn is assigned again further down from PLARADSETTINGS_DATEBTNTEXT. That
                // later value is the one that stays.
                TesztMenu.setDateBtn.Content = languageManager["RECORDPAGE_SETDATEBTN", lang].Trim().Replace("\\n", "\n");
                // torqueShowText is overwritten further down by PLARADSETTINGS_SHOWTORQUETEXT, so
                // this value never remains on screen after the method finishes.
                TesztMenu.torqueShowText.Text = languageManager["RECORDPAGE_TORQUESHOWTEXT", lang].Trim().Replace("\\n", "\n");
                TesztMenu.clearRecordsBtn.Content = languageManager["RECORDPAGE_CLEARRECORDSBTN", lang].Trim().Replace("\\n", "\n");
                TesztMenu.TotalRecordsCountLabel.Text = languageManager["RECORDPAGE_TOTALRECTEXT", lang].Trim().Replace("\\n", "\n");
                TesztMenu.deviceTime.Text = languageManager["RECORDPAGE_TOOLDATETIME", lang].Trim().Replace("\\n", "\n");
                TesztMenu.keyText.Text = languageManager["DOCU_ACTIVATIONKEYTEXT", lang].Trim().Replace("\\n", "\n");

                TesztMenu.telnenoSettingsTitle.Text = languageManager["PLARADSETTINGS_PAGETITLE", lang].Trim().Replace("\\n", "\n");
                // counterServiceTabItem is set once more below from DOCU_COUNTERSERVICE, and that
                // later assignment wins.
                TesztMenu.counterServiceTabItem.Header = languageManager["PLARADSETTINGS_H1TEXT", lang].Trim().Replace("\\n", "\n");
                TesztMenu.setupTabPage.Header = languageManager["PLARADSETTINGS_H2TEXT", lang].Trim().Replace("\\n", "\n");
                TesztMenu.programmingPage.Header = languageManager["PLARADSETTINGS_H3TEXT", lang].Trim().Replace("\\n", "\n");
                TesztMenu.downloadDataBtn.Content = languageManager["PLARADSETTINGS_DOWNLOADBTNTEXT", lang].Trim().Replace("\\n", "\n");
                TesztMenu.setDateBtn.Content = languageManager["PLARADSETTINGS_DATEBTNTEXT", lang].Trim().Replace("\\n", "\n");
                TesztMenu.lastServiceDateText.Text = languageManager["PLARADSETTINGS_LASTDATETEXT", lang].Trim().Replace("\\n", "\n");
                TesztMenu.lastResetDateText.Text = languageManager["PLARADSETTINGS_LASTRESETDATETEXT", lang].Trim().Replace("\\n", "\n");
                TesztMenu.totalBoltingsText.Text = languageManager["PLARADSETTINGS_TOTALBOLTINGSTEXT", lang].Trim().Replace("\\n", "\n");
                TesztMenu.resetBtn.Content = languageManager["PLARADSETTINGS_RESETBTNTEXT", lang].Trim().Replace("\\n", "\n");
                TesztMenu.serialNText.Text = languageManager["PLARADSETTINGS_SERIALNTEXT", lang].Trim().Replace("\\n", "\n");
                TesztMenu.typeText.Text = languageManager["PLARADSETTINGS_TYPETEXT", lang].Trim().Replace("\\n", "\n");
                TesztMenu.dateText.Text = languageManager["PLARADSETTINGS_DATETEXT", lang].Trim().Replace("\\n", "\n");
                TesztMenu.testBoltText.Text = languageManager["PLARADSETTINGS_TESTBOLTTEXT", lang].Trim().Replace("\\n", "\n");
                TesztMenu.hwText.Text = languageManager["PLARADSETTINGS_HWTEXT", lang].Trim().Replace("\\n", "\n");
                TesztMenu.fwText.Text = languageManager["PLARADSETTINGS_FWTEXT", lang].Trim().Replace("\\n", "\n");
                TesztMenu.fwToolText.Text = languageManager["PLARADSETTINGS_FWTOOLTEXT", lang].Trim().Replace("\\n", "\n");
                TesztMenu.torqueShowText.Text = languageManager["PLARADSETTINGS_SHOWTORQUETEXT", lang].Trim().Replace("\\n", "\n");
                TesztMenu.programmingText.Text = languageManager["PLARADSETTINGS_PROGRRAMINGTEXT2", lang].Trim().Replace("\\n", "\n");
                TesztMenu.programmingBtnText.Content = languageManager["PLARADSETTINGS_PROGRRAMINGBTNTEXT", lang].Trim().Replace("\\n", "\n");
                // This renames only the first column of each DataTable. A DataTable throws
                // DuplicateNameException if the new name equals another column's name in the same
                // table, and that would end the update here.
                TesztMenu._tighteningsTable.Columns[0].ColumnName = languageManager["PLARADSETTINGS_LDHTEXT", lang].Replace("\\n", "\n");
                TesztMenu._tighteningsTable2.Columns[0].ColumnName = languageManager["PLARADSETTINGS_RDHTEXT", lang].Replace("\\n", "\n");
                // From here on the texts are not trimmed, so any whitespace around them in the
                // stored text is kept.
                TesztMenu.applySetupDataBtn.Content = languageManager["PLARADSETTINGS_APPLYSETUPBTN", lang].Replace("\\n", "\n");
                TesztMenu.importTorqChartBtn.Content = languageManager["PLARADSETTINGS_IMPORTTORQCHART", lang].Replace("\\n", "\n");
                TesztMenu.performChart.Text = languageManager["PLARADSETTINGS_PERFORMCHART", lang].Replace("\\n", "\n");
                TesztMenu.openedFileName.Text = languageManager["PLARADSETTINGS_IMPORTEDFILE", lang].Replace("\\n", "\n");

                TesztMenu.counterServiceTabItem.Header = languageManager["DOCU_COUNTERSERVICE", lang].Replace("\\n", "\n");
                TesztMenu.ActivatorTabItem.Header = languageManager["DOCU_ACTIVATOR", lang].Replace("\\n", "\n");
                TesztMenu.manageDocTabItem.Header = languageManager["DOCU_MANAGEDOCU", lang].Replace("\\n", "\n");
                // These assignments are back on the main window itself, for the settings button
                // and its submenu headers.
                settingsBtn.Text = languageManager["SETTINGS_PAGETITLE", lang].Replace("\\n", "\n");
                displayResetMenuItem.Header = languageManager["SETTINGS_DISPLAYRESETTIMER", lang].Replace("\\n", "\n");
                languageMenuItem.Header = languageManager["SETTINGS_LANGUAGE", lang].Replace("\\n", "\n");
                // This block runs synchronously on TesztMenu's dispatcher, like the CreateJobPanel
                // block above.
                TesztMenu.Dispatcher.Invoke(() =>
                {
                    // activatorText is assigned as stored, with no conversion of escaped \n.
                    TesztMenu.activatorText.Text = languageManager["DOCU_ACTIVATOR_TEXT", lang];
                    // The inner try means a missing column stops only the header updates. Headers
                    // set before the failure keep their new text, and the loop below still runs.
                    try
                    {
                        // Headers are matched by position, so the grid must keep 19 columns in
                        // this order. Reordering the columns would put these labels on the wrong
                        // data.
                        TesztMenu.gpsRecordsDataGridView.Columns[0].Header = languageManager["PDF_COL_UID", lang].Replace("\\n", "\n");
                        TesztMenu.gpsRecordsDataGridView.Columns[1].Header = languageManager["PDF_COL_TQR", lang].Replace("\\n", "\n");
                        TesztMenu.gpsRecordsDataGridView.Columns[2].Header = languageManager["PDF_COL_BLOCK", lang].Replace("\\n", "\n");
                        TesztMenu.gpsRecordsDataGridView.Columns[3].Header = languageManager["PDF_COL_DATETIME", lang].Replace("\\n", "\n");
                        TesztMenu.gpsRecordsDataGridView.Columns[4].Header = languageManager["PDF_COL_GEAR", lang].Replace("\\n", "\n");
                        TesztMenu.gpsRecordsDataGridView.Columns[5].Header = languageManager["PDF_COL_DIRECTION", lang].Replace("\\n", "\n");
                        TesztMenu.gpsRecordsDataGridView.Columns[6].Header = languageManager["PDF_COL_VALUE", lang].Replace("\\n", "\n");
                        TesztMenu.gpsRecordsDataGridView.Columns[7].Header = languageManager["PDF_COL_RESULT", lang].Replace("\\n", "\n");
                        TesztMenu.gpsRecordsDataGridView.Columns[8].Header = languageManager["PDF_COL_TSCREWS", lang].Replace("\\n", "\n");
                        TesztMenu.gpsRecordsDataGridView.Columns[9].Header = languageManager["PDF_COL_FSCREWS", lang].Replace("\\n", "\n");
                        TesztMenu.gpsRecordsDataGridView.Columns[10].Header = languageManager["PDF_COL_TORQUE", lang].Replace("\\n", "\n");
                        TesztMenu.gpsRecordsDataGridView.Columns[11].Header = languageManager["PDF_COL_GNSS", lang].Replace("\\n", "\n");
                        TesztMenu.gpsRecordsDataGridView.Columns[12].Header = languageManager["PDF_COL_LATITUDE", lang].Replace("\\n", "\n");
                        TesztMenu.gpsRecordsDataGridView.Columns[13].Header = languageManager["PDF_COL_NS", lang].Replace("\\n", "\n");
                        TesztMenu.gpsRecordsDataGridView.Columns[14].Header = languageManager["PDF_COL_LONGITUDE", lang].Replace("\\n", "\n");
                        TesztMenu.gpsRecordsDataGridView.Columns[15].Header = languageManager["PDF_COL_EW", lang].Replace("\\n", "\n");
                        TesztMenu.gpsRecordsDataGridView.Columns[16].Header = languageManager["PDF_COL_PMODE", lang].Replace("\\n", "\n");
                        TesztMenu.gpsRecordsDataGridView.Columns[17].Header = languageManager["PDF_COL_PID", lang].Replace("\\n", "\n");
                        TesztMenu.gpsRecordsDataGridView.Columns[18].Header = languageManager["PDF_COL_MAP", lang].Replace("\\n", "\n");

                    }
                    catch (Exception err) { Console.WriteLine(err.Message); }

                    foreach (DataGridColumn dataGridColumn in TesztMenu.gpsRecordsDataGridView.Columns)
                    {
                        // Every space in a header becomes a line break, so "Date time" is shown as
                        // "Date" over "time". A header with no spaces left is unchanged, so
                        // running this again is harmless. A null header throws here and lands in
                        // the outer catch.
                        dataGridColumn.Header = dataGridColumn.Header.ToString().Replace(" ", "\n");

                    }
                    Console.WriteLine(lang);

                });



            }
            catch (Exception err) { Console.WriteLine(err.Message); }
        }

        private void DisplayResetOption_Click(object sender, RoutedEventArgs e)
        {
            // Convert.ToInt32 reads the clicked item's Tag, so a string Tag "30" gives 30 and a
            // null Tag gives 0. A non-numeric Tag throws FormatException, which this handler does
            // not catch. The new value shows up as the check mark the next time the submenu opens.
            displayReset = Convert.ToInt32(((MenuItem)sender).Tag);
        }

        private void LogMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The state is read from the header text. It is an ordinal, case-sensitive match, so
            // "On" and "On ✓" turn logging on and "Off" or "Off ✓" turn it off. These headers stay
            // as the fixed English texts set in LogMenu_SubmenuOpened, and a translated header would
            // break this test.
            if ((sender as MenuItem).Header.ToString().Contains("On")) logging = true;
            else logging = false;
            // Writes the new logging state to the console.
            Console.WriteLine(logging);

        }

        /// <summary>
        /// This marks the child item whose Tag equals displayReset with " ✓" and removes the mark
        /// from all the others. Tags go through Convert.ToInt32 the same way as in DisplayResetOption_Click,
        /// so a null Tag matches a displayReset of 0.
        /// </summary>
        private void displayResetMenuItem_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            MenuItem drsItem = (MenuItem)sender;
            // foreach casts every child to MenuItem. A child of another type, such as a Separator,
            // would throw InvalidCastException.
            foreach (MenuItem item in drsItem.Items)
            {
                if (Convert.ToInt32(item.Tag) == displayReset)
                {
                    // An item that already carries the mark is left as it is, so reopening the
                    // menu never adds a second " ✓".
                    if (!item.Header.ToString().Contains(" ✓"))
                        item.Header = item.Header + " ✓";
                }
                else

                {
                    // Removing the mark from a header that has none leaves it unchanged.
                    item.Header = item.Header.ToString().Replace(" ✓", "");

                };

            }

        }

        private void LogMenu_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            // The marks show the value of logging at the moment the submenu opens. A click changes
            // only the field, and the marks are redrawn at the next opening.
            if (logging)
            {
                LogOnText.Header = "On ✓";
                LogOffText.Header = "Off";
            }

            else
            {
                LogOnText.Header = "On";
                LogOffText.Header = "Off ✓";
            }
        }

        private void ssidSettings_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(() =>
            {
                // This local shadows the languageManager used in languageSelect_SelectionChanged, so
                // these two texts come from a new instance. lang is shared, so they match the
                // current selection.
                LanguageManager languageManager = new LanguageManager();
                // The same two keys are set by languageSelect_SelectionChanged. Refilling them
                // here keeps the expanded panel in the current lang.
                ConnectPanelSSIDTitle.Text = languageManager["MAINWINDOW_SSIDTITLE", lang];
                ConnectPanelSSIDText.Text = languageManager["MAINWINDOW_SSIDTEXT", lang];
                // Hidden, unlike Collapsed, keeps the ssidSettings button's layout space while the
                // expanded panel is shown.
                ConnectPanelExpand.Visibility = Visibility.Visible;
                ssidSettings.Visibility = Visibility.Hidden;
            });
        }

        private void ssidSettingsExit_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(() =>
            {
                // This reverses ssidSettings_Click: the panel is hidden and the button returns,
                // without touching the panel texts.
                ConnectPanelExpand.Visibility = Visibility.Hidden;
                ssidSettings.Visibility = Visibility.Visible;
            });
        }
    }
}
