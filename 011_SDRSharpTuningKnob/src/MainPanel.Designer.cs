#pragma warning disable IDE1006
namespace SDRSharp.TuningKnob
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class MainPanel : global::System.Windows.Forms.UserControl
    {

        //UserControl overrides dispose to clean up the component list.
        [global::System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        [global::System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            ComboBox1 = new global::System.Windows.Forms.ComboBox();
            Label1 = new global::System.Windows.Forms.Label();
            KnobControl1 = new KnobControl();
            CheckBox1 = new global::System.Windows.Forms.CheckBox();
            SuspendLayout();
            // 
            // ComboBox1
            // 
            ComboBox1.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            ComboBox1.FlatStyle = global::System.Windows.Forms.FlatStyle.System;
            ComboBox1.FormattingEnabled = true;
            ComboBox1.Items.AddRange(new object[] { "Hz", "kHz", "Mhz", "Ghz" });
            ComboBox1.Location = new global::System.Drawing.Point(78, 13);
            ComboBox1.Name = "ComboBox1";
            ComboBox1.Size = new global::System.Drawing.Size(121, 21);
            ComboBox1.TabIndex = 1;
            // 
            // Label1
            // 
            Label1.AutoSize = true;
            Label1.Location = new global::System.Drawing.Point(12, 16);
            Label1.Name = "Label1";
            Label1.Size = new global::System.Drawing.Size(60, 13);
            Label1.TabIndex = 2;
            Label1.Text = "Resolution:";
            // 
            // KnobControl1
            // 
            KnobControl1.BackColor = global::System.Drawing.SystemColors.ButtonFace;
            KnobControl1.BezelRingColor = global::System.Drawing.Color.DarkGray;
            KnobControl1.DarkColor = global::System.Drawing.Color.Black;
            KnobControl1.ImeMode = global::System.Windows.Forms.ImeMode.On;
            KnobControl1.KnobRingColor = global::System.Drawing.Color.DarkGray;
            KnobControl1.LightColor = global::System.Drawing.Color.White;
            KnobControl1.Location = new global::System.Drawing.Point(14, 45);
            KnobControl1.Multiplier = Multiplyer.X1;
            KnobControl1.Name = "KnobControl1";
            KnobControl1.PointerDarkColor = global::System.Drawing.Color.Gray;
            KnobControl1.PointerLightColor = global::System.Drawing.Color.Black;
            KnobControl1.Resolution = ResolutionType.Hz;
            KnobControl1.Size = new global::System.Drawing.Size(275, 218);
            KnobControl1.TabIndex = 0;
            KnobControl1.EncoderDirection = EncoderDirectionType.Zero;
            // 
            // CheckBox1
            // 
            CheckBox1.AutoSize = true;
            CheckBox1.Location = new global::System.Drawing.Point(4, 240);
            CheckBox1.Name = "CheckBox1";
            CheckBox1.Size = new global::System.Drawing.Size(93, 17);
            CheckBox1.TabIndex = 3;
            CheckBox1.Text = "Show Remote";
            CheckBox1.UseVisualStyleBackColor = true;
            // 
            // SDRSharp.TuningKnob.MainPanel
            // 
            AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(CheckBox1);
            Controls.Add(Label1);
            Controls.Add(ComboBox1);
            Controls.Add(KnobControl1);
            Name = "MainPanel";
            Size = new global::System.Drawing.Size(256, 260);
            ResumeLayout(false);
            PerformLayout();
        }

        private global::System.Windows.Forms.Label _Label1;

        internal virtual global::System.Windows.Forms.Label Label1
        {
            get
            {
                return _Label1;
            }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _Label1 = value;
            }
        }
        #nullable enable
        private global::System.Windows.Forms.CheckBox? _CheckBox1;

        internal virtual global::System.Windows.Forms.CheckBox? CheckBox1
        {
            get
            {
                return _CheckBox1;
            }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                var eventHandler = new global::System.EventHandler(CheckBox1_CheckedChanged);
                var checkBoxLocal = _CheckBox1;
                if (checkBoxLocal is not null)
                {
                    checkBoxLocal.CheckedChanged -= eventHandler;
                }

                _CheckBox1 = value;
                checkBoxLocal = _CheckBox1;
                if (checkBoxLocal is not null)
                {
                    checkBoxLocal.CheckedChanged += eventHandler;
                }
            }
        }
        #nullable disable
        private global::System.Windows.Forms.ComboBox _ComboBox1;

        internal virtual global::System.Windows.Forms.ComboBox ComboBox1
        {
            get
            {
                return _ComboBox1;
            }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                var eventHandler = new global::System.EventHandler(ComboBox1_SelectedIndexChanged);
                var comboBoxLocal = _ComboBox1;
                if (comboBoxLocal is not null)
                {
                    comboBoxLocal.SelectedIndexChanged -= eventHandler;
                }

                _ComboBox1 = value;
                comboBoxLocal = _ComboBox1;
                if (comboBoxLocal is not null)
                {
                    comboBoxLocal.SelectedIndexChanged += eventHandler;
                }
            }
        }

        private KnobControl _KnobControl1;

        internal virtual KnobControl KnobControl1
        {
            get
            {
                return _KnobControl1;
            }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                var eventHandler = new global::System.EventHandler(KnobControl1_Load);
                var rotationDirectionEventHandler = new global::SDRSharp.TuningKnob.KnobControl.RotationDirectionChangedEventHandler((EncoderDirectionType RotationChangedEventHandler) =>
                {
                    KnobControl1_RotationChanged(RotationChangedEventHandler);
                });
                var resolutionChangedEventHandler = new global::SDRSharp.TuningKnob.KnobControl.ResolutionChangedEventHandler(KnobControl1_ResolutionChanged);
                var eventHandler1 = new global::System.EventHandler(KnobControl1_MouseEnter);
                var knobControlLocal = _KnobControl1;
                if (knobControlLocal is not null)
                {
                    knobControlLocal.Load -= eventHandler;
                    knobControlLocal.RotationDirectionChanged -= rotationDirectionEventHandler;
                    knobControlLocal.ResolutionChanged -= resolutionChangedEventHandler;
                    knobControlLocal.MouseEnter -= eventHandler1;
                }

                _KnobControl1 = value;
                knobControlLocal = _KnobControl1;
                if (knobControlLocal is not null)
                {
                    knobControlLocal.Load += eventHandler;
                    knobControlLocal.RotationDirectionChanged += rotationDirectionEventHandler;
                    knobControlLocal.ResolutionChanged += resolutionChangedEventHandler;
                    knobControlLocal.MouseEnter += eventHandler1;
                }
            }
        }
    }
}
