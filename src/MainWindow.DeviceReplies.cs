/*
 * Handles each frame the connected device sends over TCP. It logs the bytes, parses them into a
 * Packet, drops frames meant for another receiver or with a bad CRC, sends an acknowledgement when
 * one is asked for, and then dispatches on the three-character command. Several commands form
 * request chains in which each reply sends the next request, so progress depends on replies
 * arriving one at a time: the 050 to 080 settings load, the job-repeat loop on 043, and the 085
 * read and 086 write replies that step TesztMenu through its GET_DATA fields. These chains keep
 * their state across frames in jobRepeat, jobRepeatIndex, jobRepeatStopSent,
 * TesztMenu._lastGetData, TesztMenu._lastSetData, TesztMenu.dataForPDF and the timeout timers.
 * Controls are reached through Dispatcher.Invoke, which blocks until the UI thread has run the
 * delegate and rethrows anything the delegate throws. An exception that escapes a case ends that
 * frame silently, leaving any chain stopped at the step that failed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using static LANBEVIO.Packet;
using SimpleTcp;
using iTextSharp.text;
using iTextSharp.text.pdf;
using SimpleWifi;

namespace LANBEVIO
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Receives one raw frame in e.Data. Text payloads are read through packet.Data, while the
        /// binary replies (080, 081, 082, 084, 085, 086) index the raw frame directly. For 085 and
        /// 086 a 16-bit field ID sits big-endian in bytes 25–26 and the field contents start at
        /// byte 27. A frame shorter than the highest index a case reads throws
        /// IndexOutOfRangeException, which ends up in one of the catch blocks below.
        /// </summary>
        void DataReceived(object sender, SimpleTcp.DataReceivedEventArgs e)
        {
            // The matching catch is empty, so anything thrown and not caught inside a case is
            // discarded without a log line. That covers parse failures, indexes past the end of
            // the frame, invalid DateTime values and exceptions rethrown by Dispatcher.Invoke.
            // Whatever request the failing case would have sent next is never sent, so the chain
            // it belonged to stops at that step.
            try
            {
                // Console dump of the frame as ASCII text, where bytes above 127 show as '?', then
                // as space-separated decimal values. It runs before parsing, so frames that later
                // fail to parse are still shown.
                Console.WriteLine("input raw: " + Encoding.ASCII.GetString(e.Data));
                Console.Write("input byte: ");
                foreach (var d in e.Data) Console.Write(d + " ");
                Console.WriteLine();
                
                // ParsePacket produces the fields the rest of the method reads: Receiver, NeedACK,
                // Command, Data and MessageID. If it throws, the outer catch drops the frame
                // before any filtering, acknowledgement or handling.
                Packet packet = Packet.ParsePacket(e.Data);

                // string.Join with a byte array picks the generic IEnumerable<T> overload, so each
                // byte appears as its decimal number next to the message ID.
                LOG2("TCP RX: MID:" + packet.MessageID + " - " + string.Join(" ", e.Data));

                // Frames addressed to a receiver other than MainWindow.SenderType are dropped
                // before the CRC check and before any acknowledgement, so they are neither
                // acknowledged nor acted on.
                if (packet.Receiver != MainWindow.SenderType) return;

                // The CRC check runs before the acknowledgement: a frame whose CRC does not match
                // is logged and dropped without an ACK.
                if (!packet.CheckCRC()) {  
                    Console.WriteLine("Packet CRC error!"); 
                    return;
                }

                // NeedACK must equal "1" exactly. GetACK builds the reply, and ParsePacket turns
                // it back into a Packet for SendData. The ACK goes out before the command is
                // handled, and it is also sent for commands that have no case below.
                if (packet.NeedACK == "1") { SendData(Packet.ParsePacket(packet.GetACK())); }
                // Command is compared as a string. A value with no matching case gets only the
                // logging and the ACK above.
                switch (packet.Command) { 
                    case "980":
                        // Each 980 frame sets the deadline to six seconds after the current local
                        // time. A later 980 therefore moves the deadline forward rather than
                        // adding to it.
                        _silentTime = DateTime.Now.AddSeconds(6);
                        Debug.WriteLine("SILENT MESSAGE");
                        break;
                    case "015":
                        // ControllerDatas is replaced by a new object built from the text payload.
                        // RefreshProperties is raised with the property name, and the
                        // null-conditional call lets this run with no subscriber.
                        ControllerDatas = new Packet.ControllerDatas(packet.Data);
                        Console.WriteLine("Controller data: " + packet.Data);
                        RefreshProperties?.Invoke("ControllerDatas");
                        // After storing the controller data, asks for the 43 block with an 11
                        // packet. The state it carries is decoded in the 043 case below.
                        SendData(new Packet("11", "43"));
                        break;
                    case "043":
                        // Stops the countdown that the 981 case starts, so a state report halts it
                        // until another 981 frame restarts it.
                        sleepTimer.Stop();
                        // ScrewDriverState is rebuilt on every 043 frame. Its Result string drives
                        // the repeat blocks below and is compared with "6" and "5" exactly.
                        ScrewDriverState = new Packet.ScrewDriverState(packet.Data);

                        RefreshProperties?.Invoke("ScrewDriverState");

                        // Job repeat. While jobRepeat is set, each 043 with result 6 or 5 resends
                        // prevJob with its counter advanced. This continues until jobRepeatCount is
                        // reached or the two-digit counter would overflow. The result-6 and
                        // result-5 blocks are separate ifs, but Result holds a single value, so at
                        // most one runs per frame.
                        if (ScrewDriverState.Result == "6" && jobRepeat)
                        {
                            // The counter is written into the job as two digits, so 100 can't be
                            // encoded. Once it reaches 99 the repeat stops by sending the 50
                            // packet instead of another job.
                            if (jobRepeatIndex >= 99)
                            {
                                // The 50 packet's payload is built inside the UI-thread delegate
                                // because it reads WPF controls. It is the station ID left-padded
                                // with '0' to eight characters, then SendJobPanel.disabled, then
                                // "1" or "0" for the loosening box. A station ID of "123" gives
                                // "00000123" followed by the other two parts.
                                DeviceSettingsPanel.deviceSettingsPanel.Dispatcher.Invoke(() => 
                                {
                                    string b = "";
                                    // PadLeft only lengthens, so an ID already longer than eight
                                    // characters is sent whole rather than cut to eight.
                                    b += DeviceSettingsPanel.deviceSettingsPanel.userStationId.Text.PadLeft(8, '0');
                                    b += SendJobPanel.disabled;
                                    // IsChecked is a nullable bool. Comparing with true makes both
                                    // an unchecked box and an indeterminate one send "0".
                                    b += (DeviceSettingsPanel.deviceSettingsPanel.screwLoosening.IsChecked == true ? "1" : "0");

                                    Packet r = new Packet("50", b);

                                    // Clearing jobRepeat stops later 043 replies from starting
                                    // repeats. jobRepeatStopSent makes the "050" reply take its short path
                                    // instead of the full 070–080 chain: stop timeOutTimer,
                                    // request 11/43, hide the overlay.
                                    jobRepeat = false;
                                    jobRepeatStopSent = true;

                                    // SendData runs inside the delegate, so the 50 packet has left
                                    // before Invoke returns and the return below executes.
                                    SendData(r);
                                });
                                // Returning here also skips the result-5 block and the final
                                // break. With jobRepeat now cleared, no further job goes out for
                                // this run.
                                return;
                            }

                            // For result 6, the stop packet goes out when the next counter value
                            // equals jobRepeatCount. There is no return after it, so the code carries
                            // on and still sends the job with counter jobRepeatCount. Invoke is
                            // synchronous, so the 50 packet leaves before that last job. jobRepeat
                            // is already false by then, so the reply to that job starts no further
                            // repeat.
                            if (jobRepeatCount == jobRepeatIndex + 1)
                            {
                                // Builds the same 50 payload as the cap branch above, read again
                                // from the current control values.
                                DeviceSettingsPanel.deviceSettingsPanel.Dispatcher.Invoke(() =>
                                {
                                    string b = "";
                                    b += DeviceSettingsPanel.deviceSettingsPanel.userStationId.Text.PadLeft(8, '0');
                                    b += SendJobPanel.disabled;
                                    b += (DeviceSettingsPanel.deviceSettingsPanel.screwLoosening.IsChecked == true ? "1" : "0");

                                    Packet r = new Packet("50", b);

                                    jobRepeat = false;
                                    jobRepeatStopSent = true;

                                    SendData(r);
                                });
                            }

                            // After the block above, jobRepeatCount is jobRepeatIndex + 1. This return
                            // therefore only fires when the counter already equalled jobRepeatCount on
                            // entry.
                            if (jobRepeatCount == jobRepeatIndex) return;

                            // Worked example with jobRepeatCount 3 and jobRepeatIndex 1 on entry.
                            // The first result-6 frame finds 3 unequal to 2, so it sends the job
                            // with counter 02. On the next result-6 frame, 3 equals 2 + 1, so the
                            // 50 packet goes out, followed by the job with counter 03. prevJob is
                            // never modified here, so each resend starts from the same template
                            // and only the counter field changes.
                            string job = prevJob;
                            // The counter is advanced before it is written, so the job carries the
                            // new value: from index 4 the counter sent is 05.
                            jobRepeatIndex++;
                            // The first two characters of prevJob give where the counter sits in
                            // the whole job string, counted from its start including those two
                            // characters. Non-digit characters make int.Parse throw, and the outer
                            // catch then drops the frame with no job sent.
                            var index = int.Parse(job.Substring(0, 2));
                            // Remove followed by Insert overwrites exactly two characters at that
                            // position. With prevJob "06ABCD03EF" and the counter now 4, index is
                            // 6, "03" is cut out and "04" put in, giving "06ABCD04EF". PadLeft
                            // turns single-digit counters into two characters, and the 99 cap
                            // above keeps three-digit values out.
                            job = job.Remove(index, 2).Insert(index, jobRepeatIndex.ToString().PadLeft(2, '0'));
                            Console.WriteLine(job);
                            // The rewritten job goes out as a 40 packet. The next 043 frame
                            // re-enters this block for as long as jobRepeat stays set.
                            SendData(new Packet("40", job));
                        }

                        // Result-5 path. Unlike result 6, it stops only once the counter equals
                        // jobRepeatCount, and then sends no further job.
                        if (ScrewDriverState.Result == "5" && jobRepeat)
                        {
                            // Same two-digit cap as in the result-6 path: at 99 the run stops with
                            // a 50 packet and no job.
                            if (jobRepeatIndex >= 99)
                            {
                                DeviceSettingsPanel.deviceSettingsPanel.Dispatcher.Invoke(() =>
                                {
                                    string b = "";
                                    b += DeviceSettingsPanel.deviceSettingsPanel.userStationId.Text.PadLeft(8, '0');
                                    b += SendJobPanel.disabled;
                                    b += (DeviceSettingsPanel.deviceSettingsPanel.screwLoosening.IsChecked == true ? "1" : "0");

                                    Packet r = new Packet("50", b);

                                    jobRepeat = false;
                                    jobRepeatStopSent = true;

                                    SendData(r);
                                });
                                return;
                            }

                            // The counter has reached jobRepeatCount: the 50 packet ends the repeat,
                            // and the return keeps another job from going out.
                            if (jobRepeatCount == jobRepeatIndex)
                            {
                                // Same 50 payload as above, built from the controls at the moment
                                // the count is reached.
                                DeviceSettingsPanel.deviceSettingsPanel.Dispatcher.Invoke(() =>
                                {
                                    string b = "";
                                    b += DeviceSettingsPanel.deviceSettingsPanel.userStationId.Text.PadLeft(8, '0');
                                    b += SendJobPanel.disabled;
                                    b += (DeviceSettingsPanel.deviceSettingsPanel.screwLoosening.IsChecked == true ? "1" : "0");

                                    Packet r = new Packet("50", b);

                                    jobRepeat = false;
                                    jobRepeatStopSent = true;

                                    SendData(r);
                                });
                                return;
                            }

                            // Worked example with jobRepeatCount 3 and jobRepeatIndex 1 on entry.
                            // Two result-5 frames send counters 02 and 03. The third finds the
                            // counter equal to 3, sends the 50 packet and returns. The rewrite
                            // below works like the result-6 one and starts again from prevJob each
                            // time.
                            string job = prevJob;
                            jobRepeatIndex++;
                            var index = int.Parse(job.Substring(0, 2));
                            job = job.Remove(index, 2).Insert(index, jobRepeatIndex.ToString().PadLeft(2, '0'));
                            Console.WriteLine(job);
                            SendData(new Packet("40", job));
                        }

                        break;
                    case "045":
                        // Acts only while _connecting is set. The first 045 after that clears the
                        // flag and raises sConnected, and later 045 frames do nothing until
                        // _connecting is true again.
                        if (_connecting)
                        {
                            _connecting = false;
                            Debug.WriteLine("Connected");
                            sConnected?.Invoke();
                        }
                        break;
                    case "050":
                        // ScrewDriverSettings is replaced and listeners are notified before the
                        // branch below, so both paths see the new settings.
                        ScrewDriverSettings = new Packet.ScrewDriverSettings(packet.Data);
                        RefreshProperties?.Invoke("ScrewDriverSettings");
                        // jobRepeatStopSent comes from the job-repeat stop in the 043 case. That 050 only
                        // refreshes the state; it doesn't reload the 70–80 blocks.
                        if (jobRepeatStopSent)
                        {
                            timeOutTimer.Stop();
                            loadingDataTimedOut = false;
                            jobRepeatStopSent = false;
                            // Asks for the 43 block so ScrewDriverState is refreshed after the
                            // repeat run. jobRepeat is already false, so that 043 frame sends no
                            // job.
                            SendData(new Packet("11", "43"));
                            // The overlay is a WPF element, so it is hidden through the window's
                            // Dispatcher. On the other path it stays up until the 080 case hides
                            // it at the end of the load.
                            this.Dispatcher.Invoke(() => loadingDataOverlay.Visibility = Visibility.Collapsed);
                        }
                        else
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                // Starts the settings load. The 70 request leads to the 070 case,
                                // which asks for 71, and so on through 074 and the 80 packet. If a
                                // reply does not arrive, the chain waits at that step.
                                SendData(new Packet("11", "70"));
                            });
                        }
                        break;
                    case "070":
                        // Stores the logging settings and notifies listeners before requesting the
                        // next block, so bound views are updated block by block as the load
                        // proceeds.
                        ScrewDriverLoggingDatas = new Packet.ScrewDriverLoggingDatas(packet.Data);
                        RefreshProperties?.Invoke("ScrewDriverLoggingDatas");
                        this.Dispatcher.Invoke(() =>
                        {
                            SendData(new Packet("11", "71"));
                        });
                        break;
                    case "071":
                        // Same pattern for the status settings, followed by the 72 request.
                        ScrewDriverStatusSettings = new Packet.ScrewDriverStatusSettings(packet.Data);
                        RefreshProperties?.Invoke("ScrewDriverStatusSettings");
                        this.Dispatcher.Invoke(() =>
                        {
                            SendData(new Packet("11", "72"));
                        });
                        break;
                    case "072":
                        // Logs the raw payload with an "S" prefix before it is parsed into
                        // ScrewDriverSleepTimerSettings.
                        Console.WriteLine("S" + packet.Data);
                        ScrewDriverSleepTimerSettings = new Packet.ScrewDriverSleepTimerSettings(packet.Data);
                        RefreshProperties?.Invoke("ScrewDriverSleepTimerSettings");
                        this.Dispatcher.Invoke(() =>
                        {
                            // The next step of the load, the 73 request, is answered in the 073
                            // case.
                            SendData(new Packet("11", "73"));
                        });
                        break;
                    case "073":
                        // Only a payload of exactly "1" counts as activated. "0", an empty payload
                        // or any other text clears the flag.
                        if (packet.Data == "1") activated = true;
                        else activated = false;

                        Console.WriteLine("73: " + packet.Data);

                        this.DeviceInfoPanel.Dispatcher.Invoke(() => {
                            // Each panel's own Dispatcher is used for its controls. The text comes
                            // from languageManager by key and lang, so it follows the selected
                            // language.
                            DeviceInfoPanel.DocuFunc.Text = packet.Data == "1" ? languageManager["DOCU_ACTIVATED", lang] : languageManager["DOCU_NOTACTIVATED", lang];
                        });

                        this.DeviceSettingsPanel.Dispatcher.Invoke(() => {
                            // The rect element is hidden while the feature is active and visible
                            // otherwise.
                            DeviceSettingsPanel.rect.Visibility = packet.Data == "1" ? Visibility.Hidden : Visibility.Visible;
                        });

                        this.TesztMenu.Dispatcher.Invoke(() => {
                            // The button label key is chosen by the same "1" test, and the tab
                            // layout below follows it.
                            TesztMenu.activateBtn.Content = packet.Data == "1" ? languageManager["DOCU_DEACTIVATED_BTN", lang] : languageManager["DOCU_ACTIVATED_BTN", lang];
                            if (packet.Data == "1")
                            {
                                // Active layout: first tab, ManageDocTabItemOn style, activator
                                // hint hidden. FindResource throws when the key is not found. That
                                // exception comes back out of Invoke to the outer catch, and then
                                // the 74 request below is not sent.
                                TesztMenu.tabControl.SelectedIndex = 0;
                                TesztMenu.manageDocTabItem.Style = (Style)FindResource("ManageDocTabItemOn");
                                TesztMenu.activatorText.Visibility = Visibility.Hidden;
                            }
                            else
                            {
                                // Inactive layout: second tab, plain ManageDocTabItem style,
                                // activator hint shown with its localized text.
                                TesztMenu.tabControl.SelectedIndex = 1;
                                TesztMenu.manageDocTabItem.Style = (Style)FindResource("ManageDocTabItem");
                                TesztMenu.activatorText.Visibility = Visibility.Visible;
                                TesztMenu.activatorText.Text = languageManager["DOCU_ACTIVATOR_TEXT", lang];
                            }
                        });
                        Dispatcher.Invoke(() =>
                        {
                            // This request goes out only after the three UI updates above have
                            // finished, because each Invoke blocks until its delegate has run.
                            SendData(new Packet("11", "74"));
                        });
                        break;
                    case "074":
                        try
                        {
                            DeviceSettingsPanel.Dispatcher.Invoke(() =>
                            {
                                // Leading zeros are stripped for display, and PadLeft(1, '0') puts
                                // one zero back when nothing is left. "006" shows as "6", and
                                // "000" as "0".
                                DeviceSettingsPanel.wifiChannel.Text = packet.Data.TrimStart('0').PadLeft(1, '0');
                                Console.WriteLine("wifi channel: " + packet.Data);
                            });
                            Dispatcher.Invoke(() =>
                            {
                                // After the channel, the load continues with an 80 packet carrying
                                // an empty payload. The 080 case below finishes the load.
                                SendData(new Packet("80", ""));
                            });
                        }
                        catch (Exception ex)
                        {
                            // A failure in the channel update is logged here. The 80 packet is
                            // then not sent, because it follows the update inside the same try.
                            Console.WriteLine("wifi channel error: " + ex.Message);
                        }
                        break;
                    case "080":
                        // Ends the load that began with the 050 reply. timeOutTimer is stopped and
                        // loadingDataTimedOut cleared first, before anything later in this case
                        // can throw.
                        timeOutTimer.Stop();
                        loadingDataTimedOut = false;
                        Console.WriteLine("\nTOOLDATE");
                        // Dumps the whole frame between TOOLDATE markers so the clock bytes can be
                        // inspected on the console.
                        foreach (byte b in e.Data)
                        {
                            Console.Write(b + " ");
                        }
                        Console.WriteLine("\nTOOLDATE\n");
                        TesztMenu.Dispatcher.Invoke(() => {
                            // The tool clock is in bytes 25–30: year offset from 2000, month, day,
                            // hour, minute and second. Out-of-range bytes, such as a month of 0,
                            // make the DateTime constructor throw inside Invoke. The exception
                            // reaches the outer catch, so the block below never runs and the
                            // loading overlay stays visible.
                            TesztMenu.deviceTime.Text = "Tool Date/Time: " + new DateTime(2000 + e.Data[25], e.Data[26], e.Data[27], e.Data[28], e.Data[29], e.Data[30]).ToString();
                        });
                        Dispatcher.Invoke(() => {
                            try
                            {
                                // The clock checks run only while TesztMenu is visible. The
                                // overlay is hidden after them either way.
                                if (TesztMenu.Visibility == Visibility.Visible)
                                {
                                    // The tool time is built again from the same bytes and
                                    // compared with the PC's local time taken right after it.
                                    DateTime toolTime = new DateTime(2000 + e.Data[25], e.Data[26], e.Data[27], e.Data[28], e.Data[29], e.Data[30]);
                                    DateTime systemTime = DateTime.Now;
                                    Console.WriteLine(string.Format("device time: {0}\nsystem time: {1}", toolTime, systemTime));

                                    // TotalDays is rounded to the nearest whole day by
                                    // Convert.ToInt32, with exact halves going to the even number.
                                    // A tool clock 10 days ahead of the PC gives 10, and one 5
                                    // days behind gives −5.
                                    int days = Convert.ToInt32((toolTime - systemTime).TotalDays);
                                    // left counts down from 365. days 10 gives 355, days −5 gives
                                    // 370, and days 336 gives 29, which is under 30 and brings up
                                    // the first dialog.
                                    int left = 365 - days;
                                    Console.WriteLine(days);
                                    Console.WriteLine(left);

                                    if (left < 30)
                                    {
                                        CMessageBox cMessageBox = new CMessageBox();

                                        // Owner and CenterOwner place the dialog over the main
                                        // window. Only the Yes button and the don't-show-again box
                                        // are visible, since noBtn is collapsed below.
                                        cMessageBox.Owner = Application.Current.MainWindow;
                                        cMessageBox.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                        cMessageBox.title.Content = languageManager["MAINWINDOW_DATETITLE", lang];
                                        // The remaining day count is appended to the localized
                                        // message, followed by a closing parenthesis.
                                        cMessageBox.message.Text = languageManager["MAINWINDOW_DATETEXT", lang] + " " + left  + ")";
                                        cMessageBox.yesBtn.Content = languageManager["MAINWINDOW_DATEBTNYES", lang];
                                        cMessageBox.dontShowAgainCheckBox.Content = languageManager["MAINWINDOW_DATECHECKBOX", lang];
                                        cMessageBox.noBtn.Visibility = Visibility.Collapsed;
                                        cMessageBox.dontShowAgainCheckBox.Visibility = Visibility.Visible;

                                        cMessageBox.yesBtn.Click += (se, ev) => {
                                            // Ticking the box before pressing Yes sets
                                            // dontShowAgain1Yr. The check below reads that flag on
                                            // every later 080 reply, so the warning stays hidden
                                            // while the flag is set.
                                            if (cMessageBox.dontShowAgainCheckBox.IsChecked == true) dontShowAgain1Yr = true;
                                            cMessageBox.CloseDialog();
                                        };

                                        // The dialog and its handler are built even when the
                                        // warning is suppressed; only showing it depends on the
                                        // flag. The console line below is written either way.
                                        if (dontShowAgain1Yr is false) cMessageBox.ShowDialogWithOverlay();

                                        Console.WriteLine("almost 1 year since last date modification (remaining day(s): " + left + ")");
                                    }

                                    // Only hours and minutes are compared, in 24-hour form. A tool
                                    // at 10:00:59 and a PC at 10:01:00 differ and raise the
                                    // dialog. Clocks that agree on the time of day but not on the
                                    // date do not.
                                    if (systemTime.ToString("HH:mm") != toolTime.ToString("HH:mm"))
                                    {
                                        CMessageBox cMessageBox = new CMessageBox();

                                        cMessageBox.Owner = Application.Current.MainWindow;
                                        cMessageBox.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                        cMessageBox.title.Content = languageManager["MAINWINDOW_DATETITLE2", lang];
                                        // The message lists the tool's and the PC's HH:mm values
                                        // on separate lines, each under its localized heading.
                                        cMessageBox.message.Text = languageManager["MAINWINDOW_DATETEXT2", lang] + "\n" + languageManager["MAINWINDOW_DATETEXT2DEVICE", lang] + " "
                                                                    + toolTime.ToString("HH:mm") + "\n" + languageManager["MAINWINDOW_DATETEXT2SYSTEM", lang] + " " + systemTime.ToString("HH:mm");
                                        cMessageBox.yesBtn.Content = languageManager["MAINWINDOW_DATEBTNYES2", lang];
                                        cMessageBox.dontShowAgainCheckBox.Content = languageManager["MAINWINDOW_DATECHECKBOX2", lang];
                                        cMessageBox.noBtn.Visibility = Visibility.Collapsed;
                                        cMessageBox.dontShowAgainCheckBox.Visibility = Visibility.Visible;

                                        cMessageBox.yesBtn.Click += (se, ev) => {
                                            // Same suppression scheme as the first dialog, with
                                            // its own flag, dontShowAgainNotSameDate.
                                            if (cMessageBox.dontShowAgainCheckBox.IsChecked == true) dontShowAgainNotSameDate = true;
                                            cMessageBox.CloseDialog();
                                        };

                                        if (dontShowAgainNotSameDate is false) cMessageBox.ShowDialogWithOverlay();
                                    }
                                }
                            }
                            catch(Exception ex)
                            {
                                // Errors in either dialog are only logged, so the overlay below is
                                // still hidden.
                                Console.WriteLine(ex.Message);
                            }

                            // Hides the overlay shown during the settings load, whether or not the
                            // dialogs ran.
                            loadingDataOverlay.Visibility = Visibility.Collapsed;
                        });
                        break;
                    case "088":
                        // Logs the text payload with a "P" prefix and the raw byte at position 25.
                        Console.WriteLine("P" + packet.Data);

                        Console.WriteLine(e.Data[25]);

                        // A payload of "1" opens programmingBox when TesztMenu holds one. The
                        // empty catch swallows any failure, so nothing from here reaches the outer
                        // handler.
                        if (packet.Data == "1")
                        {
                            try
                            {
                                TesztMenu.Dispatcher.Invoke(() =>
                                {
                                    if (TesztMenu.programmingBox != null)
                                    {
                                        TesztMenu.programmingBox.ShowDialogWithOverlay();                                   
                                    }
                                });
                            }
                            catch { }
                        }
                        else if (packet.Data == "0")
                        {
                            try
                            {
                                TesztMenu.Dispatcher.Invoke(() =>
                                {
                                    if (TesztMenu.programmingBox != null)
                                    {

                                    }
                                });
                            }
                            catch { }
                        }
                        break;
                    case "087":
                        // The activator-key result is read from the text payload: "0" for
                        // rejected, "1" for turned on, "2" for turned off, as the log lines state.
                        // Each value has its own if, so any other payload does nothing.
                        if (packet.Data == "0")
                        {
                            Console.WriteLine("DID NOT ACCEPT THE ACTIVATOR KEY");
                            // A new NotificationManager is created for each message and shows an
                            // error notification in the area named WindowArea, with userLevel
                            // appended to the localized text.
                            var notificationManager = new Notification.Wpf.NotificationManager();
                            notificationManager.Show(
                                new Notification.Wpf.NotificationContent
                                {
                                    Title = languageManager["MAINWINDOW_ERROR", lang],
                                    Message = languageManager["MAINWINDOW_ACTIVATION_NOTCORRECT", lang] + " " + userLevel,
                                    Type = Notification.Wpf.NotificationType.Error
                                }, areaName: "WindowArea", expirationTime: null);
                        }

                        if (packet.Data == "1")
                        {
                            // Sets activated, logs, shows a success notification, then switches
                            // the TesztMenu controls to the active layout.
                            activated = true;
                            Console.WriteLine("ACCEPTED ACTIVATOR KEY, ACTIVATED THE FUNCTION");
                            var notificationManager = new Notification.Wpf.NotificationManager();
                            notificationManager.Show(
                                new Notification.Wpf.NotificationContent
                                {
                                    Title = languageManager["MAINWINDOW_ACTIVATION_ACTIVATED_TITLE", lang],
                                    Message = languageManager["MAINWINDOW_ACTIVATION_ACTIVATED", lang] + " " + userLevel,
                                    Type = Notification.Wpf.NotificationType.Success
                                }, areaName: "WindowArea", expirationTime: null);

                            TesztMenu.Dispatcher.Invoke(() => {
                                TesztMenu.activateBtn.Content = languageManager["DOCU_DEACTIVATED_BTN", lang];
                                TesztMenu.tabControl.SelectedIndex = 0;
                                // Unlike the 073 case, this path also sets IsEnabled on
                                // manageDocTabItem.
                                TesztMenu.manageDocTabItem.IsEnabled = true;
                                TesztMenu.activatorText.Text = languageManager["DOCU_ACTIVATOR_TEXT", lang];
                                TesztMenu.manageDocTabItem.Style = (Style)FindResource("ManageDocTabItemOn");
                                TesztMenu.activatorText.Visibility = Visibility.Hidden;
                            });
                        }

                        if (packet.Data == "2")
                        {
                            // Clears activated and sends an 83 packet with an empty payload, then
                            // starts a write chain that zeroes the first counter table on the
                            // device.
                            activated = false;
                            Console.WriteLine("ACCEPTED ACTIVATOR KEY, DEACTIVATED THE FUNCTION");
                            SendData(new Packet("83", ""));

                            TesztMenu.Dispatcher.Invoke(() => {
                                // The clearing run starts from a visible progress bar and a zeroed
                                // _setDataCounter.
                                TesztMenu.progressBar.Visibility = Visibility.Visible;
                                TesztMenu._setDataCounter = 0;
                                // A Maximum of 16 equals the fifteen row writes plus the
                                // reset-date write that the 086 acks step through.
                                TesztMenu.progressBar.Maximum = 16.0;
                                TesztMenu._tighteningClearing = true;
                                TesztMenu._lastSetData = GET_DATA.TighteningsRow1;
                                // _tighteningClearing makes the final TigthteningsCountResetDate
                                // ack update lastResetDateText. new byte[8] is four 16-bit zeros
                                // for the first row. The 086 case sends rows 2–15 and then the
                                // reset date, one per ack.
                                TesztMenu.SetData(TesztMenu._lastSetData, new byte[8]);
                            });

                            TesztMenu.Dispatcher.Invoke(() => {
                                // Once the clearing write has started, the controls switch to the
                                // inactive layout: second tab, activator hint shown, plain tab
                                // style.
                                TesztMenu.activateBtn.Content = languageManager["DOCU_ACTIVATED_BTN", lang];
                                TesztMenu.tabControl.SelectedIndex = 1;
                                TesztMenu.activatorText.Visibility = Visibility.Visible;
                                TesztMenu.activatorText.Text = languageManager["DOCU_ACTIVATOR_TEXT", lang];
                                TesztMenu.manageDocTabItem.Style = (Style)FindResource("ManageDocTabItem");
                            });

                            // The deactivation notification is shown last, after both Invoke calls
                            // above have returned.
                            var notificationManager = new Notification.Wpf.NotificationManager();
                            notificationManager.Show(
                                new Notification.Wpf.NotificationContent
                                {
                                    Title = languageManager["MAINWINDOW_ACTIVATION_DEACTIVATED_TITLE", lang],
                                    Message = languageManager["MAINWINDOW_ACTIVATION_DEACTIVATED", lang] + " " + userLevel,
                                    Type = Notification.Wpf.NotificationType.Success
                                }, areaName: "WindowArea", expirationTime: null);
                        }
                        break;
                    case "081":
                        // Dumps the frame, then shows byte 25 as the satellite count.
                        Console.WriteLine("SAT INFO:");
                        foreach (byte b in e.Data)
                        {
                            Console.Write(b + ", ");
                        }
                        TesztMenu.Dispatcher.Invoke(() =>
                        {
                            // The count is one unsigned byte, so it ranges from 0 to 255.
                            TesztMenu.satText.Text = "Satellite(s): " + e.Data[25].ToString();
                        });
                        Console.WriteLine("\nSAT INFO:\n");
                        break;

                    case "082":
                        // Record count as a big-endian 16-bit value in bytes 25–26: 0x01, 0x2C
                        // gives 300.
                        int rec = (e.Data[25] << 8) | e.Data[26];
                        Console.WriteLine("rec: " + rec);

                        TesztMenu.Dispatcher.Invoke(() => {
                            // currentRecordIndex is reset first. The label shows
                            // TesztMenu.totalRecords as it stands at this point, before
                            // SetTotalRecords runs.
                            TesztMenu.currentRecordIndex = 0;
                            TesztMenu.TotalRecordsCountLabel.Text = "Total records count: " + TesztMenu.totalRecords;
                        });

                        if (rec != 0) {
                            TesztMenu.Dispatcher.Invoke(() => {
                                // A non-zero count is passed to SetTotalRecords on TesztMenu's
                                // thread.
                                TesztMenu.SetTotalRecords(rec);
                            });
                        }
                        else {
                            TesztMenu.Dispatcher.Invoke(() => {
                                // With a count of zero, the buttons, activator tab and unit switch
                                // on TesztMenu and the main menu are enabled again, and the
                                // progress bar is hidden.
                                TesztMenu.progressBar.Visibility = Visibility.Hidden;
                                TesztMenu.downloadMemBtn.IsEnabled = true;
                                TesztMenu.setDateBtn.IsEnabled = true;
                                TesztMenu.clearRecordsBtn.IsEnabled = true;
                                TesztMenu.exportExcelBtn.IsEnabled = true;
                                TesztMenu.exportPdfBtn.IsEnabled = true;
                                TesztMenu.ActivatorTabItem.IsEnabled = true;
                                TesztMenu.unitSwitchT.IsEnabled = true;
                            });
                            Dispatcher.Invoke(() => {
                                // MenuPanel and MenuButton belong to the main window, so its own
                                // Dispatcher is used.
                                MenuPanel.IsEnabled = true;
                                MenuButton.IsEnabled = true;
                            });
                            TesztMenu.Dispatcher.Invoke(() => {
                                TesztMenu.progressBar.Visibility = Visibility.Hidden;
                            });
                        }
                        break;

                    case "084":
                        try {
                            // recordRetries is zeroed and recordTimeout stopped as soon as a
                            // record frame arrives, before its length is checked.
                            recordRetries = 0;
                            recordTimeout.Stop();
                            List <byte> datas = new List<byte>();
                            // Copies the 55 bytes at positions 25 to 79. A shorter frame throws
                            // here, the error is logged below, and GetRecord is not called.
                            for (int i = 25; i < 80; i++)
                            {
                                datas.Add(e.Data[i]);
                            }

                            TesztMenu.Dispatcher.Invoke(() =>
                            {
                                // GetRecord receives the copied bytes on TesztMenu's thread.
                                TesztMenu.GetRecord(datas.ToArray());
                            }); 
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine("ERROR: " + ex.Message);
                        }
                        break;

                    case "085":
                        // Stop followed by Start restarts downloadTimeout's interval from zero on
                        // every read reply. The timeout therefore measures the gap between two
                        // replies, not the length of the whole read.
                        downloadTimeout.Stop();
                        downloadTimeout.Start();

                        Console.WriteLine(e.Data[25] + " " + e.Data[26]);
                        // The field ID is big-endian in bytes 25–26: 0x00, 0x05 gives 5, which is
                        // then cast to GET_DATA.
                        ushort fieldId = (ushort)((e.Data[25] << 8) | e.Data[26]);
                        // Casting a number that GET_DATA does not define still works; ToString
                        // then prints the number. The switch below has no case for such a value,
                        // so nothing more is requested.
                        Console.WriteLine("Success read: " + ((GET_DATA)fieldId).ToString());

                        // Two read chains share these cases. With TesztMenu.dataForPDF set, the
                        // order is SerialNumber → Model → Date → HWVersion → FWVersion; the last
                        // clears the flag and requests nothing more. Otherwise, for
                        // TesztMenu, the order is SerialNumber → Model → Date →
                        // TestBolt → FWTool → HWVersion → FWVersion → TableRow1–15 →
                        // TighteningsRow1–15 → ndTighteningsRow1–15 → TigthteningsCountResetDate →
                        // None. Each case decodes its field and requests the next one, and the
                        // None reply ends the chain.
                        switch ((GET_DATA)fieldId)
                        {
                            case GET_DATA.SerialNumber:
                                // dataForPDF is read here, outside Invoke, to choose the branch.
                                // Both branches decode the same eight bytes and request Model
                                // next.
                                if (TesztMenu.dataForPDF)
                                {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        // The serial number is the eight ASCII bytes at positions
                                        // 27–34.
                                        string data = Encoding.ASCII.GetString(new byte[] { e.Data[27], e.Data[28], e.Data[29], e.Data[30], e.Data[31], e.Data[32], e.Data[33], e.Data[34] });
                                        // Every NUL character is removed, not only trailing ones,
                                        // so zero bytes anywhere in the field disappear.
                                        data = data.Replace(Encoding.ASCII.GetString(new byte[] { 0 }), string.Empty);
                                        TesztMenu.serialNum = data;
                                        TesztMenu._lastGetData = GET_DATA.Model;
                                        TesztMenu.GetData(TesztMenu._lastGetData);
                                    });
                                }
                                else
                                {
                                    Console.WriteLine("asd");
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        // The text box is set twice: first with the raw eight
                                        // characters, then with the NULs removed.
                                        TesztMenu.serialNumberTextBox.Text = Encoding.ASCII.GetString(new byte[] { e.Data[27], e.Data[28], e.Data[29], e.Data[30], e.Data[31], e.Data[32], e.Data[33], e.Data[34] });
                                        TesztMenu.serialNumberTextBox.Text = TesztMenu.serialNumberTextBox.Text.Replace(Encoding.ASCII.GetString(new byte[] { 0 }), string.Empty);
                                        TesztMenu._lastGetData = GET_DATA.Model;
                                        TesztMenu.GetData(TesztMenu._lastGetData);
                                    });

                                }
                                break;

                            case GET_DATA.Model:
                                // The model is 40 bytes, positions 27–66, decoded the same way in
                                // both branches.
                                if (TesztMenu.dataForPDF)
                                {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        string data = Encoding.ASCII.GetString(new byte[] { e.Data[27], e.Data[28], e.Data[29], e.Data[30], e.Data[31], e.Data[32], e.Data[33], e.Data[34], e.Data[35], e.Data[36], e.Data[37], e.Data[38], e.Data[39],
                        e.Data[40], e.Data[41], e.Data[42], e.Data[43], e.Data[44], e.Data[45], e.Data[46], e.Data[47], e.Data[48], e.Data[49], e.Data[50], e.Data[51], e.Data[52], e.Data[53], e.Data[54], e.Data[55], e.Data[56], e.Data[57],
                        e.Data[58], e.Data[59], e.Data[60], e.Data[61], e.Data[62], e.Data[63], e.Data[64], e.Data[65], e.Data[66] });
                                        data = data.Replace(Encoding.ASCII.GetString(new byte[] { 0 }), string.Empty);
                                        TesztMenu.model = data;
                                        TesztMenu._lastGetData = GET_DATA.Date;
                                        TesztMenu.GetData(TesztMenu._lastGetData);
                                    });
                                }
                                else
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        Console.WriteLine("MODEL: " + Encoding.ASCII.GetString(new byte[] { e.Data[27], e.Data[28], e.Data[29], e.Data[30], e.Data[31], e.Data[32], e.Data[33], e.Data[34], e.Data[35], e.Data[36], e.Data[37], e.Data[38], e.Data[39],
                        e.Data[40], e.Data[41], e.Data[42], e.Data[43], e.Data[44], e.Data[45], e.Data[46], e.Data[47], e.Data[48], e.Data[49], e.Data[50], e.Data[51], e.Data[52], e.Data[53], e.Data[54], e.Data[55], e.Data[56], e.Data[57],
                        e.Data[58], e.Data[59], e.Data[60], e.Data[61], e.Data[62], e.Data[63], e.Data[64], e.Data[65], e.Data[66] }));
                                        // This assignment decodes the same 40 bytes again,
                                        // separately from the console line above.
                                        TesztMenu.modelTextBox.Text = Encoding.ASCII.GetString(new byte[] { e.Data[27], e.Data[28], e.Data[29], e.Data[30], e.Data[31], e.Data[32], e.Data[33], e.Data[34], e.Data[35], e.Data[36], e.Data[37], e.Data[38], e.Data[39],
                        e.Data[40], e.Data[41], e.Data[42], e.Data[43], e.Data[44], e.Data[45], e.Data[46], e.Data[47], e.Data[48], e.Data[49], e.Data[50], e.Data[51], e.Data[52], e.Data[53], e.Data[54], e.Data[55], e.Data[56], e.Data[57],
                        e.Data[58], e.Data[59], e.Data[60], e.Data[61], e.Data[62], e.Data[63], e.Data[64], e.Data[65], e.Data[66] });
                                        // With NULs removed, the text-box branch continues with
                                        // Date, as the PDF branch does.
                                        TesztMenu.modelTextBox.Text = TesztMenu.modelTextBox.Text.Replace(Encoding.ASCII.GetString(new byte[] { 0 }), string.Empty);
                                        TesztMenu._lastGetData = GET_DATA.Date;
                                        TesztMenu.GetData(TesztMenu._lastGetData);
                                    });
                                break;

                            case GET_DATA.Date:
                                if (TesztMenu.dataForPDF)
                                {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        // Year offset from 2000, month and day come from bytes
                                        // 27–29. A month or day of 0 makes the constructor throw.
                                        // That exception escapes Invoke, and the outer catch ends
                                        // the read at this step. The PDF copy keeps the full
                                        // ToString form, time part included.
                                        string data = new DateTime(2000 + e.Data[27], e.Data[28], e.Data[29]).ToString();
                                        data = data.Replace(Encoding.ASCII.GetString(new byte[] { 0 }), string.Empty);
                                        TesztMenu.date = data;
                                        TesztMenu._lastGetData = GET_DATA.HWVersion;
                                        TesztMenu.GetData(TesztMenu._lastGetData);
                                    });
                                }
                                else 
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        Console.WriteLine("MODEL: " + Encoding.ASCII.GetString(new byte[] { e.Data[27], e.Data[28], e.Data[29] }));
                                        // ToString uses the current culture's date and time
                                        // format.
                                        TesztMenu.dateTextBox.Text = new DateTime(2000 + e.Data[27], e.Data[28], e.Data[29]).ToString();
                                        // Removing "0:00:00" drops the midnight time only in
                                        // cultures that write it that way; other formats keep it.
                                        // The text-box branch continues with TestBolt, while the
                                        // PDF branch goes straight to HWVersion.
                                        TesztMenu.dateTextBox.Text = TesztMenu.dateTextBox.Text.Replace(Encoding.ASCII.GetString(new byte[] { 0 }), string.Empty).Replace("0:00:00", "");
                                        TesztMenu._lastGetData = GET_DATA.TestBolt;
                                        TesztMenu.GetData(TesztMenu._lastGetData);
                                    });
                                break;

                            case GET_DATA.TestBed1:
                                // TestBed1 and TestBed2 decode nothing and only request the next
                                // field, TestBed2 and then TestBolt. GetData is called here
                                // without Dispatcher.Invoke, so it runs on the thread that raised
                                // DataReceived.
                                TesztMenu._lastGetData = GET_DATA.TestBed2;
                                TesztMenu.GetData(TesztMenu._lastGetData);
                                break;

                            case GET_DATA.TestBed2:
                                TesztMenu._lastGetData = GET_DATA.TestBolt;
                                TesztMenu.GetData(TesztMenu._lastGetData);
                                break;

                            case GET_DATA.TestBolt:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    Console.WriteLine("MODEL: " + Encoding.ASCII.GetString(new byte[] { e.Data[27], e.Data[28], e.Data[29] }));
                                    // The test bolt value is 20 bytes, positions 27–46. The
                                    // console line above prints only its first three.
                                    TesztMenu.testBoltTextBox.Text = Encoding.ASCII.GetString(new byte[] { e.Data[27], e.Data[28], e.Data[29], e.Data[30], e.Data[31], e.Data[32], e.Data[33], e.Data[34], e.Data[35], 
                                        e.Data[36], e.Data[37], e.Data[38], e.Data[39], e.Data[40], e.Data[41], e.Data[42], e.Data[43], e.Data[44], e.Data[45], e.Data[46] });
                                    TesztMenu.testBoltTextBox.Text = TesztMenu.testBoltTextBox.Text.Replace(Encoding.ASCII.GetString(new byte[] { 0 }), string.Empty);
                                    TesztMenu._lastGetData = GET_DATA.FWTool;
                                    TesztMenu.GetData(TesztMenu._lastGetData);
                                });
                                break;

                            case GET_DATA.FWTool:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    Console.WriteLine("FW: " + Encoding.ASCII.GetString(new byte[] { e.Data[27], e.Data[28], e.Data[29], e.Data[30], e.Data[31], e.Data[32]
                                        , e.Data[33], e.Data[34], e.Data[35], e.Data[36] }));
                                    // FWTool is 10 bytes, positions 27–36, stored with NULs
                                    // removed before HWVersion is requested.
                                    TesztMenu.fwToolTextBox.Text = Encoding.ASCII.GetString(new byte[] { e.Data[27], e.Data[28], e.Data[29], e.Data[30], e.Data[31], e.Data[32]
                                        , e.Data[33], e.Data[34], e.Data[35], e.Data[36] });
                                    TesztMenu.fwToolTextBox.Text = TesztMenu.fwToolTextBox.Text.Replace(Encoding.ASCII.GetString(new byte[] { 0 }), string.Empty);
                                    TesztMenu._lastGetData = GET_DATA.HWVersion;
                                    TesztMenu.GetData(TesztMenu._lastGetData);
                                });
                                break;

                            case GET_DATA.HWVersion:
                                if (TesztMenu.dataForPDF)
                                {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        // For the PDF the minor number is padded to two digits, so
                                        // bytes 1 and 5 give "1.05".
                                        TesztMenu.hwNum = e.Data[27].ToString() + "." + e.Data[28].ToString().PadLeft(2, '0');
                                        TesztMenu._lastGetData = GET_DATA.FWVersion;
                                        TesztMenu.GetData(TesztMenu._lastGetData);
                                    });
                                }
                                else TesztMenu.Dispatcher.Invoke(() => {
                                    Console.WriteLine("MODEL: " + Encoding.ASCII.GetString(new byte[] { e.Data[27], e.Data[28], e.Data[29] }));
                                    // The text box shows both bytes unpadded, so the same bytes
                                    // give "1.5".
                                    TesztMenu.kvlHWVersionTextBox.Text = e.Data[27].ToString() + "." + e.Data[28].ToString();
                                    TesztMenu._lastGetData = GET_DATA.FWVersion;
                                    TesztMenu.GetData(TesztMenu._lastGetData);
                                });
                                break;

                            case GET_DATA.FWVersion:
                                if (TesztMenu.dataForPDF)
                                {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        // Same two-digit minor form as hwNum.
                                        TesztMenu.swNum = e.Data[27].ToString() + "." + e.Data[28].ToString().PadLeft(2, '0');
                                        // Clearing dataForPDF and stopping downloadTimeout ends
                                        // the PDF read with no further request. Later 085 replies
                                        // take the text-box branches.
                                        TesztMenu.dataForPDF = false;
                                        downloadTimeout.Stop();
                                    });
                                }
                                else TesztMenu.Dispatcher.Invoke(() => {
                                    Console.WriteLine("MODEL: " + Encoding.ASCII.GetString(new byte[] { e.Data[27], e.Data[28], e.Data[29] }));
                                    TesztMenu.kvlFWVersionTextBox.Text = e.Data[27].ToString() + "." + e.Data[28].ToString();
                                    // The text-box read goes on to the fifteen TELNENO table rows,
                                    // starting with TableRow1.
                                    TesztMenu._lastGetData = GET_DATA.TableRow1;
                                    TesztMenu.GetData(TesztMenu._lastGetData);
                                });
                                break;

                            case GET_DATA.TableRow1:
                                try {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        // Reads four 16-bit values that are big-endian on the wire
                                        // at bytes 27–34. Each pair is swapped before
                                        // BitConverter, which reads little-endian on x86/x64:
                                        // 0x01, 0xF4 → 500. TableRowN fills _telnenoTable.Rows[N −
                                        // 1], columns 0–3, so the table must already hold 15 rows
                                        // before the read starts.
                                        int Row1Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                        int Row1Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                        int Row1Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                        int Row1Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                        // With unitS set, each value is multiplied by oneFtLb and
                                        // rounded to a whole number, with exact halves going to
                                        // the even number. The write cases use TesztMenu.unit for
                                        // their own conversion. The (ushort) cast leaves these
                                        // values unchanged, since each came from a 16-bit read.
                                        if (TesztMenu.unitS)
                                        {
                                            Row1Col1 = Convert.ToInt32(Math.Round((ushort)Row1Col1 * TesztMenu.oneFtLb));
                                            Row1Col2 = Convert.ToInt32(Math.Round((ushort)Row1Col2 * TesztMenu.oneFtLb));
                                            Row1Col3 = Convert.ToInt32(Math.Round((ushort)Row1Col3 * TesztMenu.oneFtLb));
                                            Row1Col4 = Convert.ToInt32(Math.Round((ushort)Row1Col4 * TesztMenu.oneFtLb));
                                        }
                                        // TableRow1's four values fill columns 0–3 of row 0.
                                        TesztMenu._telnenoTable.Rows[0][0] = Row1Col1;
                                        TesztMenu._telnenoTable.Rows[0][1] = Row1Col2;
                                        TesztMenu._telnenoTable.Rows[0][2] = Row1Col3;
                                        TesztMenu._telnenoTable.Rows[0][3] = Row1Col4;

                                        // TableRow2 is requested only after the row is stored, so
                                        // a throw above stops the read at this row.
                                        TesztMenu._lastGetData = GET_DATA.TableRow2;
                                        TesztMenu.GetData(TesztMenu._lastGetData);
                                    });
                                }
                                catch(Exception ex)
                                {
                                    // An exception from the delegate comes back out of Invoke and
                                    // is logged here. The next row is not requested, so the read
                                    // waits at this row until downloadTimeout acts.
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            // TableRow2 fills row index 1 and then requests TableRow3. Every table
                            // read needs a frame of at least 35 bytes, because the last value ends
                            // at byte 34.
                            case GET_DATA.TableRow2:
                                try {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        int Row2Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                        int Row2Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                        int Row2Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                        int Row2Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                        if (TesztMenu.unitS)
                                        {
                                            Row2Col1 = Convert.ToInt32(Math.Round((ushort)Row2Col1 * TesztMenu.oneFtLb));
                                            Row2Col2 = Convert.ToInt32(Math.Round((ushort)Row2Col2 * TesztMenu.oneFtLb));
                                            Row2Col3 = Convert.ToInt32(Math.Round((ushort)Row2Col3 * TesztMenu.oneFtLb));
                                            Row2Col4 = Convert.ToInt32(Math.Round((ushort)Row2Col4 * TesztMenu.oneFtLb));
                                        }
                                        TesztMenu._telnenoTable.Rows[1][0] = Row2Col1;
                                        TesztMenu._telnenoTable.Rows[1][1] = Row2Col2;
                                        TesztMenu._telnenoTable.Rows[1][2] = Row2Col3;
                                        TesztMenu._telnenoTable.Rows[1][3] = Row2Col4;

                                        TesztMenu._lastGetData = GET_DATA.TableRow3;
                                        TesztMenu.GetData(TesztMenu._lastGetData);
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            // TableRow3 fills row index 2. The TableRow4 request is made inside
                            // the same delegate, after the four cells are written.
                            case GET_DATA.TableRow3:
                                try {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        int Row3Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                        int Row3Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                        int Row3Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                        int Row3Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                        if (TesztMenu.unitS)
                                        {
                                            Row3Col1 = Convert.ToInt32(Math.Round((ushort)Row3Col1 * TesztMenu.oneFtLb));
                                            Row3Col2 = Convert.ToInt32(Math.Round((ushort)Row3Col2 * TesztMenu.oneFtLb));
                                            Row3Col3 = Convert.ToInt32(Math.Round((ushort)Row3Col3 * TesztMenu.oneFtLb));
                                            Row3Col4 = Convert.ToInt32(Math.Round((ushort)Row3Col4 * TesztMenu.oneFtLb));
                                        }
                                        TesztMenu._telnenoTable.Rows[2][0] = Row3Col1;
                                        TesztMenu._telnenoTable.Rows[2][1] = Row3Col2;
                                        TesztMenu._telnenoTable.Rows[2][2] = Row3Col3;
                                        TesztMenu._telnenoTable.Rows[2][3] = Row3Col4;

                                        TesztMenu._lastGetData = GET_DATA.TableRow4;
                                        TesztMenu.GetData(TesztMenu._lastGetData);
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            // TableRow4 fills row index 3. With unitS off, the 16-bit values are
                            // stored as they arrive, so 0x01, 0xF4 is kept as 500.
                            case GET_DATA.TableRow4:
                                try {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        int Row4Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                        int Row4Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                        int Row4Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                        int Row4Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                        if (TesztMenu.unitS)
                                        {
                                            Row4Col1 = Convert.ToInt32(Math.Round((ushort)Row4Col1 * TesztMenu.oneFtLb));
                                            Row4Col2 = Convert.ToInt32(Math.Round((ushort)Row4Col2 * TesztMenu.oneFtLb));
                                            Row4Col3 = Convert.ToInt32(Math.Round((ushort)Row4Col3 * TesztMenu.oneFtLb));
                                            Row4Col4 = Convert.ToInt32(Math.Round((ushort)Row4Col4 * TesztMenu.oneFtLb));
                                        }
                                        TesztMenu._telnenoTable.Rows[3][0] = Row4Col1;
                                        TesztMenu._telnenoTable.Rows[3][1] = Row4Col2;
                                        TesztMenu._telnenoTable.Rows[3][2] = Row4Col3;
                                        TesztMenu._telnenoTable.Rows[3][3] = Row4Col4;

                                        TesztMenu._lastGetData = GET_DATA.TableRow5;
                                        TesztMenu.GetData(TesztMenu._lastGetData);
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            // TableRow5 fills row index 4 and requests TableRow6. A table with
                            // fewer than five rows throws IndexOutOfRangeException on Rows[4],
                            // which is logged below.
                            case GET_DATA.TableRow5:
                                try {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        int Row5Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                        int Row5Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                        int Row5Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                        int Row5Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                        if (TesztMenu.unitS)
                                        {
                                            Row5Col1 = Convert.ToInt32(Math.Round((ushort)Row5Col1 * TesztMenu.oneFtLb));
                                            Row5Col2 = Convert.ToInt32(Math.Round((ushort)Row5Col2 * TesztMenu.oneFtLb));
                                            Row5Col3 = Convert.ToInt32(Math.Round((ushort)Row5Col3 * TesztMenu.oneFtLb));
                                            Row5Col4 = Convert.ToInt32(Math.Round((ushort)Row5Col4 * TesztMenu.oneFtLb));
                                        }
                                        TesztMenu._telnenoTable.Rows[4][0] = Row5Col1;
                                        TesztMenu._telnenoTable.Rows[4][1] = Row5Col2;
                                        TesztMenu._telnenoTable.Rows[4][2] = Row5Col3;
                                        TesztMenu._telnenoTable.Rows[4][3] = Row5Col4;

                                        TesztMenu._lastGetData = GET_DATA.TableRow6;
                                        TesztMenu.GetData(TesztMenu._lastGetData);
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            // TableRow6 fills row index 5. The cells hold ints; the write cases
                            // later read them back through ToString and int.TryParse.
                            case GET_DATA.TableRow6:
                                try {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        int Row6Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                        int Row6Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                        int Row6Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                        int Row6Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                        if (TesztMenu.unitS)
                                        {
                                            Row6Col1 = Convert.ToInt32(Math.Round((ushort)Row6Col1 * TesztMenu.oneFtLb));
                                            Row6Col2 = Convert.ToInt32(Math.Round((ushort)Row6Col2 * TesztMenu.oneFtLb));
                                            Row6Col3 = Convert.ToInt32(Math.Round((ushort)Row6Col3 * TesztMenu.oneFtLb));
                                            Row6Col4 = Convert.ToInt32(Math.Round((ushort)Row6Col4 * TesztMenu.oneFtLb));
                                        }
                                        TesztMenu._telnenoTable.Rows[5][0] = Row6Col1;
                                        TesztMenu._telnenoTable.Rows[5][1] = Row6Col2;
                                        TesztMenu._telnenoTable.Rows[5][2] = Row6Col3;
                                        TesztMenu._telnenoTable.Rows[5][3] = Row6Col4;

                                        TesztMenu._lastGetData = GET_DATA.TableRow7;
                                        TesztMenu.GetData(TesztMenu._lastGetData);
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            // TableRow7 fills row index 6. Each step waits for its own reply, so
                            // row 7 is requested only after row 6's frame has been handled.
                            case GET_DATA.TableRow7:
                                try {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        int Row7Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                        int Row7Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                        int Row7Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                        int Row7Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                        if (TesztMenu.unitS)
                                        {
                                            Row7Col1 = Convert.ToInt32(Math.Round((ushort)Row7Col1 * TesztMenu.oneFtLb));
                                            Row7Col2 = Convert.ToInt32(Math.Round((ushort)Row7Col2 * TesztMenu.oneFtLb));
                                            Row7Col3 = Convert.ToInt32(Math.Round((ushort)Row7Col3 * TesztMenu.oneFtLb));
                                            Row7Col4 = Convert.ToInt32(Math.Round((ushort)Row7Col4 * TesztMenu.oneFtLb));
                                        }
                                        TesztMenu._telnenoTable.Rows[6][0] = Row7Col1;
                                        TesztMenu._telnenoTable.Rows[6][1] = Row7Col2;
                                        TesztMenu._telnenoTable.Rows[6][2] = Row7Col3;
                                        TesztMenu._telnenoTable.Rows[6][3] = Row7Col4;

                                        TesztMenu._lastGetData = GET_DATA.TableRow8;
                                        TesztMenu.GetData(TesztMenu._lastGetData);
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            // TableRow8 fills row index 7 and requests TableRow9. The unit
                            // conversion, when active, is applied before any cell is written.
                            case GET_DATA.TableRow8:
                                try {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        int Row8Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                        int Row8Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                        int Row8Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                        int Row8Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                        if (TesztMenu.unitS)
                                        {
                                            Row8Col1 = Convert.ToInt32(Math.Round((ushort)Row8Col1 * TesztMenu.oneFtLb));
                                            Row8Col2 = Convert.ToInt32(Math.Round((ushort)Row8Col2 * TesztMenu.oneFtLb));
                                            Row8Col3 = Convert.ToInt32(Math.Round((ushort)Row8Col3 * TesztMenu.oneFtLb));
                                            Row8Col4 = Convert.ToInt32(Math.Round((ushort)Row8Col4 * TesztMenu.oneFtLb));
                                        }
                                        TesztMenu._telnenoTable.Rows[7][0] = Row8Col1;
                                        TesztMenu._telnenoTable.Rows[7][1] = Row8Col2;
                                        TesztMenu._telnenoTable.Rows[7][2] = Row8Col3;
                                        TesztMenu._telnenoTable.Rows[7][3] = Row8Col4;

                                        TesztMenu._lastGetData = GET_DATA.TableRow9;
                                        TesztMenu.GetData(TesztMenu._lastGetData);
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            // TableRow9 fills row index 8 and requests TableRow10. downloadTimeout
                            // was restarted at the top of the 085 case, before this decode.
                            case GET_DATA.TableRow9:
                                try {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        int Row9Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                        int Row9Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                        int Row9Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                        int Row9Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                        if (TesztMenu.unitS)
                                        {
                                            Row9Col1 = Convert.ToInt32(Math.Round((ushort)Row9Col1 * TesztMenu.oneFtLb));
                                            Row9Col2 = Convert.ToInt32(Math.Round((ushort)Row9Col2 * TesztMenu.oneFtLb));
                                            Row9Col3 = Convert.ToInt32(Math.Round((ushort)Row9Col3 * TesztMenu.oneFtLb));
                                            Row9Col4 = Convert.ToInt32(Math.Round((ushort)Row9Col4 * TesztMenu.oneFtLb));
                                        }
                                        TesztMenu._telnenoTable.Rows[8][0] = Row9Col1;
                                        TesztMenu._telnenoTable.Rows[8][1] = Row9Col2;
                                        TesztMenu._telnenoTable.Rows[8][2] = Row9Col3;
                                        TesztMenu._telnenoTable.Rows[8][3] = Row9Col4;

                                        TesztMenu._lastGetData = GET_DATA.TableRow10;
                                        TesztMenu.GetData(TesztMenu._lastGetData);
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            // TableRow10 fills row index 9 and requests TableRow11.
                            case GET_DATA.TableRow10:
                                try {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        int Row10Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                        int Row10Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                        int Row10Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                        int Row10Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                        if (TesztMenu.unitS)
                                        {
                                            Row10Col1 = Convert.ToInt32(Math.Round((ushort)Row10Col1 * TesztMenu.oneFtLb));
                                            Row10Col2 = Convert.ToInt32(Math.Round((ushort)Row10Col2 * TesztMenu.oneFtLb));
                                            Row10Col3 = Convert.ToInt32(Math.Round((ushort)Row10Col3 * TesztMenu.oneFtLb));
                                            Row10Col4 = Convert.ToInt32(Math.Round((ushort)Row10Col4 * TesztMenu.oneFtLb));
                                        }
                                        TesztMenu._telnenoTable.Rows[9][0] = Row10Col1;
                                        TesztMenu._telnenoTable.Rows[9][1] = Row10Col2;
                                        TesztMenu._telnenoTable.Rows[9][2] = Row10Col3;
                                        TesztMenu._telnenoTable.Rows[9][3] = Row10Col4;

                                        TesztMenu._lastGetData = GET_DATA.TableRow11;
                                        TesztMenu.GetData(TesztMenu._lastGetData);
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            // TableRow11 fills row index 10 and requests TableRow12, with the same
                            // byte-pair swap as the earlier rows.
                            case GET_DATA.TableRow11:
                                try {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        int Row11Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                        int Row11Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                        int Row11Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                        int Row11Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                        if (TesztMenu.unitS)
                                        {
                                            Row11Col1 = Convert.ToInt32(Math.Round((ushort)Row11Col1 * TesztMenu.oneFtLb));
                                            Row11Col2 = Convert.ToInt32(Math.Round((ushort)Row11Col2 * TesztMenu.oneFtLb));
                                            Row11Col3 = Convert.ToInt32(Math.Round((ushort)Row11Col3 * TesztMenu.oneFtLb));
                                            Row11Col4 = Convert.ToInt32(Math.Round((ushort)Row11Col4 * TesztMenu.oneFtLb));
                                        }
                                        TesztMenu._telnenoTable.Rows[10][0] = Row11Col1;
                                        TesztMenu._telnenoTable.Rows[10][1] = Row11Col2;
                                        TesztMenu._telnenoTable.Rows[10][2] = Row11Col3;
                                        TesztMenu._telnenoTable.Rows[10][3] = Row11Col4;

                                        TesztMenu._lastGetData = GET_DATA.TableRow12;
                                        TesztMenu.GetData(TesztMenu._lastGetData);
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            // TableRow12 fills row index 11 and requests TableRow13.
                            case GET_DATA.TableRow12:
                                try {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        int Row12Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                        int Row12Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                        int Row12Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                        int Row12Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                        if (TesztMenu.unitS)
                                        {
                                            Row12Col1 = Convert.ToInt32(Math.Round((ushort)Row12Col1 * TesztMenu.oneFtLb));
                                            Row12Col2 = Convert.ToInt32(Math.Round((ushort)Row12Col2 * TesztMenu.oneFtLb));
                                            Row12Col3 = Convert.ToInt32(Math.Round((ushort)Row12Col3 * TesztMenu.oneFtLb));
                                            Row12Col4 = Convert.ToInt32(Math.Round((ushort)Row12Col4 * TesztMenu.oneFtLb));
                                        }
                                        TesztMenu._telnenoTable.Rows[11][0] = Row12Col1;
                                        TesztMenu._telnenoTable.Rows[11][1] = Row12Col2;
                                        TesztMenu._telnenoTable.Rows[11][2] = Row12Col3;
                                        TesztMenu._telnenoTable.Rows[11][3] = Row12Col4;

                                        TesztMenu._lastGetData = GET_DATA.TableRow13;
                                        TesztMenu.GetData(TesztMenu._lastGetData);
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            // TableRow13 fills row index 12 and requests TableRow14.
                            case GET_DATA.TableRow13:
                                try {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        int Row13Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                        int Row13Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                        int Row13Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                        int Row13Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                        if (TesztMenu.unitS)
                                        {
                                            Row13Col1 = Convert.ToInt32(Math.Round((ushort)Row13Col1 * TesztMenu.oneFtLb));
                                            Row13Col2 = Convert.ToInt32(Math.Round((ushort)Row13Col2 * TesztMenu.oneFtLb));
                                            Row13Col3 = Convert.ToInt32(Math.Round((ushort)Row13Col3 * TesztMenu.oneFtLb));
                                            Row13Col4 = Convert.ToInt32(Math.Round((ushort)Row13Col4 * TesztMenu.oneFtLb));
                                        }
                                        TesztMenu._telnenoTable.Rows[12][0] = Row13Col1;
                                        TesztMenu._telnenoTable.Rows[12][1] = Row13Col2;
                                        TesztMenu._telnenoTable.Rows[12][2] = Row13Col3;
                                        TesztMenu._telnenoTable.Rows[12][3] = Row13Col4;

                                        TesztMenu._lastGetData = GET_DATA.TableRow14;
                                        TesztMenu.GetData(TesztMenu._lastGetData);
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            // TableRow14 fills row index 13 and requests TableRow15, the last
                            // table row.
                            case GET_DATA.TableRow14:
                                try {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        int Row14Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                        int Row14Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                        int Row14Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                        int Row14Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                        if (TesztMenu.unitS)
                                        {
                                            Row14Col1 = Convert.ToInt32(Math.Round((ushort)Row14Col1 * TesztMenu.oneFtLb));
                                            Row14Col2 = Convert.ToInt32(Math.Round((ushort)Row14Col2 * TesztMenu.oneFtLb));
                                            Row14Col3 = Convert.ToInt32(Math.Round((ushort)Row14Col3 * TesztMenu.oneFtLb));
                                            Row14Col4 = Convert.ToInt32(Math.Round((ushort)Row14Col4 * TesztMenu.oneFtLb));
                                        }
                                        TesztMenu._telnenoTable.Rows[13][0] = Row14Col1;
                                        TesztMenu._telnenoTable.Rows[13][1] = Row14Col2;
                                        TesztMenu._telnenoTable.Rows[13][2] = Row14Col3;
                                        TesztMenu._telnenoTable.Rows[13][3] = Row14Col4;

                                        TesztMenu._lastGetData = GET_DATA.TableRow15;
                                        TesztMenu.GetData(TesztMenu._lastGetData);
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            // TableRow15 fills row index 14, enables the unit switch, and moves
                            // the read on to the first counter table with TighteningsRow1.
                            case GET_DATA.TableRow15:
                                try {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        int Row15Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                        int Row15Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                        int Row15Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                        int Row15Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                        if (TesztMenu.unitS)
                                        {
                                            Row15Col1 = Convert.ToInt32(Math.Round((ushort)Row15Col1 * TesztMenu.oneFtLb));
                                            Row15Col2 = Convert.ToInt32(Math.Round((ushort)Row15Col2 * TesztMenu.oneFtLb));
                                            Row15Col3 = Convert.ToInt32(Math.Round((ushort)Row15Col3 * TesztMenu.oneFtLb));
                                            Row15Col4 = Convert.ToInt32(Math.Round((ushort)Row15Col4 * TesztMenu.oneFtLb));
                                        }
                                        // unitSwitch is enabled once the last table row has
                                        // arrived, just before that row is stored.
                                        TesztMenu.unitSwitch.IsEnabled = true;
                                        TesztMenu._telnenoTable.Rows[14][0] = Row15Col1;
                                        TesztMenu._telnenoTable.Rows[14][1] = Row15Col2;
                                        TesztMenu._telnenoTable.Rows[14][2] = Row15Col3;
                                        TesztMenu._telnenoTable.Rows[14][3] = Row15Col4;

                                        TesztMenu._lastGetData = GET_DATA.TighteningsRow1;
                                        TesztMenu.GetData(TesztMenu._lastGetData);
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            // Counter rows are stored as ushort with no unit conversion, in
                            // columns 1–4 of _tighteningsTable. Column 0 is not written here.
                            // TighteningsRow1 fills row 0 and requests TighteningsRow2.
                            case GET_DATA.TighteningsRow1:
                                try {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        ushort Row1Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                        ushort Row1Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                        ushort Row1Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                        ushort Row1Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                        TesztMenu._tighteningsTable.Rows[0][1] = Row1Col1;
                                        TesztMenu._tighteningsTable.Rows[0][2] = Row1Col2;
                                        TesztMenu._tighteningsTable.Rows[0][3] = Row1Col3;
                                        TesztMenu._tighteningsTable.Rows[0][4] = Row1Col4;

                                        TesztMenu._lastGetData = GET_DATA.TighteningsRow2;
                                        TesztMenu.GetData(TesztMenu._lastGetData);
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            // TighteningsRow2 fills row 1 and requests TighteningsRow3, with
                            // errors logged below.
                            case GET_DATA.TighteningsRow2:
                                try {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        ushort Row2Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                        ushort Row2Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                        ushort Row2Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                        ushort Row2Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                        TesztMenu._tighteningsTable.Rows[1][1] = Row2Col1;
                                        TesztMenu._tighteningsTable.Rows[1][2] = Row2Col2;
                                        TesztMenu._tighteningsTable.Rows[1][3] = Row2Col3;
                                        TesztMenu._tighteningsTable.Rows[1][4] = Row2Col4;

                                        TesztMenu._lastGetData = GET_DATA.TighteningsRow3;
                                        TesztMenu.GetData(TesztMenu._lastGetData);
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            // From TighteningsRow3 to TighteningsRow14 there is no local
                            // try/catch. An exception from Invoke goes straight to the outer catch
                            // and is not logged. This case fills row 2 and requests
                            // TighteningsRow4.
                            case GET_DATA.TighteningsRow3:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    ushort Row3Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                    ushort Row3Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                    ushort Row3Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                    ushort Row3Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                    TesztMenu._tighteningsTable.Rows[2][1] = Row3Col1;
                                    TesztMenu._tighteningsTable.Rows[2][2] = Row3Col2;
                                    TesztMenu._tighteningsTable.Rows[2][3] = Row3Col3;
                                    TesztMenu._tighteningsTable.Rows[2][4] = Row3Col4;

                                    TesztMenu._lastGetData = GET_DATA.TighteningsRow4;
                                    TesztMenu.GetData(TesztMenu._lastGetData);
                                });
                                break;

                            // TighteningsRow4 fills row 3 and requests TighteningsRow5.
                            case GET_DATA.TighteningsRow4:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    ushort Row4Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                    ushort Row4Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                    ushort Row4Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                    ushort Row4Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                    TesztMenu._tighteningsTable.Rows[3][1] = Row4Col1;
                                    TesztMenu._tighteningsTable.Rows[3][2] = Row4Col2;
                                    TesztMenu._tighteningsTable.Rows[3][3] = Row4Col3;
                                    TesztMenu._tighteningsTable.Rows[3][4] = Row4Col4;

                                    TesztMenu._lastGetData = GET_DATA.TighteningsRow5;
                                    TesztMenu.GetData(TesztMenu._lastGetData);
                                });
                                break;

                            // TighteningsRow5 fills row 4 and requests TighteningsRow6.
                            case GET_DATA.TighteningsRow5:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    ushort Row5Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                    ushort Row5Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                    ushort Row5Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                    ushort Row5Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                    TesztMenu._tighteningsTable.Rows[4][1] = Row5Col1;
                                    TesztMenu._tighteningsTable.Rows[4][2] = Row5Col2;
                                    TesztMenu._tighteningsTable.Rows[4][3] = Row5Col3;
                                    TesztMenu._tighteningsTable.Rows[4][4] = Row5Col4;

                                    TesztMenu._lastGetData = GET_DATA.TighteningsRow6;
                                    TesztMenu.GetData(TesztMenu._lastGetData);
                                });
                                break;

                            // TighteningsRow6 fills row 5 and requests TighteningsRow7.
                            case GET_DATA.TighteningsRow6:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    ushort Row6Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                    ushort Row6Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                    ushort Row6Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                    ushort Row6Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                    TesztMenu._tighteningsTable.Rows[5][1] = Row6Col1;
                                    TesztMenu._tighteningsTable.Rows[5][2] = Row6Col2;
                                    TesztMenu._tighteningsTable.Rows[5][3] = Row6Col3;
                                    TesztMenu._tighteningsTable.Rows[5][4] = Row6Col4;

                                    TesztMenu._lastGetData = GET_DATA.TighteningsRow7;
                                    TesztMenu.GetData(TesztMenu._lastGetData);
                                });
                                break;

                            // TighteningsRow7 fills row 6 and requests TighteningsRow8.
                            case GET_DATA.TighteningsRow7:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    ushort Row7Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                    ushort Row7Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                    ushort Row7Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                    ushort Row7Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                    TesztMenu._tighteningsTable.Rows[6][1] = Row7Col1;
                                    TesztMenu._tighteningsTable.Rows[6][2] = Row7Col2;
                                    TesztMenu._tighteningsTable.Rows[6][3] = Row7Col3;
                                    TesztMenu._tighteningsTable.Rows[6][4] = Row7Col4;

                                    TesztMenu._lastGetData = GET_DATA.TighteningsRow8;
                                    TesztMenu.GetData(TesztMenu._lastGetData);
                                });
                                break;

                            // TighteningsRow8 fills row 7 and requests TighteningsRow9.
                            case GET_DATA.TighteningsRow8:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    ushort Row8Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                    ushort Row8Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                    ushort Row8Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                    ushort Row8Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                    TesztMenu._tighteningsTable.Rows[7][1] = Row8Col1;
                                    TesztMenu._tighteningsTable.Rows[7][2] = Row8Col2;
                                    TesztMenu._tighteningsTable.Rows[7][3] = Row8Col3;
                                    TesztMenu._tighteningsTable.Rows[7][4] = Row8Col4;

                                    TesztMenu._lastGetData = GET_DATA.TighteningsRow9;
                                    TesztMenu.GetData(TesztMenu._lastGetData);
                                });
                                break;

                            // TighteningsRow9 fills row 8 and requests TighteningsRow10.
                            case GET_DATA.TighteningsRow9:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    ushort Row9Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                    ushort Row9Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                    ushort Row9Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                    ushort Row9Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                    TesztMenu._tighteningsTable.Rows[8][1] = Row9Col1;
                                    TesztMenu._tighteningsTable.Rows[8][2] = Row9Col2;
                                    TesztMenu._tighteningsTable.Rows[8][3] = Row9Col3;
                                    TesztMenu._tighteningsTable.Rows[8][4] = Row9Col4;

                                    TesztMenu._lastGetData = GET_DATA.TighteningsRow10;
                                    TesztMenu.GetData(TesztMenu._lastGetData);
                                });
                                break;

                            // TighteningsRow10 fills row 9 and requests TighteningsRow11.
                            case GET_DATA.TighteningsRow10:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    ushort Row10Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                    ushort Row10Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                    ushort Row10Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                    ushort Row10Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                    TesztMenu._tighteningsTable.Rows[9][1] = Row10Col1;
                                    TesztMenu._tighteningsTable.Rows[9][2] = Row10Col2;
                                    TesztMenu._tighteningsTable.Rows[9][3] = Row10Col3;
                                    TesztMenu._tighteningsTable.Rows[9][4] = Row10Col4;

                                    TesztMenu._lastGetData = GET_DATA.TighteningsRow11;
                                    TesztMenu.GetData(TesztMenu._lastGetData);
                                });
                                break;

                            // TighteningsRow11 fills row 10 and requests TighteningsRow12.
                            case GET_DATA.TighteningsRow11:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    ushort Row11Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                    ushort Row11Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                    ushort Row11Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                    ushort Row11Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                    TesztMenu._tighteningsTable.Rows[10][1] = Row11Col1;
                                    TesztMenu._tighteningsTable.Rows[10][2] = Row11Col2;
                                    TesztMenu._tighteningsTable.Rows[10][3] = Row11Col3;
                                    TesztMenu._tighteningsTable.Rows[10][4] = Row11Col4;

                                    TesztMenu._lastGetData = GET_DATA.TighteningsRow12;
                                    TesztMenu.GetData(TesztMenu._lastGetData);
                                });
                                break;

                            // TighteningsRow12 fills row 11 and requests TighteningsRow13.
                            case GET_DATA.TighteningsRow12:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    ushort Row12Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                    ushort Row12Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                    ushort Row12Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                    ushort Row12Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                    TesztMenu._tighteningsTable.Rows[11][1] = Row12Col1;
                                    TesztMenu._tighteningsTable.Rows[11][2] = Row12Col2;
                                    TesztMenu._tighteningsTable.Rows[11][3] = Row12Col3;
                                    TesztMenu._tighteningsTable.Rows[11][4] = Row12Col4;

                                    TesztMenu._lastGetData = GET_DATA.TighteningsRow13;
                                    TesztMenu.GetData(TesztMenu._lastGetData);
                                });
                                break;

                            // TighteningsRow13 fills row 12 and requests TighteningsRow14.
                            case GET_DATA.TighteningsRow13:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    ushort Row13Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                    ushort Row13Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                    ushort Row13Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                    ushort Row13Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                    TesztMenu._tighteningsTable.Rows[12][1] = Row13Col1;
                                    TesztMenu._tighteningsTable.Rows[12][2] = Row13Col2;
                                    TesztMenu._tighteningsTable.Rows[12][3] = Row13Col3;
                                    TesztMenu._tighteningsTable.Rows[12][4] = Row13Col4;

                                    TesztMenu._lastGetData = GET_DATA.TighteningsRow14;
                                    TesztMenu.GetData(TesztMenu._lastGetData);
                                });
                                break;

                            // TighteningsRow14 fills row 13 and requests TighteningsRow15, whose
                            // case also computes the total.
                            case GET_DATA.TighteningsRow14:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    ushort Row14Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                    ushort Row14Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                    ushort Row14Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                    ushort Row14Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                    TesztMenu._tighteningsTable.Rows[13][1] = Row14Col1;
                                    TesztMenu._tighteningsTable.Rows[13][2] = Row14Col2;
                                    TesztMenu._tighteningsTable.Rows[13][3] = Row14Col3;
                                    TesztMenu._tighteningsTable.Rows[13][4] = Row14Col4;

                                    TesztMenu._lastGetData = GET_DATA.TighteningsRow15;
                                    TesztMenu.GetData(TesztMenu._lastGetData);
                                });
                                break;

                            // TighteningsRow15 fills row 14, then adds up the whole table before
                            // moving on to the second counter table.
                            case GET_DATA.TighteningsRow15:
                                try {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        ushort Row15Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                        ushort Row15Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                        ushort Row15Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                        ushort Row15Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                        TesztMenu._tighteningsTable.Rows[14][1] = Row15Col1;
                                        TesztMenu._tighteningsTable.Rows[14][2] = Row15Col2;
                                        TesztMenu._tighteningsTable.Rows[14][3] = Row15Col3;
                                        TesztMenu._tighteningsTable.Rows[14][4] = Row15Col4;

                                        Console.WriteLine("\nSUM");
                                        // The sum covers every row and every column after column
                                        // 0. Each cell goes through ToString and Convert.ToInt32.
                                        // An empty DBNull cell becomes an empty string, which
                                        // throws FormatException, so the total is not shown and
                                        // ndTighteningsRow1 is not requested.
                                        int sum = 0;
                                        foreach (DataRow row in TesztMenu._tighteningsTable.Rows)
                                        {
                                            for (int z = 1; z < TesztMenu._tighteningsTable.Columns.Count; z++)
                                            {
                                                Console.Write(row[z].ToString() + ", ");

                                                sum += Convert.ToInt32(row[z].ToString());
                                            }
                                        }
                                        // With columns 1–4 across 15 rows, the total adds 60
                                        // values.
                                        TesztMenu.totalBoltingsText.Text = "Number of total boltings: " + sum;
                                        Console.WriteLine("\nSUM\n");

                                        // _lastGetData is set to ndTighteningsRow1 here. The
                                        // second-table cases that follow advance _lastSetData
                                        // instead, so _lastGetData keeps this value until the
                                        // TigthteningsCountResetDate case sets None.
                                        TesztMenu._lastGetData = GET_DATA.ndTighteningsRow1;
                                        TesztMenu.GetData(TesztMenu._lastGetData);
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            // The reset date comes from bytes 27–29. For an invalid date the inner
                            // catch leaves DateTime.MinValue, which the label treats as no date.
                            // Bytes 0, 0, 0 give month 0, the constructor throws, and the label
                            // reads "Date of last reset: " with nothing after it.
                            case GET_DATA.TigthteningsCountResetDate:
                                try {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        DateTime time = DateTime.MinValue;
                                        try { time = new DateTime(2000 + e.Data[27], e.Data[28], e.Data[29]); } catch { }
                                        TesztMenu.lastResetDateText.Text = time != DateTime.MinValue ? "Date of last reset: " + time.ToShortDateString() : "Date of last reset: ";
                                        
                                        // Requesting None ends the text-box read. The None case
                                        // below re-enables the controls.
                                        TesztMenu._lastGetData = GET_DATA.None;
                                        TesztMenu.GetData(TesztMenu._lastGetData);
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine("ERROR: " + ex.Message);
                                }
                                break;

                            case GET_DATA.TELNENOServiceDate:
                                // A service-date reply stops downloadTimeout at once, before
                                // decoding.
                                downloadTimeout.Stop();
                                {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        try {
                                            DateTime time = DateTime.MinValue;
                                            // For an invalid date the error is logged and time
                                            // stays at DateTime.MinValue. Unlike the reset date,
                                            // the label then shows MinValue's short date instead
                                            // of a blank.
                                            try { time = new DateTime(2000 + e.Data[27], e.Data[28], e.Data[29]); } catch (Exception ex) { Console.WriteLine(ex.Message); }
                                            TesztMenu.lastServiceDateText.Text = "Last Service Date: " + time.ToShortDateString();

                                            // Then requests None. The empty catch around this
                                            // block keeps failures here from reaching the outer
                                            // catch.
                                            TesztMenu._lastGetData = GET_DATA.None;
                                            TesztMenu.GetData(TesztMenu._lastGetData);
                                        }
                                        catch (Exception)
                                        {

                                        }
                                    });
                                }
                                break;

                            // The second counter table uses the same byte layout, columns 1–4 of
                            // _tighteningsTable2, and no unit conversion. ndTighteningsRow1 fills
                            // row 0.
                            case GET_DATA.ndTighteningsRow1:
                                try {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        ushort Row1Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                        ushort Row1Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                        ushort Row1Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                        ushort Row1Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                        TesztMenu._tighteningsTable2.Rows[0][1] = Row1Col1;
                                        TesztMenu._tighteningsTable2.Rows[0][2] = Row1Col2;
                                        TesztMenu._tighteningsTable2.Rows[0][3] = Row1Col3;
                                        TesztMenu._tighteningsTable2.Rows[0][4] = Row1Col4;

                                        // The next field is stored in _lastSetData and passed to
                                        // GetData. TesztMenu._lastGetData is left as it was.
                                        TesztMenu._lastSetData = GET_DATA.ndTighteningsRow2;
                                        TesztMenu.GetData(TesztMenu._lastSetData);
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            // ndTighteningsRow2 fills row 1 and requests ndTighteningsRow3, with
                            // errors logged below.
                            case GET_DATA.ndTighteningsRow2:
                                try {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        ushort Row2Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                        ushort Row2Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                        ushort Row2Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                        ushort Row2Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                        TesztMenu._tighteningsTable2.Rows[1][1] = Row2Col1;
                                        TesztMenu._tighteningsTable2.Rows[1][2] = Row2Col2;
                                        TesztMenu._tighteningsTable2.Rows[1][3] = Row2Col3;
                                        TesztMenu._tighteningsTable2.Rows[1][4] = Row2Col4;

                                        TesztMenu._lastSetData = GET_DATA.ndTighteningsRow3;
                                        TesztMenu.GetData(TesztMenu._lastSetData);
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            // From ndTighteningsRow3 to ndTighteningsRow14 there is no local
                            // try/catch, so failures reach the outer catch unlogged. This case
                            // fills row 2.
                            case GET_DATA.ndTighteningsRow3:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    ushort Row3Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                    ushort Row3Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                    ushort Row3Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                    ushort Row3Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                    TesztMenu._tighteningsTable2.Rows[2][1] = Row3Col1;
                                    TesztMenu._tighteningsTable2.Rows[2][2] = Row3Col2;
                                    TesztMenu._tighteningsTable2.Rows[2][3] = Row3Col3;
                                    TesztMenu._tighteningsTable2.Rows[2][4] = Row3Col4;

                                    TesztMenu._lastSetData = GET_DATA.ndTighteningsRow4;
                                    TesztMenu.GetData(TesztMenu._lastSetData);
                                });
                                break;

                            // ndTighteningsRow4 fills row 3 and requests ndTighteningsRow5.
                            case GET_DATA.ndTighteningsRow4:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    ushort Row4Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                    ushort Row4Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                    ushort Row4Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                    ushort Row4Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                    TesztMenu._tighteningsTable2.Rows[3][1] = Row4Col1;
                                    TesztMenu._tighteningsTable2.Rows[3][2] = Row4Col2;
                                    TesztMenu._tighteningsTable2.Rows[3][3] = Row4Col3;
                                    TesztMenu._tighteningsTable2.Rows[3][4] = Row4Col4;

                                    TesztMenu._lastSetData = GET_DATA.ndTighteningsRow5;
                                    TesztMenu.GetData(TesztMenu._lastSetData);
                                });
                                break;

                            // ndTighteningsRow5 fills row 4 and requests ndTighteningsRow6.
                            case GET_DATA.ndTighteningsRow5:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    ushort Row5Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                    ushort Row5Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                    ushort Row5Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                    ushort Row5Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                    TesztMenu._tighteningsTable2.Rows[4][1] = Row5Col1;
                                    TesztMenu._tighteningsTable2.Rows[4][2] = Row5Col2;
                                    TesztMenu._tighteningsTable2.Rows[4][3] = Row5Col3;
                                    TesztMenu._tighteningsTable2.Rows[4][4] = Row5Col4;

                                    TesztMenu._lastSetData = GET_DATA.ndTighteningsRow6;
                                    TesztMenu.GetData(TesztMenu._lastSetData);
                                });
                                break;

                            // ndTighteningsRow6 fills row 5 and requests ndTighteningsRow7.
                            case GET_DATA.ndTighteningsRow6:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    ushort Row6Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                    ushort Row6Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                    ushort Row6Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                    ushort Row6Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                    TesztMenu._tighteningsTable2.Rows[5][1] = Row6Col1;
                                    TesztMenu._tighteningsTable2.Rows[5][2] = Row6Col2;
                                    TesztMenu._tighteningsTable2.Rows[5][3] = Row6Col3;
                                    TesztMenu._tighteningsTable2.Rows[5][4] = Row6Col4;

                                    TesztMenu._lastSetData = GET_DATA.ndTighteningsRow7;
                                    TesztMenu.GetData(TesztMenu._lastSetData);
                                });
                                break;

                            // ndTighteningsRow7 fills row 6 and requests ndTighteningsRow8.
                            case GET_DATA.ndTighteningsRow7:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    ushort Row7Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                    ushort Row7Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                    ushort Row7Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                    ushort Row7Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                    TesztMenu._tighteningsTable2.Rows[6][1] = Row7Col1;
                                    TesztMenu._tighteningsTable2.Rows[6][2] = Row7Col2;
                                    TesztMenu._tighteningsTable2.Rows[6][3] = Row7Col3;
                                    TesztMenu._tighteningsTable2.Rows[6][4] = Row7Col4;

                                    TesztMenu._lastSetData = GET_DATA.ndTighteningsRow8;
                                    TesztMenu.GetData(TesztMenu._lastSetData);
                                });
                                break;

                            // ndTighteningsRow8 fills row 7 and requests ndTighteningsRow9.
                            case GET_DATA.ndTighteningsRow8:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    ushort Row8Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                    ushort Row8Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                    ushort Row8Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                    ushort Row8Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                    TesztMenu._tighteningsTable2.Rows[7][1] = Row8Col1;
                                    TesztMenu._tighteningsTable2.Rows[7][2] = Row8Col2;
                                    TesztMenu._tighteningsTable2.Rows[7][3] = Row8Col3;
                                    TesztMenu._tighteningsTable2.Rows[7][4] = Row8Col4;

                                    TesztMenu._lastSetData = GET_DATA.ndTighteningsRow9;
                                    TesztMenu.GetData(TesztMenu._lastSetData);
                                });
                                break;

                            // ndTighteningsRow9 fills row 8 and requests ndTighteningsRow10.
                            case GET_DATA.ndTighteningsRow9:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    ushort Row9Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                    ushort Row9Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                    ushort Row9Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                    ushort Row9Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                    TesztMenu._tighteningsTable2.Rows[8][1] = Row9Col1;
                                    TesztMenu._tighteningsTable2.Rows[8][2] = Row9Col2;
                                    TesztMenu._tighteningsTable2.Rows[8][3] = Row9Col3;
                                    TesztMenu._tighteningsTable2.Rows[8][4] = Row9Col4;

                                    TesztMenu._lastSetData = GET_DATA.ndTighteningsRow10;
                                    TesztMenu.GetData(TesztMenu._lastSetData);
                                });
                                break;

                            // ndTighteningsRow10 fills row 9 and requests ndTighteningsRow11.
                            case GET_DATA.ndTighteningsRow10:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    ushort Row10Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                    ushort Row10Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                    ushort Row10Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                    ushort Row10Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                    TesztMenu._tighteningsTable2.Rows[9][1] = Row10Col1;
                                    TesztMenu._tighteningsTable2.Rows[9][2] = Row10Col2;
                                    TesztMenu._tighteningsTable2.Rows[9][3] = Row10Col3;
                                    TesztMenu._tighteningsTable2.Rows[9][4] = Row10Col4;

                                    TesztMenu._lastSetData = GET_DATA.ndTighteningsRow11;
                                    TesztMenu.GetData(TesztMenu._lastSetData);
                                });
                                break;

                            // ndTighteningsRow11 fills row 10 and requests ndTighteningsRow12.
                            case GET_DATA.ndTighteningsRow11:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    ushort Row11Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                    ushort Row11Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                    ushort Row11Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                    ushort Row11Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                    TesztMenu._tighteningsTable2.Rows[10][1] = Row11Col1;
                                    TesztMenu._tighteningsTable2.Rows[10][2] = Row11Col2;
                                    TesztMenu._tighteningsTable2.Rows[10][3] = Row11Col3;
                                    TesztMenu._tighteningsTable2.Rows[10][4] = Row11Col4;

                                    TesztMenu._lastSetData = GET_DATA.ndTighteningsRow12;
                                    TesztMenu.GetData(TesztMenu._lastSetData);
                                });
                                break;

                            // ndTighteningsRow12 fills row 11 and requests ndTighteningsRow13.
                            case GET_DATA.ndTighteningsRow12:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    ushort Row12Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                    ushort Row12Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                    ushort Row12Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                    ushort Row12Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                    TesztMenu._tighteningsTable2.Rows[11][1] = Row12Col1;
                                    TesztMenu._tighteningsTable2.Rows[11][2] = Row12Col2;
                                    TesztMenu._tighteningsTable2.Rows[11][3] = Row12Col3;
                                    TesztMenu._tighteningsTable2.Rows[11][4] = Row12Col4;

                                    TesztMenu._lastSetData = GET_DATA.ndTighteningsRow13;
                                    TesztMenu.GetData(TesztMenu._lastSetData);
                                });
                                break;

                            // ndTighteningsRow13 fills row 12 and requests ndTighteningsRow14.
                            case GET_DATA.ndTighteningsRow13:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    ushort Row13Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                    ushort Row13Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                    ushort Row13Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                    ushort Row13Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                    TesztMenu._tighteningsTable2.Rows[12][1] = Row13Col1;
                                    TesztMenu._tighteningsTable2.Rows[12][2] = Row13Col2;
                                    TesztMenu._tighteningsTable2.Rows[12][3] = Row13Col3;
                                    TesztMenu._tighteningsTable2.Rows[12][4] = Row13Col4;

                                    TesztMenu._lastSetData = GET_DATA.ndTighteningsRow14;
                                    TesztMenu.GetData(TesztMenu._lastSetData);
                                });
                                break;

                            // ndTighteningsRow14 fills row 13 and requests ndTighteningsRow15.
                            case GET_DATA.ndTighteningsRow14:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    ushort Row14Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                    ushort Row14Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                    ushort Row14Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                    ushort Row14Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                    TesztMenu._tighteningsTable2.Rows[13][1] = Row14Col1;
                                    TesztMenu._tighteningsTable2.Rows[13][2] = Row14Col2;
                                    TesztMenu._tighteningsTable2.Rows[13][3] = Row14Col3;
                                    TesztMenu._tighteningsTable2.Rows[13][4] = Row14Col4;

                                    TesztMenu._lastSetData = GET_DATA.ndTighteningsRow15;
                                    TesztMenu.GetData(TesztMenu._lastSetData);
                                });
                                break;

                            // ndTighteningsRow15 fills row 14. No sum is computed for this table.
                            case GET_DATA.ndTighteningsRow15:
                                try
                                {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        ushort Row15Col1 = BitConverter.ToUInt16(new byte[] { e.Data[28], e.Data[27] }, 0);
                                        ushort Row15Col2 = BitConverter.ToUInt16(new byte[] { e.Data[30], e.Data[29] }, 0);
                                        ushort Row15Col3 = BitConverter.ToUInt16(new byte[] { e.Data[32], e.Data[31] }, 0);
                                        ushort Row15Col4 = BitConverter.ToUInt16(new byte[] { e.Data[34], e.Data[33] }, 0);
                                        TesztMenu._tighteningsTable2.Rows[14][1] = Row15Col1;
                                        TesztMenu._tighteningsTable2.Rows[14][2] = Row15Col2;
                                        TesztMenu._tighteningsTable2.Rows[14][3] = Row15Col3;
                                        TesztMenu._tighteningsTable2.Rows[14][4] = Row15Col4;

                                        // After the last second-table row,
                                        // TigthteningsCountResetDate is requested, whose case ends
                                        // the read with None.
                                        TesztMenu._lastSetData = GET_DATA.TigthteningsCountResetDate;
                                        TesztMenu.GetData(TesztMenu._lastSetData);
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            case GET_DATA.None:
                                // End of a text-box read. downloadTimeout is stopped, then
                                // TesztMenu's buttons, activator tab and unit switch and the main
                                // window's menu are enabled again.
                                downloadTimeout.Stop();

                                TesztMenu.Dispatcher.Invoke(() =>
                                {
                                    TesztMenu.progressBar.Visibility = Visibility.Hidden;
                                    TesztMenu.downloadMemBtn.IsEnabled = true;
                                    TesztMenu.setDateBtn.IsEnabled = true;
                                    TesztMenu.clearRecordsBtn.IsEnabled = true;
                                    TesztMenu.exportExcelBtn.IsEnabled = true;
                                    TesztMenu.exportPdfBtn.IsEnabled = true;
                                    TesztMenu.ActivatorTabItem.IsEnabled = true;
                                    TesztMenu.unitSwitchT.IsEnabled = true;
                                });

                                Dispatcher.Invoke(() => {
                                    MenuPanel.IsEnabled = true;
                                    MenuButton.IsEnabled = true;
                                });

                                TesztMenu.Dispatcher.Invoke(() =>
                                {
                                    TesztMenu.progressBar.Visibility = Visibility.Hidden;
                                });
                                break;

                        }
                        break;

                    case "086":
                        // Logs the two field-ID bytes of the write acknowledgement.
                        Console.WriteLine(e.Data[25] + " " + e.Data[26]);
                        // fieldId is the variable declared in the "085" section. All sections of a
                        // switch share one scope, so it is reused here, and this assignment gives
                        // it its value on this path. The field ID layout is the same as for reads:
                        // big-endian in bytes 25–26.
                        fieldId = (ushort)((e.Data[25] << 8) | e.Data[26]);
                        // Write acks use the same field numbering as reads, so the same GET_DATA
                        // names appear in both switches. Here a case means that field has just
                        // been written.
                        Console.WriteLine("Success write: " + ((GET_DATA)fieldId).ToString());

                        // Write acks. Each ack for one field sends the next write, so fields go
                        // out strictly in this order. Settings form: SerialNumber → Model → Date →
                        // TestBolt → TableRow1–15 → None. Counters: TighteningsOKNumber →
                        // TighteningsREVNumber. Clearing: TighteningsRow1–15 with zeros →
                        // TigthteningsCountResetDate. Service: TELNENOServiceDate →
                        // TELNENOServiceID → TighteningsCounterSettings. Second table:
                        // ndTighteningsRow1–15 with zeros, then a None read.
                        switch ((GET_DATA)fieldId)
                        {
                            case GET_DATA.SerialNumber:
                                // _lastSetData is set before Invoke, outside the delegate.
                                // Encoding.Default is the system ANSI code page on .NET Framework
                                // and UTF-8 on .NET Core and later, so non-ASCII model text
                                // changes the byte count sent.
                                TesztMenu._lastSetData = GET_DATA.Model;
                                try
                                {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        TesztMenu.SetData(TesztMenu._lastSetData, Encoding.Default.GetBytes(TesztMenu.modelTextBox.Text));
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            case GET_DATA.Model:
                                try
                                {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        DateTime time = DateTime.Now;
                                        // time starts as DateTime.Now, but TryParse also assigns
                                        // its out value on failure, setting DateTime.MinValue.
                                        // Text that does not parse in the current culture
                                        // therefore gives year 1, month 1, day 1.
                                        DateTime.TryParse(TesztMenu.dateTextBox.Text, out time);
                                        // Year minus 2000 is cast to a byte, so years 2000–2255
                                        // fit. The year 1 from a failed parse gives a negative
                                        // number, and in an unchecked context the cast keeps only
                                        // its low eight bits.
                                        byte Y = (byte)(time.Year - 2000);
                                        byte M = (byte)time.Month;
                                        byte D = (byte)time.Day;
                                        TesztMenu._lastSetData = GET_DATA.Date;
                                        // Three bytes, year offset, month and day, in the order
                                        // the read case decodes from bytes 27–29.
                                        TesztMenu.SetData(TesztMenu._lastSetData, new byte[] { Y, M, D });
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            case GET_DATA.Date:
                                try
                                {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        TesztMenu._lastSetData = GET_DATA.TestBolt;
                                        // After the date ack, the test bolt text goes out, encoded
                                        // with Encoding.Default.
                                        TesztMenu.SetData(TesztMenu._lastSetData, Encoding.Default.GetBytes(TesztMenu.testBoltTextBox.Text));
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            case GET_DATA.TestBolt:
                                try
                                {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        // The TestBolt ack sends table row 0 as TableRow1. From
                                        // here each TableRowN ack writes Rows[N] as TableRowN+1,
                                        // one row ahead of the field it acknowledges.
                                        int Row1Col1 = 0;
                                        int Row1Col2 = 0;
                                        int Row1Col3 = 0;
                                        int Row1Col4 = 0;
                                        // int.TryParse leaves 0 when a cell is empty or not a
                                        // whole number, so such cells are written as 0.
                                        int.TryParse(TesztMenu._telnenoTable.Rows[0][0].ToString(), out Row1Col1);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[0][1].ToString(), out Row1Col2);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[0][2].ToString(), out Row1Col3);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[0][3].ToString(), out Row1Col4);
                                        // TesztMenu.unit, not the read path's unitS, decides
                                        // whether values are multiplied by oneFtLb before sending.
                                        // The (ushort) cast wraps a negative cell, so −1 becomes
                                        // 65535 before the multiplication.
                                        if (TesztMenu.unit)
                                        {
                                            Row1Col1 = Convert.ToInt32(Math.Round((ushort)Row1Col1 * TesztMenu.oneFtLb));
                                            Row1Col2 = Convert.ToInt32(Math.Round((ushort)Row1Col2 * TesztMenu.oneFtLb));
                                            Row1Col3 = Convert.ToInt32(Math.Round((ushort)Row1Col3 * TesztMenu.oneFtLb));
                                            Row1Col4 = Convert.ToInt32(Math.Round((ushort)Row1Col4 * TesztMenu.oneFtLb));
                                        }
                                        TesztMenu._lastSetData = GET_DATA.TableRow1;
                                        // Each int becomes two bytes, high then low.
                                        // BitConverter.GetBytes is little-endian on x86/x64, so
                                        // index 1 is the high byte, and 500 goes out as 0x01,
                                        // 0xF4. Bits above 16 are dropped: 70000 goes out as 0x11,
                                        // 0x70, which reads back as 4464.
                                        TesztMenu.SetData(TesztMenu._lastSetData, new byte[] { BitConverter.GetBytes(Row1Col1)[1], BitConverter.GetBytes(Row1Col1)[0]
                                            , BitConverter.GetBytes(Row1Col2)[1], BitConverter.GetBytes(Row1Col2)[0], BitConverter.GetBytes(Row1Col3)[1], BitConverter.GetBytes(Row1Col3)[0]
                                            , BitConverter.GetBytes(Row1Col4)[1], BitConverter.GetBytes(Row1Col4)[0] });
                                    });
                                }
                                catch (Exception ex)
                                {
                                    // Failures from the delegate, such as a table with too few
                                    // rows, are logged and stop the write chain at this row.
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            case GET_DATA.TighteningsOKNumber:
                                try
                                {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        TesztMenu._lastSetData = GET_DATA.TighteningsREVNumber;
                                        // The TighteningsOKNumber ack writes two zero bytes to
                                        // TighteningsREVNumber.
                                        TesztMenu.SetData(TesztMenu._lastSetData, new byte[] { 0, 0 });
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            case GET_DATA.TighteningsREVNumber:
                                try
                                {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        // The REV ack sets _lastSetData to None and sends nothing
                                        // more. The progress bar is left as it is.
                                        TesztMenu._lastSetData = GET_DATA.None;
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;


                            case GET_DATA.UniqueCounter:
                                try
                                {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        // The UniqueCounter ack hides the progress bar and sends
                                        // nothing further.
                                        TesztMenu.progressBar.Visibility = Visibility.Hidden;
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;    

                            // The TableRow1 ack writes row index 1 as TableRow2, read back through
                            // ToString and TryParse.
                            case GET_DATA.TableRow1:
                                try {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        int Row1Col1 = 0;
                                        int Row1Col2 = 0;
                                        int Row1Col3 = 0;
                                        int Row1Col4 = 0;
                                        int.TryParse(TesztMenu._telnenoTable.Rows[1][0].ToString(), out Row1Col1);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[1][1].ToString(), out Row1Col2);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[1][2].ToString(), out Row1Col3);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[1][3].ToString(), out Row1Col4);
                                        if (TesztMenu.unit)
                                        {
                                            Row1Col1 = Convert.ToInt32(Math.Round((ushort)Row1Col1 * TesztMenu.oneFtLb));
                                            Row1Col2 = Convert.ToInt32(Math.Round((ushort)Row1Col2 * TesztMenu.oneFtLb));
                                            Row1Col3 = Convert.ToInt32(Math.Round((ushort)Row1Col3 * TesztMenu.oneFtLb));
                                            Row1Col4 = Convert.ToInt32(Math.Round((ushort)Row1Col4 * TesztMenu.oneFtLb));
                                        }
                                        TesztMenu._lastSetData = GET_DATA.TableRow2;
                                        TesztMenu.SetData(TesztMenu._lastSetData, new byte[] { BitConverter.GetBytes(Row1Col1)[1], BitConverter.GetBytes(Row1Col1)[0]
                                            , BitConverter.GetBytes(Row1Col2)[1], BitConverter.GetBytes(Row1Col2)[0], BitConverter.GetBytes(Row1Col3)[1], BitConverter.GetBytes(Row1Col3)[0]
                                            , BitConverter.GetBytes(Row1Col4)[1], BitConverter.GetBytes(Row1Col4)[0] });
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            // The TableRow2 ack writes row index 2 as TableRow3.
                            case GET_DATA.TableRow2:
                                try {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        int Row2Col1 = 0;
                                        int Row2Col2 = 0;
                                        int Row2Col3 = 0;
                                        int Row2Col4 = 0;
                                        int.TryParse(TesztMenu._telnenoTable.Rows[2][0].ToString(), out Row2Col1);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[2][1].ToString(), out Row2Col2);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[2][2].ToString(), out Row2Col3);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[2][3].ToString(), out Row2Col4);
                                        if (TesztMenu.unit)
                                        {
                                            Row2Col1 = Convert.ToInt32(Math.Round((ushort)Row2Col1 * TesztMenu.oneFtLb));
                                            Row2Col2 = Convert.ToInt32(Math.Round((ushort)Row2Col2 * TesztMenu.oneFtLb));
                                            Row2Col3 = Convert.ToInt32(Math.Round((ushort)Row2Col3 * TesztMenu.oneFtLb));
                                            Row2Col4 = Convert.ToInt32(Math.Round((ushort)Row2Col4 * TesztMenu.oneFtLb));
                                        }
                                        TesztMenu._lastSetData = GET_DATA.TableRow3;
                                        TesztMenu.SetData(TesztMenu._lastSetData, new byte[] { BitConverter.GetBytes(Row2Col1)[1], BitConverter.GetBytes(Row2Col1)[0]
                                            , BitConverter.GetBytes(Row2Col2)[1], BitConverter.GetBytes(Row2Col2)[0], BitConverter.GetBytes(Row2Col3)[1], BitConverter.GetBytes(Row2Col3)[0]
                                            , BitConverter.GetBytes(Row2Col4)[1], BitConverter.GetBytes(Row2Col4)[0] });
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            // The TableRow3 ack writes row index 3 as TableRow4, each value
                            // big-endian.
                            case GET_DATA.TableRow3:
                                try {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        int Row3Col1 = 0;
                                        int Row3Col2 = 0;
                                        int Row3Col3 = 0;
                                        int Row3Col4 = 0;
                                        int.TryParse(TesztMenu._telnenoTable.Rows[3][0].ToString(), out Row3Col1);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[3][1].ToString(), out Row3Col2);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[3][2].ToString(), out Row3Col3);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[3][3].ToString(), out Row3Col4);
                                        if (TesztMenu.unit)
                                        {
                                            Row3Col1 = Convert.ToInt32(Math.Round((ushort)Row3Col1 * TesztMenu.oneFtLb));
                                            Row3Col2 = Convert.ToInt32(Math.Round((ushort)Row3Col2 * TesztMenu.oneFtLb));
                                            Row3Col3 = Convert.ToInt32(Math.Round((ushort)Row3Col3 * TesztMenu.oneFtLb));
                                            Row3Col4 = Convert.ToInt32(Math.Round((ushort)Row3Col4 * TesztMenu.oneFtLb));
                                        }
                                        TesztMenu._lastSetData = GET_DATA.TableRow4;
                                        TesztMenu.SetData(TesztMenu._lastSetData, new byte[] { BitConverter.GetBytes(Row3Col1)[1], BitConverter.GetBytes(Row3Col1)[0]
                                            , BitConverter.GetBytes(Row3Col2)[1], BitConverter.GetBytes(Row3Col2)[0], BitConverter.GetBytes(Row3Col3)[1], BitConverter.GetBytes(Row3Col3)[0]
                                            , BitConverter.GetBytes(Row3Col4)[1], BitConverter.GetBytes(Row3Col4)[0] });
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            // The TableRow4 ack writes row index 4 as TableRow5.
                            case GET_DATA.TableRow4:
                                try {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        int Row4Col1 = 0;
                                        int Row4Col2 = 0;
                                        int Row4Col3 = 0;
                                        int Row4Col4 = 0;
                                        int.TryParse(TesztMenu._telnenoTable.Rows[4][0].ToString(), out Row4Col1);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[4][1].ToString(), out Row4Col2);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[4][2].ToString(), out Row4Col3);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[4][3].ToString(), out Row4Col4);
                                        if (TesztMenu.unit)
                                        {
                                            Row4Col1 = Convert.ToInt32(Math.Round((ushort)Row4Col1 * TesztMenu.oneFtLb));
                                            Row4Col2 = Convert.ToInt32(Math.Round((ushort)Row4Col2 * TesztMenu.oneFtLb));
                                            Row4Col3 = Convert.ToInt32(Math.Round((ushort)Row4Col3 * TesztMenu.oneFtLb));
                                            Row4Col4 = Convert.ToInt32(Math.Round((ushort)Row4Col4 * TesztMenu.oneFtLb));
                                        }
                                        TesztMenu._lastSetData = GET_DATA.TableRow5;
                                        TesztMenu.SetData(TesztMenu._lastSetData, new byte[] { BitConverter.GetBytes(Row4Col1)[1], BitConverter.GetBytes(Row4Col1)[0]
                                            , BitConverter.GetBytes(Row4Col2)[1], BitConverter.GetBytes(Row4Col2)[0], BitConverter.GetBytes(Row4Col3)[1], BitConverter.GetBytes(Row4Col3)[0]
                                            , BitConverter.GetBytes(Row4Col4)[1], BitConverter.GetBytes(Row4Col4)[0] });
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            // The TableRow5 ack writes row index 5 as TableRow6.
                            case GET_DATA.TableRow5:
                                try {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        int Row5Col1 = 0;
                                        int Row5Col2 = 0;
                                        int Row5Col3 = 0;
                                        int Row5Col4 = 0;
                                        int.TryParse(TesztMenu._telnenoTable.Rows[5][0].ToString(), out Row5Col1);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[5][1].ToString(), out Row5Col2);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[5][2].ToString(), out Row5Col3);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[5][3].ToString(), out Row5Col4);
                                        if (TesztMenu.unit)
                                        {
                                            Row5Col1 = Convert.ToInt32(Math.Round((ushort)Row5Col1 * TesztMenu.oneFtLb));
                                            Row5Col2 = Convert.ToInt32(Math.Round((ushort)Row5Col2 * TesztMenu.oneFtLb));
                                            Row5Col3 = Convert.ToInt32(Math.Round((ushort)Row5Col3 * TesztMenu.oneFtLb));
                                            Row5Col4 = Convert.ToInt32(Math.Round((ushort)Row5Col4 * TesztMenu.oneFtLb));
                                        }
                                        TesztMenu._lastSetData = GET_DATA.TableRow6;
                                        TesztMenu.SetData(TesztMenu._lastSetData, new byte[] { BitConverter.GetBytes(Row5Col1)[1], BitConverter.GetBytes(Row5Col1)[0]
                                            , BitConverter.GetBytes(Row5Col2)[1], BitConverter.GetBytes(Row5Col2)[0], BitConverter.GetBytes(Row5Col3)[1], BitConverter.GetBytes(Row5Col3)[0]
                                            , BitConverter.GetBytes(Row5Col4)[1], BitConverter.GetBytes(Row5Col4)[0] });
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            // The TableRow6 ack writes row index 6 as TableRow7, converted first
                            // when unit is set.
                            case GET_DATA.TableRow6:
                                try {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        int Row6Col1 = 0;
                                        int Row6Col2 = 0;
                                        int Row6Col3 = 0;
                                        int Row6Col4 = 0;
                                        int.TryParse(TesztMenu._telnenoTable.Rows[6][0].ToString(), out Row6Col1);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[6][1].ToString(), out Row6Col2);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[6][2].ToString(), out Row6Col3);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[6][3].ToString(), out Row6Col4);
                                        if (TesztMenu.unit)
                                        {
                                            Row6Col1 = Convert.ToInt32(Math.Round((ushort)Row6Col1 * TesztMenu.oneFtLb));
                                            Row6Col2 = Convert.ToInt32(Math.Round((ushort)Row6Col2 * TesztMenu.oneFtLb));
                                            Row6Col3 = Convert.ToInt32(Math.Round((ushort)Row6Col3 * TesztMenu.oneFtLb));
                                            Row6Col4 = Convert.ToInt32(Math.Round((ushort)Row6Col4 * TesztMenu.oneFtLb));
                                        }
                                        TesztMenu._lastSetData = GET_DATA.TableRow7;
                                        TesztMenu.SetData(TesztMenu._lastSetData, new byte[] { BitConverter.GetBytes(Row6Col1)[1], BitConverter.GetBytes(Row6Col1)[0]
                                            , BitConverter.GetBytes(Row6Col2)[1], BitConverter.GetBytes(Row6Col2)[0], BitConverter.GetBytes(Row6Col3)[1], BitConverter.GetBytes(Row6Col3)[0]
                                            , BitConverter.GetBytes(Row6Col4)[1], BitConverter.GetBytes(Row6Col4)[0] });
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            // The TableRow7 ack writes row index 7 as TableRow8.
                            case GET_DATA.TableRow7:
                                try {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        int Row7Col1 = 0;
                                        int Row7Col2 = 0;
                                        int Row7Col3 = 0;
                                        int Row7Col4 = 0;
                                        int.TryParse(TesztMenu._telnenoTable.Rows[7][0].ToString(), out Row7Col1);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[7][1].ToString(), out Row7Col2);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[7][2].ToString(), out Row7Col3);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[7][3].ToString(), out Row7Col4);
                                        if (TesztMenu.unit)
                                        {
                                            Row7Col1 = Convert.ToInt32(Math.Round((ushort)Row7Col1 * TesztMenu.oneFtLb));
                                            Row7Col2 = Convert.ToInt32(Math.Round((ushort)Row7Col2 * TesztMenu.oneFtLb));
                                            Row7Col3 = Convert.ToInt32(Math.Round((ushort)Row7Col3 * TesztMenu.oneFtLb));
                                            Row7Col4 = Convert.ToInt32(Math.Round((ushort)Row7Col4 * TesztMenu.oneFtLb));
                                        }
                                        TesztMenu._lastSetData = GET_DATA.TableRow8;
                                        TesztMenu.SetData(TesztMenu._lastSetData, new byte[] { BitConverter.GetBytes(Row7Col1)[1], BitConverter.GetBytes(Row7Col1)[0]
                                            , BitConverter.GetBytes(Row7Col2)[1], BitConverter.GetBytes(Row7Col2)[0], BitConverter.GetBytes(Row7Col3)[1], BitConverter.GetBytes(Row7Col3)[0]
                                            , BitConverter.GetBytes(Row7Col4)[1], BitConverter.GetBytes(Row7Col4)[0] });
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            // The TableRow8 ack writes row index 8 as TableRow9.
                            case GET_DATA.TableRow8:
                                try {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        int Row8Col1 = 0;
                                        int Row8Col2 = 0;
                                        int Row8Col3 = 0;
                                        int Row8Col4 = 0;
                                        int.TryParse(TesztMenu._telnenoTable.Rows[8][0].ToString(), out Row8Col1);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[8][1].ToString(), out Row8Col2);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[8][2].ToString(), out Row8Col3);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[8][3].ToString(), out Row8Col4);
                                        if (TesztMenu.unit)
                                        {
                                            Row8Col1 = Convert.ToInt32(Math.Round((ushort)Row8Col1 * TesztMenu.oneFtLb));
                                            Row8Col2 = Convert.ToInt32(Math.Round((ushort)Row8Col2 * TesztMenu.oneFtLb));
                                            Row8Col3 = Convert.ToInt32(Math.Round((ushort)Row8Col3 * TesztMenu.oneFtLb));
                                            Row8Col4 = Convert.ToInt32(Math.Round((ushort)Row8Col4 * TesztMenu.oneFtLb));
                                        }
                                        TesztMenu._lastSetData = GET_DATA.TableRow9;
                                        TesztMenu.SetData(TesztMenu._lastSetData, new byte[] { BitConverter.GetBytes(Row8Col1)[1], BitConverter.GetBytes(Row8Col1)[0]
                                            , BitConverter.GetBytes(Row8Col2)[1], BitConverter.GetBytes(Row8Col2)[0], BitConverter.GetBytes(Row8Col3)[1], BitConverter.GetBytes(Row8Col3)[0]
                                            , BitConverter.GetBytes(Row8Col4)[1], BitConverter.GetBytes(Row8Col4)[0] });
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            // The TableRow9 ack writes row index 9 as TableRow10.
                            case GET_DATA.TableRow9:
                                try {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        int Row9Col1 = 0;
                                        int Row9Col2 = 0;
                                        int Row9Col3 = 0;
                                        int Row9Col4 = 0;
                                        int.TryParse(TesztMenu._telnenoTable.Rows[9][0].ToString(), out Row9Col1);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[9][1].ToString(), out Row9Col2);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[9][2].ToString(), out Row9Col3);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[9][3].ToString(), out Row9Col4);
                                        if (TesztMenu.unit)
                                        {
                                            Row9Col1 = Convert.ToInt32(Math.Round((ushort)Row9Col1 * TesztMenu.oneFtLb));
                                            Row9Col2 = Convert.ToInt32(Math.Round((ushort)Row9Col2 * TesztMenu.oneFtLb));
                                            Row9Col3 = Convert.ToInt32(Math.Round((ushort)Row9Col3 * TesztMenu.oneFtLb));
                                            Row9Col4 = Convert.ToInt32(Math.Round((ushort)Row9Col4 * TesztMenu.oneFtLb));
                                        }
                                        TesztMenu._lastSetData = GET_DATA.TableRow10;
                                        TesztMenu.SetData(TesztMenu._lastSetData, new byte[] { BitConverter.GetBytes(Row9Col1)[1], BitConverter.GetBytes(Row9Col1)[0]
                                            , BitConverter.GetBytes(Row9Col2)[1], BitConverter.GetBytes(Row9Col2)[0], BitConverter.GetBytes(Row9Col3)[1], BitConverter.GetBytes(Row9Col3)[0]
                                            , BitConverter.GetBytes(Row9Col4)[1], BitConverter.GetBytes(Row9Col4)[0] });
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            // The TableRow10 ack writes row index 10 as TableRow11.
                            case GET_DATA.TableRow10:
                                try {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        int Row10Col1 = 0;
                                        int Row10Col2 = 0;
                                        int Row10Col3 = 0;
                                        int Row10Col4 = 0;
                                        int.TryParse(TesztMenu._telnenoTable.Rows[10][0].ToString(), out Row10Col1);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[10][1].ToString(), out Row10Col2);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[10][2].ToString(), out Row10Col3);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[10][3].ToString(), out Row10Col4);
                                        if (TesztMenu.unit)
                                        {
                                            Row10Col1 = Convert.ToInt32(Math.Round((ushort)Row10Col1 * TesztMenu.oneFtLb));
                                            Row10Col2 = Convert.ToInt32(Math.Round((ushort)Row10Col2 * TesztMenu.oneFtLb));
                                            Row10Col3 = Convert.ToInt32(Math.Round((ushort)Row10Col3 * TesztMenu.oneFtLb));
                                            Row10Col4 = Convert.ToInt32(Math.Round((ushort)Row10Col4 * TesztMenu.oneFtLb));
                                        }
                                        TesztMenu._lastSetData = GET_DATA.TableRow11;
                                        TesztMenu.SetData(TesztMenu._lastSetData, new byte[] { BitConverter.GetBytes(Row10Col1)[1], BitConverter.GetBytes(Row10Col1)[0]
                                            , BitConverter.GetBytes(Row10Col2)[1], BitConverter.GetBytes(Row10Col2)[0], BitConverter.GetBytes(Row10Col3)[1], BitConverter.GetBytes(Row10Col3)[0]
                                            , BitConverter.GetBytes(Row10Col4)[1], BitConverter.GetBytes(Row10Col4)[0] });
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            // The TableRow11 ack writes row index 11 as TableRow12.
                            case GET_DATA.TableRow11:
                                try
                                {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        int Row11Col1 = 0;
                                        int Row11Col2 = 0;
                                        int Row11Col3 = 0;
                                        int Row11Col4 = 0;
                                        int.TryParse(TesztMenu._telnenoTable.Rows[11][0].ToString(), out Row11Col1);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[11][1].ToString(), out Row11Col2);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[11][2].ToString(), out Row11Col3);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[11][3].ToString(), out Row11Col4);
                                        if (TesztMenu.unit)
                                        {
                                            Row11Col1 = Convert.ToInt32(Math.Round((ushort)Row11Col1 * TesztMenu.oneFtLb));
                                            Row11Col2 = Convert.ToInt32(Math.Round((ushort)Row11Col2 * TesztMenu.oneFtLb));
                                            Row11Col3 = Convert.ToInt32(Math.Round((ushort)Row11Col3 * TesztMenu.oneFtLb));
                                            Row11Col4 = Convert.ToInt32(Math.Round((ushort)Row11Col4 * TesztMenu.oneFtLb));
                                        }
                                        TesztMenu._lastSetData = GET_DATA.TableRow12;
                                        TesztMenu.SetData(TesztMenu._lastSetData, new byte[] { BitConverter.GetBytes(Row11Col1)[1], BitConverter.GetBytes(Row11Col1)[0]
                                            , BitConverter.GetBytes(Row11Col2)[1], BitConverter.GetBytes(Row11Col2)[0], BitConverter.GetBytes(Row11Col3)[1], BitConverter.GetBytes(Row11Col3)[0]
                                            , BitConverter.GetBytes(Row11Col4)[1], BitConverter.GetBytes(Row11Col4)[0] });
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            // The TableRow12 ack writes row index 12 as TableRow13.
                            case GET_DATA.TableRow12:
                                try {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        int Row12Col1 = 0;
                                        int Row12Col2 = 0;
                                        int Row12Col3 = 0;
                                        int Row12Col4 = 0;
                                        int.TryParse(TesztMenu._telnenoTable.Rows[12][0].ToString(), out Row12Col1);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[12][1].ToString(), out Row12Col2);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[12][2].ToString(), out Row12Col3);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[12][3].ToString(), out Row12Col4);
                                        if (TesztMenu.unit)
                                        {
                                            Row12Col1 = Convert.ToInt32(Math.Round((ushort)Row12Col1 * TesztMenu.oneFtLb));
                                            Row12Col2 = Convert.ToInt32(Math.Round((ushort)Row12Col2 * TesztMenu.oneFtLb));
                                            Row12Col3 = Convert.ToInt32(Math.Round((ushort)Row12Col3 * TesztMenu.oneFtLb));
                                            Row12Col4 = Convert.ToInt32(Math.Round((ushort)Row12Col4 * TesztMenu.oneFtLb));
                                        }
                                        TesztMenu._lastSetData = GET_DATA.TableRow13;
                                        TesztMenu.SetData(TesztMenu._lastSetData, new byte[] { BitConverter.GetBytes(Row12Col1)[1], BitConverter.GetBytes(Row12Col1)[0]
                                            , BitConverter.GetBytes(Row12Col2)[1], BitConverter.GetBytes(Row12Col2)[0], BitConverter.GetBytes(Row12Col3)[1], BitConverter.GetBytes(Row12Col3)[0]
                                            , BitConverter.GetBytes(Row12Col4)[1], BitConverter.GetBytes(Row12Col4)[0] });
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            // The TableRow13 ack writes row index 13 as TableRow14.
                            case GET_DATA.TableRow13:
                                try {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        int Row13Col1 = 0;
                                        int Row13Col2 = 0;
                                        int Row13Col3 = 0;
                                        int Row13Col4 = 0;
                                        int.TryParse(TesztMenu._telnenoTable.Rows[13][0].ToString(), out Row13Col1);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[13][1].ToString(), out Row13Col2);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[13][2].ToString(), out Row13Col3);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[13][3].ToString(), out Row13Col4);
                                        if (TesztMenu.unit)
                                        {
                                            Row13Col1 = Convert.ToInt32(Math.Round((ushort)Row13Col1 * TesztMenu.oneFtLb));
                                            Row13Col2 = Convert.ToInt32(Math.Round((ushort)Row13Col2 * TesztMenu.oneFtLb));
                                            Row13Col3 = Convert.ToInt32(Math.Round((ushort)Row13Col3 * TesztMenu.oneFtLb));
                                            Row13Col4 = Convert.ToInt32(Math.Round((ushort)Row13Col4 * TesztMenu.oneFtLb));
                                        }
                                        TesztMenu._lastSetData = GET_DATA.TableRow14;
                                        TesztMenu.SetData(TesztMenu._lastSetData, new byte[] { BitConverter.GetBytes(Row13Col1)[1], BitConverter.GetBytes(Row13Col1)[0]
                                            , BitConverter.GetBytes(Row13Col2)[1], BitConverter.GetBytes(Row13Col2)[0], BitConverter.GetBytes(Row13Col3)[1], BitConverter.GetBytes(Row13Col3)[0]
                                            , BitConverter.GetBytes(Row13Col4)[1], BitConverter.GetBytes(Row13Col4)[0] });
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            // The TableRow14 ack writes the last row, index 14, as TableRow15.
                            case GET_DATA.TableRow14:
                                try {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        int Row14Col1 = 0;
                                        int Row14Col2 = 0;
                                        int Row14Col3 = 0;
                                        int Row14Col4 = 0;
                                        int.TryParse(TesztMenu._telnenoTable.Rows[14][0].ToString(), out Row14Col1);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[14][1].ToString(), out Row14Col2);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[14][2].ToString(), out Row14Col3);
                                        int.TryParse(TesztMenu._telnenoTable.Rows[14][3].ToString(), out Row14Col4);
                                        if (TesztMenu.unit)
                                        {
                                            Row14Col1 = Convert.ToInt32(Math.Round((ushort)Row14Col1 * TesztMenu.oneFtLb));
                                            Row14Col2 = Convert.ToInt32(Math.Round((ushort)Row14Col2 * TesztMenu.oneFtLb));
                                            Row14Col3 = Convert.ToInt32(Math.Round((ushort)Row14Col3 * TesztMenu.oneFtLb));
                                            Row14Col4 = Convert.ToInt32(Math.Round((ushort)Row14Col4 * TesztMenu.oneFtLb));
                                        }
                                        TesztMenu._lastSetData = GET_DATA.TableRow15;
                                        TesztMenu.SetData(TesztMenu._lastSetData, new byte[] { BitConverter.GetBytes(Row14Col1)[1], BitConverter.GetBytes(Row14Col1)[0]
                                            , BitConverter.GetBytes(Row14Col2)[1], BitConverter.GetBytes(Row14Col2)[0], BitConverter.GetBytes(Row14Col3)[1], BitConverter.GetBytes(Row14Col3)[0]
                                            , BitConverter.GetBytes(Row14Col4)[1], BitConverter.GetBytes(Row14Col4)[0] });
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            case GET_DATA.TableRow15:
                                try {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        // The TableRow15 ack re-enables unitSwitch and sends one
                                        // more write: field None carrying the FWTool text in
                                        // Encoding.Default. The None case at the end of this
                                        // switch handles its ack.
                                        TesztMenu.unitSwitch.IsEnabled = true;
                                        TesztMenu._lastSetData = GET_DATA.None;
                                        TesztMenu.SetData(TesztMenu._lastSetData, Encoding.Default.GetBytes(TesztMenu.fwToolTextBox.Text));
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            case GET_DATA.FWTool:
                                try {
                                    TesztMenu.Dispatcher.Invoke(() => {

                                    });
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                                break;

                            // Clearing chain: each TighteningsRowN ack writes eight zero bytes,
                            // four 16-bit zeros, to row N+1.
                            case GET_DATA.TighteningsRow1:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    TesztMenu._lastSetData = GET_DATA.TighteningsRow2;
                                    TesztMenu.SetData(TesztMenu._lastSetData, new byte[8]);
                                });
                                break;

                            // The TighteningsRow2 ack zeroes TighteningsRow3.
                            case GET_DATA.TighteningsRow2:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    TesztMenu._lastSetData = GET_DATA.TighteningsRow3;
                                    TesztMenu.SetData(TesztMenu._lastSetData, new byte[8]);
                                });
                                break;

                            // The TighteningsRow3 ack zeroes TighteningsRow4.
                            case GET_DATA.TighteningsRow3:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    TesztMenu._lastSetData = GET_DATA.TighteningsRow4;
                                    TesztMenu.SetData(TesztMenu._lastSetData, new byte[8]);
                                });
                                break;

                            // The TighteningsRow4 ack zeroes TighteningsRow5.
                            case GET_DATA.TighteningsRow4:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    TesztMenu._lastSetData = GET_DATA.TighteningsRow5;
                                    TesztMenu.SetData(TesztMenu._lastSetData, new byte[8]);
                                });
                                break;

                            // The TighteningsRow5 ack zeroes TighteningsRow6.
                            case GET_DATA.TighteningsRow5:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    TesztMenu._lastSetData = GET_DATA.TighteningsRow6;
                                    TesztMenu.SetData(TesztMenu._lastSetData, new byte[8]);
                                });
                                break;

                            // The TighteningsRow6 ack zeroes TighteningsRow7.
                            case GET_DATA.TighteningsRow6:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    TesztMenu._lastSetData = GET_DATA.TighteningsRow7;
                                    TesztMenu.SetData(TesztMenu._lastSetData, new byte[8]);
                                });
                                break;

                            // The TighteningsRow7 ack zeroes TighteningsRow8.
                            case GET_DATA.TighteningsRow7:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    TesztMenu._lastSetData = GET_DATA.TighteningsRow8;
                                    TesztMenu.SetData(TesztMenu._lastSetData, new byte[8]);
                                });
                                break;

                            // The TighteningsRow8 ack zeroes TighteningsRow9.
                            case GET_DATA.TighteningsRow8:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    TesztMenu._lastSetData = GET_DATA.TighteningsRow9;
                                    TesztMenu.SetData(TesztMenu._lastSetData, new byte[8]);
                                });
                                break;

                            // The TighteningsRow9 ack zeroes TighteningsRow10.
                            case GET_DATA.TighteningsRow9:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    TesztMenu._lastSetData = GET_DATA.TighteningsRow10;
                                    TesztMenu.SetData(TesztMenu._lastSetData, new byte[8]);
                                });
                                break;

                            // The TighteningsRow10 ack zeroes TighteningsRow11.
                            case GET_DATA.TighteningsRow10:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    TesztMenu._lastSetData = GET_DATA.TighteningsRow11;
                                    TesztMenu.SetData(TesztMenu._lastSetData, new byte[8]);
                                });
                                break;

                            // The TighteningsRow11 ack zeroes TighteningsRow12.
                            case GET_DATA.TighteningsRow11:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    TesztMenu._lastSetData = GET_DATA.TighteningsRow12;
                                    TesztMenu.SetData(TesztMenu._lastSetData, new byte[8]);
                                });
                                break;

                            // The TighteningsRow12 ack zeroes TighteningsRow13.
                            case GET_DATA.TighteningsRow12:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    TesztMenu._lastSetData = GET_DATA.TighteningsRow13;
                                    TesztMenu.SetData(TesztMenu._lastSetData, new byte[8]);
                                });
                                break;

                            // The TighteningsRow13 ack zeroes TighteningsRow14.
                            case GET_DATA.TighteningsRow13:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    TesztMenu._lastSetData = GET_DATA.TighteningsRow14;
                                    TesztMenu.SetData(TesztMenu._lastSetData, new byte[8]);
                                });
                                break;

                            // The TighteningsRow14 ack zeroes TighteningsRow15, the last row.
                            case GET_DATA.TighteningsRow14:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    TesztMenu._lastSetData = GET_DATA.TighteningsRow15;
                                    TesztMenu.SetData(TesztMenu._lastSetData, new byte[8]);
                                });
                                break;

                            case GET_DATA.TighteningsRow15:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    try
                                    {
                                        // After the last zeroed row, the PC's current date is
                                        // written as TigthteningsCountResetDate: year offset from
                                        // 2000, month and day.
                                        DateTime time = DateTime.Now;
                                        byte Y = (byte)(time.Year - 2000);
                                        byte M = (byte)time.Month;
                                        byte D = (byte)time.Day;
                                        TesztMenu._lastSetData = GET_DATA.TigthteningsCountResetDate;
                                        TesztMenu.SetData(TesztMenu._lastSetData, new byte[] { Y, M, D });
                                    }
                                    catch (Exception ex)
                                    {
                                        Console.WriteLine("ERROR: " + ex.ToString());
                                    }
                                });
                                break;

                            case GET_DATA.TighteningsCounterSettings:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    // Ends the service write chain: _lastSetData becomes None and
                                    // the progress bar is hidden.
                                    TesztMenu._lastSetData = GET_DATA.None;
                                    TesztMenu.progressBar.Visibility = Visibility.Hidden;
                                });
                                break;

                            case GET_DATA.TELNENOServiceDate:
                                // The service-date ack stops downloadTimeout, then branches on
                                // _setNextField.
                                downloadTimeout.Stop();
                                // When _setNextField is false, the bar is hidden, _getNextField is
                                // cleared and the service date is read back at once.
                                if (!TesztMenu._setNextField)
                                {
                                    TesztMenu.Dispatcher.Invoke(() => {
                                        TesztMenu.progressBar.Visibility = Visibility.Hidden;
                                        TesztMenu._lastSetData = GET_DATA.None;
                                        TesztMenu._getNextField = false;
                                        TesztMenu._lastGetData = GET_DATA.TELNENOServiceDate;
                                        TesztMenu.GetData(TesztMenu._lastGetData);
                                    });
                                }
                                else TesztMenu.Dispatcher.Invoke(() => {
                                    TesztMenu._lastSetData = GET_DATA.TELNENOServiceID;
                                    // When _setNextField is true, the service ID goes next. The
                                    // text passes through Convert.ToInt32 first, so non-numeric
                                    // text throws inside Invoke and reaches the outer catch before
                                    // SetData. What is written is the text itself in
                                    // Encoding.Default.
                                    byte[] b = BitConverter.GetBytes(Convert.ToInt32(TesztMenu.telnenoServiceIDTextBox.Text));
                                    TesztMenu.SetData(TesztMenu._lastSetData, Encoding.Default.GetBytes(TesztMenu.telnenoServiceIDTextBox.Text));
                                });
                                break;

                            case GET_DATA.TELNENOServiceID:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    // Five check boxes become one byte. BitArray.CopyTo puts
                                    // element 0 in the lowest bit, so OK is bit 0, NOK bit 1, REV
                                    // bit 2, clear-enabled bit 3 and GPS bit 4. With only OK and
                                    // GPS checked the byte is 0b00010001, which is 17.
                                    bool[] b = new bool[] { TesztMenu.tighteningsCountOKCheckBox.IsChecked == true, TesztMenu.tighteningsCountNOKCheckBox.IsChecked == true, TesztMenu.tighteningsCountREVCheckBox.IsChecked == true, TesztMenu.tighteningsCountClearEnabledCheckBox.IsChecked == true
                                        , TesztMenu.useGpsModuleCheckBox.IsChecked == true };
                                    BitArray bits = new BitArray(b);
                                    byte[] c = new byte[1];
                                    bits.CopyTo(c, 0);
                                    TesztMenu._lastSetData = GET_DATA.TighteningsCounterSettings;

                                    // The one-byte value is written as TighteningsCounterSettings,
                                    // whose ack ends the chain.
                                    TesztMenu.SetData(TesztMenu._lastSetData, new byte[] { c[0] });
                                });
                                break;

                            // Acks for HWVersion and FWVersion end without a further write.
                            case GET_DATA.HWVersion:

                                break;

                            case GET_DATA.FWVersion:

                                break;

                            case GET_DATA.TigthteningsCountResetDate:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    // During a clearing run, the reset-date ack clears
                                    // _tighteningClearing and sets the label to the PC's current
                                    // short date. Either way the write chain ends and the bar is
                                    // hidden.
                                    if (TesztMenu._tighteningClearing)
                                    {
                                        TesztMenu._tighteningClearing = false;
                                        TesztMenu.lastResetDateText.Text = "Date of last reset: " + DateTime.Now.ToShortDateString();
                                    }
                                    TesztMenu._lastSetData = GET_DATA.None;
                                    TesztMenu.progressBar.Visibility = Visibility.Hidden;
                                });
                                break;

                            // Second-table clearing: each ndTighteningsRowN ack writes eight zero
                            // bytes to row N+1.
                            case GET_DATA.ndTighteningsRow1:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    TesztMenu._lastSetData = GET_DATA.ndTighteningsRow2;
                                    TesztMenu.SetData(TesztMenu._lastSetData, new byte[8]);
                                });
                                break;

                            // The ndTighteningsRow2 ack zeroes ndTighteningsRow3.
                            case GET_DATA.ndTighteningsRow2:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    TesztMenu._lastSetData = GET_DATA.ndTighteningsRow3;
                                    TesztMenu.SetData(TesztMenu._lastSetData, new byte[8]);
                                });
                                break;

                            // The ndTighteningsRow3 ack zeroes ndTighteningsRow4.
                            case GET_DATA.ndTighteningsRow3:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    TesztMenu._lastSetData = GET_DATA.ndTighteningsRow4;
                                    TesztMenu.SetData(TesztMenu._lastSetData, new byte[8]);
                                });
                                break;

                            // The ndTighteningsRow4 ack zeroes ndTighteningsRow5.
                            case GET_DATA.ndTighteningsRow4:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    TesztMenu._lastSetData = GET_DATA.ndTighteningsRow5;
                                    TesztMenu.SetData(TesztMenu._lastSetData, new byte[8]);
                                });
                                break;

                            // The ndTighteningsRow5 ack zeroes ndTighteningsRow6.
                            case GET_DATA.ndTighteningsRow5:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    TesztMenu._lastSetData = GET_DATA.ndTighteningsRow6;
                                    TesztMenu.SetData(TesztMenu._lastSetData, new byte[8]);
                                });
                                break;

                            // The ndTighteningsRow6 ack zeroes ndTighteningsRow7.
                            case GET_DATA.ndTighteningsRow6:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    TesztMenu._lastSetData = GET_DATA.ndTighteningsRow7;
                                    TesztMenu.SetData(TesztMenu._lastSetData, new byte[8]);
                                });
                                break;

                            // The ndTighteningsRow7 ack zeroes ndTighteningsRow8.
                            case GET_DATA.ndTighteningsRow7:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    TesztMenu._lastSetData = GET_DATA.ndTighteningsRow8;
                                    TesztMenu.SetData(TesztMenu._lastSetData, new byte[8]);
                                });
                                break;

                            // The ndTighteningsRow8 ack zeroes ndTighteningsRow9.
                            case GET_DATA.ndTighteningsRow8:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    TesztMenu._lastSetData = GET_DATA.ndTighteningsRow9;
                                    TesztMenu.SetData(TesztMenu._lastSetData, new byte[8]);
                                });
                                break;

                            // The ndTighteningsRow9 ack zeroes ndTighteningsRow10.
                            case GET_DATA.ndTighteningsRow9:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    TesztMenu._lastSetData = GET_DATA.ndTighteningsRow10;
                                    TesztMenu.SetData(TesztMenu._lastSetData, new byte[8]);
                                });
                                break;

                            // The ndTighteningsRow10 ack zeroes ndTighteningsRow11.
                            case GET_DATA.ndTighteningsRow10:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    TesztMenu._lastSetData = GET_DATA.ndTighteningsRow11;
                                    TesztMenu.SetData(TesztMenu._lastSetData, new byte[8]);
                                });
                                break;

                            // The ndTighteningsRow11 ack zeroes ndTighteningsRow12.
                            case GET_DATA.ndTighteningsRow11:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    TesztMenu._lastSetData = GET_DATA.ndTighteningsRow12;
                                    TesztMenu.SetData(TesztMenu._lastSetData, new byte[8]);
                                });
                                break;

                            // The ndTighteningsRow12 ack zeroes ndTighteningsRow13.
                            case GET_DATA.ndTighteningsRow12:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    TesztMenu._lastSetData = GET_DATA.ndTighteningsRow13;
                                    TesztMenu.SetData(TesztMenu._lastSetData, new byte[8]);
                                });
                                break;

                            // The ndTighteningsRow13 ack zeroes ndTighteningsRow14.
                            case GET_DATA.ndTighteningsRow13:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    TesztMenu._lastSetData = GET_DATA.ndTighteningsRow14;
                                    TesztMenu.SetData(TesztMenu._lastSetData, new byte[8]);
                                });
                                break;

                            // The ndTighteningsRow14 ack zeroes ndTighteningsRow15.
                            case GET_DATA.ndTighteningsRow14:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    TesztMenu._lastSetData = GET_DATA.ndTighteningsRow15;
                                    TesztMenu.SetData(TesztMenu._lastSetData, new byte[8]);
                                });
                                break;

                            case GET_DATA.ndTighteningsRow15:
                                TesztMenu.Dispatcher.Invoke(() => {
                                    try
                                    {
                                        // After the last zeroed row, a None read is sent. The None
                                        // case of the 085 switch handles its reply and re-enables
                                        // the controls.
                                        TesztMenu._lastSetData = GET_DATA.None;    
                                        TesztMenu.GetData(TesztMenu._lastSetData);
                                    }
                                    catch (Exception ex)
                                    {
                                        Console.WriteLine("ERROR: " + ex.ToString());
                                    }
                                });
                                break;

                            case GET_DATA.None:
                                // The None write ack stops downloadTimeout and re-enables
                                // TesztMenu's controls. Unlike the read-side None case, it does
                                // not change MenuPanel and MenuButton.
                                downloadTimeout.Stop();
                                TesztMenu.Dispatcher.Invoke(() => {
                                    TesztMenu.progressBar.Visibility = Visibility.Hidden;
                                    TesztMenu.downloadMemBtn.IsEnabled = true;
                                    TesztMenu.setDateBtn.IsEnabled = true;
                                    TesztMenu.clearRecordsBtn.IsEnabled = true;
                                    TesztMenu.exportExcelBtn.IsEnabled = true;
                                    TesztMenu.exportPdfBtn.IsEnabled = true;
                                    TesztMenu.ActivatorTabItem.IsEnabled = true;
                                    TesztMenu.unitSwitchT.IsEnabled = true;
                                });
                                TesztMenu.Dispatcher.Invoke(() => {
                                    TesztMenu.progressBar.Visibility = Visibility.Hidden;
                                });
                                break;
                        }

                        break;

                    case "981":
                        // A 981 frame restarts the countdown at 120 with a one-second tick.
                        countSeconds = 120;
                        sleepTimer.Stop();
                        // Removing the handler before adding it keeps exactly one subscription,
                        // however many 981 frames arrive. Delegates made from the same method on
                        // the same instance compare equal, so the removal matches.
                        sleepTimer.Tick -= new EventHandler(onSleepTimerTick);
                        sleepTimer.Tick += new EventHandler(onSleepTimerTick);
                        sleepTimer.Interval = new TimeSpan(0, 0, 1);
                        // Start after Stop begins a fresh one-second interval. The 043 case stops
                        // the timer again.
                        sleepTimer.Start();
                        break;
                }
            }
            catch
            {

            }
        }
    }
}
