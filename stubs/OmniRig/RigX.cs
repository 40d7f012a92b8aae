// Stand-in for OmniRig's COM rig object (RigX): one of the server's rigs as its last report
// gives it; a set goes to the server, which answers every client with the rig's new state.
namespace OmniRig
{
    public class RigX
    {
        private readonly RigServerLink _link;
        private readonly int _number;
        private int _status;
        private int _frequency;
        private RigParamX _mode = RigParamX.PM_UNKNOWN;

        internal RigX(RigServerLink link, int number)
        {
            _link = link;
            _number = number;
        }

        public string RigType { get; private set; } = "";

        /// <summary>
        /// OmniRig's text for the rig's status.
        /// </summary>
        public string StatusStr
        {
            get
            {
                switch (_status)
                {
                    case 0: return "Rig is not configured";
                    case 1: return "Rig is disabled";
                    case 2: return "Port is not available";
                    case 3: return "Rig is not responding";
                    default: return "On-line";
                }
            }
        }

        public RigParamX Mode
        {
            get => _mode;
            set => _link.Send("MODE " + _number + " " + (int)value);
        }

        public int GetRxFrequency()
        {
            return _frequency;
        }

        /// <summary>
        /// Tunes receive and transmit to one frequency.
        /// </summary>
        public void SetSimplexMode(int Freq)
        {
            _link.Send("FREQ " + _number + " " + Freq);
        }

        /// <summary>
        /// Takes the server's report; true when the status changed.
        /// </summary>
        internal bool Update(int status, int frequency, RigParamX mode, string rigType)
        {
            var statusChanged = status != _status;
            _status = status;
            _frequency = frequency;
            _mode = mode;
            RigType = rigType;
            return statusChanged;
        }
    }
}
