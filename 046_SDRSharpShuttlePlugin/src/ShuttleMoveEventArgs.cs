namespace SDRSharp.ShuttlePlugin
{
    /// <summary>
    /// The shuttle ring of a registered device left the centre to one side, or came back to it.
    /// </summary>
    public class ShuttleMoveEventArgs : System.EventArgs
    {
        public ShuttleMoveEventArgs(ShuttleDirection direction, DeviceType device, DeviceNo deviceNumber)
        {
            Direction = direction;
            Device = device;
            DeviceNumber = deviceNumber;
        }

        public ShuttleDirection Direction { get; private set; }

        public DeviceType Device { get; private set; }

        public DeviceNo DeviceNumber { get; private set; }
    }
}
