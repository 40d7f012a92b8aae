using Microsoft.VisualBasic.CompilerServices;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace SDRSharp.TuningKnob
{
	[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public partial class Tuner_Knob_Remote : Form
	{
		//Required by the Windows Form Designer
		private IContainer components;

		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing && components != null)
				{
					components.Dispose();
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.components = new Container();
			this.Panel1 = new Panel();
			this.Label2 = new Label();
			this.Label10 = new Label();
			this.Label6 = new Label();
			this.Panel3 = new Panel();
			this.Label11 = new Label();
			this.Panel2 = new Panel();
			this.Label9 = new Label();
			this.Label8 = new Label();
			this.Label3 = new Label();
			this.Label1 = new Label();
			this.GroupBox2 = new GroupBox();
			this.AudioGainTrackBar = new TrackBar();
			this.GroupBox3 = new GroupBox();
			this.Button5 = new Button();
			this.Button6 = new Button();
			this.Button7 = new Button();
			this.Button8 = new Button();
			this.Button4 = new Button();
			this.Button3 = new Button();
			this.Button2 = new Button();
			this.Button1 = new Button();
			this.GroupBox1 = new GroupBox();
			this.SquelchTrackBar = new TrackBar();
			this.CheckBox1 = new CheckBox();
			this.GroupBox4 = new GroupBox();
			this.NumericUpDown1 = new NumericUpDown();
			this.CheckBox2 = new CheckBox();
			this.GroupBox5 = new GroupBox();
			this.CheckBox7 = new CheckBox();
			this.GroupBox6 = new GroupBox();
			this.BandWidthTrackBar = new TrackBar();
			this.GroupBox7 = new GroupBox();
			this.CheckBox3 = new CheckBox();
			this.CheckBox4 = new CheckBox();
			this.Button10 = new Button();
			this.Button9 = new Button();
			this.Button11 = new Button();
			this.Button12 = new Button();
			this.Label4 = new Label();
			this.ToolTip1 = new ToolTip(this.components);
			this.KnobControl1 = new KnobControl();
			this.Label2.MouseHover += this.Label2_MouseHover;
			this.Label10.MouseHover += this.Label10_MouseHover;
			this.Label6.MouseHover += this.Label6_MouseHover;
			this.Label11.MouseHover += this.Label11_MouseHover;
			this.Label9.MouseHover += this.Label9_MouseHover;
			this.Label9.Click += this.Label9_Click;
			this.Label8.MouseHover += this.Label8_MouseHover;
			this.Label3.Click += this.Label3_Click;
			this.Label3.MouseHover += this.Label3_MouseHover;
			this.Label1.Click += this.Label1_Click;
			this.Label1.MouseHover += this.Label1_MouseHover;
			this.AudioGainTrackBar.ValueChanged += this.TrackBar1_ValueChanged;
			this.AudioGainTrackBar.MouseHover += this.TrackBar1_MouseHover;
			this.Button5.Click += this.Button5_Click;
			this.Button5.MouseHover += this.Button5_MouseHover;
			this.Button6.Click += this.Button6_Click;
			this.Button6.MouseHover += this.Button6_MouseHover;
			this.Button7.Click += this.Button7_Click;
			this.Button7.MouseHover += this.Button7_MouseHover;
			this.Button8.Click += this.Button8_Click;
			this.Button8.MouseHover += this.Button8_MouseHover;
			this.Button4.Click += this.Button4_Click;
			this.Button4.MouseHover += this.Button4_MouseHover;
			this.Button3.Click += this.Button3_Click;
			this.Button3.MouseHover += this.Button3_MouseHover;
			this.Button2.Click += this.Button2_Click;
			this.Button2.MouseHover += this.Button2_MouseHover;
			this.Button1.Click += this.Button1_Click;
			this.Button1.MouseHover += this.Button1_MouseHover;
			this.SquelchTrackBar.ValueChanged += this.TrackBar2_ValueChanged;
			this.SquelchTrackBar.MouseDown += this.TrackBar2_MouseDown;
			this.SquelchTrackBar.MouseUp += this.TrackBar2_MouseUp;
			this.SquelchTrackBar.MouseHover += this.SquelchTrackBar_MouseHover;
			this.SquelchTrackBar.Scroll += this.SquelchTrackBar_Scroll;
			this.CheckBox1.CheckedChanged += this.CheckBox1_CheckedChanged;
			this.CheckBox1.MouseHover += this.CheckBox1_MouseHover;
			this.NumericUpDown1.ValueChanged += this.NumericUpDown1_ValueChanged;
			this.CheckBox2.CheckedChanged += this.CheckBox2_CheckedChanged;
			this.CheckBox2.MouseHover += this.CheckBox2_MouseHover;
			this.CheckBox7.CheckedChanged += this.CheckBox7_CheckedChanged;
			this.BandWidthTrackBar.Scroll += this.BandWidthTrackBar_Scroll;
			this.BandWidthTrackBar.ValueChanged += this.BandWidthTrackBar_ValueChanged;
			this.BandWidthTrackBar.MouseHover += this.BandWidthTrackBar_MouseHover;
			this.CheckBox3.CheckedChanged += this.CheckBox3_CheckedChanged;
			this.CheckBox3.MouseHover += this.CheckBox3_MouseHover;
			this.CheckBox4.CheckedChanged += this.CheckBox4_CheckedChanged;
			this.Button10.Click += this.Button10_Click;
			this.Button10.MouseHover += this.Button10_MouseHover;
			this.Button9.Click += this.Button9_Click;
			this.Button9.MouseHover += this.Button9_MouseHover;
			this.Button11.Click += this.Button11_Click;
			this.Button11.MouseHover += this.Button11_MouseHover;
			this.Button12.Click += this.Button12_Click;
			this.Button12.MouseHover += this.Button12_MouseHover;
			this.KnobControl1.RotationDirectionChanged += this.KnobControl1_RotationDirection;
			this.KnobControl1.ResolutionChanged += this.KnobControl1_ResolutionChanged;
			this.Panel1.SuspendLayout();
			this.GroupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.AudioGainTrackBar).BeginInit();
			this.GroupBox3.SuspendLayout();
			this.GroupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.SquelchTrackBar).BeginInit();
			this.GroupBox4.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.NumericUpDown1).BeginInit();
			this.GroupBox5.SuspendLayout();
			this.GroupBox6.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.BandWidthTrackBar).BeginInit();
			this.GroupBox7.SuspendLayout();
			this.SuspendLayout();
			//
			//Panel1
			//
			this.Panel1.BackColor = Color.Black;
			this.Panel1.BorderStyle = BorderStyle.Fixed3D;
			this.Panel1.Controls.Add(this.Label2);
			this.Panel1.Controls.Add(this.Label10);
			this.Panel1.Controls.Add(this.Label6);
			this.Panel1.Controls.Add(this.Panel3);
			this.Panel1.Controls.Add(this.Label11);
			this.Panel1.Controls.Add(this.Panel2);
			this.Panel1.Controls.Add(this.Label9);
			this.Panel1.Controls.Add(this.Label8);
			this.Panel1.Controls.Add(this.Label3);
			this.Panel1.Controls.Add(this.Label1);
			this.Panel1.ForeColor = Color.White;
			this.Panel1.Location = new Point(11, 13);
			this.Panel1.Name = "Panel1";
			this.Panel1.Size = new Size(657, 76);
			this.Panel1.TabIndex = 1;
			//
			//Label2
			//
			this.Label2.BackColor = Color.DimGray;
			this.Label2.Font = new Font("Microsoft Sans Serif", 6.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.Label2.ForeColor = Color.Black;
			this.Label2.Location = new Point(588, 1);
			this.Label2.Name = "Label2";
			this.Label2.Size = new Size(64, 14);
			this.Label2.TabIndex = 14;
			this.Label2.Text = "RADIO ON";
			this.Label2.TextAlign = ContentAlignment.MiddleCenter;
			//
			//Label10
			//
			this.Label10.BackColor = Color.DarkGray;
			this.Label10.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.Label10.ForeColor = Color.Black;
			this.Label10.Location = new Point(394, 53);
			this.Label10.Name = "Label10";
			this.Label10.Size = new Size(258, 18);
			this.Label10.TabIndex = 11;
			this.Label10.Text = "BANDWIDTH:  32 000 Hz";
			this.Label10.TextAlign = ContentAlignment.MiddleCenter;
			//
			//Label6
			//
			this.Label6.Font = new Font("Microsoft Sans Serif", 14.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.Label6.Location = new Point(396, 25);
			this.Label6.Name = "Label6";
			this.Label6.Size = new Size(251, 23);
			this.Label6.TabIndex = 13;
			this.Label6.Text = "Label6";
			this.Label6.TextAlign = ContentAlignment.MiddleCenter;
			//
			//Panel3
			//
			this.Panel3.BackColor = Color.DimGray;
			this.Panel3.Location = new Point(392, 17);
			this.Panel3.Name = "Panel3";
			this.Panel3.Size = new Size(1, 54);
			this.Panel3.TabIndex = 12;
			//
			//Label11
			//
			this.Label11.BackColor = Color.DimGray;
			this.Label11.Font = new Font("Microsoft Sans Serif", 6.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.Label11.ForeColor = Color.Black;
			this.Label11.Location = new Point(497, 1);
			this.Label11.Name = "Label11";
			this.Label11.Size = new Size(90, 14);
			this.Label11.TabIndex = 12;
			this.Label11.Text = "SQUELCH: ---";
			this.Label11.TextAlign = ContentAlignment.MiddleCenter;
			//
			//Panel2
			//
			this.Panel2.BackColor = Color.DimGray;
			this.Panel2.ForeColor = Color.Black;
			this.Panel2.Location = new Point(392, 16);
			this.Panel2.Name = "Panel2";
			this.Panel2.Size = new Size(270, 1);
			this.Panel2.TabIndex = 11;
			//
			//Label9
			//
			this.Label9.AutoSize = true;
			this.Label9.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.Label9.ForeColor = Color.DimGray;
			this.Label9.Location = new Point(14, 14);
			this.Label9.Name = "Label9";
			this.Label9.Size = new Size(46, 13);
			this.Label9.TabIndex = 10;
			this.Label9.Text = "((( FM )))";
			//
			//Label8
			//
			this.Label8.BackColor = Color.DimGray;
			this.Label8.Font = new Font("Microsoft Sans Serif", 6.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.Label8.ForeColor = Color.Black;
			this.Label8.Location = new Point(392, 1);
			this.Label8.Name = "Label8";
			this.Label8.Size = new Size(104, 14);
			this.Label8.TabIndex = 9;
			this.Label8.Text = "FREQUENCY SHIFT";
			this.Label8.TextAlign = ContentAlignment.MiddleCenter;
			//
			//Label3
			//
			this.Label3.Font = new Font("Microsoft Sans Serif", 11.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.Label3.Location = new Point(9, 31);
			this.Label3.Name = "Label3";
			this.Label3.Size = new Size(57, 32);
			this.Label3.TabIndex = 3;
			this.Label3.Text = "RAW";
			this.Label3.TextAlign = ContentAlignment.MiddleCenter;
			//
			//Label1
			//
			this.Label1.Font = new Font("Microsoft Sans Serif", 26.25f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.Label1.Location = new Point(72, 16);
			this.Label1.Name = "Label1";
			this.Label1.Size = new Size(326, 39);
			this.Label1.TabIndex = 0;
			this.Label1.Text = "999.999.999.999";
			//
			//GroupBox2
			//
			this.GroupBox2.Controls.Add(this.AudioGainTrackBar);
			this.GroupBox2.Location = new Point(385, 95);
			this.GroupBox2.Name = "GroupBox2";
			this.GroupBox2.Size = new Size(74, 226);
			this.GroupBox2.TabIndex = 3;
			this.GroupBox2.TabStop = false;
			this.GroupBox2.Text = "Audio Gain";
			//
			//AudioGainTrackBar
			//
			this.AudioGainTrackBar.Location = new Point(15, 16);
			this.AudioGainTrackBar.Maximum = 60;
			this.AudioGainTrackBar.Minimum = 25;
			this.AudioGainTrackBar.Name = "AudioGainTrackBar";
			this.AudioGainTrackBar.Orientation = Orientation.Vertical;
			this.AudioGainTrackBar.Size = new Size(45, 203);
			this.AudioGainTrackBar.TabIndex = 0;
			this.AudioGainTrackBar.TickFrequency = 5;
			this.AudioGainTrackBar.TickStyle = TickStyle.Both;
			this.AudioGainTrackBar.Value = 25;
			//
			//GroupBox3
			//
			this.GroupBox3.Controls.Add(this.Button5);
			this.GroupBox3.Controls.Add(this.Button6);
			this.GroupBox3.Controls.Add(this.Button7);
			this.GroupBox3.Controls.Add(this.Button8);
			this.GroupBox3.Controls.Add(this.Button4);
			this.GroupBox3.Controls.Add(this.Button3);
			this.GroupBox3.Controls.Add(this.Button2);
			this.GroupBox3.Controls.Add(this.Button1);
			this.GroupBox3.Location = new Point(12, 142);
			this.GroupBox3.Name = "GroupBox3";
			this.GroupBox3.Size = new Size(216, 78);
			this.GroupBox3.TabIndex = 4;
			this.GroupBox3.TabStop = false;
			this.GroupBox3.Text = "Detector";
			//
			//Button5
			//
			this.Button5.Location = new Point(161, 17);
			this.Button5.Name = "Button5";
			this.Button5.Size = new Size(45, 23);
			this.Button5.TabIndex = 7;
			this.Button5.Text = "DSB";
			this.Button5.UseVisualStyleBackColor = true;
			//
			//Button6
			//
			this.Button6.Location = new Point(110, 46);
			this.Button6.Name = "Button6";
			this.Button6.Size = new Size(45, 23);
			this.Button6.TabIndex = 6;
			this.Button6.Text = "CW";
			this.Button6.UseVisualStyleBackColor = true;
			//
			//Button7
			//
			this.Button7.Location = new Point(8, 46);
			this.Button7.Name = "Button7";
			this.Button7.Size = new Size(45, 23);
			this.Button7.TabIndex = 5;
			this.Button7.Text = "USB";
			this.Button7.UseVisualStyleBackColor = true;
			//
			//Button8
			//
			this.Button8.Location = new Point(110, 17);
			this.Button8.Name = "Button8";
			this.Button8.Size = new Size(45, 23);
			this.Button8.TabIndex = 4;
			this.Button8.Text = "WFM";
			this.Button8.UseVisualStyleBackColor = true;
			//
			//Button4
			//
			this.Button4.Location = new Point(161, 46);
			this.Button4.Name = "Button4";
			this.Button4.Size = new Size(45, 23);
			this.Button4.TabIndex = 3;
			this.Button4.Text = "RAW";
			this.Button4.UseVisualStyleBackColor = true;
			//
			//Button3
			//
			this.Button3.Location = new Point(59, 46);
			this.Button3.Name = "Button3";
			this.Button3.Size = new Size(45, 23);
			this.Button3.TabIndex = 2;
			this.Button3.Text = "LSB";
			this.Button3.UseVisualStyleBackColor = true;
			//
			//Button2
			//
			this.Button2.Location = new Point(59, 17);
			this.Button2.Name = "Button2";
			this.Button2.Size = new Size(45, 23);
			this.Button2.TabIndex = 1;
			this.Button2.Text = "NFM";
			this.Button2.UseVisualStyleBackColor = true;
			//
			//Button1
			//
			this.Button1.Location = new Point(8, 17);
			this.Button1.Name = "Button1";
			this.Button1.Size = new Size(45, 23);
			this.Button1.TabIndex = 0;
			this.Button1.Text = "AM";
			this.Button1.UseVisualStyleBackColor = true;
			//
			//GroupBox1
			//
			this.GroupBox1.Controls.Add(this.SquelchTrackBar);
			this.GroupBox1.Location = new Point(310, 95);
			this.GroupBox1.Name = "GroupBox1";
			this.GroupBox1.Size = new Size(74, 226);
			this.GroupBox1.TabIndex = 5;
			this.GroupBox1.TabStop = false;
			this.GroupBox1.Text = "Squelch";
			//
			//SquelchTrackBar
			//
			this.SquelchTrackBar.Location = new Point(16, 15);
			this.SquelchTrackBar.Maximum = 100;
			this.SquelchTrackBar.Name = "SquelchTrackBar";
			this.SquelchTrackBar.Orientation = Orientation.Vertical;
			this.SquelchTrackBar.Size = new Size(45, 203);
			this.SquelchTrackBar.TabIndex = 1;
			this.SquelchTrackBar.TickFrequency = 10;
			this.SquelchTrackBar.TickStyle = TickStyle.Both;
			//
			//CheckBox1
			//
			this.CheckBox1.AutoSize = true;
			this.CheckBox1.Location = new Point(108, 19);
			this.CheckBox1.Name = "CheckBox1";
			this.CheckBox1.Size = new Size(101, 17);
			this.CheckBox1.TabIndex = 2;
			this.CheckBox1.Text = "Enable Squelch";
			this.CheckBox1.UseVisualStyleBackColor = true;
			//
			//GroupBox4
			//
			this.GroupBox4.Controls.Add(this.NumericUpDown1);
			this.GroupBox4.Controls.Add(this.CheckBox2);
			this.GroupBox4.Location = new Point(12, 224);
			this.GroupBox4.Name = "GroupBox4";
			this.GroupBox4.Size = new Size(216, 50);
			this.GroupBox4.TabIndex = 6;
			this.GroupBox4.TabStop = false;
			this.GroupBox4.Text = "Frequency Shift";
			//
			//NumericUpDown1
			//
			this.NumericUpDown1.Location = new Point(63, 19);
			this.NumericUpDown1.Maximum = new decimal(new int[] {
				276447232,
				23283,
				0,
				0
			});
			this.NumericUpDown1.Minimum = new decimal(new int[] {
				276447232,
				23283,
				0,
				int.MinValue
			});
			this.NumericUpDown1.Name = "NumericUpDown1";
			this.NumericUpDown1.Size = new Size(142, 20);
			this.NumericUpDown1.TabIndex = 1;
			this.NumericUpDown1.TextAlign = HorizontalAlignment.Right;
			this.NumericUpDown1.ThousandsSeparator = true;
			//
			//CheckBox2
			//
			this.CheckBox2.AutoSize = true;
			this.CheckBox2.Location = new Point(11, 21);
			this.CheckBox2.Name = "CheckBox2";
			this.CheckBox2.Size = new Size(47, 17);
			this.CheckBox2.TabIndex = 0;
			this.CheckBox2.Text = "Shift";
			this.CheckBox2.UseVisualStyleBackColor = true;
			//
			//GroupBox5
			//
			this.GroupBox5.Controls.Add(this.CheckBox7);
			this.GroupBox5.Controls.Add(this.CheckBox1);
			this.GroupBox5.Location = new Point(12, 274);
			this.GroupBox5.Name = "GroupBox5";
			this.GroupBox5.Size = new Size(217, 47);
			this.GroupBox5.TabIndex = 7;
			this.GroupBox5.TabStop = false;
			//
			//CheckBox7
			//
			this.CheckBox7.AutoSize = true;
			this.CheckBox7.Location = new Point(11, 19);
			this.CheckBox7.Name = "CheckBox7";
			this.CheckBox7.Size = new Size(75, 17);
			this.CheckBox7.TabIndex = 7;
			this.CheckBox7.Text = "FM Stereo";
			this.CheckBox7.UseVisualStyleBackColor = true;
			//
			//GroupBox6
			//
			this.GroupBox6.Controls.Add(this.BandWidthTrackBar);
			this.GroupBox6.Location = new Point(235, 95);
			this.GroupBox6.Name = "GroupBox6";
			this.GroupBox6.Size = new Size(74, 226);
			this.GroupBox6.TabIndex = 8;
			this.GroupBox6.TabStop = false;
			this.GroupBox6.Text = "Bandwidth";
			//
			//BandWidthTrackBar
			//
			this.BandWidthTrackBar.Location = new Point(16, 16);
			this.BandWidthTrackBar.Maximum = 32000;
			this.BandWidthTrackBar.Minimum = 10;
			this.BandWidthTrackBar.Name = "BandWidthTrackBar";
			this.BandWidthTrackBar.Orientation = Orientation.Vertical;
			this.BandWidthTrackBar.Size = new Size(45, 203);
			this.BandWidthTrackBar.TabIndex = 0;
			this.BandWidthTrackBar.TickFrequency = 3000;
			this.BandWidthTrackBar.TickStyle = TickStyle.Both;
			this.BandWidthTrackBar.Value = 25;
			//
			//GroupBox7
			//
			this.GroupBox7.Controls.Add(this.CheckBox3);
			this.GroupBox7.Controls.Add(this.CheckBox4);
			this.GroupBox7.Location = new Point(11, 95);
			this.GroupBox7.Name = "GroupBox7";
			this.GroupBox7.Size = new Size(217, 47);
			this.GroupBox7.TabIndex = 10;
			this.GroupBox7.TabStop = false;
			//
			//CheckBox3
			//
			this.CheckBox3.AutoSize = true;
			this.CheckBox3.Location = new Point(11, 19);
			this.CheckBox3.Name = "CheckBox3";
			this.CheckBox3.Size = new Size(90, 17);
			this.CheckBox3.TabIndex = 7;
			this.CheckBox3.Text = "Enable Radio";
			this.CheckBox3.UseVisualStyleBackColor = true;
			//
			//CheckBox4
			//
			this.CheckBox4.AutoSize = true;
			this.CheckBox4.Location = new Point(109, 19);
			this.CheckBox4.Name = "CheckBox4";
			this.CheckBox4.Size = new Size(80, 17);
			this.CheckBox4.TabIndex = 2;
			this.CheckBox4.Text = "Mute Audio";
			this.CheckBox4.UseVisualStyleBackColor = true;
			//
			//Button10
			//
			this.Button10.FlatStyle = FlatStyle.System;
			this.Button10.Location = new Point(465, 296);
			this.Button10.Name = "Button10";
			this.Button10.Size = new Size(27, 23);
			this.Button10.TabIndex = 12;
			this.Button10.Text = "<";
			this.Button10.UseVisualStyleBackColor = true;
			//
			//Button9
			//
			this.Button9.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.Button9.Location = new Point(491, 296);
			this.Button9.Name = "Button9";
			this.Button9.Size = new Size(27, 23);
			this.Button9.TabIndex = 13;
			this.Button9.Text = "<<";
			this.Button9.UseVisualStyleBackColor = true;
			//
			//Button11
			//
			this.Button11.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.Button11.Location = new Point(642, 296);
			this.Button11.Name = "Button11";
			this.Button11.Size = new Size(27, 23);
			this.Button11.TabIndex = 15;
			this.Button11.Text = ">";
			this.Button11.UseVisualStyleBackColor = true;
			//
			//Button12
			//
			this.Button12.Location = new Point(616, 296);
			this.Button12.Name = "Button12";
			this.Button12.Size = new Size(27, 23);
			this.Button12.TabIndex = 14;
			this.Button12.Text = ">>";
			this.Button12.UseVisualStyleBackColor = true;
			//
			//Label4
			//
			this.Label4.Font = new Font("Microsoft Sans Serif", 11.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.Label4.Location = new Point(505, 96);
			this.Label4.Name = "Label4";
			this.Label4.Size = new Size(117, 18);
			this.Label4.TabIndex = 16;
			this.Label4.Text = "TUNE";
			this.Label4.TextAlign = ContentAlignment.MiddleCenter;
			//
			//KnobControl1
			//
			this.KnobControl1.BezelRingColor = Color.DarkGray;
			this.KnobControl1.DarkColor = Color.Black;
			this.KnobControl1.EncoderDirection = EncoderDirectionType.Zero;
			this.KnobControl1.ImeMode = ImeMode.On;
			this.KnobControl1.KnobRingColor = Color.DarkGray;
			this.KnobControl1.LightColor = Color.White;
			this.KnobControl1.Location = new Point(469, 114);
			this.KnobControl1.Multiplier = Multiplyer.X1;
			this.KnobControl1.Name = "KnobControl1";
			this.KnobControl1.PointerDarkColor = Color.White;
			this.KnobControl1.PointerLightColor = Color.Black;
			this.KnobControl1.Resolution = ResolutionType.Hz;
			this.KnobControl1.Size = new Size(215, 230);
			this.KnobControl1.TabIndex = 0;
			//
			//Tuner_Knob_Remote
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6.0f, 13.0f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(680, 329);
			this.Controls.Add(this.Label4);
			this.Controls.Add(this.Button11);
			this.Controls.Add(this.Button12);
			this.Controls.Add(this.Button9);
			this.Controls.Add(this.Button10);
			this.Controls.Add(this.GroupBox7);
			this.Controls.Add(this.GroupBox6);
			this.Controls.Add(this.GroupBox5);
			this.Controls.Add(this.GroupBox4);
			this.Controls.Add(this.GroupBox1);
			this.Controls.Add(this.GroupBox3);
			this.Controls.Add(this.GroupBox2);
			this.Controls.Add(this.Panel1);
			this.Controls.Add(this.KnobControl1);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "Tuner_Knob_Remote";
			this.ShowIcon = false;
			this.SizeGripStyle = SizeGripStyle.Hide;
			this.Text = "Tuner Knob Remote";
			this.Panel1.ResumeLayout(false);
			this.Panel1.PerformLayout();
			this.GroupBox2.ResumeLayout(false);
			this.GroupBox2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)this.AudioGainTrackBar).EndInit();
			this.GroupBox3.ResumeLayout(false);
			this.GroupBox1.ResumeLayout(false);
			this.GroupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)this.SquelchTrackBar).EndInit();
			this.GroupBox4.ResumeLayout(false);
			this.GroupBox4.PerformLayout();
			((System.ComponentModel.ISupportInitialize)this.NumericUpDown1).EndInit();
			this.GroupBox5.ResumeLayout(false);
			this.GroupBox5.PerformLayout();
			this.GroupBox6.ResumeLayout(false);
			this.GroupBox6.PerformLayout();
			((System.ComponentModel.ISupportInitialize)this.BandWidthTrackBar).EndInit();
			this.GroupBox7.ResumeLayout(false);
			this.GroupBox7.PerformLayout();
			this.ResumeLayout(false);
		}

		internal KnobControl KnobControl1;
		internal Panel Panel1;
		internal GroupBox GroupBox2;
		internal TrackBar AudioGainTrackBar;
		internal GroupBox GroupBox3;
		internal Button Button5;
		internal Button Button6;
		internal Button Button7;
		internal Button Button8;
		internal Button Button4;
		internal Button Button3;
		internal Button Button2;
		internal Button Button1;
		internal GroupBox GroupBox1;
		internal TrackBar SquelchTrackBar;
		internal CheckBox CheckBox1;
		internal Label Label1;
		internal Label Label3;
		internal GroupBox GroupBox4;
		internal NumericUpDown NumericUpDown1;
		internal CheckBox CheckBox2;
		internal Label Label8;
		internal Label Label9;
		internal GroupBox GroupBox5;
		internal GroupBox GroupBox6;
		internal TrackBar BandWidthTrackBar;
		internal CheckBox CheckBox7;
		internal Label Label10;
		internal Label Label11;
		internal GroupBox GroupBox7;
		internal CheckBox CheckBox3;
		internal CheckBox CheckBox4;
		internal Button Button10;
		internal Button Button9;
		internal Button Button11;
		internal Button Button12;
		internal Panel Panel2;
		internal Panel Panel3;
		internal Label Label6;
		internal Label Label2;
		internal Label Label4;
		internal ToolTip ToolTip1;

	}
}
