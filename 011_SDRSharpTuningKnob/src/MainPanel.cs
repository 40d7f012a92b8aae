/*
 * Links a knob control to the radio's tuned frequency: knob rotation events are counted, and every
 * tenth one moves the frequency by one step of the chosen resolution, up or down by the knob's
 * encoder direction. The resolution is synced both ways between the combo box and the knob and
 * saved to user settings whenever either side changes it. Child controls are built only when the
 * panel loads. A check box opens or hides a remote window that shares the same radio controller.
 */
using System;
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.TuningKnob.My;

namespace SDRSharp.TuningKnob
{
    public partial class MainPanel
    {
        /// <summary>
        /// Only stores the controller; InitializeComponent runs in the Load handler, so the child
        /// controls and the event wiring in their designer property setters do not exist until the
        /// panel loads.
        /// </summary>
        public MainPanel(ISharpControl Controller)
        {
            Load += MainPanel_Load;
            _RadioControl = Controller;
        }
        private void MainPanel_Load(object sender, EventArgs e)
        {
            InitializeComponent();
            // When this differs from the current index, it raises SelectedIndexChanged through the
            // handler wired by the ComboBox1 setter, which passes the saved resolution on to the
            // knob.
            ComboBox1.SelectedIndex = MySettingsProperty.Settings.Resolution;
        }

        private void KnobControl1_Load(object sender, EventArgs e)
        {
            KnobControl1.Resolution = (ResolutionType)MySettingsProperty.Settings.Resolution;
        }

        /// <summary>
        /// Rotation events counted since the last applied step; it stays between 0 and 9 between
        /// calls.
        /// </summary>
        private int Steps;
        // ===========================================================================================================

        private void KnobControl1_RotationChanged(ValueType RotationChangedEventHandler)
        {
            // Ten events make one frequency step: events one to nine only count, and the tenth
            // applies the step before the reset below starts a new group.
            Steps += 1;
            if (Steps >= 10)
            {
                // For any direction other than Positive or Negative, such as Zero, the tenth event
                // leaves the frequency unchanged but still resets the count.
                switch (KnobControl1.EncoderDirection)
                {
                    case EncoderDirectionType.Positive:
                        {
                switch (KnobControl1.Resolution)
                {
                    case ResolutionType.Hz:
                        {
                            _RadioControl.Frequency += 1L;
                            break;
                        }

                    case ResolutionType.kHz:
                        {
                            _RadioControl.Frequency += 1000L;
                            break;
                        }

                    case ResolutionType.MHz:
                        {
                            _RadioControl.Frequency += 1000000L;
                            break;
                        }

                    case ResolutionType.GHz:
                        {
                            _RadioControl.Frequency += 1000000000L;
                            break;
                        }
                }

            break;
                        }

                    case EncoderDirectionType.Negative:
                        {
                switch (KnobControl1.Resolution)
                {
                    case ResolutionType.Hz:
                        {
                            _RadioControl.Frequency -= 1L;
                            break;
                        }

                    case ResolutionType.kHz:
                        {
                            _RadioControl.Frequency -= 1000L;
                            break;
                        }

                    case ResolutionType.MHz:
                        {
                            _RadioControl.Frequency -= 1000000L;
                            break;
                        }

                    case ResolutionType.GHz:
                        {
                            _RadioControl.Frequency -= 1000000000L;
                            break;
                        }
                }

            break;
                        }
                }
            }

            if (Steps >= 10)
            {
                Steps = 0;
            }
        }
        // ===========================================================================================================



        private void ComboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The index is cast straight to ResolutionType, so the item order Hz, kHz, MHz, GHz
            // must match the enum's numeric values.
            KnobControl1.Resolution = (ResolutionType)ComboBox1.SelectedIndex;

            MySettingsProperty.Settings.Resolution = (int)ComboBox1.SelectedIndex;
            MySettingsProperty.Settings.Save();

        }

        ISharpControl _RadioControl;
        private Tuner_Knob_Remote Remote;

        private void CheckBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (CheckBox1.Checked)
            {
                // The remote gets the check box itself and the filter bandwidth as read at the
                // moment it opens.
                Remote = new Tuner_Knob_Remote(_RadioControl, CheckBox1, _RadioControl.FilterBandwidth);
                Remote.Show();
            }
            else
            {
                // Hides the window and drops the reference, so the next check creates a new
                // remote.
                Remote.Hide();
                Remote = null;
            }
        }

        // ===========================================================================================================
        private void KnobControl1_ResolutionChanged(ResolutionType ResolutionChangedEventHandler)
        {
            // Copies a resolution change made on the knob into the combo box and saves it, so the
            // knob, the list and the settings agree.
            ComboBox1.SelectedIndex = (int)KnobControl1.Resolution;

            MySettingsProperty.Settings.Resolution = (int)KnobControl1.Resolution;
            MySettingsProperty.Settings.Save();

        }
        // ===========================================================================================================
        private void KnobControl1_MouseEnter(object sender, EventArgs e)
        {

        }


    }
}
