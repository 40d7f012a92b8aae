using System;

namespace SDRSharp.TortaNix
{
    /// <summary>
    /// One channel of the scan list: a built-in channel, a favourite or a frequency read from the
    /// receiver's file, with its preset and what the scanner has heard on it.
    /// </summary>
    internal sealed class ScanEntry
    {
        public string Category;
        public string Name;
        public long Hz;
        public string Mode;
        public int Bandwidth;
        public int StepSize;
        public int FilterOrder;
        public string FilterTypeName;
        public bool HasSquelchPreset;
        public bool SquelchEnabled;
        public int SquelchThreshold;
        public bool Custom;
        public bool Priority;
        public int HeardCount;
        /// <summary>
        /// DateTime.MinValue means never heard.
        /// </summary>
        public DateTime LastHeard = DateTime.MinValue;
        public double LastSnr;

        /// <summary>
        /// The frequency in Hz and the upper-cased mode, for example "145600000|NFM".
        /// </summary>
        public string Key
        {
            get { return Hz + "|" + (Mode ?? string.Empty).ToUpperInvariant(); }
        }

        public override string ToString()
        {
            return (Name ?? string.Empty) + "   " + (Hz / 1000000.0).ToString("0.000000") + " MHz   [" + (Mode ?? "NFM").ToUpperInvariant() + "]";
        }
    }

    /// <summary>
    /// One line of the activity history: a signal heard on a favourite, or an unknown one.
    /// </summary>
    internal sealed class ScanHistoryItem
    {
        public DateTime Time;
        public long Hz;
        public string Name;
        public string Category;
        public string Mode;
        public double Snr;
        public bool IsNew;
    }

    /// <summary>
    /// A category node of the tree: its name, how many frequencies it holds and how many were
    /// heard today.
    /// </summary>
    internal sealed class CategoryScanItem
    {
        public string Name;
        public int Count;
        public int ActiveToday;
    }
}
