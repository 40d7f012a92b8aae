/*
 * Declares two contracts for surfaces that show a chosen ButtonSet; the floating toolbar adds show
 * and hide calls plus topmost and border flags.
 */
using SDRSharp.AccessibilityPlugin;

namespace SDRSharp.AccessibilityPlugin
{
    interface IButtonHost
    {
        ButtonSet CurrentButtonSet { get; set; }
        bool Visible { get; set; }
        void SetButtons(ButtonSet Newbuttons);
    }
    interface IFloatingToolbarControl
    {
        void HideToolbar();
        void ShowToolbar();
        ButtonSet CurrentButtonSet { get; set; }
        void SetButtons(ButtonSet Newbuttons);
        bool AlwaysTopMost { get; set; }
        bool ShowBorder { get; set; }
    }
}
