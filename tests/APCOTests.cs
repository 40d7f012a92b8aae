using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SDRSharp.APCO;
using SDRSharp.Host;
using SDRSharp.Radio;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// The APCO plug-in joined to the host's control, with the plain decoder stand-in (no voice).
    /// </summary>
    public class APCOTests : IDisposable
    {
        private readonly DigitalVoiceRig _rig = new DigitalVoiceRig("apco");

        public void Dispose()
        {
            _rig.Dispose();
        }

        private APCOPlugin Join(SharpControl control)
        {
            return _rig.Join(new APCOPlugin(), control);
        }

        [Fact]
        public void EnabledTheDecoderTakesTheIqAndNonDigitalAudioPasses()
        {
            var control = HostTests.StartedControl(out var source);
            var plugin = Join(control);
            var audio = _rig.Listen(control);
            DigitalVoiceRig.Find<CheckBox>(plugin, "enableCheckBox").Checked = true;
            control.StartRadio();
            // Two seconds of IQ: more than the decoder's one-second FIFO holds unless it is read.
            _rig.Push(source, 20);
            _rig.Tick();

            Assert.InRange(Signal.Amplitude(audio.Samples.ToArray(), 1000, 48000, 4800), 0.08, 0.13);
            Assert.Matches(@"^Buffer: use \d{1,2}\.0% lost 0$", DigitalVoiceRig.Find<Label>(plugin, "bufferLabel").Text);
        }

        [Fact]
        public void AlwaysMuteSilencesNonDigitalAudioOnlyWhileDecodingInNfm()
        {
            var control = HostTests.StartedControl(out var source);
            var plugin = Join(control);
            var audio = _rig.Listen(control);
            var enable = DigitalVoiceRig.Find<CheckBox>(plugin, "enableCheckBox");
            enable.Checked = true;
            DigitalVoiceRig.Find<CheckBox>(plugin, "muteAudioCheckBox").Checked = true;
            control.StartRadio();
            _rig.Push(source, 3);
            Assert.All(audio.Samples, x => Assert.Equal(0f, x));

            // Outside NFM the box greys and decoding stops, so the host's audio passes.
            control.DetectorType = DetectorType.AM;
            Assert.False(enable.Enabled);
            audio.Samples.Clear();
            _rig.Push(source, 3, am: true);
            Assert.Contains(audio.Samples, x => x != 0f);

            control.DetectorType = DetectorType.NFM;
            DigitalVoiceRig.Find<CheckBox>(plugin, "muteAudioCheckBox").Checked = false;
            audio.Samples.Clear();
            _rig.Push(source, 3);
            Assert.Contains(audio.Samples, x => x != 0f);
        }

        [Fact]
        public void StatusShowsNoApcoNoVoiceAndTheBufferUseWhilePlaying()
        {
            var control = HostTests.StartedControl(out var source);
            var plugin = Join(control);
            _rig.Show(plugin);
            DigitalVoiceRig.Find<CheckBox>(plugin, "enableCheckBox").Checked = true;
            control.StartRadio();
            _rig.Push(source, 5);
            _rig.Tick();
            Assert.True(DigitalVoiceRig.Find<Label>(plugin, "bufferLabel").Visible);
            Assert.False(DigitalVoiceRig.Find<Label>(plugin, "isApcoLabel").Visible);
            Assert.False(DigitalVoiceRig.Find<Label>(plugin, "voiceLabel").Visible);
            Assert.StartsWith("Buffer: use ", DigitalVoiceRig.Find<Label>(plugin, "bufferLabel").Text);

            DigitalVoiceRig.Find<CheckBox>(plugin, "enableCheckBox").Checked = false;
            _rig.Tick();
            Assert.Equal("Buffer: use 0.0% lost 0", DigitalVoiceRig.Find<Label>(plugin, "bufferLabel").Text);
        }

        [Fact]
        public void InstallCheckWantsThePlugInAndTheDecoderInOneFolder()
        {
            Assert.Equal("ERROR: Did not find 'apco_full.dll'",
                _rig.CheckInstall(new APCOPlugin(), "SDRSharp.APCO.dll"));
            Assert.Equal("ERROR: 'SDRSharp.APCO.dll' and 'apco_full.dll' are not in same folder",
                _rig.CheckInstall(new APCOPlugin(), "Plugins/SDRSharp.APCO.dll", "apco_full.dll"));
            Assert.Equal("ERROR: Should only be one copy of 'apco_full.dll'",
                _rig.CheckInstall(new APCOPlugin(), "SDRSharp.APCO.dll", "apco_full.dll", "old/apco_full.dll"));
        }

        [Fact]
        public void VoiceMarkerLeftByAnEarlierRunGoesAndAnotherProgramsStays()
        {
            _rig.InTemporaryFolder(() =>
            {
                File.Create("DSD.VoiceActive").Dispose();
                var control = HostTests.StartedControl(out var source);
                var plugin = Join(control);
                Assert.False(File.Exists("DSD.VoiceActive"));

                DigitalVoiceRig.Find<CheckBox>(plugin, "enableCheckBox").Checked = true;
                control.StartRadio();
                File.Create("DSD.VoiceActive").Dispose();
                _rig.Push(source, 3);
                _rig.Tick();
                DigitalVoiceRig.Find<CheckBox>(plugin, "enableCheckBox").Checked = false;
                Assert.True(File.Exists("DSD.VoiceActive"));
            });
        }

        [Fact]
        public void SettingsSavedOnCloseComeBackAndAct()
        {
            var plugin = Join(HostTests.StartedControl(out _));
            DigitalVoiceRig.Find<TrackBar>(plugin, "volumeTrackBar").Value = 70;
            DigitalVoiceRig.Find<CheckBox>(plugin, "enableCheckBox").Checked = true;
            DigitalVoiceRig.Find<CheckBox>(plugin, "muteAudioCheckBox").Checked = true;
            plugin.Close();

            var control = HostTests.StartedControl(out var source);
            var again = Join(control);
            var audio = _rig.Listen(control);
            Assert.Equal(70, DigitalVoiceRig.Find<TrackBar>(again, "volumeTrackBar").Value);
            Assert.Equal(1.4f, DigitalVoiceRig.Gain(again), 3);
            control.StartRadio();
            _rig.Push(source, 2);
            Assert.All(audio.Samples, x => Assert.Equal(0f, x));
        }
    }
}
