/*
 * Keeps chosen SDR# radio settings fixed while the radio runs. Each lock property snapshots the
 * host's current value when it is set, and a 10 ms timer writes the snapshots back for every lock
 * that is on. That timer runs only between the host's StartRadio and StopRadio notifications.
 * Every lock change is mirrored to both the docked control panel and the top-most remote window so
 * the two views agree. Changing the signal source clears all locks, and only the remote window's
 * visibility is saved between sessions.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Timers;
using SDRSharp.Common;
using SDRSharp.Radio;
using Timer = System.Timers.Timer;

namespace SDRSharp.SettingsLock
{
    public class SettingsLockPlugin : ISharpPlugin
    {
        // Private members
        private ControlPanel _controlPanel;
        private RemoteControl _remoteControl;
        private ISharpControl _sharpControl;
        /// <summary>
        /// Fires on a thread-pool thread, so the write-backs in TaskTimer_Elapsed happen off the UI
        /// thread.
        /// </summary>
        private Timer _taskTimer;
        private Boolean _audioLocked;
        private Boolean _detectorLocked;
        private Boolean _bandwidthLocked;
        private Boolean _frequencyLocked;
        private Boolean _showAuxControl;
        private Boolean _lockDisplayBandwidth;

        // Public members
        public void Initialize(ISharpControl control)
        {
            // Create control elements
            _controlPanel = new ControlPanel(this);
            // Created hidden; LoadSettings later decides its visibility through
            // ShowAuyxillaryControl.
            _remoteControl = new RemoteControl(this)
            {
                TopMost = true,
                Visible = false
            };

            // Prepare private access to SDR radio settings and parameters
            _taskTimer = new Timer()
            {
                Interval = 10,
                Enabled = false
            };

            _taskTimer.Elapsed += TaskTimer_Elapsed;

            // Must be assigned before LoadSettings and before any lock setter, since those setters
            // read current values from the host.
            _sharpControl = control;
            _sharpControl.PropertyChanged += SharpControl_PropertyChanged;

            // Load application settings
            LoadSettings();

            // Attach events
            _controlPanel.BackColorChanged += Parent_BackColorChanged;
        }

        private void Parent_BackColorChanged(object sender, EventArgs e)
        {
            SetBackcolors();
        }

        private void SetBackcolors()
        {
            try
            {
                // Any exception here, such as ParentForm being null before the panel is hosted, is
                // swallowed and the remote window keeps its colour.
                if (_remoteControl != null)
                {
                    _remoteControl.BackColor = _controlPanel.ParentForm.BackColor;
                }

            }
            catch (Exception)
            {

            }
        }

        private void SharpControl_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Enable task when radio started
                case "StartRadio":
                    // Locks set while the radio is stopped are recorded but only enforced once
                    // this starts the timer.
                    _taskTimer.Enabled = true;
                    break;

                // Diable task when radio stopped
                case "StopRadio":
                    _taskTimer.Enabled = false;
                    break;

                // Unlock every setting if switched to different source
                case "SourceName":
                    // Unlocking also re-snapshots every value from the new source, so a later lock
                    // captures that source's settings.
                    UnlockAll();
                    break;
            }
        }

        /// <summary>
        /// Each tick overwrites user changes with the snapshot. For example, if audio was locked at
        /// gain 30 and the user moves it to 40, the next tick, within about 10 ms, sets it back to
        /// 30.
        /// </summary>
        private void TaskTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Check if setting should be locked
            if (LockAudioGain)
            {
                _sharpControl.AudioGain = Audio;
            }

            if (LockDetectorType)
            {
                _sharpControl.DetectorType = Detector;
            }

            if (LockFrequency)
            {
                // For a non-tunable source the frequency lock stays on but nothing is written.
                if (_sharpControl.SourceIsTunable) // Check if radio source is tunable
                {
                    _sharpControl.Frequency = Freq;
                    _sharpControl.CenterFrequency = CenterFreq;
                }
            }

            if (LockFilterBandwidth)
            {
                _sharpControl.FilterBandwidth = Bandwidth;
            }

        }

        /// <summary>
        /// Tuning style is released here because its lock lives in the host, not in this plugin's
        /// fields.
        /// </summary>
        public void Close()
        {
            // Stop task timer
            _taskTimer.Enabled = false;

            // Unlock intertnal setting from plugin to allow changes in UI
            _sharpControl.TuningStyleFreezed = false;

            // Save application settings
            SaveSettings();

            // Release events
            _sharpControl.PropertyChanged -= SharpControl_PropertyChanged;
            _controlPanel.BackColorChanged -= Parent_BackColorChanged;
        }

        /// <summary>
        /// Each setter takes its snapshot at call time, so all locks capture the same moment's
        /// values.
        /// </summary>
        public void LockAll()
        {
            LockAudioGain = true;
            LockDetectorType = true;
            LockDisplayedBandwidth = true;
            LockFilterBandwidth = true;
            LockFrequency = true;
            LockTuningStyle = true;
        }

        public void UnlockAll()
        {
            LockAudioGain = false;
            LockDetectorType = false;
            LockDisplayedBandwidth = false;
            LockFilterBandwidth = false;
            LockFrequency = false;
            LockTuningStyle = false;
        }

        private void LoadSettings()
        {
            // Lock states are not loaded, so each session starts with everything unlocked.
            ShowAuyxillaryControl = Utils.GetBooleanSetting("SettingsLock.ShowAuxControl", false);
        }

        private void SaveSettings()
        {
            Utils.SaveSetting("SettingsLock.ShowAuxControl", ShowAuyxillaryControl);
        }

        /// <summary>
        /// The snapshot is taken on every set, including unlock, so relocking always captures the
        /// value current at that moment.
        /// </summary>
        public Boolean LockAudioGain
        {
            get { return _audioLocked; }
            set
            {
                Audio = _sharpControl.AudioGain; // Save audio gain value for later use
                _audioLocked = value;
                _controlPanel.AudioGainLocked = value;
                _remoteControl.AudioGainLocked = value;
            }
        }

        /// <summary>
        /// The state lives in the host's TuningStyleFreezed flag, so the getter reflects the host
        /// rather than a local field and the timer needs no write-back.
        /// </summary>
        public Boolean LockTuningStyle
        {
            get { return _sharpControl.TuningStyleFreezed; }
            set
            {
                _sharpControl.TuningStyleFreezed = value;
                _controlPanel.TuningLocked = value;
                _remoteControl.TuningLocked = value;
                // Tuning style cannot be stored and used in plugin, there is no influence on the SDR radio
            }
        }

        public Boolean LockDetectorType
        {
            get { return _detectorLocked; }
            set
            {
                Detector = _sharpControl.DetectorType; // Save detector type value for later use
                _detectorLocked = value;
                _remoteControl.DetectorLocked = value;
                _controlPanel.DetectorLocked = value;
            }
        }

        public Boolean LockFilterBandwidth
        {
            get { return _bandwidthLocked; }
            set
            {
                Bandwidth = _sharpControl.FilterBandwidth; // Save filter bandwidth value for later use
                _bandwidthLocked = value;
                _remoteControl.FilterLocked = value;
                _controlPanel.FilterLocked = value;
            }
        }

        /// <summary>
        /// Both the tuned frequency and the center frequency are captured so the timer can restore
        /// the exact view.
        /// </summary>
        public Boolean LockFrequency
        {
            get { return _frequencyLocked; }
            set
            {
                // Save frequency values for later use
                Freq = _sharpControl.Frequency;
                CenterFreq = _sharpControl.CenterFrequency;
                _frequencyLocked = value;
                _remoteControl.FrequencyLocked = value;
                _controlPanel.FrequencyLocked = value;
            }
        }

        /// <summary>
        /// Shares CenterFreq with LockFrequency, so toggling this while the frequency lock is on
        /// re-captures the center frequency the timer restores.
        /// </summary>
        public Boolean LockDisplayedBandwidth
        {
            get { return _lockDisplayBandwidth; }
            set
            {
                CenterFreq = _sharpControl.CenterFrequency; // Save center frequency value for later use
                _lockDisplayBandwidth = value;
                _remoteControl.DisplayedBandwidthLocked = value;
                _controlPanel.DisplayedBandwidthLocked = value;
            }
        }

        /// <summary>
        /// Showing or hiding this also shows or hides the remote window directly, and the value is
        /// what SaveSettings persists.
        /// </summary>
        public Boolean ShowAuyxillaryControl
        {
            get { return _showAuxControl; }
            set
            {
                _showAuxControl = value;
                _controlPanel.ShowAuxControl = value;
                _remoteControl.Visible = value;
            }
        }

        // Private fields
        private DetectorType Detector { get; set; }
        private Int64 CenterFreq { get; set; }
        private Int64 Freq { get; set; }

        private Int32 Bandwidth { get; set; }
        private Int32 Audio { get; set; }

        /// <summary>
        /// Returns the panel created in Initialize, so it is null before that call.
        /// </summary>
        public UserControl Gui
        {
            get { return _controlPanel; }
        }

        public String DisplayName
        {
            get { return "设置锁定"; }
        }
    }

}
