using System;
using System.Collections.Generic;

namespace SDRSharp.DDETracker
{
    /// <summary>
    /// Represent a single entry in the scheduler.
    /// </summary>
    /// 
    [Serializable]
    public class SchedulerEntry
    {
        /// <summary>
        /// Name of the satellite
        /// </summary>
        public string SatName { get; set; }
        /// <summary>
        /// List of commands will be sent when the specified satellite becomes active
        /// </summary>
        public List<String> OnCommands { get; set; }
        /// <summary>
        /// List of commands will be sent when the specified satellite become inactive
        /// </summary>
        public List<String> OffComands { get; set; }
    }

}
