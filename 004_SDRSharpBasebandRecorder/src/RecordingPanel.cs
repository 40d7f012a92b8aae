/*
 * Hosts the baseband recorder inside SDR#: it hooks a RecordingIQProcessor into the raw IQ stream
 * and hands it to a Recorder that writes WAV files. Recording starts and stops from the button,
 * from scheduled entries checked once a second, or from plugin commands, and all three paths go
 * through RecordStart and RecordStop followed by ConfigureGUI. While recording, the display timer
 * shows progress and rolls over to a new file when the stream is full or the size limit is hit.
 * Settings and the schedule are read from the SDR# config in the constructor and written back by
 * SaveSettings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

using SDRSharp.Common;
using SDRSharp.PluginsCom;
using SDRSharp.Radio;

namespace SDRSharp.BasebandRecorder
{
    public partial class RecordingPanel : UserControl
    {
        /// <summary>
        /// Command names announced to other plugins; NewCommandAvailable matches incoming text
        /// against them.
        /// </summary>
        private const string recorderStartCom = "baseband_recorder_Start";
        private const string recorderStopCom = "baseband_recorder_Stop";

        /// <summary>
        /// Roughly 1/1048576, so a byte count times this gives mebibytes; for example 1048576 bytes
        /// gives about 1.00.
        /// </summary>
        private const double BytesToMb = 0.000000953674316f;

        private readonly RecordingIQProcessor _iqProcessor = new RecordingIQProcessor();

        private readonly ISharpControl _control;
        private readonly Recorder _simpleRecorder;
        private PluginsComProxy _pluginsCom;

        private DateTime _startTime;
        private long _oldFrequency;

        public RecordingPanel(ISharpControl control)
        {
            InitializeComponent();
            _control = control;
            _control.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.PropertyChangedHandler);

            // The processor starts disabled; the Recorder it is handed to is expected to switch it
            // on while writing.
            _iqProcessor.Enabled = false;
            _control.RegisterStreamHook(_iqProcessor, ProcessorType.RawIQ);

            _simpleRecorder = new Recorder(_iqProcessor);

            SampleFormat = (WavSampleFormat)Utils.GetIntSetting("plugin.baseband.recorder.sampleFormat", (int)WavSampleFormat.PCM16);
            FileFormat = (WaveFileFormat)Utils.GetIntSetting("plugin.baseband.recorder.fileFormat", (int)WaveFileFormat.Normal);
            FilePath = Utils.GetStringSetting("plugin.baseband.recorder.writeFolder", ".");

            FileLimiterEnable = Utils.GetBooleanSetting("plugin.baseband.recorder.fileLimitEnabled");
            // When nothing is saved, the limit is uint.MaxValue bytes (4294967295, just under 4
            // GiB).
            FileLimitInByte = Utils.GetLongSetting("plugin.baseband.recorder.fileLimit", (long)uint.MaxValue);

            // Timer settings
            String sTimerEntry = Utils.GetStringSetting("plugin.baseband.recorder.schedule", string.Empty);
            // The saved schedule is a '|' separated list in which each entry takes two fields,
            // start then end, as written by SaveSettings.
            if (!string.IsNullOrEmpty(sTimerEntry))
            {
                TimerEntry = new List<StartTimerEntry>();
                char[] seps = { '|' };
                String[] ts = sTimerEntry.Split(seps, StringSplitOptions.RemoveEmptyEntries);
                // Fewer than two fields cannot make a start and end pair, so the list stays empty.
                if (ts.Length > 1)
                {
                    for (int st = 0; st < ts.Length; st += 2)
                    {
                        StartTimerEntry entry = new StartTimerEntry()
                        {
                            StartTime = Convert.ToDateTime(ts[st]),
                            EndTime = Convert.ToDateTime(ts[st + 1])
                        };
                        TimerEntry.Add(entry);
                    }
                }
            }

            ConfigureGUI();

            // Plugin commands
            _pluginsCom = new PluginsComProxy(new PluginsComProxy.NewCommandAvailable(NewCommandAvailable));
            _pluginsCom.AddAvailableCommands(recorderStartCom);
            _pluginsCom.AddAvailableCommands(recorderStopCom);
        }

        /// <summary>
        /// Only stops the recorder; unlike RecordStop it does not switch off the display timer or
        /// unlock the centre frequency.
        /// </summary>
        public void AbortRecording()
        {
            if (_simpleRecorder != null)
            {
                _simpleRecorder.StopRecording();
            }
        }

        #region Sheduller
        /// <summary>
        /// Pending scheduled recordings; null when no schedule was loaded, and entries are removed
        /// once their end time passes.
        /// </summary>
        public List<StartTimerEntry> TimerEntry;

        private void TimerButton_Click(object sender, EventArgs e)
        {
            using (DialogEditTimer context = new DialogEditTimer(this))
            {
                context.ShowDialog();
            }
        }

        /// <summary>
        /// Runs every 1000 ms. Any entry whose start has passed starts a recording if none is
        /// running, and the label visibility flips on each tick so it blinks. Once the end has
        /// passed, the recording stops and the entry is removed.
        /// </summary>
        private void SheduleTimer_Tick(object sender, EventArgs e)
        {
            if (TimerEntry == null) { return; }
            timerButton.Text = "Schedule - " + TimerEntry.Count;

            for (int i = 0; i < TimerEntry.Count; i++)
            {
                StartTimerEntry entry = TimerEntry[i];
                // Check for Start
                if (entry.StartTime <= DateTime.Now)
                {
                    if (!_simpleRecorder.IsRecording)
                    {
                        RecordStart();
                        ConfigureGUI();
                    }
                    scheduleLabel.Visible = !scheduleLabel.Visible;
                }
                // Check for Stop
                if (entry.EndTime <= DateTime.Now)
                {
                    if (_simpleRecorder.IsRecording)
                    {
                        RecordStop();
                        ConfigureGUI();
                    }
                    scheduleLabel.Visible = false;
                    TimerEntry.RemoveAt(i);
                    // Steps back so the entry that moved into slot i after RemoveAt is not
                    // skipped.
                    i--;
                }
            }
        }

        #endregion

        #region Configure methods

        public void SaveSettings()
        {
            Utils.SaveSetting("plugin.baseband.recorder.writeFolder", FilePath);
            Utils.SaveSetting("plugin.baseband.recorder.sampleFormat", Convert.ToInt32(SampleFormat));
            Utils.SaveSetting("plugin.baseband.recorder.fileFormat", Convert.ToInt32(FileFormat));
            Utils.SaveSetting("plugin.baseband.recorder.fileLimitEnabled", FileLimiterEnable);
            Utils.SaveSetting("plugin.baseband.recorder.fileLimit", FileLimitInByte);

            // An empty string is saved for an empty schedule, so the constructor's IsNullOrEmpty
            // check skips parsing on the next load.
            if (TimerEntry == null || TimerEntry.Count <= 0)
            {
                Utils.SaveSetting("plugin.baseband.recorder.schedule", string.Empty);
            }
            else
            {
                String stTimerEntry = string.Empty;
                foreach (var entry in TimerEntry)
                {
                    stTimerEntry += entry.StartTime.ToShortDateString() + " ";
                    // Each time is saved as a short date plus short time, so seconds are lost; an
                    // entry becomes "date time|date time|".
                    stTimerEntry += entry.StartTime.ToShortTimeString() + "|";
                    stTimerEntry += entry.EndTime.ToShortDateString() + " ";
                    stTimerEntry += entry.EndTime.ToShortTimeString() + "|";
                }
                Utils.SaveSetting("plugin.baseband.recorder.schedule", stTimerEntry);
            }
        }

        private void ConfigureButton_Click(object sender, EventArgs e)
        {
            DialogConfigure dlg = new DialogConfigure(this);
            dlg.ShowDialog();
        }

        /// <summary>
        /// The Record button only works while the radio is playing. Configure is disabled during a
        /// recording so the format settings read by RecordStart cannot change under an open file.
        /// </summary>
        private void ConfigureGUI()
        {
            // -- Rec button
            if (!_control.IsPlaying)
            {
                recBtn.Enabled = false;
                recBtn.Text = "Record";
            }
            else
            {
                recBtn.Enabled = true;
                recBtn.Text = _simpleRecorder.IsRecording ? "Stop" : "Record";
            }

            // Configure Button
            configureButton.Enabled = !_simpleRecorder.IsRecording;
        }

        #endregion

        #region System Event Handlers

        private void PropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "StartRadio":
                    this.ConfigureGUI();
                    break;
                // When the radio stops, any running recording is closed first so the file ends
                // cleanly and the frequency lock is released.
                case "StopRadio":
                    if (_simpleRecorder.IsRecording)
                    {
                        RecordStop();
                    }

                    this.ConfigureGUI();
                    break;
            }
        }

        #endregion

        #region Visual Events

        private void RecBtn_Click(object sender, EventArgs e)
        {
            if (_simpleRecorder.IsRecording)
            {
                RecordStop();
            }
            else
            {
                RecordStart();
            }

            this.ConfigureGUI();
        }

        private void RecDisplayTimer_Tick(object sender, EventArgs e)
        {
            // Shows MB up to 1024 MB and GB beyond that; for example 2147483648 bytes gives 2048
            // MB and is shown as "2.000 GB".
            double mbBeforeDropped = _simpleRecorder.BytesWritten * BytesToMb;
            if (mbBeforeDropped <= 1024)
            {
                sizeAllLbl.Text = String.Format("{0:f2} MB", mbBeforeDropped);
            }
            else
            {
                sizeAllLbl.Text = String.Format("{0:f3} GB", (mbBeforeDropped / 1024));
            }
            // Rolls over to a new file: stopping closes the current one and starting again builds
            // a fresh time-stamped name. The byte limit is only checked when the limiter is on.
            if (_simpleRecorder.IsStreamFull || (_simpleRecorder.BytesWritten >= FileLimitInByte && FileLimiterEnable))
            {
                RecordStop();
                RecordStart();
            }

            int value = _simpleRecorder.BufferUsage;
            // Clamps the buffer usage into the progress bar's range, because setting Value outside
            // it throws.
            progressBar.Value = (value < progressBar.Minimum) ? progressBar.Minimum
                                                              : ((value > progressBar.Maximum) ? progressBar.Maximum
                                                                                               : value);
            dropLabel.Text = "Dropped buffers: " + _simpleRecorder.LostBuffers;
        }

        #endregion

        #region Private Members

        public WaveFileFormat FileFormat { get; set; }
        public bool FileLimiterEnable { get; set; }
        public long FileLimitInByte { get; set; }
        public string FilePath { get; set; }
        public WavSampleFormat SampleFormat { get; set; }

        /// <summary>
        /// Copies the panel's formats and the processor's current sample rate into the recorder at
        /// each start, so changes take effect on the next file.
        /// </summary>
        private void RecordStart()
        {
            _simpleRecorder.FileFormat = FileFormat;
            _simpleRecorder.SampleFormat = SampleFormat;

            _simpleRecorder.FileName = MakeFileName();
            _simpleRecorder.SampleRate = _iqProcessor.SampleRate;
            try
            {
                // The centre frequency is locked before writing begins so that tuning cannot
                // change the recorded band mid-file. If the start fails, the lock is released and
                // the display timer stays off.
                _control.CenterFrequencyIsLocked = true;
                _simpleRecorder.StartRecording();
            }
            catch
            {
                _control.CenterFrequencyIsLocked = false;
                MessageBox.Show("Unable to start recording", "Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            _startTime = DateTime.Now;
            _oldFrequency = _control.Frequency;
            recDisplayTimer.Enabled = true;
        }

        private void RecordStop()
        {
            _simpleRecorder.StopRecording();
            recDisplayTimer.Enabled = false;
            _control.CenterFrequencyIsLocked = false;
        }

        private string MakeFileName()
        {
            // The tuned frequency is the centre frequency plus the IF offset; the absolute value
            // keeps a minus sign out of the file name.
            long frequency = Math.Abs(_control.CenterFrequency + _control.IFOffset);
            string timeSuffix = "Hz";

            string path_suffix = DateTime.Now.ToString("yyyy_MM_dd");
            string file_suffix = DateTime.Now.ToString("HH-mm-ss");
            // Files go to FilePath\IQ\yyyy_MM_dd\HH-mm-ss_<frequency>Hz.wav; for example 14:05:09
            // at 100000000 Hz gives "14-05-09_100000000Hz.wav".
            string fileDir = FilePath + "\\IQ\\" + path_suffix;
            string fileName = fileDir + "\\" + string.Format("{0}_{1}{2}.wav", file_suffix, frequency, timeSuffix);

            try
            {
                // A failure only shows a message; the path is still returned, and the recorder's
                // start then fails and is reported by RecordStart.
                Directory.CreateDirectory(fileDir);
            }
            catch
            {
                MessageBox.Show("Unable to create directory", fileDir, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            return fileName;
        }

        /// <summary>
        /// The command name is the text before '&lt;', trimmed; a command without '&lt;' is used
        /// whole. Start and stop both go through RecBtn_Click, and only when the current state
        /// differs, so a repeated command does nothing.
        /// </summary>
        private void NewCommandAvailable(string command)
        {
            int startIndex = command.IndexOf('<');
            int endIndex = command.IndexOf('>');

            string alias = command;
            if (startIndex > 0)
            {
                alias = command.Substring(0, startIndex).Trim();
            }

            string parameters = string.Empty;
            if (endIndex > 0)
            {
                parameters = command.Substring(startIndex + 1, endIndex - startIndex - 1).Trim();
            }

            try
            {
                switch (alias)
                {
                    case recorderStartCom:
                        if (!_simpleRecorder.IsRecording)
                        {
                            RecBtn_Click(null, null);
                        }
                        break;
                    case recorderStopCom:
                        if (_simpleRecorder.IsRecording)
                        {
                            RecBtn_Click(null, null);
                        }
                        break;
                }
            }
            catch
            {
                MessageBox.Show("Error command translate - " + command);
            }
        }

        private void OpenFolderButton_Click(object sender, EventArgs e)
        {
            // The path is quoted so folders with spaces reach Explorer as one argument.
            Process.Start("explorer.exe", "\"" + FilePath + "\\IQ\"");
        }

        #endregion
    }
}
