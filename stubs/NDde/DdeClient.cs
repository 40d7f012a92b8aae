// Stand-in for NDde.Client.DdeClient and its event arguments (NDde, the .NET wrapper of Windows
// DDE): the client side of a DDE conversation, carried over the loopback connection of
// Loopback.cs. Only the members the plug-ins call. Events are raised on the client's own
// reading thread, as NDde raises them on its DDE thread when given no synchronizing object.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace NDde.Client
{
    public class DdeClient
    {
        /// <summary>
        /// DDEML's "no conversation established", what TryConnect returns when no server of the
        /// service answers for the topic.
        /// </summary>
        private const int NoConversationEstablished = 0x400A;

        private const int ReplyTimeout = 5000;

        private readonly string _service;
        private readonly string _topic;
        private readonly object _sync = new object();
        private TcpClient _connection;
        private StreamWriter _writer;
        private Thread _reader;
        private BlockingCollection<string> _replies;
        private volatile bool _connected;
        private volatile bool _closing;

        public DdeClient(string service, string topic)
        {
            _service = service;
            _topic = topic;
        }

        public event EventHandler<DdeAdviseEventArgs> Advise;

        public event EventHandler<DdeDisconnectedEventArgs> Disconnected;

        public bool IsConnected
        {
            get { return _connected; }
        }

        /// <summary>
        /// Throws a DdeException when no server of the service answers for the topic.
        /// </summary>
        public void Connect()
        {
            var result = TryConnect();
            if (result != 0)
            {
                throw new DdeException("The client failed to connect to " + _service + "|" + _topic + ".");
            }
        }

        /// <summary>
        /// 0 when connected, else a DDEML error code.
        /// </summary>
        public int TryConnect()
        {
            if (_connected)
            {
                throw new InvalidOperationException("The client is already connected.");
            }
            var port = Loopback.Lookup(_service);
            if (port == 0)
            {
                return NoConversationEstablished;
            }
            TcpClient connection = null;
            try
            {
                connection = Loopback.Open(port);
                connection.ReceiveTimeout = ReplyTimeout;
                var reader = Loopback.Reader(connection);
                var writer = Loopback.Writer(connection);
                writer.WriteLine("CONNECT " + _topic);
                if (reader.ReadLine() != "OK")
                {
                    connection.Close();
                    return NoConversationEstablished;
                }
                connection.ReceiveTimeout = 0;
                lock (_sync)
                {
                    _connection = connection;
                    _writer = writer;
                    _replies = new BlockingCollection<string>();
                    _closing = false;
                    _connected = true;
                    _reader = new Thread(() => Read(connection, reader, _replies)) { IsBackground = true, Name = "DdeClient " + _service };
                    _reader.Start();
                }
                return 0;
            }
            catch (Exception e) when (e is SocketException || e is IOException)
            {
                connection?.Close();
                return NoConversationEstablished;
            }
        }

        /// <summary>
        /// Asks the server to send the item whenever it changes (hot: with its data), in the
        /// format (1 is CF_TEXT). Throws a DdeException when the server refuses the item or does
        /// not answer within the timeout.
        /// </summary>
        public void StartAdvise(string item, int format, bool hot, int timeout)
        {
            BlockingCollection<string> replies;
            lock (_sync)
            {
                if (!_connected)
                {
                    throw new InvalidOperationException("The client is not connected.");
                }
                replies = _replies;
                _writer.WriteLine("ADVISE " + format + " " + (hot ? 1 : 0) + " " + item);
            }
            if (!replies.TryTake(out var reply, timeout))
            {
                throw new DdeException("The client timed out starting an advise loop on " + item + ".");
            }
            if (reply != "OK")
            {
                throw new DdeException("The client failed to initiate an advise loop on " + item + ".");
            }
        }

        public void Disconnect()
        {
            Thread reader;
            lock (_sync)
            {
                if (!_connected)
                {
                    throw new InvalidOperationException("The client is not connected.");
                }
                _closing = true;
                _connected = false;
                _connection.Close();
                reader = _reader;
            }
            if (reader != Thread.CurrentThread)
            {
                reader.Join();
            }
            Disconnected?.Invoke(this, new DdeDisconnectedEventArgs(false));
        }

        private void Read(TcpClient connection, StreamReader reader, BlockingCollection<string> replies)
        {
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.StartsWith("DATA ", StringComparison.Ordinal))
                    {
                        var parts = line.Split(new[] { ' ' }, 4);
                        var data = parts[2] == "-" ? null : Convert.FromBase64String(parts[2]);
                        Advise?.Invoke(this, new DdeAdviseEventArgs(data));
                    }
                    else
                    {
                        replies.Add(line);
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
            }
            replies.Add("CLOSED");
            bool byServer;
            lock (_sync)
            {
                byServer = !_closing && _connection == connection;
                if (byServer)
                {
                    _connected = false;
                    connection.Close();
                }
            }
            if (byServer)
            {
                Disconnected?.Invoke(this, new DdeDisconnectedEventArgs(true));
            }
        }
    }

    public class DdeAdviseEventArgs : EventArgs
    {
        private readonly byte[] _data;

        internal DdeAdviseEventArgs(byte[] data)
        {
            _data = data;
        }

        /// <summary>
        /// The item's data as ASCII text, as DDE's CF_TEXT holds it; null on a warm link, which
        /// carries no data.
        /// </summary>
        public string Text
        {
            get { return _data == null ? null : Encoding.ASCII.GetString(_data); }
        }
    }

    public class DdeDisconnectedEventArgs : EventArgs
    {
        internal DdeDisconnectedEventArgs(bool isServerInitiated)
        {
            IsServerInitiated = isServerInitiated;
        }

        /// <summary>
        /// True when the server ended the conversation (it closed or stopped serving), false
        /// when this client did.
        /// </summary>
        public bool IsServerInitiated { get; }
    }
}

namespace NDde
{
    /// <summary>
    /// Stand-in for NDde.DdeException: what a failed DDE operation throws.
    /// </summary>
    public class DdeException : Exception
    {
        public DdeException(string message) : base(message)
        {
        }
    }
}
