/*
 * Describes on-screen display settings, with placement chosen from TextPosistion, and an
 * OSDPropertyChanged event whose PropertyChangedEventArgs names the property that changed.
 */
using System;
using SDRSharp.AccessibilityPlugin;
namespace SDRSharp.AccessibilityPlugin
{
    interface IOnScreenDisplayControl
    {
        event OnScreenDisplayPropertyChanged OSDPropertyChanged;
        Boolean  OnScreenDisplayEnabled { get; set; }
        int FadeoutDelay { get; set; }
        int Brightness { get; set; }
        int TextSize { get; set; }
        Boolean ShowDetector { get; set; }
        TextPosistion OSDPosistion { get; set; }
        Boolean Suppress { get; set; }
    }
}
