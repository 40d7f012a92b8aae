/*
 * Lets the user edit one numbered preset slot and the owner panel's button-grid settings in a
 * modal form, and move or delete presets. The constructor fills the lists from the owner panel and
 * the radio's settings. The Load handler copies the current preset into the controls and can be
 * run again after a reset or a move. OkButton_Click writes layout and font settings back to the
 * owner and copies the controls into the preset. Presets are read and edited through the
 * dictionary taken from the owner, keyed by slot number.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using SDRSharp.Radio;

namespace SDRSharp.ModePresets
{
    public partial class OpenSetPresetDialog : Form
    {
        /// <summary>
        /// Preset dictionary taken from the owner, keyed by slot number; every add, remove and edit
        /// in this form acts on this object.
        /// </summary>
        Dictionary<int, SDRSharpSettings> _presets;
        ModePresetsPanel _owner;

        /// <summary>
        /// Slot being edited and the key into _presets; a move can change it while the form is
        /// open.
        /// </summary>
        int _currentPresetIdx;
        /// <summary>
        /// Font built by UpdateButtonStyle from the Button Config tab; it is handed to the owner
        /// only on Save.
        /// </summary>
        Font _selectedFont;
        /// <summary>
        /// Set once the font fallback in UpdateButtonStyle has run, so a second failure returns
        /// instead of looping through the change events it raises.
        /// </summary>
        bool _isFontError;

        public OpenSetPresetDialog(ModePresetsPanel owner)
        {
            InitializeComponent();

            _owner = owner;
            _presets = _owner.Presets;
            _currentPresetIdx = _owner.CurrentPreset;

            // The title shows the slot number, for example "Pre-set button: 7".
            this.Text += ": " + _currentPresetIdx;

            // Detectors are added in enum declaration order, so a combo index is the value stored
            // in the preset's Detector field.
            foreach (DetectorType detector in Enum.GetValues(typeof(DetectorType)))
            {
                detectorComboBox.Items.Add(detector);
            }

            using (var installedFontCollection = new System.Drawing.Text.InstalledFontCollection())
            {
                foreach (var item in installedFontCollection.Families)
                    fontsComboBox.Items.Add(item.Name);
            }

            // The zoom maximum is raised before Load runs, because Load resets any stored zoom
            // above the current maximum.
            if (_owner.IsTelerikSDRSharp)
                zoomNumericUpDown.Maximum = 60;

            // The row count must lie within the control's 1..50 range, or assigning Value throws.
            numberPresetRowsNumericUpDown.Value = (decimal)_owner.NumberPresetRows;

            // Columns can be edited only in the Telerik host; otherwise they stay at 4 and the
            // note that higher slots cannot be reached is shown.
            if (_owner.IsTelerikSDRSharp)
            {
                numberPresetColumnsNumericUpDown.Enabled = true;
                numberPresetColumnsNumericUpDown.Value = (decimal)_owner.NumberPresetColumns;
            }
            else
            {
                numberPresetColumnsNumericUpDown.Enabled = false;
                numberPresetColumnsNumericUpDown.Value = 4;
                label11.Visible = true;
            }

            // Step sizes come from the radio's comma-separated "stepSizes" setting, and each piece
            // becomes one combo item.
            string[] lines = Utils.GetStringSetting("stepSizes", "").Split(',');
            stepSizeComboBox.Items.AddRange(lines);

            pluginVersionLabel.Text = _owner.PluginVersion;
        }

        //
        // Handler to respond to NumericUpDown Mouse Wheel event
        //
        private void ScrollHandlerFunction(object sender, MouseEventArgs e)
        {
            // Shared wheel handler for several numeric boxes. It marks the event handled so the
            // control's own wheel step does not also apply, then moves one Increment per notch.
            NumericUpDown Slider = sender as NumericUpDown;
            HandledMouseEventArgs HandledMouseEvent = e as HandledMouseEventArgs;

            HandledMouseEvent.Handled = true;

            decimal d = Slider.Value;

            // At the minimum, an upward notch first removes the minimum so the result lands on a
            // multiple of the step: minimum 10, value 10, increment 100 gives 10 - 10 + 100 = 100,
            // not 110.
            if (d == Slider.Minimum)
            {
                d = d - (HandledMouseEvent.Delta > 0 ? Slider.Minimum : 0);
            }

            d = d + (HandledMouseEvent.Delta > 0 ? Slider.Increment : -Slider.Increment);

            // The result is clamped to Minimum..Maximum, because assigning a value outside that
            // range throws.
            Slider.Value = Math.Max(Slider.Minimum, Math.Min(d, Slider.Maximum));
        }

        /// <summary>
        /// Copies the preset for _currentPresetIdx into the controls. It creates an empty preset
        /// first if the slot is unused, so every later lookup finds a key.
        /// </summary>
        private void OpenSetPresetDialog_Load(object sender, EventArgs e)
        {
            if (!_presets.ContainsKey(_currentPresetIdx))
            {
                SDRSharpSettings preset = new SDRSharpSettings();
                preset.presetNumber = _currentPresetIdx;
                _presets.Add(_currentPresetIdx, preset);
            }

            presetNameTextBox.Text = _presets[_currentPresetIdx].Name;

            useDetectorCheckBox.Checked = _presets[_currentPresetIdx].UseDetector;
            // The stored detector must be a valid index into the enum-filled list.
            detectorComboBox.SelectedIndex = _presets[_currentPresetIdx].Detector;

            useFilterBandWidthCheckBox.Checked = _presets[_currentPresetIdx].UseFilterBandwidth;
            filterBandwidthNumericUpDown.Value = _presets[_currentPresetIdx].FilterBandwidth;

            useFilterOrderCheckBox.Checked = _presets[_currentPresetIdx].UseFilterOrder;
            filterOrderNumericUpDown.Value = _presets[_currentPresetIdx].FilterOrder;

            useSquelchCheckBox.Checked = _presets[_currentPresetIdx].UseSquelch;
            squelchEnableCheckBox.Checked = _presets[_currentPresetIdx].SquelchEnable;
            squelchThresholdNumericUpDown.Value = _presets[_currentPresetIdx].SquelchThreshold;

            useStepSizeCheckBox.Checked = _presets[_currentPresetIdx].UseStepSize;
            stepSizeComboBox.SelectedIndex = StepsizeSelect(_presets[_currentPresetIdx].Stepsize);
            // Called directly so _stepSize and the frequency increment follow the selected entry
            // even when setting SelectedIndex raised no change event.
            stepSizeComboBox_SelectedIndexChanged(null, null);

            useFrequencyCheckBox.Checked = _presets[_currentPresetIdx].UseFrequency;
            frequencyNumericUpDown.Value = _presets[_currentPresetIdx].Frequency;
            frequencyAsCenterCheckBox.Checked = _presets[_currentPresetIdx].FrequencyAsCenter;

            useSnapToGridCheckBox.Checked = _presets[_currentPresetIdx].UseSnap;
            snapToGridCheckBox.Checked = _presets[_currentPresetIdx].SnapEnabled;

            useFmStereoCheckBox.Checked = _presets[_currentPresetIdx].UseFmStereo;
            fmStereoCheckBox.Checked = _presets[_currentPresetIdx].FmStereoEnabled;

            useCwShiftCheckBox.Checked = _presets[_currentPresetIdx].UseCwShift;

            // Values below 50 are raised to 50 in the stored preset, matching the CW shift box's
            // minimum, since a lower Value would throw.
            if (_presets[_currentPresetIdx].CwShift < 50)
                _presets[_currentPresetIdx].CwShift = 50;
            
            cwShiftNumericUpDown.Value = _presets[_currentPresetIdx].CwShift;

            useAgcCheckBox.Checked = _presets[_currentPresetIdx].UseAgc;
            agcEnableCheckBox.Checked = _presets[_currentPresetIdx].AgcEnabled;
            agcUseHangCheckBox.Checked = _presets[_currentPresetIdx].AgcHang;
            agcThresholdNumericUpDown.Value = _presets[_currentPresetIdx].AgcThreshold;
            agcDecayNumericUpDown.Value = _presets[_currentPresetIdx].AgcDecay;
            agcSlopeNumericUpDown.Value = _presets[_currentPresetIdx].AgcSlope;

            useZoomCheckBox.Checked = _presets[_currentPresetIdx].UseZoom;
            // A zoom above the current maximum, for example 55 with maximum 50 in the non-Telerik
            // host, is reset to 50 in the stored preset.
            if (_presets[_currentPresetIdx].Zoom > zoomNumericUpDown.Maximum)
                _presets[_currentPresetIdx].Zoom = 50;
            zoomNumericUpDown.Value = _presets[_currentPresetIdx].Zoom;
            
            _selectedFont = _owner.ButtonFont;
            useBoldCheckBox.Checked = _selectedFont.Bold;
            // The owner's font size must lie within the size box's 6..24 range.
            buttonFontSizeNumericUpDown.Value = (decimal)_selectedFont.Size;
            
            // Selects the owner's font family by name; if it is not installed, the index stays
            // unset and UpdateButtonStyle exits early.
            for (int idx = 0; idx < fontsComboBox.Items.Count; idx++)
            {
                if (fontsComboBox.Items[idx].ToString() == _owner.ButtonFont.FontFamily.Name.ToString())
                {
                    fontsComboBox.SelectedIndex = idx;
                    break;
                }
            }
            
            useButtonBorderCheckBox.Checked = _owner.UseButtonBorder;

            // Load runs again after reset and move, so handlers are removed before being added to
            // keep exactly one subscription each; removing one that was never added has no effect.
            filterBandwidthNumericUpDown.MouseWheel -= new MouseEventHandler(ScrollHandlerFunction);
            squelchThresholdNumericUpDown.MouseWheel -= new MouseEventHandler(ScrollHandlerFunction);
            frequencyNumericUpDown.MouseWheel -= new MouseEventHandler(ScrollHandlerFunction);
            cwShiftNumericUpDown.MouseWheel -= new MouseEventHandler(ScrollHandlerFunction);

            filterBandwidthNumericUpDown.MouseWheel += new MouseEventHandler(ScrollHandlerFunction);
            squelchThresholdNumericUpDown.MouseWheel += new MouseEventHandler(ScrollHandlerFunction);
            frequencyNumericUpDown.MouseWheel += new MouseEventHandler(ScrollHandlerFunction);

            cwShiftNumericUpDown.MouseWheel += new MouseEventHandler(ScrollHandlerFunction);

            showInfoOnSpectrumCheckBox.Checked = _owner.ShowInfoOnSpectrum;

            // Runs the name check once, so the name is trimmed and Save is enabled or disabled to
            // match the loaded name.
            presetNameTextBox_Validating(null, null);

            // Warns when the BandPlan plug-in's auto-update option is on, because this plug-in
            // works better with it off.
            bool config = Utils.GetBooleanSetting("plugin.bandPlan.autoUpdateSettings", false);
            if (config == true)
            {
                MessageBox.Show("ModePresets:\n\nLooks the following plug-in 'BandPlan' option is enabled.\n\n" + 
                    "'Auto update radio settings'\n\nThis plug-in works better with it OFF", "ALERT", MessageBoxButtons.OK);
            }

            // Rebuilt here because a reset or move may have changed which slots are used.
            updateCombos();
        }

        /// <summary>
        /// Rows, columns, border and font are written to the owner before any name check, so they
        /// are saved even when the preset itself is not.
        /// </summary>
        private void OkButton_Click(object sender, EventArgs e)
        { 
            _owner.NumberPresetRows = (int)numberPresetRowsNumericUpDown.Value;
            _owner.NumberPresetColumns = (int)numberPresetColumnsNumericUpDown.Value;
            // UpdatedButtonUi is set only when border or font actually changed.
            if (useButtonBorderCheckBox.Checked != _owner.UseButtonBorder)
            {
                _owner.UseButtonBorder = useButtonBorderCheckBox.Checked;
                _owner.UpdatedButtonUi = true;
            }

            if (_owner.ButtonFont.Equals(_selectedFont) == false)
            {
                _owner.ButtonFont = _selectedFont;
                _owner.UpdatedButtonUi = true;
           }

            // An empty name closes with OK without writing any preset field.
            if (presetNameTextBox.Text == String.Empty)
            {
                DialogResult = DialogResult.OK;
                return;
            }
            else if (!_presets.ContainsKey(_currentPresetIdx))
            {
                DialogResult = DialogResult.Cancel;
                return;
            }
            
            _presets[_currentPresetIdx].Name = presetNameTextBox.Text;

            _presets[_currentPresetIdx].UseDetector = useDetectorCheckBox.Checked;
            _presets[_currentPresetIdx].Detector = detectorComboBox.SelectedIndex;

            _presets[_currentPresetIdx].UseFilterBandwidth = useFilterBandWidthCheckBox.Checked;
            _presets[_currentPresetIdx].FilterBandwidth = (int)filterBandwidthNumericUpDown.Value;

            _presets[_currentPresetIdx].UseFilterOrder = useFilterOrderCheckBox.Checked;
            _presets[_currentPresetIdx].FilterOrder = (int)filterOrderNumericUpDown.Value;

            _presets[_currentPresetIdx].UseSquelch = useSquelchCheckBox.Checked;
            _presets[_currentPresetIdx].SquelchEnable = squelchEnableCheckBox.Checked;
            _presets[_currentPresetIdx].SquelchThreshold = (int)squelchThresholdNumericUpDown.Value;

            _presets[_currentPresetIdx].UseStepSize = useStepSizeCheckBox.Checked;
            // _stepSize is the Hz value parsed by stepSizeComboBox_SelectedIndexChanged, not the
            // combo text.
            _presets[_currentPresetIdx].Stepsize = _stepSize;

            _presets[_currentPresetIdx].UseFrequency = useFrequencyCheckBox.Checked;

            _presets[_currentPresetIdx].Frequency = (long)frequencyNumericUpDown.Value;
            _presets[_currentPresetIdx].FrequencyAsCenter = frequencyAsCenterCheckBox.Checked;

            _presets[_currentPresetIdx].UseSnap = useSnapToGridCheckBox.Checked;
            _presets[_currentPresetIdx].SnapEnabled = snapToGridCheckBox.Checked;

            _presets[_currentPresetIdx].UseFmStereo = useFmStereoCheckBox.Checked;
            _presets[_currentPresetIdx].FmStereoEnabled = fmStereoCheckBox.Checked;

            _presets[_currentPresetIdx].UseCwShift = useCwShiftCheckBox.Checked;
            _presets[_currentPresetIdx].CwShift = (int)cwShiftNumericUpDown.Value;

            _presets[_currentPresetIdx].UseAgc = useAgcCheckBox.Checked;
            _presets[_currentPresetIdx].AgcEnabled = agcEnableCheckBox.Checked;
            _presets[_currentPresetIdx].AgcHang = agcUseHangCheckBox.Checked;
            _presets[_currentPresetIdx].AgcThreshold = (int)agcThresholdNumericUpDown.Value;
            _presets[_currentPresetIdx].AgcDecay = (int)agcDecayNumericUpDown.Value;
            _presets[_currentPresetIdx].AgcSlope = (int)agcSlopeNumericUpDown.Value;

            _presets[_currentPresetIdx].UseZoom = useZoomCheckBox.Checked;
            _presets[_currentPresetIdx].Zoom = (int)zoomNumericUpDown.Value;

            _owner.NumberPresetRows = (int)numberPresetRowsNumericUpDown.Value;
            _owner.NumberPresetColumns = (int)numberPresetColumnsNumericUpDown.Value;

            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Trims the name in place and enables Save only when ValidateName accepts it.
        /// </summary>
        private void presetNameTextBox_Validating(object sender, CancelEventArgs e)
        {
            presetNameTextBox.Text = presetNameTextBox.Text.Trim();
            okButton.Enabled = ValidateName();
        }

        /// <summary>
        /// Names longer than 4 characters are rejected only in the non-Telerik host, with an error
        /// shown beside the text box; names of 4 or fewer clear that error.
        /// </summary>
        private bool ValidateName()
        {
            bool retValue = true;

            if (presetNameTextBox.Text.Length > 4)
            {
                if (_owner.IsTelerikSDRSharp == false)
                {
                    errorProvider1.SetError(presetNameTextBox, "Button name is to long - 4 characters only");
                    retValue = false;
                }
            }
            else
            {
                errorProvider1.SetError(presetNameTextBox, "");
            }
            return retValue;
        }

        /// <summary>
        /// Fills both move combos. "To" lists every slot from 1 to rows maximum times columns
        /// maximum, 50 x 10 = 500 with the designer limits. "From" lists only used slots.
        /// </summary>
        private void updateCombos()
        {
            moveFromComboBox.Items.Clear();
            moveFromComboBox.Text = String.Empty;

            moveToComboBox.Items.Clear();
            moveToComboBox.Text = String.Empty;

            // Zero-padded three-digit numbers such as "#007" keep the sorted "To" list in slot
            // order, so item index i is slot i + 1, which moveButton_Click relies on.
            for (int idx = 1; idx != (int)numberPresetRowsNumericUpDown.Maximum * (int)numberPresetColumnsNumericUpDown.Maximum + 1; idx++)
            {
                SDRSharpSettings value;

                if (_presets.TryGetValue(idx, out value))
                {
                    moveToComboBox.Items.Add("#" + idx.ToString("00#") + " - " + value.Name);
                }
                else
                {
                    moveToComboBox.Items.Add("#" + idx.ToString("00#"));
                }
            }

            // Each entry starts with "#" and the three-digit slot number, which moveButton_Click
            // parses back with Substring(1, 3).
            foreach (KeyValuePair<int, SDRSharpSettings> pair in _presets)
            {
                moveFromComboBox.Items.Add("#" + pair.Value.presetNumber.ToString("00#") + " - " + pair.Value.Name);
            }
        }

        /// <summary>
        /// Returns the index of the first combo entry whose parsed value in Hz equals stepsize, or
        /// 0 if no entry matches.
        /// </summary>
        private int StepsizeSelect(int stepsize)
        {
            var searchIndex = 0;

            foreach (var value in stepSizeComboBox.Items)
            {
                //
                // Use a regular expression to find a number followed by optional unit prefix (Hz in this case)
                //
                Match m = Regex.Match(value.ToString(), @"([0-9\.]+) ([mk]?)Hz", RegexOptions.IgnoreCase);
                bool match = false;

                //
                // Groups[0] is the "whole" match - 2.1 kHz for example
                // Groups[1] is the number
                // Groups[2] is the prefix
                //
                if (m.Success)
                {
                    switch (m.Groups[2].Value.ToLower())
                    {
                        case "k":
                            // A "k" prefix scales by 1000, so "12.5 kHz" gives (int)(12.5 * 1e3) =
                            // 12500; invariant culture keeps "." as the decimal point on any
                            // locale.
                            match = ((int)(double.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture) * 1e3) == stepsize);
                            break;
                        case "m":
                            // The "m" group is lowercased, so an "MHz" entry scales by 1e6: "1
                            // MHz" gives 1000000.
                            match = ((int)(double.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture) * 1e6) == stepsize);
                            break;
                        default:
                            match = ((int)(double.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture)) == stepsize);
                            break;
                    }
                }

                if (match) 
                {
                    return searchIndex;
                }

                searchIndex++;
            }

            return 0; // default is first index
        }

        /// <summary>
        /// Double-clicking the label replaces an existing preset with a fresh one for the same
        /// slot, then reloads every control from it.
        /// </summary>
        private void resetToDefaultLabel_DoubleClick(object sender, EventArgs e)
        {
            if (_presets.ContainsKey(_currentPresetIdx))
            {
                _presets.Remove(_currentPresetIdx);
                SDRSharpSettings preset = new SDRSharpSettings();
                preset.presetNumber = _currentPresetIdx;
                _presets.Add(_currentPresetIdx, preset);
            }
            OpenSetPresetDialog_Load(null, null);
        }

        private void sdrsharpStepsizesLabel_DoubleClick(object sender, EventArgs e)
        {
            // Shows the raw step list with a space added after each "Hz," so it wraps in the
            // message box.
            string stepsizes = Utils.GetStringSetting("stepSizes", "");
            stepsizes = stepsizes.Replace("Hz,", "Hz, ");
            MessageBox.Show("Available SDR# Step sizes:\n\n " + stepsizes, "Mode Presets", MessageBoxButtons.OK);
        }

        private void useCwShiftCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            cwShiftNumericUpDown.Enabled = useCwShiftCheckBox.Checked;
        }

        private void useAgcCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            agcEnableCheckBox.Enabled = useAgcCheckBox.Checked;
            agcThresholdNumericUpDown.Enabled = useAgcCheckBox.Checked;
            agcDecayNumericUpDown.Enabled = useAgcCheckBox.Checked;
            agcSlopeNumericUpDown.Enabled = useAgcCheckBox.Checked;
            agcUseHangCheckBox.Enabled = useAgcCheckBox.Checked;
        }

        private void useZoomCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            zoomNumericUpDown.Enabled = useZoomCheckBox.Checked;
        }

        private void useFmStereoCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            fmStereoCheckBox.Enabled = useFmStereoCheckBox.Checked;
        }

        private void useDetectorCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            detectorComboBox.Enabled = useDetectorCheckBox.Checked;
        }

        private void useFilterBandWidthCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            filterBandwidthNumericUpDown.Enabled = useFilterBandWidthCheckBox.Checked;
        }

        private void useFilterOrderCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            filterOrderNumericUpDown.Enabled = useFilterOrderCheckBox.Checked;
        }

        /// <summary>
        /// Turning off "use squelch" also unchecks squelch enable, whose own handler then disables
        /// the threshold box.
        /// </summary>
        private void useSquelchCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            squelchEnableCheckBox.Enabled = useSquelchCheckBox.Checked;

            if (useSquelchCheckBox.Checked == false)
            { 
                squelchEnableCheckBox.Checked = false;
            }
        }

        private void useStepSizeCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            stepSizeComboBox.Enabled = useStepSizeCheckBox.Checked;
        }

        private void useFrequencyCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            frequencyNumericUpDown.Enabled = useFrequencyCheckBox.Checked;
            frequencyAsCenterCheckBox.Enabled = useFrequencyCheckBox.Checked;
        }

        private void useSnapToGridCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            snapToGridCheckBox.Enabled = useSnapToGridCheckBox.Checked;
        }

        /// <summary>
        /// A right click in the narrow strip at the right edge of the frequency box fills it from
        /// the radio. With Width 120, X must be from 105 to 118.
        /// </summary>
        private void frequencyNumericUpDown_MouseUp(object sender, MouseEventArgs e)
        {
            //
            // Check for the cursor in the width of and return it is in the right mouse window of the 
            // up/down button then: Make sure the current value of the control is the [ctrl/shift pressed] value
            // and get out
            //

            Point point = e.Location;
            Cursor cursor = Cursor.Current;
            int ctrlLimit = frequencyNumericUpDown.Width;

            if ((point.X > ctrlLimit - 16) && (point.X < ctrlLimit - 1) && 
                (e.Button == MouseButtons.Right) && (Cursor.Current == Cursors.Default))
            {
                // With "Set frequency as center" checked, the owner's VFO centre is used;
                // otherwise its VFO frequency is used.
                if (frequencyAsCenterCheckBox.Checked)
                    frequencyNumericUpDown.Value = _owner.CurrentVFOCenter;
                else
                    frequencyNumericUpDown.Value = _owner.CurrentVFO;
            }
        }

        /// <summary>
        /// Moves or deletes a preset at once, without Save. With no "From" choice it beeps and does
        /// nothing.
        /// </summary>
        private void moveButton_Click(object sender, EventArgs e)
        {
            if (moveFromComboBox.SelectedIndex == -1)
            {
                Console.Beep(1200, 50);
                return;
            }

            // "#007 - AM" yields "007", which converts to slot 7.
            short _moveFromIndex = System.Convert.ToInt16(((string)(moveFromComboBox.Items[moveFromComboBox.SelectedIndex])).Substring(1, 3));
            int _moveToIndex = moveToComboBox.SelectedIndex + 1;
            // A blank "To" means delete. Deleting the slot being edited closes the form with
            // Cancel, because nothing remains to edit.
            if (moveToComboBox.SelectedIndex == -1)
            {
                _presets.Remove(_moveFromIndex);
                if (_currentPresetIdx == _moveFromIndex)
                {
                    DialogResult = DialogResult.Cancel;
                    return;
                }

                updateCombos();
                return;
            }

            SDRSharpSettings value;
            if (_presets.TryGetValue(_moveFromIndex, out value))
            {
                // The preset's own number is updated too, since the "From" list and the owner read
                // presetNumber, not the dictionary key.
                value.presetNumber = _moveToIndex;

                // An occupied target is overwritten. Both keys are removed before Add, because Add
                // throws on an existing key; this also covers a move onto the same slot.
                if (_presets.ContainsKey(_moveToIndex))
                {
                    _presets.Remove(_moveFromIndex);
                    _presets.Remove(_moveToIndex);
                    _presets.Add(_moveToIndex, value);
                }
                else
                {
                    _presets.Add(_moveToIndex, value);
                    _presets.Remove(_moveFromIndex);
                }

                // If the edited preset moved, the form and the owner's current slot follow it to
                // the new number and the controls reload.
                if (_currentPresetIdx == _moveFromIndex)
                {
                    _owner.CurrentPreset = _moveToIndex;
                    _currentPresetIdx = _moveToIndex;

                    this.Text = "Pre-set button: " + _currentPresetIdx;
                    OpenSetPresetDialog_Load(null, null);
                }
                else if (_currentPresetIdx == _moveToIndex)
                {
                    OpenSetPresetDialog_Load(null, null);
                }
                else
                {
                    updateCombos();
                }
                return;
            }
            // Reached when the "From" slot no longer exists in the dictionary.
            Console.Beep(1200, 50);
        }

        /// <summary>
        /// Parses the selected text into Hz with the same rules as StepsizeSelect and uses it as
        /// the frequency box step, so wheel and arrow moves follow the chosen step. Text that does
        /// not match, such as an empty entry, falls back to 12500.
        /// </summary>
        private void stepSizeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            int stepsize = 12500;

            Match m = Regex.Match(stepSizeComboBox.Text, @"([0-9.]+) ([mk]?)Hz", RegexOptions.IgnoreCase);
            if (m.Success)
            {
                switch (m.Groups[2].Value.ToLower())
                {
                    case "k":
                        stepsize = (int)(double.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture) * 1e3);
                        break;
                    case "m":
                        stepsize = (int)(double.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture) * 1e6);
                        break;
                    default:
                        // No prefix means plain Hz: "100 Hz" gives 100.
                        stepsize = (int)(double.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture));
                        break;
                }
            }

            _stepSize = stepsize;
            frequencyNumericUpDown.Increment = _stepSize;
        }
                
        private void useButtonBorderCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Previews the border choice on the sample button, then centres it again in the tab
            // control: for example (265 / 2) - (89 / 2) = 132 - 44 = 88.
            sampleButton.FlatAppearance.BorderSize = useButtonBorderCheckBox.Checked ? 1 : 0;
            sampleButton.Left = (tabControl1.Width / 2) - (sampleButton.Width / 2);
        }

        private void useBoldCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateButtonStyle();

            // The bold check box turns orange-red while checked.
            useBoldCheckBox.ForeColor = useBoldCheckBox.Checked ? Color.OrangeRed : Color.Black;
        }
        
        private void fontsComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateButtonStyle();
        }

        private void buttonFontSizeNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            UpdateButtonStyle();
        }

        /// <summary>
        /// Builds the sample font from the chosen family, size and bold flag, then stores it in
        /// _selectedFont for Save. It does nothing while no font is selected.
        /// </summary>
        private void UpdateButtonStyle()
        {
            if (fontsComboBox.SelectedIndex == -1)
            {
                return;
            }

            boldForceOnLabel.Visible = false;

            try
            {
                var currentSetting = new FontFamily((string)fontsComboBox.Items[fontsComboBox.SelectedIndex]);
                FontStyle settingStyle = useBoldCheckBox.Checked ? FontStyle.Bold : FontStyle.Regular;
                bool BoldAvail = currentSetting.IsStyleAvailable(FontStyle.Bold);
                bool RegAvail = currentSetting.IsStyleAvailable(FontStyle.Regular);

                // Check for bold available - this font can only be used when BOLD is valid
                if (currentSetting.IsStyleAvailable(settingStyle) == false)
                {
                    if (BoldAvail)
                    {
                        settingStyle = FontStyle.Bold;
                        boldForceOnLabel.Visible = true;
                    }

                    if (RegAvail)
                    {
                        settingStyle = FontStyle.Regular;
                    }
                    else if (RegAvail == false && BoldAvail == false)
                    {
                        // this font can't be used at all
                        MessageBox.Show(this, "This font does not support Regular or Bold so it can't be used", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        // A font with neither style cannot be used, so the selection moves to the
                        // next font, or to the previous one at the end of the list. The index
                        // change raises fontsComboBox_SelectedIndexChanged, which runs this method
                        // again.
                        if (fontsComboBox.SelectedIndex + 1 >= fontsComboBox.Items.Count)
                        {
                            fontsComboBox.SelectedIndex--;
                        }
                        else
                        {
                            fontsComboBox.SelectedIndex++;
                        }
                        currentSetting = new FontFamily((string)fontsComboBox.Items[fontsComboBox.SelectedIndex]);
                    }
                }

                Font currentFont = new Font(currentSetting, (float)buttonFontSizeNumericUpDown.Value, settingStyle);
                sampleButton.Font = currentFont;
                _selectedFont = currentFont;
                sampleButton.Left = (tabControl1.Width / 2) - (sampleButton.Width / 2);

            }
            catch(Exception ex)
            {
                //check to avoid a never ending loop if we get another yet exception in the above catch clause
                if (_isFontError == true)
                {
                    return;
                }

                // Falls back to Microsoft Sans Serif at 8.25 and resets the controls to match.
                // Each reset raises a change event that re-enters this method, which the
                // _isFontError check stops if it fails again.
                _selectedFont = new Font("Microsoft Sans Serif", (float)8.25);
                _isFontError = true;
                
                useBoldCheckBox.Checked = false;
                buttonFontSizeNumericUpDown.Value = (decimal)8.25;
                fontsComboBox.SelectedIndex = 0;

                // Selects the fallback family by name if it is installed; otherwise index 0 stays
                // selected.
                for (int idx = 0; idx < fontsComboBox.Items.Count; idx++)
                {
                    if (fontsComboBox.Items[idx].ToString() == _selectedFont.FontFamily.Name.ToString())
                    {
                        fontsComboBox.SelectedIndex = idx;
                        break;
                    }
                }

                MessageBox.Show(this, ex.Message + "\n\nDefault font selected", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void sampleButton_Click(object sender, EventArgs e)
        {
            MessageBox.Show(this, "You just had to do it didn't you", "Alert", MessageBoxButtons.OK, MessageBoxIcon.Question);
        }


        /// <summary>
        /// The squelch threshold can be edited only while squelch enable is checked.
        /// </summary>
        private void squelchEnableCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (squelchEnableCheckBox.Checked == false)
            {
                squelchThresholdNumericUpDown.Enabled = false;
            }
            else
            {
                squelchThresholdNumericUpDown.Enabled = true;
            }
        }

        /// <summary>
        /// Written to the owner as soon as it is clicked, so the change stays even when the form is
        /// closed without Save.
        /// </summary>
        private void showInfoOnSpectrumCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            _owner.ShowInfoOnSpectrum = showInfoOnSpectrumCheckBox.Checked;
        }
    }
}
