/*
 * Handles the buttons of the screenshot panel. When the panel loads, it picks a capture folder
 * from the saved "Directory" setting. It also lets the user choose and save another folder, opens
 * that folder, and saves JPEG images of either the whole host window or its "centerPanel" child.
 * The shared state is _workingDirectory, which stays null until the Load event runs. Each capture
 * creates the folder again if it no longer exists.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using static Microsoft.VisualBasic.Interaction;
using Process = System.Diagnostics.Process;
using SDRSharp.Common;
using SDRSharp.Radio;
using Utils = SDRSharp.Radio.Utils;

namespace SDRSharp.FFTGrabber
{
    public partial class MainPanel
    {
        /// <summary>
        /// Folder that every capture and the folder dialog use. It is assigned on Load or after the
        /// user picks a folder in the dialog.
        /// </summary>
        private string _workingDirectory;

        public MainPanel(ISharpControl _Control)
        {
            // The folder is resolved on Load rather than in the constructor, so the handler is
            // attached here and runs once the panel is shown.
            Load += MainPanel_Load;
            InitializeComponent();
        }

        private void MainPanel_Load(object sender, EventArgs e)
        {
            CreateWorkingDirectory();
        }

        public void CreateWorkingDirectory()
        {
            // An empty saved setting means no folder was chosen. In that case the default is the
            // process's current directory plus "FFT Screen Grabs".
            if (Operators.CompareString(Utils.GetStringSetting("Directory", ""), "", false) == 0)
            {
                _workingDirectory = Path.Combine(Directory.GetCurrentDirectory(), "FFT Screen Grabs");
            }
            else
            {
                _workingDirectory = Utils.GetStringSetting("Directory", "");
            }

            // The setting is written only when the folder had to be created, so if the default
            // folder already exists the setting stays empty.
            if (!Directory.Exists(_workingDirectory))
            {
                Directory.CreateDirectory(_workingDirectory);
                Utils.SaveSetting("Directory", _workingDirectory);
            }
        }

        private void CreateCustomDirectory()
        {
            var folderDialog = new FolderBrowserDialog()
            {
                SelectedPath = _workingDirectory,
                Description = "为屏幕截图选择自定义文件夹",
                ShowNewFolderButton = true
            };
            DialogResult result = default;
            result = folderDialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                // The finally block runs whether or not creation threw. In both cases the chosen
                // path is saved and becomes the working directory, and the success box also
                // appears after an error box.
                try
                {
                    Directory.CreateDirectory(folderDialog.SelectedPath);
                }
                catch (Exception ex)
                {
                    MsgBox("访问指定的自定义目录时出现问题。文件夹是否设置为只读？", MsgBoxStyle.Exclamation, "FFT屏幕抓取器-目录错误");
                }
                finally
                {
                    Utils.SaveSetting("Directory", folderDialog.SelectedPath);
                    _workingDirectory = folderDialog.SelectedPath;
                    MsgBox("已成功设置目录", MsgBoxStyle.Information, "FFT屏幕抓取器");
                }
            }
        }

        private void OpenDirectory()
        {
            try
            {
                // Any exception from starting the process, for example because the folder is gone,
                // is shown in a message box and does not propagate.
                Process.Start(_workingDirectory);
            }
            catch (Exception ex)
            {
                MsgBox("不能打开目录", MsgBoxStyle.Exclamation, "FFT抓取器");
            }
        }


        private void TakeAppScreenShot()
        {
            try
            {

                // ParentForm is the host window containing this panel. It is drawn at its full
                // outer size.
                Form form = (Form)ParentForm;
                Bitmap bitMap = new Bitmap(form.Width, form.Height);
                form.DrawToBitmap(bitMap, new Rectangle(0, 0, form.Width, form.Height));
                if (!Directory.Exists(_workingDirectory))
                {
                    Directory.CreateDirectory(_workingDirectory);
                }
                string filePath = Path.Combine(_workingDirectory, "SDR#_窗口抓取-");
                // The pattern keeps only digits and '[' characters, so a time string such as
                // "14:05:09" becomes "140509". Time digits come before date digits, so two
                // captures in the same second produce the same path.
                filePath += Regex.Replace(DateAndTime.TimeString, "[^[0-9]", "");
                filePath += Regex.Replace(DateAndTime.DateString, "[^[0-9]", "");
                filePath += ".jpg";
                bitMap.Save(filePath, ImageFormat.Jpeg);
                MsgBox("截图已捕获成功", MsgBoxStyle.Information, "FFT抓取器");
            }
            catch (Exception ex)
            {
                MsgBox("尝试捕获屏幕截图时出错。没有截屏。", MsgBoxStyle.Exclamation, "FFT抓取器");
            }
        }

        private void TakeFFTScreenShot()
        {
            try
            {
                Control myControl = null;
                // Only direct children of the host form are searched, and the last one named
                // "centerPanel" wins. If none matches, myControl stays null, the next line throws,
                // and the catch reports the failure.
                foreach (Control cTemp in ParentForm.Controls)
                {
                    if (Operators.CompareString(cTemp.Name, "centerPanel", false) == 0)
                    {
                        myControl = cTemp;
                    }
                }
                var bitMap = new Bitmap(myControl.Width, myControl.Height);
                myControl.DrawToBitmap(bitMap, new Rectangle(0, 0, myControl.Width, myControl.Height));
                if (!Directory.Exists(_workingDirectory))
                {
                    Directory.CreateDirectory(_workingDirectory);
                }
                string filePath = Path.Combine(_workingDirectory, "SDR#_FFT抓取-");
                filePath += Regex.Replace(DateAndTime.TimeString, "[^[0-9]", "");
                filePath += Regex.Replace(DateAndTime.DateString, "[^[0-9]", "");
                filePath += ".jpg";
                bitMap.Save(filePath, ImageFormat.Jpeg);
                MsgBox("截图已捕获成功", MsgBoxStyle.Information, "FFT屏幕抓取器");
            }
            catch (Exception ex)
            {
                MsgBox("捕获FFT窗口时出现问题。未保存屏幕截图。", MsgBoxStyle.Critical, "FFT屏幕抓取器");
            }
        }

        private void SetDirectoryButton_Click(object sender, EventArgs e)
        {
            CreateCustomDirectory();
        }

        private void OpenDirectoryButton_Click(object sender, EventArgs e)
        {
            OpenDirectory();
        }

        private void AppWindowButton_Click(object sender, EventArgs e)
        {
            TakeAppScreenShot();
        }

        private void FFTWindowButton_Click(object sender, EventArgs e)
        {
            TakeFFTScreenShot();
        }

        private void FloatButton_Click(object sender, EventArgs e)
        {
            // Each click creates and shows a new floating form. It receives the host form, this
            // button, the current folder and this panel.
            var fftScreenGrabberForm = new fftFloatForm(ParentForm, FloatButton, _workingDirectory, this);
            fftScreenGrabberForm.Show();
        }
    }
}
