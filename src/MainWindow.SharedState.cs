/*
 * Static state shared by the main window's partial class: program states, user levels, the sleep
 * timer, job-repeat counters, dialog suppression flags and packet type constants. connectToAP
 * tries the client connection on a worker thread and, on failure, disconnects the wifi and returns
 * the UI to the connect panel. onSleepTimerTick counts countSeconds down and disconnects at zero.
 * getRawDataCRC builds a one-byte additive checksum over a packet.
 */
using System.Windows;
using System;
using System.Windows.Media.Animation;
using System.Windows.Documents;
using SimpleWifi;
using SimpleWifi.Win32.Interop;
using System.Windows.Threading;
using SimpleWifi.Win32;
using System.Windows.Controls;
using SimpleTcp;
using LANBEVIO.Properties;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Xml.XPath;
using Notification.Wpf;
using System.Windows.Documents;
using Microsoft.Win32;
using System.Net.NetworkInformation;

namespace LANBEVIO
{
	public partial class MainWindow : Window
	{
		public enum ProgramState
		{
			Login,
			Connect,
			Display
		}

		public enum UserLevel
		{
			NONE,
			Guest,
			Worker,
			Technician,
			Admin,
			Debugger,
			TelnenoAdmin
		}

		public static DateTime _silentTime = DateTime.Now;
		public static DispatcherTimer sleepTimer = new DispatcherTimer();

		private static string key = "<encryption-key>";

		//admin
		private static string adminID = "<admin-id>";
		private static string adminPW = "<admin-password>";
		private static string pAdminID = "<service-admin-id>";
		private static string pAdminPW = "<service-admin-password>";

		//wifi automata
		public static string customSSID = "";

		//константы пакетов
		internal static readonly string SenderType = "5";
		internal static readonly string ReceiverType = "3";

		public static bool activated = false;
		public static int displayReset = 5;

		public static string _ScrewdriverId = "";

		/// <summary>
		/// Being async void, the awaited task's exceptions are caught inside it; the UI changes are
		/// marshalled through Dispatcher.Invoke because the catch block runs on a thread-pool
		/// thread.
		/// </summary>
		internal static async void connectToAP()
		{
			await Task.Run(() =>
			{
				try
				{
					client.ConnectWithRetries(8000);
				}
				catch (Exception e)
				{
					wifi.Disconnect();
					mainWindow.Dispatcher.Invoke(() =>
					{
						programState = ProgramState.Connect;
						LanguageManager languageManager = new LanguageManager();
						mainWindow.ConnectionErrorMessage.Text = languageManager["MAINWINDOW_ACCESSPOINT_NOTREADY", lang];
						mainWindow.LoginPanel.Visibility = Visibility.Hidden;
						mainWindow.ConnectPanel.Visibility = Visibility.Visible;
						mainWindow.MenuPanel.Visibility = Visibility.Hidden;
						mainWindow.DisplayPanel.Visibility = Visibility.Hidden;
						mainWindow.connectBtn.IsEnabled = true;
					});
					programState = ProgramState.Connect;
				}
			});
		}

		private static bool _connecting = true;

		public static int jobRepeatIndex = 1;
		public static int jobRepeatCount = 2;

		public static bool dontShowAgain1Yr = false;
		public static bool dontShowAgainNotSameDate = false;
		public static bool dontShowAgainNotActivated = false;

		public static bool jobRepeatStopSent = false;
		public static bool jRepeatR2 = false;

		public static bool manualDisconnect = false;

		internal static void onSleepTimerTick(object sender, EventArgs e)
		{
			// Each tick either decrements or disconnects; with countSeconds at 2, the ticks go
			// 2→1, 1→0, and the third tick stops the timer and disconnects.
			if (countSeconds < 1)
			{
				sleepTimer.Stop();
				LOG2("DISCONNECT REASON: SLEEP");
				wifi.Disconnect();
			}
			else
			{
				RefreshProperties?.Invoke("SleepTimer");
				countSeconds -= 1;
			}
		}

		private static Random random = new Random();

		internal static string getRawDataCRC(byte[] rawData)
		{
			byte CRC = 0xFF;

			// Skips the first byte and the last three, so arrays shorter than 5 bytes return "FF".
			for (int i = 1; i < rawData.Length - 3; i++)
			{
				// Byte addition wraps modulo 256 in the default unchecked context: bytes 0x01,
				// 0x02 give 0xFF+1=0x00, then 0x02, returned as "02".
				CRC += rawData[i];
			}

			return CRC.ToString("X2");
		}
	}
}
