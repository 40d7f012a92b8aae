using System.Drawing;
using System.Windows.Forms;

namespace SDRSharp.AccessibilityPlugin
{
    partial class FFTControls
    {
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.TrackBar trackBar1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox checkBox2;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.ToolTip toolTip1;

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();

            checkBox1 = new System.Windows.Forms.CheckBox();
            checkBox2 = new System.Windows.Forms.CheckBox();
            label1 = new System.Windows.Forms.Label();
            trackBar1 = new System.Windows.Forms.TrackBar();
            toolTip1 = new System.Windows.Forms.ToolTip(components);

            ((System.ComponentModel.ISupportInitialize) trackBar1).BeginInit();
            SuspendLayout();

            checkBox1.AutoSize = true;
            checkBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
            checkBox1.Location = new System.Drawing.Point(447, 14);
            checkBox1.Name = "checkBox1";
            checkBox1.Size = new System.Drawing.Size(136, 19);
            checkBox1.TabIndex = 0;
            checkBox1.Text = "Show Time Markers";
            toolTip1.SetToolTip(checkBox1, "Toggle Time Markers");
            checkBox1.UseVisualStyleBackColor = true;
            checkBox1.CheckedChanged += CheckBox1_CheckedChanged;

            checkBox2.AutoSize = true;
            checkBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
            checkBox2.Location = new System.Drawing.Point(338, 14);
            checkBox2.Name = "checkBox2";
            checkBox2.Size = new System.Drawing.Size(91, 19);
            checkBox2.TabIndex = 1;
            checkBox2.Text = "Mark Peaks";
            toolTip1.SetToolTip(checkBox2, "Toggle Mark Peaks");
            checkBox2.UseVisualStyleBackColor = true;
            checkBox2.CheckedChanged += CheckBox2_CheckedChanged;

            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
            label1.Location = new System.Drawing.Point(19, 14);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(39, 15);
            label1.TabIndex = 2;
            label1.Text = "Zoom";

            trackBar1.AutoSize = false;
            trackBar1.Location = new System.Drawing.Point(71, 2);
            trackBar1.Minimum = 10;
            trackBar1.Name = "trackBar1";
            trackBar1.Size = new System.Drawing.Size(245, 41);
            trackBar1.TabIndex = 4;
            trackBar1.TickFrequency = 10;
            trackBar1.TickStyle = System.Windows.Forms.TickStyle.Both;
            trackBar1.Value = 10;
            trackBar1.Scroll += TrackBar1_Scroll;

            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(trackBar1);
            Controls.Add(label1);
            Controls.Add(checkBox2);
            Controls.Add(checkBox1);
            Name = "FFTControls";
            Size = new System.Drawing.Size(606, 50);
            Load += FFTControls_Load;

            ((System.ComponentModel.ISupportInitialize) trackBar1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
