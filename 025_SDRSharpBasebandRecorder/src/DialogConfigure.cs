/*
 * Holds a copy of the panel's settings in its controls; nothing reaches the panel until OK, and
 * Cancel or closing the form leaves it as it was. The size limit spin box is enabled only while
 * its check box is ticked, both on load and whenever the box changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SDRSharp.BasebandRecorder
{
    /// <summary>
    /// Edits the panel's recording settings: the base folder, the sample and file formats and
    /// the file size limit. OK writes them back to the panel, with the file size they give.
    /// </summary>
    public class DialogConfigure : Form
    {
        /// <summary>
        /// The limit is shown in mebibytes: 524,288,000 bytes appear as 500.
        /// </summary>
        private const double BytesToMb = 1.0 / (1024.0 * 1024.0);

        private readonly RecordingPanel _panel;

        private TextBox folderTextBox;
        private Button folderButton;
        private ComboBox sampleFormatComboBox;
        private ComboBox fileFormatComboBox;
        private CheckBox limitCheckBox;
        private NumericUpDown limitNumericUpDown;
        private Button okButton;
        private Button cancelButton;

        public DialogConfigure(RecordingPanel panel)
        {
            _panel = panel;
            InitializeComponent();

            folderTextBox.Text = _panel.FilePath;
            // The index is the enum value cast to int, so the item order must follow
            // WavSampleFormat's and WaveFileFormat's.
            sampleFormatComboBox.SelectedIndex = (int)_panel.SampleFormat;
            fileFormatComboBox.SelectedIndex = (int)_panel.FileFormat;
            limitCheckBox.Checked = _panel.FileLimiterEnable;
            // Clamped into 1 to 1,048,576: a stored limit of 0 bytes shows as 1.
            limitNumericUpDown.Value = Math.Max(limitNumericUpDown.Minimum, Math.Min(limitNumericUpDown.Maximum, (decimal)Math.Round(_panel.FileLimitInByte * BytesToMb)));
            limitNumericUpDown.Enabled = limitCheckBox.Checked;
        }

        private void InitializeComponent()
        {
            folderTextBox = new TextBox();
            folderButton = new Button();
            sampleFormatComboBox = new ComboBox();
            fileFormatComboBox = new ComboBox();
            limitCheckBox = new CheckBox();
            limitNumericUpDown = new NumericUpDown();
            okButton = new Button();
            cancelButton = new Button();
            var folderLabel = new Label { Text = "Base folder", Location = new Point(12, 15), AutoSize = true };
            var sampleFormatLabel = new Label { Text = "Sample format", Location = new Point(12, 48), AutoSize = true };
            var fileFormatLabel = new Label { Text = "File format", Location = new Point(12, 78), AutoSize = true };
            var megabyteLabel = new Label { Text = "MB", Location = new Point(222, 110), AutoSize = true };

            folderTextBox.Name = "folderTextBox";
            folderTextBox.Location = new Point(100, 12);
            folderTextBox.Size = new Size(200, 20);

            folderButton.Name = "folderButton";
            folderButton.Text = "...";
            folderButton.Location = new Point(306, 10);
            folderButton.Size = new Size(30, 23);
            folderButton.Click += FolderButton_Click;

            sampleFormatComboBox.Name = "sampleFormatComboBox";
            sampleFormatComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            sampleFormatComboBox.Items.AddRange(new object[] { "8 Bit PCM IQ", "16 Bit PCM IQ", "32 Bit IEEE Float IQ" });
            sampleFormatComboBox.Location = new Point(100, 45);
            sampleFormatComboBox.Size = new Size(236, 21);

            fileFormatComboBox.Name = "fileFormatComboBox";
            fileFormatComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            fileFormatComboBox.Items.AddRange(new object[] { "WAV (files up to 2 GB)", "WAV (files up to 4 GB)", "RF64 (large files)" });
            fileFormatComboBox.Location = new Point(100, 75);
            fileFormatComboBox.Size = new Size(236, 21);

            limitCheckBox.Name = "limitCheckBox";
            limitCheckBox.Text = "Limit file size to";
            limitCheckBox.Location = new Point(12, 108);
            limitCheckBox.AutoSize = true;
            limitCheckBox.CheckedChanged += (s, e) => limitNumericUpDown.Enabled = limitCheckBox.Checked;

            limitNumericUpDown.Name = "limitNumericUpDown";
            limitNumericUpDown.Minimum = 1;
            limitNumericUpDown.Maximum = 1048576;
            limitNumericUpDown.Location = new Point(130, 107);
            limitNumericUpDown.Size = new Size(86, 20);

            okButton.Name = "okButton";
            okButton.Text = "OK";
            okButton.Location = new Point(180, 145);
            okButton.Size = new Size(75, 23);
            okButton.Click += OkButton_Click;

            cancelButton.Name = "cancelButton";
            cancelButton.Text = "Cancel";
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(261, 145);
            cancelButton.Size = new Size(75, 23);

            AcceptButton = okButton;
            CancelButton = cancelButton;
            ClientSize = new Size(348, 180);
            Controls.AddRange(new Control[] { folderLabel, folderTextBox, folderButton, sampleFormatLabel, sampleFormatComboBox, fileFormatLabel, fileFormatComboBox, limitCheckBox, limitNumericUpDown, megabyteLabel, okButton, cancelButton });
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = _panel.PluginVersion;
        }

        private void FolderButton_Click(object sender, EventArgs e)
        {
            using (var dialog = new FolderBrowserDialog())
            {
                dialog.SelectedPath = folderTextBox.Text;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    folderTextBox.Text = dialog.SelectedPath;
            }
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            _panel.FilePath = folderTextBox.Text;
            _panel.SampleFormat = (WavSampleFormat)sampleFormatComboBox.SelectedIndex;
            _panel.FileFormat = (WaveFileFormat)fileFormatComboBox.SelectedIndex;
            _panel.FileLimiterEnable = limitCheckBox.Checked;
            // Back to bytes: 500 gives 524,288,000, and the largest value, 1,048,576, gives one
            // tebibyte.
            _panel.FileLimitInByte = (long)limitNumericUpDown.Value * 1024 * 1024;
            // The recorder gets the size these give at once: the limit, or the file format's own.
            if (_panel.FileLimiterEnable)
                _panel.MaxFileSize = _panel.FileLimitInByte;
            else if (_panel.FileFormat == WaveFileFormat.WAV32Compatible)
                _panel.MaxFileSize = 2147483648L;
            else if (_panel.FileFormat == WaveFileFormat.WAV32Full)
                _panel.MaxFileSize = 4294967296L;
            else
                _panel.MaxFileSize = 1073741824000L;
            // Enter reaches here too, through AcceptButton.
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
