/*
 * A panel that mirrors the radio's AGC settings with two check boxes (AGC, hang) and three numeric
 * boxes (threshold, decay, slope). Edits are written straight into ISharpControl and announced as
 * OSD text. Radio PropertyChanged events flow back into the controls, whose own change handlers
 * then write the value back and may announce it. The suppressText flag silences announcements
 * while SetStartupValues loads values in the constructor, on Load and on "StartRadio".
 */
using System;
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.AccessibilityPlugin
{
	public class AgcControl : UserControl
	{
		private readonly ISharpControl sharpControl;
		private readonly OSDEngine osdControl;

		/// <summary>
		/// True only while SetStartupValues copies the radio's values in, so the change handlers
		/// still write values but stay silent.
		/// </summary>
		private bool suppressText;
		private System.ComponentModel.IContainer components;
		private CheckBox checkBox1;
		private CheckBox checkBox2;
		private NumericUpDown decayUpDown;
		private Label label1;
		private Label label2;
		private NumericUpDown thresholdUpDown;
		private Label label3;
		private NumericUpDown slopeUpDown;
		private ToolTip toolTip1;
		private Label label4;
		private Label label5;

		public AgcControl(ISharpControl control, OSDEngine osd)
		{
			this.InitializeComponent();
			this.suppressText = true;
			this.sharpControl = control;
			this.BackColorChanged += new EventHandler(this.AgcControl_BackColorChanged);
			this.osdControl = osd;

			this.SetStartupValues();
			this.SetToolTips();
			this.SetEnabledStates();
			this.sharpControl.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.SharpControl_PropertyChanged);
		}

		/// <summary>
		/// Picks label contrast: white only when all three channels are at most 100. For example,
		/// (64,64,64) gives white, while (120,40,40) gives black because R is above 100.
		/// </summary>
		private void AgcControl_BackColorChanged(object sender, EventArgs e)
		{
			if (this.BackColor.R <= 100 && this.BackColor.G <= 100 && this.BackColor.B <= 100)
			{
				this.label1.ForeColor = System.Drawing.Color.White;
				this.label2.ForeColor = System.Drawing.Color.White;
				this.label3.ForeColor = System.Drawing.Color.White;
				this.label4.ForeColor = System.Drawing.Color.White;
				this.label5.ForeColor = System.Drawing.Color.White;
			}
			else
			{
				this.label1.ForeColor = System.Drawing.Color.Black;
				this.label2.ForeColor = System.Drawing.Color.Black;
				this.label3.ForeColor = System.Drawing.Color.Black;
				this.label4.ForeColor = System.Drawing.Color.Black;
				this.label5.ForeColor = System.Drawing.Color.Black;
			}
		}

		/// <summary>
		/// WFM disables and unchecks the AGC box; unchecking runs CheckBox1_CheckedChanged, which
		/// sets UseAgc to false. The hang box and the three numeric boxes are enabled only when AGC
		/// is on and its box is enabled.
		/// </summary>
		private void SetEnabledStates()
		{
			if (this.sharpControl.DetectorType == DetectorType.WFM)
			{
				this.checkBox1.Enabled = false;
				this.checkBox1.Checked = false;
			}
			else
			{
				this.checkBox1.Enabled = true;
			}

			if (this.sharpControl.UseAgc && this.checkBox1.Enabled)
			{
				this.checkBox2.Enabled = true;
				this.decayUpDown.Enabled = true;
				this.thresholdUpDown.Enabled = true;
				this.slopeUpDown.Enabled = true;
			}
			else
			{
				this.checkBox2.Enabled = false;
				this.decayUpDown.Enabled = false;
				this.thresholdUpDown.Enabled = false;
				this.slopeUpDown.Enabled = false;
			}
		}

		private void SetToolTips()
		{
			this.toolTip1.SetToolTip(this.slopeUpDown, "Slope: " + this.slopeUpDown.Value.ToString() + " dB");
			this.toolTip1.SetToolTip(this.thresholdUpDown, "Threshold: " + this.thresholdUpDown.Value.ToString());
			this.toolTip1.SetToolTip(this.decayUpDown, "Decay: " + this.decayUpDown.Value.ToString() + " ms");
		}

		/// <summary>
		/// Radio-to-control direction. Setting a box to a new value raises its ValueChanged
		/// handler, so a change made elsewhere is also spoken when suppressText is false.
		/// </summary>
		private void SharpControl_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "UseAgc":
					this.checkBox1.Checked = this.sharpControl.UseAgc;
					this.SetEnabledStates();
					break;
				case "AgcHang":
					this.checkBox2.Checked = this.sharpControl.AgcHang;
					break;
				case "AgcThreshold":
					// NumericUpDown.Value throws if the radio's value lies outside the box's
					// Minimum–Maximum, and this handler does not catch it.
					this.thresholdUpDown.Value = this.sharpControl.AgcThreshold;
					break;
				case "AgcDecay":
					this.decayUpDown.Value = this.sharpControl.AgcDecay;
					break;
				case "AgcSlope":
					this.slopeUpDown.Value = this.sharpControl.AgcSlope;
					break;
				case "StartRadio":
					this.suppressText = true;
					this.SetStartupValues();
					break;
				case "DetectorType":
					this.SetEnabledStates();
					break;
			}
		}

		private void AgcControl_Load(object sender, EventArgs e)
		{
			this.suppressText = true;
			this.SetStartupValues();
		}

		/// <summary>
		/// suppressText is cleared only after all five assignments.
		/// </summary>
		private void SetStartupValues()
		{
			this.checkBox1.Checked = this.sharpControl.UseAgc;
			this.checkBox2.Checked = this.sharpControl.AgcHang;
			this.slopeUpDown.Value = this.sharpControl.AgcSlope;
			this.thresholdUpDown.Value = this.sharpControl.AgcThreshold;
			this.decayUpDown.Value = this.sharpControl.AgcDecay;
			this.suppressText = false;
		}

		/// <summary>
		/// Each numeric handler writes to the radio, rebuilds the tooltips and announces the value
		/// unless suppressed. Any exception is swallowed, so a rejected value leaves the box and
		/// the radio out of step.
		/// </summary>
		private void ThresholdUpDown_ValueChanged(object sender, EventArgs e)
		{
			try
			{
				this.sharpControl.AgcThreshold = (int)this.thresholdUpDown.Value;
				this.SetToolTips();
				if (!this.suppressText)
				{
					this.osdControl.WriteText("AGC Threshold: " + this.sharpControl.AgcThreshold.ToString());
				}
			}
			catch { }
		}

		private void DecayUpDown_ValueChanged(object sender, EventArgs e)
		{
			try
			{
				this.sharpControl.AgcDecay = (int)this.decayUpDown.Value;
				this.SetToolTips();
				if (!this.suppressText)
				{
					this.osdControl.WriteText("AGC Decay: " + this.sharpControl.AgcDecay.ToString());
				}
			}
			catch { }
		}

		private void SlopeUpDown_ValueChanged(object sender, EventArgs e)
		{
			try
			{
				this.sharpControl.AgcSlope = (int)this.slopeUpDown.Value;
				this.SetToolTips();
				if (!this.suppressText)
				{
					this.osdControl.WriteText("AGC Slope: " + this.sharpControl.AgcSlope.ToString());
				}
			}
			catch { }
		}

		private void CheckBox1_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				this.sharpControl.UseAgc = this.checkBox1.Checked;
				// Re-evaluates which of the hang and numeric controls follow the new AGC state.
				this.SetEnabledStates();
				if (!this.suppressText)
				{
					if (this.sharpControl.UseAgc)
					{
						this.osdControl.WriteText("AGC On");
					}
					else
					{
						this.osdControl.WriteText("AGC Off");
					}
				}
			}
			catch { }
		}

		private void CheckBox2_CheckedChanged(object sender, EventArgs e)
		{

			try
			{
				this.sharpControl.AgcHang = this.checkBox2.Checked;
				if (!this.suppressText)
				{
					if (this.sharpControl.AgcHang)
					{
						this.osdControl.WriteText("AGC Use Hang On");
					}
					else
					{
						this.osdControl.WriteText("AGC Use Hang Off");
					}
				}
			}
			catch { }
		}

		private void Label1_Click(object sender, EventArgs e)
		{
			
		}

		/// <summary>
		/// Clicking the label toggles its check box, but only when that box is enabled.
		/// </summary>
		private void Label5_Click(object sender, EventArgs e)
		{
			if (this.checkBox1.Enabled)
			{
				this.checkBox1.Checked = !this.checkBox1.Checked;
			}
		}

		private void Label4_Click(object sender, EventArgs e)
		{
			if (this.checkBox2.Enabled)
			{
				this.checkBox2.Checked = !this.checkBox2.Checked;
			}
		}

		/// <summary>
		/// Unhooks the radio's PropertyChanged so it no longer calls into this disposed control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.BackColorChanged -= new EventHandler(this.AgcControl_BackColorChanged);
				this.sharpControl.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.SharpControl_PropertyChanged);
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.checkBox2 = new System.Windows.Forms.CheckBox();
			this.decayUpDown = new System.Windows.Forms.NumericUpDown();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.thresholdUpDown = new System.Windows.Forms.NumericUpDown();
			this.label3 = new System.Windows.Forms.Label();
			this.slopeUpDown = new System.Windows.Forms.NumericUpDown();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.decayUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.thresholdUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.slopeUpDown)).BeginInit();
			this.SuspendLayout();
			// 
			// checkBox1
			// 
			this.checkBox1.AccessibleDescription = "";
			this.checkBox1.AccessibleName = "";
			this.checkBox1.AutoSize = true;
			this.checkBox1.Location = new System.Drawing.Point(31, 17);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(15, 14);
			this.checkBox1.TabIndex = 0;
			this.toolTip1.SetToolTip(this.checkBox1, "Toggle AGC");
			this.checkBox1.UseVisualStyleBackColor = true;
			this.checkBox1.CheckedChanged += new System.EventHandler(this.CheckBox1_CheckedChanged);
			// 
			// checkBox2
			// 
			this.checkBox2.AccessibleDescription = "";
			this.checkBox2.AccessibleName = "";
			this.checkBox2.AutoSize = true;
			this.checkBox2.Location = new System.Drawing.Point(130, 17);
			this.checkBox2.Name = "checkBox2";
			this.checkBox2.Size = new System.Drawing.Size(15, 14);
			this.checkBox2.TabIndex = 1;
			this.toolTip1.SetToolTip(this.checkBox2, "Toggle Use Hang");
			this.checkBox2.UseVisualStyleBackColor = true;
			this.checkBox2.CheckedChanged += new System.EventHandler(this.CheckBox2_CheckedChanged);
			// 
			// decayUpDown
			// 
			this.decayUpDown.AccessibleDescription = "";
			this.decayUpDown.AccessibleName = "";
			this.decayUpDown.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.decayUpDown.Location = new System.Drawing.Point(359, 18);
			this.decayUpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
			this.decayUpDown.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this.decayUpDown.Name = "decayUpDown";
			this.decayUpDown.Size = new System.Drawing.Size(92, 20);
			this.decayUpDown.TabIndex = 2;
			this.decayUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.decayUpDown.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this.decayUpDown.ValueChanged += new System.EventHandler(this.DecayUpDown_ValueChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.label1.Location = new System.Drawing.Point(357, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(72, 15);
			this.label1.TabIndex = 3;
			this.label1.Text = "Decay (ms):";
			this.label1.Click += new System.EventHandler(this.Label1_Click);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.label2.Location = new System.Drawing.Point(237, 1);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(65, 15);
			this.label2.TabIndex = 4;
			this.label2.Text = "Threshold:";
			// 
			// thresholdUpDown
			// 
			this.thresholdUpDown.AccessibleDescription = "";
			this.thresholdUpDown.AccessibleName = "";
			this.thresholdUpDown.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.thresholdUpDown.Location = new System.Drawing.Point(239, 18);
			this.thresholdUpDown.Maximum = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this.thresholdUpDown.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            -2147483648});
			this.thresholdUpDown.Name = "thresholdUpDown";
			this.thresholdUpDown.Size = new System.Drawing.Size(92, 20);
			this.thresholdUpDown.TabIndex = 5;
			this.thresholdUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.thresholdUpDown.ValueChanged += new System.EventHandler(this.ThresholdUpDown_ValueChanged);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.label3.Location = new System.Drawing.Point(478, 1);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(68, 15);
			this.label3.TabIndex = 6;
			this.label3.Text = "Slope (dB):";
			// 
			// slopeUpDown
			// 
			this.slopeUpDown.AccessibleDescription = "";
			this.slopeUpDown.AccessibleName = "";
			this.slopeUpDown.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.slopeUpDown.Location = new System.Drawing.Point(480, 18);
			this.slopeUpDown.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this.slopeUpDown.Name = "slopeUpDown";
			this.slopeUpDown.Size = new System.Drawing.Size(92, 20);
			this.slopeUpDown.TabIndex = 7;
			this.slopeUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.slopeUpDown.ValueChanged += new System.EventHandler(this.SlopeUpDown_ValueChanged);
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.label4.Location = new System.Drawing.Point(147, 16);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(62, 15);
			this.label4.TabIndex = 8;
			this.label4.Text = "Use Hang";
			this.toolTip1.SetToolTip(this.label4, "Toggle Use Hang");
			this.label4.Click += new System.EventHandler(this.Label4_Click);
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.label5.Location = new System.Drawing.Point(48, 16);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(56, 15);
			this.label5.TabIndex = 9;
			this.label5.Text = "Use AGC";
			this.toolTip1.SetToolTip(this.label5, "Toggle AGC");
			this.label5.Click += new System.EventHandler(this.Label5_Click);
			// 
			// AgcControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.slopeUpDown);
			this.Controls.Add(this.thresholdUpDown);
			this.Controls.Add(this.decayUpDown);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.checkBox2);
			this.Controls.Add(this.checkBox1);
			this.Name = "AgcControl";
			this.Size = new System.Drawing.Size(597, 52);
			this.Load += new System.EventHandler(this.AgcControl_Load);
			((System.ComponentModel.ISupportInitialize)(this.decayUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.thresholdUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.slopeUpDown)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
