/*
 * Bundles toolbar settings: enable flags for docked and floating toolbars, floating topmost and
 * border flags, the active ButtonSet with SetButtons, a WinForms context menu, and a change event.
 */
using System;
using SDRSharp.Common;
using SDRSharp.AccessibilityPlugin;
using System.Windows.Forms;
namespace SDRSharp.AccessibilityPlugin
{
    interface IToolBarButtonsControl
    {
        event ToolbarButtonsPropertyChanged ToolbarPropertyChanged;
        Boolean ToolbarButtonsEnabled { get; set; }
        Boolean FloatingToolbarEnabled { get; set; }
        bool FloatingToolbarTopMost { get; set; }
        bool FloatingToolbarShowBorder{ get; set; }
        ButtonSet CurrentButtonSet { get; set; }
        ContextMenuStrip Menu { get; }
        void SetButtons(ButtonSet NewButtonSet);
    }
}
