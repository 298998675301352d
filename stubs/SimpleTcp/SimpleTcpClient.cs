// Stand-in for the SimpleTcp library: a small TCP client with only the members LANBEVIO calls.
using System;
using System.Diagnostics;
using System.Net.Sockets;
using System.Threading;

namespace SimpleTcp
{
    public class SimpleTcpClient
    {
        // Time allowed for one connection attempt made by Connect().
        private const int ConnectTimeoutMs = 5000;
        // Pause between two attempts of ConnectWithRetries, so a refused connection does not spin.
        private const int RetryPauseMs = 200;

        private readonly string _ipPort;
        private readonly string _host;
        private readonly int _port;
        private readonly object _lock = new object();
        private readonly object _sendLock = new object();
        private TcpClient _client;
        private NetworkStream _stream;

        public SimpleTcpClientEvents Events { get; } = new SimpleTcpClientEvents();

        /// <summary>
        /// ipPort is "host:port", for example "192.168.100.1:5000".
        /// </summary>
        public SimpleTcpClient(string ipPort)
        {
            int colon = ipPort == null ? -1 : ipPort.LastIndexOf(':');
            if (colon <= 0 || !int.TryParse(ipPort.Substring(colon + 1), out _port))
                throw new ArgumentException("Expected \"host:port\".", nameof(ipPort));

            _ipPort = ipPort;
            _host = ipPort.Substring(0, colon);
        }

        public bool IsConnected
        {
            get
            {
                lock (_lock) return _client != null;
            }
        }

        /// <summary>
        /// Makes one connection attempt. Throws if the server cannot be reached.
        /// </summary>
        public void Connect()
        {
            if (IsConnected) return;
            Start(Open(ConnectTimeoutMs));
        }

        /// <summary>
        /// Keeps trying to connect until timeoutMs milliseconds have passed, then throws a
        /// TimeoutException holding the last failure.
        /// </summary>
        public void ConnectWithRetries(int timeoutMs)
        {
            if (IsConnected) return;

            Stopwatch watch = Stopwatch.StartNew();
            Exception lastError = null;
            while (true)
            {
                int remaining = timeoutMs - (int)watch.ElapsedMilliseconds;
                if (remaining <= 0)
                    throw new TimeoutException("Could not connect to " + _ipPort + " within " + timeoutMs + " ms.", lastError);

                TcpClient tcp;
                try
                {
                    tcp = Open(remaining);
                }
                catch (Exception ex)
                {
                    lastError = ex;
                    Thread.Sleep(Math.Max(0, Math.Min(RetryPauseMs, timeoutMs - (int)watch.ElapsedMilliseconds)));
                    continue;
                }

                Start(tcp);
                return;
            }
        }

        /// <summary>
        /// Closes the connection. The reader then raises Disconnected.
        /// </summary>
        public void Disconnect()
        {
            TcpClient tcp;
            lock (_lock)
            {
                tcp = _client;
                _client = null;
                _stream = null;
            }
            if (tcp != null) tcp.Close();
        }

        public void Send(byte[] data)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));

            NetworkStream stream;
            lock (_lock) stream = _stream;
            if (stream == null) throw new InvalidOperationException("Not connected to " + _ipPort + ".");

            lock (_sendLock) stream.Write(data, 0, data.Length);
        }

        private TcpClient Open(int timeoutMs)
        {
            TcpClient tcp = new TcpClient();
            try
            {
                IAsyncResult result = tcp.BeginConnect(_host, _port, null, null);
                if (!result.AsyncWaitHandle.WaitOne(timeoutMs))
                    throw new TimeoutException("Connecting to " + _ipPort + " timed out.");
                tcp.EndConnect(result);
                return tcp;
            }
            catch
            {
                tcp.Close();
                throw;
            }
        }

        /// <summary>
        /// Takes over a connected socket: raises Connected, then starts the background reader.
        /// </summary>
        private void Start(TcpClient tcp)
        {
            NetworkStream stream = tcp.GetStream();
            lock (_lock)
            {
                _client = tcp;
                _stream = stream;
            }

            try
            {
                Events.OnConnected(this, new ClientConnectedEventArgs(_ipPort));
            }
            finally
            {
                // Started after Connected, so no DataReceived comes before it; bytes that arrive
                // meanwhile wait in the socket.
                Thread reader = new Thread(() => ReadLoop(tcp, stream));
                reader.IsBackground = true;
                reader.Name = "SimpleTcp reader " + _ipPort;
                reader.Start();
            }
        }

        /// <summary>
        /// Raises DataReceived with the bytes of each read until the connection ends, then
        /// raises Disconnected.
        /// </summary>
        private void ReadLoop(TcpClient tcp, NetworkStream stream)
        {
            DisconnectReason reason = DisconnectReason.ClosedByPeer;
            byte[] buffer = new byte[65536];

            while (true)
            {
                int count;
                try
                {
                    count = stream.Read(buffer, 0, buffer.Length);
                }
                catch (Exception)
                {
                    // IOException or ObjectDisposedException: the link failed or was closed here.
                    reason = DisconnectReason.Error;
                    break;
                }
                if (count == 0) break;

                byte[] data = new byte[count];
                Array.Copy(buffer, data, count);
                Events.OnDataReceived(this, new DataReceivedEventArgs(data));
            }

            bool closedHere;
            lock (_lock)
            {
                // Disconnect() has already cleared the fields when it closed this socket.
                closedHere = _client != tcp;
                if (!closedHere)
                {
                    _client = null;
                    _stream = null;
                }
            }
            tcp.Close();
            if (closedHere) reason = DisconnectReason.Normal;

            Events.OnDisconnected(this, new ClientDisconnectedEventArgs(_ipPort, reason));
        }
    }

    public class SimpleTcpClientEvents
    {
        public event EventHandler<ClientConnectedEventArgs> Connected;
        public event EventHandler<ClientDisconnectedEventArgs> Disconnected;
        public event EventHandler<DataReceivedEventArgs> DataReceived;

        internal SimpleTcpClientEvents()
        {
        }

        internal void OnConnected(object sender, ClientConnectedEventArgs e) => Connected?.Invoke(sender, e);
        internal void OnDisconnected(object sender, ClientDisconnectedEventArgs e) => Disconnected?.Invoke(sender, e);
        internal void OnDataReceived(object sender, DataReceivedEventArgs e) => DataReceived?.Invoke(sender, e);
    }

    public enum DisconnectReason
    {
        // Disconnect() was called.
        Normal,
        // The server closed the connection.
        ClosedByPeer,
        // The connection failed.
        Error
    }

    public class ClientConnectedEventArgs : EventArgs
    {
        internal ClientConnectedEventArgs(string ipPort)
        {
            IpPort = ipPort;
        }

        public string IpPort { get; }
    }

    public class ClientDisconnectedEventArgs : EventArgs
    {
        internal ClientDisconnectedEventArgs(string ipPort, DisconnectReason reason)
        {
            IpPort = ipPort;
            Reason = reason;
        }

        public string IpPort { get; }
        public DisconnectReason Reason { get; }
    }

    public class DataReceivedEventArgs : EventArgs
    {
        internal DataReceivedEventArgs(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; }
    }
}
