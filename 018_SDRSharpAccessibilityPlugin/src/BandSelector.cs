/*
 * Provides a strip of fourteen buttons that each tune the radio to the lower edge of a preset
 * band. Every Click handler passes a Band value to SwitchBand. SwitchBand picks a start frequency
 * in hertz, writes the band name to the OSD engine, and then assigns the frequency through the
 * ISharpControl given to the constructor. Both collaborators are stored before InitializeComponent
 * runs, so they are in place before any button can raise Click.
 */
using SDRSharp.Common;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SDRSharp.AccessibilityPlugin
{
    public class BandSelector : UserControl
    {
        /// <summary>
        /// Host radio interface. SwitchBand writes the chosen frequency to its Frequency property.
        /// </summary>
        private ISharpControl sharpControl;
        /// <summary>
        /// Receives the band name text that SwitchBand writes before each retune.
        /// </summary>
        private OSDEngine osdControl;
        private IContainer components;
        internal Button RAWButton;
        internal Button CWButton;
        internal Button LSBButton;
        internal Button USBButton;
        internal Button DSBButton;
        internal Button WFMButton;
        internal Button NFMButton;
        internal Button Button1;
        internal Button button2;
        internal Button button3;
        private ToolTip toolTip1;
        internal Button button4;
        internal Button button5;
        internal Button button6;
        internal Button button7;

        public BandSelector(ISharpControl control, OSDEngine osd)
        {
            this.sharpControl = control;
            this.osdControl = osd;
            this.InitializeComponent();
        }

        private void BandSelector_Load(object sender, EventArgs e)
        {
            // The handler is attached only once the control has loaded, so back colour changes
            // before Load do not reach SetBackColors. The direct call below covers the colour
            // present at load time.
            BackColorChanged += new EventHandler(this.BandSelector_BackColorChanged);
            this.SetBackColors();
        }

        private void BandSelector_BackColorChanged(object sender, EventArgs e)
        {
            this.SetBackColors();
        }

        private void SetBackColors()
        {
            if (BackColor.R > 100 || BackColor.G > 100 || BackColor.B > 100)
            {
            }
        }

        /// <summary>
        /// Maps a band to its start frequency in hertz and an OSD label. For example, Band._20m
        /// gives 14000000 (14 MHz) and the text "20 Meter Band". A Band value with no case leaves
        /// Freq at 0, and 0 is still assigned.
        /// </summary>
        private void SwitchBand(Band frequencyBand)
        {
            long Freq = 0;
            switch (frequencyBand)
            {
                case Band.AirBand:
                    Freq = 108000000;
                    this.osdControl.WriteText("Air Band");
                    break;
                case Band.AMBroadcast:
                    Freq = 530000;
                    this.osdControl.WriteText("AM Broadcast Band");
                    break;
                case Band.FMBroadcast:
                    Freq = 87500000;
                    this.osdControl.WriteText("FM Broadcast Band");
                    break;
                case Band._10m:
                    Freq = 28000000;
                    this.osdControl.WriteText("10 Meter Band");
                    break;
                case Band._160m:
                    Freq = 1800000;
                    this.osdControl.WriteText("160 Meter Band");
                    break;
                case Band._20m:
                    Freq = 14000000;
                    this.osdControl.WriteText("20 Meter Band");
                    break;
                case Band._2m:
                    Freq = 144000000;
                    this.osdControl.WriteText("2 Meter Band");
                    break;
                case Band._40m:
                    Freq = 7000000;
                    this.osdControl.WriteText("40 Meter Band");
                    break;
                case Band._70cm:
                    Freq = 420000000;
                    this.osdControl.WriteText("70 Centimeter Band");
                    break;
                case Band._80m:
                    Freq = 3500000;
                    this.osdControl.WriteText("80 Meter Band");
                    break;
                case Band._12m:
                    Freq = 24890000;
                    this.osdControl.WriteText("12 Meter Band");
                    break;
                case Band._15m:
                    Freq = 21000000;
                    this.osdControl.WriteText("15 Meter Band");
                    break;
                case Band._17m:
                    Freq = 18068000;
                    this.osdControl.WriteText("17 Meter Band");
                    break;
                case Band._60m:
                    Freq = 5351500;
                    this.osdControl.WriteText("60 Meter Band");
                    break;
            }

            // The OSD text is written before this assignment, so it shows even when the setter
            // throws. Any exception from the setter is swallowed, and the click has no further
            // effect.
            try
            {
                sharpControl.Frequency = Freq;
            }
            catch (Exception)
            {
                // Do nothing, Avoid Crash
            }
        }

        private void Button1_Click(object sender, EventArgs e)
        {
            SwitchBand(Band.AMBroadcast);
        }

        /// <summary>
        /// Handler names do not match their bands. NFMButton selects the FM broadcast band,
        /// WFMButton the air band, DSBButton 70 cm, USBButton 2 m, LSBButton 10 m, CWButton 20 m
        /// and RAWButton 40 m. The Text set in InitializeComponent matches the band.
        /// </summary>
        private void NFMButton_Click(object sender, EventArgs e)
        {
            SwitchBand(Band.FMBroadcast);
        }

        private void WFMButton_Click(object sender, EventArgs e)
        {
            SwitchBand(Band.AirBand);
        }

        private void DSBButton_Click(object sender, EventArgs e)
        {
            SwitchBand(Band._70cm);
        }

        private void USBButton_Click(object sender, EventArgs e)
        {
            SwitchBand(Band._2m);
        }

        private void LSBButton_Click(object sender, EventArgs e)
        {
            SwitchBand(Band._10m);
        }

        private void CWButton_Click(object sender, EventArgs e)
        {
            SwitchBand(Band._20m);
        }

        private void RAWButton_Click(object sender, EventArgs e)
        {
            SwitchBand(Band._40m);
        }

        private void Button2_Click(object sender, EventArgs e)
        {
            SwitchBand(Band._80m);
        }

        private void Button3_Click(object sender, EventArgs e)
        {
            SwitchBand(Band._160m);
        }

        private void Button5_Click(object sender, EventArgs e)
        {
            SwitchBand(Band._12m);
        }

        private void Button6_Click(object sender, EventArgs e)
        {
            SwitchBand(Band._15m);
        }

        private void Button7_Click(object sender, EventArgs e)
        {
            SwitchBand(Band._17m);
        }

        /// <summary>
        /// button4 is labelled 60 M and sits between the 40 M and 80 M buttons on screen, though
        /// its handler comes last here.
        /// </summary>
        private void Button4_Click(object sender, EventArgs e)
        {
            SwitchBand(Band._60m);
        }

        protected override void Dispose(bool disposing)
        {
            // components owns toolTip1, so disposing it releases the tooltips. The buttons are
            // released by the base class through Controls.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the buttons in one row at y = 9, each 42 pixels wide with a 43-pixel step. Left
        /// to right they are AM, FM, AIR, 70 CM, 2 M, 10 M, 12 M, 15 M, 17 M, 20 M, 40 M, 60 M, 80
        /// M, 160 M. TabIndex follows a different order: AM through 40 M, skipping 12, 15 and 17 M,
        /// take 17 to 24, then 80 M and 160 M take 25 and 26, then 60, 12, 15 and 17 M take 28 to
        /// 31, so keyboard focus does not move strictly left to right.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.RAWButton = new Button();
            this.CWButton = new Button();
            this.LSBButton = new Button();
            this.USBButton = new Button();
            this.DSBButton = new Button();
            this.WFMButton = new Button();
            this.NFMButton = new Button();
            this.Button1 = new Button();
            this.button2 = new Button();
            this.button3 = new Button();
            this.toolTip1 = new ToolTip(this.components);
            this.button4 = new Button();
            this.button5 = new Button();
            this.button6 = new Button();
            this.button7 = new Button();
            this.SuspendLayout();
            //
            // RAWButton
            //
            this.RAWButton.FlatStyle = FlatStyle.System;
            this.RAWButton.Location = new Point(438, 9);
            this.RAWButton.Name = "RAWButton";
            this.RAWButton.Size = new Size(42, 26);
            this.RAWButton.TabIndex = 24;
            this.RAWButton.Text = "40 M";
            this.toolTip1.SetToolTip(this.RAWButton, "Select 40 Meter Band");
            this.RAWButton.UseVisualStyleBackColor = true;
            this.RAWButton.Click += new EventHandler(this.RAWButton_Click);
            //
            // CWButton
            //
            this.CWButton.FlatStyle = FlatStyle.System;
            this.CWButton.Location = new Point(395, 9);
            this.CWButton.Name = "CWButton";
            this.CWButton.Size = new Size(42, 26);
            this.CWButton.TabIndex = 23;
            this.CWButton.Text = "20 M";
            this.toolTip1.SetToolTip(this.CWButton, "Select 20 Meter Band");
            this.CWButton.UseVisualStyleBackColor = true;
            this.CWButton.Click += new EventHandler(this.CWButton_Click);
            //
            // LSBButton
            //
            this.LSBButton.FlatStyle = FlatStyle.System;
            this.LSBButton.Location = new Point(223, 9);
            this.LSBButton.Name = "LSBButton";
            this.LSBButton.Size = new Size(42, 26);
            this.LSBButton.TabIndex = 22;
            this.LSBButton.Text = "10 M";
            this.toolTip1.SetToolTip(this.LSBButton, "Select 10 Meter Band");
            this.LSBButton.UseVisualStyleBackColor = true;
            this.LSBButton.Click += new EventHandler(this.LSBButton_Click);
            //
            // USBButton
            //
            this.USBButton.FlatStyle = FlatStyle.System;
            this.USBButton.Location = new Point(180, 9);
            this.USBButton.Name = "USBButton";
            this.USBButton.Size = new Size(42, 26);
            this.USBButton.TabIndex = 21;
            this.USBButton.Text = "2 M";
            this.toolTip1.SetToolTip(this.USBButton, "Select 2 Meter Band");
            this.USBButton.UseVisualStyleBackColor = true;
            this.USBButton.Click += new EventHandler(this.USBButton_Click);
            //
            // DSBButton
            //
            this.DSBButton.FlatStyle = FlatStyle.System;
            this.DSBButton.Location = new Point(137, 9);
            this.DSBButton.Name = "DSBButton";
            this.DSBButton.Size = new Size(42, 26);
            this.DSBButton.TabIndex = 20;
            this.DSBButton.Text = "70 CM";
            this.toolTip1.SetToolTip(this.DSBButton, "Select 70 Centimeter Band");
            this.DSBButton.UseVisualStyleBackColor = true;
            this.DSBButton.Click += new EventHandler(this.DSBButton_Click);
            //
            // WFMButton
            //
            this.WFMButton.FlatStyle = FlatStyle.System;
            this.WFMButton.Location = new Point(94, 9);
            this.WFMButton.Name = "WFMButton";
            this.WFMButton.Size = new Size(42, 26);
            this.WFMButton.TabIndex = 19;
            this.WFMButton.Text = "AIR";
            this.toolTip1.SetToolTip(this.WFMButton, "Select Air Band");
            this.WFMButton.UseVisualStyleBackColor = true;
            this.WFMButton.Click += new EventHandler(this.WFMButton_Click);
            //
            // NFMButton
            //
            this.NFMButton.FlatStyle = FlatStyle.System;
            this.NFMButton.Location = new Point(51, 9);
            this.NFMButton.Name = "NFMButton";
            this.NFMButton.Size = new Size(42, 26);
            this.NFMButton.TabIndex = 18;
            this.NFMButton.Text = "FM";
            this.toolTip1.SetToolTip(this.NFMButton, "Select FM Band");
            this.NFMButton.UseVisualStyleBackColor = true;
            this.NFMButton.Click += new EventHandler(this.NFMButton_Click);
            //
            // Button1
            //
            this.Button1.FlatStyle = FlatStyle.System;
            this.Button1.Location = new Point(8, 9);
            this.Button1.Name = "Button1";
            this.Button1.Size = new Size(42, 26);
            this.Button1.TabIndex = 17;
            this.Button1.Text = "AM";
            this.toolTip1.SetToolTip(this.Button1, "Select AM Band");
            this.Button1.UseVisualStyleBackColor = true;
            this.Button1.Click += new EventHandler(this.Button1_Click);
            //
            // button2
            //
            this.button2.FlatStyle = FlatStyle.System;
            this.button2.Location = new Point(524, 9);
            this.button2.Name = "button2";
            this.button2.Size = new Size(42, 26);
            this.button2.TabIndex = 25;
            this.button2.Text = "80 M";
            this.toolTip1.SetToolTip(this.button2, "Select 80 Meter  Band");
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new EventHandler(this.Button2_Click);
            //
            // button3
            //
            this.button3.FlatStyle = FlatStyle.System;
            this.button3.Location = new Point(567, 9);
            this.button3.Name = "button3";
            this.button3.Size = new Size(42, 26);
            this.button3.TabIndex = 26;
            this.button3.Text = "160 M";
            this.toolTip1.SetToolTip(this.button3, "Select 160 Meter Band");
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new EventHandler(this.Button3_Click);
            //
            // button4
            //
            this.button4.FlatStyle = FlatStyle.System;
            this.button4.Location = new Point(481, 9);
            this.button4.Name = "button4";
            this.button4.Size = new Size(42, 26);
            this.button4.TabIndex = 28;
            this.button4.Text = "60 M";
            this.toolTip1.SetToolTip(this.button4, "Select 60 Meter  Band");
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new EventHandler(this.Button4_Click);
            //
            // button5
            //
            this.button5.FlatStyle = FlatStyle.System;
            this.button5.Location = new Point(266, 9);
            this.button5.Name = "button5";
            this.button5.Size = new Size(42, 26);
            this.button5.TabIndex = 29;
            this.button5.Text = "12 M";
            this.toolTip1.SetToolTip(this.button5, "Select 12 Meter Band");
            this.button5.UseVisualStyleBackColor = true;
            this.button5.Click += new EventHandler(this.Button5_Click);
            //
            // button6
            //
            this.button6.FlatStyle = FlatStyle.System;
            this.button6.Location = new Point(309, 9);
            this.button6.Name = "button6";
            this.button6.Size = new Size(42, 26);
            this.button6.TabIndex = 30;
            this.button6.Text = "15 M";
            this.toolTip1.SetToolTip(this.button6, "Select 15 Meter Band");
            this.button6.UseVisualStyleBackColor = true;
            this.button6.Click += new EventHandler(this.Button6_Click);
            //
            // button7
            //
            this.button7.FlatStyle = FlatStyle.System;
            this.button7.Location = new Point(352, 9);
            this.button7.Name = "button7";
            this.button7.Size = new Size(42, 26);
            this.button7.TabIndex = 31;
            this.button7.Text = "17 M";
            this.toolTip1.SetToolTip(this.button7, "Select 17 Meter Band");
            this.button7.UseVisualStyleBackColor = true;
            this.button7.Click += new EventHandler(this.Button7_Click);
            //
            // BandSelector
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.button7);
            this.Controls.Add(this.button6);
            this.Controls.Add(this.button5);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.RAWButton);
            this.Controls.Add(this.CWButton);
            this.Controls.Add(this.LSBButton);
            this.Controls.Add(this.USBButton);
            this.Controls.Add(this.DSBButton);
            this.Controls.Add(this.WFMButton);
            this.Controls.Add(this.NFMButton);
            this.Controls.Add(this.Button1);
            this.Name = "BandSelector";
            this.Size = new Size(615, 52);
            this.Load += new EventHandler(this.BandSelector_Load);
            this.ResumeLayout(false);
        }

    }
}
