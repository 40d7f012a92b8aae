/*
 * Defines the data raised to subscribers for each tracking update: satellite name, azimuth,
 * elevation and downlink frequency, plus the unparsed text, and the delegates for updates and
 * server disconnects.
 */
using System;



namespace SDRSharp.DDETracker
{
    public class AdviseArrivedEventArgs : EventArgs
    {
        public string Name;                         //"SN<Name>"
        public float Azimuth;                       //"AZ<Azimuth_Float>"
        public float Elevation;                     //"EL<Elevation_Float>"
        public long DownLinkFrequency;              //"DN<DownLink_Frequency_Int>"
        public string RawData;
    }
    public delegate void AdviseArrivedDelegate(object sender, AdviseArrivedEventArgs args);
    public delegate void ServerDisconnectDelegate(object sender);
}
