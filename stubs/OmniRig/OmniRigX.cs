// Stand-in for OmniRig's COM engine object (OmniRig.OmniRigX), which can't be had: created by
// its class name, it connects to the rig server stand-in (bin/OmniRigServer.exe) and starts it
// when none answers, as COM starts OmniRig's out-of-process server. Its two rigs mirror the
// server's, and its events come on the thread that created it, as COM events reach a
// single-threaded client.
using System.Threading;

namespace OmniRig
{
    public delegate void IOmniRigXEvents_ParamsChangeEventHandler(int RigNumber, int Params);

    public delegate void IOmniRigXEvents_StatusChangeEventHandler(int RigNumber);

    public class OmniRigX
    {
        private readonly SynchronizationContext _context = SynchronizationContext.Current;

        public OmniRigX()
        {
            var link = new RigServerLink(this);
            Rig1 = new RigX(link, 1);
            Rig2 = new RigX(link, 2);
            link.Open();
        }

        /// <summary>
        /// OmniRig 1.x's interface version, 0x101.
        /// </summary>
        public int InterfaceVersion => 0x101;

        public RigX Rig1 { get; }

        public RigX Rig2 { get; }

        public event IOmniRigXEvents_ParamsChangeEventHandler ParamsChange;

        public event IOmniRigXEvents_StatusChangeEventHandler StatusChange;

        internal RigX Rig(int number)
        {
            return number == 1 ? Rig1 : Rig2;
        }

        internal void RaiseParamsChange(int rigNumber, int changed)
        {
            Raise(() => ParamsChange?.Invoke(rigNumber, changed));
        }

        internal void RaiseStatusChange(int rigNumber)
        {
            Raise(() => StatusChange?.Invoke(rigNumber));
        }

        private void Raise(System.Action raise)
        {
            if (_context != null)
            {
                _context.Post(_ => raise(), null);
            }
            else
            {
                raise();
            }
        }
    }
}
