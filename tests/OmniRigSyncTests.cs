/*
 * Tests the rig-sync plug-in against a rig server that its engine starts on a free loopback port,
 * passed through an environment variable. Plugin saves the chosen settings, initializes the
 * plug-in on a started host control, shows its panel in a form and, on its first call, opens
 * RigConsole, a second TCP connection that sends FREQ, MODE and STATUS commands and keeps the
 * latest RIG report for each rig. Each test changes one side, host or rig, and waits with
 * IQRecorder.PumpUntil, which runs window messages while it waits, until the other side matches.
 * Dispose pumps messages briefly before it closes the connection and the forms.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using SDRSharp.Host;
using SDRSharp.OmniRigSync;
using SDRSharp.Radio;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// OmniRig Sync (039) joined to the host's control, with the rig server stand-in as OmniRig:
    /// each test has a server of its own (a free port), started by the plug-in's engine, and
    /// works its rigs over the server's own connection, as the rig's knobs would.
    /// </summary>
    public class OmniRigSyncTests : IDisposable
    {
        /// <summary>
        /// Mode flags as sent in MODE commands and compared with the fifth field of RIG reports.
        /// </summary>
        private const int SsbU = 0x2000000;
        private const int SsbL = 0x4000000;
        private const int DigU = 0x8000000;
        private const int Am = 0x20000000;
        private const int Fm = 0x40000000;

        /// <summary>
        /// Chosen when the instance is built, so each test gets a port of its own.
        /// </summary>
        private readonly int _port = FreePort();
        private readonly List<Form> _forms = new List<Form>();
        private RigConsole _rigs;

        public OmniRigSyncTests()
        {
            // Names the port for the server that this test's plug-in starts.
            Environment.SetEnvironmentVariable("OMNIRIG_STANDIN_PORT", _port.ToString());
        }

        /// <summary>
        /// Twenty rounds of 10 ms, about 200 ms of message pumping, before anything is closed.
        /// </summary>
        public void Dispose()
        {
            // The plug-in's host control is static: the rigs' last reports are taken now, while
            // it is this test's.
            for (var i = 0; i < 20; i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            _rigs?.Dispose();
            foreach (var form in _forms)
            {
                form.Dispose();
            }
        }

        /// <summary>
        /// The plug-in with these settings, its panel shown, on a host that is not playing.
        /// </summary>
        private OmniRigSyncPlugin Plugin(out SharpControl control, int rig = 1, bool syncTo = true, bool syncFrom = true,
            bool fromFreq = true, long offset = 0)
        {
            // Saved before Initialize so the new plug-in starts with them; host-to-rig frequency
            // and mode are always on.
            Utils.SaveSetting("OmniRigSync.Rig", rig);
            Utils.SaveSetting("OmniRigSync.SyncTo", syncTo);
            Utils.SaveSetting("OmniRigSync.ToFreq", true);
            Utils.SaveSetting("OmniRigSync.ToMode", true);
            Utils.SaveSetting("OmniRigSync.SyncFrom", syncFrom);
            Utils.SaveSetting("OmniRigSync.FromFreq", fromFreq);
            Utils.SaveSetting("OmniRigSync.FromMode", true);
            // The offset is enabled only when one is given.
            Utils.SaveSetting("OmniRigSync.OffsetEnable", offset != 0);
            Utils.SaveSetting("OmniRigSync.Offset", offset);
            control = HostTests.StartedControl(out _);
            var plugin = new OmniRigSyncPlugin();
            plugin.Initialize(control);
            var form = new Form { Width = 300, Height = 300 };
            form.Controls.Add(plugin.Gui);
            form.Show();
            _forms.Add(form);
            // Opened only after Initialize, once the plug-in has started the server, and reused if
            // a test builds another plug-in.
            if (_rigs == null)
            {
                _rigs = new RigConsole(_port);
            }
            return plugin;
        }

        private static T Find<T>(OmniRigSyncPlugin plugin, string name) where T : Control
        {
            // Searches every descendant by Name; if none matches, indexing the empty result
            // throws.
            return (T)plugin.Gui.Controls.Find(name, true)[0];
        }

        [Fact]
        public void RigTuningAndModeChangesRetuneTheHost()
        {
            var plugin = Plugin(out var control);
            // Initializing retunes the host to rig 1's report of 14074000 Hz USB.
            Assert.Equal(14074000, control.Frequency);
            Assert.Equal(DetectorType.USB, control.DetectorType);
            Assert.Equal("IC-7300", Find<Label>(plugin, "rigTypeLabel").Text);

            _rigs.Send("FREQ 1 7074000");
            _rigs.Send("MODE 1 " + SsbL);

            // The message on failure shows both sides' frequency and mode.
            Assert.True(IQRecorder.PumpUntil(() => control.Frequency == 7074000 && control.DetectorType == DetectorType.LSB), control.Frequency + " " + control.DetectorType + " " + _rigs.Frequency(1));
            // The rig label writes the frequency with dots between thousands and the mode in
            // brackets.
            Assert.True(IQRecorder.PumpUntil(() => Find<Label>(plugin, "rigFreqModeLabel").Text == "7.074.000 Hz (LSB)"), Find<Label>(plugin, "rigFreqModeLabel").Text);

            // A data mode puts the host on its sideband, and the rig keeps the data mode.
            _rigs.Send("MODE 1 " + DigU);
            Assert.True(IQRecorder.PumpUntil(() => control.DetectorType == DetectorType.USB));
            // A retune from the host keeps the rig on the data mode instead of switching it to the
            // plain sideband.
            control.Frequency = 7075000;
            Assert.True(_rigs.WaitFor(1, 7075000, DigU));
        }

        [Fact]
        public void HostTuningAndDetectorReachTheRig()
        {
            Plugin(out var control);

            control.Frequency = 14100000;
            control.DetectorType = DetectorType.AM;
            // The rig's report must show both the new frequency and AM.
            Assert.True(_rigs.WaitFor(1, 14100000, Am));

            // Both FM detectors are the rig's FM; RAW has no rig mode and leaves it.
            control.DetectorType = DetectorType.WFM;
            Assert.True(_rigs.WaitFor(1, 14100000, Fm));
            // RAW has no rig mode, so the next retune moves the rig's frequency and leaves it on
            // FM.
            control.DetectorType = DetectorType.RAW;
            control.Frequency = 14101000;
            Assert.True(_rigs.WaitFor(1, 14101000, Fm));
        }

        [Fact]
        public void OnlyTheChosenRigIsSynced()
        {
            var plugin = Plugin(out var control);
            var rigName = Find<ComboBox>(plugin, "RigName");

            // Index 2 picks rig 2, and the host retunes at once to that rig's 7055000 Hz LSB.
            rigName.SelectedIndex = 2;
            Assert.Equal(7055000, control.Frequency);
            Assert.Equal(DetectorType.LSB, control.DetectorType);
            Assert.Equal("FT-817", Find<Label>(plugin, "rigTypeLabel").Text);
            // Rig 1 moves but the host does not follow, while the host's own retune reaches rig 2
            // only.
            _rigs.Send("FREQ 1 21074000");
            control.Frequency = 7060000;
            Assert.True(_rigs.WaitFor(2, 7060000, SsbL));
            Assert.True(_rigs.WaitFor(1, 21074000, SsbU));
            Assert.Equal(7060000, control.Frequency);
            // The choice of rig is saved in the settings.
            Assert.Equal(2, Utils.GetIntSetting("OmniRigSync.Rig", 0));

            // Index 0 picks no rig: the status asks for one and neither direction syncs.
            rigName.SelectedIndex = 0;
            Assert.Equal("选择一个Rig", Find<Label>(plugin, "rigStatusLabel").Text);
            control.Frequency = 7070000;
            _rigs.Send("FREQ 2 7050000");
            Assert.True(_rigs.WaitFor(2, 7050000, SsbL));
            // One more round of messages so any late retune would show before the host's frequency
            // is checked.
            Application.DoEvents();
            Assert.Equal(7070000, control.Frequency);
        }

        [Fact]
        public void TheRigsStatusIsShown()
        {
            var plugin = Plugin(out _);
            var status = Find<Label>(plugin, "rigStatusLabel");
            Assert.Equal("On-line", status.Text);

            // Status 3 and then status 4 switch the label between not responding and on-line.
            _rigs.Send("STATUS 1 3");
            Assert.True(IQRecorder.PumpUntil(() => status.Text == "Rig is not responding"));
            _rigs.Send("STATUS 1 4");
            Assert.True(IQRecorder.PumpUntil(() => status.Text == "On-line"));
        }

        [Fact]
        public void OffsetAndDirectionsFollowTheSettingsWhichAreKept()
        {
            // With a 100000 Hz offset, rig 14074000 Hz puts the host on 14174000 Hz, and host
            // 14200000 Hz puts the rig on 14100000 Hz.
            var plugin = Plugin(out var control, offset: 100000);
            Assert.Equal(14174000, control.Frequency);
            control.Frequency = 14200000;
            Assert.True(_rigs.WaitFor(1, 14100000, SsbU));

            // Receiver to rig off: the host's tuning stays here; rig frequency off: only the mode comes.
            Find<CheckBox>(plugin, "syncToCheckBox").Checked = false;
            Find<CheckBox>(plugin, "fromFreqCheckBox").Checked = false;
            control.Frequency = 14300000;
            _rigs.Send("MODE 1 " + Am);
            Assert.True(IQRecorder.PumpUntil(() => control.DetectorType == DetectorType.AM));
            Assert.Equal(14100000, _rigs.Frequency(1));
            Assert.Equal(14300000, control.Frequency);

            // Each checkbox writes its state to the settings at once, and the offset is still
            // stored.
            Assert.False(Utils.GetBooleanSetting("OmniRigSync.SyncTo", true));
            Assert.False(Utils.GetBooleanSetting("OmniRigSync.FromFreq", true));
            Assert.Equal(100000L, Utils.GetLongSetting("OmniRigSync.Offset", 0));
        }

        [Fact]
        public void WithNoRigServerTheStatusSaysSoAndTheSettingsAreOff()
        {
            // Something else answers on the server's port and hangs up at once.
            var other = new TcpListener(IPAddress.Loopback, _port);
            other.Start();
            new Thread(() => { try { while (true) other.AcceptTcpClient().Close(); } catch (SocketException) { } }) { IsBackground = true }.Start();
            try
            {
                var control = HostTests.StartedControl(out _);
                var plugin = new OmniRigSyncPlugin();
                plugin.Initialize(control);
                Assert.Equal("OmniRig Installed?", Find<Label>(plugin, "rigStatusLabel").Text);
                Assert.False(Find<Panel>(plugin, "settingsPanel").Enabled);
                // With no server to talk to, the plug-in has no engine and its settings panel is
                // disabled.
                Assert.Null(plugin.OmniRigEngine);
            }
            finally
            {
                // Frees the port so the listener thread ends.
                other.Stop();
            }
        }

        private static int FreePort()
        {
            // Port 0 asks the system for any free port; it is released at once, so another process
            // could still take it before the test uses it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// A connection to the rig server, as the rig's own controls: sets a rig and follows what
        /// the rigs report.
        /// </summary>
        private sealed class RigConsole : IDisposable
        {
            /// <summary>
            /// The console's own connection to the rig server, separate from the plug-in's.
            /// </summary>
            private readonly TcpClient _client = new TcpClient();
            private readonly StreamWriter _writer;
            private readonly Dictionary<int, string[]> _rigs = new Dictionary<int, string[]>();

            public RigConsole(int port)
            {
                _client.Connect(IPAddress.Loopback, port);
                var reader = new StreamReader(_client.GetStream());
                // AutoFlush sends each command as soon as it is written, ended by "\n".
                _writer = new StreamWriter(_client.GetStream()) { AutoFlush = true, NewLine = "\n" };
                // A background reader that keeps the latest RIG line for each rig number, with the
                // frequency in field 3 and the mode in field 4; it ends when the connection
                // closes, by end of stream or an IOException.
                new Thread(() =>
                {
                    try
                    {
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            var parts = line.Split(' ');
                            if (parts[0] == "RIG")
                            {
                                lock (_rigs)
                                {
                                    _rigs[int.Parse(parts[1])] = parts;
                                }
                            }
                        }
                    }
                    catch (IOException)
                    {
                    }
                }) { IsBackground = true }.Start();
            }

            public void Send(string line)
            {
                _writer.WriteLine(line);
            }

            public int Frequency(int rig)
            {
                lock (_rigs)
                {
                    // Returns 0 when the rig has not reported yet.
                    return _rigs.TryGetValue(rig, out var parts) ? int.Parse(parts[3]) : 0;
                }
            }

            /// <summary>
            /// Waits, running the window messages, until the rig reports this frequency and mode.
            /// </summary>
            public bool WaitFor(int rig, int frequency, int mode)
            {
                // Returns whatever PumpUntil returns, and the tests assert on it; the lock keeps
                // the reader thread from replacing a report while it is read.
                return IQRecorder.PumpUntil(() =>
                {
                    lock (_rigs)
                    {
                        return _rigs.TryGetValue(rig, out var parts) && int.Parse(parts[3]) == frequency && int.Parse(parts[4]) == mode;
                    }
                });
            }

            public void Dispose()
            {
                // Closing the client ends the reader thread's ReadLine loop.
                _client.Close();
            }
        }
    }
}
