/*
 * Holds the lock state for the plugin and shows the tuned frequency both here and in the aux
 * window. Toggling to locked captures the radio's current Frequency and CenterFrequency, which the
 * plugin reads whenever either changes. A timer refreshes the labels and polls the aux window for
 * clicks, so both buttons drive the same toggle. EnableControls and DisableControls force the
 * state to unlocked by setting LockEnabled true before calling the toggle.
 */
#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.Radio;

#endregion

namespace SDRSharp.FrequencyLock
{
    public class FrequencyLockPanel : UserControl
    {
        private readonly AuxWindow _auxWindow;
        private readonly ISharpControl _control;
        private IContainer components;
        private GroupBox groupBox1;
        private CheckBox auxWindowCheckBox;
        private Button lockButton;
        private Label frequencyLabel;
        private Timer displayUpdateTimer;

        public FrequencyLockPanel(ISharpControl control)
        {
            InitializeComponent();
            _control = control;
            _auxWindow = new AuxWindow();
            auxWindowCheckBox.Checked = Utils.GetBooleanSetting("LockFreqAuxWindowEnable");
            // The panel starts unlocked with its controls disabled, and the aux window stays
            // hidden even if the saved checkbox value is true.
            DisableControls();
        }

        public bool LockEnabled { get; set; }

        public long LockFrequncy { get; set; }

        public long LockCenterFrequency { get; set; }

        public void StoreSettings()
        {
            Utils.SaveSetting("LockFreqAuxWindowEnable", auxWindowCheckBox.Checked);
        }

        public void DisableControls()
        {
            auxWindowCheckBox.Enabled = false;
            _auxWindow.Visible = false;
            lockButton.Enabled = false;
            // Setting LockEnabled true first makes the toggle take its unlock branch, so the panel
            // always ends unlocked with the button reading Lock, whatever the prior state.
            LockEnabled = true;
            lockButton_Click(null, null);
        }

        public void EnableControls()
        {
            auxWindowCheckBox.Enabled = true;
            // Reapplies the checkbox state, because DisableControls hid the aux window regardless
            // of it.
            auxWindowCheckBox_CheckedChanged(null, null);
            lockButton.Enabled = true;
            LockEnabled = true;
            lockButton_Click(null, null);
        }

        private void auxWindowCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            _auxWindow.Visible = auxWindowCheckBox.Checked;
        }

        private void lockButton_Click(object sender, EventArgs e)
        {
            if (LockEnabled)
            {
                LockEnabled = false;
                lockButton.Text = _auxWindow.LockButtonText = "Lock";
            }
            else
            {
                LockEnabled = true;
                LockFrequncy = _control.Frequency;
                LockCenterFrequency = _control.CenterFrequency;
                lockButton.Text = _auxWindow.LockButtonText = "Unlock";
            }
        }

        private void displayUpdateTimer_Tick(object sender, EventArgs e)
        {
            // For example, 121125000 Hz becomes 121.125, formatted with at least three and up to
            // six decimals as "121.125 MHz". 1090000000 Hz gets a group separator: "1,090.000 MHz"
            // in an invariant-style culture.
            frequencyLabel.Text = _auxWindow.Frequency = String.Format("{0:0,0.000###} MHz",
                                                                       (_control.Frequency / 1000000.0));
            if (_auxWindow.LockButtonClick)
            {
                lockButton_Click(null, null);
            }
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
            groupBox1 = new GroupBox();
            frequencyLabel = new Label();
            auxWindowCheckBox = new CheckBox();
            lockButton = new Button();
            displayUpdateTimer = new Timer(components);
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // groupBox1
            // 
            groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBox1.Controls.Add(frequencyLabel);
            groupBox1.Controls.Add(auxWindowCheckBox);
            groupBox1.Controls.Add(lockButton);
            groupBox1.Location = new Point(3, 3);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(210, 89);
            groupBox1.TabIndex = 12;
            groupBox1.TabStop = false;
            // 
            // frequencyLabel
            // 
            frequencyLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            frequencyLabel.AutoSize = true;
            frequencyLabel.Font = new Font("MS Reference Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            frequencyLabel.Location = new Point(6, 21);
            frequencyLabel.Name = "frequencyLabel";
            frequencyLabel.Size = new Size(172, 24);
            frequencyLabel.TabIndex = 17;
            frequencyLabel.Text = "121.125000 MHz";
            // 
            // auxWindowCheckBox
            // 
            auxWindowCheckBox.AutoSize = true;
            auxWindowCheckBox.Location = new Point(9, 61);
            auxWindowCheckBox.Name = "auxWindowCheckBox";
            auxWindowCheckBox.Size = new Size(83, 17);
            auxWindowCheckBox.TabIndex = 16;
            auxWindowCheckBox.Text = "Aux window";
            auxWindowCheckBox.UseVisualStyleBackColor = true;
            auxWindowCheckBox.CheckedChanged += auxWindowCheckBox_CheckedChanged;
            // 
            // lockButton
            // 
            lockButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            lockButton.Location = new Point(98, 57);
            lockButton.Name = "lockButton";
            lockButton.Size = new Size(106, 23);
            lockButton.TabIndex = 15;
            lockButton.Text = "Lock";
            lockButton.UseVisualStyleBackColor = true;
            lockButton.Click += lockButton_Click;
            // 
            // displayUpdateTimer
            // 
            displayUpdateTimer.Enabled = true;
            displayUpdateTimer.Tick += displayUpdateTimer_Tick;
            // 
            // FrequencyLockPanel
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(groupBox1);
            Name = "FrequencyLockPanel";
            Size = new Size(217, 123);
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
