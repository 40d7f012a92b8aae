/*
 * Joins three plug-ins to a started host control and then drives their panels and the host's
 * properties. Channel mute must zero the right-hand samples of the filtered audio and still hold
 * its choice in the settings after a new Initialize. Frequency lock must pull a retune back to the
 * held frequencies until its button is clicked again. Settings lock restores gain, mode, bandwidth
 * and both frequencies from a pool timer, and freezes the tuning style, until UnlockAll.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SDRSharp.AudioChannelMute;
using SDRSharp.FrequencyLock;
using SDRSharp.Radio;
using SDRSharp.SettingsLock;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// The plug-ins as the host joins them: Initialize on the host's control, then used.
    /// </summary>
    public class PluginTests
    {
        private static Complex[] Tone()
        {
            return Signal.ComplexTone(1000, 48000, 4800);
        }

        [Fact]
        public void AudioChannelMuteSilencesTheChosenChannelAndKeepsTheChoice()
        {
            var control = HostTests.StartedControl(out var source);
            control.DetectorType = DetectorType.NFM;
            var plugin = new AudioChannelMutePlugin();
            plugin.Initialize(control);
            var audio = new RecordingHook();
            // The hook sees interleaved stereo, so odd indices are the right channel and even
            // indices the left.
            control.RegisterStreamHook(audio, ProcessorType.FilteredAudioOutput);
            var right = (RadioButton)plugin.Gui.Controls.Find("muteRightChRadioButton", true)[0];
            right.Checked = true;
            control.StartRadio();
            source.Push(Tone());
            var samples = audio.Samples.ToArray();
            Assert.All(samples.Where((x, i) => i % 2 == 1), x => Assert.Equal(0f, x));
            // The left channel must still carry the tone, so a mute that silenced both channels
            // would fail here.
            Assert.Contains(samples.Where((x, i) => i % 2 == 0), x => x != 0f);

            plugin.Close();
            var again = new AudioChannelMutePlugin();
            again.Initialize(HostTests.StartedControl(out _));
            // The setting is read after a second plug-in's Initialize, so that Initialize must not
            // overwrite the stored MuteRight choice.
            Assert.Equal((int)Channel.MuteRight, Utils.GetIntSetting("AudioChannelMute.Channel", 0));
        }

        [Fact]
        public void FrequencyLockHoldsBothFrequenciesAgainstARetune()
        {
            var control = HostTests.StartedControl(out _);
            var plugin = new FrequencyLockPlugin();
            plugin.Initialize(control);
            control.Frequency = 100020000;
            control.StartRadio();
            var lockButton = (Button)plugin.Gui.Controls.Find("lockButton", true)[0];
            // The lock is taken while playing, at a centre of 100 MHz and a frequency of 100 020
            // 000 Hz.
            lockButton.PerformClick();

            control.CenterFrequency = 90000000;
            control.Frequency = 90010000;
            // Both setters ran, yet the lock has restored both values synchronously, with no wait
            // needed.
            Assert.Equal(100000000, control.CenterFrequency);
            Assert.Equal(100020000, control.Frequency);

            // A second click releases the lock, so the same retune then holds.
            lockButton.PerformClick();
            control.Frequency = 90010000;
            Assert.Equal(90010000, control.Frequency);
        }

        [Fact]
        public void SettingsLockKeepsEachLockedValue()
        {
            var control = HostTests.StartedControl(out _);
            var plugin = new SettingsLockPlugin();
            plugin.Initialize(control);
            control.AudioGain = 25;
            control.DetectorType = DetectorType.USB;
            control.FilterBandwidth = 2700;
            control.Frequency = 100005000;
            plugin.LockAll();
            control.StartRadio();

            control.AudioGain = 50;
            control.DetectorType = DetectorType.WFM;
            control.FilterBandwidth = 180000;
            control.Frequency = 95000000;
            control.CenterFrequency = 95000000;
            // The lock's timer runs on the thread pool: give it time to come round.
            for (var i = 0; i < 100 && control.AudioGain != 25; i++)
            {
                Thread.Sleep(20);
            }
            Thread.Sleep(50);
            Assert.Equal(25, control.AudioGain);
            Assert.Equal(DetectorType.USB, control.DetectorType);
            Assert.Equal(2700, control.FilterBandwidth);
            Assert.Equal(100005000, control.Frequency);
            Assert.Equal(100000000, control.CenterFrequency);
            // The locked state also freezes the host's tuning style.
            Assert.True(control.TuningStyleFreezed);

            plugin.UnlockAll();
            control.AudioGain = 50;
            // The pause lets any timer still running have its turn: after UnlockAll the new gain
            // must stay.
            Thread.Sleep(100);
            Assert.Equal(50, control.AudioGain);
            plugin.Close();
        }
    }
}
