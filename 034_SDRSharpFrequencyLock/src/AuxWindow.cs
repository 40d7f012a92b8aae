/*
 * A small always-on-top window that mirrors the panel's frequency readout and lock button. Its
 * button only records a click in a flag. The owning panel polls LockButtonClick on each timer tick
 * and runs its own toggle. It then pushes the button text and frequency back through the
 * setter-only properties.
 */
#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


#endregion

namespace SDRSharp.FrequencyLock
{
    public class AuxWindow : Form
    {
        private IContainer components;
        private Button lockButton;
        private Label frequencyLabel;
        private bool _buttonClick;

        public AuxWindow()
        {
            InitializeComponent();
        }

        public string LockButtonText
        {
            set { lockButton.Text = value; }
        }

        public string Frequency
        {
            set { frequencyLabel.Text = value; }
        }

        public bool LockButtonClick
        {
            // Reading returns whether a click happened since the last read and clears the flag, so
            // each click is acted on by one poll only; a second read returns false.
            get
            {
                var temp = _buttonClick;
                _buttonClick = false;
                return temp;
            }
        }

        private void lockButton_Click(object sender, EventArgs e)
        {
            _buttonClick = true;
        }

        protected override void WndProc(ref Message m)
        {
            // WM_SYSCOMMAND with SC_CLOSE (system close shortcut) is ignored; the panel controls visibility.
            if (m.Msg == 0x0112 && ((int)m.WParam & 0xFFF0) == 0xF060)
            {
                return;
            }
            base.WndProc(ref m);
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
            lockButton = new Button();
            frequencyLabel = new Label();
            SuspendLayout();
            // 
            // lockButton
            // 
            lockButton.Location = new Point(78, 39);
            lockButton.Name = "lockButton";
            lockButton.Size = new Size(94, 23);
            lockButton.TabIndex = 2;
            lockButton.Text = "Lock";
            lockButton.UseVisualStyleBackColor = true;
            lockButton.Click += lockButton_Click;
            // 
            // frequencyLabel
            // 
            frequencyLabel.AutoSize = true;
            frequencyLabel.Font = new Font("MS Reference Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            frequencyLabel.Location = new Point(12, 9);
            frequencyLabel.Name = "frequencyLabel";
            frequencyLabel.Size = new Size(172, 24);
            frequencyLabel.TabIndex = 3;
            frequencyLabel.Text = "121.125000 MHz";
            // 
            // AuxWindow
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(184, 67);
            ControlBox = false;
            Controls.Add(frequencyLabel);
            Controls.Add(lockButton);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AuxWindow";
            ShowIcon = false;
            ShowInTaskbar = false;
            Text = "Frequency lock";
            TopMost = true;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
