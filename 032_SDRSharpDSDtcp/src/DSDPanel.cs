/*
 * Hosts an SDR# side panel that launches an external DSD decoder program and runs a Player, built
 * on the host's audio processor, on a TCP port alongside it. The start button checks for Pack.dll,
 * then StartDSD optionally adjusts squelch, detector and bandwidth, launches the program and
 * starts the Player. Stopping, whether from the button or from the process exiting, goes through
 * StopDSD. A list of DigitalEntry frequencies, saved to an XML file, decides whether the Player is
 * muted when the host tunes, and the two mute check boxes both follow and edit that list. Settings
 * are read in the constructor and written by StoreSettings under matching DSDtcp keys. When the
 * host exposes a ThemeIsDark property, the panel samples its own background to choose light or
 * dark colors and custom-paints group boxes and disabled controls.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using SDRSharp.Radio;
using SDRSharp.Common;
using SDRSharp.DSD;

namespace SDRSharp.DSDtcp
{
    public partial class DSDPanel : UserControl
    {
        /// <summary>
        /// ProductVersion comes from the assembly's version information, so the text changes with
        /// each build's version.
        /// </summary>
        public string PluginVersion
        {
            get { return "DSD TCP - v" + ProductVersion; }
        }

        /// <summary>
        /// Used only when no DSDtcp.Arguments setting is saved; it contains 20011, the same number
        /// as the default TcpPort, but the two are read and saved separately, so changing one
        /// leaves the other as it is.
        /// </summary>
        public string DefaultArguments = " -v2 -O NUL -I0 -i20011 -o2 -g0 -u3 -dr0 -dh0 -ds64 -dd10 -dv20 -M15 -fa -UA50 -UI50 -weh15 -wch15";
        /// <summary>
        /// Appended after DsdArguments on the command line; used only when no DSDtcp.AuxArguments
        /// setting is saved.
        /// </summary>
        public string DefaultAuxArguments = "-wsl10.10 -wss200.300 -wsp100 -wel50.50 -wes400.500 -wcl90.90";

        /// <summary>
        /// The running decoder, kept so StopDSD can kill it; set by StartDSD and cleared to null
        /// after a kill.
        /// </summary>
        private Process _dsdProcessX;
        private ProcessStartInfo _dsdProcess;
        private readonly SettingsPersister _settingsPersister;
        /// <summary>
        /// Frequencies the user marked as muted; loaded from and saved back to the XML file,
        /// matched by exact equality, and kept free of duplicates by AddFrequencyToEntries.
        /// </summary>
        private List<DigitalEntry> _entries;
        /// <summary>
        /// Last frequency read by FrequencyChanged while running; the add, delete and always-mute
        /// paths compare against this value, not the live host frequency.
        /// </summary>
        private long _frequency;
        private AudioProcessor _audioProcessor;
        private ISharpControl _control;
        private Player _player;
        /// <summary>
        /// True between a successful StartDSD and StopDSD; it gates the mute controls and frequency
        /// tracking.
        /// </summary>
        private bool _playerIsStarted;

        /// <summary>
        /// Public so DialogConfigure, which is given this panel, can read and set them; StartDSD
        /// joins the two with spaces.
        /// </summary>
        public string DsdArguments;
        public string DsdAuxArguments;

        /// <summary>
        /// Full path of the decoder executable; StartDSD derives the working folder by trimming its
        /// last 12 characters.
        /// </summary>
        public string DsdPath;
        public int TcpPort;
        public bool AlwaysMute;
        public bool DisableSquelchOnDdsStart;
        public bool SetNfmBwOnDdsStart;
        public int BwOnDsdStart;

        /// <summary>
        /// Set by the process Exited event, which .NET raises off the UI thread, and polled by
        /// DisplayTimer_Tick so StopDSD runs on the UI thread.
        /// </summary>
        private bool _needStop;
        /// <summary>
        /// Raised around programmatic changes to muteCheckBox so its handler updates the player's
        /// mute without editing or saving the frequency list.
        /// </summary>
        private bool _automaticChangedFrequency;

        private Color _foreColor = SystemColors.ControlText;
        private Color _backColor = SystemColors.Control;
        private bool _isPackDLLSeen = false;
        /// <summary>
        /// True only when the host control exposes ThemeIsDark; every custom color and paint
        /// routine returns early when it is false.
        /// </summary>
        private bool _isTelerikSDRSharp = false;

        ///////////////////////////////////////
        // SDR# Setup Methods
        ///////////////////////////////////////

        // Constructor
        /////////////////////////////////////////////
        public DSDPanel(AudioProcessor audioProcessor, ISharpControl control)
        {
            InitializeComponent();

            _audioProcessor = audioProcessor;
            _control = control;

            // See if this is a Themed SDR#
            Type controlType = _control.GetType();
            // Looked up by reflection so the panel works whether or not the host type has this
            // property.
            System.Reflection.PropertyInfo pi = controlType.GetProperty("ThemeIsDark");
            if (pi != null)
            {
                _isTelerikSDRSharp = true;
            }

            _control.PropertyChanged += PropertyChangedHandler;

            // The same file name LinkLabel1_LinkClicked opens in Notepad.
            _settingsPersister = new SettingsPersister("digital_frequencies_tcp.xml");
            _entries = _settingsPersister.ReadStoredFrequencies();
            // Created before the gain and always-mute settings below, because both
            // VolumeTrackBar_Scroll and the mute check box handler write to _player.
            _player = new Player(_audioProcessor);

            TcpPort = Utils.GetIntSetting("DSDtcp.Port", 20011);
            DsdArguments = Utils.GetStringSetting("DSDtcp.Arguments", DefaultArguments);
            DsdAuxArguments = Utils.GetStringSetting("DSDtcp.AuxArguments", DefaultAuxArguments);
            // Defaults to DSDPlus.exe in a dsd folder beside the host executable.
            DsdPath = Utils.GetStringSetting("DSDtcp.Path", Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "dsd", "DSDPlus.exe"));
            volumeTrackBar.Value = Utils.GetIntSetting("DSDtcp.Gain", 0);
            // Setting Value in code does not raise Scroll, so the handler is called directly to
            // push the stored gain into the player.
            VolumeTrackBar_Scroll(null, null);
            AlwaysMute = Utils.GetBooleanSetting("DSDtcp.AlwaysMute", false);
            // When true this raises alwaysMuteCheckBox_CheckedChanged, which checks muteCheckBox
            // under the automatic-change guard, muting the player without touching the saved list.
            alwaysMuteCheckBox.Checked = AlwaysMute;
            DisableSquelchOnDdsStart = Utils.GetBooleanSetting("DSDtcp.DisableSquelch", false);
            SetNfmBwOnDdsStart = Utils.GetBooleanSetting("DSDtcp.SetNfmBwOnDdsStart", false);

            BwOnDsdStart = Utils.GetIntSetting("DSDtcp.BwOnDsdStart", 12500);

            // Runs last so the enabled states reflect the stopped player, overriding the
            // muteCheckBox.Enabled value set by the always-mute handler above.
            EnableControls();
        }

        /////////////////////////////////////////////
        // Theme methods
        /////////////////////////////////////////////

        private void changeColors()
        {
            // Records which step was running so the error dialog can report it.
            int whr = 0;

            if (!_isTelerikSDRSharp)
            {
                return;
            }

            // Sampling a pixel needs a rendered control of non-zero size, so theming waits until
            // Load or VisibleChanged find the panel visible.
            if (ParentForm == null || !ParentForm.Visible || !this.Visible || this.Width == 0 || this.Height == 0)
            {
                return;
            }

            try
            {
                whr = 1;
                Color backBorderColor = GetBgColor(0, 0);

                whr = 2;
                // A corner pixel below half brightness is taken as a dark theme: light text, that
                // sampled color as background and a green link; otherwise system colors are
                // restored.
                if (backBorderColor.GetBrightness() < .5)
                {
                    _foreColor = Color.Gainsboro;
                    _backColor = backBorderColor;
                    linkLabel1.LinkColor = Color.YellowGreen;
                }
                else
                {
                    _foreColor = SystemColors.ControlText;
                    _backColor = SystemColors.Control;
                    linkLabel1.LinkColor = Color.Blue;
                }
                Color flatAbove_Color = Color.Gray;

                whr = 3;
                BackColor = _backColor;

                muteCheckBox.ForeColor = _foreColor;
                muteCheckBox.BackColor = _backColor;
                muteCheckBox.FlatStyle = FlatStyle.Standard;

                alwaysMuteCheckBox.ForeColor = _foreColor;
                alwaysMuteCheckBox.BackColor = _backColor;
                alwaysMuteCheckBox.FlatStyle = FlatStyle.Standard;

                startDSDButton.ForeColor = _foreColor;
                startDSDButton.BackColor = _backColor;
                startDSDButton.FlatAppearance.BorderSize = 1;
                startDSDButton.FlatAppearance.MouseOverBackColor = flatAbove_Color;
                startDSDButton.FlatAppearance.MouseDownBackColor = _backColor;

                configureButton.ForeColor = _foreColor;
                configureButton.BackColor = _backColor;
                configureButton.FlatAppearance.BorderSize = 1;
                configureButton.FlatAppearance.MouseOverBackColor = flatAbove_Color;
                configureButton.FlatAppearance.MouseDownBackColor = _backColor;

                label1.ForeColor = _foreColor;
                label1.BackColor = _backColor;

                label2.ForeColor = _foreColor;
                label2.BackColor = _backColor;

                label3.ForeColor = _foreColor;
                label3.BackColor = _backColor;

                disbalanceLabel.ForeColor = _foreColor;
                disbalanceLabel.BackColor = _backColor;

                // CreateGraphics draws once immediately; the groupBox Paint handlers redraw with
                // the same colors on later repaints.
                DrawGroupBox(groupBox1, groupBox1.CreateGraphics(), _foreColor, Color.Gray);
                DrawGroupBox(groupBox2, groupBox2.CreateGraphics(), _foreColor, Color.Gray);
            }
            catch (Exception ex)
            {
                MessageBox.Show("DSD Interface: Looks like there is a problem figuring out the plug-in colors [" + whr + "]\n\n " + ex.Message, "ALERT", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Renders the one-pixel region at (x, y) into a bitmap with DrawToBitmap and reads that
        /// pixel back; changeColors samples (0, 0).
        /// </summary>
        private Color GetBgColor(int x, int y)
        {

            // Get the back color of the pixel at x,y
            int ONE_PIXEL = 1;

            // Form isn't visible when we're trying to get a color.
            if ((Width < (x + ONE_PIXEL)) || (Height < (y + ONE_PIXEL)))
            {
                // A point outside the control, including any point of a zero-sized control, yields
                // black, which changeColors would treat as dark.
                return Color.Black;
            }

            // Create a bitmap
            Bitmap bmp = new Bitmap(ONE_PIXEL, ONE_PIXEL);

            // Render the part of the form we want to the bitmap
            DrawToBitmap(bmp, new Rectangle(x, y, ONE_PIXEL, ONE_PIXEL));

            // return the sample pixel's color
            return bmp.GetPixel(0, 0);
        }

        ///////////////////////////////////////
        // Utility Methods
        ///////////////////////////////////////


        public void StoreSettings()
        {
            // Writes the same keys the constructor reads; the gain is saved as the track bar
            // position, not the player's cubed value.
            Utils.SaveSetting("DSDtcp.Port", TcpPort);
            Utils.SaveSetting("DSDtcp.Path", DsdPath);
            Utils.SaveSetting("DSDtcp.Arguments", DsdArguments);
            Utils.SaveSetting("DSDtcp.AuxArguments", DsdAuxArguments);
            Utils.SaveSetting("DSDtcp.Gain", volumeTrackBar.Value);
            Utils.SaveSetting("DSDtcp.AlwaysMute", AlwaysMute);
            Utils.SaveSetting("DSDtcp.DisableSquelch", DisableSquelchOnDdsStart);
            Utils.SaveSetting("DSDtcp.SetNfmBwOnDdsStart", SetNfmBwOnDdsStart);
            Utils.SaveSetting("DSDtcp.BwOnDsdStart", BwOnDsdStart);
            _settingsPersister.PersistStoredFrequencies(_entries);
        }

        /////////////////////////////////////
        // Build the GUI
        ////////////////////////////////////

        private void EnableControls()
        {
            // The per-frequency box is usable only while running and not overridden by
            // always-mute; the always-mute box only while running.
            muteCheckBox.Enabled = _playerIsStarted && !AlwaysMute;
            alwaysMuteCheckBox.Enabled = _playerIsStarted;
        }

        /// <summary>
        /// Chooses the mute state for the newly tuned frequency: always-mute wins, then a match in
        /// _entries, and both set the box under the guard so nothing is saved. Example: tuning to a
        /// stored frequency checks the box, which only sets _player.Mute to true.
        /// </summary>
        private void FrequencyChanged()
        {
            if (!_playerIsStarted)
            {
                return;
            }
            _frequency = _control.Frequency;
            if (AlwaysMute)
            {
                _automaticChangedFrequency = true;
                muteCheckBox.Checked = true;
                _automaticChangedFrequency = false;
                return;
            }

            foreach (DigitalEntry entry in _entries)
            {
                if (entry.Frequency == _frequency)
                {
                    _automaticChangedFrequency = true;
                    muteCheckBox.Checked = true;
                    _automaticChangedFrequency = false;
                    return;
                }
            }
            // This change is not guarded, so if the box was checked its handler calls
            // DelFrequencyFromEntries, which finds no match here, and then saves the list.
            muteCheckBox.Checked = false;
        }

        /// <summary>
        /// Adds _frequency only if absent, so checking the box twice for one frequency stores a
        /// single entry.
        /// </summary>
        private void AddFrequencyToEntries()
        {
            foreach (DigitalEntry entry in _entries)
            {
                if (entry.Frequency == _frequency)
                {
                    return;
                }
            }

            _entries.Add(new DigitalEntry { Frequency = _frequency });
        }

        private void DelFrequencyFromEntries()
        {
            if (_entries.Count <= 0)
            {
                return;
            }

            foreach (DigitalEntry entry in _entries)
            {
                if (entry.Frequency == _frequency)
                {
                    _entries.Remove(entry);
                    // Leaving the loop right after Remove matters: continuing a foreach over a
                    // List after changing it throws InvalidOperationException. Only the first
                    // match is removed.
                    break;
                }
            }
        }

        private void StartDSD()
        {
            try
            {
                if (!File.Exists(DsdPath))
                {
                    MessageBox.Show("Error:\n Please set DSD+ program location in 'Configure'");
                    return;
                }

                // These host settings are changed before the decoder launches, and StopDSD does
                // not restore them.
                if (DisableSquelchOnDdsStart)
                {
                    _control.SquelchEnabled = false;
                }
                if (SetNfmBwOnDdsStart)
                {
                    _control.DetectorType = DetectorType.NFM;
                    _control.FilterBandwidth = BwOnDsdStart;
                }

                // For a path ending in \DSDPlus.exe, the twelve removed characters are that file
                // name plus its separator, leaving the folder it sits in.
                string dirPath = DsdPath.Remove(DsdPath.Length - 12);

                _dsdProcess = new ProcessStartInfo();

                _dsdProcess.UseShellExecute = true;
                _dsdProcess.WorkingDirectory = dirPath;
                // The program is the file checked above, started in its own folder.
                _dsdProcess.FileName = DsdPath;

                _dsdProcess.Arguments = " " + DsdArguments + " " + DsdAuxArguments;

                // The decoder is launched before the player starts on TcpPort; EnableRaisingEvents
                // must be true for Exited to fire at all.
                _dsdProcessX = Process.Start(_dsdProcess);
                _dsdProcessX.EnableRaisingEvents = true;
                _dsdProcessX.Exited += CloseDSD;
                _player.Start(TcpPort);
                _playerIsStarted = true;
                EnableControls();
                startDSDButton.Text = "Stop DSD";
                configureButton.Enabled = false;
                // Applies the mute rule for the current frequency now that _playerIsStarted is
                // true.
                FrequencyChanged();
            }
            catch (Exception e)
            {
                // A failure at any step, including Process.Start or the player, undoes partial
                // work: StopDSD kills a launched process and resets the buttons.
                StopDSD();
                _player.Stop();
                MessageBox.Show("DSDtcp: " + e.Message);
            }
        }

        public void StopDSD()
        {
            if (_dsdProcessX != null && !_dsdProcessX.HasExited)
            {
                _dsdProcessX.Kill();
                // Waits up to one second for the killed process to end before releasing its
                // handle.
                _dsdProcessX.WaitForExit(1000);
                _dsdProcessX.Close();
                _dsdProcessX = null;
            }
            if (_player != null)
            {
                _player.Stop();
                _playerIsStarted = false;
            }

            startDSDButton.Text = "Start DSD";
            configureButton.Enabled = true;
            EnableControls();
            FrequencyChanged();
        }

        /// <summary>
        /// Handler for Process.Exited; it only raises a flag because the event arrives off the UI
        /// thread and StopDSD changes controls.
        /// </summary>
        private void CloseDSD(object sender, EventArgs e)
        {
            _needStop = true;
        }

        /////////////////////////////////////
        // Event Watchers
        ////////////////////////////////////

        private void PropertyChangedHandler(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {

            // Names come from the host's PropertyChanged event; any other name is ignored.
            switch (e.PropertyName)
            {
                case "StartRadio":
                    EnableControls();
                    break;
                case "StopRadio":
                    EnableControls();
                    break;
                case "Frequency":
                    FrequencyChanged();
                    break;
                case "ThemeIsDark":
                    changeColors();
                    break;
            }
        }

        private void MuteCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The player mute always follows the box; the list is edited only when the change was
            // not made under the guard.
            _player.Mute = muteCheckBox.Checked;
            if (_automaticChangedFrequency)
            {
                return;
            }
            if (muteCheckBox.Checked)
            {
                AddFrequencyToEntries();
            }
            else
            {
                DelFrequencyFromEntries();
            }
            // Every user toggle writes the file immediately, not only at StoreSettings.
            _settingsPersister.PersistStoredFrequencies(_entries);
        }

        private void alwaysMuteCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            AlwaysMute = alwaysMuteCheckBox.Checked;
            if (AlwaysMute)
            {
                _automaticChangedFrequency = true;
                muteCheckBox.Checked = true;
                _automaticChangedFrequency = false;
            }
            else
            {
                // On turning always-mute off, the box stays checked when the current frequency is
                // in the list, so a stored per-frequency mute survives.
                bool inList = false;
                foreach (DigitalEntry entry in _entries)
                {
                    if (entry.Frequency == _frequency)
                    {
                        inList = true;
                        break;
                    }
                }
                if (!inList)
                {
                    _automaticChangedFrequency = true;
                    muteCheckBox.Checked = false;
                    _automaticChangedFrequency = false;
                }
            }
            muteCheckBox.Enabled = !AlwaysMute;
        }

        private void StartDSDButton_Click(object sender, EventArgs e)
        {
            if (!_playerIsStarted)
            {
                //Find if the Pack.dll is seen
                _isPackDLLSeen = File.Exists(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Pack.dll")) || File.Exists(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Plugins", "Pack.dll"));
                
                // Pack.dll is searched for beside the host executable and in its Plugins folder on
                // every start attempt.
                if (_isPackDLLSeen)
                {
                    StartDSD();
                }
                else
                {
                    MessageBox.Show("DSDtcp: Did not find the 'Pack.dll', cannot start DSD\n\nThis is required to send data via TCP to DSD", "Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            else
            {
                //Stop DSD
                StopDSD();
            }
        }

        private void ConfigureButton_Click(object sender, EventArgs e)
        {
            (new DialogConfigure(this)).ShowDialog();
        }

        /// <summary>
        /// Gain grows as the cube of the slider: position 10 gives 1000, 100 gives 1,000,000, and 0
        /// gives 0, the position labelled auto.
        /// </summary>
        private void VolumeTrackBar_Scroll(object sender, EventArgs e)
        {
            _player.Gain = (float)Math.Pow(volumeTrackBar.Value, 3);
        }

        /// <summary>
        /// Runs on the UI thread every 500 ms, per the designer settings.
        /// </summary>
        private void DisplayTimer_Tick(object sender, EventArgs e)
        {
            disbalanceLabel.Text = String.Format("Lost buffers {0:f0}", _player.LostBuffers);
            // Clamped because setting a ProgressBar Value above Maximum throws.
            bufferProgressBar.Value = Math.Min(_player.BufferSize, bufferProgressBar.Maximum);
            if (_needStop)
            {
                _needStop = false;
                // Stopping here rather than in CloseDSD keeps control changes on the UI thread.
                StopDSD();
            }
        }

        private void LinkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the frequency list in Notepad from the application's startup folder.
            Process.Start("notepad.exe", Path.Combine(Application.StartupPath, "digital_frequencies_tcp.xml"));
        }

        private void DSDPanel_Load(object sender, EventArgs e)
        {
            // Theming is retried on load and on visibility changes because changeColors does
            // nothing until the panel is visible and sized.
            changeColors();

        }

        private void DSDPanel_VisibleChanged(object sender, EventArgs e)
        {

            changeColors();

        }

        //////////////////
        // Draw GroupBoxes with readable text and no nasty white lines.
        //////////////////

        private void groupBox1_Paint(object sender, PaintEventArgs e)
        {
            GroupBox gb = sender as GroupBox;
            DrawGroupBox(gb, e.Graphics, _foreColor, Color.Gray);
        }

        private void groupBox2_Paint(object sender, PaintEventArgs e)
        {
            GroupBox gb = sender as GroupBox;
            DrawGroupBox(gb, e.Graphics, _foreColor, Color.Gray);
        }

        /// <summary>
        /// Clears to the back color, draws the caption at the top-left, then outlines a frame whose
        /// top edge runs through the caption's vertical middle and is split to leave a gap for the
        /// text.
        /// </summary>
        private void DrawGroupBox(GroupBox box, Graphics g, Color textColor, Color borderColor)
        {
            if (!_isTelerikSDRSharp)
            {
                // We cannot do nice stuff without structured graphics.
                return;
            }

            if (box != null)
            {
                using (Brush textBrush = new SolidBrush(textColor))
                using (Brush borderBrush = new SolidBrush(borderColor))
                using (Brush backgroundBrush = new SolidBrush(_backColor))
                using (Pen borderPen = new Pen(borderBrush))
                using (Pen backgroundPen = new Pen(backgroundBrush))
                {
                    SizeF strSize;
                    int strStartPos = 0;
                    // An empty caption gets a 1x1 size and a fixed 6-pixel gap so the frame
                    // arithmetic below still works.
                    if (box.Text == String.Empty)
                    {
                        strSize = new SizeF(1, 1);
                        strStartPos = 6;
                    }
                    else
                    {
                        strSize = g.MeasureString(box.Text, box.Font);
                        strStartPos = (int)strSize.Width;
                    }

                    // Example: a caption 13 pixels high puts the top edge 6 pixels down (13/2
                    // truncated), and the height shrinks by the same amount so the bottom stays
                    // one pixel inside the client edge.
                    Rectangle borderRect = new Rectangle(box.ClientRectangle.X,
                                                         box.ClientRectangle.Y + (int)(strSize.Height / 2),
                                                         box.ClientRectangle.Width - 1,
                                                         box.ClientRectangle.Height - (int)(strSize.Height / 2) - 1);

                    Rectangle backgroundRect = new Rectangle(box.ClientRectangle.X + 1,
                                                            box.ClientRectangle.Y + 1 + (int)(strSize.Height / 2),
                                                            box.ClientRectangle.Width - 1,
                                                            box.ClientRectangle.Height - (int)(strSize.Height / 2) - 1);

                    g.Clear(_backColor);
                    g.DrawString(box.Text, box.Font, textBrush, box.Padding.Left + 3, 0);

                    // System-style boxes keep their own border; only the inner background lines
                    // are drawn over them.
                    if (box.FlatStyle != FlatStyle.System)
                    {
                        g.DrawLine(borderPen, borderRect.Location, new Point(borderRect.X, borderRect.Y + borderRect.Height));
                        g.DrawLine(borderPen, new Point(borderRect.X + borderRect.Width, borderRect.Y), new Point(borderRect.X + borderRect.Width, borderRect.Y + borderRect.Height));
                        g.DrawLine(borderPen, new Point(borderRect.X, borderRect.Y + borderRect.Height), new Point(borderRect.X + borderRect.Width, borderRect.Y + borderRect.Height));
                        g.DrawLine(borderPen, new Point(borderRect.X, borderRect.Y), new Point(borderRect.X + box.Margin.Left + box.Padding.Left, borderRect.Y));
                        g.DrawLine(borderPen, new Point(borderRect.X + box.Margin.Left + box.Padding.Left + (int)strSize.Width, borderRect.Y), new Point(borderRect.X + borderRect.Width, borderRect.Y));
                    }

                    // These lines, one pixel inside the frame in the back color, paint over what
                    // the default rendering leaves there; the top one leaves a gap of strStartPos
                    // after the caption start.
                    g.DrawLine(backgroundPen, backgroundRect.Location, new Point(backgroundRect.X, backgroundRect.Y - 3 + backgroundRect.Height));
                    g.DrawLine(backgroundPen, new Point(backgroundRect.X + backgroundRect.Width - 2, backgroundRect.Y), new Point(backgroundRect.X + backgroundRect.Width - 2, backgroundRect.Y + backgroundRect.Height - 3));
                    g.DrawLine(backgroundPen, new Point(backgroundRect.X, backgroundRect.Y + backgroundRect.Height - 2), new Point(backgroundRect.X + backgroundRect.Width - 2, backgroundRect.Y + backgroundRect.Height - 2));
                    g.DrawLine(backgroundPen, new Point(backgroundRect.X, backgroundRect.Y), new Point(backgroundRect.X + box.Margin.Left + box.Padding.Left - 1, backgroundRect.Y));
                    g.DrawLine(backgroundPen, new Point(backgroundRect.X + box.Margin.Left + box.Padding.Left + strStartPos, backgroundRect.Y), new Point(backgroundRect.X + backgroundRect.Width - 2, backgroundRect.Y));
                }
            }
        }

        //////////////////
        // Draw checkbox's and buttoms with readable text for Telerik plugins
        /////////////////
        private void muteCheckBox_Paint(object sender, PaintEventArgs e)
        {
            if (!_isTelerikSDRSharp)
            {
                return;
            }

            CheckBox cb = sender as CheckBox;

            // Example for the 119x17 mute box: the rectangle is (10, -2, 109, 17), and Inflate(-3,
            // -3) turns it into (13, 1, 103, 11).
            Rectangle r = new Rectangle(new Point(cb.ClientRectangle.X + 10, cb.ClientRectangle.Y - 2),
                              new Size(cb.ClientRectangle.Width - 10, cb.ClientRectangle.Height));
            r.Inflate(-3, -3);

            String text = cb.Text;
            Font font = cb.Font;

            using (SolidBrush background = new SolidBrush(cb.BackColor))
            {
                // Only disabled boxes are repainted: the label area is filled with the box's back
                // color and the text redrawn centered in the disabled style, over the default
                // rendering.
                if (!cb.Enabled)
                {
                    e.Graphics.FillRectangle(background, r);
                }
            }

            using (StringFormat sf = new StringFormat())
            {
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;

                if (!cb.Enabled)
                {
                    ControlPaint.DrawStringDisabled(e.Graphics, text, font, SystemColors.Control, r, sf);
                }
            }
        }

        /// <summary>
        /// Same disabled-state repaint as muteCheckBox_Paint, applied to the always-mute box.
        /// </summary>
        private void alwaysMuteCheckBox_Paint(object sender, PaintEventArgs e)
        {
            if (!_isTelerikSDRSharp)
            {
                return;
            }

            CheckBox cb = sender as CheckBox;

            Rectangle r = new Rectangle(new Point(cb.ClientRectangle.X + 10, cb.ClientRectangle.Y - 2),
                              new Size(cb.ClientRectangle.Width - 10, cb.ClientRectangle.Height));
            r.Inflate(-3, -3);

            String text = cb.Text;
            Font font = cb.Font;

            using (SolidBrush background = new SolidBrush(cb.BackColor))
            {
                if (!cb.Enabled)
                {
                    e.Graphics.FillRectangle(background, r);
                }
            }

            using (StringFormat sf = new StringFormat())
            {
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;

                if (!cb.Enabled)
                {
                    ControlPaint.DrawStringDisabled(e.Graphics, text, font, SystemColors.Control, r, sf);
                }
            }
        }

        private void configureButton_Paint(object sender, PaintEventArgs e)
        {
            if (!_isTelerikSDRSharp)
            {
                return;
            }

            // Uses the field directly rather than sender, so this handler only suits
            // configureButton.
            Button b = configureButton;

            Rectangle r = b.ClientRectangle;

            // A flat button shrinks the area by its border width, otherwise by 3 pixels. Example:
            // after changeColors sets BorderSize 1, the 80x23 client area becomes (1, 1, 78, 21).
            int borderSize = b.FlatStyle == FlatStyle.Flat ? (b.FlatAppearance.BorderSize * -1) : 0;
            if (borderSize == 0)
            {
                r.Inflate(-3, -3);
            }
            else
            {
                r.Inflate(borderSize, borderSize);
            }

            String text = b.Text;
            Font font = b.Font;

            using (SolidBrush background = new SolidBrush(b.BackColor))
            {
                if (!b.Enabled)
                {
                    e.Graphics.FillRectangle(background, r);
                }
            }

            using (StringFormat sf = new StringFormat())
            {
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;

                // StartDSD disables this button while decoding runs, so on themed hosts this
                // repaint shows for that whole time.
                if (!b.Enabled)
                {
                    ControlPaint.DrawStringDisabled(e.Graphics, text, font, SystemColors.Control, r, sf);
                }
            }
        }
    }
}
