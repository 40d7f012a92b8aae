/*
 * Runs the IF recorder's control panel. Record-button clicks, plug-in commands and saved schedule
 * entries become start and stop calls on a Recorder, and the panel shows bytes written, buffer
 * use, drive time left and session length. RecordStart and RecordStop pair each Recorder call with
 * enabling or disabling recDisplayTimer. While a recording runs, that timer rolls over to a new
 * file at the size limit and stops on low space or an abort flag. sheduleTimer runs from Load
 * onward: it recomputes free space and elapsed seconds, updates the time labels and fires
 * scheduled starts and stops. The two timers share _availHddSpace, _secsElapsed,
 * _sessionTotalSeconds and _sessionRecFileCount.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.PluginsCom;
using SDRSharp.Radio;

namespace SDRSharp.IFRecorder
{
    public partial class RecordingPanel : UserControl
    {
        #region Public Variables
        /// <summary>
        /// Pending schedule windows. It stays null unless a saved schedule loads in InitializeGUI
        /// or is set from outside, so readers check for null before use. sheduleTimer_Tick removes
        /// entries as their windows pass or are skipped.
        /// </summary>
        public List<StartTimerEntry> TimerEntry;
        #endregion

        #region Private Variables

        private readonly IFProcessor _iqProcessor;
        private readonly ISharpControl _control;
        private readonly Recorder _simpleRecorder;
        /// <summary>
        /// Set from the combo index and copied into the recorder at every RecordStart, so a format
        /// change applies from the next file on.
        /// </summary>
        private WavSampleFormat _wavSampleFormat;
        private PluginsComProxy _pluginsCom;

        /// <summary>
        /// Command names this panel registers with the plug-in proxy; NewCommandAvailable compares
        /// incoming command text against these same constants.
        /// </summary>
        private const string recorderStartCom = "IF_recorder_Start";
        private const string recorderStopCom = "IF_recorder_Stop";

        /// <summary>
        /// Formatted session total saved by sheduleTimer_Tick while recording, so the Total label
        /// can still show it after the recording stops.
        /// </summary>
        private string _lastRecTime;
        private string _availToolTip;
        /// <summary>
        /// Free bytes on the target drive, or -1 if it is not ready. It is refreshed on each
        /// sheduleTimer tick and at record start, and recDisplayTimer_Tick compares it against
        /// MIN_ALLOWED_HDD_REMAIN.
        /// </summary>
        private long _availHddSpace;
        /// <summary>
        /// Number of files written in the current session. It is reset to 1 at a button start and
        /// increased on each size rollover; a value above 1 enables the Total/Current label
        /// alternation.
        /// </summary>
        private int _sessionRecFileCount;
        /// <summary>
        /// Folder that holds today's recordings. MakeFileName sets it, openFolderButton_Click may
        /// change it, and a folder selection clears it so the tooltip falls back to the chosen base
        /// folder.
        /// </summary>
        private string _dailyPath;
        /// <summary>
        /// Seconds from files already closed in this session; adding the current file's
        /// _secsElapsed gives the session total.
        /// </summary>
        private int _sessionTotalSeconds;
        private int _secsElapsed;
        private bool _showCurrentDuration;
        /// <summary>
        /// Tick counters used to slow down label toggles: _delayCycle counts up to 12 sheduleTimer
        /// ticks, _delayFlash counts 2 ticks, and _delayFlashPause counts 4 recDisplayTimer ticks.
        /// </summary>
        private int _delayCycle;
        private int _delayFlash;
        private int _delayFlashPause;
        /// <summary>
        /// True only for a right-click start. In that case reaching the size limit ends the
        /// recording instead of starting the next file.
        /// </summary>
        private bool _recordSingleFile;
        /// <summary>
        /// Per-file size limit in MB, held between 1 and 2000 by InitializeGUI;
        /// recDisplayTimer_Tick compares MB written against it.
        /// </summary>
        private int _debugForceMaxFileSizeMB;
        private bool _recordOnlyActivity;

        /// <summary>
        /// Multiplier from bytes to MB: 1048576 bytes × this value ≈ 1.00, which the Write label
        /// shows to two decimals.
        /// </summary>
        private const float bytesToMb = 0.000000953674316f;
        private const long MIN_ALLOWED_HDD_REMAIN = 10000000;   // Do not allow rec start or continue if less that this
        /// <summary>
        /// Free-space figures above 2147483647 are replaced by this value before the maximum file
        /// time is worked out, so the shown time is limited to what one such stream can hold.
        /// </summary>
        private const long MaxStreamLength = 2147483648;        // 2*1024*1024*1024 = 2147483648 for 2GB)
        #endregion

        #region UI Theme colouring

        private Color _foreColor = SystemColors.ControlText;
        private Color _backColor = SystemColors.Control;
        /// <summary>
        /// Set when the host control exposes a ThemeIsDark property. Only then do changeColors and
        /// the custom Paint handlers do anything.
        /// </summary>
        private bool _isTelerikSDRSharp;

        #endregion

        #region Startup

        public RecordingPanel(IFProcessor ifProcessor, ISharpControl control)
        {
            // Controls must exist before InitializeGUI and ConfigureGUI touch them.
            // _simpleRecorder must also be created before those two calls, because ConfigureGUI
            // reads IsRecording.
            InitializeComponent();
            _control = control;
            _iqProcessor = ifProcessor;

            // The host's StartRadio, StopRadio and ThemeIsDark notifications reach the panel
            // through this handler.
            _control.PropertyChanged += PropertyChangedHandler;

            // Method to determine whether plug-in should use custom colour scheming or not.
            if (_control.GetType().GetProperty("ThemeIsDark") != null)
            {
                // Telerik edition
                _isTelerikSDRSharp = true;
            }

            _simpleRecorder = new Recorder(_iqProcessor, _control);

            InitializeGUI();
            ConfigureGUI();

            // The proxy is given NewCommandAvailable as its callback, and the two names are
            // registered so other plug-ins can send start and stop requests.
            _pluginsCom = new PluginsComProxy(NewCommandAvailable);

            _pluginsCom.AddAvailableCommands(recorderStartCom);
            _pluginsCom.AddAvailableCommands(recorderStopCom);
        }

        #endregion

        #region Plugin commands

        private void NewCommandAvailable(string command)
        {
            // Text between the first '<' and the first '>' is split off as a parameter. A command
            // with no '<' at a position above 0 is compared whole against the command constants.
            var pos1 = command.IndexOf('<');
            var pos2 = command.IndexOf('>');

            var cmd = command;
            if (pos1 > 0)
            {
                cmd = command.Substring(0, pos1 + 1).Trim();
            }

            string prm1;    // freq
            if (pos2 > 0)
            {
                prm1 = command.Substring(pos1 + 1, pos2 - pos1 - 1).Trim();
            }
            else
            {
                prm1 = string.Empty;
            }

            try
            {
                // Each command first checks the recorder state, so a repeated start or stop does
                // nothing. Otherwise it copies a left-button mouse-up, which runs the button's
                // continuous multi-file path, including the free-space check and session reset. A
                // command matching neither constant falls through with no effect.
                switch (cmd)
                {
                    case recorderStartCom:      // "IF_recorder_Start"
                        if (_simpleRecorder.IsRecording)
                        {
                            // Already recording so there is no need to do anything.
                            return;
                        }
                        recBtn_MouseUp(null, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)); // Start recording
                        break;

                    case recorderStopCom:       // "IF_recorder_Stop"
                        if (!_simpleRecorder.IsRecording)
                        {
                            // Aready stopped so there is no need to do anything.
                            return;
                        }
                        recBtn_MouseUp(null, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)); // Stop recording
                        break;
                }
            }
            catch
            {
                // Any exception raised while handling a command, including one from the started or
                // stopped recording, ends up in this one message that repeats the raw command
                // text.
                MessageBox.Show("IFRecorder: Error command translate - " + command);
                return;
            }
        }

        #endregion

        #region Recording

        private void RecordStart()
        {
            // The recorder's properties are set before the empty-name check, because MakeFileName
            // shows its own error and returns an empty string when the dated folder cannot be
            // created.
            _simpleRecorder.Format = _wavSampleFormat;
            _simpleRecorder.FileName = MakeFileName();
            _simpleRecorder.RecordOnlyActivity = _recordOnlyActivity;

            if (_simpleRecorder.FileName == string.Empty)      // Make sure GUI was correctly initialised
            {
                return;
            }

            // The sample rate is read from the processor at each start, so a file that begins
            // after a rate change uses the new rate.
            _simpleRecorder.SampleRate = _iqProcessor.SampleRate;
            try
            {
                _simpleRecorder.StartRecording();
            }
            catch
            {
                MessageBox.Show("IFRecorder: Unable to start recording", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // The display timer is switched on only after StartRecording succeeds. A failed start
            // therefore leaves no timer polling a recorder that is not running.
            recDisplayTimer.Enabled = true;
        }

        private void RecordStop()
        {
            _simpleRecorder.StopRecording();
            recDisplayTimer.Enabled = false;
        }

        #endregion

        #region GUI

        private void InitializeGUI()
        {
            // The items must be filled before SelectedIndex is set. The handler is then called
            // directly so _wavSampleFormat matches even if setting the index raised no change
            // event.
            SampleFormatAddItems();
            sampleFormatCombo.SelectedIndex = Utils.GetIntSetting("IFRecorder.RecordSampleFormat", 1);
            sampleFormatCombo_SelectedIndexChanged(null, null);

            writeFolderBrowserDialog.SelectedPath = Utils.GetStringSetting
                ("IFRecorder.WriteFolder", Path.GetDirectoryName(Application.ExecutablePath));

            // In case invalid pathway has been remembered, use default - eg. UNC can be stored when tray icon changed on W10
            if (writeFolderBrowserDialog.SelectedPath.StartsWith("\\\\"))
            {
                writeFolderBrowserDialog.SelectedPath = Path.GetDirectoryName(Application.ExecutablePath);
            }

            toolTip1.SetToolTip(openFolderButton, writeFolderBrowserDialog.SelectedPath);
            toolTip1.SetToolTip(SelectFolderDialog, writeFolderBrowserDialog.SelectedPath);

            // A missing setting gives 2000 MB. Stored values outside 1..2000 are clamped, so 0
            // becomes 1 and 5000 becomes 2000.
            _debugForceMaxFileSizeMB = Utils.GetIntSetting("IFRecorder.debugForceMaxFileSizeMB", 2000);
            if (_debugForceMaxFileSizeMB < 1)
            {
                _debugForceMaxFileSizeMB = 1;
            }
            else if (_debugForceMaxFileSizeMB > 2000)
            {
                _debugForceMaxFileSizeMB = 2000;
            }

            // Recording processor sdample rate
            ifLabel.Text = "IF: " + _control.AudioSampleRate + " Hz  -  BW: " + _control.FilterBandwidth + " Hz";

            // Record only when squelch open
            recordOnlyActivityCheckBox.Checked = Utils.GetBooleanSetting("IFRecorder.RecordOnlyActivity");

            // Timer schedule setup
            var schedule = Utils.GetStringSetting("IFRecorder.Schedule", null);
            // If no schedule is saved, TimerEntry stays null and the schedule button keeps its
            // designer text.
            if (string.IsNullOrEmpty(schedule))
            {
                return;
            }

            TimerEntry = new List<StartTimerEntry>();
            var delimitedStrings = new[] {'|'};
            // SaveSettings writes "start|end|" pairs, so even indexes hold start times and the
            // next index holds the matching end time. Pairs whose start has already passed are
            // dropped when loading.
            var scheduleStrings = schedule.Split(delimitedStrings, StringSplitOptions.RemoveEmptyEntries);

            if (scheduleStrings.Length <= 1)
            {
                return;
            }
            for (var i = 0; i < scheduleStrings.Length; i += 2)
            {
                if (Convert.ToDateTime(scheduleStrings[i]) > DateTime.Now)
                {
                    TimerEntry.Add(new StartTimerEntry
                    {
                        StartTime = Convert.ToDateTime(scheduleStrings[i]),
                        EndTime = Convert.ToDateTime(scheduleStrings[i + 1])
                    });
                }
            }
            timerButton.Text = "Schedule - " + TimerEntry.Count;
        }

        private void SampleFormatAddItems()
        {
            // At construction nothing is selected yet, so selected is -1. Because -1 is below 3,
            // the index is restored as -1 (no selection) and InitializeGUI then sets the real one.
            var selected = sampleFormatCombo.SelectedIndex;
            sampleFormatCombo.Items.Clear();

            string[] sampleFormat =
            {
                "8 Bit PCM IQ",
                "16 Bit PCM IQ",
                "32 Bit IEEE Float IQ"
            };

            sampleFormatCombo.Items.AddRange(sampleFormat);

            // An index past the three formats falls back to 1, the 16-bit option.
            if (selected < sampleFormat.Length)
            {
                sampleFormatCombo.SelectedIndex = selected;
            }
            else
            {
                sampleFormatCombo.SelectedIndex = 1;
            }
        }

        private void ConfigureGUI()
        {
            // Recording is only offered while the radio is playing. The padded "  Stop  " text
            // keeps the auto-sized button about as wide as "Record".
            if (_control.IsPlaying)
            {
                recBtn.Enabled = true;
                recBtn.Text = _simpleRecorder.IsRecording ? "  Stop  " : "Record";
            }
            else
            {
                recBtn.Enabled = false;
                recBtn.Text = "Record";
            }
            // The sample format and the target folder are locked while recording, because both are
            // read when each new file is started.
            sampleFormatCombo.Enabled = !_simpleRecorder.IsRecording;
            SelectFolderDialog.Enabled = !_simpleRecorder.IsRecording;
        }

        #endregion

        #region Methods

        private string MakeFileName()
        {
            // Frequencies of 35 MHz and above go into the name in kHz, lower ones in Hz. For
            // example, 145500000 Hz gives "145500kHz" and 7100000 Hz gives "7100000Hz".
            var centerFreq = (long)Math.Abs(_control.Frequency);
            var freqString = centerFreq >= 35000000 ? centerFreq / 1000 : centerFreq;
            var freqUnit = centerFreq >= 35000000 ? "kHz" : "Hz";

            var dateString = DateTime.Now.ToString("yyyy_MM_dd");
            var timeString = DateTime.Now.ToString("HH-mm-ss");

            // Tidy up that folder selection string
            var currentFolder = writeFolderBrowserDialog.SelectedPath;
            // A trailing backslash is removed. The result is, for example,
            // <folder>\IF\yyyy_MM_dd\HH-mm-ss_145500kHz.wav, giving one subfolder per day and one
            // file per start second.
            if (currentFolder.EndsWith("\\"))
            {
                currentFolder = writeFolderBrowserDialog.SelectedPath.Substring(0,
                    writeFolderBrowserDialog.SelectedPath.Length - 1);
            }
            // hardcoded folder name to add in to provided base folder
            var subFolder = Path.Combine(currentFolder, "IF", dateString);

            // _dailyPath is set before the directory is created, so it holds the daily folder even
            // when creation then fails.
            _dailyPath = subFolder; // High jack the folder creation instance to get the daily folder path defined

            // Make the file name
            var path = Path.Combine(subFolder, string.Format("{0}_{1}{2}.wav", timeString, freqString, freqUnit));

            // And create our wav subdirectory, if it's not possible, abort !!
            try
            {
                Directory.CreateDirectory(subFolder);
            }
            catch
            {
                MessageBox.Show("IFRecorder: Unable to create directory, recording will be aborted", subFolder, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                // The empty return is the failure signal RecordStart checks before trying to
                // start.
                return string.Empty;
            }
            return path;
        }

        #endregion

        #region EXTERNALLY CALLED METHODS

        // To close recording file on app close...
        public void AbortRecording()
        {
            // The field is readonly and set in the constructor. This check only matters if the
            // method is reached before construction finished.
            if (_simpleRecorder == null)
            {
                return;
            }
            // The recorder is stopped directly here, without RecordStop, so recDisplayTimer and
            // the controls are left as they are.
            _simpleRecorder.StopRecording();    // Abort recording and close on exit
        }

        // Save settings on close...
        public void SaveSettings()
        {
            Utils.SaveSetting("IFRecorder.WriteFolder", writeFolderBrowserDialog.SelectedPath);
            Utils.SaveSetting("IFRecorder.RecordSampleFormat", sampleFormatCombo.SelectedIndex);
            Utils.SaveSetting("IFRecorder.RecordOnlyActivity", _recordOnlyActivity);
            // Each window is written as "date time|date time|" using short date and time formats,
            // which InitializeGUI splits back into pairs. With no entries an empty string is
            // saved, so the next load leaves TimerEntry null.
            if (TimerEntry != null && TimerEntry.Count > 0)
            {
                var schedule = string.Empty;
                foreach (var entries in TimerEntry)
                {
                    schedule += entries.StartTime.ToShortDateString() + " ";
                    schedule += entries.StartTime.ToShortTimeString() + "|";
                    schedule += entries.EndTime.ToShortDateString() + " ";
                    schedule += entries.EndTime.ToShortTimeString() + "|";
                }
                Utils.SaveSetting("IFRecorder.Schedule", schedule);
            }
            else
            {
                Utils.SaveSetting("IFRecorder.Schedule", string.Empty);
            }
        }

        #endregion

        #region GENERAL METHODS

        private long GetTotalFreeSpace()
        {
            // The first character of the selected path is used as the drive letter, which matches
            // the drive-letter paths the folder checks allow.
            var selectedDrive = new DriveInfo(writeFolderBrowserDialog.SelectedPath.Substring(0, 1));

            if (selectedDrive.IsReady)
            {
                var freeSpace = selectedDrive.AvailableFreeSpace;

                // if remaining space is limited, this info can be useful
                if (freeSpace <= 2147483647)
                {
                    _availToolTip = "HDD space is low: " + freeSpace / (long)1000000 + " MB";
                    recTimeMaxLabel.ForeColor = Color.Red;
                }
                else
                {
                    _availToolTip = string.Empty;
                    recTimeMaxLabel.ForeColor = _foreColor;
                }
                return freeSpace;
            }
            // -1 marks a drive that is not ready. recBtn_MouseUp shows a separate message for this
            // value.
            return -1;
        }

        private void changeColors()
        {
            // Colours are only changed when the theme-aware host was detected; in other hosts the
            // designer colours stay.
            if (!_isTelerikSDRSharp)
            {
                return;     // Classic official version is static
            }

            // pos records which stage was running, so an error message points to the failing step.
            var pos = 0;
            // Sampling the background with DrawToBitmap needs a shown, non-empty control, so the
            // method leaves early until then. Load and VisibleChanged call it again later.
            if ((ParentForm == null) || (!ParentForm.Visible) || (!Visible) || (Width == 0) || (Height == 0))
            {
                return;     // Avoid redraw or crash
            }

            // Default colours (fro light background theme)
            try
            {
                // GUI can get confused since detecting theme is not easy, so flickering message boxes can popup...

                // Determine light or dark them of top level window
                pos = 1;
                var bg = GetBgColor(0, 0);

                // Colour schemes
                pos = 2;
                // A sampled brightness below 0.5 counts as a dark theme. The sampled colour itself
                // becomes the panel background, so the panel matches the host.
                if (bg.GetBrightness() < 0.5)
                {
                    // Dark theme
                    _foreColor = Color.Gainsboro;
                    scheduleLabel.ForeColor = Color.YellowGreen;
                    _backColor = bg;
                }
                else
                {
                    // Light theme
                    _foreColor = SystemColors.ControlText;
                    scheduleLabel.ForeColor = Color.Red;
                    _backColor = SystemColors.Control;
                }
                scheduleLabel.BackColor = _backColor;

                // Button colours
                var mouseOverColor = Color.Gray;

                pos = 3;
                // Every control gets the chosen colours here. The flat buttons also get a 1-pixel
                // border and a gray hover colour, which the Paint handlers take into account.
                this.BackColor = _backColor;
                panel1.BackColor = _backColor;
                ifLabel.ForeColor = _foreColor;
                ifLabel.BackColor = _backColor;
                recTimeMaxLabel.ForeColor = _foreColor;
                recTimeMaxLabel.BackColor = _backColor;
                sampleFormatCombo.ForeColor = _foreColor;
                sampleFormatCombo.BackColor = _backColor;
                lastRecTimeLabel.ForeColor = _foreColor;
                lastRecTimeLabel.BackColor = _backColor;
                sizeAllLbl.ForeColor = _foreColor;
                sizeAllLbl.BackColor = _backColor;
                // progress bar dynamically determined
                dropLabel.ForeColor = _foreColor;
                dropLabel.BackColor = _backColor;
                waitingLabel.ForeColor = Color.Red;
                waitingLabel.BackColor = _backColor;
                // schedule label colour as scheduled
                openFolderButton.ForeColor = _foreColor;
                openFolderButton.BackColor = _backColor;
                openFolderButton.FlatAppearance.BorderSize = 1;
                openFolderButton.FlatAppearance.MouseOverBackColor = mouseOverColor;
                openFolderButton.FlatAppearance.MouseDownBackColor = _backColor;
                SelectFolderDialog.ForeColor = _foreColor;
                SelectFolderDialog.BackColor = _backColor;
                SelectFolderDialog.FlatAppearance.BorderSize = 1;
                SelectFolderDialog.FlatAppearance.MouseOverBackColor = mouseOverColor;
                SelectFolderDialog.FlatAppearance.MouseDownBackColor = _backColor;
                timerButton.ForeColor = _foreColor;
                timerButton.BackColor = _backColor;
                timerButton.FlatAppearance.BorderSize = 1;
                timerButton.FlatAppearance.MouseOverBackColor = mouseOverColor;
                timerButton.FlatAppearance.MouseDownBackColor = _backColor;
                recordOnlyActivityCheckBox.ForeColor = _foreColor;
                recordOnlyActivityCheckBox.BackColor = _backColor;
                recBtn.ForeColor = _foreColor;
                recBtn.BackColor = _backColor;
                recBtn.FlatAppearance.BorderSize = 1;
                recBtn.FlatAppearance.MouseOverBackColor = mouseOverColor;
                recBtn.FlatAppearance.MouseDownBackColor = _backColor;

            }
            catch (Exception ex)
            {
                MessageBox.Show("IFRecorder: Looks like there is a problem figuring out the plug-in colors [" + pos + "]\n\n " + ex.Message, "ALERT", MessageBoxButtons.OK);
            }
        }

        // Need to be able to auto detect theme so we can use custom plug-in button themes that work with both
        // Screen cast method using PC colour black since it has not release for W10 classic mode
        private Color GetBgColor(int x, int y)
        {
            var num = 1;
            // Returns black when the control is smaller than the requested 1×1 pixel. Black has
            // brightness 0, so that case counts as a dark theme.
            if (Width < x + num || Height < y + num) return Color.Black;
            
            var bitmap = new Bitmap(num, num);
            // The control draws itself into a 1×1 bitmap, and the colour of that single pixel is
            // returned.
            DrawToBitmap(bitmap, new Rectangle(x, y, num, num));
            return bitmap.GetPixel(0, 0);
        }

        #endregion

        #region EVENTS

        private void PropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "StartRadio":
                {
                    ConfigureGUI();
                    break;
                }

                // When the radio stops, any running recording is closed so a file is not left open
                // with no incoming data. The activity checkbox is unlocked and the pause marker
                // hidden, as on a manual stop.
                case "StopRadio":
                {
                    if (_simpleRecorder.IsRecording)
                    {
                        RecordStop();
                        recordOnlyActivityCheckBox.Enabled = true;
                        waitingLabel.Visible = false;
                    }
                    ConfigureGUI();
                    _showCurrentDuration = false;
                    break;
                }

                case "ThemeIsDark":
                {
                    changeColors();
                    break;
                }
            }
        }

        #region RECORD

        private void recBtn_Click(object sender, EventArgs e)
        {
            // Nothing to see here - all called from mouse up event
            // since normal forms click event does not reteurn which mouse button was used.
        }

        /// <summary>
        /// Toggles recording. A left button starts a continuous run that rolls over to new files; a
        /// right button records a single file. NewCommandAvailable calls this with a null sender,
        /// so the handler must not use sender.
        /// </summary>
        private void recBtn_MouseUp(object sender, MouseEventArgs e)
        {
            if (!_simpleRecorder.IsRecording)
            {
                // not recording so start recording
                if (e.Button == MouseButtons.Left)
                {
                    _recordSingleFile = false;
                }
                if (e.Button == MouseButtons.Right)
                {
                    _recordSingleFile = true;
                }

                // Start recording
                recordOnlyActivityCheckBox.Enabled = false;

                // Session counters are reset only here. Size rollovers keep adding to them, and
                // scheduled starts do not reset them.
                _sessionRecFileCount = 1;
                lastRecTimeLabel.Text = "Total: 00h:00m.00s"; // Compressed time.
                _sessionTotalSeconds = 0;

                // The free space is also stored in _availHddSpace, so recDisplayTimer_Tick can
                // check it before the next sheduleTimer refresh.
                var freeSpaceLeft = _availHddSpace = GetTotalFreeSpace();
                if (freeSpaceLeft >= MIN_ALLOWED_HDD_REMAIN)
                {
                    RecordStart();
                }
                else
                {
                    if (freeSpaceLeft == -1)
                    {
                        MessageBox.Show(
                            "IFRecorder: There was an unexpected error detecting the drives HDD space to start recording\nCheck the selected base folder",
                            "ALERT", MessageBoxButtons.OK);
                        return;
                    }
                    MessageBox.Show("IFRecorder: You do not have enough HDD space to start recording", "ALERT",
                        MessageBoxButtons.OK);
                    return;
                }
            }
            else
            {
                // The saved _lastRecTime is shown as the final total, because sheduleTimer_Tick
                // only updates the label while recording.
                _recordSingleFile = false;

                // Recording so stop recording
                RecordStop();
                lastRecTimeLabel.Text = "Total: " + _lastRecTime; // Compressed time.
                recordOnlyActivityCheckBox.Enabled = true;
                waitingLabel.Visible = false;
            }

            ConfigureGUI();
            _showCurrentDuration = false;
        }

        private void recBtn_MouseEnter(object sender, EventArgs e)
        {
            // The tooltip shows the current per-file size limit that a right-click single-file
            // recording stops at.
            toolTip1.SetToolTip(recBtn, "Right click to only record single " + _debugForceMaxFileSizeMB + " MB file");
        }

        private void recBtn_MouseLeave(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(recBtn, string.Empty);
        }

        // Custom paintint to allow plug-in SR to show disabled state since it is not accessable any other way
        private void recBtn_Paint(object sender, PaintEventArgs e)
        {
            // Only in the themed host does this draw over the disabled button, filling it with its
            // back colour and drawing embossed centred text.
            if (!_isTelerikSDRSharp)
            {
                return;     // Classic official version is static
            }

            Button btn = recBtn;
            var rc = btn.ClientRectangle;
            // For a flat button the text area shrinks by the border width, for example by 1 pixel
            // per side with a BorderSize of 1; for other styles it shrinks by 3 pixels.
            var inflateVal = (btn.FlatStyle == FlatStyle.Flat) ? btn.FlatAppearance.BorderSize * -1 : 0;

            if (inflateVal == 0)
                rc.Inflate(-3, -3);
            else
                rc.Inflate(inflateVal, inflateVal);

            var s = btn.Text;
            var f = btn.Font;

            using (SolidBrush fillBrush = new SolidBrush(btn.BackColor))
            {
                if (!btn.Enabled)
                {
                    e.Graphics.FillRectangle(fillBrush, rc);
                }
            }

            using (var stringFormat = new StringFormat())
            {
                stringFormat.Alignment = StringAlignment.Center;
                stringFormat.LineAlignment = StringAlignment.Center;
                if (!btn.Enabled)
                {
                    ControlPaint.DrawStringDisabled(
                        e.Graphics,
                        s,
                        f,
                        SystemColors.Control,
                        rc,
                        stringFormat);
                }
            }
        }

        #endregion

        #region SAMPLE FORMAT

        private void sampleFormatCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The combo index is cast directly, so the order of the three items must match
            // WavSampleFormat's numeric values.
            _wavSampleFormat = (WavSampleFormat) sampleFormatCombo.SelectedIndex;
        }

        #endregion
        
        #region SETUP EVENTS

        private void SelectFolderDialog_Click(object sender, EventArgs e)
        {
            var oldPath = writeFolderBrowserDialog.SelectedPath;
            var oldrootFolder = writeFolderBrowserDialog.RootFolder;

            // Default to last used folder - cant use property since dll is buggy, so use shortcut instead
            SendKeys.Send("{TAB}{TAB}{RIGHT}");

            if (writeFolderBrowserDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            // Don't allow UNC path select 
            // eg. happens when tray icons successfully moved (settings save the path??)
            if (writeFolderBrowserDialog.SelectedPath.StartsWith("\\\\"))
            {
                _dailyPath = string.Empty;
                writeFolderBrowserDialog.SelectedPath = oldPath;
                writeFolderBrowserDialog.RootFolder = oldrootFolder;
                MessageBox.Show("IFRecorder: Use of UNC paths are not supported.\n\nTry using a mapped network path.\nThe previous folder will remain selected." ,
                    "Warning", MessageBoxButtons.OK, MessageBoxIcon.Hand);

                return;
            }

            // Don't allow mapped drives other than TYPE_FIXED - plugin will write to a temp file and never write data, avoids crash if this is allowed
            var selectedDrive = new DriveInfo(writeFolderBrowserDialog.SelectedPath.Substring(0, 1));
            // Only Fixed and Network drive types are accepted. Any other type, such as removable,
            // is refused and the previous folder is restored.
            if ((selectedDrive.DriveType == DriveType.Fixed) || (selectedDrive.DriveType == DriveType.Network))
            {
                // _dailyPath is cleared in both branches, so the open-folder tooltip shows the
                // base folder until MakeFileName runs again.
                _dailyPath = string.Empty;
            }
            else
            {
                _dailyPath = string.Empty;
                writeFolderBrowserDialog.SelectedPath = oldPath;
                writeFolderBrowserDialog.RootFolder = oldrootFolder;
                MessageBox.Show("IFRecorder: Selected folder MUST be a fixed drive\nPlease select again or previous folder will remain selected.",
                    "Warning", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        // Custom paintint to allow plug-in SR to show disabled state since it is not accessable any other way
        private void SelectFolderDialog_Paint(object sender, PaintEventArgs e)
        {
            if (!_isTelerikSDRSharp)
            {
                return;     // Classic official version is static
            }

            // Same drawing as recBtn_Paint, for the folder-select button, which is disabled while
            // recording.
            Button btn = SelectFolderDialog;
            var rc = btn.ClientRectangle;
            var inflateVal = (btn.FlatStyle == FlatStyle.Flat) ? btn.FlatAppearance.BorderSize * -1 : 0;

            if (inflateVal == 0)
                rc.Inflate(-3, -3);
            else
                rc.Inflate(inflateVal, inflateVal);

            var s = btn.Text;
            var f = btn.Font;

            using (SolidBrush fillBrush = new SolidBrush(btn.BackColor))
            {
                if (!btn.Enabled)
                {
                    e.Graphics.FillRectangle(fillBrush, rc);
                }
            }

            using (var stringFormat = new StringFormat())
            {
                stringFormat.Alignment = StringAlignment.Center;
                stringFormat.LineAlignment = StringAlignment.Center;
                if (!btn.Enabled)
                {
                    ControlPaint.DrawStringDisabled(
                        e.Graphics,
                        s,
                        f,
                        SystemColors.Control,
                        rc,
                        stringFormat);
                }
            }
        }

        private void SelectFolderDialog_MouseEnter(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(SelectFolderDialog, writeFolderBrowserDialog.SelectedPath);
        }

        private void SelectFolderDialog_MouseLeave(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(SelectFolderDialog, string.Empty);
        }

        private void openFolderButton_Click(object sender, EventArgs e)
        {
            var currentFolder = writeFolderBrowserDialog.SelectedPath;

            // Tidy folder string - there needs to be done so many times
            if (currentFolder.EndsWith("\\"))
            {
                currentFolder = writeFolderBrowserDialog.SelectedPath.Substring(0,
                    writeFolderBrowserDialog.SelectedPath.Length - 1);
            }
            // Folders are tried from most to least specific: today's folder, the base folder's IF
            // subfolder, the base folder itself, and finally the executable's folder. The folder
            // that gets opened becomes _dailyPath.
            if (Directory.Exists(_dailyPath)) // if today's folder exists, open it
            {
                System.Diagnostics.Process.Start("explorer.exe", _dailyPath);
            }
            else if (Directory.Exists(Path.Combine(currentFolder, "IF"))) // if we created an "IF" folder, open it
            {
                // set _dailyPath since it is not formed when folder selected
                _dailyPath = Path.Combine(currentFolder, "IF");
                System.Diagnostics.Process.Start("explorer.exe", Path.Combine(currentFolder, "IF"));
            }
            else if (Directory.Exists(currentFolder)) // if selected folder exists, open it
            {
                _dailyPath = currentFolder;
                System.Diagnostics.Process.Start("explorer.exe", currentFolder);
            }
            else // it's dead, Jim.
            {
                _dailyPath = Path.GetDirectoryName(Application.ExecutablePath);
                System.Diagnostics.Process.Start("explorer.exe", Path.GetDirectoryName(Application.ExecutablePath)); // and if all else fails, open SDR# folder
            }
        }

        private void openFolderButton_MouseEnter(object sender, EventArgs e)
        {
            // daily path captured after recording starts
            if (_dailyPath == string.Empty)
            {
                // display folder path when user selects it otherwise empty
                toolTip1.SetToolTip(openFolderButton, writeFolderBrowserDialog.SelectedPath);
            }
            else
            {
                // once recording hajs started, show the rec folder instead
                toolTip1.SetToolTip(openFolderButton, _dailyPath);
            }
        }

        private void openFolderButton_MouseLeave(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(openFolderButton, string.Empty);
        }

        // Custom paintint to allow plug-in SR to show disabled state since it is not accessable any other way
        private void openFolderButton_Paint(object sender, PaintEventArgs e)
        {
            if (!_isTelerikSDRSharp)
            {
                return;     // Classic official version is static
            }

            // Same disabled-state drawing as the other flat buttons, for the open-folder button.
            Button btn = openFolderButton;
            var rc = btn.ClientRectangle;
            var inflateVal = (btn.FlatStyle == FlatStyle.Flat) ? btn.FlatAppearance.BorderSize * -1 : 0;

            if (inflateVal == 0)
                rc.Inflate(-3, -3);
            else
                rc.Inflate(inflateVal, inflateVal);

            var s = btn.Text;
            var f = btn.Font;

            using (SolidBrush fillBrush = new SolidBrush(btn.BackColor))
            {
                if (!btn.Enabled)
                {
                    e.Graphics.FillRectangle(fillBrush, rc);
                }
            }

            using (var stringFormat = new StringFormat())
            {
                stringFormat.Alignment = StringAlignment.Center;
                stringFormat.LineAlignment = StringAlignment.Center;
                if (!btn.Enabled)
                {
                    ControlPaint.DrawStringDisabled(
                        e.Graphics,
                        s,
                        f,
                        SystemColors.Control,
                        rc,
                        stringFormat);
                }
            }
        }


        private void timerButton_Click(object sender, EventArgs e)
        {
            // DialogEditTimer gets this panel. After it closes, the button text is recounted from
            // TimerEntry, which may still be null, and colours are reapplied.
            var d = new DialogEditTimer(this);
            d.ShowDialog();
            timerButton.Text = TimerEntry == null ? "Schedule - 0" : "Schedule - " + TimerEntry.Count;

            changeColors();
        }

        private void timerButton_Paint(object sender, PaintEventArgs e)
        {
            if (!_isTelerikSDRSharp)
            {
                return;     // Classic official version is static
            }

            // Same disabled-state drawing as the other flat buttons, for the schedule button.
            Button btn = timerButton;
            var rc = btn.ClientRectangle;
            var inflateVal = (btn.FlatStyle == FlatStyle.Flat) ? btn.FlatAppearance.BorderSize * -1 : 0;

            if (inflateVal == 0)
                rc.Inflate(-3, -3);
            else
                rc.Inflate(inflateVal, inflateVal);

            var s = btn.Text;
            var f = btn.Font;

            using (SolidBrush fillBrush = new SolidBrush(btn.BackColor))
            {
                if (!btn.Enabled)
                {
                    e.Graphics.FillRectangle(fillBrush, rc);
                }
            }

            using (var stringFormat = new StringFormat())
            {
                stringFormat.Alignment = StringAlignment.Center;
                stringFormat.LineAlignment = StringAlignment.Center;
                if (!btn.Enabled)
                {
                    ControlPaint.DrawStringDisabled(
                        e.Graphics,
                        s,
                        f,
                        SystemColors.Control,
                        rc,
                        stringFormat);
                }
            }
        }

        private void recTimeMaxLabel_MouseEnter(object sender, EventArgs e)
        {
            // _availToolTip is filled by GetTotalFreeSpace, so the tooltip is empty unless the
            // drive was low on the last check.
            toolTip1.SetToolTip(recTimeMaxLabel, _availToolTip);
        }

        private void recTimeMaxLabel_MouseLeave(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(recTimeMaxLabel, string.Empty);
        }

        private void recordOnlyActivityCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Only stored here. RecordStart copies the value into the recorder when the next file
            // begins.
            _recordOnlyActivity = recordOnlyActivityCheckBox.Checked;
        }

        private void recordOnlyActivityCheckBox_MouseEnter(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(recordOnlyActivityCheckBox, "Only record when squelch open");
        }

        private void recordOnlyActivityCheckBox_MouseLeave(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(recordOnlyActivityCheckBox, string.Empty);
        }

        private void lastRecTimeLabel_Click(object sender, EventArgs e)
        {
            // Can only display session is one is in progress...
            if (_simpleRecorder.IsRecording && _sessionRecFileCount > 1)
            {
                _showCurrentDuration = !_showCurrentDuration;
            }
            else
            {
                _showCurrentDuration = false;   // Reset
            }
        }

        // Right double click re-enables the record button
        private void dropLabel_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // A right double-click enables the record button even when ConfigureGUI would keep
                // it disabled because the radio is not playing.
                recBtn.Enabled = true;
            }
        }

        #endregion

        #region LOADING

        private void RecordingPanel_Load(object sender, EventArgs e)
        {
            changeColors();
            // sheduleTimer runs from this point on regardless of recording state, since it drives
            // the IF, max-time and schedule displays.
            sheduleTimer.Enabled = true;
        }

        private void RecordingPanel_VisibleChanged(object sender, EventArgs e)
        {
            changeColors();
        }
        #endregion

        #region TIMER EVENTS

        private void uiColourTimer_Tick(object sender, EventArgs e)
        {
        }

        private void recDisplayTimer_Tick(object sender, EventArgs e)
        {
            // For example, 524288000 bytes written × bytesToMb gives 500.00 MB. From the second
            // file on, the file number is added in brackets.
            var mbWritten = _simpleRecorder.BytesWritten * bytesToMb;
            var extra = _sessionRecFileCount > 1 ? "(" + _sessionRecFileCount + ")" : "";
            sizeAllLbl.Text = "Write:  " + string.Format("{0:f2} MB {1}", mbWritten, extra);

            // The recorder's abort flag stops the recording and resets the controls. Later checks
            // in this tick still run afterwards.
            if (_simpleRecorder.AbortRecording)
            {
                RecordStop();
                ConfigureGUI();
                _showCurrentDuration = false;
            }

            // stop if HDD space left gets below threshold
            if (_availHddSpace < MIN_ALLOWED_HDD_REMAIN)
            {
                RecordStop();
                ConfigureGUI();
                _showCurrentDuration = false;

                MessageBox.Show("IFRecorder: You do not have enough HDD space to continue recording", "ALERT",
                    MessageBoxButtons.OK);
            }

            // Simple record to set file size, or plug-in size limitations
            if (mbWritten > _debugForceMaxFileSizeMB || _simpleRecorder.IsStreamFull)
            {
                RecordStop();
                // record magic to keep writing to seperate files when the file size is hit
                if (!_recordSingleFile)
                {
                    RecordStart();
                    _sessionRecFileCount++;
                    _sessionTotalSeconds += _secsElapsed;
                }
                // Gui control must remain when single file recorded
                else
                {
                    ConfigureGUI();
                    _showCurrentDuration = false;
                }
            }

            // Monitor activity holding buffer usage on the progress bar
            var bufferUsage = _simpleRecorder.BufferUsage;
            // need recording status to avoid error after stopping a recording
            if (bufferUsage > progressBar.Maximum)
            {
                bufferUsage = progressBar.Maximum;
            }
            if (bufferUsage < progressBar.Minimum)
            {
                bufferUsage = progressBar.Minimum;
            }
            progressBar.Value = bufferUsage;
            dropLabel.Text = "Dropped buffers: " + _simpleRecorder.LostBuffers;

            // Flash when recording is actually paused
            if (_simpleRecorder.IsRecording)
            {
                _delayFlashPause++;
                if (_delayFlashPause >= 4)
                {
                    // if nothing to rec, make light flash
                    if (!_control.IsSquelchOpen)
                    {
                        waitingLabel.Visible = !waitingLabel.Visible;
                    }
                    else if (waitingLabel.Visible)
                    {
                        // make sure light turns off
                        waitingLabel.Visible = false;
                    }
                    _delayFlashPause = 0;
                }
            }
        }

        private void sheduleTimer_Tick(object sender, EventArgs e)
        {
            // Refresh the sample rate display (may change if user selects a new rate)
            if ((_iqProcessor != null) && (_iqProcessor.SampleRate > 0)) // Check we have a sample rate yet - app crashed without it.
            {
                ifLabel.Text = "IF: " + _iqProcessor.SampleRate + " Hz  -  BW: " + _control.FilterBandwidth + " Hz";
            }
            if (_iqProcessor.SampleRate == 0)
            {
                return;
            }

            // reccord file duration calcs
            var bitformat = 8;
            if (sampleFormatCombo.SelectedIndex == 1)
            {
                bitformat = 16;
            }
            else if (sampleFormatCombo.SelectedIndex == 2)
            {
                bitformat = 32;
            }

            // 8 bits per sample = 1 byte per sample (I and Q)
            // If 16 bits per sample, then 2 bytes per I and Q
            // etc
            double dataRateInSeconds = (bitformat * 2) / 8 * _iqProcessor.SampleRate;

            var freeSpaceLeft = GetTotalFreeSpace();
            _availHddSpace = freeSpaceLeft; // avoid question marks
            // For example, 50000000000 free bytes minus 10000000 is above 2147483647 and becomes
            // 2147483648. Divided by 8000000 bytes/s this gives 268 s, shown as "00h:04m.28s".
            freeSpaceLeft -= MIN_ALLOWED_HDD_REMAIN;
            freeSpaceLeft = freeSpaceLeft > 2147483647 ? MaxStreamLength : freeSpaceLeft;
            var allowedRecTimeSec = (int)(freeSpaceLeft / dataRateInSeconds);

            // Seconds in the current file, derived from bytes written; recDisplayTimer_Tick adds
            // this value to the session total at each rollover.
            _secsElapsed = (int)(_simpleRecorder.BytesWritten / dataRateInSeconds);
            
            _delayCycle++;

            // Alternate the display time reading between current record duration and total recording duration
            if ((_sessionRecFileCount > 1) && (_simpleRecorder.IsRecording) && (_delayCycle == 12))  // count is bodge but is about 2 seconds
            {
                _showCurrentDuration = !_showCurrentDuration;
            }
            if (_delayCycle == 12)
            {
                _delayCycle = 0;    // don't let it run away
            }

            // Count total time in seconds
            var timeSpanLeft = TimeSpan.FromSeconds(allowedRecTimeSec); // Remaining allowed time
            var timeSpanNow = TimeSpan.FromSeconds(_secsElapsed);   // Current file total
            var timeSpanTotal = TimeSpan.FromSeconds(_secsElapsed + _sessionTotalSeconds); // All file total since start of recording

            string hms;
            string hmsTotal = string.Empty;
            string hmsCurrent = string.Empty;
            // This is coded pretty poorly
            hms = string.Format("{0:D2}h:{1:D2}m.{2:D2}s",
                timeSpanLeft.Hours,
                timeSpanLeft.Minutes,
                timeSpanLeft.Seconds);
            var hmsCurrentIncriment = string.Format("{0:D2}h:{1:D2}m.{2:D2}s",
                timeSpanNow.Hours,
                timeSpanNow.Minutes,
                timeSpanNow.Seconds);
            // Totals of a day or more get a day field, because the h/m/s format alone would drop
            // whole days.
            if (timeSpanTotal.Days > 0)
            {
                hmsTotal = string.Format("{0:D2}d:{1:D2}h:{2:D2}m.{3:D2}s",
                    timeSpanTotal.Days,
                    timeSpanTotal.Hours,
                    timeSpanTotal.Minutes,
                    timeSpanTotal.Seconds);
            }
            else
            {
                hmsTotal = string.Format("{0:D2}h:{1:D2}m.{2:D2}s",
                    timeSpanTotal.Hours,
                    timeSpanTotal.Minutes,
                    timeSpanTotal.Seconds);
            }

            // need to store the total recording time as the app gets slower we want to preserve an accruate time
            if (_simpleRecorder.IsRecording && !_showCurrentDuration)
            {
                _lastRecTime = hmsTotal; // determine time earlier than text update.
            }

            // update display with max record time based on available drive space
            recTimeMaxLabel.Text = (_iqProcessor.SampleRate > 0) ? "Max file REC time: " + hms : "Max REC time: 0";

            // update display with total recording time
            if (_simpleRecorder.IsRecording && !_showCurrentDuration)
            {
                lastRecTimeLabel.Text = "Total: " + hmsTotal;
            }
            else if (_simpleRecorder.IsRecording && _showCurrentDuration)
            {
                lastRecTimeLabel.Text = "Current: " + hmsCurrentIncriment;
            }

            // Schedule calcs and timing events
            if (TimerEntry == null)
            {
                return;
            }

            // While recording under a schedule, the schedule label blinks every 2nd tick.
            _delayFlash++;
            if (_simpleRecorder.IsRecording && _delayFlash >= 2)
            {
                scheduleLabel.Visible = !scheduleLabel.Visible;
                _delayFlash = 0;
            }

            // Auto rec start / stop

            for (var i = TimerEntry.Count - 1; i >= 0; i--)
            {
                var entry = TimerEntry[i];
                if ((entry.StartTime <= DateTime.Now) && (!_simpleRecorder.IsRecording))
                {
                    // A due start goes straight to RecordStart, without the free-space check and
                    // session reset that recBtn_MouseUp does. If the radio is not playing, the
                    // entry is dropped instead of waiting.
                    if (_control.IsPlaying)
                    {
                        RecordStart();
                        ConfigureGUI();
                        scheduleLabel.Visible = true;
                    }
                    else
                    {
                        TimerEntry.RemoveAt(i);
                        scheduleLabel.Visible = false;
                        continue;   // Go round the loop again since we have removed entry already
                    }
                }
                // An entry whose end time has passed stops the recording (if one is running) and
                // is removed. This also happens in the same tick for an entry whose window has
                // already closed.
                if (entry.EndTime <= DateTime.Now)
                {
                    if (_simpleRecorder.IsRecording)
                    {
                        RecordStop();
                        ConfigureGUI();
                        _showCurrentDuration = false;
                    }
                    scheduleLabel.Visible = false;
                    TimerEntry.RemoveAt(i);
                }
            }
            // The button text shows the entries left after this tick's removals.
            timerButton.Text = "Schedule - " + TimerEntry.Count;
        }

        #endregion

        #endregion
    }
}
