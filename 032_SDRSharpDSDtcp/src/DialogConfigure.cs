/*
 * Presents the TCP decoder's settings for editing, and copies them back to the panel only when OK
 * is clicked. The constructor loads every value from the panel. Only after loading does it attach
 * the port handler, which rewrites the -i token in the arguments text on each port change;
 * restoring the default arguments also runs that handler.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace SDRSharp.DSDtcp
{
    /// <summary>
    /// Edits the decoder settings of the panel: the TCP port, where DSDPlus.exe is, its arguments
    /// and aux arguments, and what is set on the radio when the decoder starts. A new port is
    /// written into the arguments as -iPORT, so the decoder listens where the audio is sent; OK
    /// stores it all on the panel.
    /// </summary>
    public class DialogConfigure : Form
    {
        private readonly DSDPanel _panel;

        private Label portLabel;
        private NumericUpDown portNumericUpDown;
        private Label pathLabel;
        private TextBox pathTextBox;
        private Button browseButton;
        private Label argumentsLabel;
        private TextBox argumentsTextBox;
        private Label auxArgumentsLabel;
        private TextBox auxArgumentsTextBox;
        private Button defaultsButton;
        private CheckBox disableSquelchCheckBox;
        private CheckBox setNfmBwCheckBox;
        private NumericUpDown bandwidthNumericUpDown;
        private Label versionLabel;
        private Button okButton;
        private Button cancelButton;

        public DialogConfigure(DSDPanel panel)
        {
            InitializeComponent();
            _panel = panel;

            portNumericUpDown.Value = _panel.TcpPort;
            pathTextBox.Text = _panel.DsdPath;
            argumentsTextBox.Text = _panel.DsdArguments;
            auxArgumentsTextBox.Text = _panel.DsdAuxArguments;
            disableSquelchCheckBox.Checked = _panel.DisableSquelchOnDdsStart;
            setNfmBwCheckBox.Checked = _panel.SetNfmBwOnDdsStart;
            // Assigning a NumericUpDown value outside its Minimum and Maximum throws, so the
            // stored bandwidth is clamped into 100..250000 first. For example, 300000 is shown as
            // 250000.
            bandwidthNumericUpDown.Value = Math.Max(bandwidthNumericUpDown.Minimum, Math.Min(bandwidthNumericUpDown.Maximum, _panel.BwOnDsdStart));
            versionLabel.Text = _panel.PluginVersion;
            // The handler is attached after the values are loaded, so setting the port above does
            // not rewrite the arguments just read from the panel.
            portNumericUpDown.ValueChanged += new EventHandler(this.portNumericUpDown_ValueChanged);
        }

        private void portNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            // Every -iN token that starts an argument becomes -i followed by the port. For
            // example, "-i20001 -v" with port 20002 becomes "-i20002 -v". Text with no -i token is
            // left unchanged.
            argumentsTextBox.Text = Regex.Replace(argumentsTextBox.Text, @"(?<=^|\s)-i\d+", "-i" + portNumericUpDown.Value);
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
            // The default arguments may name a different port, so the handler is run again to make
            // them match the spin box.
            portNumericUpDown_ValueChanged(null, null);
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            _panel.TcpPort = (int)portNumericUpDown.Value;
            _panel.DsdPath = pathTextBox.Text;
            _panel.DsdArguments = argumentsTextBox.Text;
            _panel.DsdAuxArguments = auxArgumentsTextBox.Text;
            _panel.DisableSquelchOnDdsStart = disableSquelchCheckBox.Checked;
            _panel.SetNfmBwOnDdsStart = setNfmBwCheckBox.Checked;
            // The clamped value shown in the dialog is what gets stored, so a stored bandwidth
            // that was out of range changes on OK.
            _panel.BwOnDsdStart = (int)bandwidthNumericUpDown.Value;
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// The port range is 1..65535, and the bandwidth runs from 100 to 250000 in steps of 500.
        /// BeginInit and EndInit bracket these settings.
        /// </summary>
        private void InitializeComponent()
        {
            this.portLabel = new Label();
            this.portNumericUpDown = new NumericUpDown();
            this.pathLabel = new Label();
            this.pathTextBox = new TextBox();
            this.browseButton = new Button();
            this.argumentsLabel = new Label();
            this.argumentsTextBox = new TextBox();
            this.auxArgumentsLabel = new Label();
            this.auxArgumentsTextBox = new TextBox();
            this.defaultsButton = new Button();
            this.disableSquelchCheckBox = new CheckBox();
            this.setNfmBwCheckBox = new CheckBox();
            this.bandwidthNumericUpDown = new NumericUpDown();
            this.versionLabel = new Label();
            this.okButton = new Button();
            this.cancelButton = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.portNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bandwidthNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // portLabel
            // 
            this.portLabel.AutoSize = true;
            this.portLabel.Location = new Point(9, 14);
            this.portLabel.Name = "portLabel";
            this.portLabel.Text = "TCP port";
            // 
            // portNumericUpDown
            // 
            this.portNumericUpDown.Location = new Point(70, 12);
            this.portNumericUpDown.Maximum = 65535;
            this.portNumericUpDown.Minimum = 1;
            this.portNumericUpDown.Name = "portNumericUpDown";
            this.portNumericUpDown.Size = new Size(70, 20);
            // 
            // pathLabel
            // 
            this.pathLabel.AutoSize = true;
            this.pathLabel.Location = new Point(9, 41);
            this.pathLabel.Name = "pathLabel";
            this.pathLabel.Text = "DSD+ program (DSDPlus.exe)";
            // 
            // pathTextBox
            // 
            this.pathTextBox.Location = new Point(12, 59);
            this.pathTextBox.Name = "pathTextBox";
            this.pathTextBox.Size = new Size(400, 20);
            // 
            // browseButton
            // 
            this.browseButton.Location = new Point(418, 57);
            this.browseButton.Name = "browseButton";
            this.browseButton.Size = new Size(30, 23);
            this.browseButton.Text = "...";
            this.browseButton.Click += new EventHandler(this.browseButton_Click);
            // 
            // argumentsLabel
            // 
            this.argumentsLabel.AutoSize = true;
            this.argumentsLabel.Location = new Point(9, 88);
            this.argumentsLabel.Name = "argumentsLabel";
            this.argumentsLabel.Text = "Arguments";
            // 
            // argumentsTextBox
            // 
            this.argumentsTextBox.Location = new Point(12, 106);
            this.argumentsTextBox.Name = "argumentsTextBox";
            this.argumentsTextBox.Size = new Size(436, 20);
            // 
            // auxArgumentsLabel
            // 
            this.auxArgumentsLabel.AutoSize = true;
            this.auxArgumentsLabel.Location = new Point(9, 135);
            this.auxArgumentsLabel.Name = "auxArgumentsLabel";
            this.auxArgumentsLabel.Text = "Aux arguments";
            // 
            // auxArgumentsTextBox
            // 
            this.auxArgumentsTextBox.Location = new Point(12, 153);
            this.auxArgumentsTextBox.Name = "auxArgumentsTextBox";
            this.auxArgumentsTextBox.Size = new Size(436, 20);
            // 
            // defaultsButton
            // 
            this.defaultsButton.Location = new Point(12, 182);
            this.defaultsButton.Name = "defaultsButton";
            this.defaultsButton.Size = new Size(120, 23);
            this.defaultsButton.Text = "Default arguments";
            this.defaultsButton.Click += new EventHandler(this.defaultsButton_Click);
            // 
            // disableSquelchCheckBox
            // 
            this.disableSquelchCheckBox.AutoSize = true;
            this.disableSquelchCheckBox.Location = new Point(12, 215);
            this.disableSquelchCheckBox.Name = "disableSquelchCheckBox";
            this.disableSquelchCheckBox.Text = "Disable squelch when DSD starts";
            // 
            // setNfmBwCheckBox
            // 
            this.setNfmBwCheckBox.AutoSize = true;
            this.setNfmBwCheckBox.Location = new Point(12, 240);
            this.setNfmBwCheckBox.Name = "setNfmBwCheckBox";
            this.setNfmBwCheckBox.Text = "Set NFM and bandwidth (Hz) when DSD starts";
            // 
            // bandwidthNumericUpDown
            // 
            this.bandwidthNumericUpDown.Increment = 500;
            this.bandwidthNumericUpDown.Location = new Point(290, 238);
            this.bandwidthNumericUpDown.Maximum = 250000;
            this.bandwidthNumericUpDown.Minimum = 100;
            this.bandwidthNumericUpDown.Name = "bandwidthNumericUpDown";
            this.bandwidthNumericUpDown.Size = new Size(80, 20);
            // 
            // versionLabel
            // 
            this.versionLabel.AutoSize = true;
            this.versionLabel.Location = new Point(9, 277);
            this.versionLabel.Name = "versionLabel";
            // 
            // okButton
            // 
            this.okButton.Location = new Point(292, 272);
            this.okButton.Name = "okButton";
            this.okButton.Size = new Size(75, 23);
            this.okButton.Text = "OK";
            this.okButton.Click += new EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(373, 272);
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
            this.ClientSize = new Size(460, 306);
            this.Controls.AddRange(new Control[]
            {
                this.portLabel, this.portNumericUpDown, this.pathLabel, this.pathTextBox, this.browseButton,
                this.argumentsLabel, this.argumentsTextBox, this.auxArgumentsLabel, this.auxArgumentsTextBox,
                this.defaultsButton, this.disableSquelchCheckBox, this.setNfmBwCheckBox, this.bandwidthNumericUpDown,
                this.versionLabel, this.okButton, this.cancelButton
            });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogConfigure";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "DSD TCP - Configure";
            ((System.ComponentModel.ISupportInitialize)(this.portNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bandwidthNumericUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
