/*
 * Holds one frequency entry as a plain mutable record: frequency, name, ignore flag, optional
 * detector type and filter width, each exposed through a property with no validation.
 */
using SDRSharp.Radio;

namespace SDRSharp
{
    public class Frequency
    {
        /// <summary>
        /// Stored as int, so no unit or range is enforced here.
        /// </summary>
        private int _frequency;
        private string _name;
        private bool _ignore;
        /// <summary>
        /// Nullable, so an entry may carry no detector type.
        /// </summary>
        private DetectorType? _modulation;
        private int _filterWidth;

        public int Freq
        {
            get { return _frequency; }
            set { _frequency = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public bool Ignore
        {
            get { return _ignore; }
            set { _ignore = value; }
        }

        public DetectorType? Modulation
        {
            get { return _modulation; }
            set { _modulation = value; }
        }

        public int FilterWidth
        {
            get { return _filterWidth; }
            set { _filterWidth = value; }
        }
    }
}
