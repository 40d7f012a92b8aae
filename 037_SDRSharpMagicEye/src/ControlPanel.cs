/*
 * Draws a signal-strength graphic, driven by the host's VisualSNR, in the top-left corner of the
 * host's spectrum display, and provides the panel that picks its style, size and beam opacity. The
 * constructor hooks the spectrum custom-paint events, then restores saved settings, resetting any
 * value that falls outside its control's range. On each foreground custom paint, the handler may
 * first step the meter needle state (strengthOld, anglePoint) toward the strength left by the
 * previous paint. PaintBand then reads the signal again and redraws the chosen style. The type,
 * size, Beam and checkbox handlers call _control.Perform and save the new value.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;

using SDRSharp.Common;
using SDRSharp.PanView;
using SDRSharp.Radio;

using System.ComponentModel;

namespace SDRSharp.MagicEye
{
    /// <summary>
    /// A user control hosted by the radio application. Every style is redrawn from scratch on each
    /// paint, using the current signal plus the needle state kept in anglePoint, angleOldPoint and
    /// strengthOld, which persists between paints.
    /// </summary>
    [DesignTimeVisible(true)]
    [Category("SDRSharp")]
    [Description("Magic Eye Plugin")]
    public class ControlPanel : UserControl
    {
        /// <summary>
        /// Read once from the plugin.magiceye.debug setting in the constructor. When true, the SNR
        /// checkbox is shown, and unchecking it lets the trackBar1 slider replace the live signal
        /// and turns on the centre cross and the numeric readouts.
        /// </summary>
        private bool magiceyedebug = false;
        /// <summary>
        /// Value shared by the two paint steps. PaintBand overwrites it on every playing paint:
        /// clamped to 1..100 and rescaled per style, or set to 10.6 times the SNR for the meters.
        /// The custom-paint handler reads it on the next paint to move the needle.
        /// </summary>
        private int strength = 0;
        /// <summary>
        /// Used only by the four-sector style at index 6, where it is 55/65 of the clamped value
        /// and drives the gaps at the top and bottom.
        /// </summary>
        private int strength2 = 0;
        /// <summary>
        /// Used by the styles at indices 11 to 13; it is computed straight from VisualSNR divided
        /// by 3 or 4, without the 1..100 clamp, and sets pie sweeps in degrees.
        /// </summary>
        private float strength3 = 0;
        private ISharpControl _control;
        /// <summary>
        /// End points of the debug cross. Most styles set a vertical and a horizontal line through
        /// their centre. PaintBand resets these to the origin first, so index 0, and index 2
        /// outside debug mode, leave a zero-length cross.
        /// </summary>
        private Point hpointx1;
        private Point hpointy2;
        private Point vpointx1;
        private Point vpointy2;
        /// <summary>
        /// Bottom-left and bottom-right corners of the arch-shaped clip outline built by the styles
        /// at indices 11 to 13.
        /// </summary>
        private Point pointy2;
        private Point pointx2;
        /// <summary>
        /// Needle direction in GDI+ degrees: clockwise from the positive x axis, with y pointing
        /// down. The handler keeps it between 218 and 322, so the needle sweeps 104 degrees across
        /// the top of the dial and points straight up at 270.
        /// </summary>
        float anglePoint = 218; // Needle initial  S-meter at zero setting
        /// <summary>
        /// Angle after the previous step. Each step adds to this value instead of recomputing it
        /// from strength, so the needle position is the sum of all past increments.
        /// </summary>
        float angleOldPoint = 218; // Needle initial  S-meter at zero setting
        /// <summary>
        /// Needle progress counter, in the same units as 4 × strength. The handler moves it by 10
        /// or 40 per paint toward that target.
        /// </summary>
        int strengthOld = 0;
        /// <summary>
        /// Centre of the graphic for the styles that assign it. The meter styles also use it to
        /// place their debug text.
        /// </summary>
        private Point eyeCenter;
        /// <summary>
        /// Handler attached to the host's PropertyChanged event in the constructor; only this class
        /// can assign it.
        /// </summary>
        public PropertyChangedEventHandler controlInterface_PropertyChanged { get; private set; }

        private ComboBox MagicEyeTypecomboBox1;
        private TrackBar MagicEyeSizetrackBar1;
        private Label labelEyeType;
        private Label labelEyeSize;
        private TrackBar TransparencytrackBar;
        private Label labelTransparency;
        private LinkLabel VersionlinkLabel1;
        /// <summary>
        /// Debug slider with range 0..100. When debug mode is on and the SNR box is cleared, its
        /// value is used in place of VisualSNR.
        /// </summary>
        private TrackBar trackBar1;
        private Label label1;
        private Label label2;
        private Label label3;
        /// <summary>
        /// Visible only for the two meter styles. When checked, the handler steps the needle even
        /// when the gap to the target is under 10 units.
        /// </summary>
        private CheckBox checkBoxSensitivity;
        /// <summary>
        /// Visible only for the two meter styles. When checked, a dark strip and a dark disc are
        /// painted over the lower part of the dial.
        /// </summary>
        private CheckBox checkBoxSNRPanel;
        private Label label4;
        /// <summary>
        /// Debug-only switch, checked at start. Checked means the live VisualSNR drives the
        /// display; unchecked means trackBar1 does, and the debug slider and labels are shown.
        /// </summary>
        private CheckBox signalDBGCHKBox;

        private string version = Application.ProductVersion;

        /// <summary>
        /// Designer container released in Dispose. InitializeComponent never assigns it.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Builds the controls, then hooks the host before any setting is applied. Assigning
        /// SelectedIndex, and setting checkBoxSNRPanel.Checked from its unchecked designer state,
        /// raises change events whose handlers call _control.Perform and save the setting. That is
        /// why _control must already be set at that point.
        /// </summary>
        public ControlPanel(ISharpControl control)
        {
            InitializeComponent();

            _control = control;
            // Both events come from the host's spectrum view. Only the foreground one draws
            // anything, through the custom-paint handler and PaintBand.
            _control.SpectrumAnalyzerCustomPaint += controlInterface_CustomPaintHandler;
            _control.SpectrumAnalyzerBackgroundCustomPaint += controlInterface_BackgroundCustomPaintHandler;
            _control.PropertyChanged += controlInterface_PropertyChanged;

            // Get versioning to display:
            AssemblyName assemblyName = new AssemblyName(Assembly.GetExecutingAssembly().FullName);
            // Shows only the first two parts of this assembly's version number.
            VersionlinkLabel1.Text = "Ver. " + assemblyName.Version.Major + "." + assemblyName.Version.Minor;

            magiceyedebug = Utils.GetBooleanSetting("plugin.magiceye.debug", false);
            checkBoxSensitivity.Checked = Utils.GetBooleanSetting("plugin.magiceye.sensitivity", false);
            checkBoxSNRPanel.Checked = Utils.GetBooleanSetting("plugin.magiceye.snrpanel", true);

            // The type index must name one of the 16 list entries (0..15). Any other value falls
            // back to 1 and is saved back, so the bad value is not read again on the next start.
            int eyetype = Utils.GetIntSetting("plugin.magiceye.type", 1);
            if ((eyetype < 0) || (eyetype >= MagicEyeTypecomboBox1.Items.Count))
            {
                eyetype = 1;
                Utils.SaveSetting("plugin.magiceye.type", eyetype);
            }
            // Size and opacity are checked against the same bounds as their track bars (3..16 and
            // 25..255). Assigning an out-of-range Value to a TrackBar throws
            // ArgumentOutOfRangeException, so the check has to come before the assignment.
            int eyesize = Utils.GetIntSetting("plugin.magiceye.size", 7);
            if ((eyesize < 3) || (eyesize > 16))
            {
                eyesize = 7;
                Utils.SaveSetting("plugin.magiceye.size", eyesize);
            }
            int eyetransparency = Utils.GetIntSetting("plugin.magiceye.transparency", 190);
            if ((eyetransparency < 25) || (eyetransparency > 255))
            {
                eyetransparency = 190;
                Utils.SaveSetting("plugin.magiceye.transparency", eyetransparency);
            }

            // Setting Value in code does not raise TrackBar.Scroll, so restoring size and opacity
            // saves nothing. Setting SelectedIndex does raise SelectedIndexChanged, which also
            // sets which sliders and checkboxes are visible for the chosen style.
            MagicEyeTypecomboBox1.SelectedIndex = eyetype;
            MagicEyeSizetrackBar1.Value = eyesize;
            TransparencytrackBar.Value = eyetransparency;

            // The debug slider starts at 25, so with the SNR box cleared the graphic shows 25
            // until the slider is moved.
            trackBar1.Value = 25;
            // The SNR checkbox is the only debug control made visible here; PaintBand shows or
            // hides the slider and labels on each paint.
            signalDBGCHKBox.Visible = magiceyedebug;
        }

        // *******rotate from center ********
        private Matrix RotateAroundPoint(float angle, Point center)
        {
            // Returns a new transform that rotates drawing by angle degrees about center,
            // clockwise on screen. The meter styles assign it to the wheel bitmap's Graphics so
            // the wheel image turns about that bitmap's middle.
            Matrix matrixRotate = new Matrix();
            matrixRotate.RotateAt(angle, center);
            return matrixRotate;
        }

        /// <summary>
        /// Reads an embedded image whose manifest name is this type's namespace plus name, and
        /// returns a copy. GDI+ needs the source stream to stay open for the lifetime of a
        /// stream-based Bitmap, so copying lets both the stream and the first Bitmap be disposed on
        /// return. The caller owns the result; the meter styles dispose each one after drawing. If
        /// no resource matches, the stream is null and the Bitmap constructor throws.
        /// </summary>
        private Bitmap LoadResourceBitmap(string name)
        {
            using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream(GetType(), name))
            using (Bitmap b = new Bitmap(s))
                return new Bitmap(b);
        }

        /// <summary>
        /// Draws the selected style straight onto the spectrum Graphics near (32, 32), and only
        /// while the host is playing. It first turns VisualSNR, or the debug slider, into an
        /// integer strength from 1 to 100. Each case then rescales that to its own angle, length or
        /// radius range and paints back to front: backing plate, dim beam, bright overlap, then a
        /// dark centre cover. The more complex styles compose into a clipped off-screen bitmap and
        /// draw it at (0, 0).
        /// </summary>
        private void PaintBand(SpectrumAnalyzer spectrum, Graphics g)
        {
            if (_control.IsPlaying)
            {
                // Scratch rectangles reused by the cases; each case sets only the ones it needs.
                Rectangle rect = new Rectangle();
                Rectangle rectangle2 = new Rectangle();
                Rectangle rectangle3 = new Rectangle();
                Rectangle rectangle4 = new Rectangle();
                Rectangle rectangle5 = new Rectangle();
                Rectangle rectangle6 = new Rectangle();
                Rectangle rectangle2b = new Rectangle();
                Rectangle rectangle3b = new Rectangle();
                Rectangle rectangle5b = new Rectangle();

                // Set once for the whole draw so pie and ellipse edges are antialiased.
                g.SmoothingMode = SmoothingMode.HighQuality;

                // ***** Layout of specific basic lines ******
                hpointx1 = new Point();
                hpointy2 = new Point();
                vpointx1 = new Point();
                vpointy2 = new Point();
                // Pens shared by the debug cross (lpen) and by the three needle strokes and debug
                // outlines of the other styles.
                Pen lpen = new Pen(Color.DarkSeaGreen);
                Pen redPen = new Pen(Color.FromArgb(255, 0, 0), 1);
                Pen redMaxPen = new Pen(Color.FromArgb(255, 0, 0), 2);
                Pen lowBold = new Pen(Color.FromArgb(40, 40, 40), 3);
                Pen slideBold = new Pen(Color.FromArgb(200, 200, 200), 2);

                // Beam alpha from 25 to 255, taken from the Beam slider. The backing plates and
                // centre covers use fixed colours that ignore it.
                int eyetransparency = TransparencytrackBar.Value;
                // Rounding to two places and then casting truncates, so an SNR of 37.9 becomes 37.
                // The checks below then raise anything at or below zero to 1 and cap anything
                // above 100 at 100.
                strength = (int)Math.Round(_control.VisualSNR,2);
                // With the debug SNR box cleared, the slider value replaces the live reading
                // before clamping.
                if (magiceyedebug)
                {
                    if (!signalDBGCHKBox.Checked)
                        strength = trackBar1.Value;
                }
                if (magiceyedebug)
                {
                    label2.Text = trackBar1.Value.ToString();
                }
                // The clamp gives every style's scale factor a bounded input. The meters and the
                // styles at indices 11 to 13 recompute their own value from VisualSNR and bypass
                // it.
                if (strength <= 0)
                {
                    strength = 1;
                }
                if (strength >= 100)
                {
                    strength = 100;

                }

                // Each case number is the position of its entry in the type list. Index 0 draws
                // nothing but still reaches the debug-control handling below.
                switch (MagicEyeTypecomboBox1.SelectedIndex)
                {
                    case 0: // off
                        break;
                    case 1:   // EM4 series
                        // Scales 1..100 to 1..150 with integer arithmetic; for example, 65 becomes
                        // 98. The result is each beam's half-width in degrees.
                        strength = (int)(strength * 98 / 65);

                        // Sizes 3..16 give diameters of 56..160 pixels. At the default size 7 the
                        // disc is 88 wide and centred at (76, 76), with a 44-pixel centre cover
                        // and a 93-pixel backing plate.
                        int diameter = 32 + 8 * MagicEyeSizetrackBar1.Value;
                        eyeCenter.X = 32 + diameter / 2;
                        eyeCenter.Y = 32 + diameter / 2;

                        int diameter50 = diameter * 4 / 8;
                        int diameter100 = diameter * 16 / 15;

                        Color backColor = Color.FromArgb(eyetransparency, 80, 255, 128); //green
                        Color plateColor = Color.FromArgb(60, 60, 60);   // define background plate
                        Color softDarkColor = Color.FromArgb(eyetransparency, 50, 50, 50);
                        Color lightColor = Color.FromArgb(eyetransparency, 128, 128, 128);
                        Color beamColor = Color.FromArgb(eyetransparency, 0, 160, 0);

                        Brush magicBeam = new SolidBrush(beamColor);
                        Brush magicGreen = new SolidBrush(backColor);
                        Brush magicGrey = new SolidBrush(plateColor);
                        Brush magicDark = new SolidBrush(softDarkColor);
                        Brush magicDark2 = new SolidBrush(softDarkColor);
                        Brush magicDark3 = new SolidBrush(softDarkColor);
                        Brush lightBrush = new SolidBrush(lightColor);
                        Brush lightBrush2 = new SolidBrush(lightColor);


                        // ****** rect. incapsulate the dark Circle
                        rect.X = eyeCenter.X - (diameter / 2);
                        rect.Y = eyeCenter.Y - (diameter / 2);
                        rect.Width = diameter;
                        rect.Height = diameter;

                        hpointx1 = new Point(eyeCenter.X, rect.Y);
                        hpointy2 = new Point(eyeCenter.X, rect.Y + diameter);
                        vpointx1 = new Point(rect.X, eyeCenter.Y);
                        vpointy2 = new Point(rect.X + diameter, eyeCenter.Y);
                        // - ********** rect Green and dark slice**************

                        // ******* define grey soft plate under the structures
                        g.FillEllipse(magicDark2, eyeCenter.X - (diameter100 / 2), eyeCenter.Y - (diameter100 / 2), diameter100, diameter100);
                        // ********slightest green Beam Band ******

                        g.FillPie(magicBeam, rect, -strength, 2 * strength);
                        // This pie and the one above it are wedges of 2 × strength degrees centred
                        // on 180° (left) and 0° (right), since GDI+ angles run clockwise from the
                        // x axis. Once strength passes 90, the two wedges overlap around 90° and
                        // 270°.
                        g.FillPie(magicBeam, rect, 180 - strength, 2 * strength);
                        // The bright pies cover exactly that overlap: each spans 2 × (strength −
                        // 90) degrees, centred on 270° (top) or 90° (bottom). At strength 150 the
                        // wedges reach ±150° around their centres, so 30°..150° and 210°..330°
                        // overlap, 120° each.
                        if (strength > 90)
                        {
                            g.FillPie(magicGreen, rect, 270 + (strength - 90), -2 * (strength - 90));
                            g.FillPie(magicGreen, rect, 90 + (strength - 90), -2 * (strength - 90));
                        }
                        // The centre cover is drawn last so that it hides the points of the pies.
                        g.FillEllipse(magicGrey, eyeCenter.X - diameter50 / 2, eyeCenter.Y - diameter50 / 2, diameter50, diameter50);
                        break;

                    case 2:   // EM84 series
                        // Uses the same 1..150 scale as the previous style, but here it sets how
                        // far each bar grows inward.
                        strength = (int)(strength * 98 / 65);
                        // Bar length and height grow with size. At size 7 the bar is 116 × 22,
                        // with its top-left fixed at (40, 40), so its centre is (98, 51).
                        int lineLenght = 32 + 12 * MagicEyeSizetrackBar1.Value;
                        int lineHeight = 1 + 3 * MagicEyeSizetrackBar1.Value;
                        Point lineDown = new Point(40, 40);

                        int linegap = 0; 
                        eyeCenter = new Point(lineDown.X + (lineLenght / 2), lineDown.Y + (lineHeight / 2));
                        float percent = strength;
                        int arch = 0;
                        // Turns strength into a growth length where 90 means half the bar: arch =
                        // round(strength / 90 × length / 2). With length 116, strength 90 gives
                        // 58, where the two beams meet at the centre; strength 150 gives 97.
                        percent = percent / 90 * lineLenght / 2;

                        arch = (int)Math.Round(percent, 0);
                        lpen = new Pen(Color.DarkSeaGreen);
                        Color eyeColor = Color.FromArgb(eyetransparency, 128, 255, 128);
                        Color shadowColor = Color.FromArgb(eyetransparency, 130, 130, 130);
                        Color beamColor2 = Color.FromArgb(eyetransparency, 80, 230, 80);

                        Brush brushBeam = new SolidBrush(beamColor2);
                        Brush brushEye = new SolidBrush(eyeColor);
                        Brush brushShadow = new SolidBrush(shadowColor);
                        // The grey backing extends lineHeight / 6 pixels beyond the bar on every
                        // side (3 pixels at size 7).
                        linegap = lineHeight / 6;

                        rect.X = lineDown.X - linegap;
                        rect.Y = lineDown.Y - linegap;
                        rect.Width = lineLenght + (2 * linegap);
                        rect.Height = lineHeight + (2 * linegap);

                        g.FillRectangle(brushShadow, rect);

                        rect.X = lineDown.X;
                        rect.Y = lineDown.Y;
                        rect.Width = arch;
                        rect.Height = lineHeight;

                        g.FillRectangle(brushBeam, rect);

                        // The right beam mirrors the left one, growing leftward from the bar's
                        // right end by the same arch.
                        rectangle2.X = lineLenght + lineDown.X - arch;
                        rectangle2.Y = rect.Y;
                        rectangle2.Width = arch;
                        rectangle2.Height = lineHeight;

                        g.FillRectangle(brushBeam, rectangle2);


                        // Past the centre the two beams overlap, and the overlap (centre ±
                        // remnant) is repainted brighter. With arch 97 the left beam covers x
                        // 40..137 and the right beam 59..156, so remnant is 39 and x 59..137 is
                        // highlighted.
                        if ((arch + lineDown.X) > eyeCenter.X)
                        {
                            int remnant = (arch + lineDown.X) - eyeCenter.X;
                            rectangle3 = rect;
                            rectangle3.X = eyeCenter.X;
                            rectangle3.Width = (arch + lineDown.X) - eyeCenter.X;
                            g.FillRectangle(brushEye, rectangle3);

                            rectangle4 = rectangle2;
                            rectangle4.X = eyeCenter.X - remnant;
                            rectangle4.Y = rect.Y;
                            rectangle4.Width = remnant;
                            rectangle4.Height = lineHeight;

                            g.FillRectangle(brushEye, rectangle4);
                        }
                        // This style sets cross points only in debug mode: a horizontal line along
                        // the bar and a vertical one through its centre, 4 pixels longer than the
                        // bar is tall at each end.
                        if (magiceyedebug)
                        {
                            hpointx1 = new Point(lineDown.X, eyeCenter.Y);
                            hpointy2 = new Point(lineLenght + lineDown.X, eyeCenter.Y);
                            vpointx1 = new Point(eyeCenter.X, lineDown.Y - 4);
                            vpointy2 = new Point(eyeCenter.X, lineHeight + lineDown.Y + 4);
                        }
                        

                        break;

                    case 3: // 6E5
                        // Scales 1..100 to 2..281 with integer division. The ranges below use up
                        // to 90 for the upper half, 90..170 for the lower half, and the rest for a
                        // highlight.
                        strength = (int)(strength * 310 / 110);

                        // Same layout as the first disc style: size 7 gives an 88-pixel disc
                        // centred at (76, 76). The centre is kept in a local point here, so the
                        // eyeCenter field is not updated.
                        int diameter0 = 32 + 8 * MagicEyeSizetrackBar1.Value;
                        Point offScreenPoint = new Point(32 + (diameter0 / 2), 32 + (diameter0 / 2));

                        int offsetScreen = diameter0 * 4 / 8;
                        int offsetScreen2 = diameter0 * 16 / 15;
                        // angleOffset 180 puts the start on the left. angleRotate is the
                        // half-width of the two 20° wedges that are lit at every strength.
                        int angleOffset = 180;
                        int angleRotate = 10;

                        rect.X = offScreenPoint.X - (diameter0 / 2);
                        rect.Y = offScreenPoint.Y - (diameter0 / 2);
                        rect.Width = diameter0;
                        rect.Height = diameter0;

                        hpointx1 = new Point(offScreenPoint.X, rect.Y);
                        hpointy2 = new Point(offScreenPoint.X, rect.Y + diameter0);
                        vpointx1 = new Point(rect.X, offScreenPoint.Y);
                        vpointy2 = new Point(rect.X + diameter0, offScreenPoint.Y);

                        Color disColor = Color.FromArgb(eyetransparency, 0, 160, 0);
                        Color sovftgrey = Color.FromArgb(eyetransparency, 50, 50, 50);
                        Color redColor = Color.FromArgb(60, 60, 60);
                        Color backColor2 = Color.FromArgb(eyetransparency, 80, 255, 128);
                        Brush redBrush2 = new SolidBrush(disColor);
                        Brush redBrush3 = new SolidBrush(backColor2);
                        Brush redBrush1 = new SolidBrush(sovftgrey);
                        Brush redBrush4 = new SolidBrush(redColor);


                        g.FillEllipse(redBrush1, offScreenPoint.X - (offsetScreen2 / 2), offScreenPoint.Y - (offsetScreen2 / 2), offsetScreen2, offsetScreen2);
                        // The two fixed wedges span 170°..190° and 350°..10°.
                        g.FillPie(redBrush2, rect, angleOffset + angleRotate, -2 * angleRotate);
                        g.FillPie(redBrush2, rect, angleOffset + 180 - angleRotate, 2 * angleRotate);

                        // Up to 90 the beams climb over the top. The left beam runs clockwise from
                        // 190° to 180° + strength, and the right beam runs counter-clockwise from
                        // 350° to 360° − strength, so at 90 both reach 270° (top).
                        if (strength <= 90 & strength >= angleRotate)
                        {
                            g.FillPie(redBrush2, rect, angleOffset + angleRotate, strength - angleRotate);
                            g.FillPie(redBrush2, rect, angleOffset + 180 - angleRotate, -strength + angleRotate);
                        }
                        // Between 90 and 170 the top half stays full, and both beams continue down
                        // the lower half from 10° and 170°. They meet at 90° (bottom) when
                        // strength reaches 170.
                        if (strength > 90 & strength <= 90 + 80)
                        {
                            g.FillPie(redBrush2, rect, angleOffset + 180 - angleRotate, -90 + angleRotate);
                            g.FillPie(redBrush2, rect, angleOffset + angleRotate, 90 - angleRotate);
                            g.FillPie(redBrush2, rect, angleOffset + 180 + angleRotate, strength - 90);
                            g.FillPie(redBrush2, rect, angleOffset - angleRotate, -(strength - 90));
                        }
                        // Above 170 the whole ring is lit, and a bright wedge centred on 90°
                        // widens by 2 degrees per unit; strength 281 gives 222° of highlight.
                        if (strength > 90 + 80)
                        {
                            g.FillPie(redBrush2, rect, angleOffset + 180 - angleRotate, -90 + angleRotate);
                            g.FillPie(redBrush2, rect, angleOffset + angleRotate, 90 - angleRotate);
                            g.FillPie(redBrush2, rect, angleOffset + 180 + angleRotate, 80);
                            g.FillPie(redBrush2, rect, angleOffset - angleRotate, -80);


                            g.FillPie(redBrush3, rect, angleOffset - 90 + (strength - (90 + 80)), -2 * (strength - (90 + 80)));

                        }
                        g.FillEllipse(redBrush4, offScreenPoint.X - (offsetScreen / 2), offScreenPoint.Y - (offsetScreen / 2), offsetScreen, offsetScreen);
                        break;
                    case 4: // 6H5
                        // Scales 1..100 to 1..130 with integer division.
                        strength = (int)(strength * 144 / 110);

                        int diameter0a = 32 + 8 * MagicEyeSizetrackBar1.Value;
                        Point offScreenPointa = new Point(32 + (diameter0a / 2), 32 + (diameter0a / 2));

                        int offsetScreena = diameter0a * 4 / 8;
                        int offsetScreen2a = diameter0a * 16 / 15;
                        int angleOffseta = 180;
                        int angleRotatea = 10;
                        // angleLimita sets the starting wedges. At strength 0 they span 170°..225°
                        // and 315°..370°, which leaves the top 90° (225°..315°) dark at every
                        // strength.
                        int angleLimita = 45;

                        rect.X = offScreenPointa.X - (diameter0a / 2);
                        rect.Y = offScreenPointa.Y - (diameter0a / 2);
                        rect.Width = diameter0a;
                        rect.Height = diameter0a;

                        hpointx1 = new Point(offScreenPointa.X, rect.Y);
                        hpointy2 = new Point(offScreenPointa.X, rect.Y + diameter0a);
                        vpointx1 = new Point(rect.X, offScreenPointa.Y);
                        vpointy2 = new Point(rect.X + diameter0a, offScreenPointa.Y);

                        Color disColora = Color.FromArgb(eyetransparency, 0, 160, 0);
                        Color sovftgreya = Color.FromArgb(eyetransparency, 50, 50, 50);
                        Color redColora = Color.FromArgb(60, 60, 60);
                        Color backColor2a = Color.FromArgb(eyetransparency, 80, 255, 128);
                        Brush redBrush2a = new SolidBrush(disColora);
                        Brush redBrush3a = new SolidBrush(backColor2a);
                        Brush redBrush1a = new SolidBrush(sovftgreya);
                        Brush redBrush4a = new SolidBrush(redColora);

                        g.FillEllipse(redBrush1a, offScreenPointa.X - (offsetScreen2a / 2), offScreenPointa.Y - (offsetScreen2a / 2), offsetScreen2a, offsetScreen2a);

                        // Up to 80, each wedge grows downward by strength degrees from its lower
                        // edge. At 80 both reach 90° (bottom), and the whole ring except the dark
                        // top is lit.
                        if (strength <= 90 - angleRotatea)
                        {
                            g.FillPie(redBrush2a, rect, angleOffseta + angleLimita, -(angleRotatea + angleLimita + strength));
                            g.FillPie(redBrush2a, rect, angleOffseta + 180 - angleLimita, angleRotatea + angleLimita + strength);
                        }
                        // Above 80, both 135° wedges are drawn at full length, and a bright wedge
                        // centred on 90° grows by 2 degrees per unit; strength 130 lights
                        // 40°..140°.
                        if (strength > 90 - angleRotatea)
                        {
                            g.FillPie(redBrush2a, rect, angleOffseta + angleLimita, -(angleLimita + 90));
                            g.FillPie(redBrush2a, rect, angleOffseta + 180 - angleLimita, angleLimita + 90);
                            g.FillPie(redBrush3a, rect, angleOffseta  - 90 - (strength - (90 - angleRotatea)), 2 * (strength - (90 - angleRotatea)));
                        }
                        
                        g.FillEllipse(redBrush4a, offScreenPointa.X - (offsetScreena / 2), offScreenPointa.Y - (offsetScreena / 2), offsetScreena, offsetScreena);
                        
                        break;
                    case 5: // AM1, EM1, EM3

                        // Scales 1..100 to 0..78; integer division turns the minimum input of 1
                        // into 0.
                        strength = (int)(strength * 86 / 110);
                        int diameter0a2 = 32 + 8 * MagicEyeSizetrackBar1.Value;
                        Point offScreenPointb = new Point(32 + (diameter0a2 / 2), 32 + (diameter0a2 / 2));

                        int offsetScreenb = diameter0a2 * 4 / 8;
                        int offsetScreen2b = diameter0a2 * 16 / 15;
                        // Four lit sectors sit on the diagonals at 45°, 135°, 225° and 315°.
                        // angleRotateb is half of the 8° width each sector has before it grows.
                        int angleOffsetb = 45;
                        int angleRotateb = 4;

                        rect.X = offScreenPointb.X - (diameter0a2 / 2);
                        rect.Y = offScreenPointb.Y - (diameter0a2 / 2);
                        rect.Width = diameter0a2;
                        rect.Height = diameter0a2;

                        hpointx1 = new Point(offScreenPointb.X, rect.Y);
                        hpointy2 = new Point(offScreenPointb.X, rect.Y + diameter0a2);
                        vpointx1 = new Point(rect.X, offScreenPointb.Y);
                        vpointy2 = new Point(rect.X + diameter0a2, offScreenPointb.Y);

                        Color disColorb = Color.FromArgb(eyetransparency, 0, 160, 0);
                        Color sovftgreyb = Color.FromArgb(eyetransparency, 50, 50, 50);
                        Color redColorb = Color.FromArgb(60, 60, 60);
                        Color backColor2b = Color.FromArgb(eyetransparency, 80, 255, 128);
                        Brush redBrush2b = new SolidBrush(disColorb);
                        Brush redBrush3b = new SolidBrush(backColor2b);
                        Brush redBrush1b = new SolidBrush(sovftgreyb);
                        Brush redBrush4b = new SolidBrush(redColorb);

                        g.FillEllipse(redBrush1b, offScreenPointb.X - (offsetScreen2b / 2), offScreenPointb.Y - (offsetScreen2b / 2), offsetScreen2b, offsetScreen2b);
                        // The four 8° seed wedges are drawn only up to 45; above that, the
                        // full-disc fill covers them.
                        if (strength <= 45)
                        {
                            g.FillPie(redBrush2b, rect, angleOffsetb + angleRotateb, -(2 * angleRotateb));
                            g.FillPie(redBrush2b, rect, angleOffsetb + 270 - angleRotateb, 2 * angleRotateb);

                            g.FillPie(redBrush2b, rect, angleOffsetb + angleRotateb + 90, -(2 * angleRotateb));
                            g.FillPie(redBrush2b, rect, angleOffsetb + 180 - angleRotateb, 2 * angleRotateb);
                        }

                        // Each of the eight pies widens one side of a diagonal sector by strength
                        // − 4 degrees, so every sector spans its diagonal ± strength. At 45,
                        // neighbouring sectors meet and the disc is closed.
                        if (strength > angleRotateb & strength <= 45)
                        {

                            g.FillPie(redBrush2b, rect, angleOffsetb - angleRotateb, -(strength - angleRotateb));
                            g.FillPie(redBrush2b, rect, angleOffsetb - 90 - (angleRotateb), -(strength - angleRotateb));
                            g.FillPie(redBrush2b, rect, angleOffsetb - 180 - (angleRotateb), -(strength - angleRotateb));
                            g.FillPie(redBrush2b, rect, angleOffsetb - 270 - (angleRotateb), -(strength - angleRotateb));

                            g.FillPie(redBrush2b, rect, angleOffsetb + angleRotateb, (strength - angleRotateb));
                            g.FillPie(redBrush2b, rect, angleOffsetb - 90 + (angleRotateb), (strength - angleRotateb));
                            g.FillPie(redBrush2b, rect, angleOffsetb - 180 + (angleRotateb), (strength - angleRotateb));
                            g.FillPie(redBrush2b, rect, angleOffsetb - 270 + (angleRotateb), (strength - angleRotateb));
                        }

                        // Above 45 the disc is filled, and bright wedges centred on 0°, 90°, 180°
                        // and 270° grow by strength − 45 on each side. At 78, each bright wedge is
                        // 66° wide.
                        if (strength > 45)
                        {
                            g.FillPie(redBrush2b, rect, 0, 360);

                            g.FillPie(redBrush3b, rect, angleOffsetb - 45, -(strength - 45));
                            g.FillPie(redBrush3b, rect, angleOffsetb - 90 - (45), -(strength - 45));
                            g.FillPie(redBrush3b, rect, angleOffsetb - 180 - (45), -(strength - 45));
                            g.FillPie(redBrush3b, rect, angleOffsetb - 270 - (45), -(strength - 45));

                            g.FillPie(redBrush3b, rect, angleOffsetb + 45, (strength - 45));
                            g.FillPie(redBrush3b, rect, angleOffsetb - 90 + (45), (strength - 45));
                            g.FillPie(redBrush3b, rect, angleOffsetb - 180 + (45), (strength - 45));
                            g.FillPie(redBrush3b, rect, angleOffsetb - 270 + (45), (strength - 45));
                        }
                        g.FillEllipse(redBrush4b, offScreenPointb.X - (offsetScreenb / 2), offScreenPointb.Y - (offsetScreenb / 2), offsetScreenb, offsetScreenb);

                        break;

                    case 6: // EM5, EM11, EM35

                        // Two scales are taken from the clamped value. strength2 (0..84) closes
                        // the gaps at 90° and 270° (bottom and top); strength (0..72) closes the
                        // gaps at 0° and 180°. strength2 is never smaller, so top and bottom never
                        // close later than the sides. At input 100 the highlights are 78° top and
                        // bottom and 54° left and right.
                        strength2 = (int)(strength * 55 / 65);
                        strength = (int)(strength * 47 / 65);

                        int diameter0b = 32 + 8 * MagicEyeSizetrackBar1.Value;
                        Point offScreenPointc = new Point(32 + (diameter0b / 2), 32 + (diameter0b / 2));

                        // The centre cover here is 4/9 of the diameter, smaller than the 4/8 used
                        // by the other disc styles.
                        int offsetScreenc = diameter0b * 4 / 9;
                        int offsetScreen2c = diameter0b * 16 / 15;
                        int angleOffsetc = 45;
                        int angleRotatec = 4;

                        rect.X = offScreenPointc.X - (diameter0b / 2);
                        rect.Y = offScreenPointc.Y - (diameter0b / 2);
                        rect.Width = diameter0b;
                        rect.Height = diameter0b;

                        hpointx1 = new Point(offScreenPointc.X, rect.Y);
                        hpointy2 = new Point(offScreenPointc.X, rect.Y + diameter0b);
                        vpointx1 = new Point(rect.X, offScreenPointc.Y);
                        vpointy2 = new Point(rect.X + diameter0b, offScreenPointc.Y);

                        Color disColorc = Color.FromArgb(eyetransparency, 0, 160, 0);
                        Color sovftgreyc = Color.FromArgb(eyetransparency, 50, 50, 50);
                        Color redColorc = Color.FromArgb(60, 60, 60);
                        Color backColor2c = Color.FromArgb(eyetransparency, 80, 255, 128);
                        Brush redBrush2c = new SolidBrush(disColorc);
                        Brush redBrush3c = new SolidBrush(backColor2c);
                        Brush redBrush1c = new SolidBrush(sovftgreyc);
                        Brush redBrush4c = new SolidBrush(redColorc);

                        g.SmoothingMode = SmoothingMode.HighQuality;
                        g.FillEllipse(redBrush1c, offScreenPointc.X - (offsetScreen2c / 2), offScreenPointc.Y - (offsetScreen2c / 2), offsetScreen2c, offsetScreen2c);
                        // The same four 8° diagonal seeds as the previous style, drawn here at
                        // every strength.
                        g.FillPie(redBrush2c, rect, angleOffsetc + angleRotatec, -(2 * angleRotatec));
                        g.FillPie(redBrush2c, rect, angleOffsetc + 270 - angleRotatec, 2 * angleRotatec);

                        g.FillPie(redBrush2c, rect, angleOffsetc + angleRotatec + 90, -(2 * angleRotatec));
                        g.FillPie(redBrush2c, rect, angleOffsetc + 180 - angleRotatec, 2 * angleRotatec);

                        // strength2 grows the sector edges that face 90° and 270°: from 49° and
                        // 131° toward the bottom, and from 311° and 229° toward the top.
                        if (strength2 > angleRotatec & strength2 <= 45)
                        {

                            g.FillPie(redBrush2c, rect, angleOffsetc - 90 - (angleRotatec), -(strength2 - angleRotatec));
                            g.FillPie(redBrush2c, rect, angleOffsetc - 270 - (angleRotatec), -(strength2 - angleRotatec));

                            g.FillPie(redBrush2c, rect, angleOffsetc + angleRotatec, (strength2 - angleRotatec));
                            g.FillPie(redBrush2c, rect, angleOffsetc - 180 + (angleRotatec), (strength2 - angleRotatec));
                        }
                        // strength grows the edges that face 0° and 180°: from 41° and 319° toward
                        // the right, and from 221° and 139° toward the left.
                        if (strength > angleRotatec & strength <= 45)
                        {
                            g.FillPie(redBrush2c, rect, angleOffsetc - angleRotatec, -(strength - angleRotatec));
                            g.FillPie(redBrush2c, rect, angleOffsetc - 180 - (angleRotatec), -(strength - angleRotatec));

                            g.FillPie(redBrush2c, rect, angleOffsetc - 90 + (angleRotatec), (strength - angleRotatec));
                            g.FillPie(redBrush2c, rect, angleOffsetc - 270 + (angleRotatec), (strength - angleRotatec));
                        }

                        // Once strength2 passes 45, those edges are drawn at their full 41°,
                        // closing top and bottom. Highlights centred on 270° and 90° then widen by
                        // strength2 − 45 on each side.
                        if (strength2 > 45)
                        {
                            g.FillPie(redBrush2c, rect, angleOffsetc - 90 - (angleRotatec), -(45 - angleRotatec));
                            g.FillPie(redBrush2c, rect, angleOffsetc - 270 - (angleRotatec), -(45 - angleRotatec));
                            g.FillPie(redBrush2c, rect, angleOffsetc + angleRotatec, (45 - angleRotatec));
                            g.FillPie(redBrush2c, rect, angleOffsetc - 180 + (angleRotatec), (45 - angleRotatec));

                            g.FillPie(redBrush3c, rect, angleOffsetc - 90 - 45, -(strength2 - 45));
                            g.FillPie(redBrush3c, rect, angleOffsetc - 180 + 45, (strength2 - 45));

                            g.FillPie(redBrush3c, rect, angleOffsetc - 270 - (45), -(strength2 - 45));
                            g.FillPie(redBrush3c, rect, angleOffsetc + 45, (strength2 - 45));
                        }
                        // The same rule for the left and right gaps, with highlights centred on 0°
                        // and 180°.
                        if (strength > 45)
                        {
                            g.FillPie(redBrush2c, rect, angleOffsetc - angleRotatec, -(45 - angleRotatec));
                            g.FillPie(redBrush2c, rect, angleOffsetc - 180 - (angleRotatec), -(45 - angleRotatec));
                            g.FillPie(redBrush2c, rect, angleOffsetc - 90 + (angleRotatec), (45 - angleRotatec));

                            g.FillPie(redBrush2c, rect, angleOffsetc - 270 + (angleRotatec), (45 - angleRotatec));

                            g.FillPie(redBrush3c, rect, angleOffsetc - 45, -(strength - 45));
                            g.FillPie(redBrush3c, rect, angleOffsetc - 180 - (45), -(strength - 45));

                            g.FillPie(redBrush3c, rect, angleOffsetc - 90 + (45), (strength - 45));
                            g.FillPie(redBrush3c, rect, angleOffsetc - 270 + (45), (strength - 45));
                        }

                        g.FillEllipse(redBrush4c, offScreenPointc.X - (offsetScreenc / 2), offScreenPointc.Y - (offsetScreenc / 2), offsetScreenc, offsetScreenc);

                        break;
                    case 7: // 6EG5 12UG5G TI65

                        // Scales 1..100 to 1..137. Here the value sets the radius of the bright
                        // ring, not an angle.
                        strength = (int)(strength * 11 / 8);

                        diameter = 32 + 8 * MagicEyeSizetrackBar1.Value;
                        int diameter50b = diameter * 16 / 15;

                        eyeCenter = new Point(32 + diameter / 2, 32 + diameter / 2);

                        rect.X = eyeCenter.X - (diameter / 2);
                        rect.Y = eyeCenter.Y - (diameter / 2);
                        rect.Width = diameter;
                        rect.Height = diameter;


                        backColor = Color.FromArgb(eyetransparency, 0, 160, 0); //green
                        plateColor = Color.FromArgb(60, 60, 60);   // define background plate

                        // The inner cover is 4/10 of the diameter. At size 7 that is 35 pixels, an
                        // inner radius of 17 against an outer radius of 44.
                        int diameter50a = diameter * 4 / 10;
                        angleOffset = 0;

                        hpointx1 = new Point(eyeCenter.X, rect.Y);
                        hpointy2 = new Point(eyeCenter.X, rect.Y + diameter);
                        vpointx1 = new Point(rect.X, eyeCenter.Y);
                        vpointy2 = new Point(rect.X + diameter, eyeCenter.Y);

                        // ******* define grey soft plate under the structures
                        rect.X = eyeCenter.X - (diameter / 2);
                        rect.Y = eyeCenter.Y - (diameter / 2);
                        rect.Width = diameter;
                        rect.Height = diameter;

                        sovftgrey = Color.FromArgb(eyetransparency, 50, 50, 50);
                        magicDark = new SolidBrush(sovftgrey);
                        magicDark2 = new SolidBrush(plateColor);
                        magicGreen = new SolidBrush(backColor);

                        // The whole disc is lit dim green first; only the position of the bright
                        // ring carries the signal.
                        g.FillPie(magicGreen, rect, 0, 360);
                        g.FillEllipse(magicDark2, eyeCenter.X - (diameter50a / 2), eyeCenter.Y - (diameter50a / 2), diameter50a, diameter50a);

                        // ********slightest green Beam Band ******
                        Color green2 = Color.FromArgb(eyetransparency, 80, 255, 128);
                        Brush green1 = new SolidBrush(green2);
                        Pen penGreen = new Pen(green1);
                        Pen penGreen2 = penGreen;
                        // The ring pen is diameter / 20 wide, 4 pixels at size 7.
                        penGreen2.Width = diameter / 20;

                        int radius50 = diameter50a / 2;
                        int radius50b = diameter / 2;
                        int radius150 = radius50b - radius50;
                        // The ring radius moves from the inner radius toward the edge by strength
                        // / 132 of the span between them (27 pixels at size 7). Strength 66 gives
                        // 17 + 13 = 30; strength 137 would give 45, which is capped at the
                        // 44-pixel edge.
                        int radius250 = radius50 + (strength * radius150 / 132);
                        if (radius250 > radius50b) radius250 = radius50b;
                        // Debug label showing the diameter. When the debug slider is active, it is
                        // overwritten with the size value after the switch.
                        label3.Text = diameter.ToString();
                        rectangle2.X = eyeCenter.X - radius250;
                        rectangle2.Y = eyeCenter.Y - radius250;
                        rectangle2.Width = 2 * radius250;
                        rectangle2.Height = 2 * radius250;

                        g.DrawEllipse(penGreen2, rectangle2);

                        // A dark horizontal bar, diameter / 14 thick, is painted across the centre
                        // after the ring, splitting it into two halves.
                        g.FillRectangle(magicDark2, eyeCenter.X - diameter / 2, eyeCenter.Y - diameter / 28, diameter, diameter / 14);


                        break;

                    case 8: // 6T5

                        // Scales 1..100 to 1..120. Here the value sets the thickness of the lit
                        // ring.
                        strength = (int) (strength * 12 / 10);
                        diameter = 32 + 8 * MagicEyeSizetrackBar1.Value;
                        int diameter50c = diameter * 16 / 15;
                        eyeCenter = new Point(32 + diameter / 2, 32 + diameter / 2);

                        rect.X = eyeCenter.X - (diameter / 2);
                        rect.Y = eyeCenter.Y - (diameter / 2);
                        rect.Width = diameter;
                        rect.Height = diameter;


                        backColor = Color.FromArgb(eyetransparency, 0, 160, 0); //green
                        plateColor = Color.FromArgb(60, 60, 60);   // define background plate

                        int diameter50ac = diameter * 4 / 10;
                        // Two centre dots are stacked later: a near-black one 2 × (diameter / 10)
                        // wide, and an orange one diameter / 10 wide on top.
                        int diameter70c = (int)(diameter / 10); // tri-color injector
                        int diameter70cb = diameter70c * 2; // tri-color injector
                        angleOffset = 0;

                        hpointx1 = new Point(eyeCenter.X, rect.Y);
                        hpointy2 = new Point(eyeCenter.X, rect.Y + diameter);
                        vpointx1 = new Point(rect.X, eyeCenter.Y);
                        vpointy2 = new Point(rect.X + diameter, eyeCenter.Y);

                        // ******* define grey soft plate under the structures
                        rect.X = eyeCenter.X - (diameter / 2);
                        rect.Y = eyeCenter.Y - (diameter / 2);
                        rect.Width = diameter;
                        rect.Height = diameter;

                        magicDark = new SolidBrush(Color.FromArgb(eyetransparency, 50, 50, 50));
                        magicDark2 = new SolidBrush(Color.FromArgb(60, 60, 60));
                        magicGreen = new SolidBrush(backColor);
                        magicDark3 = new SolidBrush(Color.FromArgb(eyetransparency, 255, 130, 20));
                        Brush magicYellow = new SolidBrush(Color.FromArgb(eyetransparency, 10, 10, 10));

                        g.FillPie(magicGreen, rect, 0, 360);


                        // ********slightest green Beam Band ******
                        Color green2b = Color.FromArgb(eyetransparency, 80, 255, 128);
                        Brush green1b = new SolidBrush(green2b);
                        Pen penGreenb = new Pen(green1b);

                        rectangle2 = rect;

                        radius50 = diameter50ac / 2;
                        radius50b = diameter / 2;
                        radius150 = radius50b - radius50;

                        radius250 = radius50 + (strength * radius150 / 142);
                        // Ring thickness is 1 + strength × span / 100, where span is the 27 pixels
                        // between inner and outer radius at size 7. Strength 120 therefore draws a
                        // 33-pixel band.
                        int lineFatness = 1 + (strength * radius150 / 100);

                        label3.Text = diameter.ToString();

                        penGreenb.Width = lineFatness;

                        // Insetting the ellipse by half the pen width keeps the outer edge of the
                        // stroke on the disc edge, so the band thickens inward toward the centre.
                        rectangle2.X = rect.X + lineFatness / 2;
                        rectangle2.Y = rect.Y + lineFatness / 2;
                        rectangle2.Width = rect.Width - lineFatness;
                        rectangle2.Height = rect.Height - lineFatness;

                        g.DrawEllipse(penGreenb, rectangle2);

                        // The centre cover and then the two dots are painted over the inner part
                        // of the band.
                        g.FillEllipse(magicDark2, eyeCenter.X - (diameter50ac / 2), eyeCenter.Y - (diameter50ac / 2), diameter50ac, diameter50ac);
                        g.FillEllipse(magicYellow, eyeCenter.X - (diameter70cb / 2), eyeCenter.Y - (diameter70cb / 2), diameter70cb, diameter70cb);
                        g.FillEllipse(magicDark3, eyeCenter.X - diameter70c / 2, eyeCenter.Y - (diameter70c / 2), diameter70c, diameter70c);


                        break;
                    case 9: // 6E5MT, 6ME2, EM71

                        // Scales 1..100 to 0..81.
                        strength = (int)(strength * 90 / 110);

                        diameter = 32 + 8 * MagicEyeSizetrackBar1.Value;

                        int diameter70 = diameter;

                        eyeCenter = new Point(32 + diameter / 2, 32 + diameter / 2);

                        rect.X = eyeCenter.X - (diameter / 2);
                        rect.Y = eyeCenter.Y - (diameter / 2);
                        rect.Width = diameter;
                        rect.Height = diameter;

                        // A tall ellipse, one diameter wide and 9/4 diameters high, centred a
                        // quarter diameter above the disc centre. Pies cut from it have their apex
                        // above the disc centre.
                        rectangle2.X = rect.X;
                        rectangle2.Y = eyeCenter.Y - (diameter * 11 / 8);
                        rectangle2.Width = diameter;
                        rectangle2.Height = diameter * 9 / 4;

                        backColor = Color.FromArgb(eyetransparency, 0, 160, 0); //green
                        Color centerGreen = Color.FromArgb(eyetransparency, 80, 255, 128);
                        Color centerDarkGreen = Color.FromArgb(eyetransparency, 0, 100, 0);
                        plateColor = Color.FromArgb(255, 60, 60, 60);   // define background plate
                        diameter50 = diameter / 2;

                        // ********y Layout of specific lines ******
                        hpointx1 = new Point(eyeCenter.X, rect.Y);
                        hpointy2 = new Point(eyeCenter.X, rect.Y + diameter);
                        vpointx1 = new Point(rect.X, eyeCenter.Y);
                        vpointy2 = new Point(rect.X + diameter, eyeCenter.Y);

                        // ******* define grey soft plate under the structures
                        Color sovftgrey2 = Color.FromArgb(eyetransparency, 50, 50, 50);
                        magicDark = new SolidBrush(sovftgrey2);
                        magicDark2 = new SolidBrush(plateColor);
                        magicGreen = new SolidBrush(backColor);
                        Brush magicGreen2 = new SolidBrush(centerGreen);
                        Brush magicGreen3b = new SolidBrush(centerDarkGreen);

                        g.FillPie(magicDark, rect, 0, 360);


                        // Drawing goes to an off-screen bitmap that uses screen coordinates and is
                        // clipped to the disc. The wedges of the larger ellipse are trimmed to the
                        // circle before the bitmap is copied at (0, 0).
                        Bitmap image0b = new Bitmap(rect.Width + diameter, rect.Height + diameter);
                        GraphicsPath gPath0 = new GraphicsPath();
                        gPath0.AddEllipse(rect);
                        Region rgn0 = new Region(gPath0);
                        Graphics g0 = Graphics.FromImage(image0b);
                        g0.SmoothingMode = SmoothingMode.HighQuality;
                        g0.Clip = rgn0;

                        g0.FillPie(magicGreen3b, rect, 0, 360);

                        // Fixed dim wedges at 0°..42° and 138°..180° of the tall ellipse, on its
                        // lower side.
                        g0.FillPie(magicGreen, rectangle2, 180, -42);
                        g0.FillPie(magicGreen, rectangle2, 0, 42);

                        // Up to 51, the bright wedges grow from 40° and 140° toward 90°, straight
                        // down from the apex. At 51 they meet and cover 40°..140°.
                        if (strength <= (90 - 39))
                        {
                            g0.FillPie(magicGreen2, rectangle2, ((180 - 40)), (-strength));
                            g0.FillPie(magicGreen2, rectangle2, 180 - 140, (strength));
                        }
                        // Above 51, the two wedges stay at 51°, and two more spread from 90° by
                        // strength − 51 in each direction.
                        if (strength > (90 - 39))
                        {
                            g0.FillPie(magicGreen2, rectangle2, ((180 - 40)), (-(51)));
                            g0.FillPie(magicGreen2, rectangle2, 180 - 140, (51));

                            g0.FillPie(magicGreen2, rectangle2, 90, (strength - 90 + 39));
                            g0.FillPie(magicGreen2, rectangle2, 90, -(strength - 90 + 39));
                        }


                        g.DrawImage(image0b, (0), (0));
                        g0.Dispose();
                        rgn0.Dispose();
                        gPath0.Dispose();
                        image0b.Dispose();

                        // The dark cover is applied after the bitmap. First comes a disc half the
                        // diameter wide above the top edge. Then comes a circle segment of the
                        // disc's own size that hides everything above a chord diameter / 8 above
                        // the centre (see DrawCutCircle).
                        g.FillEllipse(magicDark2, eyeCenter.X - diameter50 / 2, eyeCenter.Y - diameter, diameter50, diameter50);
                        DrawCutCircle(g, magicDark2, eyeCenter, diameter / 2, (diameter * 5 / 8));


                        break;
                    case 10: // 6GE12A

                        // Maps 1..100 to 40..121. Integer division gives 0 for input 1, so each
                        // beam starts at least 80° wide.
                        strength = 40 + (int)(strength * 90 / 110);
                        diameter = 32 + 8 * MagicEyeSizetrackBar1.Value;
                        angleOffset = 90;

                        eyeCenter = new Point(32 + diameter / 2, 32 + diameter / 2);

                        rect.X = eyeCenter.X - (diameter / 2);
                        rect.Y = eyeCenter.Y - (diameter / 2);
                        rect.Width = diameter;
                        rect.Height = diameter;

                        // A circle three times the diameter, sharing the centre. Its arcs fall
                        // outside the clip window, so only the straight sides of each wedge show.
                        rectangle2.X = eyeCenter.X - diameter * 3 / 2;
                        rectangle2.Y = eyeCenter.Y - diameter * 3 / 2;
                        rectangle2.Width = diameter * 3;
                        rectangle2.Height = diameter * 3;

                        backColor = Color.FromArgb(eyetransparency, 0, 160, 0); //green
                        backColor2 = Color.FromArgb(eyetransparency, 80, 255, 128);
                        disColor = Color.FromArgb(eyetransparency, 0, 100, 0);
                        plateColor = Color.FromArgb(255, 60, 60, 60);   // define background plate

                        int diameter501 = diameter / 2;

                        // ********y Layout of specific lines ******
                        hpointx1 = new Point(eyeCenter.X, rect.Y);
                        hpointy2 = new Point(eyeCenter.X, rect.Y + diameter);
                        vpointx1 = new Point(rect.X, eyeCenter.Y);
                        vpointy2 = new Point(rect.X + diameter, eyeCenter.Y);

                        // ******* define grey soft plate under the structures
                        Color sovftgrey3 = Color.FromArgb(eyetransparency, 50, 50, 50);
                        magicDark = new SolidBrush(sovftgrey3);
                        magicDark2 = new SolidBrush(plateColor);
                        magicGreen = new SolidBrush(backColor);
                        Brush magicGreen2a = new SolidBrush(backColor2);
                        Brush magicGreen3 = new SolidBrush(disColor);

                        Bitmap image0 = new Bitmap(rectangle2.Width + diameter, rectangle2.Height + diameter);
                        GraphicsPath gPath0a = new GraphicsPath();
                        GraphicsPath gPath0b = new GraphicsPath();
                        // The clip window is a rounded rectangle one diameter wide and 7/8 of a
                        // diameter high, with corner radius diameter / 8, centred on eyeCenter.
                        BuildRoundedRectangle(gPath0a, eyeCenter.X, eyeCenter.Y, diameter, (diameter * 7 / 8), diameter / 8);
                        Region rgn0a = new Region(gPath0a);
                        Graphics g0a = Graphics.FromImage(image0);
                        g0a.SmoothingMode = SmoothingMode.HighQuality;
                        g0a.Clip = rgn0a;
                        g0a.FillPie(magicGreen3, rectangle2, 0, 360);

                        // Up to 90, two dim wedges of 2 × strength degrees are centred on 90°
                        // (bottom) and 270° (top). At 90 they fill the window.
                        if (strength <= 90)
                        {
                            g0a.FillPie(magicGreen, rectangle2, angleOffset + strength, -2 * strength);
                            g0a.FillPie(magicGreen, rectangle2, angleOffset + 180 + strength, -2 * strength);
                        }
                        // Above 90 both halves are filled. The overlap of the wider wedges,
                        // centred on 180° and 0° (left and right), is lit bright at 2 × (strength
                        // − 90) degrees, so 121 gives 62°.
                        if (strength > 90)
                        {
                            g0a.FillPie(magicGreen, rectangle2, angleOffset + 90, -180);
                            g0a.FillPie(magicGreen, rectangle2, angleOffset + 90 + 180, -180);
                            g0a.FillPie(magicGreen2a, rectangle2, angleOffset + strength, -2 * (strength - 90));
                            g0a.FillPie(magicGreen2a, rectangle2, angleOffset + 180 + strength, -2 * (strength - 90));
                        }
                        g.DrawImage(image0, (0), (0));

                        // The centre cover is a rounded square 4/9 of half the diameter, with
                        // corner radius diameter / 16, drawn straight onto the screen.
                        BuildRoundedRectangle(gPath0b, eyeCenter.X, eyeCenter.Y, diameter501 * 8 / 9, diameter501 * 8 / 9, diameter501 / 8);
                        g.FillPath(magicDark2, gPath0b);

                        if (magiceyedebug)
                            g.DrawPath(lpen, gPath0a);
                        g0a.Dispose();
                        rgn0a.Dispose();
                        gPath0a.Dispose();
                        gPath0b.Dispose();
                        image0.Dispose();


                        break;
                    case 11: // 6E1P, (6|19)BR5, (E|U)M80, Y119

                        // strength3 is VisualSNR / 3, without the 1..100 clamp. Each of four
                        // wedges opens by 2 × strength3 degrees, so an SNR of 30 gives strength3 =
                        // 10 and 20° wedges.
                        if (magiceyedebug)
                        {
                            if (!signalDBGCHKBox.Checked)
                                strength3 = (10 * trackBar1.Value / 30);
                            else
                                strength3 = (10f * _control.VisualSNR / 30);
                        }
                        else
                            strength3 = (10f * _control.VisualSNR / 30);

                        // These three styles use 38 + 7 × size for the diameter, 87 pixels at size
                        // 7.
                        diameter = 38 + 7 * MagicEyeSizetrackBar1.Value;
                        angleOffset = 90;

                        eyeCenter = new Point(32 + diameter / 2, 32 + diameter / 2);

                        rect.X = eyeCenter.X - (diameter / 2);
                        rect.Y = eyeCenter.Y - (diameter / 2);
                        rect.Width = diameter;
                        rect.Height = diameter;


                        // rectangle2 is the straight lower part of the outline, from the circle's
                        // centre line down one diameter. rectangle3 is a wider ellipse three
                        // diameters tall whose centre falls on that lower edge, so its pies fan
                        // out from the bottom middle.
                        rectangle2 = rect;
                        rectangle2.Y = rect.Y + (rect.Height / 2);
                        rectangle2.Height = ((9 * diameter / 6) - (int)(rect.Height / 2));

                        rectangle3 = rect;
                        rectangle3.Height = 6 * diameter / 2;
                        rectangle3.X -= diameter / 3;
                        rectangle3.Width += 2 * diameter / 3;

                        // rectangle5 is a disc one diameter wide whose centre sits a third of a
                        // diameter below the lower edge. Only a dome about diameter / 6 tall from
                        // its upper half reaches inside the outline.
                        rectangle5.Width = diameter / 1;
                        rectangle5.Height = rectangle5.Width;
                        rectangle5.X = eyeCenter.X - (rectangle5.Width / 2);
                        rectangle5.Y = rectangle2.Bottom - (int)(rectangle5.Height / 6);

                        backColor = Color.FromArgb(eyetransparency, 0, 160, 0); //green
                        magicGreen = new SolidBrush(backColor);
                        Color backColor32 = Color.FromArgb(eyetransparency, 64, 64, 64);
                        Brush magicDark2b = new SolidBrush(backColor32);

                        disColor = Color.FromArgb(255, 60, 60, 60);
                        magicDark2 = new SolidBrush(disColor);

                        // ********y Layout of specific lines ******
                        hpointx1 = new Point(eyeCenter.X, rect.Y);
                        hpointy2 = new Point(eyeCenter.X, rect.Y + diameter);
                        vpointx1 = new Point(rect.X, eyeCenter.Y);
                        vpointy2 = new Point(rect.X + diameter, eyeCenter.Y);
                        pointy2 = new Point(rectangle2.X, rectangle2.Bottom);
                        pointx2 = new Point(rectangle2.Right, rectangle2.Bottom);

                        // ******* define grey soft plate under the structures
                        Bitmap image0f = new Bitmap(rectangle3.Width, rectangle3.Height);
                        GraphicsPath gPath0f = new GraphicsPath();

                        // The clip outline is the upper half of the circle, then straight sides
                        // down to rectangle2's bottom corners, giving an arch-topped window.
                        gPath0f.AddArc(rect, 0, -180);
                        gPath0f.AddLine(vpointx1, pointy2);
                        gPath0f.AddLine(pointy2, pointx2);
                        gPath0f.AddLine(pointx2, vpointy2);

                        Region rgn0f = new Region(gPath0f);
                        Graphics g0f = Graphics.FromImage(image0f);
                        g0f.SmoothingMode = SmoothingMode.HighQuality;
                        g0f.Clip = rgn0f;

                        if (magiceyedebug)
                        {
                            g0f.DrawArc(slideBold, rect, 0, -180); // -180  interior
                            g0f.DrawLine(slideBold, vpointx1, pointy2);   // left line
                            g0f.DrawLine(slideBold, pointy2, pointx2);   // bottom
                            g0f.DrawLine(slideBold, pointx2, vpointy2);  // right line
                        }

                        // The dark upper half of the big ellipse fills the window before the green
                        // wedges are drawn.
                        g0f.FillPie(magicDark2b, rectangle3, 0, -180);

                        // Two wedges spread both ways from straight up (270°), and two rise from
                        // the horizontal edges at 0° and 180°. All four grow by 2 × strength3
                        // degrees and close the upper half when strength3 reaches 22.5, an SNR of
                        // 67.5.
                        g0f.FillPie(magicGreen, rectangle3, angleOffset - 180, 2 * strength3);
                        g0f.FillPie(magicGreen, rectangle3, angleOffset - 180, -2 * strength3);

                        g0f.FillPie(magicGreen, rectangle3, angleOffset - 90, -2 * strength3);
                        g0f.FillPie(magicGreen, rectangle3, angleOffset + 180 - 90, 2 * strength3);


                        // ******* define grey soft plate under the structures

                        g0f.FillPie(magicDark2, rectangle5, 0, -180);

                        GraphicsPath gPath1 = new GraphicsPath();
                        int diameter502a = diameter / 2;
                        BuildRoundedRectangle(gPath1, eyeCenter.X, rectangle5.Y + (rectangle5.Height * 4 / 15), diameter502a * 16 / 9, diameter502a * 8 / 9, diameter502a / 8);
                        g0f.FillPath(magicDark2, gPath1);

                        // The bitmap is the size of the big ellipse's bounding box and is drawn at
                        // (0, 0), so bitmap and screen coordinates match.
                        g.DrawImage(image0f, 0, 0);
                        g0f.Dispose();
                        rgn0f.Dispose();
                        gPath0f.Dispose();
                        gPath1.Dispose();
                        image0f.Dispose();

                        break;

                    case 12: // (6|19)DA5, (6|19)DG7, (E|U)M81

                        // Here strength3 is VisualSNR / 4, and the beams sweep 6 × strength3
                        // degrees, which is 1.5 × SNR.
                        if (magiceyedebug)
                        {
                            if (!signalDBGCHKBox.Checked)
                                strength3 = (10 * trackBar1.Value / 40);
                            else
                                strength3 = (10f * _control.VisualSNR / 40);
                        }
                        else
                            strength3 = (10f * _control.VisualSNR / 40);

                        diameter = 38 + 7 * MagicEyeSizetrackBar1.Value;
                        angleOffset = 90;

                        eyeCenter = new Point(32 + diameter / 2, 32 + diameter / 2);

                        rect.X = eyeCenter.X - (diameter / 2);
                        rect.Y = eyeCenter.Y - (diameter / 2);
                        rect.Width = diameter;
                        rect.Height = diameter;

                        rectangle2 = rect;
                        rectangle2.Y = rect.Y + (rect.Height / 2);
                        rectangle2.Height = ((9 * diameter / 6) - (int)(rect.Height / 2));

                        rectangle3 = rect;
                        rectangle3.Height = 6 * diameter / 2;
                        rectangle3.X -= diameter / 3;
                        rectangle3.Width += 2 * diameter / 3;

                        rectangle5.Width = diameter / 1;
                        rectangle5.Height = rectangle5.Width;
                        rectangle5.X = eyeCenter.X - (rectangle5.Width / 2);
                        rectangle5.Y = rectangle2.Bottom - (int)(rectangle5.Height / 6);

                        backColor = Color.FromArgb(eyetransparency, 0, 160, 0); //green
                        magicGreen = new SolidBrush(backColor);
                        Color backColor32b = Color.FromArgb(eyetransparency, 64, 64, 64);
                        magicDark2b = new SolidBrush(backColor32b);

                        disColor = Color.FromArgb(255, 60, 60, 60);
                        magicDark2 = new SolidBrush(disColor);

                        // ********y Layout of specific lines ******
                        hpointx1 = new Point(eyeCenter.X, rect.Y);
                        hpointy2 = new Point(eyeCenter.X, rect.Y + diameter);
                        vpointx1 = new Point(rect.X, eyeCenter.Y);
                        vpointy2 = new Point(rect.X + diameter, eyeCenter.Y);
                        pointy2 = new Point(rectangle2.X, rectangle2.Bottom);
                        pointx2 = new Point(rectangle2.Right, rectangle2.Bottom);

                        // ******* define grey soft plate under the structures
                        Bitmap image0c = new Bitmap(rectangle3.Width, rectangle3.Height);
                        GraphicsPath gPath0c = new GraphicsPath();

                        gPath0c.AddArc(rect, 0, -180);
                        gPath0c.AddLine(vpointx1, pointy2);
                        gPath0c.AddLine(pointy2, pointx2);
                        gPath0c.AddLine(pointx2, vpointy2);

                        Region rgn0c = new Region(gPath0c);
                        Graphics g0c = Graphics.FromImage(image0c);
                        g0c.SmoothingMode = SmoothingMode.HighQuality;
                        g0c.Clip = rgn0c;

                        if (magiceyedebug)
                        {
                            g0c.DrawArc(slideBold, rect, 0, -180); // -180  interior
                            g0c.DrawLine(slideBold, vpointx1, pointy2);   // left line
                            g0c.DrawLine(slideBold, pointy2, pointx2);   // bottom
                            g0c.DrawLine(slideBold, pointx2, vpointy2);  // right line
                        }

                        g0c.FillPie(magicDark2b, rectangle3, 0, -180);

                        // Only two wedges, rising from 0° and 180° toward the top. They meet at
                        // 270° when each sweeps 90°, at strength3 15 (SNR 60); an SNR of 40 gives
                        // 60° each.
                        g0c.FillPie(magicGreen, rectangle3, 0, -(6 * strength3));
                        g0c.FillPie(magicGreen, rectangle3, 180, (6 * strength3));

                        // ******* define grey soft plate under the structures

                        g0c.FillPie(magicDark2, rectangle5, 0, -180);

                        GraphicsPath gPath2 = new GraphicsPath();
                        int diameter502 = diameter / 2;
                        BuildRoundedRectangle(gPath2, eyeCenter.X, rectangle5.Y + (rectangle5.Height * 4 / 15), diameter502 * 16 / 9, diameter502 * 8 / 9, diameter502 / 8);
                        g0c.FillPath(magicDark2, gPath2);

                        g.DrawImage(image0c, 0, 0);
                        g0c.Dispose();
                        rgn0c.Dispose();
                        gPath0c.Dispose();
                        gPath2.Dispose();
                        image0c.Dispose();

                        break;
                    case 13: // EM85, UM85

                        // Same signal scaling and beams as the previous style; only the shape of
                        // the base cover and the position of the plate differ.
                        if (magiceyedebug)
                        {
                            if (!signalDBGCHKBox.Checked)
                                strength3 = (10 * trackBar1.Value / 40);
                            else
                                strength3 = (10f * _control.VisualSNR / 40);
                        }
                        else
                            strength3 = (10f * _control.VisualSNR / 40);

                        diameter = 38 + 7 * MagicEyeSizetrackBar1.Value;
                        angleOffset = 90;

                        eyeCenter = new Point(32 + diameter / 2, 32 + diameter / 2);

                        rect.X = eyeCenter.X - (diameter / 2);
                        rect.Y = eyeCenter.Y - (diameter / 2);
                        rect.Width = diameter;
                        rect.Height = diameter;

                        rectangle2 = rect;
                        rectangle2.Y = rect.Y + (rect.Height / 2);
                        rectangle2.Height = ((9 * diameter / 6) - (int)(rect.Height / 2));

                        rectangle3 = rect;
                        rectangle3.Height = 6 * diameter / 2;
                        rectangle3.X -= diameter / 3;
                        rectangle3.Width += 2 * diameter / 3;

                        // A narrow tall ellipse, half a diameter wide and two diameters high,
                        // centred half a diameter below the lower edge. Its upper half rises half
                        // a diameter into the window as a slim arch.
                        rectangle5.Width = diameter / 2;
                        rectangle5.Height = 4 * rectangle5.Width;
                        rectangle5.X = eyeCenter.X - (rectangle5.Width / 2);
                        rectangle5.Y = rectangle2.Bottom - (int)(rectangle5.Height / 4);

                        backColor = Color.FromArgb(eyetransparency, 0, 160, 0); //green
                        magicGreen = new SolidBrush(backColor);
                        Color backColor32c = Color.FromArgb(eyetransparency, 64, 64, 64);
                        magicDark2b = new SolidBrush(backColor32c);

                        disColor = Color.FromArgb(255, 60, 60, 60);
                        magicDark2 = new SolidBrush(disColor);

                        // ********y Layout of specific lines ******
                        hpointx1 = new Point(eyeCenter.X, rect.Y);
                        hpointy2 = new Point(eyeCenter.X, rect.Y + diameter);
                        vpointx1 = new Point(rect.X, eyeCenter.Y);
                        vpointy2 = new Point(rect.X + diameter, eyeCenter.Y);
                        pointy2 = new Point(rectangle2.X, rectangle2.Bottom);
                        pointx2 = new Point(rectangle2.Right, rectangle2.Bottom);

                        // ******* define grey soft plate under the structures
                        Bitmap image0d = new Bitmap(rectangle3.Width, rectangle3.Height);
                        GraphicsPath gPath0d = new GraphicsPath();

                        gPath0d.AddArc(rect, 0, -180);
                        gPath0d.AddLine(vpointx1, pointy2);
                        gPath0d.AddLine(pointy2, pointx2);
                        gPath0d.AddLine(pointx2, vpointy2);

                        Region rgn0d = new Region(gPath0d);
                        Graphics g0d = Graphics.FromImage(image0d);
                        g0d.SmoothingMode = SmoothingMode.HighQuality;
                        g0d.Clip = rgn0d;

                        if (magiceyedebug)
                        {
                            g0d.DrawArc(slideBold, rect, 0, -180); // -180  interior
                            g0d.DrawLine(slideBold, vpointx1, pointy2);   // left line
                            g0d.DrawLine(slideBold, pointy2, pointx2);   // bottom
                            g0d.DrawLine(slideBold, pointx2, vpointy2);  // right line
                        }

                        g0d.FillPie(magicDark2b, rectangle3, 0, -180);
                        g0d.FillPie(magicGreen, rectangle3, 0, -(6 * strength3));
                        g0d.FillPie(magicGreen, rectangle3, 180, (6 * strength3));

                        // ******* define grey soft plate under the structures

                        g0d.FillPie(magicDark2, rectangle5, 0, -180);

                        GraphicsPath gPath3 = new GraphicsPath();
                        int diameter502b = diameter / 2;
                        // The plate is placed 10/15 of a diameter below the top of that ellipse.
                        BuildRoundedRectangle(gPath3, eyeCenter.X, rectangle5.Y + (diameter * 10 / 15), diameter502b * 16 / 9, diameter502b * 8 / 9, diameter502b / 8);
                        g0d.FillPath(magicDark2, gPath3);

                        g.DrawImage(image0d, 0, 0);
                        g0d.Dispose();
                        rgn0d.Dispose();
                        gPath0d.Dispose();
                        gPath3.Dispose();
                        image0d.Dispose();

                        break;

                    case 14: // Analog SNR Meter
                        // The meter diameter is 32 + 14 × size, 130 pixels at size 7. The needle
                        // pivot is a quarter diameter below the disc centre.
                        diameter = 32 + 14 * MagicEyeSizetrackBar1.Value;
                        eyeCenter = new Point(32 + diameter / 2, 32 + diameter / 2);


                        rect.X = eyeCenter.X - (diameter / 2);
                        rect.Y = eyeCenter.Y - (diameter / 2);
                        rect.Width = diameter;
                        rect.Height = diameter;

                        rectangle2.X = eyeCenter.X - (diameter / 2);
                        rectangle2.Y = eyeCenter.Y - (diameter * 4 / 12);
                        rectangle2.Width = diameter;
                        rectangle2.Height = diameter;


                        rectangle3.X = eyeCenter.X - (diameter / 2);
                        rectangle3.Y = eyeCenter.Y + (diameter / 4);
                        rectangle3.Width = diameter;
                        rectangle3.Height = diameter;

                        // The hub cover (diameter / 12), pivot dot (diameter / 64), lamp disc
                        // (diameter / 5) and black acorn (4/14 of the diameter) are all centred on
                        // the pivot. rectangle2b sits slightly lower, for the optional panel.
                        rectangle5.Width = diameter / 12;
                        rectangle5.Height = diameter / 12;
                        rectangle5.X = eyeCenter.X - (rectangle5.Width / 2);
                        rectangle5.Y = (eyeCenter.Y + (diameter / 4)) - (rectangle5.Height / 2);

                        rectangle4.X = eyeCenter.X - (diameter / 128);
                        rectangle4.Y = (eyeCenter.Y + (diameter / 4)) - (diameter / 128);
                        rectangle4.Width = (diameter / 64);
                        rectangle4.Height = (diameter / 64);

                        rectangle2b.Width = diameter / 5;
                        rectangle2b.Height = diameter / 5;
                        rectangle2b.X = eyeCenter.X - (rectangle2b.Width / 2);
                        rectangle2b.Y = ((eyeCenter.Y + (diameter / 3)) - (rectangle2b.Height * 2 / 3));

                        rectangle3b.X = eyeCenter.X - (diameter / 10);
                        rectangle3b.Y = (eyeCenter.Y + (diameter / 4)) - (diameter / 10);
                        rectangle3b.Width = diameter / 5;
                        rectangle3b.Height = diameter / 5;

                        // ******* define grey soft plate under the structures
                        Color lightGreyColor = Color.FromArgb(80, 90, 80);
                        backColor = Color.FromArgb(eyetransparency, 0, 160, 0); //green

                        Color cyanColor = Color.FromArgb(10, 20, 40);
                        Brush magicCiano = new SolidBrush(cyanColor);
                        // rectangle5b is a dark strip across the full width, starting 8/30 of a
                        // diameter below the centre. It is painted only when the Panel box is
                        // checked.
                        rectangle5b.X = 0;
                        rectangle5b.Y = eyeCenter.Y + diameter * 8 / 30;
                        rectangle5b.Width = eyeCenter.X * 2;
                        rectangle5b.Height = diameter - rectangle5b.Y / 2;

                        Rectangle acornRect = new Rectangle();
                        acornRect.Width = diameter * 4 / 14;
                        acornRect.Height = diameter * 4 / 14;
                        acornRect.X = eyeCenter.X - acornRect.Width / 2;
                        acornRect.Y = (eyeCenter.Y + (diameter / 4)) - acornRect.Height / 2;

                        disColor = Color.FromArgb(255, 60, 60, 60);
                        Brush magicLED = new SolidBrush(lightGreyColor);
                        Brush magicBlack = new SolidBrush(Color.FromArgb(0, 0, 0));
                        //********* Draw Indicator  Layout  ********

                        hpointx1 = new Point(eyeCenter.X, rect.Y);
                        hpointy2 = new Point(eyeCenter.X, rect.Y + diameter);
                        vpointx1 = new Point(rect.X, eyeCenter.Y);
                        vpointy2 = new Point(rect.X + diameter, eyeCenter.Y);

                        Color sovftgrey4 = Color.FromArgb(eyetransparency, 50, 50, 50);
                        magicDark = new SolidBrush(sovftgrey4);
                        magicDark2 = new SolidBrush(Color.FromArgb(40, 40, 40));
                        magicYellow = new SolidBrush(Color.FromArgb(200, 150, 50));
                        Brush magicyellow2 = new SolidBrush(Color.FromArgb(10, 10, 10));
                        //**********************************************************

                        // ******* define grey soft plate under the inductor structure
                        Bitmap image0e = new Bitmap(rect.Width + diameter, (rect.Height / 2) + diameter);
                        // All dial parts are composed on an off-screen bitmap clipped to the dial
                        // circle, then copied to the screen at (0, 0), so nothing spills outside
                        // the round face.
                        GraphicsPath gPath0e = new GraphicsPath();
                        gPath0e.AddPie(rect, 0, 360);
                        Region rgn0e = new Region(gPath0e);
                        Graphics g0e = Graphics.FromImage(image0e);
                        g0e.SmoothingMode = SmoothingMode.HighQuality;
                        g0e.Clip = rgn0e;

                        // ****** Parameters that configure Inductor ******
                        g.SmoothingMode = SmoothingMode.HighQuality;

                        // For the meter, strength becomes 10.6 × SNR, rounded and cast to an
                        // integer, without the 1..100 clamp. This draw does not use it; the next
                        // paint's needle step aims strengthOld at 4 × strength. An SNR of 25 gives
                        // 265 and a target of 1060.
                        if (magiceyedebug)
                        {
                            if (!signalDBGCHKBox.Checked)
                                strength = (int)Math.Round((10.6f * trackBar1.Value), 3);
                            else
                                strength = (int)Math.Round((10.6f * _control.VisualSNR), 3);
                        }
                        else
                            strength = (int)Math.Round((10.6f * _control.VisualSNR), 3);

                        // ------ offset calculation point --------

                        double sinpointtx = (diameter / 2) * Math.Cos((anglePoint) * Math.PI / 180);
                        // Needle tip offsets for three strokes, of radius diameter / 2, / 3 and /
                        // 6, from the current anglePoint. At the rest angle of 218° both cos and
                        // sin are negative, so the needle points up and to the left. At 270° with
                        // diameter 130, the long stroke ends 71.5 pixels (65 × 1.1) above the
                        // pivot.
                        double sinptx = (diameter / 2) * Math.Sin((anglePoint) * Math.PI / 180);
                        double sinpointtx2 = ((diameter / 3) * Math.Cos((anglePoint) * Math.PI / 180));
                        double sinptx2 = (diameter / 3) * Math.Sin((anglePoint) * Math.PI / 180);
                        double sinpointtx3 = (diameter / 6) * Math.Cos((anglePoint) * Math.PI / 180);
                        double sinptx3 = (diameter / 6) * Math.Sin((anglePoint) * Math.PI / 180);
                        float PointX = Convert.ToSingle(sinpointtx);
                        float PointY = Convert.ToSingle(sinptx);
                        float PointX2 = Convert.ToSingle(sinpointtx2);
                        float PointY2 = Convert.ToSingle(sinptx2);
                        float PointX3 = Convert.ToSingle(sinpointtx3);
                        float PointY3 = Convert.ToSingle(sinptx3);

                        // ****** image Wheel  ******
                        Rectangle wheelRect = new Rectangle();
                        // The wheel is drawn into its own bitmap, three times the size of its
                        // rectangle (diameter / 4 by diameter / 12). That bitmap is later centred
                        // on the pivot.
                        wheelRect.X = 0;
                        wheelRect.Y = 0;
                        wheelRect.Width = diameter / 4;
                        wheelRect.Height = diameter / 12;
                        Bitmap imagek = new Bitmap((int)(wheelRect.Width * 3), (int)(wheelRect.Height * 3));
                        Rectangle destRect = new Rectangle(0, 0, wheelRect.Width * 3, wheelRect.Height * 3);
                        Graphics gk = Graphics.FromImage(imagek);
                        gk.SmoothingMode = SmoothingMode.HighQuality;
                        float maxWidth0 = diameter;
                        float maxHeight0 = diameter;
                        Bitmap L = LoadResourceBitmap("MEinductor00.jpg");
                        float scale0 = Math.Min(maxWidth0 / L.Width, maxHeight0 / L.Height);

                        // ******  image Bridge  ...general font
                        rectangle6.X = eyeCenter.X;
                        rectangle6.Y = eyeCenter.Y;
                        rectangle6.Width = diameter / 3;
                        rectangle6.Height = diameter / 3;
                        float maxWidth1 = rectangle6.Width;
                        float maxHeight1 = rectangle6.Height;
                        Bitmap t = LoadResourceBitmap("me-bridge.jpg");
                        // The bridge image is scaled to fit a diameter / 3 square while keeping
                        // its aspect ratio.
                        float scale1 = Math.Min(maxWidth1 / t.Width, maxHeight1 / t.Height);
                        int scaledW1 = (int)(t.Width * scale1);
                        int scaledH1 = (int)(t.Height * scale1);
                        // ******  image SNR Meter Panel  ...basic layer on the STD
                        float maxWidthSNR = diameter;
                        float maxHeightSNR = diameter;
                        Bitmap q = LoadResourceBitmap("snr.jpg");
                        // Fit-inside scale: taking the smaller of the two ratios keeps the aspect
                        // ratio. A 400 × 300 face image with diameter 130 scales by 0.325 to 130 ×
                        // 97 and is centred with a 16-pixel top margin.
                        float scaleSNR = Math.Min(maxWidthSNR / q.Width, maxHeightSNR / q.Height);

                        // ****** draw and resize panel Image ******
 
                        g0e.InterpolationMode = InterpolationMode.HighQualityBilinear;
                        g0e.CompositingQuality = CompositingQuality.HighQuality;
                        // ******  scale panel image to fit ******
                        int scaledWSNR = (int)(q.Width * scaleSNR);
                        int scaledHSNR = (int)(q.Height * scaleSNR);
                        g0e.DrawImage(q, rect.X + ((int)maxWidthSNR - scaledWSNR) / 2, rect.Y + ((int)maxHeightSNR - scaledHSNR) / 2, scaledWSNR, scaledHSNR);



                        // ******************** rotation from centre wheel*********
                        if (magiceyedebug && !signalDBGCHKBox.Checked)
                            gk.DrawRectangle(redPen, destRect);
                        int x = imagek.Width / 2;   //get the middle point
                        int y = imagek.Height / 2;  //get the middle point
                        Point offScreenPoint1 = new Point(x, y);
                        // The wheel turns by 90 + anglePoint about the middle of its bitmap, so at
                        // 270° it turns a full circle and appears as stored. The acorn and lamp
                        // are painted first, then the needle strokes, then the wheel, hub, bridge
                        // image and pivot dot on top.
                        gk.Transform = RotateAroundPoint(90 + anglePoint, offScreenPoint1);
                        g0e.FillPie(magicBlack, acornRect, 0, 360); // display black acorn
                        g0e.FillPie(magicLED, rectangle3b, 0, 360);
                        gk.DrawImage(L, x - (wheelRect.Width / 2), y - (wheelRect.Height / 2), wheelRect.Width, wheelRect.Height);
                        // ******************** draw  lineOfSignal ******** 

                        g0e.DrawLine(redPen, eyeCenter.X, eyeCenter.Y + (diameter / 4), (eyeCenter.X + (PointX * 1.1f)), (eyeCenter.Y + (diameter / 4)) + (PointY * 1.1f));
                        // The three strokes share the pivot: a thin red line to 1.1 × diameter /
                        // 2, a 2-pixel red line to 1.1 × diameter / 3, and a 3-pixel dark line to
                        // 1.1 × diameter / 6, all along anglePoint.
                        g0e.DrawLine(redMaxPen, eyeCenter.X, eyeCenter.Y + (diameter / 4), (eyeCenter.X + (PointX2 * 1.1f)), (eyeCenter.Y + (diameter / 4) + (PointY2 * 1.1f)));
                        g0e.DrawLine(lowBold, eyeCenter.X, eyeCenter.Y + (diameter / 4), (eyeCenter.X + (PointX3 * 1.1f)), (eyeCenter.Y + (diameter / 4) + (PointY3 * 1.1f)));

                        g0e.DrawImage(imagek, eyeCenter.X - (destRect.Width / 2), (eyeCenter.Y + (diameter / 4)) - (destRect.Height / 2));  // draw the image
                        g0e.FillPie(magicDark2, rectangle5, 0, 360);

                        g0e.DrawImage(t, eyeCenter.X - maxWidth1 / 2, (eyeCenter.Y + (diameter * 15 / 66)), scaledW1, scaledH1);  // bridge signal meter ...font


                        // -------- led light units -----------
                        g0e.FillPie(magicyellow2, rectangle4, 0, 360);

                        if (checkBoxSNRPanel.Checked)
                        {
                            // ------- 2 side panels unit under the base -----------
                            g0e.FillRectangle(magicCiano, rectangle5b);
                            g0e.FillPie(magicCiano, rectangle2b, 0, 360);
                        }

                        // -------- combined image --------
                        g.DrawImage(image0e, 0, 0);
                        // The meter reloads its three resource images on every paint, so each is
                        // disposed here along with the temporary bitmaps, paths and Graphics
                        // objects.
                        gk.Dispose();
                        imagek.Dispose();
                        g0e.Dispose();
                        rgn0e.Dispose();
                        gPath0e.Dispose();
                        image0e.Dispose();
                        L.Dispose();
                        t.Dispose();
                        q.Dispose();

                        // Debug readout: this paint's strength, the needle's offset from its 218°
                        // rest angle, and the current strengthOld.
                        if (magiceyedebug && !signalDBGCHKBox.Checked)
                        {
                            Font drawFont = new Font("Arial", 16);
                            SolidBrush lDrawBrush = new SolidBrush(System.Drawing.Color.Red);
                            float shift0 = anglePoint - 218;

                            g.DrawString(strength.ToString("F"), drawFont, lDrawBrush, (float)(eyeCenter.X * 4 / 9), ((eyeCenter.Y + diameter) / 2));
                            g.DrawString((shift0).ToString("F"), drawFont, lDrawBrush, (float)(eyeCenter.X * 8 / 6), ((eyeCenter.Y + diameter) / 2));
                            label4.Text = anglePoint.ToString("F");

                            g.DrawString(strengthOld.ToString("F"), drawFont, lDrawBrush, (float)(eyeCenter.X * 4 / 9), 25 + (int)((eyeCenter.Y + diameter) / 2));
                        }
                        break;
                    case 15: // Analog SNR Meter (Lamp)

                        // Identical to the meter above except that the face image comes from a
                        // different resource, so any change to one meter needs the same edit in
                        // the other.
                        diameter = 32 + 14 * MagicEyeSizetrackBar1.Value;
                        eyeCenter = new Point(32 + diameter / 2, 32 + diameter / 2);


                        rect.X = eyeCenter.X - (diameter / 2);
                        rect.Y = eyeCenter.Y - (diameter / 2);
                        rect.Width = diameter;
                        rect.Height = diameter;

                        rectangle2.X = eyeCenter.X - (diameter / 2);
                        rectangle2.Y = eyeCenter.Y - (diameter * 4 / 12);
                        rectangle2.Width = diameter;
                        rectangle2.Height = diameter;


                        rectangle3.X = eyeCenter.X - (diameter / 2);
                        rectangle3.Y = eyeCenter.Y + (diameter / 4);
                        rectangle3.Width = diameter;
                        rectangle3.Height = diameter;

                        rectangle5.Width = diameter / 12;
                        rectangle5.Height = diameter / 12;
                        rectangle5.X = eyeCenter.X - (rectangle5.Width / 2);
                        rectangle5.Y = (eyeCenter.Y + (diameter / 4)) - (rectangle5.Height / 2);

                        rectangle4.X = eyeCenter.X - (diameter / 128);
                        rectangle4.Y = (eyeCenter.Y + (diameter / 4)) - (diameter / 128);
                        rectangle4.Width = (diameter / 64);
                        rectangle4.Height = (diameter / 64);

                        rectangle2b.Width = diameter / 5;
                        rectangle2b.Height = diameter / 5;
                        rectangle2b.X = eyeCenter.X - (rectangle2b.Width / 2);
                        rectangle2b.Y = ((eyeCenter.Y + (diameter / 3)) - (rectangle2b.Height * 2 / 3));

                        rectangle3b.X = eyeCenter.X - (diameter / 10);
                        rectangle3b.Y = (eyeCenter.Y + (diameter / 4)) - (diameter / 10);
                        rectangle3b.Width = diameter / 5;
                        rectangle3b.Height = diameter / 5;

                        // ******* define grey soft plate under the structures
                        Color lightGreyColor2 = Color.FromArgb(80, 90, 80);
                        backColor = Color.FromArgb(eyetransparency, 0, 160, 0); //green

                        Color cyanColor2 = Color.FromArgb(10, 20, 40);
                        magicCiano = new SolidBrush(cyanColor2);
                        rectangle5b.X = 0;
                        rectangle5b.Y = eyeCenter.Y + diameter * 8 / 30;
                        rectangle5b.Width = eyeCenter.X * 2;
                        rectangle5b.Height = diameter - rectangle5b.Y / 2;

                        Rectangle acornRect2 = new Rectangle();
                        acornRect2.Width = diameter * 4 / 14;
                        acornRect2.Height = diameter * 4 / 14;
                        acornRect2.X = eyeCenter.X - acornRect2.Width / 2;
                        acornRect2.Y = (eyeCenter.Y + (diameter / 4)) - acornRect2.Height / 2;

                        disColor = Color.FromArgb(255, 60, 60, 60);
                        magicLED = new SolidBrush(lightGreyColor2);
                        magicBlack = new SolidBrush(Color.FromArgb(0, 0, 0));
                        //********* Draw Indicator  Layout  ********

                        hpointx1 = new Point(eyeCenter.X, rect.Y);
                        hpointy2 = new Point(eyeCenter.X, rect.Y + diameter);
                        vpointx1 = new Point(rect.X, eyeCenter.Y);
                        vpointy2 = new Point(rect.X + diameter, eyeCenter.Y);

                        Color sovftgrey5 = Color.FromArgb(eyetransparency, 50, 50, 50);
                        magicDark = new SolidBrush(sovftgrey5);
                        magicDark2 = new SolidBrush(Color.FromArgb(40, 40, 40));
                        magicYellow = new SolidBrush(Color.FromArgb(200, 150, 50));
                        magicyellow2 = new SolidBrush(Color.FromArgb(10, 10, 10));
                        //**********************************************************

                        // ******* define grey soft plate under the inductor structure
                        Bitmap image0e2 = new Bitmap(rect.Width + diameter, (rect.Height / 2) + diameter);
                        GraphicsPath gPath0e2 = new GraphicsPath();
                        gPath0e2.AddPie(rect, 0, 360);
                        Region rgn0e2 = new Region(gPath0e2);
                        Graphics g0e2 = Graphics.FromImage(image0e2);
                        g0e2.SmoothingMode = SmoothingMode.HighQuality;
                        g0e2.Clip = rgn0e2;

                        // ****** Parameters that configure Inductor ******
                        g.SmoothingMode = SmoothingMode.HighQuality;

                        if (magiceyedebug)
                        {
                            if (!signalDBGCHKBox.Checked)
                                strength = (int)Math.Round((10.6f * trackBar1.Value), 3);
                            else
                                strength = (int)Math.Round((10.6f * _control.VisualSNR), 3);
                        }
                        else
                            strength = (int)Math.Round((10.6f * _control.VisualSNR), 3);

                        // ------ offset calculation point --------

                        double sinpointtx2a = (diameter / 2) * Math.Cos((anglePoint) * Math.PI / 180);
                        double sinptx2a = (diameter / 2) * Math.Sin((anglePoint) * Math.PI / 180);
                        double sinpointtx2a2 = ((diameter / 3) * Math.Cos((anglePoint) * Math.PI / 180));
                        double sinptx2a2 = (diameter / 3) * Math.Sin((anglePoint) * Math.PI / 180);
                        double sinpointtx2a3 = (diameter / 6) * Math.Cos((anglePoint) * Math.PI / 180);
                        double sinptx2a3 = (diameter / 6) * Math.Sin((anglePoint) * Math.PI / 180);
                        float PointX2b = Convert.ToSingle(sinpointtx2a);
                        float PointY2b = Convert.ToSingle(sinptx2a);
                        float PointX2b2 = Convert.ToSingle(sinpointtx2a2);
                        float PointY2b2 = Convert.ToSingle(sinptx2a2);
                        float PointX2b3 = Convert.ToSingle(sinpointtx2a3);
                        float PointY2b3 = Convert.ToSingle(sinptx2a3);

                        // ****** image Wheel  ******
                        wheelRect = new Rectangle();
                        wheelRect.X = 0;
                        wheelRect.Y = 0;
                        wheelRect.Width = diameter / 4;
                        wheelRect.Height = diameter / 12;
                        Bitmap imagek2 = new Bitmap((int)(wheelRect.Width * 3), (int)(wheelRect.Height * 3));
                        Rectangle destRect2 = new Rectangle(0, 0, wheelRect.Width * 3, wheelRect.Height * 3);
                        Graphics gk2 = Graphics.FromImage(imagek2);
                        gk2.SmoothingMode = SmoothingMode.HighQuality;
                        float maxWidth0b= diameter;
                        float maxHeight0b = diameter;
                        Bitmap L2 = LoadResourceBitmap("MEinductor00.jpg");
                        float scale0b = Math.Min(maxWidth0b / L2.Width, maxHeight0b / L2.Height);

                        // ******  image Bridge ...general font
                        rectangle6.X = eyeCenter.X;
                        rectangle6.Y = eyeCenter.Y;
                        rectangle6.Width = diameter / 3;
                        rectangle6.Height = diameter / 3;
                        float maxWidth1b = rectangle6.Width;
                        float maxHeight1b = rectangle6.Height;
                        Bitmap t2 = LoadResourceBitmap("me-bridge.jpg");
                        float scale1b = Math.Min(maxWidth1b / t2.Width, maxHeight1b / t2.Height);
                        int scaledW1b = (int)(t2.Width * scale1b);
                        int scaledH1b = (int)(t2.Height * scale1b);

                        // ******  image SNR Meter Panel  ...basic layer on the STD
                        float maxWidthSNR2 = diameter;
                        float maxHeightSNR2 = diameter;
                        // The one resource that differs from the previous meter: the face image.
                        Bitmap q2 = LoadResourceBitmap("snr-sepia.jpg");
                        float scaleSNR2 = Math.Min(maxWidthSNR2 / q2.Width, maxHeightSNR2 / q2.Height);


                        g0e2.InterpolationMode = InterpolationMode.HighQualityBilinear;
                        g0e2.CompositingQuality = CompositingQuality.HighQuality;
                        // ******  scale panel image to fit ******
                        int scaledWSNR2 = (int)(q2.Width * scaleSNR2);
                        int scaledHSNR2 = (int)(q2.Height * scaleSNR2);
                        g0e2.DrawImage(q2, rect.X + ((int)maxWidthSNR2 - scaledWSNR2) / 2, rect.Y + ((int)maxHeightSNR2 - scaledHSNR2) / 2, scaledWSNR2, scaledHSNR2);




                        // ******************** rotation from centre wheel*********
                        if (magiceyedebug && !signalDBGCHKBox.Checked)
                            gk2.DrawRectangle(redPen, destRect2);
                        int x2 = imagek2.Width / 2;   //get the middle point
                        int y2 = imagek2.Height / 2;  //get the middle point
                        Point offScreenPoint2 = new Point(x2, y2);
                        gk2.Transform = RotateAroundPoint(90 + anglePoint, offScreenPoint2);
                        g0e2.FillPie(magicBlack, acornRect2, 0, 360); // display black acorn
                        g0e2.FillPie(magicLED, rectangle3b, 0, 360);
                        gk2.DrawImage(L2, x2 - (wheelRect.Width / 2), y2 - (wheelRect.Height / 2), wheelRect.Width, wheelRect.Height);
                        // ******************** draw  lineOfSignal ******** 

                        g0e2.DrawLine(redPen, eyeCenter.X, eyeCenter.Y + (diameter / 4), (eyeCenter.X + (PointX2b * 1.1f)), (eyeCenter.Y + (diameter / 4)) + (PointY2b * 1.1f));
                        g0e2.DrawLine(redMaxPen, eyeCenter.X, eyeCenter.Y + (diameter / 4), (eyeCenter.X + (PointX2b2 * 1.1f)), (eyeCenter.Y + (diameter / 4) + (PointY2b2 * 1.1f)));
                        g0e2.DrawLine(lowBold, eyeCenter.X, eyeCenter.Y + (diameter / 4), (eyeCenter.X + (PointX2b3 * 1.1f)), (eyeCenter.Y + (diameter / 4) + (PointY2b3 * 1.1f)));

                        g0e2.DrawImage(imagek2, eyeCenter.X - (destRect2.Width / 2), (eyeCenter.Y + (diameter / 4)) - (destRect2.Height / 2));  // draw the image
                        g0e2.FillPie(magicDark2, rectangle5, 0, 360);

                        g0e2.DrawImage(t2, eyeCenter.X - maxWidth1b / 2, (eyeCenter.Y + (diameter * 15 / 66)), scaledW1b, scaledH1b);  // bridge signal meter ...font


                        // -------- led light units -----------
                        g0e2.FillPie(magicyellow2, rectangle4, 0, 360);

                        if (checkBoxSNRPanel.Checked)
                        {
                            // ------- 2 side panels unit under the base -----------
                            g0e2.FillRectangle(magicCiano, rectangle5b);
                            g0e2.FillPie(magicCiano, rectangle2b, 0, 360);
                        }

                        // -------- combined image --------
                        g.DrawImage(image0e2, 0, 0);
                        gk2.Dispose();
                        imagek2.Dispose();
                        g0e2.Dispose();
                        rgn0e2.Dispose();
                        gPath0e2.Dispose();
                        image0e2.Dispose();
                        L2.Dispose();
                        t2.Dispose();
                        q2.Dispose();

                        if (magiceyedebug && !signalDBGCHKBox.Checked)
                        {
                            Font drawFont = new Font("Arial", 16);
                            SolidBrush lDrawBrush = new SolidBrush(System.Drawing.Color.Red);
                            float shift0 = anglePoint - 218;

                            g.DrawString(strength.ToString("F"), drawFont, lDrawBrush, (float)(eyeCenter.X * 4 / 9), ((eyeCenter.Y + diameter) / 2));
                            g.DrawString((shift0).ToString("F"), drawFont, lDrawBrush, (float)(eyeCenter.X * 8 / 6), ((eyeCenter.Y + diameter) / 2));
                            label4.Text = anglePoint.ToString("F");

                            g.DrawString(strengthOld.ToString("F"), drawFont, lDrawBrush, (float)(eyeCenter.X * 4 / 9), 25 + (int)((eyeCenter.Y + diameter) / 2));
                        }
                        break;
                }
                // Debug controls are shown only when debug mode is on and the SNR box is cleared;
                // in every other case they are hidden on each paint. label1 then shows the
                // strength after the style's scaling, replacing the slider value written by
                // trackBar1_Scroll.
                if (magiceyedebug)
                {
                    if (!signalDBGCHKBox.Checked)
                    {
                        trackBar1.Visible = true;
                        trackBar1.Enabled = true;
                        label1.Visible = true;
                        label1.Enabled = true;
                        label2.Visible = true;
                        label2.Enabled = true;
                        label3.Visible = true;
                        label3.Enabled = true;
                        label4.Visible = true;
                        label4.Enabled = true;
                        label1.Text = (strength).ToString();
                        label3.Text = (MagicEyeSizetrackBar1.Value).ToString();
                        // ****** output for line  ****** 
                        g.DrawLine(lpen, hpointx1, hpointy2);     // display cross
                        g.DrawLine(lpen, vpointx1, vpointy2);
                    }
                    else
                    {
                        trackBar1.Visible = false;
                        trackBar1.Enabled = false;
                        label1.Visible = false;
                        label1.Enabled = false;
                        label2.Visible = false;
                        label2.Enabled = false;
                        label3.Visible = false;
                        label3.Enabled = false;
                        label4.Visible = false;
                        label4.Enabled = false;
                    }
                }
                else
                {
                    trackBar1.Visible = false;
                    trackBar1.Enabled = false;
                    label1.Visible = false;
                    label1.Enabled = false;
                    label2.Visible = false;
                    label2.Enabled = false;
                    label3.Visible = false;
                    label3.Enabled = false;
                    label4.Visible = false;
                    label4.Enabled = false;
                }
            }


        }

        /// <summary>
        /// Appends a closed rounded rectangle centred on (RCenterX, RCenterY) to gPath, going
        /// clockwise from the top edge. Each straight edge is shortened by RoundRadius at both ends
        /// and joined by a quarter arc taken from a 2 × RoundRadius square in the corner. With
        /// width 40, height 30 and radius 5 centred at (50, 50), the top edge runs from (35, 35) to
        /// (65, 35). Every edge has positive length only while RoundRadius is at most half the
        /// shorter side.
        /// </summary>
        private void BuildRoundedRectangle(GraphicsPath gPath, float RCenterX, float RCenterY, float Rwidth, float Rheight, float RoundRadius)
        {
            RectangleF arcRect = new RectangleF();
            float x = 0;
            float y = 0;
            x = RCenterX - Rwidth / 2;
            y = RCenterY - Rheight / 2;
            gPath.AddLine(RoundRadius + x, y, Rwidth - RoundRadius + x, y);
            arcRect.X = x + Rwidth - 2 * RoundRadius;
            arcRect.Y = y;
            arcRect.Width = 2 * RoundRadius;
            arcRect.Height = 2 * RoundRadius;
            gPath.AddArc(arcRect, -90, 90);
            gPath.AddLine(Rwidth + x, RoundRadius + y, Rwidth + x, Rheight - RoundRadius + y);
            arcRect.X = x + Rwidth - 2 * RoundRadius;
            arcRect.Y = y + Rheight - 2 * RoundRadius;
            arcRect.Width = 2 * RoundRadius;
            arcRect.Height = 2 * RoundRadius;
            gPath.AddArc(arcRect, 0, 90);
            gPath.AddLine(Rwidth - RoundRadius + x, Rheight + y, RoundRadius + x, Rheight + y);
            arcRect.X = x;
            arcRect.Y = Rheight - 2 * RoundRadius + y;
            arcRect.Width = 2 * RoundRadius;
            arcRect.Height = 2 * RoundRadius;
            gPath.AddArc(arcRect, 90, 90);
            gPath.AddLine(x, Rheight - RoundRadius + y, x, RoundRadius + y);
            arcRect.X = x;
            arcRect.Y = y;
            arcRect.Width = 2 * RoundRadius;
            arcRect.Height = 2 * RoundRadius;
            gPath.AddArc(arcRect, 180, 90);
            gPath.CloseFigure();
        }
        /// <summary>
        /// Fills the part of a circle above a horizontal chord, leaving cutOutLen pixels cut away
        /// at the bottom. a = asin((radius − cutOutLen) / radius) is the chord's angle below the
        /// horizontal. The arc runs from 180° − a over the top to 360° + a, and CloseFigure adds
        /// the chord. With radius 44 and cutOutLen 55, a ≈ −14.5°, so the chord lies 11 pixels
        /// above the centre. cutOutLen must be between 0 and 2 × radius; outside that range
        /// Math.Asin returns NaN.
        /// </summary>
        private void DrawCutCircle(Graphics g, Brush brush, Point centerPos, int radius, int cutOutLen)
        {
            RectangleF rect = new RectangleF(centerPos.X - radius, centerPos.Y - radius, radius * 2, radius * 2);
            float a = (float)(Math.Asin((1.0f * (radius - cutOutLen)) / radius) / Math.PI * 180);

            using (GraphicsPath p = new GraphicsPath())
            {
                p.AddArc(rect, 180 - a, 180 + 2 * a);
                p.CloseFigure();
                g.FillPath(brush, p);
            }
        }

        /// <summary>
        /// Runs on each foreground paint, even while stopped. It moves the needle at most one step,
        /// using the strength left by the previous PaintBand, then repaints. The needle therefore
        /// trails the signal by one paint and glides rather than jumps.
        /// </summary>
        private void controlInterface_CustomPaintHandler(object sender, CustomPaintEventArgs e)
        {
            // Keeps the target non-negative, since the meters compute strength from an unclamped
            // SNR.
            strength = Math.Abs(strength);

            // The target for strengthOld is 4 × strength; both sides are multiplied by 10. Without
            // Sensitivity the needle stops once it is within 10 units of the target. With
            // Sensitivity it keeps stepping until the two are exactly equal.
            if ((Math.Abs(10 * 4 * strength - 10 * strengthOld)) >= 100 || checkBoxSensitivity.Checked)
            {
                if ((10 * 4 * strength) != (10 * strengthOld))
                {
                    // ***** move forward the needle  *****
                    if ((10 * 4 * strength) > (10 * strengthOld))
                    {
                        // A normal step moves strengthOld 10 units and the needle 0.25°. If the
                        // remaining gap is still 190 units or more, it becomes a fast step of 40
                        // units and 1°. Starting from rest with an SNR of 25 on a meter (target
                        // 1060), 22 fast steps reach 880 and 240°, then 18 slow steps reach 1060
                        // and 244.5°.
                        strengthOld += 10;

                        if (Math.Abs(10 * 4 * strength - 10 * strengthOld) < 1900)
                        {
                            anglePoint = angleOldPoint + 0.25f; // angle correction and adjustment  S-METER
                        }
                        else
                        {
                            anglePoint = angleOldPoint + 1.00f;
                            strengthOld += 30;
                        }
                    }
                    // ***** move backward the needle  *****
                    else
                    {
                        strengthOld -= 10;
                        if (Math.Abs(10 * 4 * strength - 10 * strengthOld) < 1900)
                        {
                            anglePoint = angleOldPoint - 0.25f; // angle correction and adjustment  S-METER
                        }
                        else
                        {
                            anglePoint = angleOldPoint - 1.00f;
                            strengthOld -= 30;
                        }
                    }

                    // ******* needle movement right/left limit  *******
                    if (anglePoint < 218) { anglePoint = 218; }
                    // Limits the angle to 218..322. strengthOld is not limited, so it can keep
                    // moving while the needle waits at a stop.
                    if (anglePoint > 322) { anglePoint = 322; }

                    // Storing the clamped angle makes the next step start from the limit.
                    angleOldPoint = anglePoint;

                }
            }
            PaintBand((SpectrumAnalyzer)sender, e.Graphics);
        }

        /// <summary>
        /// Hooked to the background paint event in the constructor; it draws nothing.
        /// </summary>
        private void controlInterface_BackgroundCustomPaintHandler(object sender, CustomPaintEventArgs e)
        {

        }

        /// <summary>
        /// Indices 14 and 15, the two meters, swap the Beam slider for the Sensitivity and Panel
        /// boxes. The index is saved so the constructor can restore it. This handler also runs when
        /// the constructor sets SelectedIndex.
        /// </summary>
        private void MagicEyeTypecomboBox1_SelectedIndexChanged_1(object sender, EventArgs e)
        {
            _control.Perform();
            if (MagicEyeTypecomboBox1.SelectedIndex == 14 ||
                MagicEyeTypecomboBox1.SelectedIndex == 15)
            {
                TransparencytrackBar.Visible = false;
                labelTransparency.Visible = false;
                checkBoxSensitivity.Visible = true;
                checkBoxSNRPanel.Visible = true;
            }
            else
            {
                TransparencytrackBar.Visible = true;
                labelTransparency.Visible = true;
                checkBoxSensitivity.Visible = false;
                checkBoxSNRPanel.Visible = false;
            }
            Utils.SaveSetting("plugin.magiceye.type", MagicEyeTypecomboBox1.SelectedIndex);
        }

        /// <summary>
        /// Scroll is raised only by user moves, so each drag both calls the host's Perform and
        /// saves the size.
        /// </summary>
        private void MagicEyeSizetrackBar1_Scroll(object sender, EventArgs e)
        {
            _control.Perform();
            Utils.SaveSetting("plugin.magiceye.size", MagicEyeSizetrackBar1.Value);
        }

        /// <summary>
        /// Same as the size handler, for the beam alpha read by PaintBand.
        /// </summary>
        private void TransparencytrackBar_Scroll(object sender, EventArgs e)
        {
            _control.Perform();
            Utils.SaveSetting("plugin.magiceye.transparency", TransparencytrackBar.Value);
        }

        /// <summary>
        /// Opens a fixed web address through Process.Start.
        /// </summary>
        private void VersionlinkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("https://github.com/MeldeRa/SDRSharp-Magic-Eye-Plugin");
        }

        /// <summary>
        /// PaintBand overwrites this with the scaled strength on the next debug paint.
        /// </summary>
        private void trackBar1_Scroll(object sender, EventArgs e)
        {
            label1.Text = trackBar1.Value.ToString();
        }

        private void ControlPanel_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Also fires from the constructor when the saved value differs from the unchecked default.
        /// </summary>
        private void checkBoxSensitivity_CheckedChanged(object sender, EventArgs e)
        {
            _control.Perform();
            Utils.SaveSetting("plugin.magiceye.sensitivity", checkBoxSensitivity.Checked);
        }

        /// <summary>
        /// Also fires from the constructor when the saved value is true, since the box starts
        /// unchecked.
        /// </summary>
        private void checkBoxSNRPanel_CheckedChanged(object sender, EventArgs e)
        {
            _control.Perform();
            Utils.SaveSetting("plugin.magiceye.snrpanel", checkBoxSNRPanel.Checked);
        }

        private void groupBox1_Enter(object sender, EventArgs e)
        {
        }

        private void radioButton2_CheckedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Releases the designer container if there is one, then the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and places the controls. The order of the type list fixes the indices used by
        /// PaintBand's switch and by the meter check in the type handler. The size and Beam slider
        /// ranges (3..16 and 25..255) are the bounds the constructor enforces. The starting values
        /// set here are replaced by the constructor. The SNR debug box starts checked, so the live
        /// VisualSNR drives the display until it is cleared.
        /// </summary>
        private void InitializeComponent()
        {
            this.MagicEyeTypecomboBox1 = new System.Windows.Forms.ComboBox();
            this.MagicEyeSizetrackBar1 = new System.Windows.Forms.TrackBar();
            this.labelEyeType = new System.Windows.Forms.Label();
            this.labelEyeSize = new System.Windows.Forms.Label();
            this.TransparencytrackBar = new System.Windows.Forms.TrackBar();
            this.labelTransparency = new System.Windows.Forms.Label();
            this.VersionlinkLabel1 = new System.Windows.Forms.LinkLabel();
            this.trackBar1 = new System.Windows.Forms.TrackBar();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.checkBoxSensitivity = new System.Windows.Forms.CheckBox();
            this.checkBoxSNRPanel = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.signalDBGCHKBox = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.MagicEyeSizetrackBar1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TransparencytrackBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
            this.SuspendLayout();
            // 
            // MagicEyeTypecomboBox1
            // 
            this.MagicEyeTypecomboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.MagicEyeTypecomboBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MagicEyeTypecomboBox1.FormattingEnabled = true;
            this.MagicEyeTypecomboBox1.Items.AddRange(new object[] {
            "Off",
            "EM4 series",
            "EM84 series",
            "6E5",
            "6H5",
            "AM1, EM1, EM3",
            "EM5, EM11, EM35",
            "6EG5 12UG5G TI65",
            "6T5",
            "6E5MT, 6ME2, EM71",
            "6GE12A",
            "6E1P, (6|19)BR5, (E|U)M80, Y119",
            "(6|19)DA5, (6|19)DG7, (E|U)M81",
            "EM85, UM85",
            "Analog SNR Meter",
            "Analog SNR Meter (Lamp)"});
            this.MagicEyeTypecomboBox1.Location = new System.Drawing.Point(3, 8);
            this.MagicEyeTypecomboBox1.Name = "MagicEyeTypecomboBox1";
            this.MagicEyeTypecomboBox1.Size = new System.Drawing.Size(189, 21);
            this.MagicEyeTypecomboBox1.TabIndex = 0;
            this.MagicEyeTypecomboBox1.SelectedIndexChanged += new System.EventHandler(this.MagicEyeTypecomboBox1_SelectedIndexChanged_1);
            // 
            // MagicEyeSizetrackBar1
            // 
            this.MagicEyeSizetrackBar1.Cursor = System.Windows.Forms.Cursors.NoMoveHoriz;
            this.MagicEyeSizetrackBar1.Location = new System.Drawing.Point(-1, 35);
            this.MagicEyeSizetrackBar1.Maximum = 16;
            this.MagicEyeSizetrackBar1.Minimum = 3;
            this.MagicEyeSizetrackBar1.Name = "MagicEyeSizetrackBar1";
            this.MagicEyeSizetrackBar1.Size = new System.Drawing.Size(134, 45);
            this.MagicEyeSizetrackBar1.TabIndex = 16;
            this.MagicEyeSizetrackBar1.TickStyle = System.Windows.Forms.TickStyle.None;
            this.MagicEyeSizetrackBar1.Value = 4;
            this.MagicEyeSizetrackBar1.Scroll += new System.EventHandler(this.MagicEyeSizetrackBar1_Scroll);
            // 
            // labelEyeType
            // 
            this.labelEyeType.AutoSize = true;
            this.labelEyeType.Location = new System.Drawing.Point(192, 11);
            this.labelEyeType.Name = "labelEyeType";
            this.labelEyeType.Size = new System.Drawing.Size(31, 13);
            this.labelEyeType.TabIndex = 18;
            this.labelEyeType.Text = "Type";
            // 
            // labelEyeSize
            // 
            this.labelEyeSize.AutoSize = true;
            this.labelEyeSize.Location = new System.Drawing.Point(134, 38);
            this.labelEyeSize.Name = "labelEyeSize";
            this.labelEyeSize.Size = new System.Drawing.Size(27, 13);
            this.labelEyeSize.TabIndex = 19;
            this.labelEyeSize.Text = "Size";
            // 
            // TransparencytrackBar
            // 
            this.TransparencytrackBar.Cursor = System.Windows.Forms.Cursors.NoMoveHoriz;
            this.TransparencytrackBar.LargeChange = 25;
            this.TransparencytrackBar.Location = new System.Drawing.Point(-1, 59);
            this.TransparencytrackBar.Maximum = 255;
            this.TransparencytrackBar.Minimum = 25;
            this.TransparencytrackBar.Name = "TransparencytrackBar";
            this.TransparencytrackBar.Size = new System.Drawing.Size(134, 45);
            this.TransparencytrackBar.SmallChange = 10;
            this.TransparencytrackBar.TabIndex = 20;
            this.TransparencytrackBar.TickStyle = System.Windows.Forms.TickStyle.None;
            this.TransparencytrackBar.Value = 25;
            this.TransparencytrackBar.Scroll += new System.EventHandler(this.TransparencytrackBar_Scroll);
            // 
            // labelTransparency
            // 
            this.labelTransparency.AutoSize = true;
            this.labelTransparency.Location = new System.Drawing.Point(134, 62);
            this.labelTransparency.Name = "labelTransparency";
            this.labelTransparency.Size = new System.Drawing.Size(34, 13);
            this.labelTransparency.TabIndex = 21;
            this.labelTransparency.Text = "Beam";
            // 
            // VersionlinkLabel1
            // 
            this.VersionlinkLabel1.AutoSize = true;
            this.VersionlinkLabel1.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.VersionlinkLabel1.Location = new System.Drawing.Point(4, 88);
            this.VersionlinkLabel1.Name = "VersionlinkLabel1";
            this.VersionlinkLabel1.Size = new System.Drawing.Size(54, 14);
            this.VersionlinkLabel1.TabIndex = 22;
            this.VersionlinkLabel1.TabStop = true;
            this.VersionlinkLabel1.Text = "linkLabel1";
            this.VersionlinkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.VersionlinkLabel1_LinkClicked);
            // 
            // trackBar1
            // 
            this.trackBar1.Location = new System.Drawing.Point(3, 101);
            this.trackBar1.Maximum = 100;
            this.trackBar1.Name = "trackBar1";
            this.trackBar1.Size = new System.Drawing.Size(206, 45);
            this.trackBar1.TabIndex = 23;
            this.trackBar1.Visible = false;
            this.trackBar1.Scroll += new System.EventHandler(this.trackBar1_Scroll);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(178, 86);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(35, 13);
            this.label1.TabIndex = 24;
            this.label1.Text = "label1";
            this.label1.Visible = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(83, 86);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(35, 13);
            this.label2.TabIndex = 25;
            this.label2.Text = "label2";
            this.label2.Visible = false;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(167, 38);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(35, 13);
            this.label3.TabIndex = 26;
            this.label3.Text = "label3";
            this.label3.Visible = false;
            // 
            // checkBoxSensitivity
            // 
            this.checkBoxSensitivity.AutoSize = true;
            this.checkBoxSensitivity.Location = new System.Drawing.Point(7, 63);
            this.checkBoxSensitivity.Name = "checkBoxSensitivity";
            this.checkBoxSensitivity.Size = new System.Drawing.Size(73, 17);
            this.checkBoxSensitivity.TabIndex = 27;
            this.checkBoxSensitivity.Text = "Sensitivity";
            this.checkBoxSensitivity.UseVisualStyleBackColor = true;
            this.checkBoxSensitivity.Visible = false;
            this.checkBoxSensitivity.CheckedChanged += new System.EventHandler(this.checkBoxSensitivity_CheckedChanged);
            // 
            // checkBoxSNRPanel
            // 
            this.checkBoxSNRPanel.AutoSize = true;
            this.checkBoxSNRPanel.Location = new System.Drawing.Point(86, 63);
            this.checkBoxSNRPanel.Name = "checkBoxSNRPanel";
            this.checkBoxSNRPanel.Size = new System.Drawing.Size(53, 17);
            this.checkBoxSNRPanel.TabIndex = 28;
            this.checkBoxSNRPanel.Text = "Panel";
            this.checkBoxSNRPanel.UseVisualStyleBackColor = true;
            this.checkBoxSNRPanel.CheckedChanged += new System.EventHandler(this.checkBoxSNRPanel_CheckedChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Enabled = false;
            this.label4.Location = new System.Drawing.Point(134, 86);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(35, 13);
            this.label4.TabIndex = 29;
            this.label4.Text = "label4";
            this.label4.Visible = false;
            // 
            // signalDBGCHKBox
            // 
            this.signalDBGCHKBox.AutoSize = true;
            this.signalDBGCHKBox.Checked = true;
            this.signalDBGCHKBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.signalDBGCHKBox.Location = new System.Drawing.Point(173, 62);
            this.signalDBGCHKBox.Name = "signalDBGCHKBox";
            this.signalDBGCHKBox.Size = new System.Drawing.Size(49, 17);
            this.signalDBGCHKBox.TabIndex = 30;
            this.signalDBGCHKBox.Text = "SNR";
            this.signalDBGCHKBox.UseVisualStyleBackColor = true;
            this.signalDBGCHKBox.Visible = false;
            // 
            // ControlPanel
            // 
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.trackBar1);
            this.Controls.Add(this.VersionlinkLabel1);
            this.Controls.Add(this.TransparencytrackBar);
            this.Controls.Add(this.checkBoxSNRPanel);
            this.Controls.Add(this.checkBoxSensitivity);
            this.Controls.Add(this.MagicEyeSizetrackBar1);
            this.Controls.Add(this.labelEyeType);
            this.Controls.Add(this.signalDBGCHKBox);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.labelTransparency);
            this.Controls.Add(this.labelEyeSize);
            this.Controls.Add(this.MagicEyeTypecomboBox1);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "ControlPanel";
            this.Size = new System.Drawing.Size(225, 147);
            this.Load += new System.EventHandler(this.ControlPanel_Load);
            ((System.ComponentModel.ISupportInitialize)(this.MagicEyeSizetrackBar1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TransparencytrackBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
