/*
 * Builds a favorites and scanner control surface inside the receiver host window, and can also
 * insert a dashboard at the top of the host's main form. The constructor creates a stack of
 * labels, a row of three scanner buttons and an open button, all docked inside one fill surface,
 * and then starts a 100 ms UI timer. The scanner buttons forward left-button presses to a scanner
 * form, which exists only after the open button has run EnsureScannerForm. The dashboard method
 * finds the main form through its frequency control, adds a two-row host panel, runs a fixed
 * sequence of build, move, style and layout steps, and marks itself done only when every step has
 * finished. Most fields are state that other members of the class read and update across timer
 * ticks.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using SDRSharp.Common;

namespace SDRSharp.TortaNix
{
    internal sealed partial class TortaNixPanel : UserControl
    {
        /// <summary>
        /// Host control interface passed to the constructor; it is only stored here.
        /// </summary>
        private readonly ISharpControl _control;
        /// <summary>
        /// This is the Windows Forms timer, so TimerTick runs on the UI thread and can touch
        /// controls directly. Its interval is 100 ms.
        /// </summary>
        private readonly Timer _timer;
        private readonly Label _valueLabel;
        private readonly Label _scanStateLabel;
        private readonly Label _scanCurrentLabel;
        /// <summary>
        /// Null until EnsureScannerForm runs from the open button. Each scanner button handler
        /// checks for null, so pressing SUIVANT, REPRENDRE or STOP before the form is opened does
        /// nothing.
        /// </summary>
        private FavoritesScannerForm _scannerForm;
        private double _smoothed;
        private Panel _topPanel;
        private QuickToolsForm _topMeterWindow;
        private QuickToolsForm _favoriteInfoWindow;
        private readonly System.Collections.Generic.List<ModeLink> _modeLinks = new System.Collections.Generic.List<ModeLink>();
        private int _dxLevel = 2;
        private Label _favoriteInfoName;
        private Label _favoriteInfoMode;
        private CategoryIconControl _favoriteInfoIcon;
        private MeterBar _topMeter;
        private Label _topValue;
        private Label _topTitle;
        private Control _frequencyControl;
        private FrequencyColorOverlay _frequencyOverlay;
        private Form _mainForm;
        private int _receiverProbeTicks;
        private bool _styled;
        private int _styleTicks;
        private bool _iconApplied;
        private int _textTicks;
        private readonly System.Collections.Generic.List<ModernTrackBarSkin> _rightSliderSkins = new System.Collections.Generic.List<ModernTrackBarSkin>();
        private Panel _modeOverlay;
        private Control _modeHost;
        private ScanTimeline _mainTimeline;
        private Panel _favoritesSurface;
        private Panel _quickBar;
        private QuickToolsForm _quickWindow;
        private Button _quickFav;
        private Button _quickCw;
        private Button _quickTrad;
        private Button _quickDx;
        private Label _activeProfileLabel;
        private bool _dxSettingsCaptured;
        private int _dxSavedBandwidth;
        private int _dxSavedOrder;
        private object _dxSavedFilterType;
        private RichTextBox _cwStrip;
        private Panel _cwFrame;
        private Label _cwHeader;
        private Label _cwInfo;
        private Label _tradStrip;
        private Panel _cwActionsPanel;
        private Button _cwClearButton;
        private Button _cwSaveTextButton;
        private Button _cwRecordAudioButton;
        private System.IO.FileStream _cwAudioFile;
        /// <summary>
        /// Dedicated lock object for the audio recording state below. It is readonly, so every
        /// thread that locks it locks the same instance.
        /// </summary>
        private readonly object _cwAudioRecordSync = new object();
        private bool _cwAudioRecording;
        private long _cwAudioDataBytes;
        /// <summary>
        /// Starts at 48000 samples per second until something else sets it.
        /// </summary>
        private int _cwAudioSampleRate = 48000;
        private string _cwDecodeInputMode = "CW";
        private readonly System.Text.StringBuilder _cwCurrentWord = new System.Text.StringBuilder();
        private readonly System.Text.StringBuilder _cwDecoded = new System.Text.StringBuilder();
        private bool _cwVisible;
        private bool _tradVisible;
        private bool _dxAssist;
        /// <summary>
        /// Volatile, so a read on any thread sees the latest written value rather than a cached
        /// copy.
        /// </summary>
        private volatile int _cwDecoderSession;
        private bool _cwProfileCaptured;
        private object _cwSavedDetectorType;
        private object _cwSavedBandwidth;
        private object _cwSavedShift;
        private object _cwSavedSquelchEnabled;
        private RightControlsForm _rightControlsWindow;
        private bool _menusFrenchApplied;
        private Panel _dashboardHost;
        private Panel _dashboardRow1;
        private Panel _dashboardRow2;
        private Panel _dashIdentityCard;
        private Panel _dashFrequencyCard;
        private Panel _dashMeterCard;
        private Panel _dashFavoriteCard;
        private Panel _dashQuickCard;
        private Panel _dashBandCard;
        private Panel _dashClockCard;
        private Panel _dashActionsCard;
        private Label _dashBrandTitle;
        private Label _dashBrandVersion;
        private Label _dashReceiver;
        private Label _dashStep;
        private Label _dashBandValue;
        private Label _dashBandRange;
        private Label _dashClockTime;
        private Label _dashClockDate;
        private Label _dashFavoriteHeader;
        private DashboardBrandGlyph _dashBrandGlyph;
        private PictureBox _dashBrandPicture;
        private Control _nativeMenuButton;
        private Control _nativePlayStopButton;
        private Control _nativeAddButton;
        private Control _nativeConfigureButton;
        private Control _nativeMuteButton;
        private Control _nativeVolumeControl;
        /// <summary>
        /// These four dictionaries are keyed by control reference and keep an original image or
        /// image list beside a tinted one for the same control.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<Control, ImageList> _frequencyOriginalImageLists = new System.Collections.Generic.Dictionary<Control, ImageList>();
        private readonly System.Collections.Generic.Dictionary<Control, ImageList> _frequencyTintedImageLists = new System.Collections.Generic.Dictionary<Control, ImageList>();
        private readonly System.Collections.Generic.Dictionary<Control, Image> _frequencyOriginalImages = new System.Collections.Generic.Dictionary<Control, Image>();
        private readonly System.Collections.Generic.Dictionary<Control, Image> _frequencyTintedImages = new System.Collections.Generic.Dictionary<Control, Image>();
        private Panel _bar2VolumeCard;
        private Button _bar2ScanPlayButton;
        private Button _bar2ScanPauseButton;
        private Button _bar2BandButton;
        private Button _bar2ModeButton;
        private Button _bar2BandwidthButton;
        private Button _bar2GainButton;
        private Button _bar2RecordButton;
        private Button _bar2RecordFolderButton;
        private Panel _bar2RecordCard;
        private ContextMenuStrip _bar2BandMenu;
        private ContextMenuStrip _bar2ModeMenu;
        private ContextMenuStrip _bar2BandwidthMenu;
        private ContextMenuStrip _bar2GainMenu;
        private ContextMenuStrip _bar2LastAppClosedMenu;
        private int _bar2LastAppCloseTick;
        private bool _bar2Recording;
        private bool _bar2RecorderUnavailable;
        private DirectAudioRecorder _directRecorder;
        private VirtualCableAudioFeeder _virtualCableFeeder;
        private int _bar2RefreshTicks;

        /// <summary>
        /// Volatile for the same reason as the decoder session field: these flags can be read on a
        /// thread other than the one that writes them.
        /// </summary>
        private volatile bool _fldigiActive;
        private volatile bool _fldigiPollBusy;
        private bool _fldigiConfigured;
        private int _fldigiPollTicks;
        private int _fldigiConnectAttempts;
        private System.Diagnostics.Process _fldigiProcess;
        private string _fldigiExePath = string.Empty;
        private string _fldigiConfigDir = string.Empty;
        private const int FldigiXmlRpcPort = 7363;
        /// <summary>
        /// Starts at -1, which in a ComboBox means no selection.
        /// </summary>
        private int _fldigiFallbackSavedOutputIndex = -1;
        private string _fldigiFallbackSavedOutputText = string.Empty;
        private ComboBox _fldigiFallbackOutputCombo;
        private CableAudioMonitor _fldigiCableMonitor;
        private int _fldigiHideTicks;
        private int _fldigiCarrierCandidateHz = 700;
        private int _fldigiCarrierCandidateHits;
        private int _fldigiCarrierHz = 700;
        private int _fldigiCarrierLostTicks;
        private bool _fldigiGateWasOpen;
        private int _fldigiGateStatusTicks;

        private readonly System.Collections.Generic.List<Control> _dashboardContentRoots = new System.Collections.Generic.List<Control>();
        private bool _dashboardInitialized;
        private bool _dashboardReceiverProbed;
        /// <summary>
        /// Starts at -1, which no real control height can equal, so the first measured height
        /// always counts as a change.
        /// </summary>
        private int _waterfallLastHostHeight = -1;
        private bool _waterfallBalanced;
        private int _waterfallBalanceAttempts;
        private int _waterfallStableSamples;
        private int _dashboardClockTicks;
        private object _receiverIdentityDevice;
        /// <summary>
        /// IntPtr.Zero until a native receiver device handle is stored.
        /// </summary>
        private IntPtr _receiverIdentityHandle = IntPtr.Zero;
        private string _lastSamplingReceiverKind = string.Empty;
        private int _lastRequestedSamplingMode = -1;
        private int _lastQuickFavoriteState = -1;
        private string _dashboardReceiverText = string.Empty;
        private Color _lastVfoColor = Color.Empty;

        /// <summary>
        /// These rtlsdr imports use the Cdecl calling convention. The native side writes text into
        /// the StringBuilder arguments, so callers must give those buffers enough capacity before
        /// the call.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("rtlsdr.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern int rtlsdr_get_usb_strings(IntPtr device, System.Text.StringBuilder maker, System.Text.StringBuilder product, System.Text.StringBuilder serial);
        [System.Runtime.InteropServices.DllImport("rtlsdr.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern uint rtlsdr_get_device_count();
        [System.Runtime.InteropServices.DllImport("rtlsdr.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern int rtlsdr_get_device_usb_strings(uint index, System.Text.StringBuilder manufact, System.Text.StringBuilder product, System.Text.StringBuilder serial);
        /// <summary>
        /// EnumWindows calls back into managed code through an EnumWindowsProc delegate, which must
        /// stay referenced for the whole call.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        private static extern bool EnumWindows(EnumWindowsProc lpEnumFunc, IntPtr lParam);
        [System.Runtime.InteropServices.DllImport("user32.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);
        /// <summary>
        /// The nCmdShow value chooses how the window is shown or hidden.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        private string _lastReceiverTitle = string.Empty;
        private string _lastSideText = string.Empty;
        internal string CwInputFailure = string.Empty;
        internal readonly CwBridgeProbe CwProbe = new CwBridgeProbe();
        private int _lastControlCount = -1;
        private string _lastTopText = string.Empty;
        private long _cwProbeUiTicks;
        internal long CwLastInputTicks;
        private long _cwOpenedTicks;
        private bool _cwMissingReported;

        /// <summary>
        /// Builds every child control and starts the timer. The host interface is stored before
        /// anything else, but it is not used here.
        /// </summary>
        public TortaNixPanel(ISharpControl control)
        {
            _control = control;
            BackColor = FavoritesPanelDeep;
            ForeColor = Color.White;
            Padding = new Padding(5, 5, 14, 5);
            // The panel paints its own background through DrawFavoritesPanel on top of the deep
            // background color.
            this.Paint += DrawFavoritesPanel;
            MinimumSize = new Size(250, 164);

            Label title = new Label();
            title.Text = "NORVETEC • MES FAVORIS / SCANNER";
            title.ForeColor = Cyan;
            title.BackColor = FavoritesPanelDeep;
            title.Font = new Font(Font.FontFamily, 8.5f, FontStyle.Bold);
            title.Dock = DockStyle.Top;
            title.Height = 20;
            title.TextAlign = ContentAlignment.MiddleCenter;

            _scanStateLabel = new Label();
            _scanStateLabel.Text = "SCANNER INACTIF";
            _scanStateLabel.ForeColor = Color.FromArgb(140, 170, 190);
            _scanStateLabel.BackColor = FavoritesPanelDeep;
            _scanStateLabel.Dock = DockStyle.Top;
            _scanStateLabel.Height = 19;
            _scanStateLabel.TextAlign = ContentAlignment.MiddleCenter;
            _scanStateLabel.Font = new Font(Font.FontFamily, 9f, FontStyle.Bold);

            _scanCurrentLabel = new Label();
            _scanCurrentLabel.Text = "Prêt";
            _scanCurrentLabel.ForeColor = Color.White;
            _scanCurrentLabel.BackColor = FavoritesPanelDeep;
            _scanCurrentLabel.Dock = DockStyle.Top;
            _scanCurrentLabel.Height = 18;
            _scanCurrentLabel.TextAlign = ContentAlignment.MiddleCenter;

            Panel scanButtons = new Panel();
            scanButtons.Dock = DockStyle.Top;
            scanButtons.Height = 32;
            scanButtons.Margin = new Padding(0);
            scanButtons.Padding = new Padding(0);
            scanButtons.BackColor = FavoritesPanelDeep;

            Button next = ScannerButton("SUIVANT");
            Button resume = ScannerButton("REPRENDRE");
            Button stop = ScannerButton("STOP");
            next.AutoSize = false;
            resume.AutoSize = false;
            stop.AutoSize = false;
            next.Margin = new Padding(0);
            resume.Margin = new Padding(0);
            stop.Margin = new Padding(0);
            next.TextAlign = ContentAlignment.MiddleCenter;
            resume.TextAlign = ContentAlignment.MiddleCenter;
            stop.TextAlign = ContentAlignment.MiddleCenter;

            // REPRENDRE gets an empty Text and is drawn in its Paint handler. AccessibleName keeps
            // the word available to accessibility tools while nothing is in Text.
            resume.AccessibleName = "REPRENDRE";
            resume.Text = string.Empty;
            resume.Paint += delegate(object sender, PaintEventArgs e)
            {
                // Draws the word centered on one line with NoPadding, so the button's own text
                // padding does not crowd the word in a narrow third of the row.
                TextRenderer.DrawText(e.Graphics, "REPRENDRE",
                    resume.Font, resume.ClientRectangle, resume.ForeColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);
            };

            // The handlers react to MouseDown rather than Click, so a scanner action fires as soon
            // as the left button goes down. Other mouse buttons are ignored.
            next.MouseDown += delegate(object sender, MouseEventArgs e)
            {
                if (e.Button == MouseButtons.Left && _scannerForm != null)
                {
                    _scannerForm.NextFromPanel();
                }
            };
            resume.MouseDown += delegate(object sender, MouseEventArgs e)
            {
                if (e.Button == MouseButtons.Left && _scannerForm != null)
                {
                    _scannerForm.ResumeFromPanel();
                }
            };
            stop.MouseDown += delegate(object sender, MouseEventArgs e)
            {
                if (e.Button == MouseButtons.Left && _scannerForm != null)
                {
                    _scannerForm.StopFromPanel();
                }
            };

            scanButtons.Controls.Add(next);
            scanButtons.Controls.Add(resume);
            scanButtons.Controls.Add(stop);
            // Divides the row width into three nearly equal buttons separated by 2 px gaps. For a
            // row 250 px wide, available is 250 - 8 - 14 - 4 = 224, so the first two widths are 74
            // each and the last is 76. SUIVANT is then placed at 0 with width 82, REPRENDRE at 84
            // with width 74, and STOP at 160 with width 79.
            EventHandler layoutScanButtons = delegate(object sender, EventArgs args)
            {
                const int leftInset = 8;
                const int rightInset = 14;
                const int gap = 2;
                // Math.Max keeps available at 3 or more, so each third is at least 1 px wide even
                // when the panel is very narrow.
                int available = Math.Max(3, scanButtons.ClientSize.Width - leftInset - rightInset - gap * 2);
                int defaultWidth = available / 3;
                int defaultActionWidth = available / 3;
                int defaultFinalActionWidth = available - defaultWidth - defaultActionWidth;
                // Subtracting 2 from the height and using a top of 1 leaves a 1 px margin above
                // and below each button, with a height of at least 1.
                int controlHeight = Math.Max(1, scanButtons.ClientSize.Height - 2);
                int buttonTop = 1;
                // SUIVANT begins 8 px further left, at the row's left edge, and its width grows by
                // 8 to match. STOP gets 3 extra px on the right. With the example above it ends at
                // 239, 11 px short of the edge.
                next.SetBounds(leftInset - 8, buttonTop, defaultWidth + 8, controlHeight);
                resume.SetBounds(leftInset + defaultWidth + gap, buttonTop, defaultActionWidth, controlHeight);
                stop.SetBounds(leftInset + defaultWidth + gap + defaultActionWidth + gap, buttonTop, defaultFinalActionWidth + 3, controlHeight);
            };
            scanButtons.Resize += layoutScanButtons;
            // Called once here so the buttons have a position before the panel first raises
            // Resize.
            layoutScanButtons(scanButtons, EventArgs.Empty);

            _valueLabel = new Label();
            _valueLabel.Text = "Signal : --";
            _valueLabel.ForeColor = Color.White;
            _valueLabel.BackColor = FavoritesPanelDeep;
            _valueLabel.Dock = DockStyle.Top;
            _valueLabel.Height = 19;
            _valueLabel.Padding = new Padding(4, 0, 4, 0);
            _valueLabel.TextAlign = ContentAlignment.MiddleCenter;

            // The open button creates the scanner form on first use, shows it if hidden, then
            // makes it topmost and activates it.
            Button open = ScannerButton("OUVRIR MES FAVORIS / SCANNER");
            open.Dock = DockStyle.Top;
            open.Height = 30;
            open.AutoSize = false;
            open.MouseDown += delegate(object sender, MouseEventArgs e)
            {
                if (e.Button != MouseButtons.Left)
                {
                    return;
                }
                // Any exception while creating or showing the scanner form is swallowed, so a
                // failure leaves the panel working and the next press tries again.
                try
                {
                    EnsureScannerForm();
                    if (!_scannerForm.Visible)
                    {
                        _scannerForm.Show();
                    }
                    _scannerForm.TopMost = true;
                    _scannerForm.BringToFront();
                    _scannerForm.Activate();
                }
                catch { }
            };

            // Fills the panel, so the docked children below share its area and the border painted
            // by DrawSoftPanelBorder surrounds them.
            _favoritesSurface = new FlickerFreePanel();
            _favoritesSurface.Name = "LandeTecSurface";
            _favoritesSurface.Dock = DockStyle.Fill;
            _favoritesSurface.BackColor = FavoritesPanelDeep;
            _favoritesSurface.ForeColor = Color.White;
            _favoritesSurface.Padding = new Padding(2);
            _favoritesSurface.Paint += DrawSoftPanelBorder;
            // Windows Forms docks the control added last first. Because of that, the visual order
            // from top to bottom is the reverse of these Add calls: title, scan state, current
            // item, signal value, button row, then the open button at the bottom.
            _favoritesSurface.Controls.Add(open);
            _favoritesSurface.Controls.Add(scanButtons);
            _favoritesSurface.Controls.Add(_valueLabel);
            _favoritesSurface.Controls.Add(_scanCurrentLabel);
            _favoritesSurface.Controls.Add(_scanStateLabel);
            _favoritesSurface.Controls.Add(title);
            Controls.Add(_favoritesSurface);

            // The timer starts only after every label and button exists, so the first tick never
            // finds one of them still unassigned.
            Height = 164;
            _timer = new Timer();
            _timer.Interval = 100;
            _timer.Tick += TimerTick;
            _timer.Start();
        }

        /// <summary>
        /// Only stores the reference. It replaces any recorder set earlier.
        /// </summary>
        internal void AttachDirectRecorder(DirectAudioRecorder recorder)
        {
            _directRecorder = recorder;
        }

        /// <summary>
        /// Same as the recorder setter: the feeder reference is stored and any previous one is
        /// replaced.
        /// </summary>
        internal void AttachVirtualCableFeeder(VirtualCableAudioFeeder feeder)
        {
            _virtualCableFeeder = feeder;
        }

        /// <summary>
        /// Can be called repeatedly. It returns early only when a build has completed and its host
        /// panel is still alive. If the host has been disposed, the whole dashboard is built again.
        /// </summary>
        private void EnsureIntegratedDashboardFrame1()
        {
            if (_dashboardInitialized && _dashboardHost != null && !_dashboardHost.IsDisposed)
            {
                return;
            }

            try
            {
                // The main form and frequency control are found again only when either one is
                // missing or disposed. The search takes the first open form that contains a
                // control named vfoFrequencyEdit.
                if (_mainForm == null || _mainForm.IsDisposed || _frequencyControl == null || _frequencyControl.IsDisposed)
                {
                    foreach (Form candidateForm in System.Windows.Forms.Application.OpenForms)
                    {
                        if (candidateForm == null || candidateForm.IsDisposed)
                        {
                            continue;
                        }
                        Control candidateVfo = FindByName(candidateForm, "vfoFrequencyEdit");
                        if (candidateVfo != null)
                        {
                            _mainForm = candidateForm;
                            _frequencyControl = candidateVfo;
                            break;
                        }
                    }
                }

                // If no open form has that control, nothing is built and the initialized flag
                // stays false, so a later call can try again.
                if (_mainForm == null || _mainForm.IsDisposed || _frequencyControl == null || _frequencyControl.IsDisposed)
                {
                    return;
                }

                // Layout is suspended while many controls are added and moved. ResumeLayout is
                // called on both the success path and the failure path.
                _mainForm.SuspendLayout();
                try
                {
                    _mainForm.Text = "NORVETEC SDR — Version 3.0";
                }
                catch { }

                _dashboardHost = new FlickerFreePanel();
                _dashboardHost.Name = "NorvetecDashboardHost";
                _dashboardHost.BackColor = AppBackground;
                _dashboardHost.ForeColor = Color.White;
                // The host is at least 640 px wide and 162 px tall at the top-left of the form.
                // Anchoring to left and right makes it stretch when the form is resized.
                _dashboardHost.SetBounds(0, 0, Math.Max(640, _mainForm.ClientSize.Width), 162);
                _dashboardHost.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                _dashboardHost.Paint += DrawDashboardHost;
                // Each resize of the host runs LayoutIntegratedDashboard again. The same method
                // also runs once at the end of the build.
                _dashboardHost.Resize += delegate { LayoutIntegratedDashboard(); };

                _dashboardRow1 = new FlickerFreePanel();
                _dashboardRow1.Name = "NorvetecDashboardRow1";
                _dashboardRow1.BackColor = AppBackground;
                _dashboardRow1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

                _dashboardRow2 = new FlickerFreePanel();
                _dashboardRow2.Name = "NorvetecDashboardRow2Reserved";
                _dashboardRow2.BackColor = AppBackground;
                _dashboardRow2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                _dashboardRow2.Paint += DrawDashboardReservedRow;

                // Both rows must exist before CreateDashboardFrame1Cards, because
                // CreateDashboardCard adds each card to row 1.
                _dashboardHost.Controls.Add(_dashboardRow2);
                _dashboardHost.Controls.Add(_dashboardRow1);
                _mainForm.Controls.Add(_dashboardHost);
                // BringToFront puts the host above the form's existing controls. It is called
                // again after layout resumes so it stays on top.
                _dashboardHost.BringToFront();

                // Order matters here: cards are created first, then native controls are moved into
                // them, then the second row is created and styled. After that, the main content is
                // pushed down, the old top hosts and windows are removed, and the final layout
                // runs.
                CreateDashboardFrame1Cards();
                MoveNativeControlsIntoDashboard();
                CreateDashboardFrame2Controls();
                StyleNativeDashboardRow2Controls();
                ReserveMainContentForDashboard();
                HideLegacyTopPluginHosts();
                CloseLegacyTopWindows();
                LayoutIntegratedDashboard();
                try
                {
                    // BeginInvoke queues the spectrum and waterfall balancing on the message loop.
                    // It therefore runs after this method returns and the resumed layout has
                    // settled, not in the middle of the build.
                    _mainForm.BeginInvoke((MethodInvoker)delegate { BalanceSpectrumWaterfallHeight(); });
                }
                catch { }
                try
                {
                    // When the receiver source selection changes, the probed flag and cached
                    // receiver text are cleared and the receiver display is refreshed with the
                    // force argument set.
                    Control receiverCombo2 = FindByName(_mainForm, "iqSourceComboBox");
                    if (receiverCombo2 is System.Windows.Forms.ComboBox)
                    {
                        ((System.Windows.Forms.ComboBox)receiverCombo2).SelectedIndexChanged += delegate
                        {
                            _dashboardReceiverProbed = false;
                            _dashboardReceiverText = string.Empty;
                            RefreshDashboardReceiver(true);
                        };
                    }
                }
                catch { }
                // Fills in the receiver and static dashboard values once, before the build is
                // marked complete.
                RefreshDashboardReceiver(true);
                UpdateDashboardStaticValues();

                // The flag is set only after every step has succeeded. If any step throws, the
                // flag stays false and the next call rebuilds from scratch.
                _dashboardInitialized = true;
                _mainForm.ResumeLayout(true);
                _mainForm.PerformLayout();
                _dashboardHost.BringToFront();
            }
            catch (Exception ex)
            {
                // On failure the exception is written to the debug output, the half-built host is
                // taken off the form, and the field is cleared. This lets the early-return guard
                // allow a fresh build next time.
                System.Diagnostics.Debug.WriteLine(ex);
                try
                {
                    if (_mainForm != null && _dashboardHost != null && _mainForm.Controls.Contains(_dashboardHost))
                    {
                        _mainForm.Controls.Remove(_dashboardHost);
                    }
                    _dashboardHost = null;
                }
                catch { }
                try
                {
                    // Resumes layout on the failure path as well, so the form does not stay
                    // suspended after an exception.
                    if (_mainForm != null)
                    {
                        _mainForm.ResumeLayout(true);
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Creates a card on row 1, which must already exist, and returns it. DrawDashboardCard
        /// paints the card's appearance.
        /// </summary>
        private Panel CreateDashboardCard(string name)
        {
            FlickerFreePanel panel = new FlickerFreePanel();
            panel.Name = name;
            panel.BackColor = PanelMidnight;
            panel.ForeColor = Color.White;
            panel.Paint += DrawDashboardCard;
            _dashboardRow1.Controls.Add(panel);
            return panel;
        }

        /// <summary>
        /// Builds a label in the panel's own font family with the given size and style. The label
        /// is not added to any parent here, so the caller must place it. The transparent background
        /// lets the card's painting show through, and AutoEllipsis shortens text that does not fit.
        /// </summary>
        private Label DashboardLabel(string text, float size, FontStyle style, Color color, ContentAlignment align)
        {
            Label label = new Label();
            label.Text = text;
            label.BackColor = Color.Transparent;
            label.ForeColor = color;
            label.Font = new Font(Font.FontFamily, size, style);
            label.TextAlign = align;
            label.AutoEllipsis = true;
            return label;
        }
    }
}
