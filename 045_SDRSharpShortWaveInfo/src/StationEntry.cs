namespace SDRSharp.ShortWaveInfo
{
    /// <summary>
    /// One transmission of the AOKI list, as text from its columns.
    /// </summary>
    public class StationEntry
    {
        /// <summary>
        /// Start and end time (UTC), "hhmm".
        /// </summary>
        public string utcstart { get; set; }

        public string utcend { get; set; }

        /// <summary>
        /// The weekdays it is on, as digits: 1 Sunday to 7 Saturday.
        /// </summary>
        public string days { get; set; }

        /// <summary>
        /// The list's mark for AM, stereo, jammed or off-air; "*" is jammed.
        /// </summary>
        public string amstereojammedoffair { get; set; }

        /// <summary>
        /// Languages, '/' between them.
        /// </summary>
        public string language { get; set; }

        public string stationid { get; set; }

        public string txlocation { get; set; }

        /// <summary>
        /// Power in kW.
        /// </summary>
        public string power { get; set; }
    }
}
