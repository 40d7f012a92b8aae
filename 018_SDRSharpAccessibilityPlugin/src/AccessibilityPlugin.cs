/*
 * Hosts an accessibility control panel and forwards its setting changes to an on-screen display
 * engine, a shortcut-key engine, a docked toolbar host and a floating toolbar. The panel object is
 * cast to three interfaces (OSD, shortcuts, toolbar), and each handler switches on the property
 * name and copies the panel's current value into the matching engine or toolbar. Initialize must
 * run before anything else: it subscribes every handler and creates every engine before
 * LoadSettings assigns persisted values through the panel, so any change events raised during
 * loading reach existing targets. Close saves those values back, and Dispose releases the forms
 * and engines.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.PanView;
using SDRSharp.Radio;

namespace SDRSharp.AccessibilityPlugin
{
	internal class AccessibilityPlugin : ISharpPlugin, IDisposable
	{
		/// <summary>
		/// The same object as osdControl, shortcutsControl and toolBarControl, each of which is
		/// this panel seen through a different interface.
		/// </summary>
		private UserControl controlPanel;
		/// <summary>
		/// Kept so that a second ShowKey request can close the legend that is already open.
		/// </summary>
		private Form legend;
		private Form floatingToolBar;
		/// <summary>
		/// Non-null only while the dialog is shown or while a hidden one is waiting to be disposed.
		/// </summary>
		private Form frequencyDialog;
		private ShortcutEngine shortcuts;
		private OSDEngine osd;
		private ISharpControl sharpControl;
		private IToolBarButtonsControl toolBarControl;
		private IShortcutsControl shortcutsControl;
		private IOnScreenDisplayControl osdControl;
		private IButtonHost buttonHost;
		/// <summary>
		/// The floating toolbar form seen through its control interface; it holds the same
		/// reference as floatingToolBar.
		/// </summary>
		private IFloatingToolbarControl externalToolbar;

		public UserControl Gui
		{
			get { return this.controlPanel; }
		}

		public string DisplayName
		{
			get { return "Accessibility Control"; }
		}

		/// <summary>
		/// The OSD engine is created before the shortcut engine and both toolbars because each of
		/// them takes it as a constructor argument, and both toolbars share the panel's toolbar
		/// menu.
		/// </summary>
		public void Initialize(ISharpControl control)
		{
			this.sharpControl = control;

			// Create the user interface elements
			this.controlPanel = new AccessibilityControlPanel(this.sharpControl);

			// Handle a backcolor change event
			this.controlPanel.BackColorChanged += new EventHandler(this.ControlPanel_BackColorChanged);

			// Wire up OSD property changed event
			this.osdControl = (IOnScreenDisplayControl)this.controlPanel;
			this.osdControl.OSDPropertyChanged += new OnScreenDisplayPropertyChanged(OsdControl_OSDPropertyChanged);

			// Wire up shortcuts property chnaged event
			this.shortcutsControl = (IShortcutsControl)this.controlPanel;
			this.shortcutsControl.ShortcutsPropertyChanged += new ShortcutsPropertyChanged(ShortcutsControl_ShortcutsPropertyChanged);

			// Wire up the toolbar control property changed event
			this.toolBarControl = (IToolBarButtonsControl)this.controlPanel;
			this.toolBarControl.ToolbarPropertyChanged += new ToolbarButtonsPropertyChanged(ToolBarControl_ToolbarPropertyChanged);

			// Instatiate and configure the OSD engine
			this.osd = new OSDEngine(this.sharpControl);
			// These startup values are placeholders until LoadSettings assigns the panel's values.
			// For example, text size becomes the stored value or 32, not 46.
			this.osd.Enabled = false;
			this.osd.Brightness = 255;
			this.osd.Posistion = TextPosistion.Center;
			this.osd.TextSize = 46;
			this.osd.FadeOutDelay = 100;

			// Instatiate the shortcut key engine
			this.shortcuts = new ShortcutEngine(this.sharpControl, this.osd);

			// Wire up key events for the Show Key and Frequency Entry Dialog
			this.shortcuts.PropertyChanged += new ShortcutsPropertyChanged(Shortcuts_PropertyChanged);

			// Create the toolbar buttons host control
			this.buttonHost = new ToolbarButtonsHost(this.sharpControl, this.osd, this.toolBarControl.Menu);
			// Both toolbars start hidden, and SetToolbarButtonsVisibility later picks at most one
			// of them to show.
			this.buttonHost.Visible = false;
						
			// Create the floating toolbar
			this.floatingToolBar = new FloatingToolbar(this.sharpControl, this.osd, this.toolBarControl.Menu);
			this.externalToolbar = (IFloatingToolbarControl)this.floatingToolBar;
			this.floatingToolBar.Visible = false;

			// Set the floating toolbar backcolor to match that of the control panel
			this.SetBackcolors();

			// Load the persisted settings
			this.LoadSettings();

			// Add the toolbar buttons to the SDR# main form
			sharpControl.RegisterFrontControl((UserControl)this.buttonHost, (PluginPosition)4);
		}

		/// <summary>
		/// The shortcut engine raises "ShowKey" to toggle the key legend and "FrequencyEntry" to
		/// open the frequency dialog. Any other property name is ignored.
		/// </summary>
		private void Shortcuts_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "ShowKey":
					this.SetBackcolors();
					this.ShowKey();
					break;
				case "FrequencyEntry":
					this.ShowFrequencyEntryDialog();
					break;
			}
		}
		
		public void Close()
		{
			this.SaveSettings();
			this.shortcuts.Dispose();
		}

		private void ControlPanel_BackColorChanged(object sender, EventArgs e)
		{
			this.SetBackcolors();
		}

		/// <summary>
		/// Relays changes from the floating toolbar back to the panel, so closing it from the
		/// toolbar clears the panel's floating flag.
		/// </summary>
		private void ExternalToolbar_FloatingButtonsProperyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "CloseFloatingToolbar":
					this.toolBarControl.FloatingToolbarEnabled = false;
					break;
				case "ButtonSet":
					// The comparison stops an unchanged button set from being written back into
					// the panel.
					if (this.toolBarControl.CurrentButtonSet != this.externalToolbar.CurrentButtonSet)
					{
						this.toolBarControl.CurrentButtonSet = this.externalToolbar.CurrentButtonSet;
					}
					break;
			}
		}

		private void ToolBarControl_ToolbarPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				// Both flags feed the same decision, so a change to either one recomputes
				// visibility from scratch.
				case "ShowFloatingToolbar":
					this.SetToolbarButtonsVisibility();
					break;
				case "ToolbarButtonsEnabled":
					this.SetToolbarButtonsVisibility();
					break;
				case "ButtonSet":
					// Keeps the docked and floating toolbars on the same button set as the panel.
					this.buttonHost.CurrentButtonSet = this.toolBarControl.CurrentButtonSet;
					this.externalToolbar.CurrentButtonSet = this.toolBarControl.CurrentButtonSet;
					break;
				case "ShowDetectorType":
					// Reads from osdControl because the toolbar and OSD interfaces are the same
					// panel object.
					this.osd.ShowDetectorType = this.osdControl.ShowDetector;
					break;
				case "TopMost":
					this.externalToolbar.AlwaysTopMost = this.toolBarControl.FloatingToolbarTopMost;
					break;
				case "BorderStyle":
					this.externalToolbar.ShowBorder = this.toolBarControl.FloatingToolbarShowBorder;
					break;
			}
		}

		private void ShortcutsControl_ShortcutsPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "ShortcutsEnabled":
					// The engine's resulting Enabled value, not the panel's, is what the OSD is
					// told.
					this.shortcuts.Enabled = this.shortcutsControl.ShortCutsEnabled;
					this.osd.ShortcutsEnabled = this.shortcuts.Enabled;
					break;
				case "ShowKey":
					this.SetBackcolors();
					this.ShowKey();
					break;
			}
		}

		private void OsdControl_OSDPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "OnScreenDisplayEnabled":
					this.osd.Enabled = this.osdControl.OnScreenDisplayEnabled;
					break;
				case "TextSize":
					this.osd.TextSize = this.osdControl.TextSize;
					break;
				case "Brightness":
					this.osd.Brightness = this.osdControl.Brightness;
					break;
				case "FadeoutDelay":
					this.osd.FadeOutDelay = this.osdControl.FadeoutDelay;
					break;
				case "ShowDetectorType":
					this.osd.ShowDetectorType = this.osdControl.ShowDetector;
					break;
				case "Posistion":
					this.osd.Posistion = this.osdControl.OSDPosistion;
					break;
				case "Suppress":
					this.osd.Suppress = this.osdControl.Suppress;
					break;
			}
		}

		/// <summary>
		/// Reads each value with a default that applies when nothing is stored. Integer settings
		/// are cast straight to ButtonSet and TextPosistion, and a C# enum cast does not reject
		/// numbers outside the defined members.
		/// </summary>
		private void LoadSettings()
		{
			// Tool bar buttons settings
			this.toolBarControl.ToolbarButtonsEnabled = Utils.GetBooleanSetting("accessibilityControl.toolbarButtonsEnabled", true);
			this.toolBarControl.CurrentButtonSet = (ButtonSet)Utils.GetIntSetting("accessibilityControl.currentToolbarButtonSet", 0);
			this.toolBarControl.FloatingToolbarEnabled = Utils.GetBooleanSetting("accessibilityControl.floatingToolbarEnabled", false);
			this.toolBarControl.FloatingToolbarTopMost = Utils.GetBooleanSetting("accessibilityControl.floatingToolbarTopMost", true);
			// This key string does not match the property name, but SaveSettings uses the
			// identical string, so the two must be changed together.
			this.toolBarControl.FloatingToolbarShowBorder = Utils.GetBooleanSetting("accessibilityControl.fhideFloatingToolbarBorder", true);

			// Shortcuts Settings
			this.shortcutsControl.ShortCutsEnabled = Utils.GetBooleanSetting("accessibilityControl.shortcutsEnabled", true);

			// OSD Settings
			this.osdControl.Brightness = Utils.GetIntSetting("accessibilityControl.alpha", 255);
			this.osdControl.TextSize = Utils.GetIntSetting("accessibilityControl.textSize", 32);
			this.osdControl.FadeoutDelay = Utils.GetIntSetting("accessibilityControl.fadeoutDelay", 100);
			this.osdControl.ShowDetector = Utils.GetBooleanSetting("accessibilityControl.showDetector", true);
			this.osdControl.OSDPosistion = (TextPosistion)Utils.GetIntSetting("accessibilityControl.textPosistion", 3);
			// The OSD enabled flag is assigned last, after its appearance values.
			this.osdControl.OnScreenDisplayEnabled = Utils.GetBooleanSetting("accessibilityControl.osdEnabled", true);
		}

		/// <summary>
		/// Writes the same keys LoadSettings reads, storing the enums as integers.
		/// </summary>
		private void SaveSettings()
		{
			// Tool bar buttons settings
			Utils.SaveSetting("accessibilityControl.toolbarButtonsEnabled", this.toolBarControl.ToolbarButtonsEnabled);
			Utils.SaveSetting("accessibilityControl.currentToolbarButtonSet", (int)this.toolBarControl.CurrentButtonSet);
			Utils.SaveSetting("accessibilityControl.floatingToolbarEnabled", this.toolBarControl.FloatingToolbarEnabled);
			Utils.SaveSetting("accessibilityControl.floatingToolbarTopMost", this.toolBarControl.FloatingToolbarTopMost);
			Utils.SaveSetting("accessibilityControl.fhideFloatingToolbarBorder", this.toolBarControl.FloatingToolbarShowBorder);

			// Shortcuts Settings
			Utils.SaveSetting("accessibilityControl.shortcutsEnabled", this.shortcutsControl.ShortCutsEnabled);

			// OSD Settings
			Utils.SaveSetting("accessibilityControl.osdEnabled", this.osdControl.OnScreenDisplayEnabled);
			Utils.SaveSetting("accessibilityControl.textSize", this.osdControl.TextSize);
			Utils.SaveSetting("accessibilityControl.fadeoutDelay", this.osdControl.FadeoutDelay);
			Utils.SaveSetting("accessibilityControl.alpha", this.osdControl.Brightness);
			Utils.SaveSetting("accessibilityControl.showDetector", this.osdControl.ShowDetector);
			Utils.SaveSetting("accessibilityControl.textPosistion", (int)this.osdControl.OSDPosistion);
		}

		/// <summary>
		/// Works as a toggle. If the legend is open it is closed; otherwise a new modal legend is
		/// built with the main form's back colour. ShowDialog blocks until the legend closes.
		/// </summary>
		private void ShowKey()
		{
			if (this.legend != null && this.legend.Visible)
			{
				this.legend.Close();
				return;
			}
			this.legend = new KeyLegend(this.controlPanel.ParentForm.BackColor);
			this.legend.ShowDialog();
		}

		private void ShowFrequencyEntryDialog()
		{
			// A visible dialog means one is already open, so the request is ignored. A hidden
			// leftover is disposed before a new one is made.
			if (this.frequencyDialog != null)
			{
				if (this.frequencyDialog.Visible)
				{
					return;
				}
				this.frequencyDialog.Dispose();
				this.frequencyDialog = null;
			}

			this.frequencyDialog = new FrequencyDialog(sharpControl);
			try
			{
				// ParentForm is null until the panel is hosted, and the resulting exception is
				// swallowed so the dialog keeps its default colour.
				this.frequencyDialog.BackColor = this.controlPanel.ParentForm.BackColor;
			}
			catch (Exception) { }
			this.frequencyDialog.ShowDialog();
			this.frequencyDialog.Dispose();
			this.frequencyDialog = null;
		}

		/// <summary>
		/// Enabled and floating: the floating toolbar shows and the docked buttons hide. Enabled
		/// and not floating: the docked buttons show and the floating toolbar hides. Disabled: both
		/// are hidden.
		/// </summary>
		private void SetToolbarButtonsVisibility()
		{
			if (this.toolBarControl.ToolbarButtonsEnabled)
			{
				if (this.toolBarControl.FloatingToolbarEnabled)
				{
					this.buttonHost.Visible = false;
					this.externalToolbar.AlwaysTopMost = this.toolBarControl.FloatingToolbarTopMost;
					this.externalToolbar.ShowToolbar();
				}
				else
				{
					this.buttonHost.Visible = true;
					this.externalToolbar.HideToolbar();
				}
			}
			else
			{
				this.buttonHost.Visible = false;
				this.externalToolbar.HideToolbar();
			}
		}

		/// <summary>
		/// Copies the main form's back colour to the floating toolbar. Failures, such as a missing
		/// parent form, are swallowed.
		/// </summary>
		private void SetBackcolors()
		{
			try
			{
				if (this.floatingToolBar != null)
				{
					this.floatingToolBar.BackColor = this.controlPanel.ParentForm.BackColor;
				}
			}
			catch (Exception) { }
		}

		public void Dispose()
		{
			this.controlPanel.Dispose();
			if (this.legend != null)
			{
				this.legend.Dispose();
			}
			this.floatingToolBar.Dispose();
			this.shortcuts.Dispose();
			this.osd.Dispose();
			if (this.frequencyDialog != null)
			{
				this.frequencyDialog.Dispose();
			}
		}
	}
}
