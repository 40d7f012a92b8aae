/*
 * Lets the user pick audio input and output devices from one list and writes the choice back to
 * the owning DialogConfigure. The constructor lists input names, then a blank separator, then
 * output names, and records where the outputs start. The double-click handler uses that offset to
 * turn the clicked row back into a 1-based input or output index.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SDRSharp.DSD
{
    public class AudioDevices : Form
    {
        DialogConfigure _main;
        int _outputFirst;

        private IContainer components;
        private ListBox listBoxAudioInputOutput;
        private Label label1;

        public AudioDevices(DialogConfigure panel, List<string> inDevices, List<string> outDevices)
        {
            InitializeComponent();
            _main = panel;

            listBoxAudioInputOutput.Items.Clear();
            foreach (string dev in inDevices)
            {
                listBoxAudioInputOutput.Items.Add(dev.ToString());
            }
            listBoxAudioInputOutput.Items.Add("");
            // This is the row of the first output device: with 3 inputs, rows 0–2 hold inputs and
            // row 3 is the blank separator, so this is 4.
            _outputFirst = listBoxAudioInputOutput.Items.Count;
            foreach (string dev in outDevices)
            {
                listBoxAudioInputOutput.Items.Add(dev.ToString());
            }
            if (_main.InputAudioDeviceIndex + _outputFirst < listBoxAudioInputOutput.Items.Count)
            {
                // Highlights the stored input device; the dialog's indexes start at 1, so the list
                // row is the index minus 1.
                listBoxAudioInputOutput.SelectedIndex = _main.InputAudioDeviceIndex - 1;
            }
        }

        private void listBoxAudioInputOutput_DoubleClick(object sender, EventArgs e)
        {
            if (listBoxAudioInputOutput.SelectedItem != null)
            {
                string str = listBoxAudioInputOutput.SelectedItem.ToString();
                // Rows are told apart by the tag in their text; the blank separator matches
                // neither tag and does nothing.
                if (str.Contains("[ Input]"))
                {
                    _main.InputAudioDeviceIndex = listBoxAudioInputOutput.SelectedIndex + 1;
                }
                if (str.Contains("[Output]"))
                {
                    // With _outputFirst at 4, row 5 gives output index 2; only picking an output
                    // closes the window.
                    _main.OutputAudioDeviceIndex = listBoxAudioInputOutput.SelectedIndex - _outputFirst + 1;
                    this.Close();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.listBoxAudioInputOutput = new ListBox();
            this.label1 = new Label();
            this.SuspendLayout();
            // 
            // listBoxAudioInputOutput
            // 
            this.listBoxAudioInputOutput.FormattingEnabled = true;
            this.listBoxAudioInputOutput.HorizontalScrollbar = true;
            this.listBoxAudioInputOutput.Location = new Point(7, 28);
            this.listBoxAudioInputOutput.Name = "listBoxAudioInputOutput";
            this.listBoxAudioInputOutput.Size = new Size(270, 238);
            this.listBoxAudioInputOutput.TabIndex = 0;
            this.listBoxAudioInputOutput.DoubleClick += new EventHandler(this.listBoxAudioInputOutput_DoubleClick);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = Color.Red;
            this.label1.Location = new Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new Size(218, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Double click to set each input/output device";
            // 
            // AudioDevices
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(285, 276);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.listBoxAudioInputOutput);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "AudioDevices";
            this.Text = "Select audio devices";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
