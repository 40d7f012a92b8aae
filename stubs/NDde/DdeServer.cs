// Stand-in for NDde.Server.DdeServer and DdeConversation (NDde, the .NET wrapper of Windows DDE):
// the server side of DDE conversations, which the tracker stand-in serves through. A registered
// server listens on a port of 127.0.0.1 and names it under its service (Loopback.cs); Advise
// sends an item's current data to every conversation on that topic that asked for it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace NDde.Server
{
    public abstract class DdeServer : IDisposable
    {
        private readonly string _service;
        private readonly List<DdeConversation> _conversations = new List<DdeConversation>();
        private TcpListener _listener;
        private int _port;

        protected DdeServer(string service)
        {
            _service = service;
        }

        public string Service
        {
            get { return _service; }
        }

        public void Register()
        {
            _listener = new TcpListener(IPAddress.Loopback, 0);
            _listener.Start();
            _port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            Directory.CreateDirectory(Loopback.Folder);
            File.WriteAllText(Loopback.PortFile(_service), _port.ToString());
            var listener = _listener;
            new Thread(() => Accept(listener)) { IsBackground = true, Name = "DdeServer " + _service }.Start();
        }

        /// <summary>
        /// Stops serving: every conversation ends, as its client sees from the server's side.
        /// </summary>
        public void Unregister()
        {
            if (_listener == null)
            {
                return;
            }
            _listener.Stop();
            _listener = null;
            if (Loopback.Lookup(_service) == _port)
            {
                File.Delete(Loopback.PortFile(_service));
            }
            lock (_conversations)
            {
                _conversations.ForEach(c => c.Connection.Close());
                _conversations.Clear();
            }
        }

        public void Dispose()
        {
            Unregister();
        }

        /// <summary>
        /// Sends the item's data (from OnAdvise) to every conversation on the topic with an advise
        /// loop on it.
        /// </summary>
        public void Advise(string topic, string item)
        {
            List<DdeConversation> conversations;
            lock (_conversations)
            {
                conversations = _conversations.FindAll(c => string.Equals(c.Topic, topic, StringComparison.OrdinalIgnoreCase));
            }
            foreach (var conversation in conversations)
            {
                if (!conversation.Loops.TryGetValue(item, out var loop))
                {
                    continue;
                }
                var data = loop.Hot ? OnAdvise(topic, item, loop.Format) : null;
                try
                {
                    conversation.Send("DATA " + loop.Format + " " + (data == null ? "-" : Convert.ToBase64String(data)) + " " + item);
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException)
                {
                    Drop(conversation);
                }
            }
        }

        /// <summary>
        /// Whether a client may open a conversation on the topic.
        /// </summary>
        protected virtual bool OnBeforeConnect(string topic)
        {
            return true;
        }

        /// <summary>
        /// Whether the conversation may start an advise loop on the item in the format.
        /// </summary>
        protected virtual bool OnStartAdvise(DdeConversation conversation, string item, int format)
        {
            return false;
        }

        /// <summary>
        /// The item's current data in the format.
        /// </summary>
        protected virtual byte[] OnAdvise(string topic, string item, int format)
        {
            return null;
        }

        private void Accept(TcpListener listener)
        {
            while (true)
            {
                TcpClient connection;
                try
                {
                    connection = listener.AcceptTcpClient();
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                new Thread(() => Converse(connection)) { IsBackground = true }.Start();
            }
        }

        private void Converse(TcpClient connection)
        {
            connection.NoDelay = true;
            DdeConversation conversation = null;
            try
            {
                var reader = Loopback.Reader(connection);
                var writer = Loopback.Writer(connection);
                var line = reader.ReadLine();
                if (line == null || !line.StartsWith("CONNECT ", StringComparison.Ordinal) || !OnBeforeConnect(line.Substring(8)))
                {
                    writer.WriteLine("NO");
                    connection.Close();
                    return;
                }
                conversation = new DdeConversation(_service, line.Substring(8), connection, writer);
                lock (_conversations)
                {
                    _conversations.Add(conversation);
                }
                conversation.Send("OK");
                while ((line = reader.ReadLine()) != null)
                {
                    var parts = line.Split(new[] { ' ' }, 4);
                    if (parts.Length == 4 && parts[0] == "ADVISE" && int.TryParse(parts[1], out var format)
                        && OnStartAdvise(conversation, parts[3], format))
                    {
                        conversation.Loops[parts[3]] = new AdviseLoop(format, parts[2] == "1");
                        conversation.Send("OK");
                    }
                    else
                    {
                        conversation.Send("NO");
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
            }
            if (conversation != null)
            {
                Drop(conversation);
            }
            connection.Close();
        }

        private void Drop(DdeConversation conversation)
        {
            lock (_conversations)
            {
                _conversations.Remove(conversation);
            }
            conversation.Connection.Close();
        }
    }

    /// <summary>
    /// One client's conversation with the server on a topic.
    /// </summary>
    public sealed class DdeConversation
    {
        private readonly StreamWriter _writer;

        internal DdeConversation(string service, string topic, TcpClient connection, StreamWriter writer)
        {
            Service = service;
            Topic = topic;
            Connection = connection;
            _writer = writer;
        }

        public string Service { get; }

        public string Topic { get; }

        internal TcpClient Connection { get; }

        /// <summary>
        /// The items the client asked to be advised of, by name (not case-sensitive, as in DDE).
        /// </summary>
        internal System.Collections.Concurrent.ConcurrentDictionary<string, AdviseLoop> Loops { get; } =
            new System.Collections.Concurrent.ConcurrentDictionary<string, AdviseLoop>(StringComparer.OrdinalIgnoreCase);

        internal void Send(string line)
        {
            lock (_writer)
            {
                _writer.WriteLine(line);
            }
        }
    }

    internal sealed class AdviseLoop
    {
        public AdviseLoop(int format, bool hot)
        {
            Format = format;
            Hot = hot;
        }

        public int Format { get; }

        public bool Hot { get; }
    }
}
