/*
 * Tests the audio and demodulator noise-reduction plugins, both reached through their shared
 * BaseDNR type. Start builds a control with a test source at a chosen rate and detector and opens
 * a wide filter. It initializes and loads the plugin GUI, hooks the recording output at the given
 * stage, starts the radio and selects profile 2. Audio tests compare tone and noise-floor levels
 * with the reduction off and on, and vary depth and FFT size. The demodulator test pushes raw IQ
 * and checks whether a small DC offset survives. A last test reads saved settings back into a
 * fresh plugin on another control.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using SDRSharp.DNR;
using SDRSharp.Host;
using SDRSharp.Radio;
using Xunit;

namespace SDRSharp.Tests
{
    public class DnrTests
    {
        private SharpControl _control;
        private TestSource _source;
        private RecordingHook _output;

        /// <summary>
        /// The rate must be set on the source before StartRadio, and LoadGui must run before Find,
        /// because the controls live in the loaded Gui.
        /// </summary>
        private T Start<T>(ProcessorType stage, DetectorType detector = DetectorType.USB, int rate = AudioPath.Rate) where T : BaseDNR, new()
        {
            _control = AudioPath.Control(out _source, out _output);
            _source.Samplerate = rate;
            _control.DetectorType = detector;
            _control.FilterBandwidth = 200000;
            var plugin = new T();
            plugin.Initialize(_control);
            plugin.LoadGui();
            _control.RegisterStreamHook(_output, stage);
            _control.StartRadio();
            // Profile 2 is chosen once the radio runs, giving each test the same starting profile
            // before it changes anything.
            Find<ComboBox>(plugin, "profileComboBox").SelectedIndex = 2;
            return plugin;
        }

        private static TC Find<TC>(BaseDNR plugin, string name) where TC : Control
        {
            return (TC)plugin.Gui.Controls.Find(name, true)[0];
        }

        private static void Enable(BaseDNR plugin, bool enabled)
        {
            Find<CheckBox>(plugin, "enableCheckBox").Checked = enabled;
        }

        private static double NoiseLevel(float[] x)
        {
            // Averages the levels at five frequencies well away from the 1000 Hz tone, giving a
            // noise-floor figure.
            return new[] { 4100.0, 5300, 6700, 7900, 9100 }.Average(f => AudioPath.Level(x, f));
        }

        [Fact]
        public void AudioDnrLowersTheNoiseFloorOfANoisyTone()
        {
            var plugin = Start<AudioDNRPlugin>(ProcessorType.FilteredAudioOutput);
            var audio = AudioPath.Add(Signal.Tone(1000, AudioPath.Rate, AudioPath.Rate, 0.3), AudioPath.Noise(AudioPath.Rate, 0.3));
            var before = AudioPath.Play(_source, _output, audio);
            Enable(plugin, true);
            var after = AudioPath.Play(_source, _output, audio);

            // The tone must stay within ±5 % while the noise floor drops by more than a factor of
            // ten, i.e. over 20 dB.
            Assert.InRange(AudioPath.Level(after, 1000) / AudioPath.Level(before, 1000), 0.95, 1.05);
            Assert.True(NoiseLevel(after) < NoiseLevel(before) / 10);
        }

        [Fact]
        public void AudioDnrHearsASignalThatFollowsSilence()
        {
            var plugin = Start<AudioDNRPlugin>(ProcessorType.FilteredAudioOutput);
            Enable(plugin, true);
            var signal = AudioPath.Add(Signal.Tone(1000, AudioPath.Rate, 2 * AudioPath.Rate, 0.3), AudioPath.Noise(2 * AudioPath.Rate, 0.3));
            // A second of zeros comes first, so the reduction must start from silence without
            // producing NaN or muting the tone that follows.
            var output = AudioPath.Play(_source, _output, new float[AudioPath.Rate].Concat(signal).ToArray());

            Assert.DoesNotContain(output, float.IsNaN);
            Assert.InRange(AudioPath.Level(output, 1000), 0.05, 1);
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        [InlineData(2)]
        public void DepthBoundsTheReductionAtEachFftSize(int fftSize)
        {
            var plugin = Start<AudioDNRPlugin>(ProcessorType.FilteredAudioOutput);
            Find<ComboBox>(plugin, "fftSizeComboBox").SelectedIndex = fftSize;
            Enable(plugin, true);
            var noise = AudioPath.Noise(AudioPath.Rate, 0.3);
            // The expected pass-through noise level scales the raw noise by the audio gain offset
            // from 40 dB. For example, AudioGain 60 gives 10^(20/20) = 10.
            var input = NoiseLevel(noise) * Math.Pow(10, (_control.AudioGain - 40) / 20.0);
            var depth = Find<NumericUpDown>(plugin, "depthNumericUpDown");
            depth.Value = 50;
            // 50 % of 40 dB: down by at most 20 dB.
            Assert.InRange(NoiseLevel(AudioPath.Play(_source, _output, noise)) / input, 0.09, 0.3);
            depth.Value = 0;
            // With depth at 0 the noise must pass nearly unchanged, between 0.85 and 1.1 of the
            // expected level.
            Assert.InRange(NoiseLevel(AudioPath.Play(_source, _output, noise)) / input, 0.85, 1.1);
        }

        [Theory]
        [InlineData(DetectorType.RAW, 48000, 0.004, true)]
        [InlineData(DetectorType.USB, 48000, 0.004, false)]
        [InlineData(DetectorType.WFM, 500000, 0.002, true)]
        public void DemodulatorDnrLeavesDcAloneForWfmAndRaw(DetectorType detector, int rate, double dc, bool kept)
        {
            var plugin = Start<DemodulatorDNRPlugin>(ProcessorType.DemodulatorOutput, detector, rate);
            Find<ComboBox>(plugin, "fftSizeComboBox").SelectedIndex = 0;
            Enable(plugin, true);
            // A DC below the noise of its bin; in WFM 250 Hz off tune gives 2 * 250 / 250000.
            var random = new Random(2);
            // For WFM the input is a unit phasor turning at 250 Hz with random phase jitter.
            // Otherwise it is the DC value dc plus uniform noise in ±0.2 on the real part.
            var iq = Enumerable.Range(0, 2 * rate).Select(i => detector == DetectorType.WFM
                ? Complex.FromAngle(2 * Math.PI * 250 * i / rate + 0.5 * random.NextDouble())
                : new Complex((float)dc + 0.4f * (float)(random.NextDouble() - 0.5), 0)).ToArray();
            // Pushed in tenth-second blocks, so the plugin sees many consecutive buffers.
            for (var i = 0; i < iq.Length; i += rate / 10)
            {
                _source.Push(iq.Skip(i).Take(rate / 10).ToArray());
            }
            // Averages only the second half of the recorded samples, leaving out the start of the
            // run.
            var mean = _output.Samples.Skip(_output.Samples.Count / 2).Average();
            // Kept means within a third of dc; for 0.004 that is |mean − 0.004| < 0.00133. USB
            // expects the DC to be removed.
            Assert.Equal(kept, Math.Abs(mean - dc) < dc / 3);
        }

        [Fact]
        public void SettingsAreSavedAndReadBack()
        {
            var plugin = Start<AudioDNRPlugin>(ProcessorType.FilteredAudioOutput);
            // Profile 10 sets the depth that is expected back as 82.5.
            Find<ComboBox>(plugin, "profileComboBox").SelectedIndex = 10;
            Find<NumericUpDown>(plugin, "slopeNumericUpDown").Value = 33.5m;
            Find<ComboBox>(plugin, "fftSizeComboBox").SelectedIndex = 2;
            plugin.Close();

            var again = new AudioDNRPlugin();
            again.Initialize(HostTests.StartedControl(out _));
            again.LoadGui();
            Assert.Equal(82.5m, Find<NumericUpDown>(again, "depthNumericUpDown").Value);
            Assert.Equal(33.5m, Find<NumericUpDown>(again, "slopeNumericUpDown").Value);
            Assert.Equal(2, Find<ComboBox>(again, "fftSizeComboBox").SelectedIndex);
            Assert.Equal(33.5f, again.Filter.Slope);
            // Combo index 2 corresponds to Filter.FFTSize 3, so the GUI index and the filter's
            // value use different numbers.
            Assert.Equal(3, again.Filter.FFTSize);
        }
    }
}
