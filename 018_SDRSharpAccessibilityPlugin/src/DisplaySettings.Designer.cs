using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SDRSharp.AccessibilityPlugin
{
	internal class DisplaySettings : Form
	{
		private readonly IOnScreenDisplayControl osdControl;

		private IContainer components;

		internal Label label2;

		private CheckBox checkBox2;

		private Label fadeoutDelayLabel;

		private Label brightnessValueLabel;

		private Label textSizeValueLabel;

		private TrackBar brightnessTrackBar;

		private TrackBar fadeoutDelayTrackBar;

		private TrackBar textSizeTrackBar;

		private Label label1;

		internal ComboBox ComboBox1;

		private ToolTip toolTip1;

		public DisplaySettings(IOnScreenDisplayControl control)
		{
			this.InitializeComponent();
			this.osdControl = control;
			this.osdControl.Suppress = true;
			this.BackColorChanged += new EventHandler(this.DisplaySettings_BackColorChanged);
		}

		private void DisplaySettings_BackColorChanged(object sender, EventArgs e)
		{
			if (this.BackColor.R > 100 && this.BackColor.G > 100 && this.BackColor.B > 100)
			{
				this.label1.ForeColor = Color.Black;
				this.label2.ForeColor = Color.Black;
				this.textSizeValueLabel.ForeColor = Color.Black;
				this.brightnessValueLabel.ForeColor = Color.Black;
				this.fadeoutDelayLabel.ForeColor = Color.Black;
				return;
			}
			this.label1.ForeColor = Color.White;
			this.label2.ForeColor = Color.White;
			this.textSizeValueLabel.ForeColor = Color.White;
			this.brightnessValueLabel.ForeColor = Color.White;
			this.fadeoutDelayLabel.ForeColor = Color.White;
		}

		private void OSDLabel_Click(object sender, EventArgs e)
		{
			this.checkBox2.Checked = !this.checkBox2.Checked;
		}

		private void CheckBox2_CheckedChanged(object sender, EventArgs e)
		{
			this.osdControl.ShowDetector = this.checkBox2.Checked;
		}

		private void BrightnessTrackBar_Scroll(object sender, EventArgs e)
		{
			this.osdControl.Brightness = this.brightnessTrackBar.Value;
			this.SetTrackBarValues();
		}

		private void FadeoutDelayTrackBar_Scroll(object sender, EventArgs e)
		{
			this.osdControl.FadeoutDelay = this.fadeoutDelayTrackBar.Value;
			this.SetTrackBarValues();
		}

		private void TextSizeTrackBar_Scroll(object sender, EventArgs e)
		{
			this.osdControl.TextSize = this.textSizeTrackBar.Value;
			this.SetTrackBarValues();
		}

		private void DisplaySettings_Load(object sender, EventArgs e)
		{
			this.brightnessTrackBar.Value = this.osdControl.Brightness;
			this.textSizeTrackBar.Value = this.osdControl.TextSize;
			this.fadeoutDelayTrackBar.Value = this.osdControl.FadeoutDelay;
			this.ComboBox1.SelectedIndex = (int)this.osdControl.OSDPosistion;
			this.checkBox2.Checked = this.osdControl.ShowDetector;
			this.SetTrackBarValues();
			this.osdControl.Suppress = false;
		}

		private void ComboBox1_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.osdControl.OSDPosistion = (TextPosistion)this.ComboBox1.SelectedIndex;
		}

		private void SetTrackBarValues()
		{
			this.toolTip1.SetToolTip(this.brightnessTrackBar, "Brightness: " + (this.brightnessTrackBar.Value - 100).ToString());
			this.toolTip1.SetToolTip(this.textSizeTrackBar, "Text Size: " + (this.textSizeTrackBar.Value - 12).ToString());
			this.toolTip1.SetToolTip(this.fadeoutDelayTrackBar, "Dwell Time: " + this.fadeoutDelayTrackBar.Value.ToString());
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(DisplaySettings));
			this.label2 = new Label();
			this.checkBox2 = new CheckBox();
			this.fadeoutDelayLabel = new Label();
			this.brightnessValueLabel = new Label();
			this.textSizeValueLabel = new Label();
			this.brightnessTrackBar = new TrackBar();
			this.fadeoutDelayTrackBar = new TrackBar();
			this.textSizeTrackBar = new TrackBar();
			this.label1 = new Label();
			this.ComboBox1 = new ComboBox();
			this.toolTip1 = new ToolTip(this.components);
			((ISupportInitialize)this.brightnessTrackBar).BeginInit();
			((ISupportInitialize)this.fadeoutDelayTrackBar).BeginInit();
			((ISupportInitialize)this.textSizeTrackBar).BeginInit();
			base.SuspendLayout();
			this.label2.AutoSize = true;
			this.label2.Font = new Font("Microsoft Sans Serif", 12f, FontStyle.Regular, GraphicsUnit.Pixel, 0);
			this.label2.Location = new System.Drawing.Point(32, 283);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(153, 15);
			this.label2.TabIndex = 34;
			this.label2.Text = "Show Detector on Analyzer\r\n";
			this.toolTip1.SetToolTip(this.label2, "Toggle the detector type showing in the spectrum analyzer");
			this.checkBox2.AutoSize = true;
			this.checkBox2.Location = new System.Drawing.Point(16, 285);
			this.checkBox2.Name = "checkBox2";
			this.checkBox2.Size = new System.Drawing.Size(15, 14);
			this.checkBox2.TabIndex = 33;
			this.toolTip1.SetToolTip(this.checkBox2, "Toggle detector type showing on spectrum analyzer");
			this.checkBox2.UseVisualStyleBackColor = true;
			this.checkBox2.CheckedChanged += new EventHandler(this.CheckBox2_CheckedChanged);
			this.fadeoutDelayLabel.AutoSize = true;
			this.fadeoutDelayLabel.Font = new Font("Microsoft Sans Serif", 12f, FontStyle.Regular, GraphicsUnit.Pixel, 0);
			this.fadeoutDelayLabel.Location = new System.Drawing.Point(12, 204);
			this.fadeoutDelayLabel.Name = "fadeoutDelayLabel";
			this.fadeoutDelayLabel.Size = new System.Drawing.Size(72, 15);
			this.fadeoutDelayLabel.TabIndex = 32;
			this.fadeoutDelayLabel.Text = "Dwell Time:";
			this.brightnessValueLabel.AutoSize = true;
			this.brightnessValueLabel.Font = new Font("Microsoft Sans Serif", 12f, FontStyle.Regular, GraphicsUnit.Pixel, 0);
			this.brightnessValueLabel.Location = new System.Drawing.Point(12, 139);
			this.brightnessValueLabel.Name = "brightnessValueLabel";
			this.brightnessValueLabel.Size = new System.Drawing.Size(68, 15);
			this.brightnessValueLabel.TabIndex = 31;
			this.brightnessValueLabel.Text = "Brightness:";
			this.textSizeValueLabel.AutoSize = true;
			this.textSizeValueLabel.Font = new Font("Microsoft Sans Serif", 12f, FontStyle.Regular, GraphicsUnit.Pixel, 0);
			this.textSizeValueLabel.Location = new System.Drawing.Point(12, 70);
			this.textSizeValueLabel.Name = "textSizeValueLabel";
			this.textSizeValueLabel.Size = new System.Drawing.Size(60, 15);
			this.textSizeValueLabel.TabIndex = 30;
			this.textSizeValueLabel.Text = "Text Size:";
			this.brightnessTrackBar.Location = new System.Drawing.Point(9, 156);
			this.brightnessTrackBar.Maximum = 255;
			this.brightnessTrackBar.Minimum = 100;
			this.brightnessTrackBar.Name = "brightnessTrackBar";
			this.brightnessTrackBar.Size = new System.Drawing.Size(181, 45);
			this.brightnessTrackBar.TabIndex = 29;
			this.brightnessTrackBar.TickFrequency = 12;
			this.brightnessTrackBar.TickStyle = TickStyle.Both;
			this.brightnessTrackBar.Value = 100;
			this.brightnessTrackBar.Scroll += new EventHandler(this.BrightnessTrackBar_Scroll);
			this.fadeoutDelayTrackBar.Location = new System.Drawing.Point(9, 221);
			this.fadeoutDelayTrackBar.Maximum = 200;
			this.fadeoutDelayTrackBar.Name = "fadeoutDelayTrackBar";
			this.fadeoutDelayTrackBar.Size = new System.Drawing.Size(181, 45);
			this.fadeoutDelayTrackBar.TabIndex = 28;
			this.fadeoutDelayTrackBar.TickFrequency = 20;
			this.fadeoutDelayTrackBar.TickStyle = TickStyle.Both;
			this.fadeoutDelayTrackBar.Scroll += new EventHandler(this.FadeoutDelayTrackBar_Scroll);
			this.textSizeTrackBar.Location = new System.Drawing.Point(9, 87);
			this.textSizeTrackBar.Maximum = 50;
			this.textSizeTrackBar.Minimum = 12;
			this.textSizeTrackBar.Name = "textSizeTrackBar";
			this.textSizeTrackBar.Size = new System.Drawing.Size(181, 45);
			this.textSizeTrackBar.TabIndex = 27;
			this.textSizeTrackBar.TickFrequency = 5;
			this.textSizeTrackBar.TickStyle = TickStyle.Both;
			this.textSizeTrackBar.Value = 12;
			this.textSizeTrackBar.Scroll += new EventHandler(this.TextSizeTrackBar_Scroll);
			this.label1.AutoSize = true;
			this.label1.Font = new Font("Microsoft Sans Serif", 12f, FontStyle.Regular, GraphicsUnit.Pixel, 0);
			this.label1.Location = new System.Drawing.Point(13, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(86, 15);
			this.label1.TabIndex = 35;
			this.label1.Text = "Text Posistion:";
			this.ComboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
			this.ComboBox1.Font = new Font("Microsoft Sans Serif", 12f, FontStyle.Regular, GraphicsUnit.Pixel, 0);
			this.ComboBox1.FormattingEnabled = true;
			object[] objArray = new object[] { "Top Left", "Bottom Left", "Top Center", "Center", "Bottom Center", "Top Right", "Bottom right" };
			this.ComboBox1.Items.AddRange(objArray);
			this.ComboBox1.Location = new System.Drawing.Point(15, 27);
			this.ComboBox1.Name = "ComboBox1";
			this.ComboBox1.Size = new System.Drawing.Size(173, 23);
			this.ComboBox1.TabIndex = 36;
			this.ComboBox1.SelectedIndexChanged += new EventHandler(this.ComboBox1_SelectedIndexChanged);
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new System.Drawing.Size(202, 319);
			base.Controls.Add(this.ComboBox1);
			base.Controls.Add(this.label1);
			base.Controls.Add(this.label2);
			base.Controls.Add(this.checkBox2);
			base.Controls.Add(this.fadeoutDelayLabel);
			base.Controls.Add(this.brightnessValueLabel);
			base.Controls.Add(this.textSizeValueLabel);
			base.Controls.Add(this.brightnessTrackBar);
			base.Controls.Add(this.fadeoutDelayTrackBar);
			base.Controls.Add(this.textSizeTrackBar);
			base.FormBorderStyle = FormBorderStyle.FixedSingle;
			base.Icon = (Icon)componentResourceManager.GetObject("$this.Icon");
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "DisplaySettings";
			base.SizeGripStyle = SizeGripStyle.Hide;
			base.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "On Screen Display Settings";
			base.Load += new EventHandler(this.DisplaySettings_Load);
			((ISupportInitialize)this.brightnessTrackBar).EndInit();
			((ISupportInitialize)this.fadeoutDelayTrackBar).EndInit();
			((ISupportInitialize)this.textSizeTrackBar).EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
