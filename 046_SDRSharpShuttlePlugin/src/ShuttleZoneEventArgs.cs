namespace SDRSharp.ShuttlePlugin
{
    /// <summary>
    /// The shuttle ring of a registered device entered another zone: 0 at rest, 1 to 8 further
    /// out on either side.
    /// </summary>
    public class ShuttleZoneEventArgs : System.EventArgs
    {
        public ShuttleZoneEventArgs(int zone, DeviceType device, DeviceNo deviceNumber)
        {
            Zone = zone;
            Device = device;
            DeviceNumber = deviceNumber;
        }

        public int Zone { get; private set; }

        public DeviceType Device { get; private set; }

        public DeviceNo DeviceNumber { get; private set; }
    }
}
