/*
 * Builds a panel that drives a Player fed by the given AudioProcessor. The constructor lists the
 * output devices, restores the saved device and gain, and pushes the gain into the player;
 * StoreSettings writes both back. The start button toggles playback using _running and locks the
 * device list while playing, and every stop goes through StopAux, which resets the controls. A 200
 * ms timer polls the player's buffer size and lost-buffer count into the progress bar and label.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.Radio;
using SDRSharp.Radio.PortAudio;

namespace SDRSharp.OutMPX
{
    /// <summary>
    /// Chooses the output device and gain of the MPX player, starts and stops it, and shows its
    /// buffer fill and lost buffers. The device (by name) and the gain are kept in the settings.
    /// </summary>
    public class OutMPXPanel : UserControl
    {
        private readonly ISharpControl _control;
        private readonly Player _player;
        /// <summary>
        /// True from a successful start until StopAux runs; it decides whether the button starts or
        /// stops.
        /// </summary>
        private bool _running;
        private IContainer components;
        private ComboBox deviceComboBox;
        private TrackBar gainTrackBar;
        private Label gainLabel;
        private Button startButton;
        private ProgressBar bufferProgressBar;
        private Label lostBuffersLabel;
        private Timer refreshTimer;

        public OutMPXPanel(AudioProcessor audioProcessor, ISharpControl control)
        {
            InitializeComponent();
            _control = control;
            _player = new Player(audioProcessor);
            var devices = AudioDevice.GetDevices(DeviceDirection.Output);
            deviceComboBox.Items.AddRange(devices.ToArray());
            var name = Utils.GetStringSetting("OutMPX.Device", null);
            // The device falls back from the saved name, to the device flagged as default, to the
            // first one. With no devices SelectedItem stays null. The match is exact string
            // equality, so a renamed device loses the saved choice.
            deviceComboBox.SelectedItem = devices.FirstOrDefault(d => d.Name == name) ?? devices.FirstOrDefault(d => d.IsDefault) ?? devices.FirstOrDefault();
            // With no output devices the button stays disabled, since starting would have no
            // device.
            startButton.Enabled = devices.Count > 0;
            // The saved gain is clamped to the trackbar's -30..30 range set in
            // InitializeComponent, so a stored 45 becomes 30.
            gainTrackBar.Value = Math.Max(gainTrackBar.Minimum, Math.Min(gainTrackBar.Maximum, Utils.GetIntSetting("OutMPX.Gain", 0)));
            // This is called directly because setting Value to its current value (0) raises no
            // ValueChanged, and the player would then never receive the gain.
            gainTrackBar_ValueChanged(null, null);
        }

        public void StoreSettings()
        {
            // The device name is saved only while one is selected, but the gain is always saved.
            if (deviceComboBox.SelectedItem is AudioDevice device)
            {
                Utils.SaveSetting("OutMPX.Device", device.Name);
            }
            Utils.SaveSetting("OutMPX.Gain", gainTrackBar.Value);
        }

        public void StopAux()
        {
            _player.Stop();
            // This also runs when playback is already off. It unlocks the device list so another
            // device can be picked before the next start.
            _running = false;
            startButton.Text = "Start";
            deviceComboBox.Enabled = true;
        }

        /// <summary>
        /// Without a device chosen there is nothing to play on, and the button does nothing.
        /// </summary>
        private void startButton_Click(object sender, EventArgs e)
        {
            if (_running)
            {
                StopAux();
                return;
            }
            if (!(deviceComboBox.SelectedItem is AudioDevice device))
            {
                return;
            }
            // The device list is disabled while running, so DeviceIndex only changes between runs.
            _player.DeviceIndex = device.Index;
            _player.Start();
            _running = true;
            startButton.Text = "Stop";
            deviceComboBox.Enabled = false;
        }

        /// <summary>
        /// The gain in dB, e.g. -6 gives a factor of about 0.5.
        /// </summary>
        private void gainTrackBar_ValueChanged(object sender, EventArgs e)
        {
            // Converts dB to a linear amplitude factor as 10^(dB/20): 0 gives 1, +6 gives about
            // 2.0, and -30 gives about 0.0316.
            _player.Gain = (float)Math.Pow(10, gainTrackBar.Value / 20.0);
            gainLabel.Text = "Gain " + gainTrackBar.Value + " dB";
        }

        private void refreshTimer_Tick(object sender, EventArgs e)
        {
            // The value is clamped to 0..100 because ProgressBar throws when Value is outside its
            // default Minimum and Maximum.
            bufferProgressBar.Value = Math.Max(0, Math.Min(100, _player.BufferSize));
            lostBuffersLabel.Text = "Lost buffers: " + _player.LostBuffers;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                // The container owns refreshTimer, so disposing it also stops the polling ticks.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The timer is enabled here, so polling starts as soon as the panel is constructed, before
        /// any playback.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            deviceComboBox = new ComboBox();
            gainTrackBar = new TrackBar();
            gainLabel = new Label();
            startButton = new Button();
            bufferProgressBar = new ProgressBar();
            lostBuffersLabel = new Label();
            refreshTimer = new Timer(components);
            ((ISupportInitialize)gainTrackBar).BeginInit();
            SuspendLayout();
            // 
            // deviceComboBox
            // 
            deviceComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            deviceComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            deviceComboBox.Location = new Point(6, 6);
            deviceComboBox.Name = "deviceComboBox";
            deviceComboBox.Size = new Size(198, 21);
            deviceComboBox.TabIndex = 0;
            // 
            // gainLabel
            // 
            gainLabel.AutoSize = true;
            gainLabel.Location = new Point(6, 38);
            gainLabel.Name = "gainLabel";
            gainLabel.Text = "Gain 0 dB";
            // 
            // gainTrackBar
            // 
            gainTrackBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            gainTrackBar.Location = new Point(80, 32);
            gainTrackBar.Minimum = -30;
            gainTrackBar.Maximum = 30;
            gainTrackBar.Name = "gainTrackBar";
            gainTrackBar.Size = new Size(124, 45);
            gainTrackBar.TabIndex = 1;
            gainTrackBar.TickStyle = TickStyle.None;
            gainTrackBar.ValueChanged += new EventHandler(gainTrackBar_ValueChanged);
            // 
            // startButton
            // 
            startButton.Location = new Point(6, 78);
            startButton.Name = "startButton";
            startButton.Size = new Size(75, 23);
            startButton.TabIndex = 2;
            startButton.Text = "Start";
            startButton.Click += new EventHandler(startButton_Click);
            // 
            // bufferProgressBar
            // 
            bufferProgressBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            bufferProgressBar.Location = new Point(90, 80);
            bufferProgressBar.Name = "bufferProgressBar";
            bufferProgressBar.Size = new Size(114, 18);
            // 
            // lostBuffersLabel
            // 
            lostBuffersLabel.AutoSize = true;
            lostBuffersLabel.Location = new Point(6, 108);
            lostBuffersLabel.Name = "lostBuffersLabel";
            lostBuffersLabel.Text = "Lost buffers: 0";
            // 
            // refreshTimer
            // 
            refreshTimer.Enabled = true;
            refreshTimer.Interval = 200;
            refreshTimer.Tick += new EventHandler(refreshTimer_Tick);
            // 
            // OutMPXPanel
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(deviceComboBox);
            Controls.Add(gainLabel);
            Controls.Add(gainTrackBar);
            Controls.Add(startButton);
            Controls.Add(bufferProgressBar);
            Controls.Add(lostBuffersLabel);
            Name = "OutMPXPanel";
            Size = new Size(210, 130);
            ((ISupportInitialize)gainTrackBar).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
