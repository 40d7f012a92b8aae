using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.Data;
using Telerik.WinControls.Primitives;
using Telerik.WinControls.Styles;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Data;

namespace SDRSharp.AudioRecorder
{
    public partial class RecordingPanel
    {
        #region Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            components = new Container();
            RadListDataItem item1 = new RadListDataItem();
            RadListDataItem item2 = new RadListDataItem();
            RadListDataItem item3 = new RadListDataItem();
            this.recButton = new RadButton();
            this.folderButtton = new RadButton();
            this.recDisplayTimer = new Timer(this.components);
            this.durationLbl = new RadLabel();
            this.sampleFormatCombo = new RadDropDownList();
            this.monoStereoCombo = new RadDropDownList();
            this.sampleFormatLbl = new RadLabel();
            this.monoStereoLbl = new RadLabel();
            this.label2 = new RadLabel();
            this.label3 = new RadLabel();
            this.sizeLbl = new RadLabel();
            this.mainTableLayoutPanel = new DoubleBufferedTableLayoutPanel();
            this.label1 = new RadLabel();
            this.skippedBufferCountLbl = new RadLabel();
            ((ISupportInitialize)(this.recButton)).BeginInit();
            ((ISupportInitialize)(this.folderButtton)).BeginInit();
            ((ISupportInitialize)(this.durationLbl)).BeginInit();
            ((ISupportInitialize)(this.sampleFormatCombo)).BeginInit();
            ((ISupportInitialize)(this.monoStereoCombo)).BeginInit();
            ((ISupportInitialize)(this.sampleFormatLbl)).BeginInit();
            ((ISupportInitialize)(this.monoStereoLbl)).BeginInit();
            ((ISupportInitialize)(this.label2)).BeginInit();
            ((ISupportInitialize)(this.label3)).BeginInit();
            ((ISupportInitialize)(this.sizeLbl)).BeginInit();
            this.mainTableLayoutPanel.SuspendLayout();
            ((ISupportInitialize)(this.label1)).BeginInit();
            ((ISupportInitialize)(this.skippedBufferCountLbl)).BeginInit();
            this.SuspendLayout();
            // 
            // recButton
            // 
            this.recButton.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.recButton.Location = new Point(128, 102);
            this.recButton.Name = "recButton";
            this.recButton.Size = new Size(119, 23);
            this.recButton.TabIndex = 0;
            this.recButton.Text = "Record";
            this.recButton.Click += this.recButton_Click;
            // 
            // folderButtton
            // 
            this.folderButtton.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.folderButtton.Location = new Point(128, 102);
            this.folderButtton.Name = "folderBtn";
            this.folderButtton.Size = new Size(119, 23);
            this.folderButtton.TabIndex = 0;
            this.folderButtton.Text = "...";
            this.folderButtton.Click += this.folderButton_Click;
            // 
            // recDisplayTimer
            // 
            this.recDisplayTimer.Interval = 1000;
            this.recDisplayTimer.Tick += this.recDisplayTimer_Tick;
            // 
            // durationLbl
            // 
            this.durationLbl.Anchor = AnchorStyles.Left;
            this.durationLbl.Location = new Point(97, 14);
            this.durationLbl.Name = "durationLbl";
            this.durationLbl.Size = new Size(48, 5);
            this.durationLbl.TabIndex = 3;
            this.durationLbl.Text = "00:00:00";
            // 
            // monoStereoCombo
            //
            this.monoStereoCombo.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.monoStereoCombo.DropDownAnimationEnabled = true;
            this.monoStereoCombo.DropDownStyle = RadDropDownStyle.DropDownList;
            this.monoStereoCombo.Items.Add("Stereo");
            this.monoStereoCombo.Items.Add("Mono");
            this.monoStereoCombo.Size = new Size(100, 20);
            this.monoStereoCombo.Name = "monoStereoCombo";
            this.monoStereoCombo.TabIndex = 4;
            // 
            // sampleFormatCombo
            //
            this.sampleFormatCombo.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.sampleFormatCombo.DropDownAnimationEnabled = true;
            this.sampleFormatCombo.DropDownStyle = RadDropDownStyle.DropDownList;
            item1.Text = "8 Bit PCM";
            item2.Text = "16 Bit PCM";
            item3.Text = "32 Bit IEEE Float";
            this.sampleFormatCombo.Items.Add(item1);
            this.sampleFormatCombo.Items.Add(item2);
            this.sampleFormatCombo.Items.Add(item3);
            this.sampleFormatCombo.Size = new Size(100, 20);
            this.sampleFormatCombo.Name = "sampleFormatCombo";
            this.sampleFormatCombo.TabIndex = 4;
            // 
            // monoStereoLbl
            //
            this.monoStereoLbl.Anchor = AnchorStyles.Left;
            this.monoStereoLbl.Location = new Point(3, 36);
            this.monoStereoLbl.Name = "monoStereoLbl";
            this.monoStereoLbl.Size = new Size(82, 14);
            this.monoStereoLbl.TabIndex = 5;
            this.monoStereoLbl.Text = "Channels";
            // 
            // sampleFormatLbl
            //
            this.sampleFormatLbl.Anchor = AnchorStyles.Left;
            this.sampleFormatLbl.Location = new Point(3, 36);
            this.sampleFormatLbl.Name = "sampleFormatLbl";
            this.sampleFormatLbl.Size = new Size(82, 14);
            this.sampleFormatLbl.TabIndex = 5;
            this.sampleFormatLbl.Text = "Sample Format";
            // 
            // label2
            // 
            this.label2.Anchor = AnchorStyles.Left;
            this.label2.Location = new Point(3, 14);
            this.label2.Name = "label2";
            this.label2.Size = new Size(50, 5);
            this.label2.TabIndex = 4;
            this.label2.Text = "Duration";
            // 
            // label3
            // 
            this.label3.Anchor = AnchorStyles.Left;
            this.label3.Location = new Point(3, 3);
            this.label3.Name = "label3";
            this.label3.Size = new Size(46, 5);
            this.label3.TabIndex = 5;
            this.label3.Text = "File Size";
            // 
            // sizeLbl
            // 
            this.sizeLbl.Anchor = AnchorStyles.Left;
            this.sizeLbl.Location = new Point(97, 3);
            this.sizeLbl.Name = "sizeLbl";
            this.sizeLbl.Size = new Size(32, 5);
            this.sizeLbl.TabIndex = 6;
            this.sizeLbl.Text = "0 MB";
            // 
            // mainTableLayoutPanel
            // 
            this.mainTableLayoutPanel.AutoSize = true;
            this.mainTableLayoutPanel.Dock = DockStyle.Top;
            this.mainTableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.mainTableLayoutPanel.ColumnCount = 2;
            this.mainTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.mainTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.mainTableLayoutPanel.Controls.Add(this.label3, 0, 0);
            this.mainTableLayoutPanel.Controls.Add(this.sizeLbl, 1, 0);
            this.mainTableLayoutPanel.Controls.Add(this.label2, 0, 1);
            this.mainTableLayoutPanel.Controls.Add(this.durationLbl, 1, 1);
            this.mainTableLayoutPanel.Controls.Add(this.label1, 0, 2);
            this.mainTableLayoutPanel.Controls.Add(this.skippedBufferCountLbl, 1, 2);
            this.mainTableLayoutPanel.Controls.Add(this.monoStereoLbl, 0, 3);
            this.mainTableLayoutPanel.Controls.Add(this.monoStereoCombo, 1, 3);
            this.mainTableLayoutPanel.Controls.Add(this.sampleFormatLbl, 0, 4);
            this.mainTableLayoutPanel.Controls.Add(this.sampleFormatCombo, 1, 4);
            this.mainTableLayoutPanel.Controls.Add(this.recButton, 1, 5);
            this.mainTableLayoutPanel.Controls.Add(this.folderButtton, 0, 5);
            this.mainTableLayoutPanel.Location = new Point(0, 0);
            this.mainTableLayoutPanel.Name = "mainTableLayoutPanel";
            this.mainTableLayoutPanel.RowCount = 6;
            this.mainTableLayoutPanel.RowStyles.Add(new RowStyle());
            this.mainTableLayoutPanel.RowStyles.Add(new RowStyle());
            this.mainTableLayoutPanel.RowStyles.Add(new RowStyle());
            this.mainTableLayoutPanel.RowStyles.Add(new RowStyle());
            this.mainTableLayoutPanel.RowStyles.Add(new RowStyle());
            this.mainTableLayoutPanel.RowStyles.Add(new RowStyle());
            this.mainTableLayoutPanel.Size = new Size(250, 174);
            this.mainTableLayoutPanel.TabIndex = 9;
            // 
            // label1
            // 
            this.label1.Anchor = AnchorStyles.Left;
            this.label1.Location = new Point(3, 25);
            this.label1.Name = "label1";
            this.label1.Size = new Size(88, 5);
            this.label1.TabIndex = 7;
            this.label1.Text = "Dropped Buffers";
            // 
            // skippedBufferCountLbl
            // 
            this.skippedBufferCountLbl.Anchor = AnchorStyles.Left;
            this.skippedBufferCountLbl.Location = new Point(97, 25);
            this.skippedBufferCountLbl.Name = "skippedBufferCountLbl";
            this.skippedBufferCountLbl.Size = new Size(12, 5);
            this.skippedBufferCountLbl.TabIndex = 8;
            this.skippedBufferCountLbl.Text = "0";
            // 
            // RecordingPanel
            // 
            this.AutoSize = true;
            this.Dock = DockStyle.Top;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.mainTableLayoutPanel);
            this.Name = "RecordingPanel";
            this.Size = new Size(250, 160);
            this.MinimumSize = new Size(200, 160);
            ((ISupportInitialize)(this.recButton)).EndInit();
            ((ISupportInitialize)(this.folderButtton)).EndInit();
            ((ISupportInitialize)(this.durationLbl)).EndInit();
            ((ISupportInitialize)(this.sampleFormatCombo)).EndInit();
            ((ISupportInitialize)(this.monoStereoCombo)).EndInit();
            ((ISupportInitialize)(this.sampleFormatLbl)).EndInit();
            ((ISupportInitialize)(this.monoStereoLbl)).EndInit();
            ((ISupportInitialize)(this.label2)).EndInit();
            ((ISupportInitialize)(this.label3)).EndInit();
            ((ISupportInitialize)(this.sizeLbl)).EndInit();
            this.mainTableLayoutPanel.ResumeLayout(false);
            this.mainTableLayoutPanel.PerformLayout();
            ((ISupportInitialize)(this.label1)).EndInit();
            ((ISupportInitialize)(this.skippedBufferCountLbl)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region Fields

        private IContainer components;
        private RadButton recButton;
        private RadButton folderButtton;
        private Timer recDisplayTimer;
        private RadLabel durationLbl;
        private RadDropDownList sampleFormatCombo;
        private RadDropDownList monoStereoCombo;
        private RadLabel sampleFormatLbl;
        private RadLabel monoStereoLbl;
        private RadLabel sizeLbl;
        private RadLabel label3;
        private RadLabel label2;
        private RadLabel skippedBufferCountLbl;
        private RadLabel label1;
        private DoubleBufferedTableLayoutPanel mainTableLayoutPanel;

        #endregion
    }
}
