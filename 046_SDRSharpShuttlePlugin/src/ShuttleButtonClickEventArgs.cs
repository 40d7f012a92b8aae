namespace SDRSharp.ShuttlePlugin
{
    /// <summary>
    /// A button of a registered device was pressed: the device's button number (Express 4-8,
    /// Pro2 0-14), its type and the slot it was registered in.
    /// </summary>
    public class ShuttleButtonClickEventArgs : System.EventArgs
    {
        public ShuttleButtonClickEventArgs(int buttonNumber, DeviceType device, DeviceNo deviceNumber)
        {
            ButtonNumber = buttonNumber;
            Device = device;
            DeviceNumber = deviceNumber;
        }

        public int ButtonNumber { get; private set; }

        public DeviceType Device { get; private set; }

        public DeviceNo DeviceNumber { get; private set; }
    }
}
