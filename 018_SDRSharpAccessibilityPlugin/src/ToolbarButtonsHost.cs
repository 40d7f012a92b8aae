/*
 * Hosts one swappable set of controls inside panel1, chosen by a ButtonSet value. Setting
 * CurrentButtonSet stores the value and calls SetButtons, which disposes the previous set, clears
 * the panel and builds the new one from the host control and, for most sets, the OSD engine. The
 * context button only opens the menu passed in, which this class neither fills nor disposes. Until
 * a set is chosen, the panel is empty: the constructor creates only a placeholder and does not
 * build the DetectorButtons default.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SDRSharp.Common;

namespace SDRSharp.AccessibilityPlugin
{
    /// <summary>
    /// The toolbar docked in the host's window: one button set at a time, and the context button
    /// that opens the shared button-set menu.
    /// </summary>
    public class ToolbarButtonsHost : UserControl, IButtonHost
    {
        private readonly ISharpControl sharpControl;
        private readonly OSDEngine osdControl;
        private readonly ContextMenuStrip menu;
        /// <summary>
        /// Starts as DetectorButtons, though no set is built until SetButtons runs, so the getter
        /// can report a set that is not shown.
        /// </summary>
        private ButtonSet curButtonSet = ButtonSet.DetectorButtons;
        private UserControl currentButtons;
        private Panel panel1;
        private ContextButton contextButton1;
        private ToolTip toolTip1;

        public ToolbarButtonsHost(ISharpControl control, OSDEngine osd, ContextMenuStrip menuStrip)
        {
            this.InitializeComponent();
            this.sharpControl = control;
            this.osdControl = osd;
            this.menu = menuStrip;
            // The placeholder gives the first SetButtons a control to dispose; the constructor
            // does not add it to the panel.
            this.currentButtons = new UserControl();
            this.contextButton1.MouseDown += new MouseEventHandler(this.ContextButton1_MouseDown);
        }

        public ButtonSet CurrentButtonSet
        {
            get
            {
                return this.curButtonSet;
            }
            set
            {
                // The field is stored before the build, so it holds the new value even if a
                // constructor in SetButtons throws.
                this.curButtonSet = value;
                this.SetButtons(value);
            }
        }

        private void ContextButton1_MouseDown(object sender, MouseEventArgs e)
        {
            // Any mouse button opens the menu, placed at the press point in the context button's
            // coordinates.
            this.menu.Show(this.contextButton1, e.Location);
        }

        /// <summary>
        /// Disposes the shown set and builds the new one, as the floating toolbar does.
        /// </summary>
        public void SetButtons(ButtonSet NewButtons)
        {
            // A failure while disposing the old set is ignored, so the new set is still built.
            try
            {
                this.currentButtons.Dispose();
            }
            catch (Exception) { }
            // The panel is emptied before the new set is added, so it holds at most one set.
            this.panel1.Controls.Clear();

            // SetButtons does not update curButtonSet itself, so calling it directly leaves
            // CurrentButtonSet on its previous value.
            switch (NewButtons)
            {
                case ButtonSet.DetectorButtons:
                    this.currentButtons = new DetectorSet(this.sharpControl, this.osdControl);
                    break;
                case ButtonSet.BandSelector:
                    this.currentButtons = new BandSelector(this.sharpControl, this.osdControl);
                    break;
                case ButtonSet.SquelchControl:
                    this.currentButtons = new SquelchControl(this.sharpControl, this.osdControl);
                    break;
                case ButtonSet.BandwidthControl:
                    this.currentButtons = new BandwidthControl(this.sharpControl, this.osdControl);
                    break;
                case ButtonSet.MemoryButtons:
                    this.currentButtons = new MemoryButtons(this.sharpControl, this.osdControl);
                    break;
                case ButtonSet.FFTControls:
                    this.currentButtons = new FFTControls(this.sharpControl, this.osdControl);
                    break;
                case ButtonSet.AGCControls:
                    this.currentButtons = new AgcControl(this.sharpControl, this.osdControl);
                    break;
                case ButtonSet.ModeControl:
                    this.currentButtons = new ModeControl(this.sharpControl, this.osdControl);
                    break;
                case ButtonSet.BandwidthStepper:
                    this.currentButtons = new BandwidthStepper(this.sharpControl, this.osdControl);
                    break;
                case ButtonSet.FrequencyStepper:
                    // FrequencyStepper, ResourceMonitor, DirectFrequencyControl, SpectrumStepper
                    // and SNRMeter are built without the OSD engine.
                    this.currentButtons = new FrequencyStepper(this.sharpControl);
                    break;
                case ButtonSet.ResourceMonitor:
                    this.currentButtons = new ResourceMonitor();
                    break;
                case ButtonSet.FrequencyEntry:
                    this.currentButtons = new DirectFrequencyControl(this.sharpControl);
                    break;
                case ButtonSet.SpectrumStepper:
                    this.currentButtons = new SpectrumStepper(this.sharpControl);
                    break;
                case ButtonSet.SNRMeters:
                    this.currentButtons = new SNRMeter(this.sharpControl);
                    break;
                default:
                    // A value not listed here leaves the bar empty.
                    this.currentButtons = new UserControl();
                    // Returning skips docking and adding, so the fresh placeholder is there only
                    // for the next SetButtons to dispose.
                    return;
            }
            this.currentButtons.Visible = true;
            // Fill docking makes the set take the panel's whole area, and the panel is anchored on
            // all sides so it follows the host's size.
            this.currentButtons.Dock = DockStyle.Fill;
            this.panel1.Controls.Add(this.currentButtons);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panel1 = new Panel();
            this.contextButton1 = new ContextButton();
            this.toolTip1 = new ToolTip(this.components);
            this.SuspendLayout();
            this.panel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(617, 48);
            this.contextButton1.Location = new Point(620, 2);
            this.contextButton1.Name = "contextButton1";
            this.contextButton1.Size = new Size(15, 16);
            this.toolTip1.SetToolTip(this.contextButton1, "Select toolbar buttons...");
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.contextButton1);
            this.Controls.Add(this.panel1);
            this.Name = "ToolbarButtonsHost";
            this.Size = new Size(637, 48);
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                // components owns only toolTip1; the panel, the shown set and the context button
                // are disposed by the base class as child controls, and the menu is not disposed
                // here.
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
