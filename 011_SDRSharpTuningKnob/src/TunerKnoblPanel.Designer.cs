using SDRSharp.Common;
using SDRSharp.Radio;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
using Utils = SDRSharp.Radio.Utils;

namespace SDRSharp.TuningKnob
{
    [DesignerGenerated()]
    public class TunerKnoblPanel : UserControl
    {
        private IContainer components;

        [AccessedThroughProperty("KnobControl1")]
        private KnobControl _KnobControl1;
        [AccessedThroughProperty("Label1")]
        private Label _Label1;
        [AccessedThroughProperty("ComboBox1")]
        private ComboBox _ComboBox1;
        [AccessedThroughProperty("NumericUpDown1")]
        private NumericUpDown _NumericUpDown1;
        [AccessedThroughProperty("CheckBox1")]
        private CheckBox _CheckBox1;
        [AccessedThroughProperty("Label2")]
        private Label _Label2;

        // UserControl overrides dispose to clean up the component list.
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components is object)
                    components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            KnobControl1 = new KnobControl();
            Label1 = new Label();
            ComboBox1 = new ComboBox();
            NumericUpDown1 = new NumericUpDown();
            CheckBox1 = new CheckBox();
            Label2 = new Label();
            ((System.ComponentModel.ISupportInitialize)NumericUpDown1).BeginInit();
            SuspendLayout();
            // 
            // KnobControl1
            // 
            KnobControl1.BackColor = SystemColors.Control;
            KnobControl1.BezelRingColor = Color.DarkGray;
            KnobControl1.DarkColor = Color.Black;
            KnobControl1.EncoderDirection = EncoderDirectionType.Zero;
            KnobControl1.ImeMode = ImeMode.On;
            KnobControl1.KnobRingColor = Color.DarkGray;
            KnobControl1.LightColor = Color.White;
            KnobControl1.Location = new Point(12, 12);
            KnobControl1.Multiplier = Multiplyer.X1;
            KnobControl1.Name = "KnobControl1";
            KnobControl1.PointerDarkColor = Color.Gray;
            KnobControl1.PointerLightColor = Color.Black;
            KnobControl1.Resolution = ResolutionType.Hz;
            KnobControl1.Size = new Size(275, 218);
            KnobControl1.TabIndex = 0;
            // 
            // Label1
            // 
            Label1.AutoSize = true;
            Label1.Location = new Point(3, 228);
            Label1.Name = "Label1";
            Label1.Size = new Size(60, 13);
            Label1.TabIndex = 1;
            Label1.Text = "Resolution:";
            // 
            // ComboBox1
            // 
            ComboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            ComboBox1.FormattingEnabled = true;
            ComboBox1.Items.AddRange(new object[] { "Hz", "kHz", "MHz", "GHz", "CUSTOM" });
            ComboBox1.Location = new Point(82, 223);
            ComboBox1.Name = "ComboBox1";
            ComboBox1.Size = new Size(131, 21);
            ComboBox1.TabIndex = 2;
            // 
            // NumericUpDown1
            // 
            NumericUpDown1.Location = new Point(82, 250);
            int[] argsargb = new int[] { 1000000000, 0, 0, 0 };
            NumericUpDown1.Maximum = new decimal(argsargb);
            NumericUpDown1.Name = "NumericUpDown1";
            NumericUpDown1.Size = new Size(131, 20);
            NumericUpDown1.TabIndex = 11;
            NumericUpDown1.TextAlign = HorizontalAlignment.Right;
            NumericUpDown1.ThousandsSeparator = true;

            // 
            // CheckBox1
            // 
            CheckBox1.AutoSize = true;
            CheckBox1.Location = new Point(82, 281);
            CheckBox1.Name = "CheckBox1";
            CheckBox1.Size = new Size(93, 17);
            CheckBox1.TabIndex = 9;
            CheckBox1.Text = "Show Remote";
            CheckBox1.UseVisualStyleBackColor = true;
            // 
            // Label2
            // 
            Label2.AutoSize = true;
            Label2.Location = new Point(3, 253);
            Label2.Name = "Label2";
            Label2.Size = new Size(67, 13);
            Label2.TabIndex = 10;
            Label2.Text = "Custom (Hz):";
            // 
            // TunerKnoblPanel
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(NumericUpDown1);
            Controls.Add(CheckBox1);
            Controls.Add(Label2);
            Controls.Add(ComboBox1);
            Controls.Add(Label1);
            Controls.Add(KnobControl1);
            Name = "TuningDialPanel";
            Size = new Size(237, 333);
            ((System.ComponentModel.ISupportInitialize)NumericUpDown1).EndInit();
            ResumeLayout(false);
            PerformLayout();

        }

        internal virtual KnobControl KnobControl1
        {
            get
            {
                return _KnobControl1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                KnobControl.ResolutionChangedEventHandler obj0 = KnobControl1_ResolutionChanged;
                KnobControl.RotationDirectionChangedEventHandler obj1 = KnobControl1_RotationDirectionChanged;
                var tmp2 = _KnobControl1;
                if (tmp2 != null)
                {
                    tmp2.ResolutionChanged -= obj0;
                    tmp2.RotationDirectionChanged -= obj1;
                }

                _KnobControl1 = value;
                tmp2 = _KnobControl1;
                if (tmp2 != null)
                {
                    tmp2.ResolutionChanged += obj0;
                    tmp2.RotationDirectionChanged += obj1;
                }
            }
        }

        internal virtual Label Label1
        {
            get
            {
                return _Label1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _Label1 = value;
            }
        }

        internal virtual ComboBox ComboBox1
        {
            get
            {
                return _ComboBox1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler obj0 = ComboBox1_SelectedIndexChanged;
                var tmp1 = _ComboBox1;
                if (tmp1 != null)
                {
                    tmp1.SelectedIndexChanged -= obj0;
                }

                _ComboBox1 = value;
                tmp1 = _ComboBox1;
                if (tmp1 != null)
                {
                    tmp1.SelectedIndexChanged += obj0;
                }
            }
        }

        internal virtual NumericUpDown NumericUpDown1
        {
            get
            {
                return _NumericUpDown1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _NumericUpDown1 = value;
            }
        }

        internal virtual CheckBox CheckBox1
        {
            get
            {
                return _CheckBox1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler obj0 = CheckBox1_CheckedChanged;
                var tmp1 = _CheckBox1;
                if (tmp1 != null)
                {
                    tmp1.CheckedChanged -= obj0;
                }

                _CheckBox1 = value;
                tmp1 = _CheckBox1;
                if (tmp1 != null)
                {
                    tmp1.CheckedChanged += obj0;
                }
            }
        }

        internal virtual Label Label2
        {
            get
            {
                return _Label2;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _Label2 = value;
            }
        }

        private ISharpControl _Control;
        private int Steps;

        public TunerKnoblPanel(ISharpControl Control)
        {
            Load += new EventHandler(TuningDialPanel_Load);
            BackColorChanged += TuningDialPanel_BackColorChanged;
            _Control = Control;
            // This call is required by the Windows Form Designer.
            InitializeComponent();
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            Utils.SaveSetting("MainKnobResolution", (int)KnobControl1.Resolution);
            Utils.SaveSetting("MainKnobCustomResolution", NumericUpDown1.Value);
            base.OnHandleDestroyed(e);
        }

        private void TuningDialPanel_Load(object sender, EventArgs e)
        {
            ComboBox1.SelectedIndex = Utils.GetIntSetting("MainKnobResolution", 0);
            KnobControl1.Resolution = (ResolutionType)Utils.GetIntSetting("MainKnobResolution", 0);
            NumericUpDown1.Value = Convert.ToDecimal(Utils.GetDoubleSetting("MainKnobCustomResolution", 0));
        }

        private void KnobControl1_ResolutionChanged(ResolutionType Resolution)
        {
            try
            {
                ComboBox1.SelectedIndex = (int)Resolution;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                ProjectData.ClearProjectError();
            }
        }

        private void ComboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                KnobControl1.Resolution = (ResolutionType)ComboBox1.SelectedIndex;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                ProjectData.ClearProjectError();
            }
        }

        private void KnobControl1_RotationDirectionChanged(EncoderDirectionType RotationDirection)
        {
            Steps = checked(Steps + 1);
            if (Steps >= 10)
            {
                switch (KnobControl1.EncoderDirection)
                {
                    case EncoderDirectionType.Positive:
                        {
                            if (KnobControl1.Resolution == ResolutionType.Hz)
                            {
                                _Control.Frequency = checked(_Control.Frequency + 1L);
                            }
                            else if (KnobControl1.Resolution == ResolutionType.kHz)
                            {
                                _Control.Frequency = checked(_Control.Frequency + 1000L);
                            }
                            else if (KnobControl1.Resolution == ResolutionType.MHz)
                            {
                                _Control.Frequency = checked(_Control.Frequency + 1000000L);
                            }
                            else if (KnobControl1.Resolution == ResolutionType.GHz)
                            {
                                _Control.Frequency = checked(_Control.Frequency + 1000000000L);
                            }
                            else if (KnobControl1.Resolution == ResolutionType.CUSTOM)
                            {
                                _Control.Frequency = Convert.ToInt64(_Control.Frequency + NumericUpDown1.Value);
                            }

                            break;
                        }

                    case EncoderDirectionType.Negative:
                        {
                            if (KnobControl1.Resolution == ResolutionType.Hz)
                            {
                                _Control.Frequency = checked(_Control.Frequency - 1L);
                            }
                            else if (KnobControl1.Resolution == ResolutionType.kHz)
                            {
                                _Control.Frequency = checked(_Control.Frequency - 1000L);
                            }
                            else if (KnobControl1.Resolution == ResolutionType.MHz)
                            {
                                _Control.Frequency = checked(_Control.Frequency - 1000000L);
                            }
                            else if (KnobControl1.Resolution == ResolutionType.GHz)
                            {
                                _Control.Frequency = checked(_Control.Frequency - 1000000000L);
                            }
                            else if (KnobControl1.Resolution == ResolutionType.CUSTOM)
                            {
                                _Control.Frequency = Convert.ToInt64(_Control.Frequency - NumericUpDown1.Value);
                            }

                            break;
                        }
                }
            }

            if (Steps >= 10)
                Steps = 0;
        }

        private void KnobControl1_Load(object sender, EventArgs e)
        {
        }

        private Form Remote;

        private void CheckBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (CheckBox1.Checked)
            {
                Remote = new RemoteDial(_Control, CheckBox1)
                {
                    TopMost = true
                };
                Remote.Show();
            }
            else
            {
                Remote.Hide();
                Remote.Dispose();
            }
        }

        private void TuningDialPanel_BackColorChanged(object sender, EventArgs e)
        {
            KnobControl1.BackColor = BackColor;
            KnobControl1.Refresh();
        }
    }
}
