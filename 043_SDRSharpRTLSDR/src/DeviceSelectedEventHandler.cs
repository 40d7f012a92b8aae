/*
 * Handler signature for events that report a selected device through DeviceSelectedEventArgs.
 */
namespace SDRSharp.RTLSDR
{
    public delegate void DeviceSelectedEventHandler(object sender, DeviceSelectedEventArgs args);
}
