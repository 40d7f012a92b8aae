using Microsoft.VisualBasic;

namespace SDRSharp.FFTGrabber
{
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class MainPanel : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components;
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components is object)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        private System.Windows.Forms.GroupBox _GroupBox1;

        internal virtual System.Windows.Forms.GroupBox GroupBox1
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _GroupBox1;
            }
            [System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _GroupBox1 = value;
            }
        }

        private System.Windows.Forms.Button _FFTWindowButton;

        internal virtual System.Windows.Forms.Button FFTWindowButton
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _FFTWindowButton;
            }
            [System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_FFTWindowButton is object)
                {
                    _FFTWindowButton.Click -= FFTWindowButton_Click;
                }

                _FFTWindowButton = value;
                if (_FFTWindowButton is object)
                {
                    _FFTWindowButton.Click += FFTWindowButton_Click;
                }
            }
        }

        private System.Windows.Forms.Button _AppWindowButton;

        internal virtual System.Windows.Forms.Button AppWindowButton
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _AppWindowButton;
            }
            [System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_AppWindowButton is object)
                {
                    _AppWindowButton.Click -= AppWindowButton_Click;
                }

                _AppWindowButton = value;
                if (_AppWindowButton is object)
                {
                    _AppWindowButton.Click += AppWindowButton_Click;
                }
            }
        }

        private System.Windows.Forms.GroupBox _GroupBox2;

        internal virtual System.Windows.Forms.GroupBox GroupBox2
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _GroupBox2;
            }
            [System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _GroupBox2 = value;
            }
        }

        private System.Windows.Forms.Button _OpenDirectoryButton;

        internal virtual System.Windows.Forms.Button OpenDirectoryButton
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _OpenDirectoryButton;
            }
            [System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_OpenDirectoryButton is object)
                {
                    _OpenDirectoryButton.Click -= OpenDirectoryButton_Click;
                }

                _OpenDirectoryButton = value;
                if (_OpenDirectoryButton is object)
                {
                    _OpenDirectoryButton.Click += OpenDirectoryButton_Click;
                }
            }
        }

        private System.Windows.Forms.Button _SetDirectoryButton;

        internal virtual System.Windows.Forms.Button SetDirectoryButton
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _SetDirectoryButton;
            }
            [System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_SetDirectoryButton is object)
                {
                    _SetDirectoryButton.Click -= SetDirectoryButton_Click;
                }

                _SetDirectoryButton = value;
                if (_SetDirectoryButton is object)
                {
                    _SetDirectoryButton.Click += SetDirectoryButton_Click;
                }
            }
        }

        private System.Windows.Forms.Button _FloatButton;

        internal virtual System.Windows.Forms.Button FloatButton
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _FloatButton;
            }
            [System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_FloatButton is object)
                {
                    _FloatButton.Click -= FloatButton_Click;
                }

                _FloatButton = value;
                if (_FloatButton is object)
                {
                    _FloatButton.Click += FloatButton_Click;
                }
            }
        }

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            GroupBox1 = new System.Windows.Forms.GroupBox();
            AppWindowButton = new System.Windows.Forms.Button();
            FFTWindowButton = new System.Windows.Forms.Button();
            GroupBox2 = new System.Windows.Forms.GroupBox();
            OpenDirectoryButton = new System.Windows.Forms.Button();
            SetDirectoryButton = new System.Windows.Forms.Button();
            FloatButton = new System.Windows.Forms.Button();
            GroupBox1.SuspendLayout();
            GroupBox2.SuspendLayout();
            SuspendLayout();
            // 
            // GroupBox1
            // 
            GroupBox1.Controls.Add(AppWindowButton);
            GroupBox1.Controls.Add(FFTWindowButton);
            GroupBox1.Location = new System.Drawing.Point(8, 14);
            GroupBox1.Name = "GroupBox1";
            GroupBox1.Size = new System.Drawing.Size(200, 60);
            GroupBox1.TabIndex = 0;
            GroupBox1.TabStop = false;
            GroupBox1.Text = "捕获";
            // 
            // AppWindowButton
            // 
            AppWindowButton.Location = new System.Drawing.Point(104, 20);
            AppWindowButton.Name = "AppWindowButton";
            AppWindowButton.Size = new System.Drawing.Size(86, 26);
            AppWindowButton.TabIndex = 1;
            AppWindowButton.Text = "应用窗口";
            AppWindowButton.UseVisualStyleBackColor = true;
            // 
            // FFTWindowButton
            // 
            FFTWindowButton.Location = new System.Drawing.Point(11, 20);
            FFTWindowButton.Name = "FFTWindowButton";
            FFTWindowButton.Size = new System.Drawing.Size(86, 26);
            FFTWindowButton.TabIndex = 0;
            FFTWindowButton.Text = "FFT窗口";
            FFTWindowButton.UseVisualStyleBackColor = true;
            // 
            // GroupBox2
            // 
            GroupBox2.Controls.Add(OpenDirectoryButton);
            GroupBox2.Controls.Add(SetDirectoryButton);
            GroupBox2.Location = new System.Drawing.Point(8, 80);
            GroupBox2.Name = "GroupBox2";
            GroupBox2.Size = new System.Drawing.Size(200, 60);
            GroupBox2.TabIndex = 1;
            GroupBox2.TabStop = false;
            GroupBox2.Text = "截图目录";
            // 
            // OpenDirectoryButton
            // 
            OpenDirectoryButton.Location = new System.Drawing.Point(104, 20);
            OpenDirectoryButton.Name = "OpenDirectoryButton";
            OpenDirectoryButton.Size = new System.Drawing.Size(86, 26);
            OpenDirectoryButton.TabIndex = 1;
            OpenDirectoryButton.Text = "打开";
            OpenDirectoryButton.UseVisualStyleBackColor = true;
            // 
            // SetDirectoryButton
            // 
            SetDirectoryButton.Location = new System.Drawing.Point(11, 20);
            SetDirectoryButton.Name = "SetDirectoryButton";
            SetDirectoryButton.Size = new System.Drawing.Size(86, 26);
            SetDirectoryButton.TabIndex = 0;
            SetDirectoryButton.Text = "设置...";
            SetDirectoryButton.UseVisualStyleBackColor = true;
            // 
            // FloatButton
            // 
            FloatButton.Location = new System.Drawing.Point(51, 155);
            FloatButton.Name = "FloatButton";
            FloatButton.Size = new System.Drawing.Size(115, 26);
            FloatButton.TabIndex = 2;
            FloatButton.Text = "浮动FFT抓取器";
            FloatButton.UseVisualStyleBackColor = true;
            // 
            // MainPanel
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6.0f, 13.0f);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(FloatButton);
            Controls.Add(GroupBox2);
            Controls.Add(GroupBox1);
            Name = "MainPanel";
            Size = new System.Drawing.Size(216, 220);
            GroupBox1.ResumeLayout(false);
            GroupBox2.ResumeLayout(false);
            ResumeLayout(false);

        }
    }
}
