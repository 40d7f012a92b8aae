using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using SDRSharp.OutMPX;
using SDRSharp.Radio;
using SDRSharp.Radio.PortAudio;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// Sound outputs for a machine that has none: ALSA devices whose playback goes into a FIFO,
    /// read back at the device's pace (stereo float at its rate), so PortAudio lists them and plays
    /// on them in real time. PortAudio is restarted to list them, and again at the end.
    /// </summary>
    internal sealed class CaptureDevices : IDisposable
    {
        private const int O_WRONLY = 1;
        private const int O_NONBLOCK = 0x800;

        [DllImport("libc")]
        private static extern int setenv(string name, string value, int overwrite);

        [DllImport("libc")]
        private static extern int unsetenv(string name);

        [DllImport("libc")]
        private static extern int mkfifo(string path, int mode);

        [DllImport("libc")]
        private static extern int open(string path, int flags);

        [DllImport("libc")]
        private static extern int close(int fd);

        [DllImport("libportaudio.so.2")]
        private static extern int Pa_Initialize();

        [DllImport("libportaudio.so.2")]
        private static extern int Pa_Terminate();

        private readonly string _folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly Dictionary<string, MemoryStream> _played = new Dictionary<string, MemoryStream>();
        private readonly List<Thread> _readers = new List<Thread>();
        private volatile bool _disposed;

        public CaptureDevices(params (string Name, int Rate)[] devices)
        {
            Directory.CreateDirectory(_folder);
            var config = new StringBuilder("</usr/share/alsa/alsa.conf>\n");
            foreach (var device in devices)
            {
                var fifo = Path.Combine(_folder, device.Name);
                mkfifo(fifo, 0x180);
                config.AppendFormat("pcm.!{0} {{ type file slave.pcm \"null\" file \"{1}\" format \"raw\" }}\n", device.Name, fifo);
                var played = _played[device.Name] = new MemoryStream();
                var reader = new Thread(() => Read(fifo, device.Rate * 2 * sizeof(float), played)) { IsBackground = true };
                reader.Start();
                _readers.Add(reader);
            }
            File.WriteAllText(Path.Combine(_folder, "asound.conf"), config.ToString());
            // The library initializes PortAudio once and keeps it: that first start is the one
            // restarted here, so the count of starts stays one.
            AudioDevice.GetDevices(DeviceDirection.Output);
            setenv("ALSA_CONFIG_PATH", Path.Combine(_folder, "asound.conf"), 1);
            Pa_Terminate();
            Pa_Initialize();
        }

        /// <summary>
        /// What the device played so far: interleaved stereo.
        /// </summary>
        public float[] Played(string name)
        {
            var played = _played[name];
            lock (played)
            {
                var bytes = played.ToArray();
                var samples = new float[bytes.Length / sizeof(float)];
                Buffer.BlockCopy(bytes, 0, samples, 0, samples.Length * sizeof(float));
                return samples;
            }
        }

        private void Read(string fifo, int bytesPerSecond, MemoryStream played)
        {
            var buffer = new byte[8192];
            while (!_disposed)
            {
                // Each stream opened on the device opens the FIFO once.
                using (var stream = new FileStream(fifo, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1))
                {
                    var clock = Stopwatch.StartNew();
                    long total = 0;
                    int n;
                    while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        lock (played)
                        {
                            played.Write(buffer, 0, n);
                        }
                        total += n;
                        while (total > clock.Elapsed.TotalSeconds * bytesPerSecond)
                        {
                            Thread.Sleep(5);
                        }
                    }
                }
            }
        }

        public void Dispose()
        {
            _disposed = true;
            unsetenv("ALSA_CONFIG_PATH");
            Pa_Terminate();
            Pa_Initialize();
            // A reader waiting for the next stream is let go by a writer that opens and closes.
            foreach (var fifo in _played.Keys.Select(name => Path.Combine(_folder, name)))
            {
                var fd = open(fifo, O_WRONLY | O_NONBLOCK);
                if (fd >= 0)
                {
                    close(fd);
                }
            }
            _readers.ForEach(r => r.Join(1000));
            Directory.Delete(_folder, true);
        }
    }

    /// <summary>
    /// The MPX output plug-in joined to the host: WFM IQ at 250 kHz in, the demodulator output
    /// played at 192 kHz on a second device.
    /// </summary>
    public class OutMPXTests
    {
        private static OutMPXPlugin Joined(out Host.SharpControl control, out TestSource source)
        {
            control = HostTests.StartedControl(out source);
            source.Samplerate = 250000;
            control.DetectorType = DetectorType.WFM;
            control.FilterBandwidth = 200000;
            var plugin = new OutMPXPlugin();
            plugin.Initialize(control);
            return plugin;
        }

        [Fact]
        public void PlaysTheDemodulatorOutputAt192kHzOnTheChosenDeviceAndKeepsTheChoice()
        {
            using (var devices = new CaptureDevices(("default", 48000), ("mpxtest", 192000)))
            {
                var plugin = Joined(out var control, out var source);
                var device = TcpServerTests.Find<ComboBox>(plugin.Gui, "deviceComboBox");
                device.SelectedItem = device.Items.Cast<AudioDevice>().Single(d => d.Name == "mpxtest");
                TcpServerTests.Find<TrackBar>(plugin.Gui, "gainTrackBar").Value = -6;
                TcpServerTests.Find<Button>(plugin.Gui, "startButton").PerformClick();
                control.StartRadio();
                // Eight tenths of a second at once (the player keeps up to one), then the time it
                // takes to play.
                for (var n = 0; n < 200000; n += 25000)
                {
                    source.Push(TcpServerTests.FmTone(75000, n, 25000));
                }
                Thread.Sleep(1200);
                plugin.Close();
                control.StopRadio();

                var played = devices.Played("mpxtest");
                var left = played.Where((x, i) => i % 2 == 0).ToArray();
                Assert.Equal(left, played.Where((x, i) => i % 2 == 1));
                // A tone of peak 0.6 less 6 dB, at 1 kHz when read at 192 kHz: 0.1 s of it, after
                // the first block. A block that finds the FIFO empty is played as silence, as one
                // can between the first block and the rest on a busy machine: it is left out.
                var tone = left.Where(x => x != 0).Skip(19200).Take(19200).ToArray();
                Assert.Equal(19200, tone.Length);
                Assert.InRange(Signal.Amplitude(tone, 1000, 192000), 0.28, 0.32);

                var again = Joined(out _, out _);
                Assert.Equal("mpxtest", ((AudioDevice)TcpServerTests.Find<ComboBox>(again.Gui, "deviceComboBox").SelectedItem).Name);
                Assert.Equal(-6, TcpServerTests.Find<TrackBar>(again.Gui, "gainTrackBar").Value);
            }
        }

        [Fact]
        public void WithNoOutputDeviceStartDoesNothing()
        {
            var plugin = Joined(out var control, out var source);
            Assert.Empty(TcpServerTests.Find<ComboBox>(plugin.Gui, "deviceComboBox").Items);
            TcpServerTests.Find<Button>(plugin.Gui, "startButton").PerformClick();
            control.StartRadio();
            source.Push(TcpServerTests.FmTone(75000, 0, 25000));
            control.StopRadio();
            Assert.Equal("Start", TcpServerTests.Find<Button>(plugin.Gui, "startButton").Text);
            plugin.Close();
        }
    }
}
