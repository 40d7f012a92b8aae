/*
 * Binds the panel's squelch, inverter and filter controls to an AudioProcessor and keeps them in
 * step with the radio. The constructor loads stored settings and pushes each one into the
 * processor by calling its handler. After that, the radio's PropertyChanged events gate the
 * controls on play state and detector type, and re-apply saved inverter tones when the frequency
 * changes. A list of frequency/tone entries, read and written through SettingsPersister, turns the
 * inverter on by itself when a saved frequency is tuned. A timer runs only while the processor is
 * enabled and copies the processor's level spread into the meter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.DAP
{
    public partial class DAPPanel : UserControl
    {
        private readonly SettingsPersister _settingsPersister;

        /// <summary>
        /// Saved frequency/tone pairs; AddFrequencyToEntries never adds a second entry for a
        /// frequency already present.
        /// </summary>
        private List<InvertorEntry> _entries;
        private long _frequency;
        /// <summary>
        /// True while FrequencyChanged is setting the inverter controls, so their handlers still
        /// update the processor but do not add, remove or retone list entries.
        /// </summary>
        private bool _automaticChangedFrequency;
        private AudioProcessor _audioProcessor;
        private ISharpControl _control;
        /// <summary>
        /// Result of the last EnableControls gate; AudioProcessorEnabled uses it so the processor
        /// stays off while the radio is stopped or in WFM or RAW.
        /// </summary>
        private bool _controlIsEnabled;
        private bool _debugTime = true;

        public DAPPanel(AudioProcessor audioProcessor, ISharpControl control)
        {
            InitializeComponent();
            _audioProcessor = audioProcessor;
            _control = control;
            _frequency = _control.Frequency;
            _control.PropertyChanged += PropertyChangedHandler;
            _settingsPersister = new SettingsPersister();
            _entries = _settingsPersister.ReadStoredFrequencies();
            HighCutoffNumericUpDown.Value = Utils.GetIntSetting("HighFilterFrequency", 3500);
            // Called directly because ValueChanged and CheckedChanged fire only when a loaded
            // value differs from the designer default, and the processor must receive every
            // setting at least once.
            HighCutoffNumericUpDown_ValueChanged(null, null);
            lowCutoffNumericUpDown.Value = Utils.GetIntSetting("LowFilterFrequency", 300);
            lowCutoffNumericUpDown_ValueChanged(null, null);
            bandPassFilterCheckBox.Checked = Utils.GetBooleanSetting("ParametricAudioFilterEnable");
            bandPassFilterCheckBox_CheckedChanged(null, null);
            demphasisCheckBox.Checked = Utils.GetBooleanSetting("DeemphasisFilterEnable");
            demphasisCheckBox_CheckedChanged(null, null);
            squelchEnableCheckBox.Checked = Utils.GetBooleanSetting("AlternativeSquelchEnable");
            squelchEnableCheckBox_CheckedChanged(null, null);
            thresholdTrackBar.Value = Utils.GetIntSetting("AlternativeSquelchThreshold", 10);
            // Scroll is raised only by user input, never by assigning Value, so the threshold and
            // tone reach the processor only through these calls.
            thresholdTrackBar_Scroll(null, null);
            inverterTrackBar_Scroll(null, null);
            _debugTime = Utils.GetBooleanSetting("DebugVfoProcessTime");
            _audioProcessor.DebugTime = _debugTime;
            // Applies any stored tone for the current frequency, then disables the controls until
            // StartRadio arrives.
            FrequencyChanged();
            EnableControls(false);
            AudioProcessorEnabled();
        }

        private void PropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "StartRadio":
                    EnableControls(true);
                    break;
                case "StopRadio":
                    EnableControls(false);
                    break;
                case "Frequency":
                    FrequencyChanged();
                    break;
                case "DetectorType":
                    // EnableControls(true) is still filtered by play state and detector type, so
                    // switching to WFM or RAW disables the panel.
                    EnableControls(true);
                    break;
            }
        }

        public void StoreSettings()
        {
            Utils.SaveSetting("HighFilterFrequency", HighCutoffNumericUpDown.Value);
            Utils.SaveSetting("LowFilterFrequency", lowCutoffNumericUpDown.Value);
            Utils.SaveSetting("ParametricAudioFilterEnable", bandPassFilterCheckBox.Checked);
            Utils.SaveSetting("DeemphasisFilterEnable", demphasisCheckBox.Checked);
            Utils.SaveSetting("AlternativeSquelchEnable", squelchEnableCheckBox.Checked);
            Utils.SaveSetting("AlternativeSquelchThreshold", thresholdTrackBar.Value);
            // Entries are written out only here; PersistTone and the add and delete helpers change
            // only the in-memory list.
            _settingsPersister.PersistStoredFrequencies(_entries);
        }

        private void EnableControls(bool enabled)
        {
            // Example: a StartRadio event while the detector is WFM still gives false, which
            // disables every control and the processor.
            enabled = enabled && _control.IsPlaying &&
                      _control.DetectorType != DetectorType.WFM &&
                      _control.DetectorType != DetectorType.RAW;
            _controlIsEnabled = enabled;
            squelchEnableCheckBox.Enabled = enabled;
            thresholdTrackBar.Enabled = enabled;
            inverterTrackBar.Enabled = enabled;
            inverterCheckBox.Enabled = enabled;
            bandPassFilterCheckBox.Enabled = enabled;
            lowCutoffNumericUpDown.Enabled = enabled;
            HighCutoffNumericUpDown.Enabled = enabled;
            demphasisCheckBox.Enabled = enabled;
            AudioProcessorEnabled();
        }

        private void FrequencyChanged()
        {
            _frequency = _control.Frequency;
            // Takes the first entry whose frequency matches exactly, so a frequency one hertz off
            // counts as no match.
            foreach (InvertorEntry frequency in _entries)
            {
                if (frequency.Frequency == _frequency)
                {
                    _automaticChangedFrequency = true;
                    // Clamping is needed because TrackBar.Value throws outside 1000–3000. For
                    // example, a stored 3500 becomes 3000, and the entry itself is rewritten with
                    // that value.
                    if (frequency.Tone > inverterTrackBar.Maximum)
                    {
                        frequency.Tone = inverterTrackBar.Maximum;
                    }
                    if (frequency.Tone < inverterTrackBar.Minimum)
                    {
                        frequency.Tone = inverterTrackBar.Minimum;
                    }
                    inverterTrackBar.Value = frequency.Tone;
                    // Called by hand to push the tone to the processor and the label, since
                    // assigning Value raises no Scroll.
                    inverterTrackBar_Scroll(null, null);
                    inverterCheckBox.Checked = true;
                    _automaticChangedFrequency = false;
                    return;
                }
            }
            // If this unchecks the box, the handler's delete searches under the new frequency, so
            // the previous frequency's entry stays stored.
            inverterCheckBox.Checked = false;
        }

        private void AudioProcessorEnabled()
        {
            // Processing and the meter timer run only when the radio gate is open and at least one
            // of the four features is checked.
            _audioProcessor.Enabled = _controlIsEnabled &&
                                      (squelchEnableCheckBox.Checked ||
                                       inverterCheckBox.Checked ||
                                       bandPassFilterCheckBox.Checked ||
                                       demphasisCheckBox.Checked);
            displayUpdateTimer.Enabled = _audioProcessor.Enabled;
        }

        private void AddFrequencyToEntries()
        {
            foreach (InvertorEntry frequency in _entries)
            {
                if (frequency.Frequency == _frequency)
                {
                    return;
                }
            }
            InvertorEntry entry = new InvertorEntry();
            entry.Frequency = _frequency;
            // A new entry takes the tone currently shown on the slider.
            entry.Tone = inverterTrackBar.Value;
            _entries.Add(entry);
        }

        private void DelFrequencyFromEntries()
        {
            if (_entries.Count <= 0)
            {
                return;
            }
            foreach (InvertorEntry frequency in _entries)
            {
                if (frequency.Frequency == _frequency)
                {
                    // Returning right after Remove keeps the foreach from continuing over a
                    // changed list, which List would throw on.
                    _entries.Remove(frequency);
                    return;
                }
            }
        }

        private void PersistTone()
        {
            foreach (InvertorEntry frequency in _entries)
            {
                if (_entries.Count <= 0)
                {
                    return;
                }
                if (frequency.Frequency == _frequency)
                {
                    // Moves the matching entry to the end of the list with its new tone; the
                    // return that follows keeps the enumeration from resuming over the modified
                    // list.
                    _entries.Remove(frequency);
                    frequency.Tone = inverterTrackBar.Value;
                    _entries.Add(frequency);
                    return;
                }
            }
        }

        private void squelchEnableCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            _audioProcessor.SquelchEnabled = squelchEnableCheckBox.Checked;
            AudioProcessorEnabled();
        }

        private void thresholdTrackBar_Scroll(object sender, EventArgs e)
        {
            _audioProcessor.NoiseThreshold = thresholdTrackBar.Value;
        }

        private void inverterCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            _audioProcessor.InverterEnabled = inverterCheckBox.Checked;
            AudioProcessorEnabled();
            // The processor is updated first, so automatic changes still take effect; only the
            // entry list is shielded from them.
            if (_automaticChangedFrequency)
            {
                return;
            }
            if (inverterCheckBox.Checked)
            {
                AddFrequencyToEntries();
            }
            else
            {
                DelFrequencyFromEntries();
            }
        }

        private void inverterTrackBar_Scroll(object sender, EventArgs e)
        {
            toneLabel.Text = inverterTrackBar.Value + " Hz";
            _audioProcessor.InverterCenter = inverterTrackBar.Value;
            // Only a user-driven slide on an inverter-enabled frequency rewrites the stored tone;
            // PersistTone does nothing if the frequency has no entry.
            if (inverterCheckBox.Checked && !_automaticChangedFrequency)
            {
                PersistTone();
            }
        }

        private void bandPassFilterCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            _audioProcessor.BandPassEnabled = bandPassFilterCheckBox.Checked;
            AudioProcessorEnabled();
        }

        private void lowCutoffNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            // The designer ranges keep the low cutoff in 0–1000 and the high cutoff in 1000–16000,
            // so low never exceeds high.
            _audioProcessor.LowCutoff = (int)lowCutoffNumericUpDown.Value;
        }

        private void HighCutoffNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            _audioProcessor.HighCutoff = (int)HighCutoffNumericUpDown.Value;
        }

        private void demphasisCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            _audioProcessor.DeemphasisEnabled = demphasisCheckBox.Checked;
            AudioProcessorEnabled();
        }

        private void displayUpdateTimer_Tick(object sender, EventArgs e)
        {
            // Spread between the processor's Max and Min, clamped to the bar's 0–40 range because
            // ProgressBar.Value throws outside it. For example, Max -30 and Min -80 give 50, which
            // is shown as 40.
            float snr = _audioProcessor.Max - _audioProcessor.Min;
            // The threshold label is refreshed here rather than on Scroll, so it does not change
            // while the timer is stopped.
            thresholdLabel.Text = string.Format("{0:D0} dB", thresholdTrackBar.Value);
            if (snr < snrProgressBar.Minimum)
            {
                snr = snrProgressBar.Minimum;
            }
            if (snr > snrProgressBar.Maximum)
            {
                snr = snrProgressBar.Maximum;
            }
            snrProgressBar.Value = (int)snr;
            if (_debugTime)
            {
                // With DebugVfoProcessTime set, the group title shows the processor's Time value
                // and replaces the plain caption.
                squelchGroupBox.Text = string.Format("Squelch {0:F0} ms", _audioProcessor.Time);
            }
        }
    }
}
