/*
 * Exposes a shortcuts enable flag and a ShortcutsPropertyChanged event carrying
 * PropertyChangedEventArgs.
 */
using System;
using SDRSharp.Common;
using SDRSharp.AccessibilityPlugin;
namespace SDRSharp.AccessibilityPlugin
{
    interface IShortcutsControl
    {
        event ShortcutsPropertyChanged ShortcutsPropertyChanged;        
        Boolean ShortCutsEnabled { get; set; }
    }
}
