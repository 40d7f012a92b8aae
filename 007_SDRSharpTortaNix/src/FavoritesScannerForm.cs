/*
 * Declares the native window imports and the state fields of the favorites scanner form: mode
 * flags, tick counters, the saved detector, filter, bandwidth and step values, and the last
 * unknown candidate frequencies, all in instance fields of the form.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SDRSharp.Common;

namespace SDRSharp.TortaNix
{
    sealed partial class FavoritesScannerForm : Form
    {
        /// <summary>
        /// ReleaseCapture releases the mouse capture held by a window in the calling thread.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool ReleaseCapture();

        /// <summary>
        /// SendMessage delivers a message to the window handle synchronously and returns that
        /// window's result.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        /// <summary>
        /// Readonly, so it can be assigned only in a constructor or initializer.
        /// </summary>
        private readonly ISharpControl ctl;
        private bool refreshing;
        private bool loadingState;
        private bool updatingThreshold;
        private bool scanning;
        private bool listening;
        private bool signalPresent;
        private bool hold;
        private bool manualStateCaptured;
        private bool stateDirty;
        private bool autoRecordingActive;
        private int quietTicks;
        private int continuousTicks;
        private int advanceCounter;
        private int saveTicks;
        private object savedDetectorType;
        private object savedFilterType;
        private int savedBandwidth;
        private int savedStep;
        private int savedFilterOrder;
        private long lastUnknownCandidateHz;
        private long lastUnknownLoggedHz;
        private int unknownCandidateTicks;
        /// <summary>
        /// Compile-time constant, so its value is copied into every expression that reads it.
        /// </summary>
        private const double DefaultTriggerSnr = 7.0;
        private bool categorySelectionExplicit;
    }
}
