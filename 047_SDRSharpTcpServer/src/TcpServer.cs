/*
 * A background thread accepts sockets into a shared, locked list, while FrameReady sends each
 * frame synchronously to a snapshot of that list. Stop closes the listener, which makes the
 * pending accept throw and end the thread, then closes and clears every client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SDRSharp.TcpServer
{
    /// <summary>
    /// Listens on a port and sends every frame it is given to each client connected there. A
    /// client that can't take a frame is dropped.
    /// </summary>
    public class TcpServer
    {
        /// <summary>
        /// This is in milliseconds: a client that won't take data for 2 s makes Send throw, and
        /// FrameReady drops it.
        /// </summary>
        private const int SendTimeout = 2000;

        private readonly List<Socket> _clients = new List<Socket>();
        private TcpListener _listener;
        private Thread _acceptThread;

        public int ConnectedClients
        {
            get
            {
                lock (_clients)
                {
                    return _clients.Count;
                }
            }
        }

        /// <summary>
        /// Listens on the host's IPv4 address where it has one ("localhost" gives 127.0.0.1).
        /// </summary>
        public void Start(string host, int port)
        {
            var addresses = Dns.GetHostAddresses(host);
            // Without an IPv4 address the first address of any family is used, and a host that
            // resolves to nothing makes First throw.
            var address = addresses.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork) ?? addresses.First();
            _listener = new TcpListener(address, port);
            _listener.Start();
            _acceptThread = new Thread(AcceptClients) { IsBackground = true, Name = "TcpServer accept" };
            _acceptThread.Start();
        }

        public void Stop()
        {
            _listener?.Stop();
            // Join only returns because stopping the listener ends AcceptSocket with an exception.
            _acceptThread?.Join();
            _acceptThread = null;
            lock (_clients)
            {
                foreach (var client in _clients)
                {
                    client.Close();
                }
                _clients.Clear();
            }
        }

        public void FrameReady(byte[] data, int length)
        {
            Socket[] clients;
            lock (_clients)
            {
                // Sending from a copy keeps the lock free during blocking sends, so the accept
                // thread can still add clients.
                clients = _clients.ToArray();
            }
            foreach (var client in clients)
            {
                try
                {
                    client.Send(data, 0, length, SocketFlags.None);
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
                {
                    lock (_clients)
                    {
                        // Remove just returns false when Stop has already cleared the list.
                        _clients.Remove(client);
                    }
                    client.Close();
                }
            }
        }

        private void AcceptClients()
        {
            while (true)
            {
                Socket client;
                try
                {
                    client = _listener.AcceptSocket();
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                // Nagle's delay is turned off so each small frame goes out at once.
                client.NoDelay = true;
                client.SendTimeout = SendTimeout;
                lock (_clients)
                {
                    _clients.Add(client);
                }
            }
        }
    }
}
