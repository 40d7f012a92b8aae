/*
 * A strip with two mode buttons, two "..." configuration buttons and a label lets the user switch
 * the radio between a stored Digital and a stored Analog setup. All settings work is passed to a
 * ModeEngine that this control creates from the host control and disposes with itself. The stored
 * profiles are read when the control's Load event fires, so clicks before that see the engine's
 * freshly constructed profiles. Switching a mode also writes a short confirmation through the OSD
 * engine.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SDRSharp.Common;

namespace SDRSharp.AccessibilityPlugin
{
    public class ModeControl : UserControl
    {
        private readonly ISharpControl sharpControl;

        private readonly OSDEngine osdControl;
        private readonly ModeEngine modeControl;

        private IContainer components;
        private Button button1;
        private Button button2;
        private Button button3;
        private Label label1;
        private ToolTip toolTip1;
        private Button button4;

        public ModeControl(ISharpControl control, OSDEngine osd)
        {
            sharpControl = control;
            osdControl = osd;
            // The engine is created here, so this control owns it and releases it in Dispose.
            modeControl = new ModeEngine(control);
            InitializeComponent();
            // Label contrast follows the background: if any colour channel is above 100 the text
            // turns black, otherwise white. For example, (120, 30, 30) gives black text and (80,
            // 80, 80) gives white.
            BackColorChanged += ModeControl_BackColorChanged;
        }

        private void ModeControl_Load(object sender, EventArgs e)
        {
            // Loads both stored profiles into the engine once the control is first shown.
            modeControl.Load();
        }

        private void ModeControl_BackColorChanged(object sender, EventArgs e)
        {
            if (BackColor.R > 100 || BackColor.G > 100 || BackColor.B > 100)
            {
                label1.ForeColor = Color.Black;
            }
            else
            {
                label1.ForeColor = Color.White;
            }
        }

        private void Button1_Click(object sender, EventArgs e)
        {
            // A profile that was never initialized is not applied. The user is offered its
            // configuration dialog instead and must click again afterwards to switch.
            if (!modeControl.DigitalSettings.IsInitialized)
            {
                TryInitialization(ModeType.Digital);
                return;
            }
            
            modeControl.SetMode(ModeType.Digital);
            osdControl.WriteText("Digital Mode Active");
        }

        private void Button2_Click(object sender, EventArgs e)
        {
            if (!modeControl.AnalogSettings.IsInitialized)
            {
                TryInitialization(ModeType.Analog);
                return;
            }
            modeControl.SetMode(ModeType.Analog);
            osdControl.WriteText("Analog Mode Active");
        }

        private void Button3_Click(object sender, EventArgs e)
        {
            // The dialog takes the host form's background colour so it matches the surrounding
            // window.
            modeControl.ShowConfig(ParentForm.BackColor, ModeType.Digital);
        }

        private void Button4_Click(object sender, EventArgs e)
        {
            modeControl.ShowConfig(ParentForm.BackColor, ModeType.Analog);
        }

        private void TryInitialization(ModeType mode)
        {
            // Only Yes opens the dialog. No and Cancel both leave everything as it was.
            if (MessageBox.Show(mode + " Mode has not been intialized. Would you like to initialize it now?",
                mode + " Mode Needs Initialization...", MessageBoxButtons.YesNoCancel) == DialogResult.Yes)
            {
                if (mode == ModeType.Analog)
                {
                    modeControl.ShowConfig(ParentForm.BackColor, ModeType.Analog);
                }
                else
                {
                    modeControl.ShowConfig(ParentForm.BackColor, ModeType.Digital);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    modeControl.Dispose();
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            button1 = new Button();
            button2 = new Button();
            button3 = new Button();
            label1 = new Label();
            toolTip1 = new ToolTip(components);
            button4 = new Button();
            SuspendLayout();

            // button1
            button1.FlatStyle = FlatStyle.System;
            button1.Location = new Point(84, 9);
            button1.Name = "button1";
            button1.Size = new Size(84, 26);
            button1.TabIndex = 0;
            button1.Text = "Digital";
            toolTip1.SetToolTip(button1, "Set Digital Mode");
            button1.UseVisualStyleBackColor = true;
            button1.Click += Button1_Click;

            // button2
            button2.FlatStyle = FlatStyle.System;
            button2.Location = new Point(225, 9);
            button2.Name = "button2";
            button2.Size = new Size(84, 26);
            button2.TabIndex = 1;
            button2.Text = "Analog";
            toolTip1.SetToolTip(button2, "Set Analog Mode");
            button2.UseVisualStyleBackColor = true;
            button2.Click += Button2_Click;

            // button3
            button3.FlatStyle = FlatStyle.System;
            button3.Location = new Point(167, 9);
            button3.Name = "button3";
            button3.Size = new Size(31, 26);
            button3.TabIndex = 2;
            button3.Text = "...";
            toolTip1.SetToolTip(button3, "Configure Digital Mode...");
            button3.UseVisualStyleBackColor = true;
            button3.Click += Button3_Click;

            // label1
            label1.AutoSize = true;
            label1.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            label1.Location = new Point(22, 14);
            label1.Name = "label1";
            label1.Size = new Size(39, 15);
            label1.TabIndex = 12;
            label1.Text = "Mode";

            // button4
            button4.FlatStyle = FlatStyle.System;
            button4.Location = new Point(308, 9);
            button4.Name = "button4";
            button4.Size = new Size(31, 26);
            button4.TabIndex = 13;
            button4.Text = "...";
            toolTip1.SetToolTip(button4, "Configure Analog Mode...");
            button4.UseVisualStyleBackColor = true;
            button4.Click += Button4_Click;

            // ModeControl
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(button4);
            Controls.Add(label1);
            Controls.Add(button3);
            Controls.Add(button2);
            Controls.Add(button1);
            Name = "ModeControl";
            Size = new Size(357, 52);
            Load += ModeControl_Load;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
