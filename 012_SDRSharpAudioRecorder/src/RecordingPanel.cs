/*
 * Panel that records demodulated audio or RAW IQ to WAV files. The constructor registers a
 * RecordingAudioProcessor as a stream hook on the radio and hands it to a SimpleRecorder.
 * Recording starts and stops from the Record button, radio start and stop events, detector
 * changes, and the once-a-second timer. Before any start, the sample rate, channel count, format
 * and file name are loaded into the recorder. The shared state is _folder, set from settings or
 * the folder dialog, and _startTime, which the timer uses to show elapsed time.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.Radio;
using System.IO;
using Telerik.WinControls.UI;

namespace SDRSharp.AudioRecorder
{
    public partial class RecordingPanel : UserControl
    {
        #region Fields

        /// <summary>
        /// Reports the processor's Enabled flag, which the constructor sets to false.
        /// </summary>
        public bool IsActive => _audioProcessor.Enabled;

        private readonly ISharpControl _control;

        private readonly RecordingAudioProcessor _audioProcessor = new RecordingAudioProcessor();

        private readonly SimpleRecorder _audioRecorder;

        private DateTime _startTime;
        private string _folder;

        #endregion

        #region Constructor

        public RecordingPanel(ISharpControl control)
        {
            InitializeComponent();
            this.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _control = control;

            _audioProcessor.Enabled = false;
            // The processor starts disabled and is registered once here, for the life of the
            // panel.
            _control.RegisterStreamHook(_audioProcessor, (ProcessorType) 11);

            // The recorder is built around this same processor, so it works on the buffers the
            // hook receives.
            _audioRecorder = new SimpleRecorder(_audioProcessor);

            _control.PropertyChanged += PropertyChangedHandler;
            // Called after subscribing so the buttons, combos and timer match the radio's current
            // playing state.
            ConfigureGUI();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Takes the folder the user chose and stores its "Audio" subfolder as the place new files
        /// are written. For example, D:\Rec becomes _folder = D:\Rec\Audio, while the button shows
        /// the chosen folder. If creating the folder fails, the error is swallowed and _folder is
        /// still set.
        /// </summary>
        private void SetTargetFolder(string folder)
        {
            folder = Path.GetFullPath(folder);
            folderButtton.Text = Utils.EllipsisString(folder, 15, '\\');

            folder = Path.Combine(folder, "Audio");
            if (!Directory.Exists(folder))
            {
                try
                {
                    Directory.CreateDirectory(folder);
                }
                catch
                {
                    // Fail with no sound
                }
            }
            _folder = folder;
        }

        private void UpdateSampleRate()
        {
            _audioProcessor.SampleRate = _control.AudioSampleRate;
        }

        /// <summary>
        /// Radio start refreshes the UI. Radio stop ends any recording first. A detector change
        /// during recording closes the current file and opens a new one with a fresh name and start
        /// time, so RAW and audio output never share a file.
        /// </summary>
        private void PropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ISharpControl.StartRadio):
                    ConfigureGUI();
                    break;

                case nameof(ISharpControl.StopRadio):
                    if (_audioRecorder.IsRecording)
                    {
                        _audioRecorder.StopRecording();
                    }
                    ConfigureGUI();
                    break;

                case nameof(ISharpControl.DetectorType):
                    if (_audioRecorder.IsRecording)
                    {
                        _audioRecorder.StopRecording();
                        
                        PrepareAudioRecorder();
                        _startTime = DateTime.Now;
                        _audioRecorder.StartRecording();
                    }
                    break;
            }
        }

        private void folderButton_Click(object sender, EventArgs e)
        {
            using (var fbd = new FolderBrowserDialog())
            {
                // _folder always ends in "Audio", so its parent is the folder the user picked
                // before; the dialog opens there.
                var outputFolder = Directory.GetParent(_folder);
                if (outputFolder.Exists)
                {
                    fbd.SelectedPath = outputFolder.FullName;
                }
                if (fbd.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                SetTargetFolder(fbd.SelectedPath);
            }
        }

        /// <summary>
        /// Toggles recording. The sample rate is copied from the radio before the recorder is
        /// prepared, because PrepareAudioRecorder reads it from the processor. If the start throws,
        /// the recorder is stopped, an error box is shown, and the UI is left unchanged. _startTime
        /// is set only after a successful start.
        /// </summary>
        private void recButton_Click(object sender, EventArgs e)
        {
            if (!_audioRecorder.IsRecording)
            {
                UpdateSampleRate();
                PrepareRecorders();
                try
                {
                    _audioRecorder.StartRecording();
                }
                catch
                {
                    _audioRecorder.StopRecording();
                    MessageBox.Show("Unable to start recording", "Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                _startTime = DateTime.Now;
            }
            else if (_audioRecorder.IsRecording)
            {
                _audioRecorder.StopRecording();
            }

            ConfigureGUI();
        }

        /// <summary>
        /// Runs every 1000 ms while recording. It shows elapsed time, size and dropped buffers.
        /// Example: 90 s elapsed gives 00:01:30, and 3,145,728 bytes gives 3.00 MB. Only the Hours
        /// component is shown, so a run past 24 hours starts again from 00. If the recorder reports
        /// a full stream, recording stops and the UI is refreshed.
        /// </summary>
        private void recDisplayTimer_Tick(object sender, EventArgs e)
        {
            var t = DateTime.Now - _startTime;
            var megaBytes = _audioRecorder.BytesWritten * 1.0f / (1024 * 1024);

            durationLbl.Text = $"{t.Hours:00}:{t.Minutes:00}:{t.Seconds:00}";
            sizeLbl.Text = $"{megaBytes:f2} MB";
            skippedBufferCountLbl.Text = $"{_audioRecorder.SkippedBuffers}";

            var needReconfigure = false;
            if (_audioRecorder.IsStreamFull)
            {
                _audioRecorder.StopRecording();
                needReconfigure = true;
            }

            if (needReconfigure)
            {
                ConfigureGUI();
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Defaults are index 1 ("16 Bit PCM"), index 0 ("Stereo"), and the process's current
        /// directory for the folder.
        /// </summary>
        public void LoadSettings()
        {
            sampleFormatCombo.SelectedIndex = Utils.GetIntSetting("plugin.audio.recorder.sampleFormat", 1);
            monoStereoCombo.SelectedIndex = Utils.GetIntSetting("plugin.audio.recorder.channels", 0);

            var folder = Utils.GetStringSetting("plugin.audio.recorder.targetFolder", Environment.CurrentDirectory);
            SetTargetFolder(folder);
        }

        public void SaveSettings()
        {
            Utils.SaveSetting("plugin.audio.recorder.sampleFormat", sampleFormatCombo.SelectedIndex);
            Utils.SaveSetting("plugin.audio.recorder.channels", monoStereoCombo.SelectedIndex);

            // Saves the parent of _folder, which is the folder without the "Audio" suffix, so
            // LoadSettings does not append "Audio" a second time.
            var outputFolder = Directory.GetParent(_folder);
            Utils.SaveSetting("plugin.audio.recorder.targetFolder", outputFolder != null ? outputFolder.FullName : Environment.CurrentDirectory);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The timer runs only while the radio plays and a recording is active. When the radio is
        /// stopped, the labels reset to zero. Format, channel and folder controls are locked during
        /// recording, so those settings cannot change mid-file.
        /// </summary>
        private void ConfigureGUI()
        {
            if (_control.IsPlaying)
            {
                recDisplayTimer.Enabled = _audioRecorder.IsRecording;
            }
            else
            {
                recDisplayTimer.Enabled = false;
                durationLbl.Text = "00:00:00";
                sizeLbl.Text = $"0 MB";
                skippedBufferCountLbl.Text = "0";
            }
            recButton.Text = _audioRecorder.IsRecording ? "Stop" : "Record";
            sampleFormatCombo.Enabled = !_audioRecorder.IsRecording;
            monoStereoCombo.Enabled = !_audioRecorder.IsRecording;
            folderButtton.Enabled = !_audioRecorder.IsRecording;
        }

        /// <summary>
        /// Builds a path of the form SDRSharp_yyyyMMdd_HHmmssZ_&lt;freq&gt;Hz_&lt;suffix&gt;.wav
        /// inside _folder. For Audio and RAW, a negative tuned frequency is clamped to 0. Example:
        /// 100000000 Hz in Audio mode ends in _100000000Hz_AF.wav.
        /// </summary>
        private string MakeFileName(RecordingMode mode, DateTime time)
        {
            long frequency;
            string suffix;
            switch (mode)
            {
                case RecordingMode.Audio:
                    suffix = "AF";
                    frequency = Math.Max(_control.Frequency, 0);
                    break;

                case RecordingMode.RAW:
                    suffix = "IQ";
                    frequency = Math.Max(_control.Frequency, 0);
                    break;

                default:
                    if (_control.SourceIsComplex)
                    {
                        suffix = "IQ";
                        frequency = Math.Abs(_control.CenterFrequency);
                    }
                    else
                    {
                        suffix = "Real";
                        frequency = Math.Abs(_control.CenterFrequency);
                    }
                    break;
            }
            var date = time.ToString("yyyyMMdd");
            var tim = time.ToString("HHmmssZ");
            var filename = $"SDRSharp_{date}_{tim}_{frequency}Hz_{suffix}.wav";
            return Path.Combine(_folder, filename);
        }

        private void PrepareRecorders()
        {
            PrepareAudioRecorder();
        }

        private void PrepareAudioRecorder()
        {
            // A single UTC timestamp is used for the whole file name.
            var time = DateTime.UtcNow;

            _audioRecorder.SampleRate = _audioProcessor.SampleRate;
            // RAW detection always records 2 channels as IQ. Otherwise, index 0 ("Stereo") gives 2
            // channels and any other index gives 1.
            if (_control.DetectorType == DetectorType.RAW)
            {
                _audioRecorder.Channels = 2;
                _audioRecorder.FileName = MakeFileName(RecordingMode.RAW, time);
            }
            else
            {
                _audioRecorder.Channels = (ushort) (monoStereoCombo.SelectedIndex == 0 ? 2 : 1);
                _audioRecorder.FileName = MakeFileName(RecordingMode.Audio, time);
            }
            // This cast relies on the combo order (8 bit, 16 bit, 32 bit float) matching the
            // WavSampleFormat values.
            _audioRecorder.Format = (WavSampleFormat) sampleFormatCombo.SelectedIndex;
        }

        /// <summary>
        /// Called when the plugin closes; stops the recorder whatever its state.
        /// </summary>
        public void AbortRecording()
        {
            if (_audioRecorder != null)
            {
                _audioRecorder.StopRecording();
            }
        }

        #endregion
    }
}
