using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using SDRSharp.DSDtcp;
using SDRSharp.Host;
using SDRSharp.Radio;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// 032 DSD TCP joined to the host: the decoder fed over TCP, the mute list, gain, status and
    /// settings.
    /// </summary>
    public class DSDtcpTests : IDisposable
    {
        private readonly DecoderRig _rig = new DecoderRig();

        public void Dispose()
        {
            _rig.Dispose();
        }

        /// <summary>
        /// The plug-in with the decoder at the stand-in and these arguments, on this port.
        /// </summary>
        private DSDtcpPlugin Join(SharpControl control, int port, string arguments, bool setRadio = false)
        {
            // Saved before the plug-in is created, so the new instance starts with these values.
            Utils.SaveSetting("DSDtcp.Port", port);
            Utils.SaveSetting("DSDtcp.Path", DecoderRig.DecoderPath);
            Utils.SaveSetting("DSDtcp.Arguments", arguments);
            Utils.SaveSetting("DSDtcp.Gain", 0);
            Utils.SaveSetting("DSDtcp.AlwaysMute", false);
            // setRadio turns on both the squelch disabling and the NFM bandwidth change applied
            // when the decoder starts; 6250 Hz is the bandwidth the first test expects.
            Utils.SaveSetting("DSDtcp.DisableSquelch", setRadio);
            Utils.SaveSetting("DSDtcp.SetNfmBwOnDdsStart", setRadio);
            Utils.SaveSetting("DSDtcp.BwOnDsdStart", 6250);
            return _rig.Join(new DSDtcpPlugin(), control);
        }

        private static Button StartButton(DSDtcpPlugin plugin)
        {
            return DecoderRig.Find<Button>(plugin.Gui, "startDSDButton");
        }

        /// <summary>
        /// The next count samples a client reads, in full scale units.
        /// </summary>
        private static float[] Read(TcpClient client, int count)
        {
            // Two bytes per sample.
            var bytes = new byte[count * 2];
            // A stalled stream throws after 5 s instead of blocking the test.
            client.ReceiveTimeout = 5000;
            for (var read = 0; read < bytes.Length;)
            {
                // A stream Read may return fewer bytes than asked for, so the loop keeps reading
                // until the buffer is full.
                read += client.GetStream().Read(bytes, read, bytes.Length - read);
            }
            // Dividing by 32768 maps the 16-bit range onto −1.0 up to just under 1.0.
            return Enumerable.Range(0, count).Select(i => BitConverter.ToInt16(bytes, 2 * i) / 32768f).ToArray();
        }

        [Fact]
        public void StartRunsTheDecoderOnTheTcpFeedAndStopEndsBoth()
        {
            var control = HostTests.StartedControl(out var source);
            // Squelch on and AM are set first, so the assertions after Start show that the plug-in
            // changed them.
            control.SquelchEnabled = true;
            control.DetectorType = DetectorType.AM;
            var plugin = Join(control, 20111, " -v2 -i20111", true);
            control.StartRadio();

            StartButton(plugin).PerformClick();
            var decoder = _rig.StartedDecoder();
            // The saved arguments, then a space, then the panel's default aux arguments.
            Assert.EndsWith("with arguments: -v2 -i20111 " + ((DSDPanel)plugin.Gui).DefaultAuxArguments, _rig.WaitForLog("started"));
            Assert.False(control.SquelchEnabled);
            Assert.Equal(DetectorType.NFM, control.DetectorType);
            Assert.Equal(6250, control.FilterBandwidth);
            _rig.WaitForLog("connected to 127.0.0.1:20111");
            // Each poll of the log pushes one more block until the decoder reports received audio
            // with a peak of −6.x or −7.x dBFS.
            _rig.WaitForLog(@"audio: \d+ samples, peak -[67]\.\d dBFS", () => _rig.Push(source, 1));

            StartButton(plugin).PerformClick();
            Assert.True(decoder.HasExited);
            Assert.Equal("Start DSD", StartButton(plugin).Text);
            // After Stop nothing listens on the port, so connecting throws.
            Assert.Throws<SocketException>(() => new TcpClient().Connect(IPAddress.Loopback, 20111));
        }

        [Fact]
        public void ThePlayerSendsThePushedAudioToAClientAtTheChosenGain()
        {
            // The decoder gets no port here, so the test is the client.
            var control = HostTests.StartedControl(out var source);
            var plugin = Join(control, 20112, " -i1");
            control.StartRadio();
            StartButton(plugin).PerformClick();
            using (var client = new TcpClient())
            {
                client.Connect(IPAddress.Loopback, 20112);
                _rig.Push(source, 15);
                // Gain 0 is automatic: once the start's transient has decayed, the tone's peak is
                // at half of full scale.
                Assert.InRange(Signal.Amplitude(Read(client, 72000), 1000, 48000, 60000), 0.42, 0.52);

                // Setting Value alone raises no Scroll event; Scroll also calls OnScroll, so the
                // panel's handler applies the new gain.
                DecoderRig.Scroll(DecoderRig.Find<TrackBar>(plugin.Gui, "volumeTrackBar"), 2);
                _rig.Push(source, 5);
                Assert.InRange(Signal.Amplitude(Read(client, 24000), 1000, 48000), 0.75, 0.82);
            }
        }

        [Fact]
        public void AListedFrequencyMutesTheRadioWhileTheDecoderStillHearsIt()
        {
            var list = Path.Combine(DecoderRig.Folder, "digital_frequencies_tcp.xml");
            File.Delete(list);
            var control = HostTests.StartedControl(out var source);
            var plugin = Join(control, 20113, " -i1");
            var heard = new RecordingHook();
            control.RegisterStreamHook(heard, ProcessorType.DemodulatorOutput);
            control.StartRadio();
            StartButton(plugin).PerformClick();
            using (var client = new TcpClient())
            {
                client.Connect(IPAddress.Loopback, 20113);
                DecoderRig.Find<CheckBox>(plugin.Gui, "muteCheckBox").Checked = true;
                Assert.True(_rig.Heard(source, heard).TrueForAll(x => x == 0f));
                // 9600 samples are two blocks; the radio's output is muted while the TCP client
                // still receives the tone.
                Assert.True(Signal.Amplitude(Read(client, 9600), 1000, 48000) > 0.05);
            }
            // Checking the mute box wrote the tuned frequency into the list file.
            Assert.Contains("<Frequency>100000000</Frequency>", File.ReadAllText(list));

            control.Frequency = 100012500;
            Assert.Contains(_rig.Heard(source, heard), x => x != 0f);
            control.Frequency = 100000000;
            Assert.True(_rig.Heard(source, heard).TrueForAll(x => x == 0f));
        }

        [Fact]
        public void WithNoClientTheStatusShowsAFullQueueAndTheLostBuffers()
        {
            var control = HostTests.StartedControl(out var source);
            var plugin = Join(control, 20114, " -i1");
            control.StartRadio();
            StartButton(plugin).PerformClick();
            // A second is queued; the last half second is dropped, five blocks.
            _rig.Push(source, 15);
            var lost = DecoderRig.Find<Label>(plugin.Gui, "disbalanceLabel");
            // DoEvents lets the panel's status updates run while the test waits up to 3 s for the
            // count.
            for (var watch = Stopwatch.StartNew(); lost.Text != "Lost buffers 5" && watch.ElapsedMilliseconds < 3000;)
            {
                Application.DoEvents();
            }
            Assert.Equal("Lost buffers 5", lost.Text);
            // The full queue shows as a progress bar at 100.
            Assert.Equal(100, DecoderRig.Find<ProgressBar>(plugin.Gui, "bufferProgressBar").Value);
        }

        [Fact]
        public void TheConfigurationAndTheControlsAreKeptAcrossARestart()
        {
            var plugin = Join(HostTests.StartedControl(out _), 20115, " -v2 -i20115 -o2");
            using (var dialog = new DialogConfigure((DSDPanel)plugin.Gui))
            {
                dialog.Show();
                // A new port goes into the decoder's arguments too.
                DecoderRig.Find<NumericUpDown>(dialog, "portNumericUpDown").Value = 20116;
                DecoderRig.Find<TextBox>(dialog, "pathTextBox").Text = "/opt/dsd/DSDPlus.exe";
                DecoderRig.Find<CheckBox>(dialog, "disableSquelchCheckBox").Checked = true;
                DecoderRig.Find<CheckBox>(dialog, "setNfmBwCheckBox").Checked = true;
                DecoderRig.Find<NumericUpDown>(dialog, "bandwidthNumericUpDown").Value = 9000;
                DecoderRig.Find<Button>(dialog, "okButton").PerformClick();
            }
            DecoderRig.Find<TrackBar>(plugin.Gui, "volumeTrackBar").Value = 30;
            plugin.Close();

            var again = (DSDPanel)_rig.Join(new DSDtcpPlugin(), HostTests.StartedControl(out _)).Gui;
            // The dialog's port change also rewrote -i20115 as -i20116 in the saved arguments.
            Assert.Equal(20116, again.TcpPort);
            Assert.Equal(" -v2 -i20116 -o2", again.DsdArguments);
            Assert.Equal("/opt/dsd/DSDPlus.exe", again.DsdPath);
            Assert.True(again.DisableSquelchOnDdsStart);
            Assert.True(again.SetNfmBwOnDdsStart);
            Assert.Equal(9000, again.BwOnDsdStart);
            Assert.Equal(30, DecoderRig.Find<TrackBar>(again, "volumeTrackBar").Value);
        }
    }
}
