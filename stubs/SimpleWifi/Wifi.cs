// Stand-in for the SimpleWifi library: the Wi-Fi adapter is a device, so this lists the networks
// named in the LANBEVIO_WIFI_SSIDS environment variable (separated by ';') for a machine that has
// already joined the screwdriver's Wi-Fi, and reports the connection status the program asks for.
using System;
using System.Collections.Generic;

namespace SimpleWifi
{
    public class Wifi
    {
        /// <summary>
        /// Name of the environment variable that lists the access points, e.g. "NET_A;NET_B".
        /// Unset or empty means no access points.
        /// </summary>
        private const string SsidVariable = "LANBEVIO_WIFI_SSIDS";

        public event EventHandler<WifiStatusEventArgs> ConnectionStatusChanged;

        public List<AccessPoint> GetAccessPoints()
        {
            List<AccessPoint> accessPoints = new List<AccessPoint>();
            string value = Environment.GetEnvironmentVariable(SsidVariable);
            if (string.IsNullOrEmpty(value)) return accessPoints;

            foreach (string part in value.Split(';'))
            {
                string name = part.Trim();
                if (name != "") accessPoints.Add(new AccessPoint(this, name));
            }
            return accessPoints;
        }

        public void Disconnect()
        {
            OnStatusChanged(WifiStatus.Disconnected);
        }

        internal void OnStatusChanged(WifiStatus status)
        {
            ConnectionStatusChanged?.Invoke(this, new WifiStatusEventArgs(status));
        }
    }

    public class AccessPoint
    {
        private readonly Wifi _wifi;

        internal AccessPoint(Wifi wifi, string name)
        {
            _wifi = wifi;
            Name = name;
        }

        public string Name { get; }

        /// <summary>
        /// The machine is already on this network, so the connection always succeeds. Raises
        /// ConnectionStatusChanged (Connected) on the Wifi this access point came from.
        /// </summary>
        public bool Connect(AuthRequest request, bool overwriteProfile)
        {
            if (request == null) throw new ArgumentNullException(nameof(request));
            _wifi.OnStatusChanged(WifiStatus.Connected);
            return true;
        }
    }

    public class AuthRequest
    {
        public AuthRequest(AccessPoint accessPoint)
        {
            if (accessPoint == null) throw new ArgumentNullException(nameof(accessPoint));
        }

        public string Password { get; set; }
    }

    public enum WifiStatus
    {
        Disconnected,
        Connected
    }

    public class WifiStatusEventArgs : EventArgs
    {
        internal WifiStatusEventArgs(WifiStatus newStatus)
        {
            NewStatus = newStatus;
        }

        public WifiStatus NewStatus { get; }
    }
}

namespace SimpleWifi.Win32
{
    // Present so that "using SimpleWifi.Win32;" resolves; the program takes nothing from it.
    internal static class Win32Namespace
    {
    }
}

namespace SimpleWifi.Win32.Interop
{
    // Present so that "using SimpleWifi.Win32.Interop;" resolves; the program takes nothing from it.
    internal static class InteropNamespace
    {
    }
}
