/*
 * Holds one stored frequency in a form the XML serializer can read and write; the copy constructor
 * duplicates it.
 */
namespace SDRSharp.DSD
{
    public class DigitalEntry
    {
        public DigitalEntry() { }

        public DigitalEntry(DigitalEntry digitalEntry)
        {
            this._frequency = digitalEntry._frequency;
        }

        public long Frequency
        {
            get { return _frequency; }
            set { _frequency = value; }
        }

        private long _frequency;
    }
}
