/*
 * Event data that passes the chosen device's index to selection handlers.
 */
using System;

namespace SDRSharp.RTLSDR
{
    public class DeviceSelectedEventArgs : EventArgs
    {
        #region Properties
        public uint Index { get; set; }
        #endregion
    }
}
