/*
 * Holds one scheduled recording window as a pair of local DateTime values.
 */
using System;

namespace SDRSharp.IFRecorder
{
    public class StartTimerEntry
    {
        public DateTime EndTime
        {
            get;
            set;
        }

        public DateTime StartTime
        {
            get;
            set;
        }

        public StartTimerEntry()
        {
            StartTime = DateTime.Now.AddMinutes(15);
            // EndTime is taken from StartTime, so the default window is exactly one hour.
            EndTime = StartTime.AddHours(1);
        }
    }
}
