/*
 * Lets the user edit the panel's decoder settings in a modal form, and writes them back to the
 * panel only when OK is clicked. The constructor copies the panel's values into the controls. The
 * audio-devices button lists the input and output devices. The two index setters rewrite the -i
 * and -o tokens in the arguments text through SetArgument, and the input setter also remembers the
 * chosen device's name. Cancel leaves the panel as the constructor left it, with its input device
 * cleared.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SDRSharp.Radio.PortAudio;

namespace SDRSharp.DSD
{
    /// <summary>
    /// Edits the decoder settings of the panel: where DSDPlus.exe is, its arguments and aux
    /// arguments, and the Fastlane flag. The audio devices picked in AudioDevices are written into
    /// the arguments as -iN (decoder input) and -oN (decoder output); OK stores it all on the panel.
    /// </summary>
    public class DialogConfigure : Form
    {
        private readonly DSDPanel _panel;
        /// <summary>
        /// The devices are enumerated once, when the form is created, and every index in this
        /// dialog refers to this snapshot of the lists.
        /// </summary>
        private readonly List<AudioDevice> _inputDevices = AudioDevice.GetDevices(DeviceDirection.Input);
        private readonly List<AudioDevice> _outputDevices = AudioDevice.GetDevices(DeviceDirection.Output);
        /// <summary>
        /// This stays empty unless InputAudioDeviceIndex gets an index inside the input list, and
        /// whatever it holds is handed to the panel on OK.
        /// </summary>
        private string _inputAudioDevice = string.Empty;

        private Label pathLabel;
        private TextBox pathTextBox;
        private Button browseButton;
        private Label argumentsLabel;
        private TextBox argumentsTextBox;
        private Label auxArgumentsLabel;
        private TextBox auxArgumentsTextBox;
        private Button defaultsButton;
        private Button audioDevicesButton;
        private CheckBox fastlaneCheckBox;
        private Label versionLabel;
        private Button okButton;
        private Button cancelButton;

        public DialogConfigure(DSDPanel panel)
        {
            InitializeComponent();
            _panel = panel;
            // The device picked here is only offered to the panel once, after this dialog.
            _panel.InputAudioDevice = string.Empty;

            pathTextBox.Text = _panel.DsdPath;
            argumentsTextBox.Text = _panel.DsdArguments;
            auxArgumentsTextBox.Text = _panel.DsdAuxArguments;
            fastlaneCheckBox.Checked = _panel.DsdplusIsFastlane;
            versionLabel.Text = _panel.PluginVersion;
        }

        /// <summary>
        /// The decoder's input device, counted from 1 among the input devices: the -i argument.
        /// </summary>
        public int InputAudioDeviceIndex
        {
            get
            {
                // The lookbehind matches -i only at the start of the text or after whitespace, so
                // a token such as x-i5 is ignored. When there is no -i token, the getter returns
                // 0.
                var match = Regex.Match(argumentsTextBox.Text, @"(?<=^|\s)-i(\d+)");
                return match.Success ? int.Parse(match.Groups[1].Value) : 0;
            }
            set
            {
                argumentsTextBox.Text = SetArgument(argumentsTextBox.Text, "-i", value);
                // Out-of-range values, such as 0 or a count past the list, still rewrite the
                // argument but leave the remembered device name as it was.
                if (value >= 1 && value <= _inputDevices.Count)
                {
                    _inputAudioDevice = _inputDevices[value - 1].Name;
                }
            }
        }

        /// <summary>
        /// The decoder's output device, counted from 1 among the output devices: the -o argument.
        /// </summary>
        public int OutputAudioDeviceIndex
        {
            set { argumentsTextBox.Text = SetArgument(argumentsTextBox.Text, "-o", value); }
        }

        /// <summary>
        /// The first branch replaces every existing token, and the second appends one. For example,
        /// "-i2 -o1" with flag -i and value 3 becomes "-i3 -o1". Empty text with flag -o and value
        /// 4 becomes " -o4", with a leading space.
        /// </summary>
        private static string SetArgument(string arguments, string flag, int value)
        {
            var pattern = @"(?<=^|\s)" + flag + @"\d+";
            return Regex.IsMatch(arguments, pattern)
                ? Regex.Replace(arguments, pattern, flag + value)
                : arguments + " " + flag + value;
        }

        private void browseButton_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { Filter = "DSDPlus.exe|DSDPlus.exe|Programs (*.exe)|*.exe", FileName = pathTextBox.Text })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    pathTextBox.Text = dialog.FileName;
                }
            }
        }

        private void defaultsButton_Click(object sender, EventArgs e)
        {
            argumentsTextBox.Text = _panel.DefaultArguments;
            auxArgumentsTextBox.Text = _panel.DefaultAuxArguments;
        }

        private void audioDevicesButton_Click(object sender, EventArgs e)
        {
            // The lists keep the order of _inputDevices and _outputDevices, so a device's position
            // counted from 1 matches the index the setters expect.
            var inDevices = _inputDevices.ConvertAll(d => "[ Input] " + d.Name);
            var outDevices = _outputDevices.ConvertAll(d => "[Output] " + d.Name);
            using (var devices = new AudioDevices(this, inDevices, outDevices))
            {
                devices.ShowDialog(this);
            }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // Only this handler copies the edits to the panel. The Cancel button and Escape close
            // the form without touching the panel.
            _panel.DsdPath = pathTextBox.Text;
            _panel.DsdArguments = argumentsTextBox.Text;
            _panel.DsdAuxArguments = auxArgumentsTextBox.Text;
            _panel.DsdplusIsFastlane = fastlaneCheckBox.Checked;
            _panel.InputAudioDevice = _inputAudioDevice;
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Pressing Enter runs okButton_Click because the form's AcceptButton is okButton. The
        /// cancel button sets DialogResult.Cancel and closes the form with no handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.pathLabel = new Label();
            this.pathTextBox = new TextBox();
            this.browseButton = new Button();
            this.argumentsLabel = new Label();
            this.argumentsTextBox = new TextBox();
            this.auxArgumentsLabel = new Label();
            this.auxArgumentsTextBox = new TextBox();
            this.defaultsButton = new Button();
            this.audioDevicesButton = new Button();
            this.fastlaneCheckBox = new CheckBox();
            this.versionLabel = new Label();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.SuspendLayout();
            // 
            // pathLabel
            // 
            this.pathLabel.AutoSize = true;
            this.pathLabel.Location = new Point(9, 9);
            this.pathLabel.Name = "pathLabel";
            this.pathLabel.Text = "DSD+ program (DSDPlus.exe)";
            // 
            // pathTextBox
            // 
            this.pathTextBox.Location = new Point(12, 27);
            this.pathTextBox.Name = "pathTextBox";
            this.pathTextBox.Size = new Size(400, 20);
            // 
            // browseButton
            // 
            this.browseButton.Location = new Point(418, 25);
            this.browseButton.Name = "browseButton";
            this.browseButton.Size = new Size(30, 23);
            this.browseButton.Text = "...";
            this.browseButton.Click += new EventHandler(this.browseButton_Click);
            // 
            // argumentsLabel
            // 
            this.argumentsLabel.AutoSize = true;
            this.argumentsLabel.Location = new Point(9, 56);
            this.argumentsLabel.Name = "argumentsLabel";
            this.argumentsLabel.Text = "Arguments";
            // 
            // argumentsTextBox
            // 
            this.argumentsTextBox.Location = new Point(12, 74);
            this.argumentsTextBox.Name = "argumentsTextBox";
            this.argumentsTextBox.Size = new Size(436, 20);
            // 
            // auxArgumentsLabel
            // 
            this.auxArgumentsLabel.AutoSize = true;
            this.auxArgumentsLabel.Location = new Point(9, 103);
            this.auxArgumentsLabel.Name = "auxArgumentsLabel";
            this.auxArgumentsLabel.Text = "Aux arguments";
            // 
            // auxArgumentsTextBox
            // 
            this.auxArgumentsTextBox.Location = new Point(12, 121);
            this.auxArgumentsTextBox.Name = "auxArgumentsTextBox";
            this.auxArgumentsTextBox.Size = new Size(436, 20);
            // 
            // defaultsButton
            // 
            this.defaultsButton.Location = new Point(12, 150);
            this.defaultsButton.Name = "defaultsButton";
            this.defaultsButton.Size = new Size(120, 23);
            this.defaultsButton.Text = "Default arguments";
            this.defaultsButton.Click += new EventHandler(this.defaultsButton_Click);
            // 
            // audioDevicesButton
            // 
            this.audioDevicesButton.Location = new Point(138, 150);
            this.audioDevicesButton.Name = "audioDevicesButton";
            this.audioDevicesButton.Size = new Size(120, 23);
            this.audioDevicesButton.Text = "Audio devices...";
            this.audioDevicesButton.Click += new EventHandler(this.audioDevicesButton_Click);
            // 
            // fastlaneCheckBox
            // 
            this.fastlaneCheckBox.AutoSize = true;
            this.fastlaneCheckBox.Location = new Point(268, 154);
            this.fastlaneCheckBox.Name = "fastlaneCheckBox";
            this.fastlaneCheckBox.Text = "DSD+ Fastlane";
            // 
            // versionLabel
            // 
            this.versionLabel.AutoSize = true;
            this.versionLabel.Location = new Point(9, 191);
            this.versionLabel.Name = "versionLabel";
            // 
            // okButton
            // 
            this.okButton.Location = new Point(292, 186);
            this.okButton.Name = "okButton";
            this.okButton.Size = new Size(75, 23);
            this.okButton.Text = "OK";
            this.okButton.Click += new EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(373, 186);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new Size(75, 23);
            this.cancelButton.Text = "Cancel";
            // 
            // DialogConfigure
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(460, 220);
            this.Controls.AddRange(new Control[]
            {
                this.pathLabel, this.pathTextBox, this.browseButton, this.argumentsLabel, this.argumentsTextBox,
                this.auxArgumentsLabel, this.auxArgumentsTextBox, this.defaultsButton, this.audioDevicesButton,
                this.fastlaneCheckBox, this.versionLabel, this.okButton, this.cancelButton
            });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogConfigure";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "DSD Interface - Configure";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
