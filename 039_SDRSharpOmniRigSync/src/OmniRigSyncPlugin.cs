/*
 * Keeps an SDR# receiver and a rig driven through the OmniRig COM engine in step, in both
 * directions. Initialize hooks the SDR's PropertyChanged, builds the panel and starts the engine,
 * and the panel's check boxes decide which way frequency and mode flow. SDR-side changes reach the
 * rig through SDRNotifyPropertyChangedHandler. Rig-side changes come back through ShowRigParams,
 * which the engine handlers call for the selected rig. A fixed Hz offset links the two sides: SDR
 * frequency = rig frequency + offset. Each direction writes only when the value differs, so an
 * echoed change stops after one round.
 */
using OmniRig;
using SDRSharp.Common;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace SDRSharp.OmniRigSync
{

    public partial class OmniRigSyncPlugin : ISharpPlugin
    {
        #region Interface Constants

        #region PARAM Constants

        // Various "defines"

        private const  Int32       PM_UNKNOWN                   = 0x1;

        /// <summary>
        /// Each PM_ value is a single bit, doubling from 0x1 up to 0x40000000, so values can be
        /// OR-ed into one parameter mask; the top bit is left out, which keeps every value positive
        /// as an Int32.
        /// </summary>
        private const  Int32       PM_FREQ                      = 0x2;

        private const  Int32       PM_FREQA                     = 0x4;

        private const  Int32       PM_FREQB                     = 0x8;

        private const  Int32       PM_PITCH                     = 0x10;

        private const  Int32       PM_RITOFFSET                 = 0x20;

        private const  Int32       PM_RIT0                      = 0x40;

        private const  Int32       PM_VFOAA                     = 0x80;

        private const  Int32       PM_VFOAB                     = 0x100;

        private const  Int32       PM_VFOBA                     = 0x200;

        private const  Int32       PM_VFOBB                     = 0x400;

        private const  Int32       PM_VFOA                      = 0x800;

        private const  Int32       PM_VFOB                      = 0x1000;

        private const  Int32       PM_VFOEQUAL                  = 0x2000;

        private const  Int32       PM_VFOSWAP                   = 0x4000;

        private const  Int32       PM_SPLITON                   = 0x8000;

        private const  Int32       PM_SPLITOFF                  = 0x10000;

        private const  Int32       PM_RITON                     = 0x20000;

        private const  Int32       PM_RITOFF                    = 0x40000;

        private const  Int32       PM_XITON                     = 0x80000;

        private const  Int32       PM_XITOFF                    = 0x100000;

        private const  Int32       PM_RX                        = 0x200000;

        private const  Int32       PM_TX                        = 0x400000;

        private const  Int32       PM_CW_U                      = 0x800000;

        private const  Int32       PM_CW_L                      = 0x1000000;

        private const  Int32       PM_SSB_U                     = 0x2000000;

        private const  Int32       PM_SSB_L                     = 0x4000000;

        private const  Int32       PM_DIG_U                     = 0x8000000;

        private const  Int32       PM_DIG_L                     = 0x10000000;

        private const  Int32       PM_AM                        = 0x20000000;

        private const  Int32       PM_FM                        = 0x40000000;

        // Status
        private const Int32 ST_NOTCONFIGURED = 0;
        /// <summary>
        /// Status codes run 0 to 4 as sequential values rather than bits, so they are compared for
        /// equality, not masked.
        /// </summary>
        private const Int32 ST_DISABLED      = 1;
        private const Int32 ST_PORTBUSY      = 2;
        private const Int32 ST_NOTRESPONDING = 3;
        private const Int32 ST_ONLINE        = 4;

        #endregion
        #endregion
        private const string _displayName = "OmniRig Sync";

        private OmniRigSyncPanel _controlPanel;
        /// <summary>
        /// Static, so the SDR control handed to Initialize is shared by every instance of the
        /// plugin.
        /// </summary>
        private static ISharpControl _sdr;

        bool EventsSubscribed;
        /// <summary>
        /// Stays null until StartOmniRig creates the engine; SelectRig returns early while it is
        /// null.
        /// </summary>
        public OmniRigX OmniRigEngine;
        private RigX Rig;
        /// <summary>
        /// 0 means no rig is chosen; 1 and 2 pick Rig1 and Rig2, and both engine handlers compare
        /// their RigNumber against this.
        /// </summary>
        int CurrentRigNo = 0;   // Current Rig Selection


        public string DisplayName
        {
            get
            {
                return "OmniRig同步";
            }
        }
        public System.Windows.Forms.UserControl Gui
        {
            get
            {
                return _controlPanel;
            }
        }
        /// <summary>
        /// Pushes SDR changes to the rig, only while "sync to" is on and a rig object is held;
        /// other property names fall through untouched.
        /// </summary>
        private void SDRNotifyPropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            if (_controlPanel.SyncTo && Rig != null)
            {
                switch (e.PropertyName)
                {
                    case "Frequency":
                        {
                            if (_controlPanel.ToFreq && CurrentRigNo != 0)
                            {
                                // Example: with the offset enabled at 100,000,000 Hz, an SDR
                                // frequency of 107,074,000 gives v = 7,074,000, which is then
                                // compared with the rig's receive frequency.
                                long v = _sdr.Frequency;
                                long g = Rig.GetRxFrequency();

                                if (_controlPanel.OffsetHzEnable)
                                {
                                    v -= _controlPanel.OffsetHzLong;
                                }

                                // When the SDR was just tuned from the rig, v already equals the
                                // rig frequency, so nothing is written back and the echo ends
                                // here.
                                if (g != v)
                                {
                                    // Tunes the rig in simplex mode to v.
                                    Rig.SetSimplexMode((int)v);
                                }
                            }
                            break;
                        }
                    case "DetectorType":
                        {
                            if (_controlPanel.ToMode && CurrentRigNo != 0)
                            {
                                RigParamX desiredMode = RigParamX.PM_UNKNOWN;
                                // Several SDR detectors share one rig mode (DSB and AM both give
                                // AM, NFM and WFM both give FM); any detector not listed, such as
                                // RAW, leaves PM_UNKNOWN and nothing is sent.
                                switch (_sdr.DetectorType)
                                {
                                    case Radio.DetectorType.CW: { desiredMode = RigParamX.PM_CW_U; break; }
                                    case Radio.DetectorType.LSB: { desiredMode = RigParamX.PM_SSB_L; break; }
                                    case Radio.DetectorType.USB: { desiredMode = RigParamX.PM_SSB_U; break; }
                                    case Radio.DetectorType.DSB: { desiredMode = RigParamX.PM_AM; break; }
                                    case Radio.DetectorType.AM: { desiredMode = RigParamX.PM_AM; break; }
                                    case Radio.DetectorType.NFM: { desiredMode = RigParamX.PM_FM; break; }
                                    case Radio.DetectorType.WFM: { desiredMode = RigParamX.PM_FM; break; }
                                }
                                // Only write the mode when it differs, so a rig mode event does
                                // not bounce back as a fresh set. A data mode counts as the same
                                // as plain SSB on its sideband.
                                if (desiredMode != RigParamX.PM_UNKNOWN && desiredMode != Rig.Mode
                                    && !(desiredMode == RigParamX.PM_SSB_U && Rig.Mode == RigParamX.PM_DIG_U)
                                    && !(desiredMode == RigParamX.PM_SSB_L && Rig.Mode == RigParamX.PM_DIG_L))
                                {
                                    Rig.Mode = desiredMode;
                                }
                            }
                            break;
                        }
                }

            }
        }

        public void Initialize(ISharpControl control)
        {
            _sdr = control;

            // The panel is created after this subscription and before StartOmniRig, which writes
            // status text and enables settings on the panel.
            _sdr.PropertyChanged += SDRNotifyPropertyChangedHandler;

            _controlPanel = new OmniRigSyncPanel(this);

            StartOmniRig();

            // Puts the panel's stored rig choice back into its drop-down after the engine has been
            // started.
            _controlPanel.RigName.SelectedIndex = _controlPanel.RigSelection;
        }
        public void Close()
        {

        }

        private bool StartOmniRig()
        {
            try
            {
                // A second call finds the engine already created, disables the settings and
                // returns false without reselecting a rig.
                if (OmniRigEngine == null)
                {
                    // Creating the engine through its ProgID throws when the COM server is not
                    // registered. The catch below reports that case. Mono has no COM activation
                    // (GetTypeFromProgID throws there): the OmniRig assembly's class of that name is taken.
                    OmniRigEngine = (OmniRigX)Activator.CreateInstance(Type.GetType("OmniRig.OmniRigX, OmniRig") ?? Type.GetTypeFromProgID("OmniRig.OmniRigX"));
                    if (OmniRigEngine.InterfaceVersion < 257 && OmniRigEngine.InterfaceVersion > 665)
                    {
                        // Check for version compatability
                        OmniRigEngine = null;
                        _controlPanel.setRigStatus("Unsupported v" + OmniRigEngine.InterfaceVersion);
                        return false;
                    }

                    // Register for events
                    SubscribeToEvents();

                    // Uses the rig number held by the panel, so a saved choice of 1 or 2 is put
                    // into effect at start-up.
                    SelectRig(_controlPanel.RigSelection);
                    _controlPanel.setOmniRigSettings_Enable(true);

                    return true;
                }
                else
                {
                    _controlPanel.setOmniRigSettings_Enable(false);
                    return false;
                }

            }
            catch (Exception)
            {
                // Any exception in creation or setup lands here, including a COM server that is
                // not registered; the settings stay disabled.
                _controlPanel.setRigStatus("OmniRig Installed?");
                _controlPanel.setOmniRigSettings_Enable(false);
                return false;
            }
        }

        public void SelectRig( int NewRigNo)
        {
            // Stored before the engine check so the event handlers filter on the new number even
            // if no rig object can be fetched yet.
            CurrentRigNo = NewRigNo;

            if (CurrentRigNo == 0)
            {
                // Choosing 0 clears the rig, which stops all syncing in both directions because
                // every path first checks Rig for null.
                _controlPanel.setRigStatus("选择一个Rig");
                _controlPanel.setRigType("");
                Rig = null;
                return;
            }

            if (OmniRigEngine == null)
            {
                return;
            }

            // Select a given Rig and show it status
            switch (NewRigNo)
            {
                // Only 1 and 2 map to an engine rig; any other number leaves Rig as it was.
                case 1:
                    Rig = OmniRigEngine.Rig1;
                    break;
                case 2:
                    Rig = OmniRigEngine.Rig2;
                    break;
            }

            ShowRigStatus();
            // Reads the new rig at once so the panel, and the SDR if "sync from" is on, follow
            // without waiting for a rig event.
            ShowRigParams(true /* is changed */);
        }

        private void ShowRigStatus()
        {
            if (Rig != null)
            {
                _controlPanel.setRigStatus(Rig.StatusStr);
            }
        }

        public void ShowRigParams(bool allowSet)
        {
            if (Rig == null)
            {
                return;
            }

            _controlPanel.setRigType(Rig.RigType);

            // Read once and used both for the panel display and for tuning the SDR.
            long Frequency = Rig.GetRxFrequency();
            String Mode;
            // The Icelandic culture groups thousands with dots, so 7074000 shows as "7.074.000
            // Hz".
            String FormattedFreq = Frequency.ToString("N0", new System.Globalization.CultureInfo("is-IS")) + " Hz";

            if ((_controlPanel.SyncFrom) && (_controlPanel.FromFreq))
            {
                // A reading of 0 leaves the SDR where it is rather than tuning it to the bottom of
                // its range.
                if (Frequency != 0)
                {
                    if (_controlPanel.OffsetHzEnable)
                    {
                        // Adds the offset that the SDR-side handler subtracts, so rig 7,074,000
                        // with offset 100,000,000 tunes the SDR to 107,074,000.
                        Frequency += _controlPanel.OffsetHzLong;
                    }

                    if (_sdr.Frequency != Frequency)
                    {
                        // Setting the frequency raises the SDR's PropertyChanged, and the handler
                        // then finds the rig already at that frequency.
                        _sdr.SetFrequency(Frequency, true);
                    }
                }
            }

            // Display text only; CW on either sideband shows as "CW", and any mode not listed
            // shows "-".
            switch (Rig.Mode)
            {
                case RigParamX.PM_CW_L: Mode = "CW"; break;
                case RigParamX.PM_CW_U: Mode = "CW"; break;
                case RigParamX.PM_SSB_L: Mode = "LSB"; break;
                case RigParamX.PM_SSB_U: Mode = "USB"; break;
                case RigParamX.PM_FM: Mode = "FM"; break;
                case RigParamX.PM_AM: Mode = "AM"; break;
                case RigParamX.PM_DIG_L: Mode = "LSB-D"; break;
                case RigParamX.PM_DIG_U: Mode = "USB-D"; break;
                default: Mode = "-"; break;
            }

            _controlPanel.setRigFreqMode(FormattedFreq + " (" + Mode + ")");

            // 电台模式到SDR 软件:
            if ((_controlPanel.SyncFrom) && (_controlPanel.FromMode))
            {
                // RAW marks "no mapping" here, so a rig mode not listed leaves the SDR detector
                // unchanged.
                Radio.DetectorType newMode = Radio.DetectorType.RAW;
                switch (Rig.Mode)
                {
                    case RigParamX.PM_CW_L: newMode = Radio.DetectorType.CW; break;
                    case RigParamX.PM_CW_U: newMode = Radio.DetectorType.CW; break;
                    case RigParamX.PM_SSB_L: newMode = Radio.DetectorType.LSB; break;
                    case RigParamX.PM_SSB_U: newMode = Radio.DetectorType.USB; break;
                    case RigParamX.PM_FM: newMode = Radio.DetectorType.NFM; break;
                    case RigParamX.PM_AM: newMode = Radio.DetectorType.AM; break;
                    // Data modes map to plain SSB on the same sideband; the SDR-side handler
                    // treats these pairs as equal, so the rig is not switched out of its data
                    // mode.
                    case RigParamX.PM_DIG_U: newMode = Radio.DetectorType.USB; break;
                    case RigParamX.PM_DIG_L: newMode = Radio.DetectorType.LSB; break;
                }
                if (newMode != Radio.DetectorType.RAW && _sdr.DetectorType != newMode)
                {
                    _sdr.DetectorType = newMode;
                }
            }
        }

        private void OmniRigEngine_ParamsChange(int RigNumber, int Params)
        {
            // Changes on the rig that is not selected are ignored.
            if (RigNumber == CurrentRigNo)
            {
                // Refresh Freq Display and Set External Radio
                ShowRigParams(true /* is changed */);
            }
        }

        private void OmniRigEngine_StatusChange(int RigNumber)
        {
            if (RigNumber == CurrentRigNo)
            {
                // Refresh Status Display
                ShowRigStatus();
                // A status change can also mean new readings, so the parameters are read again
                // after the status text.
                ShowRigParams(false /* no need to set */);
            }
        }
    }
}
