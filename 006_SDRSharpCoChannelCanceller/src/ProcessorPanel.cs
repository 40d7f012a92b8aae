/*
 * Provides a WinForms panel that edits a co-channel processor's settings and draws its
 * cancellation band on the host's spectrum display. The constructor hooks the host control's
 * property-change and custom-paint events, fits the offset and bandwidth editor ranges to the
 * current filter bandwidth, then copies the processor's values into the editors. Each editor's
 * change handler writes its value back to the processor, and most then ask the host to repaint the
 * spectrum. A half-second timer polls the lock state while processing is enabled. The Remove
 * Carrier, Integration and Anti-Fading controls apply only when the processor implements the
 * extended interface, and they are hidden at load otherwise.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.PanView;

namespace SDRSharp.CoChannelCanceller
{
    public class ProcessorPanel : UserControl
    {
        #region Fields

        /// <summary>
        /// Host control that supplies the tuned frequency, filter bandwidth and theme, and raises
        /// the events this panel subscribes to.
        /// </summary>
        private ISharpControl _control;
        /// <summary>
        /// Stays null until partway through the constructor, so every change handler checks it
        /// first.
        /// </summary>
        private ICoChannelProcessor _processor;

        private Telerik.WinControls.UI.DoubleBufferedTableLayoutPanel mainTableLayoutPanel;
        private Telerik.WinControls.UI.RadCheckBox enableCheckBox;
        private Telerik.WinControls.UI.RadSpinEditor offsetRadSpinEditor;
        private Telerik.WinControls.UI.RadLabel radLabel1;
        private Telerik.WinControls.UI.RadLabel radLabel2;
        private Telerik.WinControls.UI.RadSpinEditor bandwidthRadSpinEditor;
        private System.Windows.Forms.Timer refreshTimer;
        private Telerik.WinControls.UI.RadLabel lockedRadLabel;
        private Telerik.WinControls.UI.RadLabel radLabel3;
        private Telerik.WinControls.UI.RadSpinEditor ifOffsetRadSpinEditor;
        private Telerik.WinControls.UI.RadCheckBox removeCarrierRadCheckBox;
        private Telerik.WinControls.UI.RadLabel sensitivityRadLabel;
        private Telerik.WinControls.UI.RadTrackBar sensitivityRadTrackBar;
        private Telerik.WinControls.UI.RadLabel integrationRadLabel;
        private Telerik.WinControls.UI.RadTrackBar integrationRadTrackBar;
        private Telerik.WinControls.UI.RadLabel antiFadingRadLabel;
        private Telerik.WinControls.UI.RadTrackBar antiFadingRadTrackBar;

        #endregion

        #region Constructor

        public ProcessorPanel(ICoChannelProcessor processor, ISharpControl control)
        {
            InitializeComponent();

            _control = control;
            _control.PropertyChanged += _control_PropertyChanged;
            _control.SpectrumAnalyzerCustomPaint += SpectrumAnalyzer_CustomPaint;

            // The offset range is plus or minus half the filter bandwidth; a 10000 Hz filter gives
            // -5000..5000. The bandwidth maximum is the filter width minus twice the offset
            // magnitude, floored at zero; a 10000 Hz filter with a 2000 Hz offset gives 6000.
            offsetRadSpinEditor.Maximum = (decimal)(_control.FilterBandwidth * 0.5);
            offsetRadSpinEditor.Minimum = -offsetRadSpinEditor.Maximum;
            bandwidthRadSpinEditor.Maximum = (decimal)Math.Max(0, _control.FilterBandwidth - 2 * Math.Abs(processor.CoChannelOffset));

            // The processor is assigned only after the ranges are set, so any ValueChanged raised
            // by a range change hits the null guard and does not overwrite the processor's stored
            // settings.
            _processor = processor;
            enableCheckBox.Checked = _processor.Enabled;
            // The stored offset may lie outside the range for the current filter, so it is clamped
            // before assignment. The bandwidth is only capped at its maximum.
            offsetRadSpinEditor.Value = (decimal)Math.Max(offsetRadSpinEditor.Minimum, Math.Min(offsetRadSpinEditor.Maximum, (decimal)_processor.CoChannelOffset));
            bandwidthRadSpinEditor.Value = (decimal)Math.Min(bandwidthRadSpinEditor.Maximum, (decimal)_processor.CoChannelBandwidth);
            ifOffsetRadSpinEditor.Value = (decimal)_processor.IFOffset;
            sensitivityRadTrackBar.Value = _processor.Sensitivity;

            if (_processor is IExtendedCoChannelProcessor)
            {
                IExtendedCoChannelProcessor extendedProcessor = _processor as IExtendedCoChannelProcessor;
                removeCarrierRadCheckBox.Checked = extendedProcessor.RemoveCarrier;
                // The anti-fading slider is inverted. With a maximum of 15, a processor value of 3
                // shows as 12, and antiFadingRadTrackBar_ValueChanged applies the reverse.
                antiFadingRadTrackBar.Value = antiFadingRadTrackBar.Maximum - extendedProcessor.AntiFading;
                integrationRadTrackBar.Value = extendedProcessor.Integration;
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// For a processor without the extended interface, hides the extended controls and shrinks
        /// the panel. The height reduction adds the client heights of the checkbox and the two
        /// track bars only, not their labels.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!(_processor is IExtendedCoChannelProcessor))
            {
                int heightAdjustment = removeCarrierRadCheckBox.ClientSize.Height + antiFadingRadTrackBar.ClientSize.Height + integrationRadTrackBar.ClientSize.Height;

                removeCarrierRadCheckBox.Visible = false;

                integrationRadTrackBar.Visible = false;
                integrationRadLabel.Visible = false;

                antiFadingRadTrackBar.Visible = false;
                antiFadingRadLabel.Visible = false;

                Height -= heightAdjustment;
            }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Paints only while enabled. The color shows the current lock state, and the filter's
        /// on-screen span depends on band type: lower sideband covers [f - bw, f], upper covers [f,
        /// f + bw], and any other type is centered on f.
        /// </summary>
        void SpectrumAnalyzer_CustomPaint(object sender, CustomPaintEventArgs e)
        {
            if (_processor.Enabled)
            {
                SpectrumAnalyzer spectrumAnalyzer = (SpectrumAnalyzer)sender;

                Color color = _processor.IsLocked ? this.LockedColor : this.UnlockedColor;

                long fLeft, fRight;

                switch (spectrumAnalyzer.BandType)
                {   
                    case BandType.Lower:
                        fLeft = spectrumAnalyzer.Frequency - spectrumAnalyzer.FilterBandwidth;
                        fRight = spectrumAnalyzer.Frequency;
                        break;
                    case BandType.Upper:
                        fLeft = spectrumAnalyzer.Frequency;
                        fRight = spectrumAnalyzer.Frequency + spectrumAnalyzer.FilterBandwidth;
                        break;
                    default:
                        fLeft = spectrumAnalyzer.Frequency - spectrumAnalyzer.FilterBandwidth / 2;
                        fRight = spectrumAnalyzer.Frequency + spectrumAnalyzer.FilterBandwidth / 2;
                        break;                    
                }
 
                float xLeft = spectrumAnalyzer.FrequencyToPoint(fLeft);
                float xRight = spectrumAnalyzer.FrequencyToPoint(fRight);

                using (SolidBrush brush = new SolidBrush(Color.FromArgb(60, color)))
                {
                    // The co-channel band is centered at the tuned frequency plus the offset. For
                    // example, at 1,000,000 Hz with a 2000 Hz offset and a 6000 Hz bandwidth, it
                    // spans 999,000 to 1,005,000.
                    float cChLeft = spectrumAnalyzer.FrequencyToPoint(this._control.Frequency + _processor.CoChannelOffset - _processor.CoChannelBandwidth / 2);
                    float cChRight = spectrumAnalyzer.FrequencyToPoint(this._control.Frequency + _processor.CoChannelOffset + _processor.CoChannelBandwidth / 2);

                    // Edges are first held 30 pixels inside the display, then clamped into the
                    // filter span, so the band never draws outside the filter. The rectangle also
                    // leaves 30 pixels at top and bottom and uses alpha 60 to stay translucent.
                    cChLeft = Math.Max(30, Math.Min(spectrumAnalyzer.Width - 30, cChLeft));
                    cChRight = Math.Max(30, Math.Min(spectrumAnalyzer.Width - 30, cChRight));

                    cChLeft = Math.Max(xLeft, Math.Min(xRight, cChLeft));
                    cChRight = Math.Max(xLeft, Math.Min(xRight, cChRight));

                    e.Graphics.FillRectangle(brush, cChLeft, 30, cChRight - cChLeft, spectrumAnalyzer.Height - 60);
                }

                using (Pen pen = new Pen(color))
                {
                    pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;

                    // The dashed center line gets the same two clamps as the band edges.
                    float cChCenter = spectrumAnalyzer.FrequencyToPoint(this._control.Frequency + _processor.CoChannelOffset);
                    cChCenter = Math.Max(30, Math.Min(spectrumAnalyzer.Width - 30, cChCenter));
                    cChCenter = Math.Max(xLeft, Math.Min(xRight, cChCenter));

                    e.Graphics.DrawLine(pen, cChCenter, 30, cChCenter, spectrumAnalyzer.Height - 30);
                }
            }
        }

        /// <summary>
        /// Radio stop hides the lock label, and radio start shows it only if processing is enabled.
        /// A frequency change resets the processor. A filter change recomputes both ranges and sets
        /// the bandwidth to its new maximum.
        /// </summary>
        void _control_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "StopRadio":
                    lockedRadLabel.Visible = false;
                    break;
                case "StartRadio":
                    lockedRadLabel.Visible = enableCheckBox.Checked;
                    break;
                case "Frequency":
                    _processor.Reset();
                    break;
                case "FilterBandwidth":
                    offsetRadSpinEditor.Maximum = (decimal)(_control.FilterBandwidth * 0.5);
                    offsetRadSpinEditor.Minimum = -offsetRadSpinEditor.Maximum;
                    bandwidthRadSpinEditor.Maximum = (decimal)(_control.FilterBandwidth - 2 * Math.Abs(_processor.CoChannelOffset));
                    bandwidthRadSpinEditor.Value = bandwidthRadSpinEditor.Maximum;
                    break;
            }
        }

        /// <summary>
        /// Toggles the processor, the polling timer and the lock label together. The label reads
        /// Unlocked until the first timer tick, 500 ms later.
        /// </summary>
        void enableCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (_processor != null)
            {
                _processor.Enabled = enableCheckBox.Checked;

                refreshTimer.Enabled = enableCheckBox.Checked;

                lockedRadLabel.Visible = enableCheckBox.Checked;
                UpdateLockStatus(false);

                _control.InvalidateSpectrumGraphics();
            }
        }

        /// <summary>
        /// Runs only while refreshTimer is enabled, which enableCheckBox_CheckedChanged ties to the
        /// Enabled box.
        /// </summary>
        void refreshTimer_Tick(object sender, EventArgs e)
        {
            UpdateLockStatus(_processor.IsLocked);
        }

        /// <summary>
        /// Shares its colors with the spectrum overlay, so the label and the drawn band always
        /// match.
        /// </summary>
        void UpdateLockStatus(bool locked)
        {
            lockedRadLabel.Text = locked ? "Locked" : "Unlocked";
            lockedRadLabel.ForeColor = locked ? this.LockedColor : this.UnlockedColor;
        }

        /// <summary>
        /// A new offset shrinks or grows the bandwidth maximum as in the constructor. Anti-fading
        /// is enabled only when the offset is exactly zero.
        /// </summary>
        void frequencyRadSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (_processor != null)
            {
                _processor.CoChannelOffset = (double)offsetRadSpinEditor.Value;
                bandwidthRadSpinEditor.Maximum = (decimal)(_control.FilterBandwidth - 2 * Math.Abs(_processor.CoChannelOffset));
                antiFadingRadTrackBar.Enabled = _processor.CoChannelOffset == 0.0;
                antiFadingRadLabel.Enabled = antiFadingRadTrackBar.Enabled;

                _control.InvalidateSpectrumGraphics();
            }
        }

        void ifOffsetRadSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (_processor != null)
            {
                _processor.IFOffset = (double)ifOffsetRadSpinEditor.Value;
                _control.InvalidateSpectrumGraphics();
            }
        }

        void bandwidthRadSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (_processor != null)
            {
                _processor.CoChannelBandwidth = (double)bandwidthRadSpinEditor.Value;
                _control.InvalidateSpectrumGraphics();
            }
        }

        void sensitivityRadTrackBar_ValueChanged(object sender, EventArgs e)
        {
            if (_processor != null)
            {
                _processor.Sensitivity = sensitivityRadTrackBar.Value;
            }
        }

        /// <summary>
        /// This and the next two handlers cast to the extended interface; their controls are hidden
        /// at load when the processor lacks it.
        /// </summary>
        void removeCarrierRadCheckBox_CheckedChanged(object sender, EventArgs args)
        {
            if (_processor != null)
            {
                ((IExtendedCoChannelProcessor)_processor).RemoveCarrier = removeCarrierRadCheckBox.Checked;
            }
        }

        void integrationRadTrackBar_ValueChanged(object sender, EventArgs e)
        {
            if (_processor != null)
            {
                ((IExtendedCoChannelProcessor)_processor).Integration = integrationRadTrackBar.Value;
            }
        }

        /// <summary>
        /// Converts the inverted slider back; a slider at 12 sends 15 - 12 = 3.
        /// </summary>
        void antiFadingRadTrackBar_ValueChanged(object sender, EventArgs e)
        {
            if (_processor != null)
            {
                ((IExtendedCoChannelProcessor)_processor).AntiFading = antiFadingRadTrackBar.Maximum - antiFadingRadTrackBar.Value;
            }
        }

        #endregion

        #region Colors

        /// <summary>
        /// Both colors follow the host theme, giving a blue shade for locked and yellow or red for
        /// unlocked.
        /// </summary>
        Color LockedColor
        {
            get
            {
                return _control.ThemeIsDark ? Color.DodgerBlue : Color.Blue;
            }
        }

        Color UnlockedColor
        {
            get
            {
                return _control.ThemeIsDark ? Color.Yellow : Color.Red;
            }
        }

        #endregion

        /// <summary>
        /// The components container owns refreshTimer, which is created with it, so disposing the
        /// container disposes the timer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;

        #region Windows Form Designer generated code

        /// <summary>
        /// Builds a two-column, nine-row table with labels on the left and editors on the right. It
        /// also assigns initial values, which raise change handlers while _processor is still null.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainTableLayoutPanel = new Telerik.WinControls.UI.DoubleBufferedTableLayoutPanel();
            this.enableCheckBox = new Telerik.WinControls.UI.RadCheckBox();
            this.lockedRadLabel = new Telerik.WinControls.UI.RadLabel();
            this.offsetRadSpinEditor = new Telerik.WinControls.UI.RadSpinEditor();
            this.radLabel1 = new Telerik.WinControls.UI.RadLabel();
            this.removeCarrierRadCheckBox = new Telerik.WinControls.UI.RadCheckBox();
            this.radLabel2 = new Telerik.WinControls.UI.RadLabel();
            this.bandwidthRadSpinEditor = new Telerik.WinControls.UI.RadSpinEditor();
            this.radLabel3 = new Telerik.WinControls.UI.RadLabel();
            this.ifOffsetRadSpinEditor = new Telerik.WinControls.UI.RadSpinEditor();
            this.sensitivityRadLabel = new Telerik.WinControls.UI.RadLabel();
            this.sensitivityRadTrackBar = new Telerik.WinControls.UI.RadTrackBar();
            this.integrationRadLabel = new Telerik.WinControls.UI.RadLabel();
            this.integrationRadTrackBar = new Telerik.WinControls.UI.RadTrackBar();
            this.antiFadingRadLabel = new Telerik.WinControls.UI.RadLabel();
            this.antiFadingRadTrackBar = new Telerik.WinControls.UI.RadTrackBar();
            this.refreshTimer = new System.Windows.Forms.Timer(this.components);
            this.mainTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.enableCheckBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lockedRadLabel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.offsetRadSpinEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.removeCarrierRadCheckBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bandwidthRadSpinEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ifOffsetRadSpinEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sensitivityRadLabel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sensitivityRadTrackBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.integrationRadLabel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.integrationRadTrackBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.antiFadingRadLabel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.antiFadingRadTrackBar)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.mainTableLayoutPanel.AutoSize = true;
            this.mainTableLayoutPanel.ColumnCount = 2;
            this.mainTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.mainTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mainTableLayoutPanel.Controls.Add(this.enableCheckBox, 0, 0);
            this.mainTableLayoutPanel.Controls.Add(this.lockedRadLabel, 1, 0);
            this.mainTableLayoutPanel.Controls.Add(this.offsetRadSpinEditor, 1, 2);
            this.mainTableLayoutPanel.Controls.Add(this.radLabel1, 0, 2);
            this.mainTableLayoutPanel.Controls.Add(this.removeCarrierRadCheckBox, 0, 1);
            this.mainTableLayoutPanel.Controls.Add(this.radLabel2, 0, 3);
            this.mainTableLayoutPanel.Controls.Add(this.bandwidthRadSpinEditor, 1, 3);
            this.mainTableLayoutPanel.Controls.Add(this.radLabel3, 0, 4);
            this.mainTableLayoutPanel.Controls.Add(this.ifOffsetRadSpinEditor, 1, 4);
            this.mainTableLayoutPanel.Controls.Add(this.sensitivityRadLabel, 0, 5);
            this.mainTableLayoutPanel.Controls.Add(this.sensitivityRadTrackBar, 1, 5);
            this.mainTableLayoutPanel.Controls.Add(this.integrationRadLabel, 0, 6);
            this.mainTableLayoutPanel.Controls.Add(this.integrationRadTrackBar, 1, 6);
            this.mainTableLayoutPanel.Controls.Add(this.antiFadingRadLabel, 0, 7);
            this.mainTableLayoutPanel.Controls.Add(this.antiFadingRadTrackBar, 1, 7);
            this.mainTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.mainTableLayoutPanel.Name = "tableLayoutPanel1";
            this.mainTableLayoutPanel.RowCount = 9;
            this.mainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mainTableLayoutPanel.Size = new System.Drawing.Size(250, 350);
            this.mainTableLayoutPanel.TabIndex = 10;
            // 
            // enableCheckBox
            // 
            this.enableCheckBox.Location = new System.Drawing.Point(3, 3);
            this.enableCheckBox.Name = "enableCheckBox";
            this.enableCheckBox.Size = new System.Drawing.Size( 60, 18 );
            this.enableCheckBox.TabIndex = 0;
            this.enableCheckBox.Text = "Enabled";
            this.enableCheckBox.CheckStateChanged += new System.EventHandler(this.enableCheckBox_CheckedChanged);
            // 
            // lockedRadLabel
            // 
            this.lockedRadLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.lockedRadLabel.Location = new System.Drawing.Point(205, 3);
            this.lockedRadLabel.Name = "lockedRadLabel";
            this.lockedRadLabel.Size = new System.Drawing.Size( 42, 18 );
            this.lockedRadLabel.TabIndex = 1;
            this.lockedRadLabel.Text = "Locked";
            this.lockedRadLabel.TextAlignment = System.Drawing.ContentAlignment.TopLeft;
            this.lockedRadLabel.Visible = false;
            // 
            // offsetRadSpinEditor
            // 
            this.offsetRadSpinEditor.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.offsetRadSpinEditor.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.offsetRadSpinEditor.Increment = new decimal(new int[] {10, 0, 0, 0});
            this.offsetRadSpinEditor.Location = new System.Drawing.Point(82, 51);
            this.offsetRadSpinEditor.Maximum = new decimal(new int[] {100000, 0, 0, 0});
            this.offsetRadSpinEditor.Minimum = new decimal(new int[] {100000, 0, 0, -2147483648});
            this.offsetRadSpinEditor.Name = "offsetRadSpinEditor";
            this.offsetRadSpinEditor.NullableValue = new decimal?(new decimal(new int[] {5000, 0, 0, 0}));
            this.offsetRadSpinEditor.Size = new System.Drawing.Size( 165, 27 );
            this.offsetRadSpinEditor.MinimumSize = new System.Drawing.Size( 27, 27 );
            this.offsetRadSpinEditor.TabIndex = 2;
            this.offsetRadSpinEditor.TextAlignment = System.Windows.Forms.HorizontalAlignment.Right;
            this.offsetRadSpinEditor.ThousandsSeparator = true;
            this.offsetRadSpinEditor.Value = new decimal(new int[] {5000, 0, 0, 0});
            this.offsetRadSpinEditor.ValueChanged += new System.EventHandler(this.frequencyRadSpinEditor_ValueChanged);
            // 
            // radLabel1
            // 
            this.radLabel1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.radLabel1.Location = new System.Drawing.Point(3, 55);
            this.radLabel1.Name = "radLabel1";
            this.radLabel1.Size = new System.Drawing.Size( 73, 18 );
            this.radLabel1.TabIndex = 1;
            this.radLabel1.Text = "Carrier Offset";
            this.radLabel1.TextAlignment = System.Drawing.ContentAlignment.TopLeft;
            // 
            // removeCarrierRadCheckBox
            // 
            this.removeCarrierRadCheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.mainTableLayoutPanel.SetColumnSpan(this.removeCarrierRadCheckBox, 2);
            this.removeCarrierRadCheckBox.Location = new System.Drawing.Point(3, 27);
            this.removeCarrierRadCheckBox.Name = "removeCarrierRadCheckBox";
            this.removeCarrierRadCheckBox.Size = new System.Drawing.Size( 97, 18 );
            this.removeCarrierRadCheckBox.TabIndex = 0;
            this.removeCarrierRadCheckBox.Text = "Remove Carrier";
            this.removeCarrierRadCheckBox.CheckStateChanged += new System.EventHandler(this.removeCarrierRadCheckBox_CheckedChanged);
            // 
            // radLabel2
            // 
            this.radLabel2.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.radLabel2.Location = new System.Drawing.Point(3, 88);
            this.radLabel2.Name = "radLabel2";
            this.radLabel2.Size = new System.Drawing.Size( 59, 18 );
            this.radLabel2.TabIndex = 1;
            this.radLabel2.Text = "Bandwidth";
            this.radLabel2.TextAlignment = System.Drawing.ContentAlignment.TopLeft;
            // 
            // bandwidthRadSpinEditor
            // 
            this.bandwidthRadSpinEditor.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.bandwidthRadSpinEditor.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.bandwidthRadSpinEditor.Increment = new decimal(new int[] {10, 0, 0, 0});
            this.bandwidthRadSpinEditor.Location = new System.Drawing.Point(82, 84);
            this.bandwidthRadSpinEditor.Maximum = new decimal(new int[] {100000, 0, 0, 0});
            this.bandwidthRadSpinEditor.Name = "bandwidthRadSpinEditor";
            this.bandwidthRadSpinEditor.NullableValue = new decimal?(new decimal(new int[] {15000, 0, 0, 0}));
            this.bandwidthRadSpinEditor.Size = new System.Drawing.Size( 165, 27 );
            this.bandwidthRadSpinEditor.MinimumSize = new System.Drawing.Size( 27, 27 );
            this.bandwidthRadSpinEditor.TabIndex = 2;
            this.bandwidthRadSpinEditor.TextAlignment = System.Windows.Forms.HorizontalAlignment.Right;
            this.bandwidthRadSpinEditor.ThousandsSeparator = true;
            this.bandwidthRadSpinEditor.Value = new decimal(new int[] {15000, 0, 0, 0});
            this.bandwidthRadSpinEditor.ValueChanged += new System.EventHandler(this.bandwidthRadSpinEditor_ValueChanged);
            // 
            // radLabel3
            // 
            this.radLabel3.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.radLabel3.Location = new System.Drawing.Point(3, 121);
            this.radLabel3.Name = "radLabel3";
            this.radLabel3.Size = new System.Drawing.Size( 48, 18 );
            this.radLabel3.TabIndex = 1;
            this.radLabel3.Text = "IF Offset";
            this.radLabel3.TextAlignment = System.Drawing.ContentAlignment.TopLeft;
            // 
            // ifOffsetRadSpinEditor
            // 
            this.ifOffsetRadSpinEditor.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.ifOffsetRadSpinEditor.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.ifOffsetRadSpinEditor.Increment = new decimal(new int[] {10, 0, 0, 0});
            this.ifOffsetRadSpinEditor.Location = new System.Drawing.Point(82, 117);
            this.ifOffsetRadSpinEditor.Maximum = new decimal(new int[] {100000, 0, 0, 0});
            this.ifOffsetRadSpinEditor.Minimum = new decimal(new int[] {100000, 0, 0, -2147483648});
            this.ifOffsetRadSpinEditor.Name = "ifOffsetRadSpinEditor";
            this.ifOffsetRadSpinEditor.Size = new System.Drawing.Size( 165, 27 );
            this.ifOffsetRadSpinEditor.MinimumSize = new System.Drawing.Size( 27, 27 );
            this.ifOffsetRadSpinEditor.TabIndex = 2;
            this.ifOffsetRadSpinEditor.TextAlignment = System.Windows.Forms.HorizontalAlignment.Right;
            this.ifOffsetRadSpinEditor.ThousandsSeparator = true;
            this.ifOffsetRadSpinEditor.ValueChanged += ifOffsetRadSpinEditor_ValueChanged;
            // 
            // sensitivityRadLabel
            // 
            this.sensitivityRadLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.sensitivityRadLabel.Location = new System.Drawing.Point(3, 167);
            this.sensitivityRadLabel.Name = "sensitivityRadLabel";
            this.sensitivityRadLabel.Size = new System.Drawing.Size( 56, 18 );
            this.sensitivityRadLabel.TabIndex = 1;
            this.sensitivityRadLabel.Text = "Sensitivity";
            this.sensitivityRadLabel.TextAlignment = System.Drawing.ContentAlignment.TopLeft;
            // 
            // sensitivityRadTrackBar
            // 
            this.sensitivityRadTrackBar.AllowKeyNavigation = true;
            this.sensitivityRadTrackBar.AllowShowFocusCues = true;
            this.sensitivityRadTrackBar.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.sensitivityRadTrackBar.LabelStyle = Telerik.WinControls.UI.TrackBarLabelStyle.BottomRight;
            this.sensitivityRadTrackBar.Location = new System.Drawing.Point(82, 150);
            this.sensitivityRadTrackBar.Maximum = 15F;
            this.sensitivityRadTrackBar.Name = "sensitivityRadTrackBar";
            this.sensitivityRadTrackBar.Size = new System.Drawing.Size( 165, 52 );
            this.sensitivityRadTrackBar.SnapMode = Telerik.WinControls.UI.TrackBarSnapModes.None;
            this.sensitivityRadTrackBar.TabIndex = 3;
            this.sensitivityRadTrackBar.Value = 5F;
            this.sensitivityRadTrackBar.ValueChanged += new System.EventHandler(this.sensitivityRadTrackBar_ValueChanged);
            // 
            // integrationRadLabel
            // 
            this.integrationRadLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.integrationRadLabel.Location = new System.Drawing.Point(3, 225);
            this.integrationRadLabel.Name = "integrationRadLabel";
            this.integrationRadLabel.Size = new System.Drawing.Size( 61, 18 );
            this.integrationRadLabel.TabIndex = 1;
            this.integrationRadLabel.Text = "Integration";
            this.integrationRadLabel.TextAlignment = System.Drawing.ContentAlignment.TopLeft;
            // 
            // integrationRadTrackBar
            // 
            this.integrationRadTrackBar.AllowKeyNavigation = true;
            this.integrationRadTrackBar.AllowShowFocusCues = true;
            this.integrationRadTrackBar.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.integrationRadTrackBar.LabelStyle = Telerik.WinControls.UI.TrackBarLabelStyle.BottomRight;
            this.integrationRadTrackBar.Location = new System.Drawing.Point(82, 208);
            this.integrationRadTrackBar.Maximum = 15F;
            this.integrationRadTrackBar.Name = "integrationRadTrackBar";
            this.integrationRadTrackBar.Size = new System.Drawing.Size( 165, 52 );
            this.integrationRadTrackBar.SnapMode = Telerik.WinControls.UI.TrackBarSnapModes.None;
            this.integrationRadTrackBar.TabIndex = 3;
            this.integrationRadTrackBar.Value = 5F;
            this.integrationRadTrackBar.ValueChanged += new System.EventHandler(this.integrationRadTrackBar_ValueChanged);
            // 
            // antiFadingRadLabel
            // 
            this.antiFadingRadLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.antiFadingRadLabel.Location = new System.Drawing.Point(3, 283);
            this.antiFadingRadLabel.Name = "antiFadingRadLabel";
            this.antiFadingRadLabel.Size = new System.Drawing.Size( 65, 18 );
            this.antiFadingRadLabel.TabIndex = 1;
            this.antiFadingRadLabel.Text = "Anti-Fading";
            this.antiFadingRadLabel.TextAlignment = System.Drawing.ContentAlignment.TopLeft;
            // 
            // antiFadingRadTrackBar
            // 
            this.antiFadingRadTrackBar.AllowKeyNavigation = true;
            this.antiFadingRadTrackBar.AllowShowFocusCues = true;
            this.antiFadingRadTrackBar.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.antiFadingRadTrackBar.LabelStyle = Telerik.WinControls.UI.TrackBarLabelStyle.BottomRight;
            this.antiFadingRadTrackBar.Location = new System.Drawing.Point(82, 266);
            this.antiFadingRadTrackBar.Maximum = 15F;
            this.antiFadingRadTrackBar.Name = "antiFadingRadTrackBar";
            this.antiFadingRadTrackBar.Size = new System.Drawing.Size( 165, 52 );
            this.antiFadingRadTrackBar.SnapMode = Telerik.WinControls.UI.TrackBarSnapModes.None;
            this.antiFadingRadTrackBar.TabIndex = 3;
            this.antiFadingRadTrackBar.Value = 5F;
            this.antiFadingRadTrackBar.ValueChanged += new System.EventHandler(this.antiFadingRadTrackBar_ValueChanged);
            // 
            // refreshTimer
            // 
            this.refreshTimer.Interval = 500;
            this.refreshTimer.Tick += new System.EventHandler(this.refreshTimer_Tick);
            // 
            // ProcessorPanel
            // 
            this.AutoSize = false;
            this.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.Controls.Add(this.mainTableLayoutPanel);
            this.Name = "ProcessorPanel";
            this.Size = new System.Drawing.Size( 250, 360 );
            this.mainTableLayoutPanel.ResumeLayout(false);
            this.mainTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.enableCheckBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lockedRadLabel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.offsetRadSpinEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.removeCarrierRadCheckBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bandwidthRadSpinEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ifOffsetRadSpinEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sensitivityRadLabel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sensitivityRadTrackBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.integrationRadLabel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.integrationRadTrackBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.antiFadingRadLabel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.antiFadingRadTrackBar)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
