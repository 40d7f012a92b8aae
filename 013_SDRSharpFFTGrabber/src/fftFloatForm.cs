using Microsoft.VisualBasic;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using static Microsoft.VisualBasic.Interaction;

namespace SDRSharp.FFTGrabber
{
    /// <summary>
    /// The floating grabber: a small window kept above the host window with the two capture
    /// buttons, so grabs need not wait for the plug-in's panel to be in view. It saves into the
    /// folder it was opened with; the panel's float button stays disabled while it is open.
    /// </summary>
    public class fftFloatForm : Form
    {
        private readonly Form _parent;
        private readonly Button _floatButton;
        private readonly string _workingDirectory;
        private Button FFTWindowButton;
        private Button AppWindowButton;

        public fftFloatForm(Form parent, Button floatButton, string workingDirectory, MainPanel owner)
        {
            _parent = parent;
            _floatButton = floatButton;
            _workingDirectory = workingDirectory;
            InitializeComponent();
            Owner = parent;
            Location = floatButton.PointToScreen(Point.Empty);
            _floatButton.Enabled = false;
            FormClosed += (s, e) => _floatButton.Enabled = true;
        }

        private void FFTWindowButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The spectrum area is the host window's direct child named centerPanel.
                Control centerPanel = null;
                foreach (Control control in _parent.Controls)
                {
                    if (control.Name == "centerPanel")
                    {
                        centerPanel = control;
                    }
                }
                Grab(centerPanel, "FFT抓取-");
                MsgBox("截图已捕获成功", MsgBoxStyle.Information, "FFT屏幕抓取器");
            }
            catch (Exception)
            {
                MsgBox("捕获FFT窗口时出现问题。未保存屏幕截图。", MsgBoxStyle.Critical, "FFT屏幕抓取器");
            }
        }

        private void AppWindowButton_Click(object sender, EventArgs e)
        {
            try
            {
                Grab(_parent, "窗口抓取-");
                MsgBox("截图已捕获成功", MsgBoxStyle.Information, "FFT抓取器");
            }
            catch (Exception)
            {
                MsgBox("尝试捕获屏幕截图时出错。没有截屏。", MsgBoxStyle.Exclamation, "FFT抓取器");
            }
        }

        /// <summary>
        /// Draws the control at its full size into a JPEG named with the prefix, the time and the
        /// date digits (as the panel names its grabs).
        /// </summary>
        private void Grab(Control control, string prefix)
        {
            using (var bitmap = new Bitmap(control.Width, control.Height))
            {
                control.DrawToBitmap(bitmap, new Rectangle(0, 0, control.Width, control.Height));
                Directory.CreateDirectory(_workingDirectory);
                bitmap.Save(Path.Combine(_workingDirectory, prefix + DateTime.Now.ToString("HHmmssMMddyyyy") + ".jpg"), ImageFormat.Jpeg);
            }
        }

        private void InitializeComponent()
        {
            FFTWindowButton = new Button();
            AppWindowButton = new Button();
            SuspendLayout();
            FFTWindowButton.Location = new Point(11, 12);
            FFTWindowButton.Name = "FFTWindowButton";
            FFTWindowButton.Size = new Size(86, 26);
            FFTWindowButton.TabIndex = 0;
            FFTWindowButton.Text = "FFT窗口";
            FFTWindowButton.UseVisualStyleBackColor = true;
            FFTWindowButton.Click += FFTWindowButton_Click;
            AppWindowButton.Location = new Point(104, 12);
            AppWindowButton.Name = "AppWindowButton";
            AppWindowButton.Size = new Size(86, 26);
            AppWindowButton.TabIndex = 1;
            AppWindowButton.Text = "应用窗口";
            AppWindowButton.UseVisualStyleBackColor = true;
            AppWindowButton.Click += AppWindowButton_Click;
            AutoScaleDimensions = new SizeF(6.0f, 13.0f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(200, 50);
            Controls.Add(FFTWindowButton);
            Controls.Add(AppWindowButton);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "fftFloatForm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Text = "浮动FFT抓取器";
            TopMost = true;
            ResumeLayout(false);
        }
    }
}
