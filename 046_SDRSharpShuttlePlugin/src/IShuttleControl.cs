/*
 * Defines a shuttle control's settings: primary and secondary device types, frequency and filter
 * step values, status text, and a change event.
 */
using System.ComponentModel;

namespace SDRSharp.ShuttlePlugin
{
    public interface IShuttleControl
    {
        event PropertyChangedEventHandler ShuttleControlPropertyChanged;

        /// <summary>
        /// Each of the two device slots can be released separately.
        /// </summary>
        void UnregisterPrimaryDevice();
        void UnregisterSecondaryDevice();

        DeviceType PrimaryShuttleDevice { get; set; }
        DeviceType SecondaryShuttleDevice { get; set; }

        int CustomFrequencyStep { get; set; }
        int FrequencyStep { get; set; }
        int CustomFilterStep { get; set; }
        int FilterStep { get; set; }

        string Status { get; set; }
    }
}
