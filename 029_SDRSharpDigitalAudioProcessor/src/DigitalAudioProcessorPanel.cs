/*
 * Shows and edits the settings of the AudioProcessor it is given, keeps named presets of them, and
 * draws the processor's spectrum. Every control change goes through SettingsChanged, which copies
 * all settings to the processor. Picking a preset only sets the controls, and they raise
 * SettingsChanged in turn. The spectrum crosses threads: FFTReady fills _spectrum on the audio
 * thread under a lock, and a 100 ms timer, running only while the radio plays, repaints it on the
 * UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.DigitalAudioProcessor
{
    /// <summary>
    /// The plug-in's panel: the filter's settings, the named presets of filters.xml and the
    /// spectrum the processor reports through FFTReady.
    /// </summary>
    public unsafe class DigitalAudioProcessorPanel : UserControl
    {
        /// <summary>
        /// Bottom of the display in dB; the top is 0 dB, and values outside that range are clamped
        /// to it.
        /// </summary>
        private const float SpectrumFloor = -120f;

        private readonly AudioProcessor _audioProcessor;
        private readonly ISharpControl _control;
        private readonly SettingsPersister _settingsPersister = new SettingsPersister();
        private readonly List<FilterEntry> _filters;
        /// <summary>
        /// Full-size power buffer used only on the audio thread, so it takes no lock.
        /// </summary>
        private readonly float[] _power;
        /// <summary>
        /// Positive-frequency half of the last spectrum, 4096 bins for the 8192-point transform;
        /// shared with the paint handler and guarded by locking on the array itself.
        /// </summary>
        private readonly float[] _spectrum;

        private CheckBox filterEnableCheckBox;
        private NumericUpDown lowNumericUpDown;
        private NumericUpDown hiNumericUpDown;
        private CheckBox deemphasisCheckBox;
        private ComboBox deemphFormComboBox;
        private ComboBox presetComboBox;
        private Button savePresetButton;
        private Button deletePresetButton;
        private CheckBox spectrumAfterCheckBox;
        private PictureBox spectrumPictureBox;
        private Timer spectrumTimer;

        public DigitalAudioProcessorPanel(AudioProcessor audioProcessor, ISharpControl control)
        {
            InitializeComponent();
            _audioProcessor = audioProcessor;
            _control = control;
            _power = new float[_audioProcessor.FFTSize];
            _spectrum = new float[_audioProcessor.FFTSize / 2];
            _filters = _settingsPersister.ReadStoredFilters();
            ShowPresets();

            filterEnableCheckBox.Checked = Utils.GetBooleanSetting("DigitalAudioProcessor.FilterEnable");
            lowNumericUpDown.Value = Utils.GetIntSetting("DigitalAudioProcessor.Low", 300);
            hiNumericUpDown.Value = Utils.GetIntSetting("DigitalAudioProcessor.Hi", 3000);
            deemphasisCheckBox.Checked = Utils.GetBooleanSetting("DigitalAudioProcessor.Deemphasis");
            deemphFormComboBox.SelectedIndex = Utils.GetIntSetting("DigitalAudioProcessor.DeemphForm", 0);
            spectrumAfterCheckBox.Checked = Utils.GetBooleanSetting("DigitalAudioProcessor.ShowSpectrumAfterProcess");
            // A programmatic change raises no event when the value is unchanged, so the values
            // are pushed once here.
            SettingsChanged(null, null);

            _audioProcessor.FFTReady += FFTReady;
            _control.PropertyChanged += PropertyChangedHandler;
            spectrumTimer.Enabled = _control.IsPlaying;
        }

        public void StoreSettings()
        {
            Utils.SaveSetting("DigitalAudioProcessor.FilterEnable", filterEnableCheckBox.Checked);
            Utils.SaveSetting("DigitalAudioProcessor.Low", (int)lowNumericUpDown.Value);
            Utils.SaveSetting("DigitalAudioProcessor.Hi", (int)hiNumericUpDown.Value);
            Utils.SaveSetting("DigitalAudioProcessor.Deemphasis", deemphasisCheckBox.Checked);
            Utils.SaveSetting("DigitalAudioProcessor.DeemphForm", deemphFormComboBox.SelectedIndex);
            Utils.SaveSetting("DigitalAudioProcessor.ShowSpectrumAfterProcess", spectrumAfterCheckBox.Checked);
            _settingsPersister.PersistStoredFilters(_filters);
        }

        private void PropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "StartRadio" || e.PropertyName == "StopRadio")
            {
                // The timer follows the play state, and the Invalidate repaints at once, so after
                // a stop the last spectrum stays drawn.
                spectrumTimer.Enabled = _control.IsPlaying;
                spectrumPictureBox.Invalidate();
            }
        }

        /// <summary>
        /// Copies every control to the processor, not just the one that changed; Low, Hi,
        /// Deemphasis and DeemphForm each make the processor rebuild its gains before its next
        /// block.
        /// </summary>
        private void SettingsChanged(object sender, EventArgs e)
        {
            _audioProcessor.FilterEnable = filterEnableCheckBox.Checked;
            _audioProcessor.Low = (int)lowNumericUpDown.Value;
            _audioProcessor.Hi = (int)hiNumericUpDown.Value;
            _audioProcessor.Deemphasis = deemphasisCheckBox.Checked;
            _audioProcessor.DeemphForm = deemphFormComboBox.SelectedIndex;
            _audioProcessor.ShowSpectrumAfterProcess = spectrumAfterCheckBox.Checked;
            // Repaints because the cutoff lines and their colour follow Low, Hi and the Filter
            // box.
            spectrumPictureBox.Invalidate();
        }

        #region Presets

        private void ShowPresets()
        {
            presetComboBox.Items.Clear();
            presetComboBox.Items.AddRange(_filters.Select(f => (object)f.Name).ToArray());
        }

        private void presetComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Matches the exact name; with duplicate names only the first is used.
            var entry = _filters.FirstOrDefault(f => f.Name == (string)presetComboBox.SelectedItem);
            // No entry means an empty selection or a name no longer in the list, and the controls
            // are left as they are.
            if (entry == null)
            {
                return;
            }
            // Each assignment that changes a control's value raises SettingsChanged, so the
            // processor takes the preset up one control at a time.
            filterEnableCheckBox.Checked = entry.FilterEnable;
            // Values are clamped to the control's range because setting Value outside it throws; a
            // preset Hi of 30000 becomes 24000.
            lowNumericUpDown.Value = Math.Max(lowNumericUpDown.Minimum, Math.Min(lowNumericUpDown.Maximum, entry.Low));
            hiNumericUpDown.Value = Math.Max(hiNumericUpDown.Minimum, Math.Min(hiNumericUpDown.Maximum, entry.Hi));
            deemphasisCheckBox.Checked = entry.Deemphasis;
            deemphFormComboBox.SelectedIndex = Math.Max(0, Math.Min(deemphFormComboBox.Items.Count - 1, entry.DeemphForm));
        }

        /// <summary>
        /// Stores the current settings under the typed name, replacing a preset of that name.
        /// </summary>
        private void savePresetButton_Click(object sender, EventArgs e)
        {
            var name = presetComboBox.Text.Trim();
            if (name.Length == 0)
            {
                return;
            }
            // An existing preset of this name is overwritten in place and keeps its position in
            // the list.
            var entry = _filters.FirstOrDefault(f => f.Name == name);
            if (entry == null)
            {
                entry = new FilterEntry { Name = name };
                _filters.Add(entry);
            }
            entry.FilterEnable = filterEnableCheckBox.Checked;
            entry.Low = (int)lowNumericUpDown.Value;
            entry.Hi = (int)hiNumericUpDown.Value;
            entry.Deemphasis = deemphasisCheckBox.Checked;
            entry.DeemphForm = deemphFormComboBox.SelectedIndex;
            _settingsPersister.PersistStoredFilters(_filters);
            ShowPresets();
            presetComboBox.Text = name;
        }

        private void deletePresetButton_Click(object sender, EventArgs e)
        {
            var name = presetComboBox.Text.Trim();
            // Removes every preset of that name; when none matched, nothing is written and the
            // list is left alone.
            if (_filters.RemoveAll(f => f.Name == name) == 0)
            {
                return;
            }
            _settingsPersister.PersistStoredFilters(_filters);
            ShowPresets();
            presetComboBox.Text = string.Empty;
        }

        #endregion

        #region Spectrum

        /// <summary>
        /// On the audio thread: keeps the power of the positive-frequency bins for the display.
        /// </summary>
        private void FFTReady(Complex* buffer, int length)
        {
            fixed (float* power = _power)
            {
                // Turns the bins into power values that the paint handler reads as dB; the length
                // is capped at the buffer's size.
                Fourier.SpectrumPower(buffer, power, Math.Min(length, _power.Length), 0f);
            }
            lock (_spectrum)
            {
                // Only the first half is published, and the lock keeps the paint handler from
                // reading a half-copied frame.
                Array.Copy(_power, _spectrum, _spectrum.Length);
            }
        }

        private void spectrumTimer_Tick(object sender, EventArgs e)
        {
            spectrumPictureBox.Invalidate();
        }

        /// <summary>
        /// 0 Hz to half the sample rate across, SpectrumFloor to 0 dB up; the Low and Hi cutoffs
        /// as lines.
        /// </summary>
        private void spectrumPictureBox_Paint(object sender, PaintEventArgs e)
        {
            var width = spectrumPictureBox.ClientSize.Width;
            var height = spectrumPictureBox.ClientSize.Height;
            var points = new PointF[width];
            lock (_spectrum)
            {
                for (var x = 0; x < width; x++)
                {
                    // Column x reads bin x * 4096 / width: at width 212, column 106 reads bin
                    // 2048, a quarter of the sample rate.
                    var db = Math.Max(SpectrumFloor, Math.Min(0f, _spectrum[x * _spectrum.Length / width]));
                    // 0 dB maps to the top and SpectrumFloor to the bottom: with height 100, -60
                    // dB lands at y 50.
                    points[x] = new PointF(x, height * db / SpectrumFloor);
                }
            }
            e.Graphics.DrawLines(Pens.Lime, points);
            var nyquist = _audioProcessor.SampleRate > 0 ? _audioProcessor.SampleRate / 2 : 24000;
            foreach (var cutoff in new[] { _audioProcessor.Low, _audioProcessor.Hi })
            {
                // A cutoff of 3000 Hz at a 48 kHz rate and width 212 falls at x 26.5.
                var x = (float)((double)cutoff / nyquist * width);
                e.Graphics.DrawLine(filterEnableCheckBox.Checked ? Pens.Yellow : Pens.Gray, x, 0, x, height);
            }
        }

        #endregion

        /// <summary>
        /// Builds the controls at fixed positions and wires their events. The de-emphasis list is
        /// filled from AudioProcessor.DeemphasisTimeConstants in order, so its SelectedIndex is the
        /// index by which BuildGains picks the time constant.
        /// </summary>
        private void InitializeComponent()
        {
            filterEnableCheckBox = new CheckBox { Name = "filterEnableCheckBox", Text = "Filter", AutoSize = true, Location = new Point(6, 6) };
            var lowLabel = new Label { Text = "Low", AutoSize = true, Location = new Point(6, 34) };
            lowNumericUpDown = new NumericUpDown { Name = "lowNumericUpDown", Minimum = 0, Maximum = 10000, Increment = 50, Location = new Point(40, 32), Width = 70 };
            var hiLabel = new Label { Text = "Hi", AutoSize = true, Location = new Point(118, 34) };
            hiNumericUpDown = new NumericUpDown { Name = "hiNumericUpDown", Minimum = 100, Maximum = 24000, Increment = 100, Value = 3000, Location = new Point(140, 32), Width = 70 };
            deemphasisCheckBox = new CheckBox { Name = "deemphasisCheckBox", Text = "De-emphasis", AutoSize = true, Location = new Point(6, 62) };
            deemphFormComboBox = new ComboBox { Name = "deemphFormComboBox", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(110, 60), Width = 100 };
            deemphFormComboBox.Items.AddRange(AudioProcessor.DeemphasisTimeConstants.Select(t => (object)(t * 1e6 + " µs")).ToArray());
            presetComboBox = new ComboBox { Name = "presetComboBox", Location = new Point(6, 90), Width = 110 };
            savePresetButton = new Button { Name = "savePresetButton", Text = "Save", Location = new Point(120, 89), Width = 45 };
            deletePresetButton = new Button { Name = "deletePresetButton", Text = "Delete", Location = new Point(168, 89), Width = 50 };
            spectrumAfterCheckBox = new CheckBox { Name = "spectrumAfterCheckBox", Text = "Spectrum after filter", AutoSize = true, Location = new Point(6, 120) };
            spectrumPictureBox = new PictureBox { Name = "spectrumPictureBox", BackColor = Color.Black, Location = new Point(6, 146), Size = new Size(212, 100) };
            spectrumTimer = new Timer { Interval = 100 };

            filterEnableCheckBox.CheckedChanged += SettingsChanged;
            lowNumericUpDown.ValueChanged += SettingsChanged;
            hiNumericUpDown.ValueChanged += SettingsChanged;
            deemphasisCheckBox.CheckedChanged += SettingsChanged;
            deemphFormComboBox.SelectedIndexChanged += SettingsChanged;
            spectrumAfterCheckBox.CheckedChanged += SettingsChanged;
            presetComboBox.SelectedIndexChanged += presetComboBox_SelectedIndexChanged;
            // Picking the preset already shown changes no index, but applies it again.
            presetComboBox.SelectionChangeCommitted += presetComboBox_SelectedIndexChanged;
            savePresetButton.Click += savePresetButton_Click;
            deletePresetButton.Click += deletePresetButton_Click;
            spectrumPictureBox.Paint += spectrumPictureBox_Paint;
            spectrumTimer.Tick += spectrumTimer_Tick;

            Controls.AddRange(new Control[]
            {
                filterEnableCheckBox, lowLabel, lowNumericUpDown, hiLabel, hiNumericUpDown, deemphasisCheckBox, deemphFormComboBox,
                presetComboBox, savePresetButton, deletePresetButton, spectrumAfterCheckBox, spectrumPictureBox
            });
            Name = "DigitalAudioProcessorPanel";
            Size = new Size(224, 252);
        }
    }
}
