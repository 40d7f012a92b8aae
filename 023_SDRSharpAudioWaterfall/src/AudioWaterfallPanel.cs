/*
 * Settings panel bound to an AWFProcessor. The constructor copies the processor's visibility,
 * contrast, range, offset and position into the controls. Each control's change handler then
 * writes its new value straight back to the processor. InitializeComponent must run first so that
 * the controls exist before they are filled.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
namespace SDRSharp.AudioWaterfall
{
    public class AudioWaterfallPanel : UserControl
    {
        private AWFProcessor _awfProcessor;
        private IContainer components;
        private CheckBox enableAudioWaterfallCheckBox;
        private TrackBar ContrastAudioWaterfall;
        private TrackBar OffsetAudioWaterfall;
        private Label label1;
        private Label label2;
        private TrackBar RangeAudioWaterfall;
        private Label label3;
        private ComboBox PositioncomboBox;
        private Label label5;

        public AudioWaterfallPanel( AWFProcessor awfProcessor )
        {
            this.InitializeComponent();
            this._awfProcessor = awfProcessor;
            this.enableAudioWaterfallCheckBox.Checked = awfProcessor.Control.Visible;
            // A TrackBar throws if Value lies outside its Minimum..Maximum, so the processor's
            // values must stay within 0–40 for offset, 0–24 for contrast and 0–150 for range.
            // Setting a value can fire the change handler, which only writes the same value back.
            this.OffsetAudioWaterfall.Value = awfProcessor.Offset;
            this.ContrastAudioWaterfall.Value = awfProcessor.Contrast;
            this.RangeAudioWaterfall.Value = awfProcessor.Range;
            // Combo items are Top, Bottom, Left, Right, so the enum's integer value picks the
            // item, and an index above 3 throws.
            this.PositioncomboBox.SelectedIndex = ( int )awfProcessor.pluginposition;
        }

        private void enableAudioWaterfallCheckBox_CheckedChanged( object sender, EventArgs e )
        {
            this._awfProcessor.Control.Visible = this.enableAudioWaterfallCheckBox.Checked;
        }

        private void ContrastAudioWaterfall_ValueChanged( object sender, EventArgs e )
        {
            this._awfProcessor.Contrast = this.ContrastAudioWaterfall.Value;
        }

        private void OffsetAudioWaterfall_ValueChanged( object sender, EventArgs e )
        {
            this._awfProcessor.Offset = this.OffsetAudioWaterfall.Value;
        }

        private void RangeAudioWaterfall_ValueChanged( object sender, EventArgs e )
        {
            this._awfProcessor.Range = this.RangeAudioWaterfall.Value;
        }

        private void PositioncomboBox_SelectedIndexChanged( object sender, EventArgs e )
        {
            // Per the panel's label, the new position takes effect only after a restart.
            this._awfProcessor.pluginposition = ( SDRSharp.Common.PluginPosition )this.PositioncomboBox.SelectedIndex;
        }

        private void label1_Click( object sender, EventArgs e )
        {
        }

        protected override void Dispose( bool disposing )
        {
            if ( disposing && this.components != null )
            {
                this.components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.enableAudioWaterfallCheckBox = new System.Windows.Forms.CheckBox();
            this.ContrastAudioWaterfall = new System.Windows.Forms.TrackBar();
            this.OffsetAudioWaterfall = new System.Windows.Forms.TrackBar();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.RangeAudioWaterfall = new System.Windows.Forms.TrackBar();
            this.label3 = new System.Windows.Forms.Label();
            this.PositioncomboBox = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            ( ( System.ComponentModel.ISupportInitialize )( this.ContrastAudioWaterfall ) ).BeginInit();
            ( ( System.ComponentModel.ISupportInitialize )( this.OffsetAudioWaterfall ) ).BeginInit();
            ( ( System.ComponentModel.ISupportInitialize )( this.RangeAudioWaterfall ) ).BeginInit();
            this.SuspendLayout();
            this.enableAudioWaterfallCheckBox.AutoSize = true;
            this.enableAudioWaterfallCheckBox.Checked = true;
            this.enableAudioWaterfallCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.enableAudioWaterfallCheckBox.Location = new System.Drawing.Point( 3, 3 );
            this.enableAudioWaterfallCheckBox.Name = "enableAudioWaterfallCheckBox";
            this.enableAudioWaterfallCheckBox.Size = new System.Drawing.Size( 59, 17 );
            this.enableAudioWaterfallCheckBox.TabIndex = 2;
            this.enableAudioWaterfallCheckBox.Text = "Enable";
            this.enableAudioWaterfallCheckBox.CheckedChanged += new System.EventHandler( this.enableAudioWaterfallCheckBox_CheckedChanged );
            this.ContrastAudioWaterfall.Location = new System.Drawing.Point( 42, 39 );
            this.ContrastAudioWaterfall.Maximum = 24;
            this.ContrastAudioWaterfall.Name = "ContrastAudioWaterfall";
            this.ContrastAudioWaterfall.Size = new System.Drawing.Size( 183, 42 );
            this.ContrastAudioWaterfall.TabIndex = 3;
            this.ContrastAudioWaterfall.ValueChanged += new System.EventHandler( this.ContrastAudioWaterfall_ValueChanged );
            this.OffsetAudioWaterfall.Location = new System.Drawing.Point( 42, 139 );
            this.OffsetAudioWaterfall.Maximum = 40;
            this.OffsetAudioWaterfall.Name = "OffsetAudioWaterfall";
            this.OffsetAudioWaterfall.Size = new System.Drawing.Size( 183, 42 );
            this.OffsetAudioWaterfall.TabIndex = 5;
            this.OffsetAudioWaterfall.ValueChanged += new System.EventHandler( this.OffsetAudioWaterfall_ValueChanged );
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point( 3, 39 );
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size( 46, 13 );
            this.label1.TabIndex = 0;
            this.label1.Text = "Contrast";
            this.label1.Click += new System.EventHandler( this.label1_Click );
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point( 3, 139 );
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size( 35, 13 );
            this.label2.TabIndex = 0;
            this.label2.Text = "Offset";
            this.RangeAudioWaterfall.Location = new System.Drawing.Point( 42, 89 );
            this.RangeAudioWaterfall.Maximum = 150;
            this.RangeAudioWaterfall.Name = "RangeAudioWaterfall";
            this.RangeAudioWaterfall.Size = new System.Drawing.Size( 183, 42 );
            this.RangeAudioWaterfall.TabIndex = 4;
            this.RangeAudioWaterfall.Value = 1;
            this.RangeAudioWaterfall.ValueChanged += new System.EventHandler( this.RangeAudioWaterfall_ValueChanged );
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point( 3, 89 );
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size( 39, 13 );
            this.label3.TabIndex = 1;
            this.label3.Text = "Range";
            this.PositioncomboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PositioncomboBox.FormattingEnabled = true;
            this.PositioncomboBox.Items.AddRange( new object[] {
            "Top",
            "Bottom",
            "Left",
            "Right"} );
            this.PositioncomboBox.Location = new System.Drawing.Point( 159, 9 );
            this.PositioncomboBox.Name = "PositioncomboBox";
            this.PositioncomboBox.Size = new System.Drawing.Size( 57, 21 );
            this.PositioncomboBox.TabIndex = 1;
            this.PositioncomboBox.SelectedIndexChanged += new System.EventHandler( this.PositioncomboBox_SelectedIndexChanged );
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point( 72, 4 );
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size( 81, 26 );
            this.label5.TabIndex = 2;
            this.label5.Text = "Location\r\n(restart needed)";
            this.label5.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.AutoSize = true;
            this.Controls.Add( this.label5 );
            this.Controls.Add( this.PositioncomboBox );
            this.Controls.Add( this.label3 );
            this.Controls.Add( this.RangeAudioWaterfall );
            this.Controls.Add( this.label2 );
            this.Controls.Add( this.label1 );
            this.Controls.Add( this.OffsetAudioWaterfall );
            this.Controls.Add( this.ContrastAudioWaterfall );
            this.Controls.Add( this.enableAudioWaterfallCheckBox );
            this.Name = "AudioWaterfallPanel";
            this.Size = new System.Drawing.Size( 228, 184 );
            ( ( System.ComponentModel.ISupportInitialize )( this.ContrastAudioWaterfall ) ).EndInit();
            ( ( System.ComponentModel.ISupportInitialize )( this.OffsetAudioWaterfall ) ).EndInit();
            ( ( System.ComponentModel.ISupportInitialize )( this.RangeAudioWaterfall ) ).EndInit();
            this.ResumeLayout( false );
            this.PerformLayout();
        }
    }
}
