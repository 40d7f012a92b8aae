/*
 * Runs the AM and FM co-channel canceller plugins end to end on a host control. Each test attaches
 * a plugin and sets its panel's controls by name. It then pushes synthetic IQ from AmWithCarrier
 * or FmWithInterferer through the test source in blocks cut by Push. Results are judged from hooks
 * that record IQ or demodulated audio, measured with Signal.Amplitude or InterfererPower. Where a
 * hook is registered relative to plugin initialisation decides whether it records the canceller's
 * input or its output. Label and spectrum checks read panel state only after Pump has run the
 * message loop or after drawing the analyzer.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SDRSharp.CoChannelCanceller;
using SDRSharp.Common;
using SDRSharp.Host;
using SDRSharp.PanView;
using SDRSharp.Radio;
using Telerik.WinControls.UI;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// Copies every sample of each block it is handed into Samples, so across blocks the list holds
    /// the stream at its stage in order; it has no clearing of its own, so tests clear it between
    /// phases.
    /// </summary>
    internal unsafe class IQRecordingHook : IIQProcessor
    {
        public readonly System.Collections.Generic.List<Complex> Samples = new System.Collections.Generic.List<Complex>();

        public double SampleRate { get; set; }

        public bool Enabled { get; set; } = true;

        public void Process(Complex* buffer, int length)
        {
            for (var i = 0; i < length; i++)
            {
                Samples.Add(buffer[i]);
            }
        }
    }

    /// <summary>
    /// Tells when a block reaches its stage.
    /// </summary>
    internal unsafe class BlockStartHook : IIQProcessor
    {
        /// <summary>
        /// A ManualResetEventSlim stays signalled until reset, so it is set by the first block and
        /// stays set; later blocks only set it again.
        /// </summary>
        public readonly ManualResetEventSlim Started = new ManualResetEventSlim();

        public double SampleRate { get; set; }

        public bool Enabled { get; set; } = true;

        public void Process(Complex* buffer, int length)
        {
            Started.Set();
        }
    }

    /// <summary>
    /// The AM and FM co-channel cancellers joined to the host's control, driven through their panel.
    /// </summary>
    public class CoChannelCancellerTests
    {
        /// <summary>
        /// The IQ sample rate given to the generators, the DFT and Signal.Amplitude, in Hz; one
        /// second is 48000 samples.
        /// </summary>
        private const double Rate = 48000;

        /// <summary>
        /// An AM station at the tuned frequency (carrier 0.3, 50 % with 1300 Hz), an interfering
        /// carrier of 0.6 at +500 Hz, and a little noise.
        /// </summary>
        private static Complex[] AmWithCarrier(int start, int length, double interferer = 0.6)
        {
            // Seeding from start makes each call repeatable for the same range, and different
            // starts give different noise.
            var noise = new Random(start);
            var iq = new Complex[length];
            for (var i = 0; i < length; i++)
            {
                // Time is counted from start, so calls with consecutive ranges, such as (0, 48000)
                // then (48000, 96000), continue every tone with no phase jump.
                var t = (start + i) / Rate;
                // The station is a real, zero-frequency envelope 0.3·(1 + 0.5·sin), so its 1300 Hz
                // modulation has amplitude 0.3 × 0.5 = 0.15, which is the value the 0.12 to 0.18
                // check expects; the noise term is a random-phase unit vector scaled to 0.003.
                iq[i] = (float)(0.3 * (1 + 0.5 * Math.Sin(2 * Math.PI * 1300 * t))) + Complex.FromAngle(2 * Math.PI * 500 * t + 0.3) * (float)interferer
                    + Complex.FromAngle(2 * Math.PI * noise.NextDouble()) * 0.003f;
            }
            return iq;
        }

        private static void Push(TestSource source, Complex[] iq)
        {
            // Cuts the IQ into 4800-sample blocks, 100 ms at 48000 Hz: 96000 samples give 20
            // pushes, and a length that is not a multiple of 4800 ends with a shorter block.
            for (var i = 0; i < iq.Length; i += 4800)
            {
                source.Push(iq.Skip(i).Take(4800).ToArray());
            }
        }

        private static T Find<T>(Control gui, string name) where T : Control
        {
            // Searches all descendants by control name and takes the first match; an unknown name
            // throws IndexOutOfRangeException on the empty array, and a wrong T throws
            // InvalidCastException.
            return (T)gui.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// The AM canceller on the host's control, at offset 500 with carrier removal, disabled;
        /// the tap, if any, sees the IQ before it.
        /// </summary>
        private static SharpControl Am(out TestSource source, out Control gui, out AMCoChannelPlugin plugin, IIQProcessor tap = null)
        {
            var control = HostTests.StartedControl(out source);
            control.DetectorType = DetectorType.AM;
            control.FilterBandwidth = 10000;
            if (tap != null)
            {
                control.RegisterStreamHook(tap, ProcessorType.DecimatedAndFilteredIQ);
            }
            plugin = new AMCoChannelPlugin();
            plugin.Initialize(control);
            gui = plugin.Gui;
            // Starting disabled lets each test choose when cancelling begins; offset 500 matches
            // the interferer that AmWithCarrier places at +500 Hz.
            Find<RadCheckBox>(gui, "enableCheckBox").Checked = false;
            Find<RadCheckBox>(gui, "removeCarrierRadCheckBox").Checked = true;
            Find<RadSpinEditor>(gui, "offsetRadSpinEditor").Value = 500;
            return control;
        }

        /// <summary>
        /// Lets the panel's refresh timer tick.
        /// </summary>
        private static void Pump(int milliseconds = 700)
        {
            // Application.DoEvents handles queued window messages on the test thread, so WinForms
            // timers created on it can tick; the 10 ms sleep keeps the loop from spinning for the
            // whole 700 ms.
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        private static float[] Beat(RecordingHook audio, int from)
        {
            // Returns the recorded audio after the first from samples, so output from before and
            // around a start or a change is left out of the measurement.
            return audio.Samples.Skip(from).ToArray();
        }

        [Fact]
        public void AmCancellerRemovesTheCarrierAtItsOffsetFromTheAudio()
        {
            // Measures the 500 Hz beat once with the canceller off and once after enabling it; the
            // beat must fall below a tenth, while the 1300 Hz modulation keeps about its 0.15
            // amplitude.
            var control = Am(out var source, out var gui, out _);
            var audio = new RecordingHook();
            control.RegisterStreamHook(audio, ProcessorType.DemodulatorOutput);
            control.StartRadio();
            Push(source, AmWithCarrier(0, 48000));
            var before = Beat(audio, 24000);
            Find<RadCheckBox>(gui, "enableCheckBox").Checked = true;
            Push(source, AmWithCarrier(48000, 96000));
            // Skipping 48000 + 48000 recorded samples leaves only audio from late in the run, well
            // after enabling, to compare with the earlier figure.
            var after = Beat(audio, 48000 + 48000);

            Assert.True(Signal.Amplitude(after, 500, Rate) < Signal.Amplitude(before, 500, Rate) / 10);
            Assert.InRange(Signal.Amplitude(after, 1300, Rate), 0.12, 0.18);
        }

        [Fact]
        public void AmCancellerPassesTheSignalWhileUnlockedAndOnTheBlockAfterARebuild()
        {
            var input = new IQRecordingHook();
            // input is a tap registered before the plugin and output a hook registered after it,
            // so equal lists mean the canceller passed every sample unchanged.
            var control = Am(out var source, out var gui, out _, input);
            var output = new IQRecordingHook();
            control.RegisterStreamHook(output, ProcessorType.DecimatedAndFilteredIQ);
            Find<RadCheckBox>(gui, "enableCheckBox").Checked = true;
            control.StartRadio();

            // The first block after enabling passes untouched, though the carrier is there.
            Push(source, AmWithCarrier(0, 4800));
            Assert.Equal(input.Samples, output.Samples);

            // Nothing at the offset: the PLL finds no carrier and the signal passes.
            Find<RadSpinEditor>(gui, "offsetRadSpinEditor").Value = 3000;
            // Starting at 4800 continues the stream after the first block; these 24000 samples are
            // five more pushes, all of which must still pass untouched.
            Push(source, AmWithCarrier(4800, 24000, 0));
            Assert.Equal(input.Samples, output.Samples);
        }

        [Fact]
        public void OffsetChangedWhileABlockRunsTakesHoldOnTheNext()
        {
            var blockStarted = new BlockStartHook();
            var control = Am(out var source, out var gui, out _, blockStarted);
            var audio = new RecordingHook();
            control.RegisterStreamHook(audio, ProcessorType.DemodulatorOutput);
            var offset = Find<RadSpinEditor>(gui, "offsetRadSpinEditor");
            // Starting at 3000 Hz, away from the +500 Hz carrier, means any cancelling seen later
            // can come only from the offset moved during the block.
            offset.Value = 3000;
            Find<RadCheckBox>(gui, "enableCheckBox").Checked = true;
            control.StartRadio();

            // The offset is moved onto the carrier while a long block is in the canceller.
            var playing = new Thread(() => source.Push(AmWithCarrier(0, 96000)));
            playing.Start();
            // The wait returns once the tap in front of the canceller has been handed the block;
            // the 5 ms sleep lets processing get under way before the offset moves.
            blockStarted.Started.Wait();
            Thread.Sleep(5);
            offset.Value = 500;
            playing.Join();
            // This push continues the stream at 96000 and is the first block that must use the 500
            // Hz offset.
            Push(source, AmWithCarrier(96000, 96000));

            // Only audio after 96000 + 48000 recorded samples is judged, and there the 500 Hz beat
            // must be under 0.03.
            Assert.True(Signal.Amplitude(Beat(audio, 96000 + 48000), 500, Rate) < 0.03);
        }

        [Fact]
        public void AmCancellerKeepsTheCarrierWithoutCarrierRemoval()
        {
            var control = Am(out var source, out var gui, out _);
            var audio = new RecordingHook();
            control.RegisterStreamHook(audio, ProcessorType.DemodulatorOutput);
            // With carrier removal off, the 500 Hz beat must stay above 0.2 in the audio even
            // though the canceller is enabled.
            Find<RadCheckBox>(gui, "removeCarrierRadCheckBox").Checked = false;
            Find<RadCheckBox>(gui, "enableCheckBox").Checked = true;
            control.StartRadio();
            Push(source, AmWithCarrier(0, 96000));

            Assert.True(Signal.Amplitude(Beat(audio, 48000), 500, Rate) > 0.2);
        }

        /// <summary>
        /// A strong carrier frequency-modulated with 200 Hz (lines every 200 Hz) and a weaker FM
        /// station at +2150 Hz (modulated with 700 Hz: no line on the 200 Hz grid).
        /// </summary>
        private static Complex[] FmWithInterferer(int length)
        {
            var iq = new Complex[length];
            for (var i = 0; i < length; i++)
            {
                // Time always starts at 0 here, so separate calls restart both phases instead of
                // continuing them.
                var t = i / Rate;
                // The strong term has unit amplitude and index 1.5, so its lines at multiples of
                // 200 Hz carry power J_k(1.5)², which sums to 1; the weaker station's lines fall
                // at 2150 ± 700·m Hz, always 50 Hz past a multiple of 100 and so off the 200 Hz
                // grid.
                iq[i] = Complex.FromAngle(1.5 * Math.Sin(2 * Math.PI * 200 * t))
                    + Complex.FromAngle(2 * Math.PI * 2150 * t + 0.7 * Math.Sin(2 * Math.PI * 700 * t)) * 0.3f;
            }
            return iq;
        }

        /// <summary>
        /// The power of the interferer's lines in the last half of the recording.
        /// </summary>
        private static double InterfererPower(IQRecordingHook iq)
        {
            // Only the second half is used, so the start of each recording, including any settling
            // after enabling, is not counted.
            var x = iq.Samples.Skip(iq.Samples.Count / 2).ToArray();
            var power = 0.0;
            // Sums 21 lines, k × 200 Hz from -2000 to +2000 Hz, each found with a single-frequency
            // DFT; at index 1.5 nearly all the carrier's power lies inside ±2000 Hz, which is why
            // the signal that has not been cancelled measures about 1.
            for (var k = -10; k <= 10; k++)
            {
                double re = 0, im = 0;
                for (var i = 0; i < x.Length; i++)
                {
                    var c = x[i] * Complex.FromAngle(-2 * Math.PI * 200 * k * i / Rate);
                    re += c.Real;
                    im += c.Imag;
                }
                // Dividing by N² turns each term into |mean|², the squared amplitude of that line:
                // a unit-amplitude line exactly on the grid adds 1.
                power += (re * re + im * im) / ((double)x.Length * x.Length);
            }
            return power;
        }

        [Fact]
        public void FmCancellerRemovesAConstantEnvelopeInterferer()
        {
            // The first 24000 samples pass with the canceller off to measure the carrier's lines;
            // the canceller is then enabled for the second push.
            var control = HostTests.StartedControl(out var source);
            control.DetectorType = DetectorType.NFM;
            control.FilterBandwidth = 12500;
            var plugin = new FMCoChannelPlugin();
            plugin.Initialize(control);
            var output = new IQRecordingHook();
            control.RegisterStreamHook(output, ProcessorType.DecimatedAndFilteredIQ);
            var gui = plugin.Gui;
            // Offset 0 and a 10000 Hz band centre the canceller on the strong carrier at the tuned
            // frequency.
            Find<RadSpinEditor>(gui, "offsetRadSpinEditor").Value = 0;
            Find<RadSpinEditor>(gui, "bandwidthRadSpinEditor").Value = 10000;
            Find<RadTrackBar>(gui, "sensitivityRadTrackBar").Value = 5;
            control.StartRadio();
            Push(source, FmWithInterferer(24000));
            var before = InterfererPower(output);
            // Clearing the recording means the second measurement uses only IQ recorded after
            // enabling.
            output.Samples.Clear();
            Find<RadCheckBox>(gui, "enableCheckBox").Checked = true;
            Push(source, FmWithInterferer(48000));

            Assert.InRange(before, 0.9, 1.1);
            // Enabled, the carrier's line power must drop by more than a factor of 100, that is 20
            // dB.
            Assert.True(InterfererPower(output) < before / 100);
        }

        [Fact]
        public void PanelControlsSetTheProcessor()
        {
            var control = Am(out _, out var gui, out var plugin);
            var antiFading = Find<RadTrackBar>(gui, "antiFadingRadTrackBar");
            // The anti-fading control's enabled state follows the offset: disabled at 500, enabled
            // at 0.
            Assert.False(antiFading.Enabled);
            Find<RadSpinEditor>(gui, "offsetRadSpinEditor").Value = 0;
            Assert.True(antiFading.Enabled);
            Find<RadSpinEditor>(gui, "bandwidthRadSpinEditor").Value = 4000;
            Find<RadSpinEditor>(gui, "ifOffsetRadSpinEditor").Value = 100;
            Find<RadTrackBar>(gui, "sensitivityRadTrackBar").Value = 7;
            Find<RadTrackBar>(gui, "integrationRadTrackBar").Value = 3;
            antiFading.Value = 12;
            Find<RadCheckBox>(gui, "removeCarrierRadCheckBox").Checked = false;
            // SaveSettings writes the panel's values under the plugin.cochannel.am keys, which are
            // read back here through Utils.
            plugin.SaveSettings();
            Assert.Equal("4000", Utils.GetStringSetting("plugin.cochannel.am.bandwidth", null));
            Assert.Equal("100", Utils.GetStringSetting("plugin.cochannel.am.ifOffset", null));
            Assert.Equal(7.0, Utils.GetDoubleSetting("plugin.cochannel.am.sensitivity", 0));
            Assert.Equal(3.0, Utils.GetDoubleSetting("plugin.cochannel.am.integration", 0));
            Assert.Equal(3.0, Utils.GetDoubleSetting("plugin.cochannel.am.antiFading", 0));
            Assert.False(Utils.GetBooleanSetting("plugin.cochannel.am.removeCarrier", true));

            // A narrower filter limits the offset and sets the band to the widest that fits.
            Find<RadSpinEditor>(gui, "offsetRadSpinEditor").Value = 1000;
            // With a 6000 Hz filter, the offset's maximum becomes 3000, half the filter width, and
            // the saved band stays at 4000.
            control.FilterBandwidth = 6000;
            plugin.SaveSettings();
            Assert.Equal("4000", Utils.GetStringSetting("plugin.cochannel.am.bandwidth", null));
            Assert.Equal(3000m, Find<RadSpinEditor>(gui, "offsetRadSpinEditor").Maximum);

            // The FM canceller has none of the AM canceller's own controls.
            var fm = new FMCoChannelPlugin();
            fm.Initialize(control);
            // The FM panel goes on a shown form because Visible reads false for any control whose
            // parent is not shown, which would make the checks meaningless.
            using (var form = new Form())
            {
                form.Controls.Add(fm.Gui);
                form.Show();
                Assert.True(Find<RadTrackBar>(fm.Gui, "sensitivityRadTrackBar").Visible);
                Assert.False(Find<RadCheckBox>(fm.Gui, "removeCarrierRadCheckBox").Visible);
                Assert.False(Find<RadTrackBar>(fm.Gui, "integrationRadTrackBar").Visible);
                Assert.False(Find<RadTrackBar>(fm.Gui, "antiFadingRadTrackBar").Visible);
            }
        }

        [Fact]
        public void LockLabelShowsThePllStateWhileTheRadioRuns()
        {
            var control = Am(out var source, out var gui, out _);
            // The label reads Unlocked as soon as the canceller is enabled on a running radio. It
            // turns blue and reads Locked once a pump follows the pushed carrier. It is hidden
            // while the radio is stopped.
            var label = Find<RadLabel>(gui, "lockedRadLabel");
            control.StartRadio();
            Find<RadCheckBox>(gui, "enableCheckBox").Checked = true;
            Assert.True(label.Visible);
            Assert.Equal("Unlocked", label.Text);
            Push(source, AmWithCarrier(0, 24000));
            Pump();
            Assert.Equal("Locked", label.Text);
            Assert.Equal(Color.Blue, label.ForeColor);

            control.StopRadio();
            Assert.False(label.Visible);
            control.StartRadio();
            Assert.True(label.Visible);
        }

        [Fact]
        public void RetuningResetsTheLock()
        {
            var control = Am(out var source, out var gui, out _);
            var label = Find<RadLabel>(gui, "lockedRadLabel");
            Find<RadCheckBox>(gui, "enableCheckBox").Checked = true;
            control.StartRadio();
            Push(source, AmWithCarrier(0, 24000));
            Pump();
            Assert.Equal("Locked", label.Text);

            // A 1000 Hz retune must drop the lock without any new IQ; the pump only lets the label
            // show it.
            control.Frequency += 1000;
            Pump();
            Assert.Equal("Unlocked", label.Text);
        }

        [Fact]
        public void SpectrumShowsTheCoChannelBandWhileEnabled()
        {
            var control = Am(out _, out var gui, out _);
            // 480 pixels over 48000 Hz gives 100 Hz per pixel with the centre at x 240, so a band
            // from +1000 to +3000 Hz covers x 250 to 270.
            using (var analyzer = new SpectrumAnalyzer { Width = 480, Height = 200, CenterFrequency = 100000000, Frequency = 100000000, SpectrumWidth = 48000, FilterBandwidth = 10000 })
            {
                control.AttachAnalyzer(analyzer);
                Find<RadSpinEditor>(gui, "offsetRadSpinEditor").Value = 2000;
                Find<RadSpinEditor>(gui, "bandwidthRadSpinEditor").Value = 2000;
                // Drawing before and after enabling lets the same pixels be compared between the
                // two images.
                var off = Draw(analyzer);
                Find<RadCheckBox>(gui, "enableCheckBox").Checked = true;
                var on = Draw(analyzer);

                // The band runs from +1000 to +3000 Hz: x 250 to 270; unlocked, it is red.
                Assert.True(on.GetPixel(255, 100).R > off.GetPixel(255, 100).R + 30);
                // Pixels at x 280 and 245 lie outside the band and must be identical in both
                // images.
                Assert.Equal(off.GetPixel(280, 100), on.GetPixel(280, 100));
                Assert.Equal(off.GetPixel(245, 100), on.GetPixel(245, 100));
            }
        }

        private static Bitmap Draw(Control analyzer)
        {
            // DrawToBitmap renders the control into a bitmap of its full size, so no form has to
            // be shown.
            var bitmap = new Bitmap(analyzer.Width, analyzer.Height);
            analyzer.DrawToBitmap(bitmap, new Rectangle(0, 0, analyzer.Width, analyzer.Height));
            return bitmap;
        }

        [Fact]
        public void SettingsLoadIntoThePanelAndSaveBack()
        {
            // The settings are stored before the plugin is loaded, so its panel must come up
            // showing them.
            Utils.SaveSetting("plugin.cochannel.am.enabled", true);
            Utils.SaveSetting("plugin.cochannel.am.offset", 700);
            Utils.SaveSetting("plugin.cochannel.am.bandwidth", 6000);
            Utils.SaveSetting("plugin.cochannel.am.ifOffset", -200);
            Utils.SaveSetting("plugin.cochannel.am.sensitivity", 4);
            Utils.SaveSetting("plugin.cochannel.am.removeCarrier", false);
            Utils.SaveSetting("plugin.cochannel.am.antiFading", 5);
            Utils.SaveSetting("plugin.cochannel.am.integration", 6);
            var control = HostTests.StartedControl(out _);
            // Loads only the AMCoChannel plugin from the test folder; the error handler rethrows,
            // so a load failure fails the test, and Single requires exactly one plugin.
            var plugin = PluginLoader.LoadPlugins(AppDomain.CurrentDomain.BaseDirectory, control, new[] { "AMCoChannel" }, (name, e) => throw e).Single();
            var gui = plugin.Gui;

            Assert.True(((IMustLoadGui)plugin).LoadNeeded);
            Assert.True(((ISupportStatus)plugin).IsActive);
            Assert.True(Find<RadCheckBox>(gui, "enableCheckBox").Checked);
            Assert.Equal(700m, Find<RadSpinEditor>(gui, "offsetRadSpinEditor").Value);
            Assert.Equal(6000m, Find<RadSpinEditor>(gui, "bandwidthRadSpinEditor").Value);
            Assert.Equal(-200m, Find<RadSpinEditor>(gui, "ifOffsetRadSpinEditor").Value);
            Assert.Equal(4f, Find<RadTrackBar>(gui, "sensitivityRadTrackBar").Value);
            Assert.False(Find<RadCheckBox>(gui, "removeCarrierRadCheckBox").Checked);
            Assert.Equal(10f, Find<RadTrackBar>(gui, "antiFadingRadTrackBar").Value);
            Assert.Equal(6f, Find<RadTrackBar>(gui, "integrationRadTrackBar").Value);

            // Unchecking the box must make the plugin inactive; after saving, LoadNeeded is false
            // and the offset is written back as the string 700.
            Find<RadCheckBox>(gui, "enableCheckBox").Checked = false;
            Assert.False(((ISupportStatus)plugin).IsActive);
            ((ISupportSettings)plugin).SaveSettings();
            Assert.False(((IMustLoadGui)plugin).LoadNeeded);
            Assert.Equal("700", Utils.GetStringSetting("plugin.cochannel.am.offset", null));
        }
    }
}
