/*
 * Shows and edits one of the engine's two mode presets, picked by the ModeType given at
 * construction. The Setting property maps Digital to the engine's digital preset and every other
 * mode to the analog one. The constructor fills the three program boxes from that preset and
 * writes its summary. Store passes the trimmed box texts to the engine's digital or analog store
 * call, Clear asks the engine to clear the mode, and each then rereads the preset to refresh the
 * summary. The form keeps no copy of the preset, so the summary is built from the engine's object
 * each time it is drawn.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SDRSharp.Radio;

namespace SDRSharp.AccessibilityPlugin
{
    /// <summary>
    /// Configures one mode preset: "Store Current Settings" captures the radio's present state
    /// with up to three companion programs into the preset, "Clear" empties it. The preset's
    /// stored state is shown above the buttons.
    /// </summary>
    public class ModeConfiguration : Form
    {
        private readonly ModeEngine modeEngine;
        private readonly ModeType modeType;
        private IContainer components;
        internal Label SummaryLabel;
        internal TextBox App1TextBox;
        internal TextBox App2TextBox;
        internal TextBox App3TextBox;
        internal Button StoreButton;
        internal Button ClearButton;
        internal Button CloseButton;
        private Label appsLabel;
        private Button browse1Button;
        private Button browse2Button;
        private Button browse3Button;
        private ToolTip toolTip1;

        /// <summary>
        /// Controls exist only after InitializeComponent, so it runs before any box or label is
        /// touched. The colour handler is hooked last, so it runs only on later background changes,
        /// and the labels keep their default text colour until then.
        /// </summary>
        public ModeConfiguration(ModeEngine engine, ModeType mode)
        {
            this.modeEngine = engine;
            this.modeType = mode;
            this.InitializeComponent();
            this.Text = mode + " Mode Configuration";
            ModeSetting setting = this.Setting;
            // A null program path shows as an empty box.
            this.App1TextBox.Text = setting.App1 ?? string.Empty;
            this.App2TextBox.Text = setting.App2 ?? string.Empty;
            this.App3TextBox.Text = setting.App3 ?? string.Empty;
            this.ShowSummary();
            this.BackColorChanged += this.ModeConfiguration_BackColorChanged;
        }

        private ModeSetting Setting
        {
            get { return this.modeType == ModeType.Digital ? this.modeEngine.DigitalSettings : this.modeEngine.AnalogSettings; }
        }

        private void ShowSummary()
        {
            ModeSetting setting = this.Setting;
            // An uninitialized preset is reported as not set, without reading its other fields.
            if (!setting.IsInitialized)
            {
                this.SummaryLabel.Text = this.modeType + " mode: not set";
                return;
            }
            // Squelch shows its threshold only when enabled: enabled with threshold 40 gives
            // "squelch on 40", and disabled gives "squelch off" whatever the threshold.
            this.SummaryLabel.Text = this.modeType + " mode: " + Utils.GetFrequencyDisplay(setting.Frequency, false)
                + ", " + setting.Detector
                + ", bandwidth " + Utils.GetFrequencyDisplay(setting.FilterBandwidth, true)
                + ", squelch " + (setting.SquelchEnabled ? "on " + setting.SquelchThreshold : "off")
                + ", AGC " + (setting.UseAgc ? "on" : "off");
        }

        private void StoreButton_Click(object sender, EventArgs e)
        {
            if (this.modeType == ModeType.Digital)
            {
                // Paths are trimmed, so a box holding only spaces passes an empty string.
                this.modeEngine.AutoSetDigitalMode(this.App1TextBox.Text.Trim(), this.App2TextBox.Text.Trim(), this.App3TextBox.Text.Trim());
            }
            else
            {
                this.modeEngine.AutoSetAnalogMode(this.App1TextBox.Text.Trim(), this.App2TextBox.Text.Trim(), this.App3TextBox.Text.Trim());
            }
            // The summary is rebuilt from the engine's preset, so it shows whatever the store call
            // left there.
            this.ShowSummary();
        }

        private void ClearButton_Click(object sender, EventArgs e)
        {
            // The boxes are blanked here as well, because clearing the engine's preset does not
            // touch the form's text boxes.
            this.modeEngine.ClearSettings(this.modeType);
            this.App1TextBox.Text = string.Empty;
            this.App2TextBox.Text = string.Empty;
            this.App3TextBox.Text = string.Empty;
            this.ShowSummary();
        }

        private void BrowseButton_Click(object sender, EventArgs e)
        {
            // The sender picks the box: browse1 and browse2 map to the first two boxes, and any
            // other sender falls through to the third.
            TextBox target = sender == this.browse1Button ? this.App1TextBox : sender == this.browse2Button ? this.App2TextBox : this.App3TextBox;
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = "Companion Program";
                // The dialog opens on the box's current path, and Cancel leaves the box unchanged.
                dialog.FileName = target.Text;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    target.Text = dialog.FileName;
                }
            }
        }

        private void ModeConfiguration_BackColorChanged(object sender, EventArgs e)
        {
            // A background with every channel at 100 or less counts as dark and gets white text.
            // For example, (100, 100, 100) gives white, but (101, 0, 0) gives black.
            Color color = (this.BackColor.R <= 100 && this.BackColor.G <= 100 && this.BackColor.B <= 100) ? Color.White : Color.Black;
            this.SummaryLabel.ForeColor = color;
            this.appsLabel.ForeColor = color;
        }

        /// <summary>
        /// components owns only toolTip1; the boxes, buttons and labels are disposed by the base
        /// class as child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Relies on toolTip1 already existing, so InitializeComponent creates it before calling
        /// this.
        /// </summary>
        private TextBox NewAppBox(string name, int y)
        {
            TextBox box = new TextBox();
            box.Location = new Point(12, y);
            box.Name = name;
            box.Size = new Size(360, 20);
            this.toolTip1.SetToolTip(box, "Program started with this mode");
            this.Controls.Add(box);
            return box;
        }

        private Button NewBrowseButton(string name, int y)
        {
            Button button = new Button();
            // Placed 6 pixels right of its box (12 + 360 = 372) and 2 pixels higher, so the
            // 24-pixel button is centred on the 20-pixel box.
            button.Location = new Point(378, y - 2);
            button.Name = name;
            button.Size = new Size(31, 24);
            button.Text = "...";
            this.toolTip1.SetToolTip(button, "Choose a program...");
            button.Click += new EventHandler(this.BrowseButton_Click);
            this.Controls.Add(button);
            return button;
        }

        /// <summary>
        /// CloseButton is both the CancelButton and a Cancel DialogResult button, so Escape or
        /// Close ends the form when it is shown with ShowDialog.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.toolTip1 = new ToolTip(this.components);
            this.SummaryLabel = new Label();
            this.appsLabel = new Label();
            this.StoreButton = new Button();
            this.ClearButton = new Button();
            this.CloseButton = new Button();
            this.SuspendLayout();
            this.SummaryLabel.Location = new Point(12, 12);
            this.SummaryLabel.Name = "SummaryLabel";
            this.SummaryLabel.Size = new Size(400, 36);
            this.appsLabel.AutoSize = true;
            this.appsLabel.Location = new Point(12, 56);
            this.appsLabel.Name = "appsLabel";
            this.appsLabel.Text = "Programs to start with this mode:";
            this.App1TextBox = NewAppBox("App1TextBox", 76);
            this.App2TextBox = NewAppBox("App2TextBox", 104);
            this.App3TextBox = NewAppBox("App3TextBox", 132);
            this.browse1Button = NewBrowseButton("browse1Button", 76);
            this.browse2Button = NewBrowseButton("browse2Button", 104);
            this.browse3Button = NewBrowseButton("browse3Button", 132);
            this.StoreButton.Location = new Point(12, 170);
            this.StoreButton.Name = "StoreButton";
            this.StoreButton.Size = new Size(160, 26);
            this.StoreButton.Text = "Store Current Settings";
            this.toolTip1.SetToolTip(this.StoreButton, "Keep the radio's present settings and these programs in this mode");
            this.StoreButton.Click += new EventHandler(this.StoreButton_Click);
            this.ClearButton.Location = new Point(178, 170);
            this.ClearButton.Name = "ClearButton";
            this.ClearButton.Size = new Size(75, 26);
            this.ClearButton.Text = "Clear";
            this.toolTip1.SetToolTip(this.ClearButton, "Clear this mode");
            this.ClearButton.Click += new EventHandler(this.ClearButton_Click);
            this.CloseButton.DialogResult = DialogResult.Cancel;
            this.CloseButton.Location = new Point(334, 170);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new Size(75, 26);
            this.CloseButton.Text = "Close";
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.CloseButton;
            this.ClientSize = new Size(421, 208);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.ClearButton);
            this.Controls.Add(this.StoreButton);
            this.Controls.Add(this.appsLabel);
            this.Controls.Add(this.SummaryLabel);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ModeConfiguration";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
