// Stand-in for the satellite tracking programs (Orbitron, WXtrack, SatPC32) that the DDE plug-ins
// (010, 016) read: a DDE server, through the NDde stand-in, of one service and topic that sends
// the tracked satellite on every item a client asks for, once each interval.
//
//   DdeTracker.exe [--service NAME] [--topic NAME] [--interval MS]
//                  (--name NAME --downlink HZ --az DEG --el DEG | --file FILE)
//
// The service is Orbitron and the topic Tracking unless given; the interval is 1000 ms. The
// satellite is given on the command line, or as the lines of a file, one step of a pass a line:
//   NAME;DOWNLINK_HZ;AZIMUTH;ELEVATION      (# starts a comment)
// The steps are sent in turn, one an interval, and the last is kept. The file is read again
// whenever it changes, starting from its first step.
//
// The text of an item: SN<name> AZ<azimuth> EL<elevation> DN<downlink>, with azimuth and
// elevation to 0.1 degree and the downlink in whole hertz, as 010 reads it (the name without
// its spaces, which part the fields); for TrackingDataEx, 016's item, the name is in quotes:
// SN"<name>" AZ... It prints each text it sends. It runs until stopped (Ctrl+C or a kill).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using NDde.Server;

namespace DdeTracker
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var options = new Dictionary<string, string>();
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                options[args[i]] = args[i + 1];
            }
            string Option(string name, string fallback) => options.TryGetValue(name, out var value) ? value : fallback;
            var known = new[] { "--service", "--topic", "--interval", "--name", "--downlink", "--az", "--el", "--file" };
            if (args.Length % 2 != 0 || options.Keys.Any(k => !known.Contains(k))
                || (!options.ContainsKey("--file") && !new[] { "--name", "--downlink", "--az", "--el" }.All(options.ContainsKey)))
            {
                Console.Error.WriteLine("Usage: DdeTracker.exe [--service NAME] [--topic NAME] [--interval MS] (--name NAME --downlink HZ --az DEG --el DEG | --file FILE)");
                return 2;
            }

            var pass = new Pass(Option("--file", null), options.ContainsKey("--name")
                ? Step.Parse(string.Join(";", Option("--name", null), Option("--downlink", null), Option("--az", null), Option("--el", null)))
                : null);
            var interval = int.Parse(Option("--interval", "1000"), CultureInfo.InvariantCulture);
            using (var server = new TrackingServer(Option("--service", "Orbitron"), Option("--topic", "Tracking")))
            {
                server.Register();
                Console.WriteLine("serving {0}|{1}", server.Service, server.Topic);
                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                do
                {
                    server.Current = pass.Next();
                    if (server.Current == null)
                    {
                        continue;
                    }
                    foreach (var item in server.Items)
                    {
                        server.Advise(server.Topic, item);
                    }
                }
                while (!stop.WaitOne(interval));
                server.Unregister();
            }
            return 0;
        }
    }

    /// <summary>
    /// One position of the satellite.
    /// </summary>
    internal sealed class Step
    {
        public string Name;
        public long Downlink;
        public double Azimuth;
        public double Elevation;

        public static Step Parse(string line)
        {
            var fields = line.Split(';');
            return new Step
            {
                Name = fields[0].Trim(),
                Downlink = long.Parse(fields[1].Trim(), CultureInfo.InvariantCulture),
                Azimuth = double.Parse(fields[2].Trim(), CultureInfo.InvariantCulture),
                Elevation = double.Parse(fields[3].Trim(), CultureInfo.InvariantCulture),
            };
        }

        /// <summary>
        /// The tracking text of the item.
        /// </summary>
        public string Text(string item)
        {
            var name = item.Equals("TrackingDataEx", StringComparison.OrdinalIgnoreCase) ? "\"" + Name + "\"" : Name.Replace(" ", "");
            return string.Format(CultureInfo.InvariantCulture, "SN{0} AZ{1:0.0} EL{2:0.0} DN{3}", name, Azimuth, Elevation, Downlink);
        }
    }

    /// <summary>
    /// The steps of the pass: the command line's one, or the file's, read again when it changes.
    /// </summary>
    internal sealed class Pass
    {
        private readonly string _file;
        private string _text;
        private List<Step> _steps = new List<Step>();
        private int _next;

        public Pass(string file, Step step)
        {
            _file = file;
            if (step != null)
            {
                _steps.Add(step);
            }
        }

        public Step Next()
        {
            if (_file != null)
            {
                Read();
            }
            if (_steps.Count == 0)
            {
                return null;
            }
            var step = _steps[Math.Min(_next, _steps.Count - 1)];
            _next = Math.Min(_next + 1, _steps.Count - 1);
            return step;
        }

        private void Read()
        {
            string text;
            try
            {
                text = File.ReadAllText(_file);
            }
            catch (IOException e)
            {
                Console.Error.WriteLine(e.Message);
                return;
            }
            if (text == _text)
            {
                return;
            }
            var steps = new List<Step>();
            foreach (var line in text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
            {
                try
                {
                    steps.Add(Step.Parse(line));
                }
                catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is OverflowException)
                {
                    // A file being written may be read half-way: it is read again on the next step.
                    Console.Error.WriteLine("not a step: " + line);
                    return;
                }
            }
            _text = text;
            _steps = steps;
            _next = 0;
        }
    }

    /// <summary>
    /// Serves the current step on every item a client asks for, on its one topic.
    /// </summary>
    internal sealed class TrackingServer : DdeServer
    {
        private readonly HashSet<string> _items = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public TrackingServer(string service, string topic) : base(service)
        {
            Topic = topic;
        }

        public string Topic { get; }

        public volatile Step Current;

        public string[] Items
        {
            get
            {
                lock (_items)
                {
                    return _items.ToArray();
                }
            }
        }

        protected override bool OnBeforeConnect(string topic)
        {
            return topic.Equals(Topic, StringComparison.OrdinalIgnoreCase);
        }

        protected override bool OnStartAdvise(DdeConversation conversation, string item, int format)
        {
            // Text only (CF_TEXT).
            if (format != 1)
            {
                return false;
            }
            lock (_items)
            {
                _items.Add(item);
            }
            Console.WriteLine("advise loop on {0} for a client", item);
            return true;
        }

        protected override byte[] OnAdvise(string topic, string item, int format)
        {
            var text = Current.Text(item);
            Console.WriteLine("{0}: {1}", item, text);
            return Encoding.ASCII.GetBytes(text);
        }
    }
}
