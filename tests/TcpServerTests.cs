/*
 * Starts the TCP server plug-in on a host control through its own GUI controls, connects real
 * loopback clients and checks the 16-bit PCM they get. StartedServer sets rate, WFM, port and a
 * fixed 0 dB gain before pressing start and starting the radio. Receive then alternates pushing
 * 0.1 s IQ blocks with draining each client's socket, and ToneAt48k measures the 1 kHz tone in
 * what arrived. Each test stops the radio and closes the plug-in at the end.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using SDRSharp.Host;
using SDRSharp.Radio;
using SDRSharp.TcpServer;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// The TCP server plug-in joined to the host: WFM IQ at 250 kHz in, 48 kHz 16-bit PCM out to
    /// the clients on 127.0.0.1.
    /// </summary>
    public class TcpServerTests
    {
        private const double Rate = 250000;
        /// <summary>
        /// 25000 samples at Rate are 0.1 s of IQ per push.
        /// </summary>
        private const int Block = 25000;

        /// <summary>
        /// A carrier at the centre frequency, FM-modulated by 1 kHz; the host's WFM demodulator
        /// gives a 1 kHz tone of peak 2 * deviation / Rate.
        /// </summary>
        internal static Complex[] FmTone(double deviation, long start, int length)
        {
            var x = new Complex[length];
            for (var i = 0; i < length; i++)
            {
                // The phase −(deviation/1000)·cos(2π·1000·t) has instantaneous frequency
                // deviation·sin(2π·1000·t), so deviation is the peak swing in Hz: 75000 gives
                // 2·75000/250000 = 0.6, and 7500 gives 0.06. Using start + i keeps the phase
                // continuous across blocks.
                x[i] = Complex.FromAngle(-deviation / 1000 * Math.Cos(2 * Math.PI * 1000 * (start + i) / Rate));
            }
            return x;
        }

        internal static T Find<T>(Control gui, string name) where T : Control
        {
            return (T)gui.Controls.Find(name, true)[0];
        }

        private static int FreePort()
        {
            // Port 0 makes the OS pick a free port, which is released again for the server to
            // bind.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static TcpServerPlugin StartedServer(out SharpControl control, out TestSource source, int port)
        {
            // Rate, detector and bandwidth are set before Initialize; port, manual gain at 0 dB
            // and the start press all come before StartRadio.
            control = HostTests.StartedControl(out source);
            source.Samplerate = Rate;
            control.DetectorType = DetectorType.WFM;
            control.FilterBandwidth = 200000;
            var plugin = new TcpServerPlugin();
            plugin.Initialize(control);
            Find<NumericUpDown>(plugin.Gui, "portNumericUpDown").Value = port;
            Find<CheckBox>(plugin.Gui, "autoGainCheckBox").Checked = false;
            Find<TrackBar>(plugin.Gui, "gainTrackBar").Value = 0;
            Find<Button>(plugin.Gui, "startButton").PerformClick();
            control.StartRadio();
            return plugin;
        }

        /// <summary>
        /// Pushes the tone, about as fast as it plays, until every client has read count samples.
        /// </summary>
        private static short[][] Receive(TestSource source, double deviation, int count, params TcpClient[] clients)
        {
            var received = clients.Select(c => new byte[count * 2]).ToArray();
            var read = new int[clients.Length];
            var clock = Stopwatch.StartNew();
            // The loop ends when the slowest client has count·2 bytes or after 5 s; the Assert
            // below turns any shortfall into a failure.
            for (long n = 0; read.Min() < count * 2 && clock.ElapsedMilliseconds < 5000; n += Block)
            {
                source.Push(FmTone(deviation, n, Block));
                Thread.Sleep(20);
                for (var i = 0; i < clients.Length; i++)
                {
                    // Reading only while bytes are Available never blocks on an idle client, and
                    // asking only for the space left keeps read at most count·2.
                    while (clients[i].Available > 0 && read[i] < received[i].Length)
                    {
                        read[i] += clients[i].GetStream().Read(received[i], read[i], received[i].Length - read[i]);
                    }
                }
            }
            Assert.All(read, r => Assert.Equal(count * 2, r));
            return received.Select(b => Enumerable.Range(0, count).Select(i => BitConverter.ToInt16(b, 2 * i)).ToArray()).ToArray();
        }

        /// <summary>
        /// The 1 kHz amplitude of the last 4096 samples read as 48 kHz, full scale 1.
        /// </summary>
        private static double ToneAt48k(short[] pcm)
        {
            // start = Length − 4096: with 3·4096 = 12288 samples, the measurement covers samples
            // 8192 to 12287.
            return Signal.Amplitude(pcm.Select(s => s / 32767f).ToArray(), 1000, 48000, pcm.Length - 4096);
        }

        private static void ShowPanel(int milliseconds)
        {
            // DoEvents runs queued UI work for the given time, so the clients label is read only
            // after the plug-in has had the chance to update it.
            for (var clock = Stopwatch.StartNew(); clock.ElapsedMilliseconds < milliseconds;)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        [Fact]
        public void EveryClientOnThePortGetsTheDemodulatedToneAs48kHzPcm()
        {
            var port = FreePort();
            var plugin = StartedServer(out var control, out var source, port);
            using (var first = new TcpClient("127.0.0.1", port))
            using (var second = new TcpClient("127.0.0.1", port))
            {
                var pcm = Receive(source, 75000, 3 * 4096, first, second);

                Assert.All(pcm, p => Assert.InRange(ToneAt48k(p), 0.55, 0.65));
                ShowPanel(300);
                Assert.Equal("Clients: 2", Find<Label>(plugin.Gui, "clientsLabel").Text);
            }
            control.StopRadio();
            plugin.Close();
        }

        [Fact]
        public void GainIsFixedInDecibelsOrAutomaticAndOverdriveSaturates()
        {
            var port = FreePort();
            var plugin = StartedServer(out var control, out var source, port);
            using (var client = new TcpClient("127.0.0.1", port))
            {
                // +20 dB on a tone of peak 0.6: clipped at full scale, never wrapped round.
                Find<TrackBar>(plugin.Gui, "gainTrackBar").Value = 20;
                // Skip(4096) drops samples read around the gain change. At +20 dB the 0.6 tone
                // would peak at 6.0, above full scale wherever |sin| > 1/6, which is about 89 % of
                // each cycle. Most samples therefore sit at the limits, and the clipped wave's 1
                // kHz component exceeds 1.1.
                var loud = Receive(source, 75000, 3 * 4096, client)[0].Skip(4096).ToArray();
                Assert.Equal(32767, loud.Max());
                Assert.Equal(-32768, loud.Min());
                Assert.True(loud.Count(s => s == 32767 || s == -32768) > loud.Length / 2);
                Assert.True(ToneAt48k(loud) > 1.1);

                // Automatic gain brings a tone of peak 0.06 up to about 0.6.
                Find<CheckBox>(plugin.Gui, "autoGainCheckBox").Checked = true;
                // A 0.06 tone reaching about 0.6 means the automatic gain added near 20 dB.
                var quiet = Receive(source, 7500, 4 * 4096, client)[0];
                Assert.InRange(ToneAt48k(quiet), 0.45, 0.75);
            }
            control.StopRadio();
            plugin.Close();
        }

        [Fact]
        public void AClientThatLeavesIsDroppedAndStopClosesTheOthers()
        {
            var port = FreePort();
            var plugin = StartedServer(out var control, out var source, port);
            var staying = new TcpClient("127.0.0.1", port);
            var leaving = new TcpClient("127.0.0.1", port);
            Receive(source, 75000, 4096, staying, leaving);
            leaving.Close();
            // 8·4096 more samples go to the remaining client after the other has closed, before
            // the count is checked.
            Receive(source, 75000, 8 * 4096, staying);
            ShowPanel(300);
            Assert.Equal("Clients: 1", Find<Label>(plugin.Gui, "clientsLabel").Text);

            // A second press stops the server. The loop ends when Read returns 0 after the server
            // closes the connection, and the 2 s ReceiveTimeout makes a missing close throw
            // instead of hanging.
            Find<Button>(plugin.Gui, "startButton").PerformClick();
            staying.ReceiveTimeout = 2000;
            var stream = staying.GetStream();
            var buffer = new byte[65536];
            while (stream.Read(buffer, 0, buffer.Length) > 0)
            {
            }
            staying.Close();
            control.StopRadio();
            plugin.Close();
        }

        [Fact]
        public void ThePortIsKeptAndABusyPortLeavesTheServerStopped()
        {
            var port = FreePort();
            var plugin = StartedServer(out var control, out _, port);
            control.StopRadio();
            plugin.Close();

            // A fresh plug-in must show the port saved by the first one.
            var again = new TcpServerPlugin();
            again.Initialize(HostTests.StartedControl(out _));
            Assert.Equal(port, (int)Find<NumericUpDown>(again.Gui, "portNumericUpDown").Value);
            var busy = new TcpListener(IPAddress.Loopback, port);
            // With the port held, the start press fails: the button keeps Start and the port box
            // stays editable. finally frees the port even if an assert fails.
            busy.Start();
            try
            {
                var start = Find<Button>(again.Gui, "startButton");
                start.PerformClick();
                Assert.Equal("Start", start.Text);
                Assert.True(Find<NumericUpDown>(again.Gui, "portNumericUpDown").Enabled);
            }
            finally
            {
                busy.Stop();
            }
            again.Close();
        }
    }
}
