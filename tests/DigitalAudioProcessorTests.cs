/*
 * Drives the digital audio processor plugin end to end through a host control. Start builds a
 * control with a test source, initializes the plugin, hooks the filtered audio output and starts
 * the radio. Set configures the filter, cutoffs and deemphasis by control name, and Play sends one
 * second of summed tones through the chain. Levels at chosen frequencies check the filter and
 * deemphasis. The spectrum picture box is checked by rendering it and finding the drawn line.
 * Presets in filters.xml and settings stored on Close are checked by starting a second control and
 * plugin and reading their controls.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SDRSharp.DigitalAudioProcessor;
using SDRSharp.Host;
using SDRSharp.Radio;
using Xunit;

namespace SDRSharp.Tests
{
    public class DigitalAudioProcessorTests
    {
        private SharpControl _control;
        private TestSource _source;
        private RecordingHook _output;

        /// <summary>
        /// Each call replaces the shared control, source and output fields, so after a second
        /// Start, Play drives only the newest plugin.
        /// </summary>
        private DigitalAudioProcessorPlugin Start()
        {
            _control = AudioPath.Control(out _source, out _output);
            var plugin = new DigitalAudioProcessorPlugin();
            plugin.Initialize(_control);
            _control.RegisterStreamHook(_output, ProcessorType.FilteredAudioOutput);
            _control.StartRadio();
            return plugin;
        }

        /// <summary>
        /// Searches nested child controls and takes the first match; an unknown name throws on the
        /// empty result.
        /// </summary>
        private static T Find<T>(DigitalAudioProcessorPlugin plugin, string name) where T : Control
        {
            return (T)plugin.Gui.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Always selects deemphasis form 2. The deemphasis ratio test assumes that form, and
        /// SettingsAreStoredOnClose expects it back after a restart.
        /// </summary>
        private static void Set(DigitalAudioProcessorPlugin plugin, bool filter, int low, int hi, bool deemphasis)
        {
            Find<CheckBox>(plugin, "filterEnableCheckBox").Checked = filter;
            Find<NumericUpDown>(plugin, "lowNumericUpDown").Value = low;
            Find<NumericUpDown>(plugin, "hiNumericUpDown").Value = hi;
            Find<CheckBox>(plugin, "deemphasisCheckBox").Checked = deemphasis;
            Find<ComboBox>(plugin, "deemphFormComboBox").SelectedIndex = 2;
        }

        private float[] Play(params double[] frequencies)
        {
            // One second per tone, summed pairwise by Aggregate; a single frequency gives that
            // tone alone.
            var audio = frequencies.Select(f => Signal.Tone(f, AudioPath.Rate, AudioPath.Rate, 0.3)).Aggregate(AudioPath.Add);
            return AudioPath.Play(_source, _output, audio);
        }

        [Fact]
        public void FilterKeepsTheBandAndDeemphasisLowersTheHighs()
        {
            var plugin = Start();
            // The 500 to 2500 Hz band keeps 1000 Hz and must push 200 Hz and 5000 Hz below 0.005.
            Set(plugin, true, 500, 2500, false);
            var output = Play(200, 1000, 5000);
            Assert.InRange(AudioPath.Level(output, 1000), 0.08, 0.11);
            Assert.True(AudioPath.Level(output, 200) < 0.005);
            Assert.True(AudioPath.Level(output, 5000) < 0.005);

            // 750 µs: 3000 Hz keeps 1 / sqrt(1 + (2 pi 3000 750e-6)^2) = 0.071, 300 Hz 0.577.
            Set(plugin, true, 0, 24000, true);
            output = Play(300, 3000);
            // From the figures above, 0.071 / 0.577 ≈ 0.123, inside the 0.11 to 0.135 window. The
            // 0 to 24000 band keeps the filter out of the way.
            Assert.InRange(AudioPath.Level(output, 3000) / AudioPath.Level(output, 300), 0.11, 0.135);

            // With the filter box off, 200 Hz passes even though it lies below the 500 Hz low
            // cutoff.
            Set(plugin, false, 500, 2500, true);
            Assert.InRange(AudioPath.Level(Play(200), 200), 0.09, 0.1);
        }

        [Fact]
        public void PresetsAreSavedToFiltersXmlAndRestored()
        {
            var file = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "filters.xml");
            // Removes the file first so the preset list starts empty and holds exactly the two
            // saved here.
            File.Delete(file);
            var plugin = Start();
            var presets = Find<ComboBox>(plugin, "presetComboBox");
            Set(plugin, true, 400, 2700, true);
            // The combo box text names the preset that the save button stores.
            presets.Text = "Voice";
            Find<Button>(plugin, "savePresetButton").PerformClick();
            Set(plugin, false, 0, 8000, false);
            presets.Text = "Wide";
            Find<Button>(plugin, "savePresetButton").PerformClick();

            // A second Start builds a new plugin, which reads the presets back from filters.xml.
            var again = Start();
            var restored = Find<ComboBox>(again, "presetComboBox");
            Assert.Equal(new object[] { "Voice", "Wide" }, restored.Items.Cast<object>());
            // Selecting a preset loads its values into the controls, so the checks below see
            // Voice's settings.
            restored.SelectedIndex = 0;
            Assert.True(Find<CheckBox>(again, "filterEnableCheckBox").Checked);
            Assert.Equal(2700, Find<NumericUpDown>(again, "hiNumericUpDown").Value);
            Assert.True(Find<CheckBox>(again, "deemphasisCheckBox").Checked);

            restored.Text = "Wide";
            // Deleting Wide rewrites the stored list, leaving only Voice when read back.
            Find<Button>(again, "deletePresetButton").PerformClick();
            Assert.Equal(new[] { "Voice" }, new SettingsPersister().ReadStoredFilters().Select(f => f.Name));
            File.Delete(file);
        }

        [Fact]
        public void SpectrumShowsTheToneBeforeOrAfterTheFilter()
        {
            var plugin = Start();
            Set(plugin, true, 2000, 4000, false);
            var spectrum = Find<PictureBox>(plugin, "spectrumPictureBox");
            Play(1200);
            // 1200 Hz of 24000 across the box.
            var toneX = 1200 * spectrum.Width / 24000;
            // The peak may sit up to 2 px either side of the expected column. For example, a 400
            // px box gives toneX = 1200 × 400 / 24000 = 20.
            Assert.True(PeakX(spectrum) - toneX <= 2 && toneX - PeakX(spectrum) <= 2);

            // Showing the spectrum after the filter removes 1200 Hz, which lies outside the 2000
            // to 4000 band, so the peak moves more than 5 px.
            Find<CheckBox>(plugin, "spectrumAfterCheckBox").Checked = true;
            Play(1200);
            Assert.True(Math.Abs(PeakX(spectrum) - toneX) > 5);
        }

        [Fact]
        public void CutoffTypedWhileTheSpectrumPaintsIsKept()
        {
            var plugin = Start();
            Set(plugin, true, 300, 3000, false);
            var hi = Find<NumericUpDown>(plugin, "hiNumericUpDown");
            var spectrum = Find<PictureBox>(plugin, "spectrumPictureBox");
            // The up-down's own edit box. Typing into it changes the text, and Value must still
            // end at 2500 although the view repaints between keys.
            var typed = hi.Controls.OfType<TextBox>().Single();
            typed.Text = "";
            // Typed key by key, the view painted between keys as its timer does while the radio plays.
            foreach (var key in "2500")
            {
                typed.AppendText(key.ToString());
                PeakX(spectrum);
            }
            Assert.Equal(2500, hi.Value);
        }

        /// <summary>
        /// The column where the drawn spectrum line comes highest.
        /// </summary>
        private static int PeakX(PictureBox box)
        {
            // The box is drawn into an offscreen bitmap so its pixels can be read.
            using (var bitmap = new Bitmap(box.Width, box.Height))
            {
                box.DrawToBitmap(bitmap, new Rectangle(0, 0, box.Width, box.Height));
                // For each column, scans rows from the top for the first Lime pixel. The appended
                // Height stands in when a column has none, so First always finds a value. The
                // smallest row is the highest point, and IndexOf returns the leftmost column that
                // reaches it.
                var top = Enumerable.Range(0, box.Width).Select(x => Enumerable.Range(0, box.Height).Concat(new[] { box.Height }).First(y => y == box.Height || bitmap.GetPixel(x, y).ToArgb() == Color.Lime.ToArgb())).ToArray();
                return Array.IndexOf(top, top.Min());
            }
        }

        [Fact]
        public void SettingsAreStoredOnClose()
        {
            var plugin = Start();
            Set(plugin, true, 350, 3300, true);
            plugin.Close();
            // A new Start reads the settings that Close stored, so the controls come back with
            // 350, 3300 and form 2.
            var again = Start();
            Assert.Equal(350, Find<NumericUpDown>(again, "lowNumericUpDown").Value);
            Assert.Equal(3300, Find<NumericUpDown>(again, "hiNumericUpDown").Value);
            Assert.Equal(2, Find<ComboBox>(again, "deemphFormComboBox").SelectedIndex);
            // Removes filters.xml so later tests don't pick up presets from this one.
            File.Delete(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "filters.xml"));
        }
    }
}
