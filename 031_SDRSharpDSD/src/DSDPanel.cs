/*
 * Sends the radio's processed audio to a Player on a chosen output device, starts and stops an
 * external DSD decoder process, and keeps a list of muted frequencies. The host's PropertyChanged
 * events drive the flow: radio start and stop start or stop the player when aux output is on, and
 * a frequency change looks the new frequency up in the stored entries to set the mute box. The
 * mute checkbox handler is the one place that edits and persists that list, and
 * _automaticChangedFrequency lets code change the box without touching it. Settings are read in
 * the constructor and written by StoreSettings. When the host exposes a ThemeIsDark property, the
 * panel samples its own background and repaints its controls to match.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.Radio;
using SDRSharp.Radio.PortAudio;
using Utils = SDRSharp.Radio.Utils;


namespace SDRSharp.DSD
{
    public class DSDPanel : UserControl
    {
        #region Fields
        /// <summary>
        /// Source handed to the Player and checked each display tick; when it is disabled the level
        /// meter shows -100 dB.
        /// </summary>
        private readonly AudioProcessor _audioProcessor;

        /// <summary>
        /// Host radio: supplies IsPlaying and Frequency and raises the PropertyChanged events this
        /// panel reacts to.
        /// </summary>
        private readonly ISharpControl _control;
        /// <summary>
        /// Created once in the constructor, before the device list is filled, because selecting a
        /// device writes its DeviceIndex.
        /// </summary>
        private Player _player;
        /// <summary>
        /// The running decoder process, or null when none was started or after StopDSD has killed
        /// it.
        /// </summary>
        private Process _dsdProcessX;
        private ProcessStartInfo _dsdProcess;

        private readonly SettingsPersister _settingsPersister;
        /// <summary>
        /// Frequencies the user has muted; at most one entry per frequency, because
        /// AddFrequencyToEntries skips duplicates.
        /// </summary>
        private List<DigitalEntry> _entries;
        /// <summary>
        /// Last tuned frequency seen; FrequencyChanged only updates it while aux output is enabled,
        /// so otherwise it keeps the older value.
        /// </summary>
        private Int64 _frequency;
        
        /// <summary>
        /// True only while code sets muteCheckBox itself, so its handler changes Player.Mute but
        /// leaves the entry list alone.
        /// </summary>
        private Boolean _automaticChangedFrequency;
        /// <summary>
        /// Guards StartAux and StopAux so that repeated calls start or stop the player only once.
        /// </summary>
        private Boolean _playerIsStarted;

        public String DsdArguments;
        public String DsdAuxArguments;
        public String DsdPath;
        public String InputAudioDevice;
        public Boolean AlwaysMute;
        public Boolean DsdplusIsFastlane;
        /// <summary>
        /// Set in the constructor when the host type has a ThemeIsDark property; every custom
        /// painting method returns at once while it is false.
        /// </summary>
        private Boolean _isTelerikSDRSharp;
        #endregion

        
        #region UserControl code
        /// <summary>
        /// Disposes the designer container, which owns the display timer, and then the control
        /// itself.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        #region Windows Forms Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.audioDeviceComboBox = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.muteCheckBox = new System.Windows.Forms.CheckBox();
            this.startDSDButton = new System.Windows.Forms.Button();
            this.configureButton = new System.Windows.Forms.Button();
            this.volumeTrackBar = new System.Windows.Forms.TrackBar();
            this.label2 = new System.Windows.Forms.Label();
            this.disbalanceLabel = new System.Windows.Forms.Label();
            this.displayTimer = new System.Windows.Forms.Timer(this.components);
            this.bufferProgressBar = new System.Windows.Forms.ProgressBar();
            this.label3 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.auxAudioEnableCheckBox = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.telerikTestLabel = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.alwaysMuteCheckBox = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.volumeTrackBar)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // audioDeviceComboBox
            // 
            this.audioDeviceComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.audioDeviceComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.audioDeviceComboBox.DropDownWidth = 330;
            this.audioDeviceComboBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.audioDeviceComboBox.FormattingEnabled = true;
            this.audioDeviceComboBox.Location = new System.Drawing.Point(5, 90);
            this.audioDeviceComboBox.Name = "audioDeviceComboBox";
            this.audioDeviceComboBox.Size = new System.Drawing.Size(205, 21);
            this.audioDeviceComboBox.TabIndex = 0;
            this.audioDeviceComboBox.SelectedIndexChanged += new System.EventHandler(this.audioDeviceComboBox_SelectedIndexChanged);
            this.audioDeviceComboBox.Resize += new System.EventHandler(this.audioDeviceComboBox_Resize);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 72);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(69, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Audio device";
            // 
            // muteCheckBox
            // 
            this.muteCheckBox.AutoSize = true;
            this.muteCheckBox.Location = new System.Drawing.Point(9, 23);
            this.muteCheckBox.Name = "muteCheckBox";
            this.muteCheckBox.Size = new System.Drawing.Size(119, 17);
            this.muteCheckBox.TabIndex = 2;
            this.muteCheckBox.Text = "Mute this frequency";
            this.muteCheckBox.UseVisualStyleBackColor = true;
            this.muteCheckBox.CheckedChanged += new System.EventHandler(this.muteCheckBox_CheckedChanged);
            this.muteCheckBox.Paint += new System.Windows.Forms.PaintEventHandler(this.muteCheckBox_Paint);
            // 
            // startDSDButton
            // 
            this.startDSDButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.startDSDButton.Location = new System.Drawing.Point(6, 19);
            this.startDSDButton.Name = "startDSDButton";
            this.startDSDButton.Size = new System.Drawing.Size(90, 23);
            this.startDSDButton.TabIndex = 3;
            this.startDSDButton.Text = "Start DSD";
            this.startDSDButton.UseVisualStyleBackColor = true;
            this.startDSDButton.Click += new System.EventHandler(this.startDSDButton_Click);
            this.startDSDButton.Paint += new System.Windows.Forms.PaintEventHandler(this.startDSDButton_Paint);
            // 
            // configureButton
            // 
            this.configureButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.configureButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.configureButton.Location = new System.Drawing.Point(131, 19);
            this.configureButton.Name = "configureButton";
            this.configureButton.Size = new System.Drawing.Size(80, 23);
            this.configureButton.TabIndex = 4;
            this.configureButton.Text = "Configure";
            this.configureButton.UseVisualStyleBackColor = true;
            this.configureButton.Click += new System.EventHandler(this.configureButton_Click);
            this.configureButton.Paint += new System.Windows.Forms.PaintEventHandler(this.configureButton_Paint);
            // 
            // volumeTrackBar
            // 
            this.volumeTrackBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.volumeTrackBar.AutoSize = false;
            this.volumeTrackBar.Location = new System.Drawing.Point(5, 141);
            this.volumeTrackBar.Maximum = 100;
            this.volumeTrackBar.Name = "volumeTrackBar";
            this.volumeTrackBar.Size = new System.Drawing.Size(205, 35);
            this.volumeTrackBar.TabIndex = 5;
            this.volumeTrackBar.TickFrequency = 10;
            this.volumeTrackBar.Scroll += new System.EventHandler(this.volumeTrackBar_Scroll);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 125);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(64, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "Output level";
            // 
            // disbalanceLabel
            // 
            this.disbalanceLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.disbalanceLabel.AutoSize = true;
            this.disbalanceLabel.Location = new System.Drawing.Point(141, 188);
            this.disbalanceLabel.Name = "disbalanceLabel";
            this.disbalanceLabel.Size = new System.Drawing.Size(71, 13);
            this.disbalanceLabel.TabIndex = 7;
            this.disbalanceLabel.Text = "Lost buffers 0";
            // 
            // displayTimer
            // 
            this.displayTimer.Enabled = true;
            this.displayTimer.Interval = 250;
            this.displayTimer.Tick += new System.EventHandler(this.displayTimer_Tick);
            // 
            // bufferProgressBar
            // 
            this.bufferProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.bufferProgressBar.Location = new System.Drawing.Point(68, 189);
            this.bufferProgressBar.Name = "bufferProgressBar";
            this.bufferProgressBar.Size = new System.Drawing.Size(67, 12);
            this.bufferProgressBar.TabIndex = 8;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 188);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(56, 13);
            this.label3.TabIndex = 9;
            this.label3.Text = "Use buffer";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.alwaysMuteCheckBox);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.linkLabel1);
            this.groupBox1.Controls.Add(this.muteCheckBox);
            this.groupBox1.Controls.Add(this.auxAudioEnableCheckBox);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.audioDeviceComboBox);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.volumeTrackBar);
            this.groupBox1.Controls.Add(this.bufferProgressBar);
            this.groupBox1.Controls.Add(this.disbalanceLabel);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(1)))), ((int)(((byte)(1)))), ((int)(((byte)(1)))));
            this.groupBox1.Location = new System.Drawing.Point(4, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(217, 212);
            this.groupBox1.TabIndex = 10;
            this.groupBox1.TabStop = false;
            this.groupBox1.Paint += new System.Windows.Forms.PaintEventHandler(this.groupBox1_Paint);
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Location = new System.Drawing.Point(137, 24);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(48, 13);
            this.linkLabel1.TabIndex = 10;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "Open list";
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // auxAudioEnableCheckBox
            // 
            this.auxAudioEnableCheckBox.AutoSize = true;
            this.auxAudioEnableCheckBox.Location = new System.Drawing.Point(9, 0);
            this.auxAudioEnableCheckBox.Name = "auxAudioEnableCheckBox";
            this.auxAudioEnableCheckBox.Size = new System.Drawing.Size(141, 17);
            this.auxAudioEnableCheckBox.TabIndex = 3;
            this.auxAudioEnableCheckBox.Text = "Enable aux audio output";
            this.auxAudioEnableCheckBox.UseVisualStyleBackColor = true;
            this.auxAudioEnableCheckBox.CheckedChanged += new System.EventHandler(this.auxAudioEnableCheckBox_CheckedChanged);
            this.auxAudioEnableCheckBox.Paint += new System.Windows.Forms.PaintEventHandler(this.auxAudioEnableCheckBox_Paint);
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.startDSDButton);
            this.groupBox2.Controls.Add(this.configureButton);
            this.groupBox2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(1)))), ((int)(((byte)(1)))), ((int)(((byte)(1)))));
            this.groupBox2.Location = new System.Drawing.Point(4, 221);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(217, 55);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "DSD";
            this.groupBox2.Paint += new System.Windows.Forms.PaintEventHandler(this.groupBox2_Paint);
            // 
            // telerikTestLabel
            // 
            this.telerikTestLabel.AutoSize = true;
            this.telerikTestLabel.Location = new System.Drawing.Point(154, 279);
            this.telerikTestLabel.Name = "telerikTestLabel";
            this.telerikTestLabel.Size = new System.Drawing.Size(0, 13);
            this.telerikTestLabel.TabIndex = 11;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(76, 125);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(29, 13);
            this.label4.TabIndex = 11;
            this.label4.Text = "0 dB";
            // 
            // alwaysMuteCheckBox
            // 
            this.alwaysMuteCheckBox.AutoSize = true;
            this.alwaysMuteCheckBox.Location = new System.Drawing.Point(9, 46);
            this.alwaysMuteCheckBox.Name = "alwaysMuteCheckBox";
            this.alwaysMuteCheckBox.Size = new System.Drawing.Size(85, 17);
            this.alwaysMuteCheckBox.TabIndex = 12;
            this.alwaysMuteCheckBox.Text = "Always mute";
            this.alwaysMuteCheckBox.UseVisualStyleBackColor = true;
            this.alwaysMuteCheckBox.CheckedChanged += new System.EventHandler(this.alwaysMuteCheckBox_CheckedChanged);
            this.alwaysMuteCheckBox.Paint += new System.Windows.Forms.PaintEventHandler(this.alwaysMuteCheckBox_Paint);
            // 
            // DSDPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.telerikTestLabel);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "DSDPanel";
            this.Size = new System.Drawing.Size(224, 304);
            this.Load += new System.EventHandler(this.DSDPanel_Load);
            this.VisibleChanged += new System.EventHandler(this.DSDPanel_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.volumeTrackBar)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }




        #endregion
        #endregion

        /// <summary>
        /// Designer container; the display timer is created with it, so disposing the panel stops
        /// the timer.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private ComboBox audioDeviceComboBox;
        private Label label1;
        private CheckBox muteCheckBox;
        private Button startDSDButton;
        private Button configureButton;
        private TrackBar volumeTrackBar;
        private Label label2;
        private Label disbalanceLabel;
        private Timer displayTimer;
        private ProgressBar bufferProgressBar;
        private Label label3;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private CheckBox auxAudioEnableCheckBox;
        private LinkLabel linkLabel1;
        private Label telerikTestLabel;
        private Label label4;
        private CheckBox alwaysMuteCheckBox;

        #region for Telerik themes


        /// <summary>
        /// Theme colors chosen by changeColors and used by the custom paint handlers and the level
        /// label; they keep the system defaults until a theme is detected.
        /// </summary>
        private Color _foreColor = SystemColors.ControlText;
        private Color _backColor = SystemColors.Control;
        private Color _foreColorCCH = SystemColors.ControlText;

        /// <summary>
        /// Picks light or dark colors from a sample of the panel's own pixel at (0,0) and applies
        /// them to every child control.
        /// </summary>
        private void changeColors()
        {
            
            if (!_isTelerikSDRSharp) { return; }

            // Records how far the recoloring got, so the error message shows which stage threw.
            var step = 0;
            // Drawing the control to a bitmap needs a visible, non-empty control, so the method
            // waits for a later Load or VisibleChanged call.
            if (this.ParentForm is null || !this.ParentForm.Visible || !this.Visible || this.Width == 0 || this.Height == 0)
            {
                return;
            }
            try
            {

                step = 1;
                var textColor = GetBgColor(00, 00);
                step = 2;
                // GetBrightness runs from 0 to 1; a sample below 0.5 counts as a dark theme and
                // also becomes the panel's background.
                if (textColor.GetBrightness() < 0.5)
                {
                    _foreColor = Color.Gainsboro;
                    _backColor = textColor;
                    linkLabel1.LinkColor = Color.YellowGreen; 
                }
                else
                {
                    _foreColor = SystemColors.ControlText;
                    _backColor = SystemColors.Control;
                    linkLabel1.LinkColor = Color.Blue; 
                }

                var mouseOverColor = Color.Gray;
                
                step = 3;
                this.BackColor = _backColor;
                auxAudioEnableCheckBox.ForeColor = _foreColor;
                auxAudioEnableCheckBox.BackColor = _backColor;
                auxAudioEnableCheckBox.FlatStyle = FlatStyle.Standard;
                muteCheckBox.ForeColor = _foreColor;
                muteCheckBox.BackColor = _backColor;
                muteCheckBox.FlatStyle = FlatStyle.Standard;
                alwaysMuteCheckBox.ForeColor = _foreColor;
                alwaysMuteCheckBox.BackColor = _backColor;
                alwaysMuteCheckBox.FlatStyle = FlatStyle.Standard;
                startDSDButton.ForeColor = _foreColor;
                startDSDButton.BackColor = _backColor;
                startDSDButton.FlatAppearance.BorderSize = 1;
                startDSDButton.FlatAppearance.MouseOverBackColor = mouseOverColor;
                startDSDButton.FlatAppearance.MouseDownBackColor = _backColor;
                configureButton.ForeColor = _foreColor;
                configureButton.BackColor = _backColor;
                configureButton.FlatAppearance.BorderSize = 1;
                configureButton.FlatAppearance.MouseOverBackColor = mouseOverColor;
                configureButton.FlatAppearance.MouseDownBackColor = _backColor;
                audioDeviceComboBox.BackColor = _backColor;
                audioDeviceComboBox.ForeColor = _foreColor;
                label1.ForeColor = _foreColor;
                label1.BackColor = _backColor;
                label2.ForeColor = _foreColor;
                label2.BackColor = _backColor;
                label3.ForeColor = _foreColor;
                label3.BackColor = _backColor;
                label4.ForeColor = _foreColor;
                label4.BackColor = _backColor;
                disbalanceLabel.ForeColor = _foreColor;
                disbalanceLabel.BackColor = _backColor;
                // Draws the group box frames at once on a fresh Graphics; later repaints go
                // through the groupBox Paint handlers.
                DrawGroupBox(groupBox1, groupBox1.CreateGraphics(), _foreColor, Color.Gray);
                DrawGroupBox(groupBox2, groupBox2.CreateGraphics(), _foreColor, Color.Gray);

            }
            catch (Exception ex)
            {
                MessageBox.Show("DSD Interface: Looks like there is a problem figuring out the plug-in colors [" + step + "]" + "\n\n " + ex.Message, "ALERT", MessageBoxButtons.OK);
            }
            
        }

        /// <summary>
        /// Renders the control into a 1×1 bitmap at (x, y) and reads that pixel; a point outside
        /// the control yields Black, which changeColors treats as dark.
        /// </summary>
        private Color GetBgColor(int x, int y)
        {
            const Int32 r = 1;
            if (this.Width < x + r || this.Height < y + r)
            {
                return Color.Black;
            }
            var pixel = new Bitmap(r, r);
            this.DrawToBitmap(pixel, new Rectangle(x, y, r, r));
            return pixel.GetPixel(0, 0);
        }

        
        #endregion
 
        #region Public methods

        /// <summary>
        /// Writes the path, arguments, output device, gain, fastlane and always-mute settings, then
        /// persists the muted-frequency list.
        /// </summary>
        public void StoreSettings()
        {
            Utils.SaveSetting("DSDInterface.Path", DsdPath);
            Utils.SaveSetting("DSDInterface.Arguments", DsdArguments);
            Utils.SaveSetting("DSDInterface.AuxArguments", DsdAuxArguments);
            Utils.SaveSetting("DSDInterface.OutputDevice", audioDeviceComboBox.SelectedItem);
            Utils.SaveSetting("DSDInterface.Gain", volumeTrackBar.Value);
            Utils.SaveSetting("DSDInterface.Fastlane", DsdplusIsFastlane);
            Utils.SaveSetting("DSDInterface.AlwaysMute", AlwaysMute);
            _settingsPersister.PersistStoredFrequencies(_entries);
        }

        #endregion
        
        
        
        /// <summary>
        /// The device list stays locked while the player runs, and the mute boxes stay locked while
        /// the radio is stopped; per-frequency mute is also locked by AlwaysMute.
        /// </summary>
        private void EnableControls()
        {
            var enabled = _control.IsPlaying;
            muteCheckBox.Enabled = enabled && !AlwaysMute;
            auxAudioEnableCheckBox.Enabled = enabled;
            audioDeviceComboBox.Enabled = !_playerIsStarted;
            alwaysMuteCheckBox.Enabled = enabled;
        }

        /// <summary>
        /// Sets the mute box for the newly tuned frequency, but only while aux output is enabled.
        /// </summary>
        private void FrequencyChanged()
        {
            if (!auxAudioEnableCheckBox.Checked)
            {
                return;
            }

            _frequency = _control.Frequency;
            // Always-mute forces the box on under the suppression flag, so the frequency is not
            // added to the list.
            if (AlwaysMute)
            {
                _automaticChangedFrequency = true;
                muteCheckBox.Checked = true;
                _automaticChangedFrequency = false;
            }
            else
            {
                foreach (var entry in _entries)
                {
                    if (entry.Frequency == _frequency)
                    {
                        _automaticChangedFrequency = true;
                        muteCheckBox.Checked = true;
                        _automaticChangedFrequency = false;
                        return;
                    }
                }
                // Set without the flag: if the box was checked, its handler runs
                // DelFrequencyFromEntries, finds no entry for this frequency and persists the
                // unchanged list.
                muteCheckBox.Checked = false;
            }
        }
        
        /// <summary>
        /// Adds the current frequency unless an entry with the same frequency already exists.
        /// </summary>
        private void AddFrequencyToEntries()
        {
            foreach (var entry in _entries)
            {
                if (entry.Frequency == _frequency)
                {
                    return;
                }
            }
            var newEntry = new DigitalEntry {Frequency = _frequency};
            _entries.Add(newEntry);
        }
        
        /// <summary>
        /// Removes the first entry matching the current frequency.
        /// </summary>
        private void DelFrequencyFromEntries()
        {
            if (_entries.Count <= 0)
            {
                return;
            }
            foreach (var entry in _entries)
            {
                if (entry.Frequency == _frequency)
                {
                    _entries.Remove(entry);
                    // Returning right after Remove is what keeps the foreach valid, because a List
                    // enumerator throws on the next step after the list changes.
                    return;
                }
            }
        }

        /// <summary>
        /// Checks the decoder path, turns aux output on, then launches the decoder from its own
        /// folder with the default or configured arguments.
        /// </summary>
        public void StartDSD()
        {
            try
            {
                if (!File.Exists(DsdPath))
                {
                    MessageBox.Show("Error:\n Please set DSD+ program location in 'Configure'");
                    return;
                }

                if (!auxAudioEnableCheckBox.Checked)
                {
                    // Checking the box runs its handler, which starts the player and applies the
                    // frequency mute state if the radio is playing.
                    auxAudioEnableCheckBox.Checked = true;
                }

                

                // Drops the last 12 characters of the path to get the working folder, e.g.
                // "C:\SDR\dsd\DSDPlus.exe" gives "C:\SDR\dsd"; a shorter path throws and lands in
                // the catch below.
                var fullIpath = DsdPath.Remove(DsdPath.Length-12);
               
                // The program is the file checked above, started in its own folder.
                _dsdProcess = new ProcessStartInfo
                {
                    UseShellExecute = true,
                    WorkingDirectory = fullIpath,
                    FileName = DsdPath,
                    Arguments = " " + DsdArguments + " " + DsdAuxArguments
                };

                _dsdProcessX = Process.Start(_dsdProcess);
                // SynchronizingObject makes the Exited event run on the UI thread, so CloseDSD can
                // change the buttons directly.
                _dsdProcessX.SynchronizingObject = this;
                _dsdProcessX.EnableRaisingEvents = true;
                _dsdProcessX.Exited += CloseDSD;
                
                // The button caption doubles as the running state that startDSDButton_Click tests.
                startDSDButton.Text = "Stop DSD";
                configureButton.Enabled = false;

                
               
            }
            catch (Exception e)
            {
                // Also resets the button caption and Configure button through CloseDSD, whatever
                // stage failed.
                StopDSD();
                MessageBox.Show("Error - " + e.Message);
            }
        }

        /// <summary>
        /// Kills a still-running decoder, waits up to one second for it to exit, releases the
        /// Process, and then restores the idle buttons.
        /// </summary>
        public void StopDSD()
        {
            if (_dsdProcessX != null && !_dsdProcessX.HasExited)
            {
                _dsdProcessX.Kill();
                _dsdProcessX.WaitForExit(1000);
                this._dsdProcessX.Close();
                this._dsdProcessX = null;
            }

            // Runs even when no process is running, so the UI always returns to "Start DSD".
            CloseDSD(null, null);
        }

        /// <summary>
        /// Handles both the process Exited event and direct calls from StopDSD with null arguments.
        /// </summary>
        private void CloseDSD(object sender, EventArgs e)
        {
            startDSDButton.Text = "Start DSD";
            configureButton.Enabled = true;
        }
        
        /// <summary>
        /// Starts the player once and refreshes control states so the device list locks.
        /// </summary>
        private void StartAux()
        {
            if (_playerIsStarted)
            {
                return;
            }

            _player.Start();
            _playerIsStarted = true;
            EnableControls();
        }

        /// <summary>
        /// Stops the player once and refreshes control states so the device list unlocks.
        /// </summary>
        public void StopAux()
        {
            if (!_playerIsStarted)
            {
                return;
            }
            _player.Stop();
            _playerIsStarted = false;
            EnableControls();
        }

        /// <summary>
        /// Fills the device list with output devices and selects the saved device by name,
        /// otherwise the default device, otherwise index 0; with no devices nothing is selected.
        /// </summary>
        private void AudioDeviceGet()
        {
            var defaultIndex = 0;
            var settingsIndex = -1;

            var devices = AudioDevice.GetDevices(DeviceDirection.Output);
       
            var deviceName = Utils.GetStringSetting("DSDInterface.OutputDevice", string.Empty);
            for (int i = 0; i < devices.Count; i++)
            {
                audioDeviceComboBox.Items.Add(devices[i]);
                if (devices[i].IsDefault)
                {
                    defaultIndex = i;
                }
                if (devices[i].ToString() == deviceName)
                {
                    settingsIndex = i;
                }
            }
            if (audioDeviceComboBox.Items.Count > 0)
            {
                // Setting SelectedIndex raises SelectedIndexChanged, which passes the device index
                // on to the player.
                audioDeviceComboBox.SelectedIndex = settingsIndex >= 0 ? settingsIndex : defaultIndex;
            }
        }

        #region Change handlers

        /// <summary>
        /// Reacts to host notifications by property name; other names are ignored.
        /// </summary>
        private void PropertyChangedHandler(Object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "StartRadio":
                    // Controls are refreshed before starting aux, and StartAux refreshes them
                    // again once the player is running.
                    EnableControls();
                    if (auxAudioEnableCheckBox.Checked)
                    {
                        StartAux();
                    }
                    break;
                case "StopRadio":
                    EnableControls();
                    StopAux();
                    break;
                case "Frequency":
                    FrequencyChanged();
                    break;
                case "ThemeIsDark":
                    changeColors();
                    break;
            }
        }

        #endregion

        #region Designer callbacks

        /// <summary>
        /// Mute is applied to the player first, so programmatic changes still take effect.
        /// </summary>
        private void muteCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            _player.Mute = muteCheckBox.Checked;
            if (_automaticChangedFrequency)
            {
                return;
            }
            
            // A user toggle adds or removes the current frequency and saves the list right away.
            if (muteCheckBox.Checked)
            {
                AddFrequencyToEntries();
            }
            else
            {
                DelFrequencyFromEntries();
            }
            _settingsPersister.PersistStoredFrequencies(_entries);
        }

        /// <summary>
        /// Switching always-mute on mutes at once; switching it off unmutes only when the current
        /// frequency is not in the list, and the list is never edited here.
        /// </summary>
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
                var foundInEntries = false;
                foreach (DigitalEntry entry in _entries)
                {
                    if (entry.Frequency == _frequency)
                    {
                        foundInEntries = true;
                        break;
                    }
                }
                if (!foundInEntries)
                {
                    _automaticChangedFrequency = true;
                    muteCheckBox.Checked = false;
                    _automaticChangedFrequency = false;
                }
            }

            // Unlike EnableControls, this does not look at IsPlaying.
            muteCheckBox.Enabled = !AlwaysMute;
        }

        private void startDSDButton_Click(object sender, EventArgs e)
        {
            if (startDSDButton.Text == "Start DSD")
            {
                StartDSD();
            }
            else
            {
                StopDSD();
            }
        }

        /// <summary>
        /// Opens the configuration dialog modally; afterwards, if the dialog left an input device
        /// name and aux output is off, selects the first output device whose name contains it.
        /// </summary>
        private void configureButton_Click(object sender, EventArgs e)
        {
            var dialog = new DialogConfigure(this);
            dialog.ShowDialog();

            if (InputAudioDevice != string.Empty && !auxAudioEnableCheckBox.Checked)
            {
                var ind = 0;
                foreach (var device in audioDeviceComboBox.Items)
                {
                    // Items hold AudioDevice objects, added by AudioDeviceGet, so the cast matches
                    // what the list contains.
                    if (((AudioDevice) device).Name.Contains(InputAudioDevice))
                    {
                        audioDeviceComboBox.SelectedIndex = ind;
                        return;
                    }
                    ind++;
                }
            }
        }

        private void audioDeviceComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With nothing selected the player gets -1 as its device index.
            _player.DeviceIndex = (audioDeviceComboBox.SelectedItem as AudioDevice)?.Index ?? -1;
        }

        private void volumeTrackBar_Scroll(object sender, EventArgs e)
        {
            // The slider's 0–100 position is cubed into a gain, e.g. 50 gives 125000 and 100 gives
            // 1000000, so low settings change the level gently.
            _player.Gain = (float) Math.Pow(volumeTrackBar.Value, 3);
        }

        /// <summary>
        /// Runs every 250 ms to show lost buffers, buffer fill and output level.
        /// </summary>
        private void displayTimer_Tick(object sender, EventArgs e)
        {
            disbalanceLabel.Text = String.Format("Lost buffers {0:f0}", _player.LostBuffers);
            // The bar keeps its default 0–100 range, and a ProgressBar rejects values outside it.
            bufferProgressBar.Value = _player.BufferSize;
            if (_player is null)
            {
                return;
            }

            var db = _player.Decibels;
            
            if (!_audioProcessor.Enabled)
            {
                db = -100;
            }
            label4.Text = db.ToString("#") + " dB";
            // Between -28 and -18 dB the label turns green, above -18 dB orange-red; exactly -18
            // dB and anything at or below -28 dB use the theme text color.
            if (db < -18 && db > -28)
            {
                label4.ForeColor = Color.LimeGreen;
            }
            else if (db > -18)
            {
                label4.ForeColor = Color.OrangeRed;
            }
            else
            {
                label4.ForeColor = _foreColor;
            }
        }

        /// <summary>
        /// Does nothing while the radio is stopped; PropertyChangedHandler starts the player on
        /// StartRadio if the box is checked by then.
        /// </summary>
        private void auxAudioEnableCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!_control.IsPlaying)
            {
                return;
            }

            if (auxAudioEnableCheckBox.Checked)
            {
                StartAux();
                // Applies the stored mute state for the current frequency, since FrequencyChanged
                // skipped it while aux output was off.
                FrequencyChanged();
                return;
            }

            if (auxAudioEnableCheckBox.Checked)
            {
                return;
            }

            StopAux();
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens digital_frequencies.xml from the application's startup folder in Notepad.
            Process.Start("notepad.exe", Path.Combine(Application.StartupPath, "digital_frequencies.xml"));
        }

        #endregion

        /// <summary>
        /// Combines a fixed prefix with the assembly's ProductVersion.
        /// </summary>
        public string PluginVersion
        {
            get { return "DSD Interface - v" + ProductVersion; }
        }

        /// <summary>
        /// Used only when no saved arguments exist; StartDSD joins these and the aux arguments onto
        /// the decoder command line.
        /// </summary>
        public String DefaultArguments = " -v2 -O NUL -I0 -i1 -o2 -g0 -u3 -dr0 -dh0 -ds64 -dd10 -dv20 -M15 -fa -UA50 -UI50 -weh15 -wch15";
        public String DefaultAuxArguments = "-wsl10.10 -wss200.300 -wsp100 -wel50.50 -wes400.500 -wcl90.90";

        #region Telerik Code

        private void groupBox1_Paint(object sender, PaintEventArgs e)
        {
            var sendingBox = sender as GroupBox;
            DrawGroupBox(sendingBox, e.Graphics, _foreColor, Color.Gray);        
        }
        private void groupBox2_Paint(object sender, PaintEventArgs e)
        {
            var sendingBox = sender as GroupBox;
            DrawGroupBox(sendingBox, e.Graphics, _foreColor, Color.Gray);    
        }

        /// <summary>
        /// Draws a themed group box frame: clears to the back color, writes the title, draws a
        /// border whose top line runs through the middle of the title, then paints a
        /// one-pixel-inner outline in the back color.
        /// </summary>
        private void DrawGroupBox(GroupBox box, Graphics g, Color textColor, Color borderColor)
        {
            
            if (!_isTelerikSDRSharp) { return; }

            if (box != null)
            {

                using (Brush textBrush = new SolidBrush(textColor))
                {
                    using (Brush borderBrush = new SolidBrush(borderColor))
                    {
                        using (Brush backgroundBrush = new SolidBrush(_backColor))
                        {
                            using (Pen borderPen = new Pen(borderBrush))
                            {
                                using (Pen backgroundPen = new Pen(backgroundBrush))
                                {
                                    SizeF strSize;
                                    int offset;
                                    // An untitled box still measures "H" for the frame offset, and
                                    // leaves a 6-pixel gap for the inner outline.
                                    if (box.Text == String.Empty)
                                    {
                                        strSize = g.MeasureString("H", box.Font);
                                        offset = 6;
                                    }
                                    else
                                    {
                                        strSize = g.MeasureString(box.Text, box.Font);
                                        offset = (int) strSize.Width;
                                    }
                                    // The frame starts half a text height down, e.g. a 13-pixel
                                    // title puts the top edge at y+6 so the line meets the title's
                                    // middle.
                                    var rect = new Rectangle(box.ClientRectangle.X,
                                        box.ClientRectangle.Y + (int) (strSize.Height / 2),
                                        box.ClientRectangle.Width - 1,
                                        box.ClientRectangle.Height - (int) (strSize.Height / 2) - 1);
                                    var rect2 = new Rectangle(box.ClientRectangle.X + 1,
                                        box.ClientRectangle.Y + 1 + (int) (strSize.Height / 2),
                                        box.ClientRectangle.Width - 1,
                                        box.ClientRectangle.Height - (int) (strSize.Height / 2) - 1);


                                    g.Clear(_backColor);
                                    g.DrawString(box.Text, box.Font, textBrush, box.Padding.Left + 3, 0);
                                    // Popup style skips the outer border and keeps only the
                                    // background outline.
                                    if (box.FlatStyle != FlatStyle.Popup)
                                    {
                                        g.DrawLine(borderPen, rect.Location, new Point(rect.X, rect.Y + rect.Height));
                                        g.DrawLine(borderPen, new Point(rect.X + rect.Width, rect.Y),
                                            new Point(rect.X + rect.Width, rect.Y + rect.Height));
                                        g.DrawLine(borderPen, new Point(rect.X, rect.Y + rect.Height),
                                            new Point(rect.X + rect.Width, rect.Y + rect.Height));
                                        g.DrawLine(borderPen, new Point(rect.X, rect.Y),
                                            new Point(rect.X + box.Margin.Left + box.Padding.Left,
                                                rect.Y));
                                        // The top edge resumes after the title width, leaving a
                                        // gap where the text is drawn.
                                        g.DrawLine(borderPen,
                                            new Point(rect.X + box.Margin.Left + box.Padding.Left + (int) strSize.Width,
                                                rect.Y), new Point(rect.X + rect.Width, rect.Y));
                                    }

                                    g.DrawLine(backgroundPen, rect2.Location, new Point(rect2.X, rect2.Y - 3 + rect2.Height));
                                    g.DrawLine(backgroundPen, new Point(rect2.X + rect2.Width-2, rect2.Y),
                                        new Point(rect2.X + rect2.Width-2, rect2.Y + rect2.Height-3));
                                    g.DrawLine(backgroundPen, new Point(rect2.X, rect2.Y + rect2.Height-2),
                                        new Point(rect2.X + rect2.Width-2, rect2.Y + rect2.Height-2));
                                    g.DrawLine(backgroundPen, new Point(rect2.X, rect2.Y),
                                        new Point(rect2.X + box.Margin.Left + box.Padding.Left-1,
                                            rect2.Y));
                                    g.DrawLine(backgroundPen,
                                        new Point(rect2.X + box.Margin.Left + box.Padding.Left + offset,
                                            rect2.Y), new Point(rect2.X + rect2.Width-2, rect2.Y));
                                }

                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Only when the button is disabled: covers its face with the back color and draws embossed
        /// disabled text centred in it.
        /// </summary>
        private void startDSDButton_Paint(object sender, PaintEventArgs e)
        {
            if (!_isTelerikSDRSharp) { return; }
            var btn = startDSDButton;
            var rect = btn.ClientRectangle;
            // A flat button with BorderSize 1 gives r = -1, shrinking a 90×23 button to 88×21 at
            // (1,1) so the border stays visible; other styles shrink by 3 pixels each side.
            var r = btn.FlatStyle == FlatStyle.Flat ? -btn.FlatAppearance.BorderSize : 0;
            if (r == 0)
            {
                rect.Inflate(-3, -3);
            }
            else
            {
                rect.Inflate(r, r);
            }
            var txt = btn.Text;
            var font = btn.Font;
            using (var b = new SolidBrush(btn.BackColor))
            {
                if (!btn.Enabled)
                {
                    e.Graphics.FillRectangle(b, rect);
                }
            }
            using (var sf = new StringFormat())
            {
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;
                if (btn.Enabled is false)
                {
                    ControlPaint.DrawStringDisabled(e.Graphics, txt, font, SystemColors.Control, rect, sf);
                }
            }
        }

        /// <summary>
        /// Same disabled-state drawing as the Start DSD button, applied to the Configure button.
        /// </summary>
        private void configureButton_Paint(object sender, PaintEventArgs e)
        {
            if (!_isTelerikSDRSharp) { return; }
            var btn = configureButton;
            var rect = btn.ClientRectangle;
            var r = btn.FlatStyle == FlatStyle.Flat ? -btn.FlatAppearance.BorderSize : 0;
            if (r == 0)
            {
                rect.Inflate(-3, -3);
            }
            else
            {
                rect.Inflate(r, r);
            }
            var txt = btn.Text;
            var font = btn.Font;
            using (var b = new SolidBrush(btn.BackColor))
            {
                if (!btn.Enabled)
                {
                    e.Graphics.FillRectangle(b, rect);
                }
            }
            using (var sf = new StringFormat())
            {
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;
                if (btn.Enabled is false)
                {
                    ControlPaint.DrawStringDisabled(e.Graphics, txt, font, SystemColors.Control, rect, sf);
                }
            }
        }

        /// <summary>
        /// Only when disabled: covers the text area to the right of the check glyph and draws
        /// embossed disabled text centred in it.
        /// </summary>
        private void auxAudioEnableCheckBox_Paint(object sender, PaintEventArgs e)
        {
            if (!_isTelerikSDRSharp) { return; }
            var cbox = sender as CheckBox;
            // For a 141×17 box this starts at (10,-2) with size 131×17, and after the inflate it
            // becomes (13,1) with size 125×11.
            var rect = new Rectangle(new Point(cbox.ClientRectangle.X + 10, cbox.ClientRectangle.Y-2), new Size(cbox.ClientRectangle.Width-10, cbox.ClientRectangle.Height));
            rect.Inflate(-3, -3);
            var txt = cbox.Text;
            var font = cbox.Font;
            using (var b = new SolidBrush(cbox.BackColor))
            {
                if (!cbox.Enabled)
                {
                    e.Graphics.FillRectangle(b, rect);
                }
            }
            using (var sf = new StringFormat())
            {
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;
                if (cbox.Enabled is false)
                {
                    ControlPaint.DrawStringDisabled(e.Graphics, txt, font, SystemColors.Control, rect, sf);
                }
            }
        }
        /// <summary>
        /// Same disabled-state text drawing as the aux-output checkbox, for the per-frequency mute
        /// box.
        /// </summary>
        private void muteCheckBox_Paint(object sender, PaintEventArgs e)
        {
            if (!_isTelerikSDRSharp) { return; }
            var cbox = sender as CheckBox;
            var rect = new Rectangle(new Point(cbox.ClientRectangle.X + 10, cbox.ClientRectangle.Y - 2), new Size(cbox.ClientRectangle.Width - 10, cbox.ClientRectangle.Height));
            rect.Inflate(-3, -3);
            var txt = cbox.Text;
            var font = cbox.Font;
            using (var b = new SolidBrush(cbox.BackColor))
            {
                if (!cbox.Enabled)
                {
                    e.Graphics.FillRectangle(b, rect);
                }
            }
            using (var sf = new StringFormat())
            {
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;
                if (cbox.Enabled is false)
                {
                    ControlPaint.DrawStringDisabled(e.Graphics, txt, font, SystemColors.Control, rect, sf);
                }
            }
        }
        /// <summary>
        /// Same disabled-state text drawing as the aux-output checkbox, for the always-mute box.
        /// </summary>
        private void alwaysMuteCheckBox_Paint(object sender, PaintEventArgs e)
        {
            if (!_isTelerikSDRSharp) { return; }
            var cbox = sender as CheckBox;
            var rect = new Rectangle(new Point(cbox.ClientRectangle.X + 10, cbox.ClientRectangle.Y - 2), new Size(cbox.ClientRectangle.Width - 10, cbox.ClientRectangle.Height));
            rect.Inflate(-3, -3);
            var txt = cbox.Text;
            var font = cbox.Font;
            using (var b = new SolidBrush(cbox.BackColor))
            {
                if (!cbox.Enabled)
                {
                    e.Graphics.FillRectangle(b, rect);
                }
            }
            using (var sf = new StringFormat())
            {
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;
                if (cbox.Enabled is false)
                {
                    ControlPaint.DrawStringDisabled(e.Graphics, txt, font, SystemColors.Control, rect, sf);
                }
            }
        }

        #endregion

        /// <summary>
        /// Builds the controls, detects theme support, subscribes to the host, loads the stored
        /// entries and settings, then pushes the device and gain to the player.
        /// </summary>
        public DSDPanel(AudioProcessor audioProcessor, ISharpControl control)
        {
            // Required for Windows.Forms Class Composition Designer support
            InitializeComponent();

            _control = control;
            _audioProcessor = audioProcessor;
            // A reflection check on the host's runtime type switches on the theme painting only
            // where the host exposes ThemeIsDark.
            if (_control.GetType().GetProperty("ThemeIsDark") != null)
            {
                _isTelerikSDRSharp = true;
            }
            _control.PropertyChanged += PropertyChangedHandler;
            _settingsPersister = new SettingsPersister();
            _entries = _settingsPersister.ReadStoredFrequencies();

            // Must come before AudioDeviceGet, whose selection raises a handler that writes to the
            // player.
            _player = new Player(_audioProcessor);

            AudioDeviceGet();
            // Called directly so the player also gets a device index, -1, when the list is empty
            // and no selection event fires.
            audioDeviceComboBox_SelectedIndexChanged(null, null);

            DsdArguments = Utils.GetStringSetting("DSDInterface.Arguments", DefaultArguments);
            DsdAuxArguments = Utils.GetStringSetting("DSDInterface.AuxArguments", DefaultAuxArguments);
            // Without a saved path this defaults to DSDPlus.exe in a dsd folder beside the host
            // executable.
            DsdPath = Utils.GetStringSetting("DSDInterface.Path", Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "dsd", "DSDPlus.exe"));
            volumeTrackBar.Value = Utils.GetIntSetting("DSDInterface.Gain", 50);
            DsdplusIsFastlane = Utils.GetBooleanSetting("DSDInterface.Fastlane",false);
            AlwaysMute = Utils.GetBooleanSetting("DSDInterface.AlwaysMute", false);
            // Setting it to true raises the always-mute handler, which mutes the player under the
            // suppression flag.
            alwaysMuteCheckBox.Checked = AlwaysMute;
            // Setting the slider Value does not raise Scroll, so the handler is called to apply
            // the saved gain.
            volumeTrackBar_Scroll(null, null);
            
            EnableControls();

            // Read last, so per-frequency mute lookups start from the current tuning.
            _frequency = _control.Frequency;
        }

        /// <summary>
        /// Repaints the device list when it is resized.
        /// </summary>
        private void audioDeviceComboBox_Resize(object sender, EventArgs e)
        {
            audioDeviceComboBox.Refresh();
        }

        /// <summary>
        /// Both handlers retry recoloring, because changeColors returns early until the panel is
        /// shown and has a size.
        /// </summary>
        private void DSDPanel_Load(object sender, EventArgs e)
        {
            changeColors();
        }

        private void DSDPanel_VisibleChanged(object sender, EventArgs e)
        {
            changeColors();
        }
    }

}
