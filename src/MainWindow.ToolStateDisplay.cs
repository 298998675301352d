/*
 * Shows the current state of one screwdriver in the main window and sends outgoing packets over
 * the TCP client. FillGUIDefaults and RefreshGUI read ScrewDriverState in the same order: base
 * texts and colors, a freerun override, the switch-position message, a result-based background, a
 * TURBO override, the OK-to-FREERUN reset and the DISABLED view. Each later step overwrites what
 * earlier ones set, so the order decides what is shown. RefreshGUI adds a 5-second background
 * reset, overlays for results "8", "4" and "7", and the FreeValue modes. Both methods share
 * displayResetTimer, so the method that runs last owns the pending reset. SendData checks
 * _silentTime and passes raw bytes to Send, which checks programState and reconnects Wi-Fi if
 * sending throws.
 */
using System;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Media;

namespace LANBEVIO
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Fills the display from ScrewDriverState without the 5-second background reset or the
        /// result and FreeValue overlays that RefreshGUI applies. A Result of a single space blanks
        /// the fields but still passes through the TURBO, OK and DISABLED steps at the end. A null
        /// state clears only texts and two tile backgrounds.
        /// </summary>
        private void FillGUIDefaults()
        {
            if (ScrewDriverState != null)
            {
                // A single-space Result gives the idle view: the id stays, the other texts are
                // blanked, and the error and remaining tiles get their neutral backgrounds. The
                // gear and switch tiles keep whatever colors they had.
                if (ScrewDriverState.Result == " ")
                {
                    idTextBlock.Text = _ScrewdriverId;
                    pidTextBlock.Text = "";
                    remainTextBlock.Text = "";
                    remainingScrewsTextView.Text = ScrewDriverState.Result == "5" ? "" : "Remaining screwing".ToUpper();
                    gearTextView.Text = "";
                    switchTextView.Text = "";
                    errorTextView.Text = "";
                    errorTextViewLayout.Background = Brushes.Black;
                    remainingScrewsTextViewLayout.Background = (Brush)new BrushConverter().ConvertFrom("#FFFFD3C5");
                }
                else
                {
                    idTextBlock.Text = _ScrewdriverId;
                    pidTextBlock.Text = ScrewDriverState.VIN;
                    // Result "6" shows OK, "5" shows DISABLED, and any other value shows
                    // ScrewsCount. The reset step below compares against this exact "OK" text.
                    remainTextBlock.Text = ScrewDriverState.Result == "6" ? "OK" : ScrewDriverState.Result == "5" ? "DISABLED" : ScrewDriverState.ScrewsCount;
                    remainingScrewsTextView.Text = ScrewDriverState.Result == "5" ? "" : "Remaining screwing".ToUpper();
                    // The result-based choice at the end of this branch replaces this background,
                    // so a color change for a result must be made there.
                    remainingScrewsTextViewLayout.Background = ScrewDriverState.Result == "5" ? (Brush)new BrushConverter().ConvertFrom("#FFCC0000") : (Brush)new BrushConverter().ConvertFrom("#FFFFD3C5");

                    // Example: actual "2" and required "3" show "2 > 3" on #FFCC0000; matching
                    // positions show only the position on #FF00CC00.
                    gearTextView.Text = ScrewDriverState.ActualGearPosition != ScrewDriverState.RequiredGearPosition ? $"{ScrewDriverState.ActualGearPosition} > {ScrewDriverState.RequiredGearPosition}" : $"{ScrewDriverState.ActualGearPosition}";
                    gearLayout.Background = ScrewDriverState.ActualGearPosition != ScrewDriverState.RequiredGearPosition ? (Brush)new BrushConverter().ConvertFrom("#FFCC0000") : (Brush)new BrushConverter().ConvertFrom("#FF00CC00");

                    // When the positions match, the required position is shown, which equals the
                    // actual one.
                    switchTextView.Text = ScrewDriverState.ActualDialSwitchPosition != ScrewDriverState.RequiredDialSwitchPosition ? $"{ScrewDriverState.ActualDialSwitchPosition} > {ScrewDriverState.RequiredDialSwitchPosition}" : $"{ScrewDriverState.RequiredDialSwitchPosition}";
                    switchLayout.Background = ScrewDriverState.ActualDialSwitchPosition != ScrewDriverState.RequiredDialSwitchPosition ? (Brush)new BrushConverter().ConvertFrom("#FFCC0000") : (Brush)new BrushConverter().ConvertFrom("#FF00CC00");



                    //      FREERUN
                    if (ScrewDriverState.RequiredGearPosition == "00" && ScrewDriverState.Result != "5" && ScrewDriverState.Result != "6")
                    {
                        // Freerun applies when the required gear is "00" and Result is neither "5"
                        // nor "6". Both tiles then show their actual positions on #0390fc with no
                        // target, the remaining label is hidden, and the error tile and PID are
                        // cleared.
                        Console.WriteLine("FREERUN");
                        switchTextView.Text = ScrewDriverState.ActualDialSwitchPosition;
                        switchLayout.Background = (Brush)new BrushConverter().ConvertFrom("#0390fc");
                        gearTextView.Text = ScrewDriverState.ActualGearPosition;
                        gearLayout.Background = (Brush)new BrushConverter().ConvertFrom("#0390fc");

                        remainTextBlock.Text = "FREERUN";
                        remainingScrewsTextView.Visibility = Visibility.Hidden;
                        errorTextView.Text = "";
                        errorTextViewLayout.Background = Brushes.Black;

                        pidTextBlock.Text = "";
                    }
                    else
                    {
                        // Freerun, DISABLED and the reset timer hide this label, so every
                        // non-freerun pass makes it visible again.
                        remainingScrewsTextView.Visibility = Visibility.Visible;
                        // ERROR TEXT VIEW
                        if (ScrewDriverState.ActualGearPosition != ScrewDriverState.RequiredGearPosition)
                        {
                            // The gear is checked first, so while the gear is wrong a dial-switch
                            // mismatch does not decide the message. The message appears only for
                            // FreeValue "0" or "1" and a Result other than "5".
                            if ((ScrewDriverState.FreeValue == "0" || ScrewDriverState.FreeValue == "1") && ScrewDriverState.Result != "5")
                            {
                                errorTextView.Text = "Please set the switches to the position above!".ToUpper();
                                errorTextViewLayout.Background = (Brush)new BrushConverter().ConvertFrom("#FFCC0000");
                            }
                            else
                            {
                                errorTextView.Text = "";
                                errorTextViewLayout.Background = Brushes.Black;
                            }
                        }
                        else if (ScrewDriverState.ActualDialSwitchPosition != ScrewDriverState.RequiredDialSwitchPosition)
                        {
                            // Same rule for the dial switch, allowed when FreeValue is "0" or "2".
                            if ((ScrewDriverState.FreeValue == "0" || ScrewDriverState.FreeValue == "2") && ScrewDriverState.Result != "5")
                            {
                                errorTextView.Text = "Please set the switches to the position above!".ToUpper();
                                errorTextViewLayout.Background = (Brush)new BrushConverter().ConvertFrom("#FFCC0000");
                            }
                            else
                            {
                                errorTextView.Text = "";
                                errorTextViewLayout.Background = Brushes.Black;
                            }
                        }
                        else
                        {
                            errorTextView.Text = "";
                            errorTextViewLayout.Background = Brushes.Black;
                        }
                    }

                    // Final background of the remaining tile by Result: "2" or "6" gives
                    // #FF00CC00, "4" gives #d9d200, "3" or "5" gives #FFCC0000, and any other
                    // value gives #FFFFD3C5. Example: Result "3" ends on #FFCC0000, although the
                    // earlier step set #FFFFD3C5 for it.
                    remainingScrewsTextViewLayout.Background = ScrewDriverState.Result == "2" || ScrewDriverState.Result == "6" ? (Brush)new BrushConverter().ConvertFrom("#FF00CC00") : ScrewDriverState.Result == "4" ? (Brush)new BrushConverter().ConvertFrom("#d9d200") : ScrewDriverState.Result == "3" || ScrewDriverState.Result == "5" ? (Brush)new BrushConverter().ConvertFrom("#FFCC0000") : (Brush)new BrushConverter().ConvertFrom("#FFFFD3C5");
                }




                // Actual dial positions "17", "16" and "0" are shown as TURBO, with " > required"
                // added when the required position differs. This step runs after freerun and
                // replaces the freerun switch text as well.
                if ((ScrewDriverState.ActualDialSwitchPosition == "17" || ScrewDriverState.ActualDialSwitchPosition == "16") || ScrewDriverState.ActualDialSwitchPosition == "0")
                {
                    switchTextView.Text = ScrewDriverState.ActualDialSwitchPosition != ScrewDriverState.RequiredDialSwitchPosition ? $"TURBO > {ScrewDriverState.RequiredDialSwitchPosition}" : $"TURBO";
                    // Recolors the switch tile unless the required gear is "00" and Result is not
                    // "5"; Result "6" recolors in every case. Example: required gear "00" with
                    // Result "3" makes the condition false, so the freerun #0390fc stays.
                    if (!(ScrewDriverState.RequiredGearPosition == "00" && ScrewDriverState.Result != "5") || ScrewDriverState.Result == "6")
                    {
                        switchLayout.Background = ScrewDriverState.ActualDialSwitchPosition != ScrewDriverState.RequiredDialSwitchPosition ? (Brush)new BrushConverter().ConvertFrom("#FFCC0000") : (Brush)new BrushConverter().ConvertFrom("#FF00CC00");
                    }

                }

                // Each pass cancels the pending reset before deciding whether to start a new one,
                // so an older reset is not left scheduled behind a newer state.
                displayResetTimer?.Dispose();
                displayResetTimer = null;
                // Only Result "6" produces OK, and freerun needs a Result other than "6", so
                // nothing in between replaces OK before this check.
                if (remainTextBlock.Text == "OK")
                {
                    // displayReset is in seconds. Zero switches to the freerun view at once and
                    // returns, which skips the DISABLED step below; that step cannot apply while
                    // the display reads OK, so the switch positions are shown here instead.
                    if (displayReset == 0)
                    {
                        idTextBlock.Text = _ScrewdriverId;
                        switchTextView.Text = ScrewDriverState.ActualDialSwitchPosition;
                        switchLayout.Background = (Brush)new BrushConverter().ConvertFrom("#0390fc");
                        gearTextView.Text = ScrewDriverState.ActualGearPosition;
                        gearLayout.Background = (Brush)new BrushConverter().ConvertFrom("#0390fc");
                        remainTextBlock.Text = "FREERUN";
                        remainingScrewsTextView.Visibility = Visibility.Hidden;
                        errorTextView.Text = "";
                        errorTextViewLayout.Background = Brushes.Black;
                        pidTextBlock.Text = "";
                        switchPositions.Visibility = Visibility.Visible;
                        return;
                    }
                    // System.Threading.Timer runs its callback on a thread-pool thread, so the
                    // updates go through Dispatcher.Invoke to reach the WPF controls. The due time
                    // is displayReset seconds in milliseconds (3 gives 3000), and Timeout.Infinite
                    // as the period makes it fire once. ScrewDriverState is read when the callback
                    // runs. Unlike the immediate path, this callback leaves switchPositions
                    // visibility unchanged.
                    displayResetTimer = new Timer(new TimerCallback((state) =>
                    {
                        Dispatcher.Invoke(new Action(() =>
                        {
                            idTextBlock.Text = _ScrewdriverId;
                            switchTextView.Text = ScrewDriverState.ActualDialSwitchPosition;
                            switchLayout.Background = (Brush)new BrushConverter().ConvertFrom("#0390fc");
                            gearTextView.Text = ScrewDriverState.ActualGearPosition;
                            gearLayout.Background = (Brush)new BrushConverter().ConvertFrom("#0390fc");
                            remainTextBlock.Text = "FREERUN";
                            remainingScrewsTextView.Visibility = Visibility.Hidden;
                            errorTextView.Text = "";
                            errorTextViewLayout.Background = Brushes.Black;
                            pidTextBlock.Text = "";
                        }));
                    }), null, displayReset * 1000, Timeout.Infinite);
                }


                // Result "5" shows DISABLED and hides the remaining label, PID and
                // switchPositions. Any other result makes switchPositions visible.
                if (ScrewDriverState.Result == "5")
                {
                    Dispatcher.Invoke(() =>
                    {
                        remainTextBlock.Text = "DISABLED";
                        remainingScrewsTextView.Visibility = Visibility.Hidden;
                        pidTextBlock.Text = "";
                        switchPositions.Visibility = Visibility.Hidden;
                    });

                }
                else
                    switchPositions.Visibility = Visibility.Visible;
            }
            else
            {
                // With no state, the texts are cleared and the error and remaining tiles are
                // reset. Gear and switch tile colors, visibilities and any pending reset timer are
                // left unchanged.
                idTextBlock.Text = _ScrewdriverId;
                pidTextBlock.Text = "";
                remainTextBlock.Text = "";
                gearTextView.Text = "";
                switchTextView.Text = "";
                errorTextView.Text = "";

                errorTextViewLayout.Background = Brushes.Black;
                remainingScrewsTextViewLayout.Background = (Brush)new BrushConverter().ConvertFrom("#FFFFD3C5");
            }
        }
        /// <summary>
        /// Repaints the display from ScrewDriverState with the same base, freerun, message,
        /// result-color, TURBO, OK-reset and DISABLED steps as FillGUIDefaults. Between them it
        /// adds a 5-second reset of the remaining tile, overlays for results "8", "4" and "7", and
        /// the FreeValue modes. Later steps overwrite earlier texts and colors.
        /// </summary>
        private void RefreshGUI(string s)
        {
            if (ScrewDriverState != null)
            {
                idTextBlock.Text = _ScrewdriverId;
                pidTextBlock.Text = ScrewDriverState.VIN;
                remainTextBlock.Text = ScrewDriverState.Result == "6" ? "OK" : ScrewDriverState.Result == "5" ? "DISABLED" : ScrewDriverState.ScrewsCount;
                // Result "5" blanks the caption; any other result shows the remaining caption.
                remainingScrewsTextView.Text = ScrewDriverState.Result == "5" ? "" : "Remaining screwing".ToUpper();
                remainingScrewsTextViewLayout.Background = ScrewDriverState.Result == "5" ? (Brush)new BrushConverter().ConvertFrom("#FFCC0000") : (Brush)new BrushConverter().ConvertFrom("#FFFFD3C5");

                gearTextView.Text = ScrewDriverState.ActualGearPosition != ScrewDriverState.RequiredGearPosition ? $"{ScrewDriverState.ActualGearPosition} > {ScrewDriverState.RequiredGearPosition}" : $"{ScrewDriverState.ActualGearPosition}";
                gearLayout.Background = ScrewDriverState.ActualGearPosition != ScrewDriverState.RequiredGearPosition ? (Brush)new BrushConverter().ConvertFrom("#FFCC0000") : (Brush)new BrushConverter().ConvertFrom("#FF00CC00");

                switchTextView.Text = ScrewDriverState.ActualDialSwitchPosition != ScrewDriverState.RequiredDialSwitchPosition ? $"{ScrewDriverState.ActualDialSwitchPosition} > {ScrewDriverState.RequiredDialSwitchPosition}" : $"{ScrewDriverState.RequiredDialSwitchPosition}";
                switchLayout.Background = ScrewDriverState.ActualDialSwitchPosition != ScrewDriverState.RequiredDialSwitchPosition ? (Brush)new BrushConverter().ConvertFrom("#FFCC0000") : (Brush)new BrushConverter().ConvertFrom("#FF00CC00");

                //      FREERUN
                if (ScrewDriverState.RequiredGearPosition == "00" && ScrewDriverState.Result != "5" && ScrewDriverState.Result != "6")
                {
                    Console.WriteLine("FREERUN");
                    switchTextView.Text = ScrewDriverState.ActualDialSwitchPosition;
                    switchLayout.Background = (Brush)new BrushConverter().ConvertFrom("#0390fc");
                    gearTextView.Text = ScrewDriverState.ActualGearPosition;
                    gearLayout.Background = (Brush)new BrushConverter().ConvertFrom("#0390fc");

                    remainTextBlock.Text = "FREERUN";
                    remainingScrewsTextView.Visibility = Visibility.Hidden;
                    errorTextView.Text = "";
                    errorTextViewLayout.Background = Brushes.Black;

                    pidTextBlock.Text = "";
                }
                else
                {
                    remainingScrewsTextView.Visibility = Visibility.Visible;
                    // ERROR TEXT VIEW
                    if (ScrewDriverState.ActualGearPosition != ScrewDriverState.RequiredGearPosition)
                    {
                        // The gear message needs FreeValue "0" or "1"; with "1", the FreeValue
                        // step below repaints only the switch tile.
                        if ((ScrewDriverState.FreeValue == "0" || ScrewDriverState.FreeValue == "1") && ScrewDriverState.Result != "5")
                        {
                            errorTextView.Text = "Please set the switches to the position above!".ToUpper();
                            errorTextViewLayout.Background = (Brush)new BrushConverter().ConvertFrom("#FFCC0000");
                        }
                        else
                        {
                            errorTextView.Text = "";
                            errorTextViewLayout.Background = Brushes.Black;
                        }
                    }
                    else if (ScrewDriverState.ActualDialSwitchPosition != ScrewDriverState.RequiredDialSwitchPosition)
                    {
                        if ((ScrewDriverState.FreeValue == "0" || ScrewDriverState.FreeValue == "2") && ScrewDriverState.Result != "5")
                        {
                            errorTextView.Text = "Please set the switches to the position above!".ToUpper();
                            errorTextViewLayout.Background = (Brush)new BrushConverter().ConvertFrom("#FFCC0000");
                        }
                        else
                        {
                            errorTextView.Text = "";
                            errorTextViewLayout.Background = Brushes.Black;
                        }
                    }
                    else
                    {
                        errorTextView.Text = "";
                        errorTextViewLayout.Background = Brushes.Black;
                    }
                }



                // For any Result other than "5" or "6", this color lasts only until the 5-second
                // timer below fires.
                remainingScrewsTextViewLayout.Background = ScrewDriverState.Result == "2" || ScrewDriverState.Result == "6" ? (Brush)new BrushConverter().ConvertFrom("#FF00CC00") : ScrewDriverState.Result == "4" ? (Brush)new BrushConverter().ConvertFrom("#d9d200") : ScrewDriverState.Result == "3" || ScrewDriverState.Result == "5" ? (Brush)new BrushConverter().ConvertFrom("#FFCC0000") : (Brush)new BrushConverter().ConvertFrom("#FFFFD3C5");




                // Disposing the previous timer first restarts the 5-second window on every
                // refresh. Example: Result "2" paints #FF00CC00, and 5000 ms after the latest
                // refresh the tile returns to #FFFFD3C5 through the dispatcher. Results "5" and
                // "6" start no timer and keep their color.
                _backGroundTimer?.Dispose();
                _backGroundTimer = null;
                if (ScrewDriverState.Result != "5" && ScrewDriverState.Result != "6")
                {
                    _backGroundTimer = new Timer(new TimerCallback((state) =>
                    {
                        Dispatcher.Invoke(new Action(() =>
                        {
                            remainingScrewsTextViewLayout.Background = (Brush)new BrushConverter().ConvertFrom("#FFFFD3C5");
                        }));
                    }), null, 5000, Timeout.Infinite);
                }

                // BATTERY PROBLEM

                if (ScrewDriverState.Result == "8")
                {
                    // Result "8" replaces whatever message the mismatch checks set above.
                    errorTextView.Text = "Battery problem!".ToUpper();
                    errorTextViewLayout.Background = (Brush)new BrushConverter().ConvertFrom("#FFCC0000");
                }

                // REC ERROR
                if (ScrewDriverState.Result == "4")
                {
                    // The Result "4" overlay applies only when the gear or the switch does not
                    // match. Each mismatched tile then turns #d9d200 and each matching one
                    // #FF00CC00, and both texts show the actual position without the "> required"
                    // target.
                    if (ScrewDriverState.ActualDialSwitchPosition != ScrewDriverState.RequiredDialSwitchPosition || ScrewDriverState.ActualGearPosition != ScrewDriverState.RequiredGearPosition)
                    {
                        remainingScrewsTextViewLayout.Background = (Brush)new BrushConverter().ConvertFrom("#d9d200");
                        gearLayout.Background = (Brush)new BrushConverter().ConvertFrom("#d9d200");
                        gearLayout.Background = ScrewDriverState.ActualGearPosition != ScrewDriverState.RequiredGearPosition ? (Brush)new BrushConverter().ConvertFrom("#d9d200") : (Brush)new BrushConverter().ConvertFrom("#FF00CC00");
                        switchLayout.Background = ScrewDriverState.ActualDialSwitchPosition != ScrewDriverState.RequiredDialSwitchPosition ? (Brush)new BrushConverter().ConvertFrom("#d9d200") : (Brush)new BrushConverter().ConvertFrom("#FF00CC00");
                        gearTextView.Text = ScrewDriverState.ActualGearPosition;
                        switchTextView.Text = ScrewDriverState.ActualDialSwitchPosition;
                    }
                }

                // WRONG DIRCETION
                if (ScrewDriverState.Result == "7")
                {
                    // Result "7" likewise replaces the error text set earlier in this pass.
                    errorTextView.Text = "Wrong screw direction!".ToUpper();
                    errorTextViewLayout.Background = (Brush)new BrushConverter().ConvertFrom("#FFCC0000");
                }




                //  FREERUN CONDITIONS
                if (ScrewDriverState.FreeValue == "0")
                {
                }
                else if (ScrewDriverState.FreeValue == "1")
                {
                    // FreeValue "1" repaints the switch tile, "2" the gear tile and "3" both,
                    // showing the actual position on #0390fc. This overrides the mismatch and
                    // Result "4" colors, while "0" and any other value leave the tiles as they
                    // are.
                    switchTextView.Text = ScrewDriverState.ActualDialSwitchPosition;
                    switchLayout.Background = (Brush)new BrushConverter().ConvertFrom("#0390fc");
                }
                else if (ScrewDriverState.FreeValue == "2")
                {
                    gearTextView.Text = ScrewDriverState.ActualGearPosition;
                    gearLayout.Background = (Brush)new BrushConverter().ConvertFrom("#0390fc");
                }
                else if (ScrewDriverState.FreeValue == "3")
                {
                    switchTextView.Text = ScrewDriverState.ActualDialSwitchPosition;
                    switchLayout.Background = (Brush)new BrushConverter().ConvertFrom("#0390fc");
                    gearTextView.Text = ScrewDriverState.ActualGearPosition;
                    gearLayout.Background = (Brush)new BrushConverter().ConvertFrom("#0390fc");
                }








                if ((ScrewDriverState.ActualDialSwitchPosition == "17" || ScrewDriverState.ActualDialSwitchPosition == "16") || ScrewDriverState.ActualDialSwitchPosition == "0")
                {
                    // This runs after the FreeValue step, so a TURBO position replaces a switch
                    // text that FreeValue just set.
                    switchTextView.Text = ScrewDriverState.ActualDialSwitchPosition != ScrewDriverState.RequiredDialSwitchPosition ? $"TURBO > {ScrewDriverState.RequiredDialSwitchPosition}" : $"TURBO";
                    if (!(ScrewDriverState.RequiredGearPosition == "00" && ScrewDriverState.Result != "5") || ScrewDriverState.Result == "6")
                    {
                        switchLayout.Background = ScrewDriverState.ActualDialSwitchPosition != ScrewDriverState.RequiredDialSwitchPosition ? (Brush)new BrushConverter().ConvertFrom("#FFCC0000") : (Brush)new BrushConverter().ConvertFrom("#FF00CC00");
                    }

                }

                // Both methods share displayResetTimer and displayReset, so a refresh cancels a
                // reset scheduled by FillGUIDefaults, and the reverse.
                displayResetTimer?.Dispose();
                displayResetTimer = null;
                if (remainTextBlock.Text == "OK")
                {
                    if (displayReset == 0)
                    {
                        idTextBlock.Text = _ScrewdriverId;
                        switchTextView.Text = ScrewDriverState.ActualDialSwitchPosition;
                        switchLayout.Background = (Brush)new BrushConverter().ConvertFrom("#0390fc");
                        gearTextView.Text = ScrewDriverState.ActualGearPosition;
                        gearLayout.Background = (Brush)new BrushConverter().ConvertFrom("#0390fc");
                        remainTextBlock.Text = "FREERUN";
                        remainingScrewsTextView.Visibility = Visibility.Hidden;
                        errorTextView.Text = "";
                        errorTextViewLayout.Background = Brushes.Black;
                        pidTextBlock.Text = "";
                        switchPositions.Visibility = Visibility.Visible;
                        return;
                    }
                    // Example: displayReset 5 gives a single callback 5000 ms later, which
                    // replaces the OK view with FREERUN.
                    displayResetTimer = new Timer(new TimerCallback((state) =>
                    {
                        Dispatcher.Invoke(new Action(() =>
                        {
                            idTextBlock.Text = _ScrewdriverId;
                            switchTextView.Text = ScrewDriverState.ActualDialSwitchPosition;
                            switchLayout.Background = (Brush)new BrushConverter().ConvertFrom("#0390fc");
                            gearTextView.Text = ScrewDriverState.ActualGearPosition;
                            gearLayout.Background = (Brush)new BrushConverter().ConvertFrom("#0390fc");
                            remainTextBlock.Text = "FREERUN";
                            remainingScrewsTextView.Visibility = Visibility.Hidden;
                            errorTextView.Text = "";
                            errorTextViewLayout.Background = Brushes.Black;
                            pidTextBlock.Text = "";
                        }));
                    }), null, displayReset * 1000, Timeout.Infinite);
                }

                // Comes last, so DISABLED and the hidden switchPositions hold over everything set
                // above for Result "5".
                if (ScrewDriverState.Result == "5")
                {
                    Dispatcher.Invoke(() =>
                    {
                        remainTextBlock.Text = "DISABLED";
                        remainingScrewsTextView.Visibility = Visibility.Hidden;
                        pidTextBlock.Text = "";
                        switchPositions.Visibility = Visibility.Hidden;
                    });

                }
                else
                    switchPositions.Visibility = Visibility.Visible;
            }
            else
            {
                // Like FillGUIDefaults, the null case leaves the 5-second timer and the reset
                // timer unchanged.
                idTextBlock.Text = _ScrewdriverId;
                pidTextBlock.Text = "";
                remainTextBlock.Text = "";
                gearTextView.Text = "";
                switchTextView.Text = "";
                errorTextView.Text = "";

                errorTextViewLayout.Background = Brushes.Black;
                remainingScrewsTextViewLayout.Background = (Brush)new BrushConverter().ConvertFrom("#FFFFD3C5");
            }
        }

        /// <summary>
        /// Send data
        /// </summary>
        /// <param name="packet"></param>
        public static void SendData(Packet packet)
        {
            // While _silentTime lies in the future, packets are dropped and not queued; sending
            // resumes once DateTime.Now passes it.
            if (_silentTime > DateTime.Now)
            {
                return;
            }
            Send(packet.RawData);
            // Written after Send returns, also when Send skipped the bytes because of the program
            // state. Encoding.ASCII shows bytes above 127 as '?'.
            Console.WriteLine("txraw: " + Encoding.ASCII.GetString(packet.RawData));
        }

        /// <summary>
        /// Sends on the shared static client. Nothing is sent in the Connect or Login states, and
        /// an empty array is only reported on the console.
        /// </summary>
        public static void Send(byte[] bytes)
        {
            if (programState == ProgramState.Connect || programState == ProgramState.Login)
                return;

            if (bytes.Length > 0)
            {
                try
                {
                    // Bytes are logged as decimal values separated by spaces, e.g. {2, 65} becomes
                    // "TCP TX: 2 65".
                    LOG2($"TCP TX: {string.Join(" ", bytes)}");
                    Console.Write("output byte: ");
                    foreach (var item in bytes)
                        Console.Write($"{item.ToString()} ");
                    Console.WriteLine();
                    client.Send(bytes);
                    // Reached only when client.Send did not throw. Stopping and starting
                    // keepAliveTimer makes its interval count from the last successful send.
                    keepAliveTimer.Stop();
                    keepAliveTimer.Start();
                }
                catch (Exception e)
                {
                    // The exception message goes to the console, and the full exception with the
                    // bytes goes to LOG2, before the reconnect below.
                    Console.WriteLine(e.Message);
                    LOG2($"TCP TX ERROR: {e} Data: {string.Join(" ", bytes)}");
                    // Any send failure disconnects the Wi-Fi and calls connectToAP. The packet itself is
                    // not retried.
                    wifi.Disconnect();
                    connectToAP();
                }
            }
            else
            {
                Console.WriteLine("Client: Empty message");
            }
        }
    }
}
