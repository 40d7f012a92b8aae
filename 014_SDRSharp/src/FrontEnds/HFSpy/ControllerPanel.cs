/*
 * Shows an attenuation slider and sends its step to whichever device is attached, labelling the
 * step as a dB figure. The device is handed in through the Device property and may be null.
 */
using System;
using System.Windows.Forms;

namespace SDRSharp.FrontEnds.HFSpy
{
    public partial class ControllerPanel : UserControl
    {
        private HFSpyIO _owner;
        private HFSpyDevice _device;

        public HFSpyDevice Device
        {
            set
            {
                _device = value;
                if (_device != null)
                {
                    // A newly attached device is set to the slider's current position, so device
                    // and UI agree even if the slider never moves.
                    _device.Attenuation = (byte)attenuationTrackBar.Value;
                }
            }
            get
            {
                return _device;
            }
        }

        public ControllerPanel(HFSpyIO owner)
        {
            _owner = owner;
            InitializeComponent();

            // Runs the handler once so the label text is set before any device exists.
            attenuationTrackBar_Scroll(null, null);
        }

        private void attenuationTrackBar_Scroll(object sender, EventArgs e)
        {
            // Step 3 shows "18 dB", but the device is sent the raw step (3), not the dB value.
            attenuationLabel.Text = (attenuationTrackBar.Value * 6)
                + " dB";

            if (_device != null)
            {
                _device.Attenuation = (byte)attenuationTrackBar.Value;
            }
        }
    }
}
