/*
 * Pairs a tuned frequency with the inverter tone saved for it; the copy constructor builds a new
 * entry holding both values, so changing one entry leaves the other unchanged.
 */
namespace SDRSharp.DAP
{
    public class InvertorEntry
    {
        private long _frequency;
        private int _tone;

        public InvertorEntry() { }

        public InvertorEntry(InvertorEntry invertorEntry)
        {
            this._frequency = invertorEntry._frequency;
            this._tone = invertorEntry._tone;
        }

        public long Frequency
        {
            get { return _frequency; }
            set { _frequency = value; }
        }

        public int Tone
        {
            get { return _tone; }
            set { _tone = value; }
        }
    }
}
