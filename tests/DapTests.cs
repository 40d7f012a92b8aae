/*
 * Drives the DAP plugin end to end through a host control, one processing stage at a time. Start
 * builds a fresh control with a test source and a recording hook, initializes the plugin on it,
 * hooks the filtered audio output and starts the radio. It then ticks exactly one of the four
 * processing check boxes. Play pushes synthetic tones or noise through that chain, and the tests
 * compare levels read at chosen frequencies. Other tests read settings and the inverted-frequency
 * file back after Close. Controls are reached by their designer names through the plugin's Gui, so
 * renaming a control breaks these lookups.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SDRSharp.DAP;
using SDRSharp.Host;
using SDRSharp.Radio;
using Xunit;

namespace SDRSharp.Tests
{
    public class DapTests
    {
        /// <summary>
        /// The four processing switches. Start turns on only the one it is given and turns off the
        /// rest, so each test hears one stage alone; passing null turns all four off.
        /// </summary>
        private static readonly string[] Boxes = { "squelchEnableCheckBox", "inverterCheckBox", "bandPassFilterCheckBox", "demphasisCheckBox" };

        /// <summary>
        /// Set by Start and used by Play and the assertions, so every test calls Start before it
        /// plays or reads any of these.
        /// </summary>
        private SharpControl _control;
        private TestSource _source;
        private RecordingHook _output;

        private DAPPlugin Start(string box)
        {
            _control = AudioPath.Control(out _source, out _output);
            // Stored before the plugin is initialized, so the threshold is already in the settings
            // when Initialize runs.
            Utils.SaveSetting("AlternativeSquelchThreshold", 10);
            var plugin = new DAPPlugin();
            plugin.Initialize(_control);
            // The recording hook sits on the filtered audio output stage, which is where the tests
            // read the plugin's effect.
            _control.RegisterStreamHook(_output, ProcessorType.FilteredAudioOutput);
            _control.StartRadio();
            foreach (var name in Boxes)
            {
                // True only for the chosen box; null matches no name, so every box ends up
                // unchecked.
                Find<CheckBox>(plugin, name).Checked = name == box;
            }
            return plugin;
        }

        private static T Find<T>(DAPPlugin plugin, string name) where T : Control
        {
            // Searches nested child controls as well and takes the first match. A name with no
            // match throws, because the result array is empty.
            return (T)plugin.Gui.Controls.Find(name, true)[0];
        }

        private float[] Play(float[] audio)
        {
            return AudioPath.Play(_source, _output, audio);
        }

        private static float[] Tones(params double[] frequencies)
        {
            // Each tone is AudioPath.Rate samples long, one second at that rate. Aggregate sums
            // the tones pairwise with AudioPath.Add, and a single frequency gives that tone
            // unchanged.
            return frequencies.Select(f => Signal.Tone(f, AudioPath.Rate, AudioPath.Rate, 0.3)).Aggregate(AudioPath.Add);
        }

        [Fact]
        public void SquelchMutesFlatNoiseAndPassesATone()
        {
            Start("squelchEnableCheckBox");
            var noise = AudioPath.Noise(AudioPath.Rate, 0.5);
            // The first half second is skipped to give the squelch time to close; only the
            // remaining samples must be exactly zero.
            Assert.All(Play(noise).Skip(AudioPath.Rate / 2), x => Assert.Equal(0f, x));

            // The same noise with a 1000 Hz tone added must open the squelch again.
            var tone = Play(AudioPath.Add(noise, Tones(1000)));
            Assert.True(AudioPath.Level(tone, 1000) > 0.05);
        }

        [Fact]
        public void InverterMirrorsTheSpectrumAboutTheCentre()
        {
            var plugin = Start("inverterCheckBox");
            // With the default 2000 Hz centre, the 1000 Hz input mirrors to 2 × 2000 − 1000 = 3000
            // Hz. The test asks for more than ten times the level there than at 1000 Hz.
            Assert.Equal("2000 Hz", Find<Label>(plugin, "toneLabel").Text);
            var output = Play(Tones(1000));
            Assert.True(AudioPath.Level(output, 3000) > 10 * AudioPath.Level(output, 1000));
            Find<CheckBox>(plugin, "inverterCheckBox").Checked = false;
        }

        [Fact]
        public void InverterToneIsRememberedPerFrequencyAndStoredOnClose()
        {
            var plugin = Start(null);
            var file = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "inverted_frequencies.xml");
            // Starts from no stored file, so the single entry checked at the end can only come
            // from this test.
            File.Delete(file);
            var slider = Find<TrackBar>(plugin, "inverterTrackBar");
            var box = Find<CheckBox>(plugin, "inverterCheckBox");
            box.Checked = true;
            slider.Value = 2500;
            // Setting Value raises ValueChanged but not Scroll. The protected OnScroll is invoked
            // through reflection so the plugin's scroll handling runs as if the user had dragged
            // the slider.
            typeof(TrackBar).GetMethod("OnScroll", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(slider, new object[] { EventArgs.Empty });

            // Tuning 12.5 kHz away reaches a frequency with no remembered tone, so the inverter
            // turns itself off there.
            _control.Frequency = 100012500;
            Assert.False(box.Checked);
            slider.Value = 1000;
            // Tuning back restores the remembered 2500 Hz and re-enables the inverter. The 1000
            // set while the inverter was off is not stored, as the final assertion shows.
            _control.Frequency = 100000000;
            Assert.True(box.Checked);
            Assert.Equal(2500, slider.Value);

            // Close writes the remembered frequency–tone pairs that the persister then reads back.
            plugin.Close();
            var stored = new SettingsPersister().ReadStoredFrequencies();
            File.Delete(file);
            Assert.Equal(new[] { "100000000 2500" }, stored.Select(e => e.Frequency + " " + e.Tone));
        }

        [Fact]
        public void BandPassKeepsOnlyTheChosenBand()
        {
            // The 500 to 3000 Hz band keeps 1500 Hz and rejects 200 Hz below it and 6000 Hz above
            // it.
            var plugin = Start("bandPassFilterCheckBox");
            Find<NumericUpDown>(plugin, "lowCutoffNumericUpDown").Value = 500;
            Find<NumericUpDown>(plugin, "HighCutoffNumericUpDown").Value = 3000;
            var output = Play(Tones(200, 1500, 6000));
            Assert.True(AudioPath.Level(output, 1500) > 0.08);
            Assert.True(AudioPath.Level(output, 200) < 0.01);
            Assert.True(AudioPath.Level(output, 6000) < 0.01);
        }

        [Fact]
        public void DeemphasisLowersHighFrequencies()
        {
            Start("demphasisCheckBox");
            var output = Play(Tones(300, 3000));
            // 0.998 a bin of 96000 / 4096 Hz: 3000 Hz keeps 0.998^128 = 0.77, 300 Hz 0.975.
            Assert.InRange(AudioPath.Level(output, 3000) / AudioPath.Level(output, 300), 0.75, 0.82);
        }

        [Fact]
        public void ProcessingFollowsPlaybackAndDetector()
        {
            var plugin = Start("squelchEnableCheckBox");
            var noise = AudioPath.Noise(AudioPath.Rate, 0.5);
            // RAW turns off the DAP controls and lets the noise through untouched; switching back
            // to USB restores squelching.
            _control.DetectorType = DetectorType.RAW;
            Assert.False(Find<CheckBox>(plugin, "squelchEnableCheckBox").Enabled);
            Assert.Contains(Play(noise), x => x != 0f);

            _control.DetectorType = DetectorType.USB;
            Assert.All(Play(noise).Skip(AudioPath.Rate / 2), x => Assert.Equal(0f, x));

            // Stopping the radio disables the threshold slider as well.
            _control.StopRadio();
            Assert.False(Find<TrackBar>(plugin, "thresholdTrackBar").Enabled);
        }

        [Fact]
        public void SettingsAreSavedOnCloseAndReadBack()
        {
            var plugin = Start("bandPassFilterCheckBox");
            Find<NumericUpDown>(plugin, "HighCutoffNumericUpDown").Value = 2700;
            Find<TrackBar>(plugin, "thresholdTrackBar").Value = 25;
            plugin.Close();

            var again = new DAPPlugin();
            // The second plugin runs on a separate started control, so the values can only come
            // from what the first plugin's Close saved.
            again.Initialize(HostTests.StartedControl(out _));
            Assert.Equal(2700, Find<NumericUpDown>(again, "HighCutoffNumericUpDown").Value);
            Assert.Equal(25, Find<TrackBar>(again, "thresholdTrackBar").Value);
            // The band-pass box being on is stored under this key.
            Assert.True(Utils.GetBooleanSetting("ParametricAudioFilterEnable"));
            // Removes the inverted-frequency file so later tests don't read stale entries.
            File.Delete(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "inverted_frequencies.xml"));
        }
    }
}
