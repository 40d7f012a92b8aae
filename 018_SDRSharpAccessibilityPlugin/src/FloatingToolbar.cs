/*
 * Shows a small tool window that hosts one swappable panel of radio controls next to a Play/Stop
 * button and a menu button. The caller supplies the radio control, the OSD engine and the menu,
 * and every hosted panel is built from the first two. The Play button and the window title follow
 * the radio's StartRadio/StopRadio property notifications. Setting CurrentButtonSet rebuilds the
 * hosted panel, and OnMove relies on that property matching what is hosted. When ShowBorder is
 * true the border is removed and the window is dragged by hand through the mouse handlers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.PanView;
using SDRSharp.Radio;

namespace SDRSharp.AccessibilityPlugin
{
    public partial class FloatingToolbar : Form, IFloatingToolbarControl
    {
        /// <summary>
        /// Only records the selection; the panel stays empty until CurrentButtonSet or SetButtons
        /// is called, since the constructor builds no button set.
        /// </summary>
        private ButtonSet curButtonSet = ButtonSet.DetectorButtons;
        readonly OSDEngine osdControl;
        readonly ISharpControl sharpControl;
        readonly ContextMenuStrip menu;
        /// <summary>
        /// Drag state shared by the three mouse handlers. The offsets are the mouse position
        /// relative to the window's top-left corner, in screen pixels, captured on mouse down.
        /// </summary>
        bool dragging = false;
        int xOffset = 0;
        int yOffset = 0;
        /// <summary>
        /// Backing value for ShowBorder; writing this field directly does not change the border
        /// style.
        /// </summary>
        public bool _showBorder = false;
        private UserControl currentButtons;

        public FloatingToolbar(ISharpControl control, OSDEngine osd, ContextMenuStrip menuStrip)
        {
            InitializeComponent();
            this.sharpControl = control;
            this.sharpControl.PropertyChanged += this.SharpControl_PropertyChanged;
            this.osdControl = osd;
            this.menu = menuStrip;

            // A placeholder so that the first SetButtons call has a control to dispose.
            this.currentButtons = new UserControl();
            
            this.contextButton1.MouseDown += new MouseEventHandler(ContextButton1_MouseDown);

            //Mouse events for moving the window around.
            this.MouseDown += new MouseEventHandler(FloatingToolbar_MouseDown);
            this.MouseUp += new MouseEventHandler(FloatingToolbar_MouseUp);
            this.MouseMove += new MouseEventHandler(FloatingToolbar_MouseMove);
        }
        #region event handlers

        void FloatingToolbar_MouseMove(object sender, MouseEventArgs e)
        {
            //This section sets the cursors over designated drag areas.
            if (this.FormBorderStyle == FormBorderStyle.None)
            {
                RectangleF LeftDragArea = new System.Drawing.RectangleF(0, 0, 30, this.Height);
                // Starts 20 pixels from the right edge and just below the context button. With a
                // width of 713 and the button's bottom at 18, it covers x from 693 and y from 20.
                RectangleF RightDragArea = new System.Drawing.RectangleF(this.Width - 20, contextButton1.Bottom + 2, 30, this.Height);

                if (LeftDragArea.Contains(e.Location) || RightDragArea.Contains(e.Location))
                {
                    this.Cursor = Cursors.SizeAll;
                }
                else
                {
                    this.Cursor = Cursors.Default;
                }
            }
            else
            {
                this.Cursor = Cursors.Default;
            }

            // Dragging only moves the window when it has no border; with the fixed border the
            // title bar handles moving instead.
            if (dragging && this.FormBorderStyle == FormBorderStyle.None)
            {
                // Keeps the grab point under the cursor. For example, a window at (100,200)
                // grabbed at (130,215) gives offsets (30,15); when the mouse reaches (180,240) the
                // window moves to (150,225).
                this.Location = new Point(Control.MousePosition.X - xOffset, Control.MousePosition.Y - yOffset);
                // Repaints at once so the window keeps up with the mouse during the drag.
                this.Update();
            }
        }

        void FloatingToolbar_MouseUp(object sender, MouseEventArgs e)
        {
            dragging = false;
        }

        void FloatingToolbar_MouseDown(object sender, MouseEventArgs e)
        {
            // Dragging starts on a press anywhere on the form's own surface, not only inside the
            // drag areas shown by the cursor. Presses on child controls go to those controls and
            // do not reach this handler.
            xOffset = Control.MousePosition.X - this.Location.X;
            yOffset = Control.MousePosition.Y - this.Location.Y;
            dragging = true;
        }

        void ContextButton1_MouseDown(object sender, MouseEventArgs e)
        {
            // Opens the menu at the click point, relative to the small context button rather than
            // the form.
            this.menu.Show(contextButton1, e.Location);
        }

        #endregion
        #region Event Handler

        private void SharpControl_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Only the start and stop notifications change the button and title; all other
                // property names are ignored.
                case "StartRadio":
                case "StopRadio":
                    this.SetPlayButtonState();
                    this.SetTitleText();
                    break;
            }
        }
        #endregion
        #region IFloatingToolbarControl
        public ButtonSet CurrentButtonSet
        {
            get
            {
                return this.curButtonSet;
            }
            // Rebuilds the panel on every assignment, even when the value is unchanged.
            set
            {
                this.curButtonSet = value;
                this.SetButtons(value);
            }
        }

        public bool AlwaysTopMost
        {
            get
            {
                return this.TopMost;
            }
            set
            {
                this.TopMost = value;
            }
        }

        public bool ShowBorder
        {
            get
            {
                return _showBorder;
            }
            set
            {
                _showBorder = value;
                // True means no border, which is also the only state in which the drag areas and
                // manual dragging work.
                if (value)
                {
                    this.FormBorderStyle = FormBorderStyle.None;
                }
                else
                {
                    this.FormBorderStyle = FormBorderStyle.FixedSingle;
                }
                
                // Invalidate and Refresh repaint the window straight away after the border style
                // changes.
                this.Invalidate();
                this.Refresh();
            }
        }

        /// <summary>
        /// Changes the buttons on the floating tool bar.
        /// </summary>
        /// <param name="NewButtons"></param>
        public void SetButtons(ButtonSet NewButtons)
        {
            // Any exception from disposing the old panel is swallowed so that the swap can still
            // go ahead.
            try
            {
                this.currentButtons.Dispose();
            }
            catch (Exception) { }
            // Clearing detaches the old panel; each case below then adds a single new panel docked
            // to fill panel1.
            this.panel1.Controls.Clear();

            // This does not update curButtonSet, so calling it directly leaves CurrentButtonSet
            // reporting the old set. OnMove depends on the two agreeing. A value with no case
            // leaves the panel empty and currentButtons pointing at the disposed control.
            switch (NewButtons)
            {
                case ButtonSet.DetectorButtons:
                    this.currentButtons = new DetectorSet(this.sharpControl, this.osdControl);
                    this.currentButtons.Visible = true;
                    this.currentButtons.Dock = DockStyle.Fill;
                    this.panel1.Controls.Add(this.currentButtons);
                    break;
                case ButtonSet.BandSelector:
                    this.currentButtons = new BandSelector(this.sharpControl, this.osdControl);
                    this.currentButtons.Visible = true;
                    this.currentButtons.Dock = DockStyle.Fill;
                    this.panel1.Controls.Add(this.currentButtons);
                    break;
                case ButtonSet.SquelchControl:
                    this.currentButtons = new SquelchControl(this.sharpControl, this.osdControl);
                    this.currentButtons.Visible = true;
                    this.currentButtons.Dock = DockStyle.Fill;
                    this.panel1.Controls.Add(this.currentButtons);
                    break;
                case ButtonSet.BandwidthControl:
                    this.currentButtons = new BandwidthControl(this.sharpControl, this.osdControl);
                    this.currentButtons.Visible = true;
                    this.currentButtons.Dock = DockStyle.Fill;
                    this.panel1.Controls.Add(this.currentButtons);
                    break;
                case ButtonSet.MemoryButtons:
                    this.currentButtons = new MemoryButtons(this.sharpControl, this.osdControl);
                    this.currentButtons.Visible = true;
                    this.currentButtons.Dock = DockStyle.Fill;
                    this.panel1.Controls.Add(this.currentButtons);
                    break;
                case ButtonSet.FFTControls:
                    this.currentButtons = new FFTControls(this.sharpControl, this.osdControl);
                    this.currentButtons.Visible = true;
                    this.currentButtons.Dock = DockStyle.Fill;
                    this.panel1.Controls.Add(this.currentButtons);
                    break;
                case ButtonSet.AGCControls:
                    this.currentButtons = new AgcControl(this.sharpControl, this.osdControl);
                    this.currentButtons.Visible = true;
                    this.currentButtons.Dock = DockStyle.Fill;
                    this.panel1.Controls.Add(this.currentButtons);
                    break;
                case ButtonSet.ModeControl:
                    this.currentButtons = new ModeControl(this.sharpControl, this.osdControl);
                    this.currentButtons.Visible = true;
                    this.currentButtons.Dock = DockStyle.Fill;
                    this.panel1.Controls.Add(this.currentButtons);
                    break;
                case ButtonSet.BandwidthStepper:
                    this.currentButtons = new BandwidthStepper(this.sharpControl, this.osdControl);
                    this.currentButtons.Visible = true;
                    this.currentButtons.Dock = DockStyle.Fill;
                    this.panel1.Controls.Add(this.currentButtons);
                    break;
                case ButtonSet.FrequencyStepper:
                    // This set and the ones below are built without the OSD engine, and
                    // ResourceMonitor takes neither the radio control nor the OSD engine.
                    this.currentButtons = new FrequencyStepper(this.sharpControl);
                    this.currentButtons.Visible = true;
                    this.currentButtons.Dock = DockStyle.Fill;
                    this.panel1.Controls.Add(this.currentButtons);
                    break;
                case ButtonSet.ResourceMonitor:
                    this.currentButtons = new ResourceMonitor();
                    this.currentButtons.Visible = true;
                    this.currentButtons.Dock = DockStyle.Fill;
                    this.panel1.Controls.Add(this.currentButtons);
                    break;
                case ButtonSet.FrequencyEntry:
                    this.currentButtons = new DirectFrequencyControl(this.sharpControl);
                    this.currentButtons.Visible = true;
                    this.currentButtons.Dock = DockStyle.Fill;
                    this.panel1.Controls.Add(this.currentButtons);
                    break;
                case ButtonSet.SpectrumStepper:
                    this.currentButtons = new SpectrumStepper(this.sharpControl);
                    this.currentButtons.Visible = true;
                    this.currentButtons.Dock = DockStyle.Fill;
                    this.panel1.Controls.Add(this.currentButtons);
                    break;
                   
                case ButtonSet.SNRMeters:
                    this.currentButtons = new SNRMeter(this.sharpControl);
                    this.currentButtons.Visible = true;
                    this.currentButtons.Dock = DockStyle.Fill;
                    this.panel1.Controls.Add(this.currentButtons);
                    break;
            }
        }

        /// <summary>
        /// Sets the floating tool bar to hidden,
        /// </summary>
        public void HideToolbar()
        { 
            this.Hide();
        }

        /// <summary>
        /// Sets the floating tool bar to visible,
        /// </summary>
        public void ShowToolbar()
        {
            this.Show();
        }
        #endregion

        private void FloatingToolbar_Load(object sender, EventArgs e)
        {
            // The MouseEnter handler is attached here rather than in the constructor, so hover
            // focusing only starts once the form has loaded.
            this.MouseEnter += this.FloatingToolbar_MouseEnter;
            // Brings the button and title into line with the radio's current state, because
            // property notifications only arrive on later changes.
            this.SetPlayButtonState();
            this.SetTitleText();


        }

        private void FloatingToolbar_MouseEnter(object sender, EventArgs e)
        {
            //Makes it so that the window just has to hover over the floating 
            //toolbar and it focuses it letting it accept mouse wheel scrolls.
            this.Focus();
        }

        private void Button1_Click(object sender, EventArgs e)
        {
            try
            {
                // This only sends the start or stop request. The button text and title change when
                // the matching StartRadio/StopRadio notification arrives.
                if (this.sharpControl.IsPlaying)
                {
                    // Clears the on-screen text before stopping.
                    this.osdControl.WriteText(string.Empty);
                    this.sharpControl.StopRadio();
                }
                else
                {
                    this.sharpControl.StartRadio();
                }
            }
            catch (Exception) { }
        }

        private void SetPlayButtonState()
        {
            if (this.sharpControl.IsPlaying)
            {
                this.button1.Text = "Stop";
                this.toolTip1.SetToolTip(this.button1, "Stop Radio");
            }
            else
            {
                this.button1.Text = "Play";
                this.toolTip1.SetToolTip(this.button1, "Start Radio");
            }
        }

        private void SetTitleText()
        {
            string isOrNot;
            if (this.sharpControl.IsPlaying)
            {
                isOrNot = "Playing...";
            }
            else
            {
                isOrNot = "Stopped";
            }
            // Gives, for example, "<product> v<version> - Playing...", with the name and version
            // read from the application's assembly information.
            this.Text = Application.ProductName + " v" + Application.ProductVersion + " - " + isOrNot;
        }

        //The SMeter metering needs to be redrawn on move.
        protected override void OnMove(EventArgs e)
        {
            // The cast assumes that the hosted panel is an SNRMeter whenever the property says
            // SNRMeters, which holds when the set was chosen through CurrentButtonSet.
            if (this.CurrentButtonSet == ButtonSet.SNRMeters)
                ((SNRMeter)this.currentButtons).RefreshMeter();

            base.OnMove(e);
        }
    }
}
