namespace SDRSharp.FrontEnds.HFSpy
{
    partial class ControllerPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.attenuationTrackBar = new System.Windows.Forms.TrackBar();
            this.attenuationLabel = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.attenuationTrackBar)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 2;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Controls.Add(this.attenuationTrackBar, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.attenuationLabel, 1, 0);
            this.tableLayoutPanel.Controls.Add(this.label18, 0, 0);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 2;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(202, 79);
            this.tableLayoutPanel.TabIndex = 63;
            // 
            // attenuationTrackBar
            // 
            this.attenuationTrackBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel.SetColumnSpan(this.attenuationTrackBar, 3);
            this.attenuationTrackBar.Location = new System.Drawing.Point(0, 28);
            this.attenuationTrackBar.Margin = new System.Windows.Forms.Padding(0);
            this.attenuationTrackBar.Maximum = 6;
            this.attenuationTrackBar.Name = "attenuationTrackBar";
            this.attenuationTrackBar.Size = new System.Drawing.Size(202, 45);
            this.attenuationTrackBar.TabIndex = 35;
            this.attenuationTrackBar.Scroll += new System.EventHandler(this.attenuationTrackBar_Scroll);
            // 
            // attenuationLabel
            // 
            this.attenuationLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.attenuationLabel.Location = new System.Drawing.Point(61, 0);
            this.attenuationLabel.Margin = new System.Windows.Forms.Padding(0);
            this.attenuationLabel.Name = "attenuationLabel";
            this.attenuationLabel.Size = new System.Drawing.Size(141, 22);
            this.attenuationLabel.TabIndex = 33;
            this.attenuationLabel.Text = "0";
            this.attenuationLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label18
            // 
            this.label18.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(0, 4);
            this.label18.Margin = new System.Windows.Forms.Padding(0);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(61, 13);
            this.label18.TabIndex = 34;
            this.label18.Text = "Attenuation";
            // 
            // ControllerPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "ControllerPanel";
            this.Size = new System.Drawing.Size(202, 79);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.attenuationTrackBar)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label attenuationLabel;
        private System.Windows.Forms.TrackBar attenuationTrackBar;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
    }
}
