/*
 * Records the radio's IQ stream to WAV files through a Recorder fed by the RecordingIQProcessor,
 * and shows the recording state in a small panel. Recording can start from a mouse-up on the
 * record button, from a PluginsComProxy command, or from a due schedule entry; all three go
 * through RecordStart and RecordStop. recDisplayTimer runs only while a recording is active: it
 * updates size and buffer figures, stops on errors or low disk, and rolls over to a new file when
 * the current one is full. sheduleTimer runs all the time and refreshes the free space and elapsed
 * seconds that the display tick reads. It also starts and stops scheduled recordings. When the
 * host has a ThemeIsDark property, the panel recolours itself from its sampled background.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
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
        /// Copied into the recorder at every RecordStart, so a change only applies to the next
        /// file. It also sets the bits per sample in the recording-time estimate.
        /// </summary>
        public WavSampleFormat SampleFormat { get; set; }
        /// <summary>
        /// Picks the size cap in UpdateMaxFileSize and in the time estimate when the file limiter
        /// is off. Like SampleFormat, it is copied into the recorder at each start.
        /// </summary>
        public WaveFileFormat FileFormat { get; set; }

        public string FilePath
        {
            get { return  _filePath; }
            set
            {
                _filePath = value;
                // This gives a default _dailyPath of <path>/IQ, whether or not the path ends in a
                // separator. MakeFileName later narrows it to the day folder.
                _dailyPath = Path.Combine(_filePath, "IQ");
            }
        }

        /// <summary>
        /// When true, FileLimitInByte is the file size cap whatever the file format is.
        /// </summary>
        public bool FileLimiterEnable { get; set; }
        /// <summary>
        /// Also the size of the single file recorded after a right-click, and the number shown in
        /// the record button tooltip.
        /// </summary>
        public long FileLimitInByte { get; set; }
        /// <summary>
        /// The setter passes the value straight to the recorder. UpdateMaxFileSize recomputes it at
        /// each start from the mouse handler, so a value set here only lasts until then.
        /// </summary>
        public long MaxFileSize
        {
            get { return _maxFileSize; }
            set
            {
                _maxFileSize = value;
                _simpleRecorder.MaxFileSize = _maxFileSize;
            }
        }

        private readonly RecordingIQProcessor _iqProcessor;
        private readonly ISharpControl _control;
        private readonly Recorder _simpleRecorder;
        private PluginsComProxy _pluginsCom;

        /// <summary>
        /// These strings are registered with PluginsComProxy and matched exactly in
        /// NewCommandAvailable.
        /// </summary>
        private const string recorderStartCom = "baseband_recorder_Start";
        private const string recorderStopCom = "baseband_recorder_Stop";

        /// <summary>
        /// Stays null until a stored schedule is loaded or the schedule dialog fills it. Both
        /// SheduleTimer_Tick and SaveSettings check for null.
        /// </summary>
        public List<StartTimerEntry> TimerEntry;
        /// <summary>
        /// Formatted session total captured while recording. After a stop it is shown on the total
        /// label.
        /// </summary>
        private string _lastRecTime;
        /// <summary>
        /// Set by GetTotalFreeSpace; empty while free space is above int.MaxValue bytes.
        /// </summary>
        private string _availToolTip;
        private const double BytesToMb = 1.0 / (1024.0 * 1024.0);
        /// <summary>
        /// Default cap until UpdateMaxFileSize runs from InitializeGUI.
        /// </summary>
        private long _maxFileSize = 2147483648; // 2**31
        private const long MIN_ALLOWED_HDD_REMAIN = 10000000; // Minum HDD space (absolute number in Bytes) before we stop recording
        /// <summary>
        /// 1000 × 1024³ bytes. Used as the RF64 cap in both the size limit and the time estimate.
        /// </summary>
        private const long MaxStreamLength = 1073741824000; // 1TB
        /// <summary>
        /// Refreshed on each schedule tick and at start. The display tick stops recording when it
        /// falls below MIN_ALLOWED_HDD_REMAIN.
        /// </summary>
        private long _availHddSpace;
        /// <summary>
        /// Number of files written in the current session: 1 at start, plus one at each rollover.
        /// The "(n)" suffix and the Total/Current toggle appear only above 1.
        /// </summary>
        private int _sessionRecFileCount;
        /// <summary>
        /// The folder the Open folder button shows first: &lt;path&gt;\IQ after FilePath is set,
        /// the day folder after MakeFileName, or the fallback folder last opened.
        /// </summary>
        private string _dailyPath;
        /// <summary>
        /// Seconds of the finished files in this session, added up at each rollover so the Total
        /// includes earlier files.
        /// </summary>
        private int _sessionTotalSeconds;
        /// <summary>
        /// Seconds in the current file, worked out from BytesWritten on each schedule tick.
        /// </summary>
        private int _secsElapsed;
        /// <summary>
        /// When true, the time label shows the current file's duration instead of the session
        /// total.
        /// </summary>
        private bool _showCurrentDuration;
        /// <summary>
        /// Counts schedule ticks up to 12, so the Total/Current toggle flips about every 4 s at the
        /// 333 ms interval.
        /// </summary>
        private int _delayCycle;
        /// <summary>
        /// Counts schedule ticks so the schedule label blinks every second tick while recording.
        /// </summary>
        private int _delayFlash;
        private Color _foreColor = SystemColors.ControlText;
        private Color _backColor = SystemColors.Control;
        /// <summary>
        /// True after a right-click start. One file is written with FileLimitInByte as its cap, and
        /// there is no rollover when it fills.
        /// </summary>
        private bool _RecordSingleFile;
        private string _filePath;
        /// <summary>
        /// Detected in the constructor through reflection. It gates all recolouring and custom
        /// Paint handling.
        /// </summary>
        private bool _isTelerikSDRSharp = false;


        /// <summary>
        /// Order matters here: _simpleRecorder must exist before InitializeGUI, because
        /// UpdateMaxFileSize writes its MaxFileSize and ConfigureGUI reads IsRecording.
        /// </summary>
        public RecordingPanel(ISharpControl control, RecordingIQProcessor iqProcessor)
        {
            InitializeComponent();
            this._control = control;
            this._iqProcessor = iqProcessor;
            _control.PropertyChanged += PropertyChangedHandler;
            // A host whose control type has a ThemeIsDark property is treated as the themed
            // variant. That turns on changeColors and the Paint overrides.
            if (_control.GetType().GetProperty("ThemeIsDark") != null)
                _isTelerikSDRSharp = true;

            _simpleRecorder = new Recorder(_iqProcessor);

            InitializeGUI();
            ConfigureGUI();

            // Commands are registered only after the GUI is set up, since a command acts on recBtn
            // and the recorder.
            _pluginsCom = new PluginsComProxy(new PluginsComProxy.NewCommandAvailable(NewCommandAvailable));
            _pluginsCom.AddAvailableCommands(recorderStartCom);
            _pluginsCom.AddAvailableCommands(recorderStopCom);
        }

        #region PluginsCom

        /// <summary>
        /// Text before '&lt;' is taken as the base command and text between '&lt;' and '&gt;' as a
        /// parameter. The two recorder commands carry no brackets, so the whole string is matched.
        /// Unknown commands fall through the switch and are ignored.
        /// </summary>
        private void NewCommandAvailable(string command)
        {
            /*
             * Command format:  baseband_recorder_Start
             *                  baseband_recorder_Stop
             */

            // Get main command & parameter
            int idxstart = command.IndexOf('<');
            int idxend = command.IndexOf('>');

            string basecommand = command;
            if (idxstart > 0)
                basecommand = command.Substring(0, idxstart + 1).Trim();
            string param = string.Empty;
            if (idxend > 0)
                param = command.Substring(idxstart + 1, idxend - idxstart - 1).Trim();

            try
            {
                switch (basecommand)
                {
                    case recorderStartCom:
                        // The IsRecording check makes a repeated Start or Stop a no-op instead of
                        // a toggle. The simulated left button means a multi-file session, never a
                        // single-file one.
                        if (!_simpleRecorder.IsRecording)
                            recBtn_MouseUp(recBtn, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)); // Same result as a left click on the record button
                        break;

                    case recorderStopCom:
                        if (_simpleRecorder.IsRecording)
                            recBtn_MouseUp(recBtn, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)); // Same result as a left click on the record button
                        break;
                }
            }
            catch
            {
                // Any exception from starting or stopping is reported with the raw command text,
                // not rethrown to the plugin channel.
                MessageBox.Show("BasebandRecorder: Error command translate - " + command);
            }
        }

        public string PluginVersion
        {
            get { return "Baseband Recorder - v" + ProductVersion; }
        }

        #endregion

        #region GUI

        //start recording
        private void RecordStart()
        {
            // Format, sample format, name and sample rate are set before StartRecording, so each
            // new file, including a rollover file, picks up the current settings.
            _simpleRecorder.FileFormat = FileFormat;
            _simpleRecorder.SampleFormat = SampleFormat;
            _simpleRecorder.FileName = MakeFileName();
            // An empty name means the day folder could not be created. MakeFileName has already
            // shown the message, and the display timer stays off.
            if (_simpleRecorder.FileName == string.Empty)
                return;
            _simpleRecorder.SampleRate = _iqProcessor.SampleRate;
            try
            {
                _simpleRecorder.StartRecording();
            }
            catch
            {
                MessageBox.Show("BasebandRecorder: Unable to start recording", "Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // The display timer is enabled only after a successful start. Size display, rollover
            // and stop checks run only then.
            recDisplayTimer.Enabled = true;
        }

        private void RecordStop()
        {
            _simpleRecorder.StopRecording();
            // Turning the display timer off also ends the rollover and low-space checks until the
            // next start.
            recDisplayTimer.Enabled = false;
        }

        /// <summary>
        /// Worked out at each start from the mouse handler. Limiter on: FileLimitInByte. Limiter
        /// off with a left-click: 2 GiB for WAV32Compatible, 4 GiB for WAV32Full, MaxStreamLength
        /// for RF64. Limiter off with a right-click: FileLimitInByte. A format not listed here
        /// keeps the previous value.
        /// </summary>
        private void UpdateMaxFileSize()
        {
            if (FileLimiterEnable)
            {
                _maxFileSize = FileLimitInByte;
            }
            else
            {
                if (!_RecordSingleFile)
                {
                    switch (FileFormat)
                    {
                        case WaveFileFormat.WAV32Compatible:
                            _maxFileSize = 2147483648L;
                            break;
                        case WaveFileFormat.WAV32Full:
                            _maxFileSize = 4294967296L;
                            break;
                        case WaveFileFormat.RF64:
                            _maxFileSize = MaxStreamLength;  // 1TB
                            break;
                    }
                }
                else
                {
                    _maxFileSize = FileLimitInByte;
                }
            }
            _simpleRecorder.MaxFileSize = _maxFileSize;
        }

        /// <summary>
        /// Gui Initialisation
        /// </summary>
        private void InitializeGUI()
        {
            // Stored settings are read as ints and cast to the enums. Defaults are PCM16,
            // WAV32Compatible, the executable's folder, limiter off and a 2 GiB limit.
            SampleFormat = (WavSampleFormat)Utils.GetIntSetting("BasebandRecorder.SampleFormat", (int)WavSampleFormat.PCM16);
            FileFormat = (WaveFileFormat)Utils.GetIntSetting("BasebandRecorder.FileFormat", (int)WaveFileFormat.WAV32Compatible);
            FilePath = Utils.GetStringSetting("BasebandRecorder.WriteFolder", Path.GetDirectoryName(Application.ExecutablePath));
            FileLimiterEnable = Utils.GetBooleanSetting("BasebandRecorder.FileLimiterEnable");
            FileLimitInByte = Utils.GetLongSetting("BasebandRecorder.FileLimit", 2147483648L);
            
            // Ensure that the output path is valid, reset if it is a network path
            if (FilePath.StartsWith(@"\\"))
                FilePath = Path.GetDirectoryName(Application.ExecutablePath);
            // Runs after FilePath and the limiter settings are loaded, because it reads both.
            UpdateMaxFileSize();

            ifLabel.Text = "IQ: " + string.Format("{0:#,0} Hz", _control.RFBandwidth);

            // The stored schedule is a run of "start|end|" strings, as written by SaveSettings. An
            // empty setting leaves TimerEntry null.
            string TimerList = Utils.GetStringSetting("BasebandRecorder.Schedule", null);
            if (string.IsNullOrEmpty(TimerList))
                return;
            TimerEntry = new List<StartTimerEntry>();
            char[] splitChar = { '|' };

            string[] stings = TimerList.Split(splitChar, StringSplitOptions.RemoveEmptyEntries);
            if (stings.Length <= 1)
                return;
            // Fields are read in pairs: index i is a start, and i + 1 is its end. Entries whose
            // start is already past are dropped on load.
            for (int i = 0; i < stings.Length; i += 2)
            {
                if (Convert.ToDateTime(stings[i]) > DateTime.Now)
                    TimerEntry.Add(new StartTimerEntry() { StartTime = Convert.ToDateTime(stings[i]), EndTime = Convert.ToDateTime(stings[i + 1]) });
            }
            timerButton.Text = "Schedule - " + TimerEntry.Count; 
        }

        private void ConfigureGUI()
        {
            // The record button works only while the radio is playing, because the IQ processor
            // delivers no samples otherwise. Configure is locked during recording so settings
            // cannot change under an open file.
            if (_control.IsPlaying)
            {
                recBtn.Enabled = true;
                recBtn.Text = _simpleRecorder.IsRecording ? "Stop" : "Record";
            }
            else
            {
                recBtn.Enabled = false;
                recBtn.Text = "Record";
            }
            configureButton.Enabled = !_simpleRecorder.IsRecording;
        }

        private string MakeFileName()
        {
            // The absolute tuned frequency is used. For example, center 100,000,000 Hz with IF
            // offset -250,000 gives 99750000. A start at 14:03:07 then writes
            // <FilePath>\IQ\yyyy_MM_dd\14-03-07_99750000Hz.wav.
            long frequency = Math.Abs(_control.CenterFrequency + _control.IFOffset);
            const string unit = "Hz";
            string today = DateTime.Now.ToString("yyyy_MM_dd");
            string now = DateTime.Now.ToString("HH-mm-ss");
            
            // A trailing backslash is removed first so the folder is built from the bare base
            // path.
            string basePath = FilePath;
            // To insure no errors in the next step
            if (basePath.EndsWith(@"\"))
                basePath = FilePath.Substring(0, FilePath.Length - 1);
            string dirPath = Path.Combine(basePath, "IQ", today);
            // Remembers the day folder so the Open folder button opens where the latest file went.
            _dailyPath = dirPath;
            // make filename
            string fileName = Path.Combine(dirPath, string.Format("{0}_{1}{2}.wav", now, frequency, unit));
            try
            {
                // CreateDirectory also succeeds when the folder already exists, so this is done
                // for every file. Only a failure aborts the start.
                Directory.CreateDirectory(dirPath);
            }
            catch
            {
                MessageBox.Show("BasebandRecorder: Unable to create directory, recording will be aborted", dirPath, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return string.Empty;
            }
            return fileName;
        }

        /// <summary>
        /// Public entry for the host to stop writing. The null check covers a call made before the
        /// constructor has created the recorder.
        /// </summary>
        public void AbortRecording()
        {
            if (_simpleRecorder == null)
                return;

            _simpleRecorder.StopRecording();
        }

        public void SaveSettings()
        {
            Utils.SaveSetting("BasebandRecorder.WriteFolder", FilePath);
            Utils.SaveSetting("BasebandRecorder.SampleFormat", (int)SampleFormat);
            Utils.SaveSetting("BasebandRecorder.FileFormat", (int)FileFormat);
            Utils.SaveSetting("BasebandRecorder.FileLimiterEnable", FileLimiterEnable);
            Utils.SaveSetting("BasebandRecorder.FileLimit", FileLimitInByte);

            // Each entry becomes "shortdate shorttime|shortdate shorttime|". InitializeGUI reads
            // this back with Convert.ToDateTime. Short time has no seconds, so stored times come
            // back rounded down to the minute.
            if (TimerEntry != null && TimerEntry.Count > 0)
            {
                string str = string.Empty;
                foreach (StartTimerEntry entry in TimerEntry)
                {
                    str += entry.StartTime.ToShortDateString() + " ";
                    str += entry.StartTime.ToShortTimeString() + "|";
                    str += entry.EndTime.ToShortDateString() + " ";
                    str += entry.EndTime.ToShortTimeString() + "|";
                }
                Utils.SaveSetting("BasebandRecorder.Schedule", str);
            }
            else
                Utils.SaveSetting("BasebandRecorder.Schedule", string.Empty);
        }

        /// <summary>
        /// Uses the first character of FilePath as the drive name, so the path must start with a
        /// drive letter; InitializeGUI resets network paths for this reason. Returns -1 when the
        /// drive is not ready. As a side effect it sets the low-space tooltip and colour. For
        /// example, 1,500,000,000 bytes free gives red text and "HDD space is low: 1500 MB".
        /// </summary>
        private long GetTotalFreeSpace()
        {
            DriveInfo driveInfo = new DriveInfo(FilePath.Substring(0, 1).ToString());
            if (driveInfo.IsReady == true)
            {
                long AvailableFreeSpace = driveInfo.AvailableFreeSpace;
                if (AvailableFreeSpace > int.MaxValue)
                {
                    _availToolTip = string.Empty;
                    recTimeMaxLabel.ForeColor = _foreColor;
                }
                else
                {
                    _availToolTip = "HDD space is low: " + (AvailableFreeSpace / 1000000) + " MB";
                    recTimeMaxLabel.ForeColor = Color.Red;
                }
                return AvailableFreeSpace;
            }
            else
                return -1;
        }

        #endregion GUI

        #region GDI

        private void changeColors()
        {
            // Colours are sampled from what is drawn on screen. The method therefore returns early
            // when the form or control is hidden or has zero size, which leaves nothing to sample.
            if (!_isTelerikSDRSharp) { return; }
            // lblNum records which step was reached, so the error message shows where the colour
            // probe failed.
            int lblNum = 0;
            if (ParentForm == null || !ParentForm.Visible || !Visible || Width == 0 || Height == 0)
                return;
            try
            {
                lblNum = 1;
                Color backGroundColor = GetBgColor(0, 0);
                lblNum = 2;
                // A sampled background brightness below 0.5 is treated as a dark theme: light grey
                // text, yellow-green schedule label, and the sampled colour as the back colour.
                // Otherwise system colours and a red schedule label are used.
                if (backGroundColor.GetBrightness() < 0.5)
                {
                    _foreColor = Color.Gainsboro;
                    scheduleLabel.ForeColor = Color.YellowGreen;
                    _backColor = backGroundColor;
                }
                else
                {
                    _foreColor = SystemColors.ControlText;
                    scheduleLabel.ForeColor = Color.Red;
                    _backColor = SystemColors.Control;
                }
                scheduleLabel.BackColor = _backColor;
                var BorderMouseOnColor = Color.Gray;
                lblNum = 3;

                BackColor = _backColor;
                panel1.BackColor = _backColor;
                ifLabel.ForeColor = _foreColor;
                ifLabel.BackColor = _backColor;
                recTimeMaxLabel.ForeColor = _foreColor;
                recTimeMaxLabel.BackColor = _backColor;
                lastRecTimeLabel.ForeColor = _foreColor;
                lastRecTimeLabel.BackColor = _backColor;
                sizeAllLbl.ForeColor = _foreColor;
                sizeAllLbl.BackColor = _backColor;
                dropLabel.ForeColor = _foreColor;
                dropLabel.BackColor = _backColor;

                recBtn.ForeColor = _foreColor;
                recBtn.BackColor = _backColor;
                // Flat buttons get a 1-pixel border and a grey hover colour. The pressed colour
                // matches the background, so the buttons have no pressed highlight.
                recBtn.FlatAppearance.BorderSize = 1;
                recBtn.FlatAppearance.MouseOverBackColor = BorderMouseOnColor;
                recBtn.FlatAppearance.MouseDownBackColor = _backColor;

                openFolderButton.ForeColor = _foreColor;
                openFolderButton.BackColor = _backColor;
                openFolderButton.FlatAppearance.BorderSize = 1;
                openFolderButton.FlatAppearance.MouseOverBackColor = BorderMouseOnColor;
                openFolderButton.FlatAppearance.MouseDownBackColor = _backColor;

                timerButton.ForeColor = _foreColor;
                timerButton.BackColor = _backColor;
                timerButton.FlatAppearance.BorderSize = 1;
                timerButton.FlatAppearance.MouseOverBackColor = BorderMouseOnColor;
                timerButton.FlatAppearance.MouseDownBackColor = _backColor;

                configureButton.ForeColor = _foreColor;
                configureButton.BackColor = _backColor;
                configureButton.FlatAppearance.BorderSize = 1;
                configureButton.FlatAppearance.MouseOverBackColor = BorderMouseOnColor;
                configureButton.FlatAppearance.MouseDownBackColor = _backColor;
            }
            catch (Exception ex)
            {
                MessageBox.Show("BaseBandRecorder: Looks like there is a problem figuring out the plug-in colors [" + lblNum + "]" + "\n\n " + ex.Message, "ALERT", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Draws the control into a 1×1 bitmap and returns that single pixel. A point outside the
        /// control's size returns black without drawing.
        /// </summary>
        public Color GetBgColor(int x, int y)
        {
            const int sizescreen = 1;
            if (Width < x + sizescreen || Height < y + sizescreen)
                return Color.Black;

            Bitmap bmp = new Bitmap(sizescreen, sizescreen);
            DrawToBitmap(bmp, new Rectangle(x, y, sizescreen, sizescreen));
            return bmp.GetPixel(0, 0);
        }

        #endregion

        #region Event Handlers

        void PropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Radio start and stop change whether the record button can be used, so the GUI is
                // refreshed for both.
                case "StartRadio":
                    ConfigureGUI();
                    break;
                case "StopRadio":
                    // An open recording is stopped when the radio stops, because no more samples
                    // will arrive.
                    if (_simpleRecorder.IsRecording)
                        RecordStop();

                    ConfigureGUI();
                    break;
                case "ThemeIsDark":
                    changeColors();
                    break;
            }
        }

        private void RecBtn_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Handled on mouse-up rather than Click, because a Button's Click is not raised for the
        /// right button. Left starts a rolling multi-file session and right starts a single capped
        /// file. Any other button keeps the previous mode.
        /// </summary>
        private void recBtn_MouseUp(object sender, MouseEventArgs e)
        {
            if (!_simpleRecorder.IsRecording)
            {
                if (e.Button == MouseButtons.Left)
                    _RecordSingleFile = false;
                if (e.Button == MouseButtons.Right)
                    _RecordSingleFile = true;
                UpdateMaxFileSize();
                // Session counters are reset only here, at a user or command start, so rollovers
                // inside a session keep adding to them.
                _sessionRecFileCount = 1;
                lastRecTimeLabel.Text = "Total: 00h:00m.00s";
                _sessionTotalSeconds = 0;
                // Free space is read fresh and also stored, so the first display tick does not act
                // on a stale value. -1 (drive not ready) fails the same threshold test, but gets
                // its own message.
                long freeSpace = _availHddSpace = GetTotalFreeSpace();
                if (freeSpace < MIN_ALLOWED_HDD_REMAIN)
                {
                    if (freeSpace == -1)
                        MessageBox.Show("BaseBandRecorder: There was an unexpected error detecting the drives HDD space to start recording\n" +
                            "Check the selected base folder", "ALERT", MessageBoxButtons.OK);
                    else
                        MessageBox.Show("BaseBandRecorder: You do not have enough HDD space to start recording", "ALERT", MessageBoxButtons.OK);
                    return;
                }
                else
                    RecordStart();
            }
            else
            {
                // Clears single-file mode so the next command or schedule start is a multi-file
                // session.
                _RecordSingleFile = false;
                RecordStop();
                lastRecTimeLabel.Text = "Total: " + _lastRecTime;

            }
            ConfigureGUI();
            // Every path through here returns the time label to the session Total view.
            _showCurrentDuration = false;
        }

        private void recBtn_MouseEnter(object sender, EventArgs e)
        {
            // For example, FileLimitInByte 2147483648 × BytesToMb gives "2,048 MB".
            toolTip1.SetToolTip(recBtn, "Right click to only record single " + string.Format("{0:#,0}", FileLimitInByte * BytesToMb) + " MB file");
        }

        private void recBtn_MouseLeave(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(recBtn, string.Empty);
        }

        // For Custom Buton control from Telerik SDRSharp
        private void recBtn_Paint(object sender, PaintEventArgs e)
        {
            // Only the themed host gets this custom painting. Otherwise the default button drawing
            // is left as is.
            if (!_isTelerikSDRSharp) { return; }
            Button btn = (Button)sender;
            // This rectangle marks where the focus rectangle would be drawn. If the
            // control has a flat border, move the focus rectangle by the border size.
            // Otherwise move the focus rectangle 3 pixels from the control's edges.
            Rectangle focusRect = btn.ClientRectangle;
            // A flat button with BorderSize 1 gives -1, so the 103×23 client area shrinks to
            // 101×21 and the border stays visible. A non-flat button is shrunk by 3 on each side.
            int focusOffset = btn.FlatStyle == FlatStyle.Flat ? (btn.FlatAppearance.BorderSize * -1) : 0;
            if (focusOffset == 0)
                focusRect.Inflate(-3, -3);
            else
                focusRect.Inflate(focusOffset, focusOffset);

            // Only a disabled button is overpainted: its face is filled with its back colour, then
            // its text is drawn greyed on top. Enabled buttons keep their default rendering.
            using (SolidBrush backBrush = new SolidBrush(btn.BackColor))            // Fill the rectangle with the button's background color
                if (!btn.Enabled)
                    e.Graphics.FillRectangle(backBrush, focusRect);

            // Draw the disabled string in the button font centered in the focus rectangle.
            using (StringFormat sf = new StringFormat())
            {
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;
                if (btn.Enabled)
                    return;
                ControlPaint.DrawStringDisabled(e.Graphics, btn.Text, btn.Font, SystemColors.Control, focusRect, sf);
            }
        }

        /// <summary>
        /// Opens the first folder that exists: the last day folder, &lt;base&gt;\IQ, the base
        /// folder, then the executable's folder. _dailyPath is updated to the folder opened, so the
        /// tooltip shows the same folder.
        /// </summary>
        private void OpenFolderButton_Click(object sender, EventArgs e)
        {
            string _BasePath = FilePath;
            // To insure no errors in the next step
            if (_BasePath.EndsWith(@"\"))
                _BasePath = FilePath.Substring(0, FilePath.Length - 1);

            if (Directory.Exists(_dailyPath))
                Process.Start("explorer.exe", _dailyPath);
            else if (Directory.Exists(Path.Combine(_BasePath, "IQ")))
            {
                _dailyPath = Path.Combine(_BasePath, "IQ");
                Process.Start("explorer.exe", Path.Combine(_BasePath, "IQ"));
            }
            else if (Directory.Exists(_BasePath))
            {
                _dailyPath = _BasePath;
                Process.Start("explorer.exe", _BasePath);
            }
            else
            {
                _dailyPath = Path.GetDirectoryName(Application.ExecutablePath);
                Process.Start("explorer.exe", Path.GetDirectoryName(Application.ExecutablePath));
            }
        }

        private void openFolderButton_MouseEnter(object sender, EventArgs e)
        {
            // _dailyPath is set whenever FilePath is set, so FilePath is shown only if the daily
            // path was empty.
            if (_dailyPath == string.Empty)
                toolTip1.SetToolTip(openFolderButton, FilePath);
            else
                toolTip1.SetToolTip(openFolderButton, _dailyPath);
        }

        private void openFolderButton_MouseLeave(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(openFolderButton, string.Empty);
        }

        /// <summary>
        /// Same painting as recBtn_Paint: a disabled button on the themed host gets its face filled
        /// and its text greyed.
        /// </summary>
        private void openFolderButton_Paint(object sender, PaintEventArgs e)
        {
            if (!_isTelerikSDRSharp) { return; }
            Button btn = (Button)sender;
            // This rectangle marks where the focus rectangle would be drawn. If the
            // control has a flat border, move the focus rectangle by the border size.
            // Otherwise move the focus rectangle 3 pixels from the control's edges.
            Rectangle focusRect = btn.ClientRectangle;
            int focusOffset = btn.FlatStyle == FlatStyle.Flat ? (btn.FlatAppearance.BorderSize * -1) : 0;
            if (focusOffset == 0)
                focusRect.Inflate(-3, -3);
            else
                focusRect.Inflate(focusOffset, focusOffset);

            using (SolidBrush backBrush = new SolidBrush(btn.BackColor))            // Fill the rectangle with the button's background color
                if (!btn.Enabled)
                    e.Graphics.FillRectangle(backBrush, focusRect);

            // Draw the disabled string in the button font centered in the focus rectangle.
            using (StringFormat sf = new StringFormat())
            {
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;
                if (btn.Enabled)
                    return;
                ControlPaint.DrawStringDisabled(e.Graphics, btn.Text, btn.Font, SystemColors.Control, focusRect, sf);
            }
        }

        /// <summary>
        /// The dialog is given this panel and edits TimerEntry through it. After it closes, the
        /// count on the button is refreshed and colours are reapplied.
        /// </summary>
        private void TimerButton_Click(object sender, EventArgs e)
        {
            DialogEditTimer formEraseTimer = new DialogEditTimer(this);
            formEraseTimer.ShowDialog();

            if (TimerEntry == null)
                timerButton.Text = "Schedule - 0";
            else
                timerButton.Text = "Schedule - " + TimerEntry.Count;
            changeColors();
        }

        /// <summary>
        /// Same disabled-button painting as the other buttons, for the schedule button.
        /// </summary>
        private void timerButton_Paint(object sender, PaintEventArgs e)
        {
            if (!_isTelerikSDRSharp) { return; }
            Button btn = (Button)sender;
            // This rectangle marks where the focus rectangle would be drawn. If the
            // control has a flat border, move the focus rectangle by the border size.
            // Otherwise move the focus rectangle 3 pixels from the control's edges.
            Rectangle focusRect = btn.ClientRectangle;
            int focusOffset = btn.FlatStyle == FlatStyle.Flat ? (btn.FlatAppearance.BorderSize * -1) : 0;
            if (focusOffset == 0)
                focusRect.Inflate(-3, -3);
            else
                focusRect.Inflate(focusOffset, focusOffset);

            using (SolidBrush backBrush = new SolidBrush(btn.BackColor))            // Fill the rectangle with the button's background color
                if (!btn.Enabled)
                    e.Graphics.FillRectangle(backBrush, focusRect);

            // Draw the disabled string in the button font centered in the focus rectangle.
            using (StringFormat sf = new StringFormat())
            {
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;
                if (btn.Enabled)
                    return;
                ControlPaint.DrawStringDisabled(e.Graphics, btn.Text, btn.Font, SystemColors.Control, focusRect, sf);

            }
        }




        /// <summary>
        /// Shows the low-space warning set by GetTotalFreeSpace. The tooltip is empty when space is
        /// ample.
        /// </summary>
        private void recTimeMaxLabel_MouseEnter(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(recTimeMaxLabel, _availToolTip);
        }

        private void recTimeMaxLabel_MouseLeave(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(recTimeMaxLabel, string.Empty);
        }

        /// <summary>
        /// A click toggles between session Total and Current file time, but only during a recording
        /// that has rolled over at least once. Otherwise it returns to Total.
        /// </summary>
        private void lastRecTimeLabel_Click(object sender, EventArgs e)
        {
            if (_simpleRecorder.IsRecording && _sessionRecFileCount > 1)
                _showCurrentDuration = !_showCurrentDuration;
            else
                _showCurrentDuration = false;
        }

        /// <summary>
        /// Modal, so the panel waits until the dialog closes. The dialog is given this panel to
        /// read and change its settings.
        /// </summary>
        private void ConfigureButton_Click(object sender, EventArgs e)
        {
            DialogConfigure formConfigure = new DialogConfigure(this);
            formConfigure.ShowDialog();
        }

        // For Custom Buton control from Telerik SDRSharp
        private void ConfigureButton_Paint(object sender, PaintEventArgs e)
        {
            if (!_isTelerikSDRSharp) { return; }
            Button btn = (Button)sender;
            // This rectangle marks where the focus rectangle would be drawn. If the
            // control has a flat border, move the focus rectangle by the border size.
            // Otherwise move the focus rectangle 3 pixels from the control's edges.
            Rectangle focusRect = btn.ClientRectangle;
            int focusOffset = btn.FlatStyle == FlatStyle.Flat ? (btn.FlatAppearance.BorderSize * -1) : 0;
            if (focusOffset == 0)
                focusRect.Inflate(-3, -3);
            else
                focusRect.Inflate(focusOffset, focusOffset);

            using (SolidBrush backBrush = new SolidBrush(btn.BackColor))            // Fill the rectangle with the button's background color
                if (!btn.Enabled)
                    e.Graphics.FillRectangle(backBrush, focusRect);

            // Draw the disabled string in the button font centered in the focus rectangle.
            using (StringFormat sf = new StringFormat())
            {
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;
                if (btn.Enabled)
                    return;
                ControlPaint.DrawStringDisabled(e.Graphics, btn.Text, btn.Font, SystemColors.Control, focusRect, sf);
            }
        }

        private void RecordingPanel_Load(object sender, EventArgs e)
        {
            // Colours can only be sampled once the control is shown, so recolouring runs on Load
            // and again on each visibility change.
            changeColors();
            sheduleTimer.Enabled = true;
        }

        private void RecordingPanel_VisibleChanged(object sender, EventArgs e)
        {
            changeColors();
        }

        private void RecDisplayTimer_Tick(object sender, EventArgs e)
        {
            //Updates the File-size output window & force the window to stop recording when the file-size limit is met
            double totalMB = _simpleRecorder.BytesWritten * BytesToMb;
            string sessionCount = _sessionRecFileCount > 1 ? "(" + _sessionRecFileCount + ")" : "";
            // Above 4096 MB the size is shown in GB to 3 decimals. For example, 5000 MB shows
            // "4.883 GB"; smaller sizes show MB to 2 decimals.
            if (totalMB > 4096)
                sizeAllLbl.Text = "Write:  " + string.Format("{0:f3} GB {1}", totalMB / 1024, sessionCount);
            else
                sizeAllLbl.Text = "Write:  " + string.Format("{0:f2} MB {1}", totalMB, sessionCount);

            // Three checks follow in order: a write error reported by the recorder, low disk
            // space, and a full file. The first two end the session.
            if (_simpleRecorder.AbortRecording) // IF error writing to file for some reason - stop the recording
            {
                RecordStop();
                ConfigureGUI();
                _showCurrentDuration = false;
            }

            // _availHddSpace is refreshed every 333 ms by the schedule tick. The display tick only
            // reads it.
            if (_availHddSpace < MIN_ALLOWED_HDD_REMAIN) // MIN_ALLOWED_HDD_SIZE = 10MB
            {
                RecordStop();
                ConfigureGUI();
                _showCurrentDuration = false;
                MessageBox.Show("BaseBandRecorder: You do not have enough HDD space to continue recording", "ALERT", MessageBoxButtons.OK);
            }
            // Rollover: the full file is closed and a new one opened with a fresh timestamp name.
            // The count goes up, and the finished file's seconds (last worked out by the schedule
            // tick) join the session total. In single-file mode the session ends instead.
            if (_simpleRecorder.IsStreamFull)
            {
                RecordStop();
                if (!_RecordSingleFile)
                {
                    RecordStart();
                    _sessionRecFileCount += 1;
                    _sessionTotalSeconds += _secsElapsed;
                }
                else
                {
                    ConfigureGUI();
                    _showCurrentDuration = false;
                }
            }

            // Buffer usage is clamped to the progress bar's range, since setting Value outside
            // Minimum–Maximum throws.
            int usage = _simpleRecorder.BufferUsage;
            if (usage > progressBar.Maximum)
                usage = progressBar.Maximum;
            if (usage < progressBar.Minimum)
                usage = progressBar.Minimum;

            progressBar.Value = usage;
            dropLabel.Text = "Dropped buffers: " + _simpleRecorder.LostBuffers;
        }

        /// <summary>
        /// Runs every 333 ms whether or not a recording is active. It does three jobs: the disk and
        /// time estimates, the Total/Current label rotation, and the schedule checks. With no
        /// sample rate yet, it stops after the IQ label.
        /// </summary>
        private void SheduleTimer_Tick(object sender, EventArgs e)
        {
            if (_iqProcessor != null && _iqProcessor.SampleRate > 0)
                ifLabel.Text = "IQ: " + string.Format("{0:#,0} Hz", _iqProcessor.SampleRate);
            if (_iqProcessor.SampleRate == 0)
                return;

            // PCM16 gives 16 bits and Float32 gives 32; any other format is counted as 8 bits.
            int bitsPerSample = 8;
            if (SampleFormat == WavSampleFormat.PCM16)
                bitsPerSample = 16;
            if (SampleFormat == WavSampleFormat.Float32)
                bitsPerSample = 32;
            //Data size for recording length estimation
            double bytesPerSec = bitsPerSample * 2 / 8 * _iqProcessor.SampleRate;
            long totalAvailCapacity = GetTotalFreeSpace();
            _availHddSpace = totalAvailCapacity;
            // The 10,000,000-byte reserve that stops a recording is taken off first, so the
            // estimate covers only usable space.
            totalAvailCapacity -= MIN_ALLOWED_HDD_REMAIN; // Allow for the amount of space the hard drive must be able to support in case of a fail
            if (!FileLimiterEnable)
            {
                // The free space is capped at one file's size limit, so the label shows the time
                // per file, not the time the whole disk would last.
                switch (FileFormat)
                {
                    case WaveFileFormat.WAV32Compatible:
                        totalAvailCapacity = totalAvailCapacity > int.MaxValue ? int.MaxValue : totalAvailCapacity;
                        break;
                    case WaveFileFormat.WAV32Full:
                        totalAvailCapacity = totalAvailCapacity > 4294967295 ? 4294967295 : totalAvailCapacity;
                        break;
                    case WaveFileFormat.RF64:
                        totalAvailCapacity = totalAvailCapacity > 1073741823999 ? MaxStreamLength : totalAvailCapacity;
                        break;
                }
            }
            else
            {
                totalAvailCapacity = totalAvailCapacity > FileLimitInByte - 1 ? FileLimitInByte : totalAvailCapacity;
            }
            if (_RecordSingleFile)
                totalAvailCapacity = totalAvailCapacity > FileLimitInByte - 1 ? FileLimitInByte : totalAvailCapacity;
            // For example, the 2,147,483,647-byte WAV32Compatible cap at 8,192,000 bytes/s gives
            // 262 s, shown as 00h:04m.22s.
            int secondsPerFile = (int)(totalAvailCapacity / bytesPerSec);
            _secsElapsed = (int)(_simpleRecorder.BytesWritten / bytesPerSec);

            _delayCycle += 1;
            // After a rollover, the time label switches between Total and Current every 12 ticks.
            // The counter wraps at 12 whether or not a switch happens.
            if (_sessionRecFileCount > 1 && _simpleRecorder.IsRecording && _delayCycle == 12)
                _showCurrentDuration = !_showCurrentDuration;
            if (_delayCycle == 12)
                _delayCycle = 0;

            TimeSpan maxFileRecTime = TimeSpan.FromSeconds(secondsPerFile);
            TimeSpan curFileRecTime = TimeSpan.FromSeconds(_secsElapsed);
            // The session total is the current file plus all earlier files. This is the value
            // captured in _lastRecTime for display after a stop.
            TimeSpan outputTime = TimeSpan.FromSeconds(_secsElapsed + _sessionTotalSeconds);
            string outputTimeStr = string.Empty;
            string curFileOutputTime = string.Empty;
            string maxFileOutputTime = string.Empty;
            // Days in time Sample -   hrs, min, sec 
            if (maxFileRecTime.Days > 0)
                outputTimeStr = string.Format("{0:D2}d:{1:D2}h:{2:D2}m.{3:D2}s", maxFileRecTime.Days, maxFileRecTime.Hours, maxFileRecTime.Minutes, maxFileRecTime.Seconds);
            else
                outputTimeStr = string.Format("{0:D2}h:{1:D2}m.{2:D2}s", maxFileRecTime.Hours, maxFileRecTime.Minutes, maxFileRecTime.Seconds);
            if (curFileRecTime.Days > 0)
                curFileOutputTime = string.Format("{0:D2}d:{1:D2}h:{2:D2}m.{3:D2}s", curFileRecTime.Days, curFileRecTime.Hours, curFileRecTime.Minutes, curFileRecTime.Seconds);
            else
                curFileOutputTime = string.Format("{0:D2}h:{1:D2}m.{2:D2}s", curFileRecTime.Hours, curFileRecTime.Minutes, curFileRecTime.Seconds);
            if (outputTime.Days > 0)
                maxFileOutputTime = string.Format("{0:D2}d:{1:D2}h:{2:D2}m.{3:D2}s", outputTime.Days, outputTime.Hours, outputTime.Minutes, outputTime.Seconds);
            else
                maxFileOutputTime = string.Format("{0:D2}h:{1:D2}m.{2:D2}s", outputTime.Hours, outputTime.Minutes, outputTime.Seconds);

            if (_simpleRecorder.IsRecording && !_showCurrentDuration)
                _lastRecTime = maxFileOutputTime;

            // The max-time label is always refreshed. The Total or Current label changes only
            // while recording, so after a stop it keeps what the stop handler wrote.
            recTimeMaxLabel.Text = _iqProcessor.SampleRate > 0 ? "Max file REC time: " + outputTimeStr : "Max REC time: 0";
            if (_simpleRecorder.IsRecording && !_showCurrentDuration)
                lastRecTimeLabel.Text = "Total: " + maxFileOutputTime;
            else if (_simpleRecorder.IsRecording && _showCurrentDuration)
                lastRecTimeLabel.Text = "Current: " + curFileOutputTime;

            //Timer call out caller
            if (TimerEntry == null)
                return;
            _delayFlash += 1;
            // The schedule label blinks every second tick (about 0.67 s) while recording. This
            // runs only once a schedule list exists.
            if (_simpleRecorder.IsRecording && _delayFlash >= 2)
            {
                scheduleLabel.Visible = !scheduleLabel.Visible;
                _delayFlash = 0;
            }

            // The list is walked backwards so RemoveAt does not shift entries still to be visited.
            for (int i = TimerEntry.Count - 1; i >= 0; i--)
            {
                StartTimerEntry entry = TimerEntry[i];
                // A due start is acted on only when nothing is recording. If the radio is not
                // playing, the entry is dropped, since a recording cannot start without samples.
                if (entry.StartTime <= DateTime.Now && !_simpleRecorder.IsRecording)
                {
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
                        continue;
                    }
                }
                // A passed end time stops any recording in progress, whether or not this entry
                // started it, and removes the entry.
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
            // The button shows the entries left after due ones have been removed.
            timerButton.Text = "Schedule - " + TimerEntry.Count;
        }

        #endregion Event Handlers
    }
}
