// Stand-in for OmniRig.exe, the rig-control server that OmniRig's COM objects talk to and that
// drives the transceivers over their CAT ports, which can't be had. It holds two rigs (Rig 1 an
// "IC-7300" on 14 074 000 Hz USB, Rig 2 an "FT-817" on 7 055 000 Hz LSB, both on-line), shows
// them in a window where they are tuned, switched in mode and taken off-line as at the rig, and
// serves them on 127.0.0.1 (--port N, else OMNIRIG_STANDIN_PORT, else 47300) to the COM
// stand-in's clients, sending every change to each (see stubs/OmniRig/RigServerLink.cs for the
// lines). Started by a client (--activated), it ends when its last client has gone, as a COM
// server does; started by hand, when its window is closed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;

namespace OmniRigServer
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            var port = int.TryParse(Environment.GetEnvironmentVariable("OMNIRIG_STANDIN_PORT"), out var p) ? p : 47300;
            var activated = false;
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--activated")
                {
                    activated = true;
                }
                else if (args[i] == "--port" && i + 1 < args.Length)
                {
                    port = int.Parse(args[++i]);
                }
            }
            var listener = new TcpListener(IPAddress.Loopback, port);
            try
            {
                listener.Start();
            }
            catch (SocketException e)
            {
                // Another server has the port: its clients are served there.
                Console.Error.WriteLine("OmniRigServer: port " + port + ": " + e.Message);
                return;
            }
            Application.EnableVisualStyles();
            var window = new RigWindow(new Server(listener, activated));
            Application.Run(window);
            listener.Stop();
        }
    }

    /// <summary>
    /// A rig as the server holds it.
    /// </summary>
    internal sealed class Rig
    {
        public const int Online = 4;
        public const int NotResponding = 3;
        public const int FrequencyChanged = 0x2 | 0x4; // PM_FREQ | PM_FREQA

        public int Number;
        public string Type;
        public int Status = Online;
        public int Frequency;
        public int Mode;

        public string Report(int changed)
        {
            return "RIG " + Number + " " + Status + " " + Frequency + " " + Mode + " " + changed + " " + Type;
        }
    }

    /// <summary>
    /// The clients' connections and the rigs they share.
    /// </summary>
    internal sealed class Server
    {
        private readonly TcpListener _listener;
        private readonly bool _activated;
        private readonly List<StreamWriter> _clients = new List<StreamWriter>();

        public Server(TcpListener listener, bool activated)
        {
            _listener = listener;
            _activated = activated;
            Rigs = new[]
            {
                new Rig { Number = 1, Type = "IC-7300", Frequency = 14074000, Mode = 0x2000000 },
                new Rig { Number = 2, Type = "FT-817", Frequency = 7055000, Mode = 0x4000000 }
            };
        }

        public Rig[] Rigs { get; }

        /// <summary>
        /// Raised on the server's threads after a rig changed.
        /// </summary>
        public event Action<Rig> RigChanged;

        /// <summary>
        /// Raised when an activated server's last client has gone.
        /// </summary>
        public event Action LastClientGone;

        public void Start()
        {
            new Thread(Accept) { IsBackground = true, Name = "OmniRig clients" }.Start();
        }

        /// <summary>
        /// Sets one of a rig's values ("FREQ", "MODE" or "STATUS") and reports a change to every
        /// client.
        /// </summary>
        public void Set(int number, string what, int value)
        {
            if (number < 1 || number > Rigs.Length)
            {
                return;
            }
            var rig = Rigs[number - 1];
            string report;
            lock (_clients)
            {
                int changed;
                switch (what)
                {
                    case "FREQ":
                        if (rig.Frequency == value) return;
                        rig.Frequency = value;
                        changed = Rig.FrequencyChanged;
                        break;
                    case "MODE":
                        if (rig.Mode == value) return;
                        rig.Mode = value;
                        changed = value;
                        break;
                    case "STATUS":
                        if (rig.Status == value) return;
                        rig.Status = value;
                        changed = 0;
                        break;
                    default:
                        return;
                }
                report = rig.Report(changed);
                foreach (var client in _clients)
                {
                    Write(client, report);
                }
            }
            RigChanged?.Invoke(rig);
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            var stream = client.GetStream();
            var writer = new StreamWriter(stream) { AutoFlush = true, NewLine = "\n" };
            lock (_clients)
            {
                foreach (var rig in Rigs)
                {
                    Write(writer, rig.Report(0));
                }
                Write(writer, "READY");
                _clients.Add(writer);
            }
            try
            {
                var reader = new StreamReader(stream);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var parts = line.Split(' ');
                    if (parts.Length == 3 && int.TryParse(parts[1], out var number) && int.TryParse(parts[2], out var value))
                    {
                        Set(number, parts[0], value);
                    }
                }
            }
            catch (IOException)
            {
            }
            bool last;
            lock (_clients)
            {
                _clients.Remove(writer);
                last = _clients.Count == 0;
            }
            client.Close();
            if (last && _activated)
            {
                LastClientGone?.Invoke();
            }
        }

        private static void Write(StreamWriter writer, string line)
        {
            try
            {
                writer.WriteLine(line);
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }
    }
}
