namespace SDRSharp.ShuttlePlugin
{
    /// <summary>
    /// The jog wheel of a registered device moved one click to the left or right.
    /// </summary>
    public class JogEventArgs : System.EventArgs
    {
        public JogEventArgs(JogDirection direction, DeviceType device, DeviceNo deviceNumber)
        {
            Direction = direction;
            Device = device;
            DeviceNumber = deviceNumber;
        }

        public JogDirection Direction { get; private set; }

        public DeviceType Device { get; private set; }

        public DeviceNo DeviceNumber { get; private set; }
    }
}
