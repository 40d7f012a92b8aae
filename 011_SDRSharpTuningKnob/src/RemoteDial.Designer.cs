using SDRSharp.Common;
using SDRSharp.Radio;
using System;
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
    public class RemoteDial : Form
    {
        private IContainer components;

        [AccessedThroughProperty("KnobControl1")]
        private KnobControl _KnobControl1;
        [AccessedThroughProperty("Label2")]
        private Label _Label2;
        [AccessedThroughProperty("NumericUpDown1")]
        private NumericUpDown _NumericUpDown1;
        [AccessedThroughProperty("Label1")]
        private Label _Label1;

        // Form overrides dispose to clean up the component list.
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
            this.KnobControl1 = new KnobControl();
            Label2 = new Label();
            NumericUpDown1 = new NumericUpDown();
            Label1 = new Label();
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
            KnobControl1.Location = new Point(10, 25);
            KnobControl1.Multiplier = Multiplyer.X1;
            KnobControl1.Name = "KnobControl1";
            KnobControl1.PointerDarkColor = Color.Gray;
            KnobControl1.PointerLightColor = Color.Black;
            KnobControl1.Resolution = ResolutionType.Hz;
            KnobControl1.Size = new Size(275, 218);
            KnobControl1.TabIndex = 0;
            // 
            // Label2
            // 
            Label2.AutoSize = true;
            Label2.Location = new Point(16, 237);
            Label2.Name = "Label2";
            Label2.Size = new Size(67, 13);
            Label2.TabIndex = 22;
            Label2.Text = "Custom (Hz):";
            // 
            // NumericUpDown1
            // 
            NumericUpDown1.Location = new Point(88, 234);
            int[] argsargb = new int[] { 1000000000, 0, 0, 0 };
            NumericUpDown1.Maximum = new decimal(argsargb);
            NumericUpDown1.Name = "NumericUpDown1";
            NumericUpDown1.Size = new Size(111, 20);
            NumericUpDown1.TabIndex = 21;
            NumericUpDown1.TextAlign = HorizontalAlignment.Right;
            NumericUpDown1.ThousandsSeparator = true;

            // 
            // Label1
            // 
            Label1.Font = new Font("Microsoft Sans Serif", 11.25F, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(0));
            Label1.Location = new Point(10, 9);
            Label1.Name = "Label1";
            Label1.Size = new Size(197, 18);
            Label1.TabIndex = 20;
            Label1.Text = "TUNE";
            Label1.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // RemoteDial
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(219, 266);
            Controls.Add(Label2);
            Controls.Add(NumericUpDown1);
            Controls.Add(Label1);
            Controls.Add(KnobControl1);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "RemoteDial";
            ShowIcon = false;
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "SDR# Tuning Dial ";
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
                EventHandler obj0 = KnobControl1_Load;
                KnobControl.RotationDirectionChangedEventHandler obj1 = (EncoderDirectionType a0) => KnobControl1_RotationChanged(a0);
                KnobControl.ResolutionChangedEventHandler obj2 = KnobControl1_ResolutionChanged;
                var tmp3 = _KnobControl1;
                if (tmp3 != null)
                {
                    tmp3.Load -= obj0;
                    tmp3.RotationDirectionChanged -= obj1;
                    tmp3.ResolutionChanged -= obj2;
                }
                _KnobControl1 = value;
                tmp3 = _KnobControl1;
                if (tmp3 != null)
                {
                    tmp3.Load += obj0;
                    tmp3.RotationDirectionChanged += obj1;
                    tmp3.ResolutionChanged += obj2;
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

        private ISharpControl _Control;
        private CheckBox _CheckBox;
        private int Steps;

        [AccessedThroughProperty("_CustomResolution")]
        private NumericUpDown __CustomResolution;

        private NumericUpDown _CustomResolution
        {
            get
            {
                return __CustomResolution;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                __CustomResolution = value;
            }
        }

        [AccessedThroughProperty("_CallingControl")]
        private Control __CallingControl;

        private Control _CallingControl
        {
            get
            {
                return __CallingControl;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler obj0 = _CallingControl_BackColorChanged;
                var tmp1 = __CallingControl;
                if (tmp1 != null)
                {
                    tmp1.BackColorChanged -= obj0;
                }

                __CallingControl = value;
                tmp1 = __CallingControl;
                if (tmp1 != null)
                {
                    tmp1.BackColorChanged += obj0;
                }
            }
        }

        public RemoteDial(ISharpControl Control, CheckBox ParentControl)
        {
            Load += new EventHandler(SmallDial_Load);
            BackColorChanged += RemoteDial_BackColorChanged;
            MouseEnter += RemoteDial_MouseEnter;
            _Control = Control;
            _CheckBox = ParentControl;
            _CallingControl = _CheckBox.Parent;
            // This call is required by the Windows Form Designer.
            InitializeComponent();
        }

        private void SmallDial_Load(object sender, EventArgs e)
        {
            NumericUpDown1.Value = Utils.GetIntSetting("MiniKnobCustomResolution", 0);
            Label1.Text = "Tune (" + KnobControl1.Resolution.ToString() + ")";
            BackColor = _CallingControl.BackColor;
            ForeColor = _CallingControl.ForeColor;
            KnobControl1.Refresh();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            Utils.SaveSetting("MiniKnobResolution", (int)KnobControl1.Resolution);
            Utils.SaveSetting("MiniKnobCustomResolution", NumericUpDown1.Value);
            try
            {
                _CheckBox.Checked = false;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                ProjectData.ClearProjectError();
            }

            base.OnClosing(e);
        }

        private void KnobControl1_Load(object sender, EventArgs e)
        {
            KnobControl1.Resolution = (ResolutionType)Utils.GetIntSetting("MiniKnobResolution", 0);
        }

        private void KnobControl1_RotationChanged(System.ValueType RotationChangedEventHandler)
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

        private void KnobControl1_ResolutionChanged(ResolutionType ResolutionChangedEventHandler)
        {
            Label1.Text = "Tune (" + KnobControl1.Resolution.ToString() + ")";
        }

        private void _CallingControl_BackColorChanged(object sender, EventArgs e)
        {
            BackColor = _CallingControl.BackColor;
            ForeColor = _CallingControl.ForeColor;
            KnobControl1.Refresh();
        }

        private void RemoteDial_BackColorChanged(object sender, EventArgs e)
        {
            if (BackColor == Color.Black)
            {
                Label1.ForeColor = Color.White;
                Label2.ForeColor = Color.White;
            }
            else
            {
                Label1.ForeColor = Color.Black;
                Label2.ForeColor = Color.Black;
            }

            KnobControl1.BackColor = BackColor;
            KnobControl1.Refresh();
        }
        private void RemoteDial_MouseEnter(object sender, EventArgs e)
        {
            try
            {
                Select();
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                ProjectData.ClearProjectError();
            }
        }

    }
}
