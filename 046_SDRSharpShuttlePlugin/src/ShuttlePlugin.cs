/*
 * Links jog/shuttle controllers to the SDR# radio. Initialize builds the settings panel, the two
 * map editors, two repeat timers and the device wrapper, hooks device and panel events, loads
 * persisted settings and then registers the primary and secondary device slots. A button press
 * runs one mapped action at once, and a jog click steps one mapped value up or down. A shuttle
 * move stores a direction and a mapping that a per-slot timer repeats at a rate set by the shuttle
 * zone. Most actions write ISharpControl properties, but contrast, range and offset focus a slider
 * on the main form and send it an arrow key. All device codes, mappings and step settings live in
 * the shared MappingPersister, which the panel handler updates and Close saves.
 */
using SDRSharp.Common;
using SDRSharp.Radio;
using System;
using System.Windows.Forms;

namespace SDRSharp.ShuttlePlugin
{
    /// <summary>
    /// Every field below is assigned in Initialize, and every handler depends on those fields, so
    /// no handler or action can work before Initialize has run.
    /// </summary>
    internal class ShuttlePlugin : ISharpPlugin
    {
        /// <summary>
        /// The cast needs the IShuttleControl built in Initialize to be a UserControl; ControlPanel
        /// is the only implementation created here.
        /// </summary>
        public System.Windows.Forms.UserControl Gui => (UserControl)mainControl;

        public string DisplayName => "轮廓飞梭控制";

        /// <summary>
        /// Radio host that every tuning, detector, audio, squelch, zoom and toggle action reads or
        /// writes.
        /// </summary>
        private ISharpControl sharpControl;

        /// <summary>
        /// Settings panel that shows status and holds the device choices and step settings; the
        /// property-changed handler copies those values into mapping.
        /// </summary>
        private IShuttleControl mainControl;

        /// <summary>
        /// Shared store of the slot device codes, the per-slot button, jog and shuttle mappings and
        /// the step settings; every dispatch method reads it and Close saves it.
        /// </summary>
        private MappingPersister mapping;

        /// <summary>
        /// Device wrapper that raises the button, jog, shuttle and zone events and registers or
        /// unregisters callbacks per device type and slot.
        /// </summary>
        private ContourShuttle shuttle;

        /// <summary>
        /// Created only after LoadSettings; it receives every device event and every registration
        /// result and forwards status text to the panel through Status_Changed.
        /// </summary>
        private StatusMinder shuttleStatus;

        /// <summary>
        /// Set to the first open form of the application; used to search for the FFT sliders, to
        /// stop the timers on Deactivate and to check focus before sending keystrokes.
        /// </summary>
        private System.Windows.Forms.Form frmMain;

        /// <summary>
        /// Set by HookTrackBars when a control with the matching name is found; it stays null
        /// otherwise, and the range actions then do nothing.
        /// </summary>
        private System.Windows.Forms.TrackBar rangeSlider;

        /// <summary>
        /// Same lookup rule as rangeSlider; when it is null, the contrast actions do nothing.
        /// </summary>
        private System.Windows.Forms.TrackBar contrastSlider;

        /// <summary>
        /// Same lookup rule as rangeSlider; when it is null, the offset actions do nothing.
        /// </summary>
        private System.Windows.Forms.TrackBar offsetSlider;

        /// <summary>
        /// Map editor opened for slots whose stored device code is 3.
        /// </summary>
        private IProMapControl proMap;

        /// <summary>
        /// Map editor opened for slots whose stored device code is 1.
        /// </summary>
        private IExpressMapControl expressMap;

        /// <summary>
        /// Repeats the current shuttle action for the primary slot while its shuttle is away from
        /// zone 0; its period comes from PrimaryShuttleZoneChanged.
        /// </summary>
        private System.Windows.Forms.Timer primaryTimer;

        /// <summary>
        /// Secondary-slot counterpart of primaryTimer, driven by SecondaryShuttleZoneChanged.
        /// </summary>
        private System.Windows.Forms.Timer secondaryTimer;

        /// <summary>
        /// The shuttle function that both timers perform. A single field serves both slots, so the
        /// last shuttle move from either device decides what both timers repeat.
        /// </summary>
        private ShuttleMapping shuttleActionMap;

        /// <summary>
        /// Slot of the most recent button press. It is set before the button's action runs, so the
        /// assignment-cycling actions change the mapping of the slot whose button was pressed.
        /// </summary>
        private DeviceNo callingDevice;

        /// <summary>
        /// Last shuttle direction reported by the primary slot. Only Left and Right make a timer
        /// tick act; Center or any other value makes the tick a no-op.
        /// </summary>
        private ShuttleDirection primaryShuttleDirection;

        private ShuttleDirection secondaryShuttleDirection;

        /// <summary>
        /// Stays true until both slots are registered at the end of Initialize. Device-change
        /// notifications from the panel before then only store the new code. Registering earlier
        /// would report results through shuttleStatus before it exists.
        /// </summary>
        private bool ingnoreRegistration = true;

        /// <summary>
        /// Order matters here. The panel must exist before its handler is attached, mapping must
        /// exist before LoadSettings, and shuttleStatus must exist before any registration, because
        /// ShowRegistrationResult writes to it.
        /// </summary>
        public void Initialize(ISharpControl control)
        {
            sharpControl = control;
            mainControl = new ControlPanel();
            mainControl.ShuttleControlPropertyChanged += MainControl_ShuttleControlPropertyChanged;
            proMap = new frmProMap();
            expressMap = new frmExpressMap();
            // Both directions start at Center, so a timer tick before any shuttle move does
            // nothing.
            primaryShuttleDirection = ShuttleDirection.Center;
            secondaryShuttleDirection = ShuttleDirection.Center;
            primaryTimer = new System.Windows.Forms.Timer();
            secondaryTimer = new System.Windows.Forms.Timer();
            primaryTimer.Tick += PrimaryTimer_Tick;
            secondaryTimer.Tick += SecondaryTimer_Tick;
            // Both timers start at the zone-1 period of 420 ms but stay disabled until a zone
            // change enables them.
            primaryTimer.Interval = 420;
            secondaryTimer.Interval = 420;
            shuttle = new ContourShuttle();
            // Device events are hooked before any registration, so no callback raised after
            // registration can arrive without a handler.
            shuttle.ButtonClick += Shuttle_ButtonClick;
            shuttle.JogMove += Shuttle_JogMove;
            shuttle.ShuttleMove += Shuttle_ShuttleMove;
            shuttle.ShuttleZoneChanged += Shuttle_ShuttleZoneChanged;
            // Assumes the main window is already open and is the first entry in OpenForms. Its
            // Deactivate stops both repeat timers.
            frmMain = Application.OpenForms[0];
            frmMain.Deactivate += FrmMain_Deactivate;
            // Needs frmMain, because the search starts at its top-level controls.
            HookTrackBars();
            mapping = new MappingPersister();
            // Pushes persisted values into the panel while ingnoreRegistration is still true.
            LoadSettings();
            shuttleStatus = new StatusMinder(mapping);
            shuttleStatus.Status_Changed += ShuttleStatus_Status_Changed;
            // Registers whichever device type each stored code names. Only after both slots are
            // handled is the flag cleared, so later panel changes re-register.
            RegisterDeviceFromMap(DeviceNo.SHUTTLEPRIMARY);
            RegisterDeviceFromMap(DeviceNo.SHUTTLESECONDARY);
            ingnoreRegistration = false;
        }

        private void ShuttleStatus_Status_Changed(object sender, StatusEventArgs e)
        {
            // Forwards every status text the minder produces, including device events and
            // registration results, to the panel.
            mainControl.Status = e.Status;
        }

        /// <summary>
        /// When the main window loses focus, both repeat timers stop and return to 420 ms, so a
        /// held shuttle cannot keep changing the radio while another window is active. A later zone
        /// change restarts them.
        /// </summary>
        private void FrmMain_Deactivate(object sender, EventArgs e)
        {
            primaryTimer.Enabled = false;
            secondaryTimer.Enabled = false;
            primaryTimer.Interval = 420;
            secondaryTimer.Interval = 420;
        }

        /// <summary>
        /// Runs once per primary timer tick and applies one step of shuttleActionMap in the stored
        /// direction. Example: direction Right, map Frequency, step TenKiloHertz, zone 3 (300 ms)
        /// raises the frequency by 10000 Hz about 3.3 times a second. Mappings not listed do
        /// nothing.
        /// </summary>
        private void PrimaryTimer_Tick(object sender, EventArgs e)
        {
            switch (primaryShuttleDirection)
            {
                // Left lowers the mapped value, and for Zoom it zooms out.
                case ShuttleDirection.Left:
                    if (shuttleActionMap == ShuttleMapping.Contrast)
                    {
                        DecreaseContrast();
                    }
                    else if (shuttleActionMap == ShuttleMapping.FilterBandwidth)
                    {
                        FilterBandWidthDown();
                    }
                    else if (shuttleActionMap == ShuttleMapping.Frequency)
                    {
                        FrequenecyDown();
                    }
                    else if (shuttleActionMap == ShuttleMapping.Offset)
                    {
                        DecreaseOffset();
                    }
                    else if (shuttleActionMap == ShuttleMapping.Range)
                    {
                        DecreaseRange();
                    }
                    else if (shuttleActionMap == ShuttleMapping.Squelch)
                    {
                        SquelchLevelDown();
                    }
                    else if (shuttleActionMap == ShuttleMapping.Volume)
                    {
                        DecreaseVolume();
                    }
                    else if (shuttleActionMap == ShuttleMapping.Zoom)
                    {
                        FFTZoomOut();
                    }

                    break;
                // Right raises the mapped value, and for Zoom it zooms in.
                case ShuttleDirection.Right:
                    if (shuttleActionMap == ShuttleMapping.Contrast)
                    {
                        IncreaseContrast();
                    }
                    else if (shuttleActionMap == ShuttleMapping.FilterBandwidth)
                    {
                        FilterBandWidthUp();
                    }
                    else if (shuttleActionMap == ShuttleMapping.Frequency)
                    {
                        FrequenecyUp();
                    }
                    else if (shuttleActionMap == ShuttleMapping.Offset)
                    {
                        IncreaseOffset();
                    }
                    else if (shuttleActionMap == ShuttleMapping.Range)
                    {
                        IncreaseRange();
                    }
                    else if (shuttleActionMap == ShuttleMapping.Squelch)
                    {
                        SquelchLevelUp();
                    }
                    else if (shuttleActionMap == ShuttleMapping.Volume)
                    {
                        IncreaseVolume();
                    }
                    else if (shuttleActionMap == ShuttleMapping.Zoom)
                    {
                        FFTZoomIn();
                    }

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Same dispatch as the primary tick but driven by secondaryShuttleDirection; it still
        /// reads the shared shuttleActionMap.
        /// </summary>
        private void SecondaryTimer_Tick(object sender, EventArgs e)
        {
            switch (secondaryShuttleDirection)
            {
                case ShuttleDirection.Left:
                    if (shuttleActionMap == ShuttleMapping.Contrast)
                    {
                        DecreaseContrast();
                    }
                    else if (shuttleActionMap == ShuttleMapping.FilterBandwidth)
                    {
                        FilterBandWidthDown();
                    }
                    else if (shuttleActionMap == ShuttleMapping.Frequency)
                    {
                        FrequenecyDown();
                    }
                    else if (shuttleActionMap == ShuttleMapping.Offset)
                    {
                        DecreaseOffset();
                    }
                    else if (shuttleActionMap == ShuttleMapping.Range)
                    {
                        DecreaseRange();
                    }
                    else if (shuttleActionMap == ShuttleMapping.Squelch)
                    {
                        SquelchLevelDown();
                    }
                    else if (shuttleActionMap == ShuttleMapping.Volume)
                    {
                        DecreaseVolume();
                    }
                    else if (shuttleActionMap == ShuttleMapping.Zoom)
                    {
                        FFTZoomOut();
                    }

                    break;
                case ShuttleDirection.Right:
                    if (shuttleActionMap == ShuttleMapping.Contrast)
                    {
                        IncreaseContrast();
                    }
                    else if (shuttleActionMap == ShuttleMapping.FilterBandwidth)
                    {
                        FilterBandWidthUp();
                    }
                    else if (shuttleActionMap == ShuttleMapping.Frequency)
                    {
                        FrequenecyUp();
                    }
                    else if (shuttleActionMap == ShuttleMapping.Offset)
                    {
                        IncreaseOffset();
                    }
                    else if (shuttleActionMap == ShuttleMapping.Range)
                    {
                        IncreaseRange();
                    }
                    else if (shuttleActionMap == ShuttleMapping.Squelch)
                    {
                        SquelchLevelUp();
                    }
                    else if (shuttleActionMap == ShuttleMapping.Volume)
                    {
                        IncreaseVolume();
                    }
                    else if (shuttleActionMap == ShuttleMapping.Zoom)
                    {
                        FFTZoomIn();
                    }

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Zone 0 is the resting position. The minder's MaxCount becomes 3 in zone 0 and 100000 in
        /// any other zone, and is set before the zone is passed to the minder. The zone then sets
        /// the timer of the slot that sent it.
        /// </summary>
        private void Shuttle_ShuttleZoneChanged(object sender, ShuttleZoneEventArgs e)
        {
            if (e.Zone != 0)
            {
                shuttleStatus.MaxCount = 100000;
            }
            else
            {
                shuttleStatus.MaxCount = 3;
            }

            shuttleStatus.ShuttleZoneChanged(e.Zone);
            // A device number that is neither slot only updates the status and leaves both timers
            // unchanged.
            switch (e.DeviceNumber)
            {
                case DeviceNo.SHUTTLEPRIMARY:
                    PrimaryShuttleZoneChanged(e.Zone);
                    break;
                case DeviceNo.SHUTTLESECONDARY:
                    SecondaryShuttleZoneChanged(e.Zone);
                    break;
            }
        }

        /// <summary>
        /// A shuttle move only records the direction and selects the mapping. The value itself
        /// changes on timer ticks once a zone change enables that slot's timer.
        /// </summary>
        private void Shuttle_ShuttleMove(object sender, ShuttleMoveEventArgs e)
        {
            shuttleStatus.ShuttleMoveEvent(e);
            switch (e.DeviceNumber)
            {
                case DeviceNo.SHUTTLEPRIMARY:
                    // The direction is stored per slot, and the next tick of that slot's timer
                    // reads it.
                    primaryShuttleDirection = e.Direction;
                    ApplyPrimaryDeviceShuttleAction(e.Direction, e.Device);
                    break;
                case DeviceNo.SHUTTLESECONDARY:
                    secondaryShuttleDirection = e.Direction;
                    ApplySecondaryDeviceShuttleAction(e.Direction, e.Device);
                    break;
            }
        }

        /// <summary>
        /// A jog click acts at once, one step per event, without any timer.
        /// </summary>
        private void Shuttle_JogMove(object sender, JogEventArgs e)
        {
            shuttleStatus.JogMove(e);
            switch (e.DeviceNumber)
            {
                case DeviceNo.SHUTTLEPRIMARY:
                    ApplyPrimaryDeviceJogAction(e.Direction, e.Device);
                    break;
                case DeviceNo.SHUTTLESECONDARY:
                    ApplySecondaryDeviceJogAction(e.Direction, e.Device);
                    break;
            }
        }

        /// <summary>
        /// callingDevice must be set before the dispatch, because the shuttle and jog assignment
        /// actions read it to choose which slot's mapping to change.
        /// </summary>
        private void Shuttle_ButtonClick(object sender, ShuttleButtonClickEventArgs e)
        {
            callingDevice = e.DeviceNumber;
            shuttleStatus.ButtonEvent(e);
            switch (e.DeviceNumber)
            {
                case DeviceNo.SHUTTLEPRIMARY:
                    ApplyPrimaryDeviceButtonAction(e.ButtonNumber, e.Device);
                    break;
                case DeviceNo.SHUTTLESECONDARY:
                    ApplySecondaryDeviceButtonAction(e.ButtonNumber, e.Device);
                    break;
            }
        }

        /// <summary>
        /// Keeps mapping in step with the panel. A device change stores the new code and, once
        /// Initialize has finished, re-registers that slot. A step change copies the panel's step
        /// index or custom value, which GetCurrentFrequencyStep and GetCurrentFilterStep read on
        /// every step.
        /// </summary>
        private void MainControl_ShuttleControlPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "PrimaryDeviceChanged":
                    // The panel's DeviceType is stored as its numeric code; 1 and 3 are the codes
                    // RegisterDeviceFromMap turns into SHUTTLEXPRESS and SHUTTLEPRO2.
                    mapping.PrimaryDevice = (ushort)mainControl.PrimaryShuttleDevice;
                    if (!ingnoreRegistration)
                    {
                        RegisterDeviceFromMap(DeviceNo.SHUTTLEPRIMARY);
                    }

                    break;
                case "SecondaryDeviceChanged":
                    mapping.SecondaryDevice = (ushort)mainControl.SecondaryShuttleDevice;
                    if (!ingnoreRegistration)
                    {
                        RegisterDeviceFromMap(DeviceNo.SHUTTLESECONDARY);
                    }

                    break;
                case "PrimaryMappingRequested":
                    // Code 3 opens the editor used for SHUTTLEPRO2 mappings and code 1 the one
                    // used for SHUTTLEXPRESS. Any other code opens nothing.
                    if (mapping.PrimaryDevice == 3)
                    {
                        proMap.ShowMap(DeviceNo.SHUTTLEPRIMARY, mapping);
                    }

                    if (mapping.PrimaryDevice == 1)
                    {
                        expressMap.ShowMap(DeviceNo.SHUTTLEPRIMARY, mapping);
                    }

                    break;
                case "SecondaryMappingRequested":
                    if (mapping.SecondaryDevice == 3)
                    {
                        proMap.ShowMap(DeviceNo.SHUTTLESECONDARY, mapping);
                    }

                    if (mapping.SecondaryDevice == 1)
                    {
                        expressMap.ShowMap(DeviceNo.SHUTTLESECONDARY, mapping);
                    }

                    break;
                case "CustomFrequencyStep":
                    mapping.CustomFrequencyStep = mainControl.CustomFrequencyStep;
                    break;
                case "FrequencyStep":
                    mapping.FrequencyStep = mainControl.FrequencyStep;
                    break;
                case "CustomFilterStep":
                    mapping.CustomFilterStep = mainControl.CustomFilterStep;
                    break;
                case "FilterStep":
                    mapping.FilterStep = mainControl.FilterStep;
                    break;
                case "DebugEvent":
                    // Simulates a primary SHUTTLEXPRESS shuttle turned left into zone 3. The move
                    // selects the ExpressShuttle mapping, and the zone starts the primary timer at
                    // 300 ms, so the action repeats leftward until a zone-0 event or a window
                    // deactivation stops it.
                    Shuttle_ShuttleMove(this, new ShuttleMoveEventArgs(ShuttleDirection.Left, DeviceType.SHUTTLEXPRESS, DeviceNo.SHUTTLEPRIMARY));
                    Shuttle_ShuttleZoneChanged(this, new ShuttleZoneEventArgs(3, DeviceType.SHUTTLEXPRESS, DeviceNo.SHUTTLEPRIMARY));
                    break;
            }
        }

        /// <summary>
        /// Looks up the pressed button in the primary slot's settings. For SHUTTLEXPRESS only
        /// buttons 4 to 8 have mappings, and for SHUTTLEPRO2 buttons 0 to 14. Any other number or
        /// device type does nothing.
        /// </summary>
        private void ApplyPrimaryDeviceButtonAction(int buttonNumber, DeviceType device)
        {
            switch (device)
            {
                case DeviceType.SHUTTLEXPRESS:
                    if (buttonNumber == 4)
                    {
                        ButtonAction(mapping.PrimaryMapSettings.ExpressButton4);
                    }

                    if (buttonNumber == 5)
                    {
                        ButtonAction(mapping.PrimaryMapSettings.ExpressButton5);
                    }

                    if (buttonNumber == 6)
                    {
                        ButtonAction(mapping.PrimaryMapSettings.ExpressButton6);
                    }

                    if (buttonNumber == 7)
                    {
                        ButtonAction(mapping.PrimaryMapSettings.ExpressButton7);
                    }

                    if (buttonNumber == 8)
                    {
                        ButtonAction(mapping.PrimaryMapSettings.ExpressButton8);
                    }

                    break;
                case DeviceType.SHUTTLEPRO2:
                    if (buttonNumber == 0)
                    {
                        ButtonAction(mapping.PrimaryMapSettings.ProButton0);
                    }

                    if (buttonNumber == 1)
                    {
                        ButtonAction(mapping.PrimaryMapSettings.ProButton1);
                    }

                    if (buttonNumber == 2)
                    {
                        ButtonAction(mapping.PrimaryMapSettings.ProButton2);
                    }

                    if (buttonNumber == 3)
                    {
                        ButtonAction(mapping.PrimaryMapSettings.ProButton3);
                    }

                    if (buttonNumber == 4)
                    {
                        ButtonAction(mapping.PrimaryMapSettings.ProButton4);
                    }

                    if (buttonNumber == 5)
                    {
                        ButtonAction(mapping.PrimaryMapSettings.ProButton5);
                    }

                    if (buttonNumber == 6)
                    {
                        ButtonAction(mapping.PrimaryMapSettings.ProButton6);
                    }

                    if (buttonNumber == 7)
                    {
                        ButtonAction(mapping.PrimaryMapSettings.ProButton7);
                    }

                    if (buttonNumber == 8)
                    {
                        ButtonAction(mapping.PrimaryMapSettings.ProButton8);
                    }

                    if (buttonNumber == 9)
                    {
                        ButtonAction(mapping.PrimaryMapSettings.ProButton9);
                    }

                    if (buttonNumber == 10)
                    {
                        ButtonAction(mapping.PrimaryMapSettings.ProButton10);
                    }

                    if (buttonNumber == 11)
                    {
                        ButtonAction(mapping.PrimaryMapSettings.ProButton11);
                    }

                    if (buttonNumber == 12)
                    {
                        ButtonAction(mapping.PrimaryMapSettings.ProButton12);
                    }

                    if (buttonNumber == 13)
                    {
                        ButtonAction(mapping.PrimaryMapSettings.ProButton13);
                    }

                    if (buttonNumber == 14)
                    {
                        ButtonAction(mapping.PrimaryMapSettings.ProButton14);
                    }

                    break;
            }
        }

        /// <summary>
        /// Same lookup as the primary method but against SecondaryMapSettings.
        /// </summary>
        private void ApplySecondaryDeviceButtonAction(int buttonNumber, DeviceType device)
        {
            switch (device)
            {
                case DeviceType.SHUTTLEXPRESS:
                    if (buttonNumber == 4)
                    {
                        ButtonAction(mapping.SecondaryMapSettings.ExpressButton4);
                    }

                    if (buttonNumber == 5)
                    {
                        ButtonAction(mapping.SecondaryMapSettings.ExpressButton5);
                    }

                    if (buttonNumber == 6)
                    {
                        ButtonAction(mapping.SecondaryMapSettings.ExpressButton6);
                    }

                    if (buttonNumber == 7)
                    {
                        ButtonAction(mapping.SecondaryMapSettings.ExpressButton7);
                    }

                    if (buttonNumber == 8)
                    {
                        ButtonAction(mapping.SecondaryMapSettings.ExpressButton8);
                    }

                    break;
                case DeviceType.SHUTTLEPRO2:
                    if (buttonNumber == 0)
                    {
                        ButtonAction(mapping.SecondaryMapSettings.ProButton0);
                    }

                    if (buttonNumber == 1)
                    {
                        ButtonAction(mapping.SecondaryMapSettings.ProButton1);
                    }

                    if (buttonNumber == 2)
                    {
                        ButtonAction(mapping.SecondaryMapSettings.ProButton2);
                    }

                    if (buttonNumber == 3)
                    {
                        ButtonAction(mapping.SecondaryMapSettings.ProButton3);
                    }

                    if (buttonNumber == 4)
                    {
                        ButtonAction(mapping.SecondaryMapSettings.ProButton4);
                    }

                    if (buttonNumber == 5)
                    {
                        ButtonAction(mapping.SecondaryMapSettings.ProButton5);
                    }

                    if (buttonNumber == 6)
                    {
                        ButtonAction(mapping.SecondaryMapSettings.ProButton6);
                    }

                    if (buttonNumber == 7)
                    {
                        ButtonAction(mapping.SecondaryMapSettings.ProButton7);
                    }

                    if (buttonNumber == 8)
                    {
                        ButtonAction(mapping.SecondaryMapSettings.ProButton8);
                    }

                    if (buttonNumber == 9)
                    {
                        ButtonAction(mapping.SecondaryMapSettings.ProButton9);
                    }

                    if (buttonNumber == 10)
                    {
                        ButtonAction(mapping.SecondaryMapSettings.ProButton10);
                    }

                    if (buttonNumber == 11)
                    {
                        ButtonAction(mapping.SecondaryMapSettings.ProButton11);
                    }

                    if (buttonNumber == 12)
                    {
                        ButtonAction(mapping.SecondaryMapSettings.ProButton12);
                    }

                    if (buttonNumber == 13)
                    {
                        ButtonAction(mapping.SecondaryMapSettings.ProButton13);
                    }

                    if (buttonNumber == 14)
                    {
                        ButtonAction(mapping.SecondaryMapSettings.ProButton14);
                    }

                    break;
            }
        }

        /// <summary>
        /// Copies the device type's shuttle mapping into the shared shuttleActionMap, which the
        /// timer ticks then perform.
        /// </summary>
        private void ApplyPrimaryDeviceShuttleAction(ShuttleDirection direction, DeviceType device)
        {
            switch (device)
            {
                case DeviceType.SHUTTLEXPRESS:
                    ShuttleAction(mapping.PrimaryMapSettings.ExpressShuttle);
                    break;
                case DeviceType.SHUTTLEPRO2:
                    ShuttleAction(mapping.PrimaryMapSettings.ProShuttle);
                    break;
            }
        }

        /// <summary>
        /// Secondary counterpart; it writes the same shared shuttleActionMap, replacing whatever
        /// the primary slot last set.
        /// </summary>
        private void ApplySecondaryDeviceShuttleAction(ShuttleDirection direction, DeviceType device)
        {
            switch (device)
            {
                case DeviceType.SHUTTLEXPRESS:
                    ShuttleAction(mapping.SecondaryMapSettings.ExpressShuttle);
                    break;
                case DeviceType.SHUTTLEPRO2:
                    ShuttleAction(mapping.SecondaryMapSettings.ProShuttle);
                    break;
            }
        }

        /// <summary>
        /// Picks the jog mapping for the device type and performs one step in the jog's direction.
        /// </summary>
        private void ApplyPrimaryDeviceJogAction(JogDirection direction, DeviceType device)
        {
            switch (device)
            {
                case DeviceType.SHUTTLEXPRESS:
                    JogAction(direction, mapping.PrimaryMapSettings.ExpressJog);
                    break;
                case DeviceType.SHUTTLEPRO2:
                    JogAction(direction, mapping.PrimaryMapSettings.ProJog);
                    break;
            }
        }

        /// <summary>
        /// Same as the primary jog method but reads SecondaryMapSettings.
        /// </summary>
        private void ApplySecondaryDeviceJogAction(JogDirection direction, DeviceType device)
        {
            switch (device)
            {
                case DeviceType.SHUTTLEXPRESS:
                    JogAction(direction, mapping.SecondaryMapSettings.ExpressJog);
                    break;
                case DeviceType.SHUTTLEPRO2:
                    JogAction(direction, mapping.SecondaryMapSettings.ProJog);
                    break;
            }
        }

        /// <summary>
        /// Central dispatch for button mappings: value steps, detector modes, toggles, assignment
        /// cycling and band jumps. None and any value not listed do nothing.
        /// </summary>
        private void ButtonAction(ButtonMapping buttonMap)
        {
            switch (buttonMap)
            {
                case ButtonMapping.AMDetector:
                    AMDetector();
                    break;
                case ButtonMapping.ContrastDown:
                    DecreaseContrast();
                    break;
                case ButtonMapping.ContrastUp:
                    IncreaseContrast();
                    break;
                case ButtonMapping.CWDetector:
                    CWDetector();
                    break;
                case ButtonMapping.DecreaseFilterStep:
                    FilterStepDown();
                    break;
                case ButtonMapping.DecreaseFrequencyStep:
                    FrequencyStepDown();
                    break;
                case ButtonMapping.DecreaseVolume:
                    DecreaseVolume();
                    break;
                case ButtonMapping.DSBDetector:
                    DSBDetector();
                    break;
                case ButtonMapping.FFTZoomIn:
                    FFTZoomIn();
                    break;
                case ButtonMapping.FFTZoomOut:
                    FFTZoomOut();
                    break;
                case ButtonMapping.FilterBandWidthDown:
                    FilterBandWidthDown();
                    break;
                case ButtonMapping.FilterBandwidthUp:
                    FilterBandWidthUp();
                    break;
                case ButtonMapping.IncreaseFilterStep:
                    FilterStepUp();
                    break;
                case ButtonMapping.IncreaseFrequencyStep:
                    FrequencyStepUp();
                    break;
                case ButtonMapping.IncreaseVolume:
                    IncreaseVolume();
                    break;
                case ButtonMapping.LSBDetector:
                    LSBDetector();
                    break;
                case ButtonMapping.NFMDetector:
                    NFMDetector();
                    break;
                case ButtonMapping.None:
                    break;
                case ButtonMapping.OffsetDown:
                    DecreaseOffset();
                    break;
                case ButtonMapping.OffsetUp:
                    IncreaseOffset();
                    break;
                case ButtonMapping.RangeDown:
                    DecreaseRange();
                    break;
                case ButtonMapping.RangeUp:
                    IncreaseRange();
                    break;
                case ButtonMapping.RAWDetector:
                    RAWDetector();
                    break;
                case ButtonMapping.SquelchLevelDown:
                    SquelchLevelDown();
                    break;
                case ButtonMapping.SquelchLevelUp:
                    SquelchLevelUp();
                    break;
                case ButtonMapping.ToggleAGC:
                    ToggleAGC();
                    break;
                case ButtonMapping.ToggleFMStereo:
                    ToggleFMStereo();
                    break;
                case ButtonMapping.ToggleMarkPeaks:
                    ToggleMarkPeaks();
                    break;
                case ButtonMapping.ToggleMute:
                    ToggleMute();
                    break;
                case ButtonMapping.ToggleRadio:
                    ToggleRadio();
                    break;
                case ButtonMapping.ToggleSnapToGrid:
                    ToggleSnapToGrid();
                    break;
                case ButtonMapping.ToggleSquelch:
                    ToggleSquelch();
                    break;
                case ButtonMapping.ToggleSwapIQ:
                    ToggleSwapIQ();
                    break;
                case ButtonMapping.ToggleTimeMarkers:
                    ToggleTimeMarkers();
                    break;
                case ButtonMapping.USBDetector:
                    USBDetector();
                    break;
                case ButtonMapping.WFMDetector:
                    WFMDetector();
                    break;
                // These four change which function the shuttle or jog of the pressing device's
                // slot performs, and they depend on callingDevice.
                case ButtonMapping.ShuttleAssignmentDown:
                    ShuttleFunctionDown();
                    break;
                case ButtonMapping.ShuttleAssignmentUp:
                    ShuttleFunctionUp();
                    break;
                case ButtonMapping.JogAssignmentUp:
                    JogFunctionUp();
                    break;
                case ButtonMapping.JogAssignmentDown:
                    JogFunctionDown();
                    break;
                // Each band button tunes to a fixed start frequency chosen in SwitchBand.
                case ButtonMapping.Tune10m:
                    SwitchBand(Band._10m);
                    break;
                case ButtonMapping.Tune160m:
                    SwitchBand(Band._160m);
                    break;
                case ButtonMapping.Tune20m:
                    SwitchBand(Band._20m);
                    break;
                case ButtonMapping.Tune2m:
                    SwitchBand(Band._2m);
                    break;
                case ButtonMapping.Tune40m:
                    SwitchBand(Band._40m);
                    break;
                case ButtonMapping.Tune70cm:
                    SwitchBand(Band._70cm);
                    break;
                case ButtonMapping.Tune80m:
                    SwitchBand(Band._80m);
                    break;
                case ButtonMapping.TuneAirBand:
                    SwitchBand(Band.AirBand);
                    break;
                case ButtonMapping.TuneAMBroadcast:
                    SwitchBand(Band.AMBroadcast);
                    break;
                case ButtonMapping.TuneFMBroadcast:
                    SwitchBand(Band.FMBroadcast);
                    break;
            }
        }

        /// <summary>
        /// Only records the mapping; nothing changes until a timer tick reads it.
        /// </summary>
        private void ShuttleAction(ShuttleMapping shuttleMap)
        {
            shuttleActionMap = shuttleMap;
        }

        /// <summary>
        /// Left steps down and Right steps up; any other jog direction is ignored.
        /// </summary>
        private void JogAction(JogDirection direction, JogMapping jogMap)
        {
            switch (direction)
            {
                case JogDirection.Left:
                    JogDown(jogMap);
                    break;
                case JogDirection.Right:
                    JogUp(jogMap);
                    break;
            }
        }

        /// <summary>
        /// Performs one downward step of the jog mapping, where Zoom means zoom out; unlisted
        /// mappings do nothing.
        /// </summary>
        private void JogDown(JogMapping function)
        {
            switch (function)
            {
                case JogMapping.Contrast:
                    DecreaseContrast();
                    break;
                case JogMapping.FilterBandwidth:
                    FilterBandWidthDown();
                    break;
                case JogMapping.Frequency:
                    FrequenecyDown();
                    break;
                case JogMapping.Offset:
                    DecreaseOffset();
                    break;
                case JogMapping.Range:
                    DecreaseRange();
                    break;
                case JogMapping.Squelch:
                    SquelchLevelDown();
                    break;
                case JogMapping.Volume:
                    DecreaseVolume();
                    break;
                case JogMapping.Zoom:
                    FFTZoomOut();
                    break;
            }
        }

        /// <summary>
        /// Performs one upward step of the jog mapping, where Zoom means zoom in.
        /// </summary>
        private void JogUp(JogMapping function)
        {
            switch (function)
            {
                case JogMapping.Contrast:
                    IncreaseContrast();
                    break;
                case JogMapping.FilterBandwidth:
                    FilterBandWidthUp();
                    break;
                case JogMapping.Frequency:
                    FrequenecyUp();
                    break;
                case JogMapping.Offset:
                    IncreaseOffset();
                    break;
                case JogMapping.Range:
                    IncreaseRange();
                    break;
                case JogMapping.Squelch:
                    SquelchLevelUp();
                    break;
                case JogMapping.Volume:
                    IncreaseVolume();
                    break;
                case JogMapping.Zoom:
                    FFTZoomIn();
                    break;
            }
        }

        private void ToggleRadio()
        {
            // Starts the radio when it is stopped and stops it when it is playing, going by the
            // host's IsPlaying.
            if (sharpControl.IsPlaying)
            {
                sharpControl.StopRadio();
            }
            else
            {
                sharpControl.StartRadio();
            }
        }

        /// <summary>
        /// Maps the shuttle zone to the primary repeat period. Zone 0 stops the timer, zones 1 to 6
        /// give 420, 360, 300, 240, 180 and 60 ms, and zones 7 and 8 both give 10 ms. For example,
        /// zone 2 fires about 2.8 times a second and zone 6 about 16. Other zone numbers leave the
        /// timer unchanged.
        /// </summary>
        private void PrimaryShuttleZoneChanged(int zone)
        {
            switch (zone)
            {
                case 0:
                    primaryTimer.Enabled = false;
                    // The reset to 420 ms means the next enable starts at the slowest rate unless
                    // the zone sets another one.
                    primaryTimer.Interval = 420;
                    break;
                case 1:
                    primaryTimer.Enabled = true;
                    primaryTimer.Interval = 420;
                    break;
                case 2:
                    primaryTimer.Enabled = true;
                    primaryTimer.Interval = 360;
                    break;
                case 3:
                    primaryTimer.Enabled = true;
                    primaryTimer.Interval = 300;
                    break;
                case 4:
                    primaryTimer.Enabled = true;
                    primaryTimer.Interval = 240;
                    break;
                case 5:
                    primaryTimer.Enabled = true;
                    primaryTimer.Interval = 180;
                    break;
                case 6:
                    primaryTimer.Enabled = true;
                    primaryTimer.Interval = 60;
                    break;
                case 7:
                    primaryTimer.Enabled = true;
                    primaryTimer.Interval = 10;
                    break;
                case 8:
                    primaryTimer.Enabled = true;
                    primaryTimer.Interval = 10;
                    break;
            }
        }

        /// <summary>
        /// Same zone table for the secondary timer.
        /// </summary>
        private void SecondaryShuttleZoneChanged(int zone)
        {
            switch (zone)
            {
                case 0:
                    secondaryTimer.Enabled = false;
                    secondaryTimer.Interval = 420;
                    break;
                case 1:
                    secondaryTimer.Enabled = true;
                    secondaryTimer.Interval = 420;
                    break;
                case 2:
                    secondaryTimer.Enabled = true;
                    secondaryTimer.Interval = 360;
                    break;
                case 3:
                    secondaryTimer.Enabled = true;
                    secondaryTimer.Interval = 300;
                    break;
                case 4:
                    secondaryTimer.Enabled = true;
                    secondaryTimer.Interval = 240;
                    break;
                case 5:
                    secondaryTimer.Enabled = true;
                    secondaryTimer.Interval = 180;
                    break;
                case 6:
                    secondaryTimer.Enabled = true;
                    secondaryTimer.Interval = 60;
                    break;
                case 7:
                    secondaryTimer.Enabled = true;
                    secondaryTimer.Interval = 10;
                    break;
                case 8:
                    secondaryTimer.Enabled = true;
                    secondaryTimer.Interval = 10;
                    break;
            }
        }

        /// <summary>
        /// Each detector action sets DetectorType to one fixed mode, and that mode also gates the
        /// volume and squelch actions below.
        /// </summary>
        private void NFMDetector()
        {
            sharpControl.DetectorType = DetectorType.NFM;
        }

        private void AMDetector()
        {
            sharpControl.DetectorType = DetectorType.AM;
        }

        private void CWDetector()
        {
            sharpControl.DetectorType = DetectorType.CW;
        }

        private void DSBDetector()
        {
            sharpControl.DetectorType = DetectorType.DSB;
        }

        /// <summary>
        /// Zoom is kept within 0 to 50 here; at 50 further zoom-in steps do nothing.
        /// </summary>
        private void FFTZoomIn()
        {
            if (sharpControl.Zoom < 50)
            {
                sharpControl.Zoom++;
            }
        }

        /// <summary>
        /// At 0, further zoom-out steps do nothing.
        /// </summary>
        private void FFTZoomOut()
        {
            if (sharpControl.Zoom > 0)
            {
                sharpControl.Zoom--;
            }
        }

        /// <summary>
        /// Shrinks the bandwidth by the current filter step; for example, 10000 Hz with
        /// OneKiloHertz becomes 9000 Hz. Exceptions from the step lookup or the host's setter are
        /// swallowed, so a held shuttle or jog keeps running without an error surfacing.
        /// </summary>
        private void FilterBandWidthDown()
        {
            try
            {
                int stepSize = GetCurrentFilterStep();
                sharpControl.FilterBandwidth -= stepSize;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Widens the bandwidth by the current filter step, with the same swallowing of exceptions.
        /// </summary>
        private void FilterBandWidthUp()
        {
            try
            {
                int stepSize = GetCurrentFilterStep();
                sharpControl.FilterBandwidth += stepSize;
            }
            catch (Exception)
            {
            }
        }

        private void LSBDetector()
        {
            sharpControl.DetectorType = DetectorType.LSB;
        }

        private void RAWDetector()
        {
            sharpControl.DetectorType = DetectorType.RAW;
        }

        /// <summary>
        /// Squelch changes only while the detector is AM or NFM, in steps of 1 and never below 0.
        /// </summary>
        private void SquelchLevelDown()
        {
            DetectorType detectorType = sharpControl.DetectorType;
            if (detectorType == DetectorType.AM || detectorType == DetectorType.NFM)
            {
                if (sharpControl.SquelchThreshold > 0)
                {
                    sharpControl.SquelchThreshold--;
                }
            }
        }

        /// <summary>
        /// Same detector gate, with an upper limit of 100.
        /// </summary>
        private void SquelchLevelUp()
        {
            DetectorType detectorType = sharpControl.DetectorType;
            if (detectorType == DetectorType.AM || detectorType == DetectorType.NFM)
            {
                if (sharpControl.SquelchThreshold < 100)
                {
                    sharpControl.SquelchThreshold++;
                }
            }
        }

        /// <summary>
        /// Each toggle reads the current host flag and writes back its negation, so two presses
        /// restore the original state.
        /// </summary>
        private void ToggleAGC()
        {
            sharpControl.UseAgc = !sharpControl.UseAgc;
        }

        private void ToggleFMStereo()
        {
            sharpControl.FmStereo = !sharpControl.FmStereo;
        }

        private void ToggleMarkPeaks()
        {
            sharpControl.MarkPeaks = !sharpControl.MarkPeaks;
        }

        private void ToggleMute()
        {
            sharpControl.AudioIsMuted = !sharpControl.AudioIsMuted;
        }

        private void ToggleSnapToGrid()
        {
            sharpControl.SnapToGrid = !sharpControl.SnapToGrid;
        }

        private void ToggleSwapIQ()
        {
            sharpControl.SwapIq = !sharpControl.SwapIq;
        }

        private void ToggleSquelch()
        {
            sharpControl.SquelchEnabled = !sharpControl.SquelchEnabled;
        }

        private void ToggleTimeMarkers()
        {
            sharpControl.UseTimeMarkers = !sharpControl.UseTimeMarkers;
        }

        private void USBDetector()
        {
            sharpControl.DetectorType = DetectorType.USB;
        }

        private void WFMDetector()
        {
            sharpControl.DetectorType = DetectorType.WFM;
        }

        /// <summary>
        /// Volume moves in steps of 1 within 20 to 60 and never changes in RAW mode. For example,
        /// at 60 a further step up does nothing.
        /// </summary>
        private void IncreaseVolume()
        {
            if (sharpControl.DetectorType != DetectorType.RAW && sharpControl.AudioGain < 60)
            {
                sharpControl.AudioGain++;
            }
        }

        /// <summary>
        /// Same RAW gate, with a floor of 20.
        /// </summary>
        private void DecreaseVolume()
        {
            if (sharpControl.DetectorType != DetectorType.RAW && sharpControl.AudioGain > 20)
            {
                sharpControl.AudioGain--;
            }
        }

        /// <summary>
        /// Moves the tuned frequency by GetCurrentFrequencyStep; for example, 100,000,000 Hz with
        /// TenKiloHertz becomes 100,010,000 Hz. Exceptions from the lookup or from the host's
        /// setter are swallowed.
        /// </summary>
        private void FrequenecyUp()
        {
            try
            {
                int stepSize = GetCurrentFrequencyStep();
                sharpControl.Frequency += stepSize;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Moves the frequency down by the same step, with the same swallowing of exceptions.
        /// </summary>
        private void FrequenecyDown()
        {
            try
            {
                int stepSize = GetCurrentFrequencyStep();
                sharpControl.Frequency -= stepSize;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Raises the panel's frequency step index by one, with no upper limit here. The step in
        /// use is read from mapping, which the property-changed handler updates when the panel
        /// reports its FrequencyStep change.
        /// </summary>
        private void FrequencyStepUp()
        {
            try
            {
                mainControl.FrequencyStep++;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Lowers the index, but never below 0.
        /// </summary>
        private void FrequencyStepDown()
        {
            try
            {
                if (mainControl.FrequencyStep > 0)
                {
                    mainControl.FrequencyStep--;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same floor of 0 for the filter step index. It reaches mapping through the panel's
        /// FilterStep notification.
        /// </summary>
        private void FilterStepDown()
        {
            try
            {
                if (mainControl.FilterStep > 0)
                {
                    mainControl.FilterStep--;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Raises the filter step index with no upper limit here; exceptions from the panel are
        /// swallowed.
        /// </summary>
        private void FilterStepUp()
        {
            try
            {
                mainControl.FilterStep++;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The slider actions work through the keyboard. Each focuses the main window's slider and
        /// sends an arrow key, so the slider's own key handling moves it. Nothing happens when the
        /// slider was not found or the main window lacks focus, since keystrokes go to the focused
        /// window.
        /// </summary>
        private void IncreaseContrast()
        {
            if (contrastSlider != null)
            {
                if (frmMain.ContainsFocus)
                {
                    contrastSlider.Focus();
                    contrastSlider.Select();
                    // Send returns without waiting for the key to be processed, while the other
                    // slider actions use SendWait, which waits for it.
                    SendKeys.Send("{UP}");
                }
            }
        }

        /// <summary>
        /// Lowers contrast by sending the Down arrow to the contrast slider and waiting for it to
        /// be handled.
        /// </summary>
        private void DecreaseContrast()
        {
            if (contrastSlider != null && frmMain.ContainsFocus)
            {
                contrastSlider.Focus();
                contrastSlider.Select();
                SendKeys.SendWait("{DOWN}");
            }
        }

        /// <summary>
        /// Raises range by sending the Up arrow to the range slider, under the same null and focus
        /// guard.
        /// </summary>
        private void IncreaseRange()
        {
            if (rangeSlider != null && frmMain.ContainsFocus)
            {
                rangeSlider.Focus();
                rangeSlider.Select();
                SendKeys.SendWait("{UP}");
            }
        }

        /// <summary>
        /// Lowers range by sending the Down arrow to the range slider.
        /// </summary>
        private void DecreaseRange()
        {
            if (rangeSlider != null && frmMain.ContainsFocus)
            {
                rangeSlider.Focus();
                rangeSlider.Select();
                SendKeys.SendWait("{DOWN}");
            }
        }

        /// <summary>
        /// Raises offset by sending the Up arrow to the offset slider.
        /// </summary>
        private void IncreaseOffset()
        {
            if (offsetSlider != null && frmMain.ContainsFocus)
            {
                offsetSlider.Focus();
                offsetSlider.Select();
                SendKeys.SendWait("{UP}");
            }
        }

        /// <summary>
        /// Lowers offset by sending the Down arrow to the offset slider.
        /// </summary>
        private void DecreaseOffset()
        {
            if (offsetSlider != null && frmMain.ContainsFocus)
            {
                offsetSlider.Focus();
                offsetSlider.Select();
                SendKeys.SendWait("{DOWN}");
            }
        }

        /// <summary>
        /// Moves the shuttle function of the pressing slot to the next ShuttleMapping value and
        /// shows the new name as status. Device code 3 changes ProShuttle and code 1 changes
        /// ExpressShuttle; other codes change nothing. Exceptions are swallowed.
        /// </summary>
        private void ShuttleFunctionUp()
        {
            try
            {
                if (callingDevice == DeviceNo.SHUTTLEPRIMARY)
                {
                    if (mapping.PrimaryDevice == 3)
                    {
                        // Any value at or above Zoom wraps to Contrast, so the cycle runs through
                        // the numeric values from Contrast to Zoom. For example, Zoom followed by
                        // another press gives Contrast.
                        if (mapping.PrimaryMapSettings.ProShuttle >= ShuttleMapping.Zoom)
                        {
                            mapping.PrimaryMapSettings.ProShuttle = ShuttleMapping.Contrast;
                        }
                        else
                        {
                            PrimaryDeviceMapping primaryMapSettings = mapping.PrimaryMapSettings;
                            primaryMapSettings.ProShuttle++;
                        }

                        // The status text appends the enum value's name, so the user sees which
                        // function is now active.
                        shuttleStatus.SetCustomStatus("Primary Shuttle Function: " + mapping.PrimaryMapSettings.ProShuttle);
                    }

                    if (mapping.PrimaryDevice == 1)
                    {
                        if (mapping.PrimaryMapSettings.ExpressShuttle >= ShuttleMapping.Zoom)
                        {
                            mapping.PrimaryMapSettings.ExpressShuttle = ShuttleMapping.Contrast;
                        }
                        else
                        {
                            PrimaryDeviceMapping primaryMapSettings2 = mapping.PrimaryMapSettings;
                            primaryMapSettings2.ExpressShuttle++;
                        }

                        shuttleStatus.SetCustomStatus("Primary Shuttle Function: " + mapping.PrimaryMapSettings.ExpressShuttle);
                    }
                }

                // A primary press stops here; only a secondary press goes on to the secondary
                // settings.
                if (callingDevice != DeviceNo.SHUTTLESECONDARY)
                {
                    return;
                }

                if (mapping.SecondaryDevice == 3)
                {
                    if (mapping.SecondaryMapSettings.ProShuttle >= ShuttleMapping.Zoom)
                    {
                        mapping.SecondaryMapSettings.ProShuttle = ShuttleMapping.Contrast;
                    }
                    else
                    {
                        SecondaryDeviceMapping secondaryMapSettings = mapping.SecondaryMapSettings;
                        secondaryMapSettings.ProShuttle++;
                    }

                    shuttleStatus.SetCustomStatus("Secondary Shuttle Function: " + mapping.SecondaryMapSettings.ProShuttle);
                }

                if (mapping.SecondaryDevice == 1)
                {
                    if (mapping.SecondaryMapSettings.ExpressShuttle >= ShuttleMapping.Zoom)
                    {
                        mapping.SecondaryMapSettings.ExpressShuttle = ShuttleMapping.Contrast;
                    }
                    else
                    {
                        SecondaryDeviceMapping secondaryMapSettings2 = mapping.SecondaryMapSettings;
                        secondaryMapSettings2.ExpressShuttle++;
                    }

                    shuttleStatus.SetCustomStatus("Secondary Shuttle Function: " + mapping.SecondaryMapSettings.ExpressShuttle);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reverse cycle: a value at or below Contrast wraps to Zoom, and otherwise it steps back
        /// one value, with the same device-code rules and status text.
        /// </summary>
        private void ShuttleFunctionDown()
        {
            try
            {
                if (callingDevice == DeviceNo.SHUTTLEPRIMARY)
                {
                    if (mapping.PrimaryDevice == 3)
                    {
                        if (mapping.PrimaryMapSettings.ProShuttle <= ShuttleMapping.Contrast)
                        {
                            mapping.PrimaryMapSettings.ProShuttle = ShuttleMapping.Zoom;
                        }
                        else
                        {
                            PrimaryDeviceMapping primaryMapSettings = mapping.PrimaryMapSettings;
                            primaryMapSettings.ProShuttle--;
                        }

                        shuttleStatus.SetCustomStatus("Primary Shuttle Function: " + mapping.PrimaryMapSettings.ProShuttle);
                    }

                    if (mapping.PrimaryDevice == 1)
                    {
                        if (mapping.PrimaryMapSettings.ExpressShuttle <= ShuttleMapping.Contrast)
                        {
                            mapping.PrimaryMapSettings.ExpressShuttle = ShuttleMapping.Zoom;
                        }
                        else
                        {
                            PrimaryDeviceMapping primaryMapSettings2 = mapping.PrimaryMapSettings;
                            primaryMapSettings2.ExpressShuttle--;
                        }

                        shuttleStatus.SetCustomStatus("Primary Shuttle Function: " + mapping.PrimaryMapSettings.ExpressShuttle);
                    }
                }

                if (callingDevice != DeviceNo.SHUTTLESECONDARY)
                {
                    return;
                }

                if (mapping.SecondaryDevice == 3)
                {
                    if (mapping.SecondaryMapSettings.ProShuttle <= ShuttleMapping.Contrast)
                    {
                        mapping.SecondaryMapSettings.ProShuttle = ShuttleMapping.Zoom;
                    }
                    else
                    {
                        SecondaryDeviceMapping secondaryMapSettings = mapping.SecondaryMapSettings;
                        secondaryMapSettings.ProShuttle--;
                    }

                    shuttleStatus.SetCustomStatus("Secondary Shuttle Function: " + mapping.SecondaryMapSettings.ProShuttle);
                }

                if (mapping.SecondaryDevice == 1)
                {
                    if (mapping.SecondaryMapSettings.ExpressShuttle <= ShuttleMapping.Contrast)
                    {
                        mapping.SecondaryMapSettings.ExpressShuttle = ShuttleMapping.Zoom;
                    }
                    else
                    {
                        SecondaryDeviceMapping secondaryMapSettings2 = mapping.SecondaryMapSettings;
                        secondaryMapSettings2.ExpressShuttle--;
                    }

                    shuttleStatus.SetCustomStatus("Secondary Shuttle Function: " + mapping.SecondaryMapSettings.ExpressShuttle);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same cycling for the jog function over JogMapping, Contrast to Zoom, wrapping forward
        /// from Zoom to Contrast.
        /// </summary>
        private void JogFunctionUp()
        {
            try
            {
                if (callingDevice == DeviceNo.SHUTTLEPRIMARY)
                {
                    if (mapping.PrimaryDevice == 3)
                    {
                        if (mapping.PrimaryMapSettings.ProJog >= JogMapping.Zoom)
                        {
                            mapping.PrimaryMapSettings.ProJog = JogMapping.Contrast;
                        }
                        else
                        {
                            PrimaryDeviceMapping primaryMapSettings = mapping.PrimaryMapSettings;
                            primaryMapSettings.ProJog++;
                        }

                        shuttleStatus.SetCustomStatus("Primary Jog Function: " + mapping.PrimaryMapSettings.ProJog);
                    }

                    if (mapping.PrimaryDevice == 1)
                    {
                        if (mapping.PrimaryMapSettings.ExpressJog >= JogMapping.Zoom)
                        {
                            mapping.PrimaryMapSettings.ExpressJog = JogMapping.Contrast;
                        }
                        else
                        {
                            PrimaryDeviceMapping primaryMapSettings2 = mapping.PrimaryMapSettings;
                            primaryMapSettings2.ExpressJog++;
                        }

                        shuttleStatus.SetCustomStatus("Primary Jog Function: " + mapping.PrimaryMapSettings.ExpressJog);
                    }
                }

                if (callingDevice != DeviceNo.SHUTTLESECONDARY)
                {
                    return;
                }

                if (mapping.SecondaryDevice == 3)
                {
                    if (mapping.SecondaryMapSettings.ProJog >= JogMapping.Zoom)
                    {
                        mapping.SecondaryMapSettings.ProJog = JogMapping.Contrast;
                    }
                    else
                    {
                        SecondaryDeviceMapping secondaryMapSettings = mapping.SecondaryMapSettings;
                        secondaryMapSettings.ProJog++;
                    }

                    shuttleStatus.SetCustomStatus("Secondary Jog Function: " + mapping.SecondaryMapSettings.ProJog);
                }

                if (mapping.SecondaryDevice == 1)
                {
                    if (mapping.SecondaryMapSettings.ExpressJog >= JogMapping.Zoom)
                    {
                        mapping.SecondaryMapSettings.ExpressJog = JogMapping.Contrast;
                    }
                    else
                    {
                        SecondaryDeviceMapping secondaryMapSettings2 = mapping.SecondaryMapSettings;
                        secondaryMapSettings2.ExpressJog++;
                    }

                    shuttleStatus.SetCustomStatus("Secondary Jog Function: " + mapping.SecondaryMapSettings.ExpressJog);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reverse jog cycling: a value at or below Contrast wraps to Zoom, and otherwise it steps
        /// back one value.
        /// </summary>
        private void JogFunctionDown()
        {
            try
            {
                if (callingDevice == DeviceNo.SHUTTLEPRIMARY)
                {
                    if (mapping.PrimaryDevice == 3)
                    {
                        if (mapping.PrimaryMapSettings.ProJog <= JogMapping.Contrast)
                        {
                            mapping.PrimaryMapSettings.ProJog = JogMapping.Zoom;
                        }
                        else
                        {
                            PrimaryDeviceMapping primaryMapSettings = mapping.PrimaryMapSettings;
                            primaryMapSettings.ProJog--;
                        }

                        shuttleStatus.SetCustomStatus("Primary Jog Function: " + mapping.PrimaryMapSettings.ProJog);
                    }

                    if (mapping.PrimaryDevice == 1)
                    {
                        if (mapping.PrimaryMapSettings.ExpressJog <= JogMapping.Contrast)
                        {
                            mapping.PrimaryMapSettings.ExpressJog = JogMapping.Zoom;
                        }
                        else
                        {
                            PrimaryDeviceMapping primaryMapSettings2 = mapping.PrimaryMapSettings;
                            primaryMapSettings2.ExpressJog--;
                        }

                        shuttleStatus.SetCustomStatus("Primary Jog Function: " + mapping.PrimaryMapSettings.ExpressJog);
                    }
                }

                if (callingDevice != DeviceNo.SHUTTLESECONDARY)
                {
                    return;
                }

                if (mapping.SecondaryDevice == 3)
                {
                    if (mapping.SecondaryMapSettings.ProJog <= JogMapping.Contrast)
                    {
                        mapping.SecondaryMapSettings.ProJog = JogMapping.Zoom;
                    }
                    else
                    {
                        SecondaryDeviceMapping secondaryMapSettings = mapping.SecondaryMapSettings;
                        secondaryMapSettings.ProJog--;
                    }

                    shuttleStatus.SetCustomStatus("Secondary Jog Function: " + mapping.SecondaryMapSettings.ProJog);
                }

                if (mapping.SecondaryDevice == 1)
                {
                    if (mapping.SecondaryMapSettings.ExpressJog <= JogMapping.Contrast)
                    {
                        mapping.SecondaryMapSettings.ExpressJog = JogMapping.Zoom;
                    }
                    else
                    {
                        SecondaryDeviceMapping secondaryMapSettings2 = mapping.SecondaryMapSettings;
                        secondaryMapSettings2.ExpressJog--;
                    }

                    shuttleStatus.SetCustomStatus("Secondary Jog Function: " + mapping.SecondaryMapSettings.ExpressJog);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Jumps to a fixed start frequency in Hz for the band. For example, Band._40m tunes
        /// 7,000,000 Hz and Band.AirBand tunes 108,000,000 Hz. A Band value not listed leaves
        /// tuneFrequency at 0, which is then assigned. Exceptions from the host's setter are
        /// swallowed.
        /// </summary>
        private void SwitchBand(Band frequencyBand)
        {
            long tuneFrequency = 0L;
            switch (frequencyBand)
            {
                case Band.AirBand:
                    tuneFrequency = 108000000L;
                    break;
                case Band.AMBroadcast:
                    tuneFrequency = 540000L;
                    break;
                case Band.FMBroadcast:
                    tuneFrequency = 88000000L;
                    break;
                case Band._10m:
                    tuneFrequency = 28000000L;
                    break;
                case Band._160m:
                    tuneFrequency = 1800000L;
                    break;
                case Band._20m:
                    tuneFrequency = 14000000L;
                    break;
                case Band._2m:
                    tuneFrequency = 144000000L;
                    break;
                case Band._40m:
                    tuneFrequency = 7000000L;
                    break;
                case Band._70cm:
                    tuneFrequency = 430000000L;
                    break;
                case Band._80m:
                    tuneFrequency = 3500000L;
                    break;
            }

            try
            {
                sharpControl.Frequency = tuneFrequency;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Copies persisted values into the panel. It runs while ingnoreRegistration is true, so
        /// panel notifications caused by these writes cannot register devices early.
        /// </summary>
        private void LoadSettings()
        {
            // The stored code goes through ushort before becoming a DeviceType, which matches how
            // the handler stores it.
            mainControl.PrimaryShuttleDevice = (DeviceType)(ushort)mapping.PrimaryDevice;
            mainControl.SecondaryShuttleDevice = (DeviceType)(ushort)mapping.SecondaryDevice;
            mainControl.CustomFilterStep = mapping.CustomFilterStep;
            mainControl.FilterStep = mapping.FilterStep;
            mainControl.FrequencyStep = mapping.FrequencyStep;
            mainControl.CustomFrequencyStep = mapping.CustomFrequencyStep;
        }

        /// <summary>
        /// Persists mapping; Close is its only caller.
        /// </summary>
        private void SaveSettings()
        {
            mapping.SaveSettings();
        }

        /// <summary>
        /// Finds the FFT sliders by control name. It searches only top-level controls of frmMain
        /// named fftRangeTableLayoutPanel, and only their direct children. A match that is not a
        /// TrackBar makes the cast throw; the exception is swallowed, and any slider not yet
        /// assigned stays null.
        /// </summary>
        private void HookTrackBars()
        {
            try
            {
                foreach (System.Windows.Forms.Control control in frmMain.Controls)
                {
                    if (!(control.Name == "fftRangeTableLayoutPanel"))
                    {
                        continue;
                    }

                    System.Windows.Forms.Control.ControlCollection controls = control.Controls;
                    foreach (System.Windows.Forms.Control item in controls)
                    {
                        if (item.Name == "fftContrastTrackBar")
                        {
                            contrastSlider = (TrackBar)item;
                        }

                        if (item.Name == "fftOffsetTrackBar")
                        {
                            offsetSlider = (TrackBar)item;
                        }

                        if (item.Name == "fftRangeTrackBar")
                        {
                            rangeSlider = (TrackBar)item;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Turns the stored frequency step index into Hz. Custom uses CustomFrequencyStep, the
        /// fixed entries are powers of ten from 1 to 1,000,000,000, and UseSDRSharp takes the
        /// host's StepSize. Any other index gives 1; for example, HundredKiloHertz returns 100000.
        /// </summary>
        private int GetCurrentFrequencyStep()
        {
            int stepSize = 1;
            switch ((StepType)mapping.FrequencyStep)
            {
                case StepType.Custom:
                    stepSize = mapping.CustomFrequencyStep;
                    break;
                case StepType.OneHertz:
                    stepSize = 1;
                    break;
                case StepType.TenHertz:
                    stepSize = 10;
                    break;
                case StepType.HundredHertz:
                    stepSize = 100;
                    break;
                case StepType.OneKiloHertz:
                    stepSize = 1000;
                    break;
                case StepType.TenKiloHertz:
                    stepSize = 10000;
                    break;
                case StepType.HundredKiloHertz:
                    stepSize = 100000;
                    break;
                case StepType.OneMegaHertz:
                    stepSize = 1000000;
                    break;
                case StepType.TenMegaHertz:
                    stepSize = 10000000;
                    break;
                case StepType.HundredMegaHertz:
                    stepSize = 100000000;
                    break;
                case StepType.OneGigaHertz:
                    stepSize = 1000000000;
                    break;
                case StepType.UseSDRSharp:
                    stepSize = sharpControl.StepSize;
                    break;
            }

            return stepSize;
        }

        /// <summary>
        /// Uses the same table for the filter step, but UseSDRSharp is not among the cases, so it
        /// and any other unlisted index give 1.
        /// </summary>
        private int GetCurrentFilterStep()
        {
            int stepSize = 1;
            switch ((StepType)mapping.FilterStep)
            {
                case StepType.Custom:
                    stepSize = mapping.CustomFilterStep;
                    break;
                case StepType.OneHertz:
                    stepSize = 1;
                    break;
                case StepType.TenHertz:
                    stepSize = 10;
                    break;
                case StepType.HundredHertz:
                    stepSize = 100;
                    break;
                case StepType.OneKiloHertz:
                    stepSize = 1000;
                    break;
                case StepType.TenKiloHertz:
                    stepSize = 10000;
                    break;
                case StepType.HundredKiloHertz:
                    stepSize = 100000;
                    break;
                case StepType.OneMegaHertz:
                    stepSize = 1000000;
                    break;
                case StepType.TenMegaHertz:
                    stepSize = 10000000;
                    break;
                case StepType.HundredMegaHertz:
                    stepSize = 100000000;
                    break;
                case StepType.OneGigaHertz:
                    stepSize = 1000000000;
                    break;
            }

            return stepSize;
        }

        /// <summary>
        /// Registers the device type's callbacks on the primary slot and reports the outcome. A
        /// nonzero result counts as failure and calls the panel's UnregisterPrimaryDevice. The raw
        /// result is returned.
        /// </summary>
        private int RegisterPrimaryDevice(DeviceType device)
        {
            int registrationResult = 0;
            registrationResult = shuttle.RegisterCallBackGlobal(device, DeviceNo.SHUTTLEPRIMARY);
            ShowRegistrationResult(DeviceNo.SHUTTLEPRIMARY, registrationResult);
            if (registrationResult != 0)
            {
                mainControl.UnregisterPrimaryDevice();
            }

            return registrationResult;
        }

        /// <summary>
        /// Secondary counterpart; on a nonzero result it calls the panel's
        /// UnregisterSecondaryDevice.
        /// </summary>
        private int RegisterSecondaryDevice(DeviceType device)
        {
            int registrationResult = 0;
            registrationResult = shuttle.RegisterCallBackGlobal(device, DeviceNo.SHUTTLESECONDARY);
            ShowRegistrationResult(DeviceNo.SHUTTLESECONDARY, registrationResult);
            if (registrationResult != 0)
            {
                mainControl.UnregisterSecondaryDevice();
            }

            return registrationResult;
        }

        /// <summary>
        /// Re-registers one slot from its stored code. Both device types are unregistered first, so
        /// the slot never keeps a callback for the old type; then code 1 registers SHUTTLEXPRESS
        /// and code 3 registers SHUTTLEPRO2. Any other code leaves the slot with nothing
        /// registered.
        /// </summary>
        private void RegisterDeviceFromMap(DeviceNo deviceNumber)
        {
            switch (deviceNumber)
            {
                case DeviceNo.SHUTTLEPRIMARY:
                    UnregisterAllPrimaryDevices();
                    if (mapping.PrimaryDevice == 1)
                    {
                        RegisterPrimaryDevice(DeviceType.SHUTTLEXPRESS);
                    }

                    if (mapping.PrimaryDevice == 3)
                    {
                        RegisterPrimaryDevice(DeviceType.SHUTTLEPRO2);
                    }

                    break;
                case DeviceNo.SHUTTLESECONDARY:
                    UnregisterAllSecondaryDevices();
                    if (mapping.SecondaryDevice == 1)
                    {
                        RegisterSecondaryDevice(DeviceType.SHUTTLEXPRESS);
                    }

                    if (mapping.SecondaryDevice == 3)
                    {
                        RegisterSecondaryDevice(DeviceType.SHUTTLEPRO2);
                    }

                    break;
            }
        }

        /// <summary>
        /// Removes the primary-slot callback for one device type.
        /// </summary>
        private void UnregisterPrimaryDevice(DeviceType device)
        {
            shuttle.UnregisterCallBack(device, DeviceNo.SHUTTLEPRIMARY);
        }

        private void UnregisterSecondaryDevice(DeviceType device)
        {
            shuttle.UnregisterCallBack(device, DeviceNo.SHUTTLESECONDARY);
        }

        /// <summary>
        /// Unregisters both device types from the slot, whether or not either was registered.
        /// </summary>
        private void UnregisterAllPrimaryDevices()
        {
            UnregisterPrimaryDevice(DeviceType.SHUTTLEXPRESS);
            UnregisterPrimaryDevice(DeviceType.SHUTTLEPRO2);
        }

        private void UnregisterAllSecondaryDevices()
        {
            UnregisterSecondaryDevice(DeviceType.SHUTTLEXPRESS);
            UnregisterSecondaryDevice(DeviceType.SHUTTLEPRO2);
        }

        /// <summary>
        /// Clears both slots; Close calls it before saving.
        /// </summary>
        private void UnregisterAllDevices()
        {
            UnregisterAllPrimaryDevices();
            UnregisterAllSecondaryDevices();
        }

        /// <summary>
        /// Writes a status message for the registration result. The slot name appears in the
        /// already-registered, unknown-error and success messages. Result codes not listed write no
        /// status.
        /// </summary>
        private void ShowRegistrationResult(DeviceNo device, int registrationResult)
        {
            string deviceString = string.Empty;
            ErrorCode rr = (ErrorCode)registrationResult;
            switch (device)
            {
                case DeviceNo.SHUTTLEPRIMARY:
                    deviceString = "Primary";
                    break;
                case DeviceNo.SHUTTLESECONDARY:
                    deviceString = "Secondary";
                    break;
            }

            switch (rr)
            {
                case ErrorCode.SHUTTLESDK_ERRALREADYREGISTERED:
                    shuttleStatus.SetCustomStatus(deviceString + " 已注册");
                    break;
                case ErrorCode.SHUTTLESDK_ERRDRVNOTFOUND:
                    shuttleStatus.SetCustomStatus("驱动程序未安装！");
                    break;
                case ErrorCode.SHUTTLESDK_ERRPARAM:
                    shuttleStatus.SetCustomStatus("驱动程序遇到错误");
                    break;
                case ErrorCode.SHUTTLESDK_ERRREGNOTFOUND:
                    shuttleStatus.SetCustomStatus("未知错误！");
                    break;
                case ErrorCode.SHUTTLESDK_ERRUNKNOWN:
                    shuttleStatus.SetCustomStatus("注册时出错 " + deviceString);
                    break;
                case ErrorCode.SHUTTLESDK_OK:
                    shuttleStatus.SetCustomStatus(deviceString + " 设备注册正常");
                    break;
            }
        }

        /// <summary>
        /// Unregisters both slots first, then saves mapping, then detaches the device and panel
        /// handlers that Initialize attached.
        /// </summary>
        public void Close()
        {
            UnregisterAllDevices();
            SaveSettings();
            shuttle.ButtonClick -= Shuttle_ButtonClick;
            shuttle.JogMove -= Shuttle_JogMove;
            shuttle.ShuttleMove -= Shuttle_ShuttleMove;
            shuttle.ShuttleZoneChanged -= Shuttle_ShuttleZoneChanged;
            mainControl.ShuttleControlPropertyChanged -= MainControl_ShuttleControlPropertyChanged;
        }
    }
}
