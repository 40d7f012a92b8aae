namespace SDRSharp.AccessibilityPlugin
{
    public partial class MemoryButtons : global::System.Windows.Forms.UserControl
    {
        private global::System.ComponentModel.IContainer components;

        internal global::System.Windows.Forms.Button ClearButton;

        internal global::System.Windows.Forms.Button M10;

        internal global::System.Windows.Forms.Button M9;

        internal global::System.Windows.Forms.Button M8;

        internal global::System.Windows.Forms.Button M7;

        internal global::System.Windows.Forms.Button M6;

        internal global::System.Windows.Forms.Button M5;

        internal global::System.Windows.Forms.Button M4;

        internal global::System.Windows.Forms.Button M3;

        internal global::System.Windows.Forms.Button M2;

        internal global::System.Windows.Forms.Button M1;

        private global::System.Windows.Forms.ToolTip toolTip1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new global::System.ComponentModel.Container();
            this.ClearButton = new global::System.Windows.Forms.Button();
            this.M10 = new global::System.Windows.Forms.Button();
            this.M9 = new global::System.Windows.Forms.Button();
            this.M8 = new global::System.Windows.Forms.Button();
            this.M7 = new global::System.Windows.Forms.Button();
            this.M6 = new global::System.Windows.Forms.Button();
            this.M5 = new global::System.Windows.Forms.Button();
            this.M4 = new global::System.Windows.Forms.Button();
            this.M3 = new global::System.Windows.Forms.Button();
            this.M2 = new global::System.Windows.Forms.Button();
            this.M1 = new global::System.Windows.Forms.Button();
            this.toolTip1 = new global::System.Windows.Forms.ToolTip(this.components);
            base.SuspendLayout();
            this.ClearButton.FlatStyle = global::System.Windows.Forms.FlatStyle.System;
            this.ClearButton.Location = new global::System.Drawing.Point(538, 9);
            this.ClearButton.Name = "ClearButton";
            this.ClearButton.Size = new global::System.Drawing.Size(45, 26);
            this.ClearButton.TabIndex = 38;
            this.ClearButton.Text = "C";
            this.toolTip1.SetToolTip(this.ClearButton, "Clear all saved memory slots");
            this.ClearButton.UseVisualStyleBackColor = true;
            this.ClearButton.Click += new global::System.EventHandler(this.ClearButton_Click);

            this.M10.FlatStyle = global::System.Windows.Forms.FlatStyle.System;
            this.M10.Location = new global::System.Drawing.Point(472, 9);
            this.M10.Name = "M10";
            this.M10.Size = new global::System.Drawing.Size(45, 26);
            this.M10.TabIndex = 37;
            this.M10.Text = "M10";
            this.M10.UseVisualStyleBackColor = true;

            this.M9.FlatStyle = global::System.Windows.Forms.FlatStyle.System;
            this.M9.Location = new global::System.Drawing.Point(421, 9);
            this.M9.Name = "M9";
            this.M9.Size = new global::System.Drawing.Size(45, 26);
            this.M9.TabIndex = 36;
            this.M9.Text = "M9";
            this.M9.UseVisualStyleBackColor = true;

            this.M8.FlatStyle = global::System.Windows.Forms.FlatStyle.System;
            this.M8.Location = new global::System.Drawing.Point(370, 9);
            this.M8.Name = "M8";
            this.M8.Size = new global::System.Drawing.Size(45, 26);
            this.M8.TabIndex = 35;
            this.M8.Text = "M8";
            this.M8.UseVisualStyleBackColor = true;

            this.M7.FlatStyle = global::System.Windows.Forms.FlatStyle.System;
            this.M7.Location = new global::System.Drawing.Point(319, 9);
            this.M7.Name = "M7";
            this.M7.Size = new global::System.Drawing.Size(45, 26);
            this.M7.TabIndex = 34;
            this.M7.Text = "M7";
            this.M7.UseVisualStyleBackColor = true;

            this.M6.FlatStyle = global::System.Windows.Forms.FlatStyle.System;
            this.M6.Location = new global::System.Drawing.Point(268, 9);
            this.M6.Name = "M6";
            this.M6.Size = new global::System.Drawing.Size(45, 26);
            this.M6.TabIndex = 33;
            this.M6.Text = "M6";
            this.M6.UseVisualStyleBackColor = true;

            this.M5.FlatStyle = global::System.Windows.Forms.FlatStyle.System;
            this.M5.Location = new global::System.Drawing.Point(217, 9);
            this.M5.Name = "M5";
            this.M5.Size = new global::System.Drawing.Size(45, 26);
            this.M5.TabIndex = 32;
            this.M5.Text = "M5";
            this.M5.UseVisualStyleBackColor = true;

            this.M4.FlatStyle = global::System.Windows.Forms.FlatStyle.System;
            this.M4.Location = new global::System.Drawing.Point(166, 9);
            this.M4.Name = "M4";
            this.M4.Size = new global::System.Drawing.Size(45, 26);
            this.M4.TabIndex = 31;
            this.M4.Text = "M4";
            this.M4.UseVisualStyleBackColor = true;

            this.M3.FlatStyle = global::System.Windows.Forms.FlatStyle.System;
            this.M3.Location = new global::System.Drawing.Point(115, 9);
            this.M3.Name = "M3";
            this.M3.Size = new global::System.Drawing.Size(45, 26);
            this.M3.TabIndex = 30;
            this.M3.Text = "M3";
            this.M3.UseVisualStyleBackColor = true;

            this.M2.FlatStyle = global::System.Windows.Forms.FlatStyle.System;
            this.M2.Location = new global::System.Drawing.Point(64, 9);
            this.M2.Name = "M2";
            this.M2.Size = new global::System.Drawing.Size(45, 26);
            this.M2.TabIndex = 29;
            this.M2.Text = "M2";
            this.M2.UseVisualStyleBackColor = true;

            this.M1.FlatStyle = global::System.Windows.Forms.FlatStyle.System;
            this.M1.Location = new global::System.Drawing.Point(13, 9);
            this.M1.Name = "M1";
            this.M1.Size = new global::System.Drawing.Size(45, 26);
            this.M1.TabIndex = 28;
            this.M1.Text = "M1";
            this.M1.UseVisualStyleBackColor = true;

            base.AutoScaleDimensions = new global::System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            base.Controls.Add(this.ClearButton);
            base.Controls.Add(this.M10);
            base.Controls.Add(this.M9);
            base.Controls.Add(this.M8);
            base.Controls.Add(this.M7);
            base.Controls.Add(this.M6);
            base.Controls.Add(this.M5);
            base.Controls.Add(this.M4);
            base.Controls.Add(this.M3);
            base.Controls.Add(this.M2);
            base.Controls.Add(this.M1);
            base.Name = "MemoryButtons";
            base.Size = new global::System.Drawing.Size(597, 52);
            base.Load += new global::System.EventHandler(this.MemoryButtons_Load);
            base.ResumeLayout(false);
        }
    }
}
