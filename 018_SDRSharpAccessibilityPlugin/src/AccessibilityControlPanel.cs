/*
 * Holds the accessibility plug-in's settings and shows the on/off ones in check boxes, plus a
 * button-set combo box with a matching context menu. Each setting is a field behind a property.
 * Its setter stores the value, mirrors it into its control under the updating flag, and raises one
 * of three change events with a name string that listeners match on. User edits flow the other
 * way: a control's handler calls the same setter, so the field, the controls and the event stay in
 * step. InitializeComponent must run before the constructor fills the combo box and menu from
 * ButtonSetNames.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SDRSharp.Common;

namespace SDRSharp.AccessibilityPlugin
{
    /// <summary>
    /// The plug-in's settings panel: on-screen display, keyboard shortcuts and toolbar buttons.
    /// Every property set raises its change event, even with an unchanged value, so the plug-in's
    /// loading of saved settings also pushes them into the engines.
    /// </summary>
    public class AccessibilityControlPanel : UserControl, IOnScreenDisplayControl, IShortcutsControl, IToolBarButtonsControl
    {
        /// <summary>
        /// Position i names ButtonSet value i: the constructor tags menu item i with (ButtonSet)i,
        /// and the combo box index is cast the same way, so this order must follow the enum's
        /// numbering. Fourteen names give valid indexes 0 to 13.
        /// </summary>
        internal static readonly string[] ButtonSetNames =
        {
            "Detectors", "Band Selector", "Memory Buttons", "Mode Control", "Bandwidth Control", "Bandwidth Stepper",
            "Squelch Control", "FFT Controls", "AGC Controls", "Frequency Stepper", "Frequency Entry",
            "Resource Monitor", "Spectrum Stepper", "SNR Meter"
        };

        private readonly ISharpControl sharpControl;
        private bool osdEnabled;
        private int fadeoutDelay;
        private int brightness;
        private int textSize;
        private bool showDetector;
        private TextPosistion osdPosistion;
        private bool suppress;
        private bool shortcutsEnabled;
        private bool toolbarButtonsEnabled;
        private bool floatingToolbarEnabled;
        private bool floatingToolbarTopMost;
        private bool floatingToolbarShowBorder;
        private ButtonSet currentButtonSet;
        /// <summary>
        /// Set while code writes a control, so that control's change handler skips writing the
        /// value back; see Sync and CurrentButtonSet.
        /// </summary>
        private bool updating;

        private IContainer components;
        private ContextMenuStrip buttonSetMenu;
        private GroupBox osdGroupBox;
        internal CheckBox OsdEnabledCheckBox;
        internal Button DisplaySettingsButton;
        private GroupBox shortcutsGroupBox;
        internal CheckBox ShortcutsEnabledCheckBox;
        internal Button ShowKeyButton;
        private GroupBox toolbarGroupBox;
        internal CheckBox ToolbarEnabledCheckBox;
        private Label buttonSetLabel;
        internal ComboBox ButtonSetComboBox;
        internal CheckBox FloatingCheckBox;
        internal CheckBox TopMostCheckBox;
        internal CheckBox HideBorderCheckBox;
        private ToolTip toolTip1;

        public AccessibilityControlPanel(ISharpControl control)
        {
            this.sharpControl = control;
            this.InitializeComponent();
            // Runs after InitializeComponent has created the combo box and menu; combo index i and
            // menu item i both stand for (ButtonSet)i.
            this.ButtonSetComboBox.Items.AddRange(ButtonSetNames);
            for (int i = 0; i < ButtonSetNames.Length; i++)
            {
                // The Tag carries the enum value, so the shared click handler and CurrentButtonSet
                // match items by value rather than by text.
                ToolStripMenuItem item = new ToolStripMenuItem(ButtonSetNames[i]) { Tag = (ButtonSet)i };
                item.Click += this.ButtonSetMenuItem_Click;
                this.buttonSetMenu.Items.Add(item);
            }
            this.BackColorChanged += this.AccessibilityControlPanel_BackColorChanged;
        }

        /// <summary>
        /// Listeners tell settings apart by PropertyChangedEventArgs.PropertyName, which is the
        /// string passed to RaiseOsd, RaiseShortcuts or RaiseToolbar and not always the property's
        /// own name.
        /// </summary>
        public event OnScreenDisplayPropertyChanged OSDPropertyChanged;

        public event ShortcutsPropertyChanged ShortcutsPropertyChanged;

        public event ToolbarButtonsPropertyChanged ToolbarPropertyChanged;

        #region IOnScreenDisplayControl

        public bool OnScreenDisplayEnabled
        {
            get { return this.osdEnabled; }
            set
            {
                this.osdEnabled = value;
                // Sync writes the box under the updating flag, so its CheckedChanged handler does
                // not call this setter again and raise a second event.
                this.Sync(this.OsdEnabledCheckBox, value);
                this.RaiseOsd("OnScreenDisplayEnabled");
            }
        }

        /// <summary>
        /// No control on this panel shows this or the other OSD display values, so these setters
        /// sync nothing and only store and raise.
        /// </summary>
        public int FadeoutDelay
        {
            get { return this.fadeoutDelay; }
            set
            {
                this.fadeoutDelay = value;
                this.RaiseOsd("FadeoutDelay");
            }
        }

        public int Brightness
        {
            get { return this.brightness; }
            set
            {
                this.brightness = value;
                this.RaiseOsd("Brightness");
            }
        }

        public int TextSize
        {
            get { return this.textSize; }
            set
            {
                this.textSize = value;
                this.RaiseOsd("TextSize");
            }
        }

        public bool ShowDetector
        {
            get { return this.showDetector; }
            set
            {
                this.showDetector = value;
                // Raised as "ShowDetectorType", which is the name listeners must match.
                this.RaiseOsd("ShowDetectorType");
            }
        }

        public TextPosistion OSDPosistion
        {
            get { return this.osdPosistion; }
            set
            {
                this.osdPosistion = value;
                // Raised as "Posistion", spelled as here.
                this.RaiseOsd("Posistion");
            }
        }

        public bool Suppress
        {
            get { return this.suppress; }
            set
            {
                this.suppress = value;
                this.RaiseOsd("Suppress");
            }
        }

        #endregion

        #region IShortcutsControl

        public bool ShortCutsEnabled
        {
            get { return this.shortcutsEnabled; }
            set
            {
                this.shortcutsEnabled = value;
                this.Sync(this.ShortcutsEnabledCheckBox, value);
                this.RaiseShortcuts("ShortcutsEnabled");
            }
        }

        #endregion

        #region IToolBarButtonsControl

        public bool ToolbarButtonsEnabled
        {
            get { return this.toolbarButtonsEnabled; }
            set
            {
                this.toolbarButtonsEnabled = value;
                this.Sync(this.ToolbarEnabledCheckBox, value);
                this.RaiseToolbar("ToolbarButtonsEnabled");
            }
        }

        public bool FloatingToolbarEnabled
        {
            get { return this.floatingToolbarEnabled; }
            set
            {
                this.floatingToolbarEnabled = value;
                this.Sync(this.FloatingCheckBox, value);
                // Raised as "ShowFloatingToolbar".
                this.RaiseToolbar("ShowFloatingToolbar");
            }
        }

        public bool FloatingToolbarTopMost
        {
            get { return this.floatingToolbarTopMost; }
            set
            {
                this.floatingToolbarTopMost = value;
                this.Sync(this.TopMostCheckBox, value);
                this.RaiseToolbar("TopMost");
            }
        }

        /// <summary>
        /// True makes the floating toolbar borderless (as its ShowBorder does and as the setting
        /// "fhideFloatingToolbarBorder" says), so the panel offers it as "Hide Border".
        /// </summary>
        public bool FloatingToolbarShowBorder
        {
            get { return this.floatingToolbarShowBorder; }
            set
            {
                this.floatingToolbarShowBorder = value;
                this.Sync(this.HideBorderCheckBox, value);
                // Raised as "BorderStyle".
                this.RaiseToolbar("BorderStyle");
            }
        }

        public ButtonSet CurrentButtonSet
        {
            get { return this.currentButtonSet; }
            set
            {
                this.currentButtonSet = value;
                // The flag stops ButtonSetComboBox_SelectedIndexChanged from calling this setter
                // again. A value outside 0..13 clears the selection: for example (ButtonSet)20
                // gives index -1, which the handler ignores.
                this.updating = true;
                this.ButtonSetComboBox.SelectedIndex = (int)value >= 0 && (int)value < ButtonSetNames.Length ? (int)value : -1;
                this.updating = false;
                // Checks only the item whose tag equals the value, since the constructor gave each
                // item one of the values 0..13; an out-of-range value leaves every item unchecked.
                foreach (ToolStripMenuItem item in this.buttonSetMenu.Items)
                {
                    item.Checked = (ButtonSet)item.Tag == value;
                }
                this.RaiseToolbar("ButtonSet");
            }
        }

        /// <summary>
        /// The menu the constructor filled, so clicks on its items go through
        /// ButtonSetMenuItem_Click.
        /// </summary>
        public ContextMenuStrip Menu
        {
            get { return this.buttonSetMenu; }
        }

        /// <summary>
        /// Takes the same path as assigning CurrentButtonSet: the combo box, the menu checks and
        /// the "ButtonSet" event all follow.
        /// </summary>
        public void SetButtons(ButtonSet NewButtonSet)
        {
            this.CurrentButtonSet = NewButtonSet;
        }

        #endregion

        private void RaiseOsd(string name)
        {
            // With no subscriber the event is null and nothing is raised.
            this.OSDPropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        private void RaiseShortcuts(string name)
        {
            this.ShortcutsPropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        private void RaiseToolbar(string name)
        {
            this.ToolbarPropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Shows a value in its check box without the box writing it back.
        /// </summary>
        private void Sync(CheckBox box, bool value)
        {
            // CheckedChanged fires inside the Checked assignment, so the flag is still true when
            // the handler runs, and the handler returns without touching the property.
            this.updating = true;
            box.Checked = value;
            this.updating = false;
        }

        private void OsdEnabledCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Passes only user clicks, because programmatic changes come through Sync with
            // updating set. Assigning the property stores the value, re-syncs the box (already in
            // that state, so no further event) and raises the change event.
            if (!this.updating)
            {
                this.OnScreenDisplayEnabled = this.OsdEnabledCheckBox.Checked;
            }
        }

        private void ShortcutsEnabledCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!this.updating)
            {
                this.ShortCutsEnabled = this.ShortcutsEnabledCheckBox.Checked;
            }
        }

        private void ToolbarEnabledCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!this.updating)
            {
                this.ToolbarButtonsEnabled = this.ToolbarEnabledCheckBox.Checked;
            }
        }

        private void FloatingCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!this.updating)
            {
                this.FloatingToolbarEnabled = this.FloatingCheckBox.Checked;
            }
        }

        private void TopMostCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!this.updating)
            {
                this.FloatingToolbarTopMost = this.TopMostCheckBox.Checked;
            }
        }

        private void HideBorderCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!this.updating)
            {
                this.FloatingToolbarShowBorder = this.HideBorderCheckBox.Checked;
            }
        }

        private void ButtonSetComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index -1 means no selection and is never cast to a ButtonSet.
            if (!this.updating && this.ButtonSetComboBox.SelectedIndex >= 0)
            {
                this.CurrentButtonSet = (ButtonSet)this.ButtonSetComboBox.SelectedIndex;
            }
        }

        private void ButtonSetMenuItem_Click(object sender, EventArgs e)
        {
            // Menu clicks come only from the user, so no updating check is used. The setter then
            // checks this item and selects the matching combo index.
            this.CurrentButtonSet = (ButtonSet)((ToolStripMenuItem)sender).Tag;
        }

        private void ShowKeyButton_Click(object sender, EventArgs e)
        {
            // No setting changes; the event only carries the name "ShowKey" to the shortcuts
            // listeners.
            this.RaiseShortcuts("ShowKey");
        }

        /// <summary>
        /// The dialog writes its values back through this panel's OSD properties.
        /// </summary>
        private void DisplaySettingsButton_Click(object sender, EventArgs e)
        {
            using (DisplaySettings dialog = new DisplaySettings(this))
            {
                // The dialog takes the host form's background colour only when the panel sits on a
                // form. The using block disposes the dialog once the modal ShowDialog returns.
                if (this.ParentForm != null)
                {
                    dialog.BackColor = this.ParentForm.BackColor;
                }
                dialog.ShowDialog(this);
            }
        }

        private void AccessibilityControlPanel_BackColorChanged(object sender, EventArgs e)
        {
            // White text only when every channel is at most 100. For example (40, 40, 40) gives
            // white, while (120, 30, 30) gives black because red exceeds 100.
            Color color = (this.BackColor.R <= 100 && this.BackColor.G <= 100 && this.BackColor.B <= 100) ? Color.White : Color.Black;
            foreach (Control group in new Control[] { this.osdGroupBox, this.shortcutsGroupBox, this.toolbarGroupBox })
            {
                group.ForeColor = color;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components owns the tool tip and the context menu, so disposing it releases both;
            // base.Dispose releases the child controls.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a check box at x = 12 and the given y inside parent, with its tool tip and
        /// handler attached. It uses toolTip1, so it can only be called after the tool tip exists.
        /// </summary>
        private CheckBox NewCheckBox(Control parent, string name, string text, string toolTip, int y, EventHandler changed)
        {
            CheckBox box = new CheckBox();
            box.AutoSize = true;
            box.Location = new Point(12, y);
            box.Name = name;
            box.Text = text;
            this.toolTip1.SetToolTip(box, toolTip);
            box.CheckedChanged += changed;
            parent.Controls.Add(box);
            return box;
        }

        /// <summary>
        /// Creates the tool tip and menu first because NewCheckBox reads toolTip1; the check boxes
        /// are made by that helper rather than with the other controls. The group boxes sit at y =
        /// 6, 96 and 186, each placed below the one before it with a 6-pixel gap: 6 + 84 + 6 = 96.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.toolTip1 = new ToolTip(this.components);
            this.buttonSetMenu = new ContextMenuStrip(this.components);
            this.osdGroupBox = new GroupBox();
            this.shortcutsGroupBox = new GroupBox();
            this.toolbarGroupBox = new GroupBox();
            this.DisplaySettingsButton = new Button();
            this.ShowKeyButton = new Button();
            this.buttonSetLabel = new Label();
            this.ButtonSetComboBox = new ComboBox();
            this.SuspendLayout();
            this.buttonSetMenu.Name = "buttonSetMenu";
            // 
            // osdGroupBox
            // 
            this.osdGroupBox.Location = new Point(6, 6);
            this.osdGroupBox.Name = "osdGroupBox";
            this.osdGroupBox.Size = new Size(300, 84);
            this.osdGroupBox.Text = "On Screen Display";
            this.OsdEnabledCheckBox = NewCheckBox(this.osdGroupBox, "OsdEnabledCheckBox", "Enable On Screen Display", "Show announcements on the spectrum", 20, this.OsdEnabledCheckBox_CheckedChanged);
            this.DisplaySettingsButton.Location = new Point(12, 46);
            this.DisplaySettingsButton.Name = "DisplaySettingsButton";
            this.DisplaySettingsButton.Size = new Size(150, 26);
            this.DisplaySettingsButton.Text = "Display Settings...";
            this.toolTip1.SetToolTip(this.DisplaySettingsButton, "Text size, brightness, dwell time, position and detector badge");
            this.DisplaySettingsButton.Click += new EventHandler(this.DisplaySettingsButton_Click);
            this.osdGroupBox.Controls.Add(this.DisplaySettingsButton);
            // 
            // shortcutsGroupBox
            // 
            this.shortcutsGroupBox.Location = new Point(6, 96);
            this.shortcutsGroupBox.Name = "shortcutsGroupBox";
            this.shortcutsGroupBox.Size = new Size(300, 84);
            this.shortcutsGroupBox.Text = "Keyboard Shortcuts";
            this.ShortcutsEnabledCheckBox = NewCheckBox(this.shortcutsGroupBox, "ShortcutsEnabledCheckBox", "Enable Keyboard Shortcuts", "Control the radio from the keyboard", 20, this.ShortcutsEnabledCheckBox_CheckedChanged);
            this.ShowKeyButton.Location = new Point(12, 46);
            this.ShowKeyButton.Name = "ShowKeyButton";
            this.ShowKeyButton.Size = new Size(150, 26);
            this.ShowKeyButton.Text = "Show Keys...";
            this.toolTip1.SetToolTip(this.ShowKeyButton, "List the keyboard shortcuts (H)");
            this.ShowKeyButton.Click += new EventHandler(this.ShowKeyButton_Click);
            this.shortcutsGroupBox.Controls.Add(this.ShowKeyButton);
            // 
            // toolbarGroupBox
            // 
            this.toolbarGroupBox.Location = new Point(6, 186);
            this.toolbarGroupBox.Name = "toolbarGroupBox";
            this.toolbarGroupBox.Size = new Size(300, 176);
            this.toolbarGroupBox.Text = "Toolbar Buttons";
            this.ToolbarEnabledCheckBox = NewCheckBox(this.toolbarGroupBox, "ToolbarEnabledCheckBox", "Enable Toolbar Buttons", "Show a toolbar of buttons", 20, this.ToolbarEnabledCheckBox_CheckedChanged);
            this.buttonSetLabel.AutoSize = true;
            this.buttonSetLabel.Location = new Point(12, 50);
            this.buttonSetLabel.Name = "buttonSetLabel";
            this.buttonSetLabel.Text = "Buttons:";
            this.toolbarGroupBox.Controls.Add(this.buttonSetLabel);
            this.ButtonSetComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ButtonSetComboBox.Location = new Point(70, 46);
            this.ButtonSetComboBox.Name = "ButtonSetComboBox";
            this.ButtonSetComboBox.Size = new Size(180, 21);
            this.toolTip1.SetToolTip(this.ButtonSetComboBox, "The buttons the toolbar shows");
            this.ButtonSetComboBox.SelectedIndexChanged += new EventHandler(this.ButtonSetComboBox_SelectedIndexChanged);
            this.toolbarGroupBox.Controls.Add(this.ButtonSetComboBox);
            this.FloatingCheckBox = NewCheckBox(this.toolbarGroupBox, "FloatingCheckBox", "Floating Toolbar", "Show the toolbar in a window of its own", 80, this.FloatingCheckBox_CheckedChanged);
            this.TopMostCheckBox = NewCheckBox(this.toolbarGroupBox, "TopMostCheckBox", "Always On Top", "Keep the floating toolbar above other windows", 108, this.TopMostCheckBox_CheckedChanged);
            this.HideBorderCheckBox = NewCheckBox(this.toolbarGroupBox, "HideBorderCheckBox", "Hide Border", "Floating toolbar without a border (drag it by its edges)", 136, this.HideBorderCheckBox_CheckedChanged);
            // 
            // AccessibilityControlPanel
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.toolbarGroupBox);
            this.Controls.Add(this.shortcutsGroupBox);
            this.Controls.Add(this.osdGroupBox);
            this.Name = "AccessibilityControlPanel";
            this.Size = new Size(312, 368);
            this.ResumeLayout(false);
        }
    }
}
