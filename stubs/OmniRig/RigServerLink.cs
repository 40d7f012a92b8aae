// Part of the OmniRig COM stand-in: the engine's loopback connection to the rig server stand-in
// (OmniRigServer.exe beside this assembly), on 127.0.0.1 at the port OMNIRIG_STANDIN_PORT names
// (47300 when unset). Lines, one a message:
//   server -> client: "RIG n status frequency mode changed rigtype" (both rigs, then "READY", on
//                     connecting; then one for every change a client or the server's window makes)
//   client -> server: "FREQ n hz", "MODE n value", "STATUS n code"
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;

namespace OmniRig
{
    internal sealed class RigServerLink
    {
        private const int DefaultPort = 47300;
        private const int ClassNotRegistered = unchecked((int)0x80040154);

        private readonly OmniRigX _engine;
        private TcpClient _client;
        private StreamReader _reader;
        private StreamWriter _writer;

        public RigServerLink(OmniRigX engine)
        {
            _engine = engine;
        }

        public static int Port => int.TryParse(Environment.GetEnvironmentVariable("OMNIRIG_STANDIN_PORT"), out var port) ? port : DefaultPort;

        /// <summary>
        /// Connects, starting the server when none answers, and takes both rigs' state.
        /// </summary>
        public void Open()
        {
            _client = Connect() ?? StartServerAndConnect();
            var stream = _client.GetStream();
            _reader = new StreamReader(stream);
            _writer = new StreamWriter(stream) { AutoFlush = true, NewLine = "\n" };
            _client.ReceiveTimeout = 5000;
            string line;
            while ((line = _reader.ReadLine()) != "READY")
            {
                if (line == null)
                {
                    throw new COMException("The OmniRig server closed the connection", ClassNotRegistered);
                }
                Apply(line, false);
            }
            _client.ReceiveTimeout = 0;
            new Thread(Listen) { IsBackground = true, Name = "OmniRig events" }.Start();
        }

        public void Send(string line)
        {
            lock (_writer)
            {
                try
                {
                    _writer.WriteLine(line);
                }
                catch (IOException)
                {
                    // The server has gone: the rig keeps its last state.
                }
            }
        }

        private static TcpClient Connect()
        {
            var client = new TcpClient();
            try
            {
                client.Connect(IPAddress.Loopback, Port);
                return client;
            }
            catch (SocketException)
            {
                client.Close();
                return null;
            }
        }

        private static TcpClient StartServerAndConnect()
        {
            var server = Path.Combine(Path.GetDirectoryName(typeof(RigServerLink).Assembly.Location), "OmniRigServer.exe");
            if (!File.Exists(server))
            {
                throw new COMException("OmniRig is not installed", ClassNotRegistered);
            }
            Process.Start(new ProcessStartInfo(server, "--activated --port " + Port) { UseShellExecute = false });
            for (var i = 0; i < 150; i++)
            {
                Thread.Sleep(100);
                var client = Connect();
                if (client != null)
                {
                    return client;
                }
            }
            throw new COMException("The OmniRig server did not start", ClassNotRegistered);
        }

        private void Listen()
        {
            try
            {
                string line;
                while ((line = _reader.ReadLine()) != null)
                {
                    Apply(line, true);
                }
            }
            catch (IOException)
            {
            }
        }

        private void Apply(string line, bool raise)
        {
            var parts = line.Split(new[] { ' ' }, 7);
            if (parts.Length < 6 || parts[0] != "RIG")
            {
                return;
            }
            var number = int.Parse(parts[1]);
            var changed = int.Parse(parts[5]);
            var statusChanged = _engine.Rig(number).Update(int.Parse(parts[2]), int.Parse(parts[3]), (RigParamX)int.Parse(parts[4]), parts.Length > 6 ? parts[6] : "");
            if (!raise)
            {
                return;
            }
            if (statusChanged)
            {
                _engine.RaiseStatusChange(number);
            }
            if (changed != 0)
            {
                _engine.RaiseParamsChange(number, changed);
            }
        }
    }
}
