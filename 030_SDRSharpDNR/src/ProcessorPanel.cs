/*
 * Edits one noise filter's settings and keeps them in the application settings under keys built
 * from the plug-in's prefix. A profile fills in all values at once, and the values can then be
 * changed one by one. The _loading flag silences SettingsChanged while several controls are set
 * together, so the filter gets one consistent push after loading or after applying a profile, not
 * one per control.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SDRSharp.Radio;

namespace SDRSharp.DNR
{
    /// <summary>
    /// The panel of one DNR plug-in: on/off, a profile that fills in the settings, and the
    /// settings themselves, kept under the plug-in's prefix.
    /// </summary>
    public class ProcessorPanel : UserControl
    {
        private readonly BaseDNR _dnr;
        private bool _loading;

        private CheckBox enableCheckBox;
        private ComboBox profileComboBox;
        private NumericUpDown depthNumericUpDown;
        private NumericUpDown slopeNumericUpDown;
        private NumericUpDown frequencySmoothingNumericUpDown;
        private NumericUpDown timeSmoothingNumericUpDown;
        private ComboBox fftSizeComboBox;
        private NumericUpDown bandwidthNumericUpDown;

        public ProcessorPanel(BaseDNR dnr)
        {
            _dnr = dnr;
            InitializeComponent();
            profileComboBox.Items.AddRange(_dnr.Profiles);

            // Setting the profile index raises SelectedIndexChanged, which _loading turns into a
            // no-op, so the profile is applied explicitly next.
            _loading = true;
            profileComboBox.SelectedIndex = Math.Max(0, Math.Min(_dnr.Profiles.Length - 1, Utils.GetIntSetting(Key("profile"), 0)));
            ApplyProfile();
            // Stored values override the profile's; Setting falls back to the control's current
            // value, so a value never stored keeps the profile's.
            depthNumericUpDown.Value = Setting("depth", depthNumericUpDown);
            slopeNumericUpDown.Value = Setting("slope", slopeNumericUpDown);
            frequencySmoothingNumericUpDown.Value = Setting("frequencySmoothing", frequencySmoothingNumericUpDown);
            timeSmoothingNumericUpDown.Value = Setting("timeSmoothing", timeSmoothingNumericUpDown);
            // The FFT size is stored 1-based (1: 512, 2: 1024, 3: 2048), the scale
            // NoiseFilter.FFTSize uses; a stored 5 becomes 3, the last entry.
            fftSizeComboBox.SelectedIndex = Math.Max(1, Math.Min(3, Utils.GetIntSetting(Key("fftSize"), fftSizeComboBox.SelectedIndex + 1))) - 1;
            bandwidthNumericUpDown.Value = Setting("bandwidth", bandwidthNumericUpDown);
            enableCheckBox.Checked = Utils.GetBooleanSetting(Key("enabled"));
            _loading = false;
            SettingsChanged(null, null);
        }

        public void SaveSettings()
        {
            Utils.SaveSetting(Key("enabled"), enableCheckBox.Checked);
            Utils.SaveSetting(Key("profile"), profileComboBox.SelectedIndex);
            Utils.SaveSetting(Key("depth"), depthNumericUpDown.Value);
            Utils.SaveSetting(Key("slope"), slopeNumericUpDown.Value);
            Utils.SaveSetting(Key("frequencySmoothing"), frequencySmoothingNumericUpDown.Value);
            Utils.SaveSetting(Key("timeSmoothing"), timeSmoothingNumericUpDown.Value);
            Utils.SaveSetting(Key("fftSize"), fftSizeComboBox.SelectedIndex + 1);
            Utils.SaveSetting(Key("bandwidth"), bandwidthNumericUpDown.Value);
        }

        private string Key(string name)
        {
            // For a prefix "audio", "depth" becomes "plugin.dnr.audio.depth".
            return $"plugin.dnr.{_dnr.ConfigPrefix}.{name}";
        }

        /// <summary>
        /// The stored value, or the control's own when none is stored; kept inside its range.
        /// </summary>
        private decimal Setting(string name, NumericUpDown control)
        {
            var value = (decimal)Utils.GetDoubleSetting(Key(name), (double)control.Value);
            // A stored depth of 150 comes back as 100, and a negative one as 0, the controls'
            // minimum.
            return Math.Max(control.Minimum, Math.Min(control.Maximum, value));
        }

        private void profileComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_loading)
            {
                ApplyProfile();
            }
        }

        private void ApplyProfile()
        {
            var profile = (DNRProfile)profileComboBox.SelectedItem;
            // The old flag is restored afterwards: during construction it stays set and the
            // closing SettingsChanged does nothing, while after a user's pick it drops back and
            // the filter gets one update.
            var loading = _loading;
            _loading = true;
            depthNumericUpDown.Value = (decimal)profile.Depth;
            slopeNumericUpDown.Value = (decimal)profile.Slope;
            frequencySmoothingNumericUpDown.Value = (decimal)profile.FrequencySmoothing;
            timeSmoothingNumericUpDown.Value = (decimal)profile.TimeSmoothing;
            fftSizeComboBox.SelectedIndex = Math.Max(1, Math.Min(3, profile.FFTSize)) - 1;
            bandwidthNumericUpDown.Value = (decimal)profile.Bandwidth;
            _loading = loading;
            SettingsChanged(null, null);
        }

        private void SettingsChanged(object sender, EventArgs e)
        {
            if (_loading)
            {
                return;
            }
            // Copies all values, not only the changed one; a new FFT size makes the filter rebuild
            // its transform at its next block.
            var filter = _dnr.Filter;
            filter.Depth = (float)depthNumericUpDown.Value;
            filter.Slope = (float)slopeNumericUpDown.Value;
            filter.FrequencySmoothing = (float)frequencySmoothingNumericUpDown.Value;
            filter.TimeSmoothing = (float)timeSmoothingNumericUpDown.Value;
            filter.FFTSize = fftSizeComboBox.SelectedIndex + 1;
            filter.Bandwidth = (float)bandwidthNumericUpDown.Value;
            filter.Enabled = enableCheckBox.Checked;
        }

        /// <summary>
        /// Lays the six settings out as label-and-control rows 28 pixels apart, with the panel tall
        /// enough for them; the FFT size starts at 1024 until a profile or stored value sets it.
        /// </summary>
        private void InitializeComponent()
        {
            enableCheckBox = new CheckBox { Name = "enableCheckBox", Text = "Enabled", AutoSize = true, Location = new Point(6, 6) };
            profileComboBox = new ComboBox { Name = "profileComboBox", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(6, 32), Width = 200 };
            depthNumericUpDown = Number("depthNumericUpDown", 100, 1);
            slopeNumericUpDown = Number("slopeNumericUpDown", 100, 1);
            frequencySmoothingNumericUpDown = Number("frequencySmoothingNumericUpDown", 100, 1);
            timeSmoothingNumericUpDown = Number("timeSmoothingNumericUpDown", 100, 1);
            fftSizeComboBox = new ComboBox { Name = "fftSizeComboBox", DropDownStyle = ComboBoxStyle.DropDownList, Width = 80 };
            fftSizeComboBox.Items.AddRange(new object[] { "512", "1024", "2048" });
            fftSizeComboBox.SelectedIndex = 1;
            bandwidthNumericUpDown = Number("bandwidthNumericUpDown", 24000, 0);
            bandwidthNumericUpDown.Increment = 500;

            Controls.Add(enableCheckBox);
            Controls.Add(profileComboBox);
            var rows = new Control[] { depthNumericUpDown, slopeNumericUpDown, frequencySmoothingNumericUpDown, timeSmoothingNumericUpDown, fftSizeComboBox, bandwidthNumericUpDown };
            var titles = new[] { "Depth", "Slope", "Frequency smoothing", "Time smoothing", "FFT size", "Bandwidth (Hz, 0: all)" };
            for (var i = 0; i < rows.Length; i++)
            {
                Controls.Add(new Label { Text = titles[i], AutoSize = true, Location = new Point(6, 64 + i * 28) });
                rows[i].Location = new Point(130, 62 + i * 28);
                Controls.Add(rows[i]);
            }
            enableCheckBox.CheckedChanged += SettingsChanged;
            profileComboBox.SelectedIndexChanged += profileComboBox_SelectedIndexChanged;
            foreach (var number in rows.OfType<NumericUpDown>())
            {
                number.ValueChanged += SettingsChanged;
            }
            fftSizeComboBox.SelectedIndexChanged += SettingsChanged;
            Name = "ProcessorPanel";
            Size = new Size(224, 64 + rows.Length * 28);
        }

        private static NumericUpDown Number(string name, int maximum, int decimals)
        {
            // Minimum stays at 0; one decimal for the 0..100 settings, none for the bandwidth in
            // Hz.
            return new NumericUpDown { Name = name, Maximum = maximum, DecimalPlaces = decimals, Width = 80 };
        }
    }
}
