namespace SDRSharp.ModePresets
{
    partial class ModePresetsPanel
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.preset8Button = new System.Windows.Forms.Button();
            this.preset6Button = new System.Windows.Forms.Button();
            this.preset5Button = new System.Windows.Forms.Button();
            this.preset1Button = new System.Windows.Forms.Button();
            this.preset2Button = new System.Windows.Forms.Button();
            this.preset3Button = new System.Windows.Forms.Button();
            this.preset4Button = new System.Windows.Forms.Button();
            this.preset7Button = new System.Windows.Forms.Button();
            this.UItimer = new System.Windows.Forms.Timer(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.Controls.Add(this.preset8Button, 3, 1);
            this.tableLayoutPanel1.Controls.Add(this.preset6Button, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.preset5Button, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.preset1Button, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.preset2Button, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.preset3Button, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.preset4Button, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.preset7Button, 2, 1);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(211, 64);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // preset8Button
            // 
            this.preset8Button.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.preset8Button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.preset8Button.Location = new System.Drawing.Point(159, 35);
            this.preset8Button.Name = "preset8Button";
            this.preset8Button.Size = new System.Drawing.Size(49, 26);
            this.preset8Button.TabIndex = 8;
            this.preset8Button.UseVisualStyleBackColor = true;
            // 
            // preset6Button
            // 
            this.preset6Button.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.preset6Button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.preset6Button.Location = new System.Drawing.Point(55, 35);
            this.preset6Button.Name = "preset6Button";
            this.preset6Button.Size = new System.Drawing.Size(46, 26);
            this.preset6Button.TabIndex = 6;
            this.preset6Button.UseVisualStyleBackColor = true;
            // 
            // preset5Button
            // 
            this.preset5Button.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.preset5Button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.preset5Button.Location = new System.Drawing.Point(3, 35);
            this.preset5Button.Name = "preset5Button";
            this.preset5Button.Size = new System.Drawing.Size(46, 26);
            this.preset5Button.TabIndex = 5;
            this.preset5Button.UseVisualStyleBackColor = true;
            // 
            // preset1Button
            // 
            this.preset1Button.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.preset1Button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.preset1Button.Location = new System.Drawing.Point(3, 3);
            this.preset1Button.Name = "preset1Button";
            this.preset1Button.Size = new System.Drawing.Size(46, 26);
            this.preset1Button.TabIndex = 1;
            this.preset1Button.UseVisualStyleBackColor = true;
            // 
            // preset2Button
            // 
            this.preset2Button.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.preset2Button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.preset2Button.Location = new System.Drawing.Point(55, 3);
            this.preset2Button.Name = "preset2Button";
            this.preset2Button.Size = new System.Drawing.Size(46, 26);
            this.preset2Button.TabIndex = 2;
            this.preset2Button.UseVisualStyleBackColor = true;
            // 
            // preset3Button
            // 
            this.preset3Button.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.preset3Button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.preset3Button.Location = new System.Drawing.Point(107, 3);
            this.preset3Button.Name = "preset3Button";
            this.preset3Button.Size = new System.Drawing.Size(46, 26);
            this.preset3Button.TabIndex = 3;
            this.preset3Button.UseVisualStyleBackColor = true;
            // 
            // preset4Button
            // 
            this.preset4Button.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.preset4Button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.preset4Button.Location = new System.Drawing.Point(159, 3);
            this.preset4Button.Name = "preset4Button";
            this.preset4Button.Size = new System.Drawing.Size(49, 26);
            this.preset4Button.TabIndex = 4;
            this.preset4Button.UseVisualStyleBackColor = true;
            // 
            // preset7Button
            // 
            this.preset7Button.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.preset7Button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.preset7Button.Location = new System.Drawing.Point(107, 35);
            this.preset7Button.Name = "preset7Button";
            this.preset7Button.Size = new System.Drawing.Size(46, 26);
            this.preset7Button.TabIndex = 7;
            this.preset7Button.UseVisualStyleBackColor = true;
            // 
            // UItimer
            // 
            this.UItimer.Enabled = true;
            this.UItimer.Tick += new System.EventHandler(this.UItimer_Tick);
            // 
            // ModePresetsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ModePresetsPanel";
            this.Size = new System.Drawing.Size(217, 100);
            this.Load += new System.EventHandler(this.ModePresetsPanel_Load);
            this.VisibleChanged += new System.EventHandler(this.ModePresetsPanel_VisibleChanged);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.ModePresetsPanel_Paint);
            this.Resize += new System.EventHandler(this.ModePresetsPanel_Resize);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Button preset1Button;
        private System.Windows.Forms.Button preset2Button;
        private System.Windows.Forms.Button preset3Button;
        private System.Windows.Forms.Button preset4Button;
        private System.Windows.Forms.Button preset5Button;
        private System.Windows.Forms.Button preset6Button;
        private System.Windows.Forms.Button preset7Button;
        private System.Windows.Forms.Button preset8Button;
        private System.Windows.Forms.Timer UItimer;
    }
}
