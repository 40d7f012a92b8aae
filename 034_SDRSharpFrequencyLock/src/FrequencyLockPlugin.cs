/*
 * Connects the panel to SDR#. Initialize subscribes to the control's PropertyChanged event before
 * creating the panel, and the handler enables or disables the panel as the radio starts or stops.
 * While the panel is locked, any Frequency or CenterFrequency change is overwritten with the
 * captured values, returning the radio to the locked tuning. Close saves the aux-window setting.
 */
#region

using System.ComponentModel;
using System.Windows.Forms;
using SDRSharp.Common;

#endregion

namespace SDRSharp.FrequencyLock
{
    public class FrequencyLockPlugin : ISharpPlugin
    {
        private const string _displayName = "Frequency lock";
        private ISharpControl _control;
        private FrequencyLockPanel _guiControl;

        #region ISharpPlugin Members

        /// <summary>
        /// Gets the name of the plugin to be
        /// displayed on SDR#
        /// </summary>
        public string DisplayName
        {
            get { return _displayName; }
        }

        public bool HasGui
        {
            get { return true; }
        }

        public UserControl Gui
        {
            get { return _guiControl; }
        }

        /// <summary>
        /// Called when SDR# has finished loading
        /// </summary>
        /// <param name="control">public interface to SDR#</param>
        public void Initialize(ISharpControl control)
        {
            _control = control;
            // The subscription comes before the panel exists, so events may arrive while
            // _guiControl is still null; every branch of the handler checks for that.
            _control.PropertyChanged += PropertyChangedHandler;
            _guiControl = new FrequencyLockPanel(_control);
        }

        #endregion

        private void PropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "StartRadio":
                    if (_guiControl != null)
                    {
                        _guiControl.EnableControls();
                    }
                    break;
                case "StopRadio":
                    if (_guiControl != null)
                    {
                        _guiControl.DisableControls();
                    }
                    break;
                case "Frequency":
                    if (_guiControl != null && _guiControl.LockEnabled)
                    {
                        // Both locked values are written back whichever of the two properties
                        // changed: the center frequency first, then the tuned frequency.
                        _control.CenterFrequency = _guiControl.LockCenterFrequency;
                        _control.Frequency = _guiControl.LockFrequncy;
                    }
                    break;
                case "CenterFrequency":
                    if (_guiControl != null && _guiControl.LockEnabled)
                    {
                        _control.CenterFrequency = _guiControl.LockCenterFrequency;
                        _control.Frequency = _guiControl.LockFrequncy;
                    }
                    break;
            }
        }

        public void Close()
        {
            // This requires that Initialize has already run, since _guiControl is only assigned
            // there.
            _guiControl.StoreSettings();
        }
    }
}
