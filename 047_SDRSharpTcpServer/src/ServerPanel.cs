/*
 * The constructor builds the Player around the audio processor, then loads the saved port and gain
 * into the controls, whose change events pass the gain on to the Player. The Start button toggles
 * the server, and a 200 ms timer polls the Player for the client count, buffer fill and lost
 * buffers. The running state lives in _running and the port box's Enabled flag, both set by
 * startButton_Click and StopServer.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Net.Sockets;
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.TcpServer
{
    /// <summary>
    /// Starts and stops the audio server on the chosen port, sets its gain (fixed in dB, or
    /// automatic) and shows the connected clients, the buffer fill and the lost buffers. The port
    /// and the gain are kept in the settings.
    /// </summary>
    public class ServerPanel : UserControl
    {
        private const int DefaultPort = 7355;

        private readonly ISharpControl _control;
        private readonly Player _player;
        private bool _running;
        private IContainer components;
        private Label portLabel;
        private NumericUpDown portNumericUpDown;
        private Button startButton;
        private CheckBox autoGainCheckBox;
        private TrackBar gainTrackBar;
        private Label gainLabel;
        private Label clientsLabel;
        private ProgressBar bufferProgressBar;
        private Label lostBuffersLabel;
        private Timer refreshTimer;

        public ServerPanel(AudioProcessor audioProcessor, ISharpControl control)
        {
            InitializeComponent();
            _control = control;
            // The Player must exist before the settings below are written into the controls,
            // because those writes can raise gain_Changed, which uses _player.
            _player = new Player(audioProcessor);
            // NumericUpDown throws on a value outside its range (1 to 65535), so a stored 70000
            // becomes 65535 rather than an exception.
            portNumericUpDown.Value = Math.Max(1, Math.Min(65535, Utils.GetIntSetting("TcpServer.Port", DefaultPort)));
            // The clamp uses the trackbar's -30 to 30 range set in InitializeComponent, so that
            // call has to come first.
            gainTrackBar.Value = Math.Max(gainTrackBar.Minimum, Math.Min(gainTrackBar.Maximum, Utils.GetIntSetting("TcpServer.Gain", 0)));
            autoGainCheckBox.Checked = Utils.GetBooleanSetting("TcpServer.AutoGain", false);
            // Writing an unchanged value raises no event, for example a gain of 0 into a trackbar
            // already at 0. This call makes sure the Player and the label get the loaded gain
            // anyway.
            gain_Changed(null, null);
        }

        public void StoreSettings()
        {
            Utils.SaveSetting("TcpServer.Port", (int)portNumericUpDown.Value);
            Utils.SaveSetting("TcpServer.Gain", gainTrackBar.Value);
            Utils.SaveSetting("TcpServer.AutoGain", autoGainCheckBox.Checked);
        }

        /// <summary>
        /// Stopping the Player and resetting the button and port box also serves the host's own
        /// shutdown.
        /// </summary>
        public void StopServer()
        {
            _player.Stop();
            _running = false;
            startButton.Text = "Start";
            portNumericUpDown.Enabled = true;
        }

        /// <summary>
        /// A port that can't be listened on (in use, say) leaves the server stopped and says why.
        /// </summary>
        private void startButton_Click(object sender, EventArgs e)
        {
            if (_running)
            {
                StopServer();
                return;
            }
            try
            {
                _player.Start((int)portNumericUpDown.Value);
            }
            catch (SocketException ex)
            {
                _player.Stop();
                // The error stays in the clients label because the timer only rewrites that label
                // while the server runs.
                clientsLabel.Text = ex.Message;
                return;
            }
            _running = true;
            startButton.Text = "Stop";
            // The port box stays locked while the server runs, so its value always shows the port
            // being served.
            portNumericUpDown.Enabled = false;
        }

        /// <summary>
        /// A gain of zero is the Player's automatic gain; otherwise the trackbar's dB as a factor.
        /// </summary>
        private void gain_Changed(object sender, EventArgs e)
        {
            // Here dB becomes an amplitude factor: 20 dB gives 10^1 = 10, -6 dB gives about 0.5,
            // and the maximum 30 dB gives about 31.6.
            _player.Gain = autoGainCheckBox.Checked ? 0f : (float)Math.Pow(10, gainTrackBar.Value / 20.0);
            gainTrackBar.Enabled = !autoGainCheckBox.Checked;
            gainLabel.Text = autoGainCheckBox.Checked ? "Gain auto" : "Gain " + gainTrackBar.Value + " dB";
        }

        private void refreshTimer_Tick(object sender, EventArgs e)
        {
            if (_running)
            {
                clientsLabel.Text = "Clients: " + _player.ConnectedClients;
            }
            // ProgressBar.Value throws outside the bar's 0 to 100 range, so the Player's buffer
            // figure is clamped first.
            bufferProgressBar.Value = Math.Max(0, Math.Min(100, _player.BufferSize));
            lostBuffersLabel.Text = "Lost buffers: " + _player.LostBuffers;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            portLabel = new Label();
            portNumericUpDown = new NumericUpDown();
            startButton = new Button();
            autoGainCheckBox = new CheckBox();
            gainTrackBar = new TrackBar();
            gainLabel = new Label();
            clientsLabel = new Label();
            bufferProgressBar = new ProgressBar();
            lostBuffersLabel = new Label();
            refreshTimer = new Timer(components);
            ((ISupportInitialize)portNumericUpDown).BeginInit();
            ((ISupportInitialize)gainTrackBar).BeginInit();
            SuspendLayout();
            // 
            // portLabel
            // 
            portLabel.AutoSize = true;
            portLabel.Location = new Point(6, 9);
            portLabel.Name = "portLabel";
            portLabel.Text = "Port";
            // 
            // portNumericUpDown
            // 
            portNumericUpDown.Location = new Point(40, 6);
            portNumericUpDown.Minimum = 1;
            portNumericUpDown.Maximum = 65535;
            portNumericUpDown.Name = "portNumericUpDown";
            portNumericUpDown.Size = new Size(70, 20);
            portNumericUpDown.TabIndex = 0;
            portNumericUpDown.Value = DefaultPort;
            // 
            // startButton
            // 
            startButton.Location = new Point(125, 4);
            startButton.Name = "startButton";
            startButton.Size = new Size(75, 23);
            startButton.TabIndex = 1;
            startButton.Text = "Start";
            startButton.Click += new EventHandler(startButton_Click);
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
            gainTrackBar.Location = new Point(80, 32);
            gainTrackBar.Minimum = -30;
            gainTrackBar.Maximum = 30;
            gainTrackBar.Name = "gainTrackBar";
            gainTrackBar.Size = new Size(124, 45);
            gainTrackBar.TabIndex = 2;
            gainTrackBar.TickStyle = TickStyle.None;
            gainTrackBar.ValueChanged += new EventHandler(gain_Changed);
            // 
            // autoGainCheckBox
            // 
            autoGainCheckBox.AutoSize = true;
            autoGainCheckBox.Location = new Point(6, 76);
            autoGainCheckBox.Name = "autoGainCheckBox";
            autoGainCheckBox.TabIndex = 3;
            autoGainCheckBox.Text = "Automatic gain";
            autoGainCheckBox.CheckedChanged += new EventHandler(gain_Changed);
            // 
            // clientsLabel
            // 
            clientsLabel.AutoSize = true;
            clientsLabel.Location = new Point(6, 104);
            clientsLabel.Name = "clientsLabel";
            clientsLabel.Text = "Clients: 0";
            // 
            // bufferProgressBar
            // 
            bufferProgressBar.Location = new Point(125, 102);
            bufferProgressBar.Name = "bufferProgressBar";
            bufferProgressBar.Size = new Size(79, 18);
            // 
            // lostBuffersLabel
            // 
            lostBuffersLabel.AutoSize = true;
            lostBuffersLabel.Location = new Point(6, 126);
            lostBuffersLabel.Name = "lostBuffersLabel";
            lostBuffersLabel.Text = "Lost buffers: 0";
            // 
            // refreshTimer
            // 
            refreshTimer.Enabled = true;
            refreshTimer.Interval = 200;
            refreshTimer.Tick += new EventHandler(refreshTimer_Tick);
            // 
            // ServerPanel
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(portLabel);
            Controls.Add(portNumericUpDown);
            Controls.Add(startButton);
            Controls.Add(gainLabel);
            Controls.Add(gainTrackBar);
            Controls.Add(autoGainCheckBox);
            Controls.Add(clientsLabel);
            Controls.Add(bufferProgressBar);
            Controls.Add(lostBuffersLabel);
            Name = "ServerPanel";
            Size = new Size(210, 148);
            ((ISupportInitialize)portNumericUpDown).EndInit();
            ((ISupportInitialize)gainTrackBar).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
