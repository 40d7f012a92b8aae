/*
 * Draws an on-screen display over the spectrum analyzer: a large fading message, a small
 * detector-type label and a shortcut-status label. The constructor builds the font and fade timer,
 * then hooks the host's custom-paint and property-changed events. WriteText stores a message,
 * makes it fully opaque and starts the timer. Each timer tick first counts through a dwell period
 * and then lowers the alpha until the message is cleared. The paint handler reads the current
 * text, alpha, position and flags each time the analyzer repaints. Dispose unhooks both events and
 * releases the font, brush and timer.
 */
using SDRSharp.Common;
using SDRSharp.PanView;
using SDRSharp.Radio;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SDRSharp.AccessibilityPlugin
{
    public sealed class OSDEngine : IDisposable
    {
        ISharpControl sharpControl;
        /// <summary>
        /// Taken from the sender of each paint event, so it stays null until the analyzer has
        /// painted at least once.
        /// </summary>
        SpectrumAnalyzer spectrum;

        private string _customText;
        private Font _customFont;
        private Brush _whiteBrush;
        private Color _whiteColor;
        /// <summary>
        /// Counts timer ticks spent in the dwell phase. FadeOutDelay is the limit, so the dwell is
        /// measured in ticks, not milliseconds.
        /// </summary>
        private int _waitTime;
        private int _dwellTime;
        private bool _detectorVisible;
        private bool _suppress;
        private TextPosistion _posistion;

        System.Timers.Timer fadeTimer;
        /// <summary>
        /// Alpha from 0 to 255 for the message colour. It is lowered by FadeTimer_Elapsed and read
        /// by the paint handler.
        /// </summary>
        private int _fadingAlpha;

        public OSDEngine(ISharpControl control)
        {
            sharpControl = control;

            // Must run before FadeOutDelay is assigned: that setter calls WriteText, which enables
            // fadeTimer, and the timer only exists once Initialize has run.
            Initialize();    

            sharpControl.SpectrumAnalyzerCustomPaint += new CustomPaintEventHandler(SharpControl_SpectrumAnalyzerCustomPaint);
            sharpControl.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(SharpControl_PropertyChanged);

            // Setting this through the property also queues the message "OSD DWELL TIME 200" as
            // the first display.
            FadeOutDelay = 200;
            _waitTime = 0;
        }

        private void SharpControl_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Starting or stopping the radio replaces any pending message with empty text and
            // restarts the fade cycle.
            if (e.PropertyName == "StopRadio")
            {
                WriteText(string.Empty);
            }
            if (e.PropertyName == "StartRadio")
            {
                WriteText(string.Empty);
            }

        }

        /// <summary>
        /// A null argument throws at ToUpper. Each call resets alpha and the dwell counter, so a
        /// new message always gets the full dwell before it fades, even if an older one was
        /// mid-fade.
        /// </summary>
        public void WriteText(string DisplayText)
        {
            _fadingAlpha = 255;
            _waitTime = 0;
            _customText = DisplayText.ToUpper();
            fadeTimer.Enabled = true;
        }

        private void SharpControl_SpectrumAnalyzerCustomPaint(object sender, CustomPaintEventArgs e)
        {
            
            spectrum = (SpectrumAnalyzer)sender;
            float xPos = 0;
            float yPos = 0;

            // The size is measured with the message font so the corner and centre positions below
            // keep the whole string inside the analyzer.
            SizeF message; message = e.Graphics.MeasureString(_customText, _customFont);

            // The top and left margins are 35 px, and the bottom and right margins are 30 px plus
            // the text size. Example: Width 800 and a message 200 wide give TopRight x = 800 - 200
            // - 30 = 570.
            if (_posistion == TextPosistion.TopLeft)
            {
                xPos = 35;
                yPos = 35;
            }

            else if (_posistion == TextPosistion.BottomLeft)
            {
                xPos = 35;
                yPos = spectrum.Height - message.Height - 30;
            }

            else if (_posistion == TextPosistion.TopRight)
            {
                xPos = spectrum.Width - message.Width - 30;
                yPos = 35;
            }
            else if (_posistion == TextPosistion.BottomRight)
            {
                xPos = spectrum.Width - message.Width - 30;
                yPos = spectrum.Height - message.Height - 30;
            }
            else if (_posistion == TextPosistion.Center)
            {
                // Integer halves of the control size minus half the text size. Example: 800/2 -
                // 200/2 = 300 puts a 200-wide message at x 300 to 500.
                xPos = spectrum.Width/2 - message.Width/2;
                yPos = spectrum.Height/2 - message.Height/2;
            }

            else if (_posistion == TextPosistion.CenterTop)
            {
                xPos = spectrum.Width/2 - message.Width/2;
                yPos = 35;
            }

            else if (_posistion == TextPosistion.CenterBottom)
            {
                xPos = spectrum.Width/2 - message.Width/2;
                yPos = spectrum.Height - message.Height - 30;
            }

            // The detector name is measured with the analyzer's font. The result sizes the black
            // box behind the label and shifts the shortcut label to its left.
            int textWidth = (int)e.Graphics.MeasureString(sharpControl.DetectorType.ToString(), spectrum.Font).Width;
            int textHeight = (int)e.Graphics.MeasureString(sharpControl.DetectorType.ToString(), spectrum.Font).Height;

            // Enabled gates only the message and the detector label. The shortcut label below is
            // drawn whenever ShortcutsEnabled is set.
            if (Enabled)
            {
                // The fading message is shown only while the radio is playing, and Suppress hides
                // it as well.
                if (sharpControl.IsPlaying)
                {
                    using (SolidBrush b = new SolidBrush(Color.FromArgb(_fadingAlpha, _whiteColor)))
                    {
                        if (Suppress == false)
                        {
                            e.Graphics.DrawString(_customText, _customFont, b, xPos, yPos);
                        }
                    }
                }
                using (Font smallFont = new Font(spectrum.Font.FontFamily, 10))
                {
                    if (_detectorVisible)
                    {
                        using (SolidBrush textBrush = new SolidBrush(Color.White))
                        {
                            using (SolidBrush backBrush = new SolidBrush(Color.Black))
                            {
                                // The box is anchored to the top-right corner. Example: Width 800
                                // and textWidth 30 give a box from x 729 to 768, with the text
                                // drawn at x 733.
                                e.Graphics.FillRectangle(backBrush, new RectangleF(new PointF(spectrum.Width - textWidth - 41, 4), new SizeF(textWidth + 9, textHeight + 5)));
                                e.Graphics.DrawString(sharpControl.DetectorType.ToString(), smallFont, textBrush, new Point(spectrum.Width - textWidth - 37, 6));
                            }
                        }
                    }
                }
            }

            // Suppress picks between a red "Shortcuts Inactive" label and a green "Shortcuts
            // Active" label.
            if (ShortcutsEnabled)
            {
                using (Font smallFont = new Font(spectrum.Font.FontFamily, 10))
                {
                    using (SolidBrush backBrush = new SolidBrush(Color.Black))
                    {
                        if (Suppress == true)
                        {
                            int shortcuts = (int)e.Graphics.MeasureString("Shortcuts Inactive", smallFont).Width;
                            int shortcutsHeight = (int)e.Graphics.MeasureString("Shortcuts Inactive", smallFont).Height;
                            using (SolidBrush textBrush = new SolidBrush(Color.IndianRed))
                            {
                                // The label sits just left of the detector box. Example: Width
                                // 800, textWidth 30 and a label 110 wide give x = 614 and width
                                // 114, so it ends at 728, one pixel before the detector box.
                                e.Graphics.FillRectangle(backBrush, new RectangleF((spectrum.Width - shortcuts - textWidth - 46), 4, shortcuts + 4, (shortcutsHeight + 4)));
                                e.Graphics.DrawString("Shortcuts Inactive", smallFont, textBrush, new PointF(spectrum.Width - shortcuts - textWidth - 40, 6));
                            }
                        }
                        else
                        {
                            int shortcuts = (int)e.Graphics.MeasureString("Shortcuts Active", smallFont).Width;
                            int shortcutsHeight = (int)e.Graphics.MeasureString("Shortcuts Inactive", smallFont).Height;
                            using (SolidBrush textBrush = new SolidBrush(Color.FromArgb(200, Color.LightGreen)))
                            {
                                e.Graphics.FillRectangle(backBrush, new RectangleF((spectrum.Width - shortcuts - textWidth - 46), 4, shortcuts + 4, (shortcutsHeight + 4)));
                                e.Graphics.DrawString("Shortcuts Active", smallFont, textBrush, new PointF(spectrum.Width - shortcuts - textWidth - 40, 6));
                            }
                        }
                    }
                }
            }
        }

        private void Initialize()
        {
            // The message starts empty and fully opaque until WriteText is called.
            _customFont = new Font("Lucida Console", 28);
            _whiteBrush = new SolidBrush(Color.White);
            _customText = string.Empty;
            _fadingAlpha = 255;

            // Setup fading timer
            fadeTimer = new System.Timers.Timer
            {
                Interval = 1,
                Enabled = false
            };

            fadeTimer.Elapsed += new System.Timers.ElapsedEventHandler(FadeTimer_Elapsed);
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread when no SynchronizingObject
        /// is set. The text and alpha changed here are read by the paint handler on the UI thread.
        /// </summary>
        private void FadeTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {

            // Dwell phase: while it lasts, alpha is held at the red channel of the brightness
            // colour, which is the grey level set by Brightness.
            if (_waitTime < FadeOutDelay)
            {
                _waitTime++;
                _fadingAlpha = _whiteColor.R;
                return;
            }

            // Fade phase: alpha drops by 2 per tick and is clamped at 0. Starting from 255 it
            // reaches 1 after 127 ticks and 0 on tick 128, and the next tick ends the cycle.
            if (_fadingAlpha >= 1)
            {
                _fadingAlpha -= 2;
                if (_fadingAlpha < 0)
                    _fadingAlpha = 0;

                _whiteBrush = new SolidBrush(Color.FromArgb(_fadingAlpha, _whiteColor));
            }

            else
            {
                // End of the cycle: the timer stops, the message is cleared, and the alpha and
                // dwell counter are reset for the next WriteText.
                fadeTimer.Enabled = false;
                _customText = string.Empty;
                _fadingAlpha = _whiteColor.R;
                _waitTime = 0;

            }
        }

        /// <summary>
        /// Master switch for the message and detector label, checked on every paint.
        /// </summary>
        public bool Enabled { get; set; }

        public float TextSize
        {
            get { return _customFont.Size; }
            set 
            { 
                // Each change builds a new font at the given size and shows a confirmation message
                // in it.
                _customFont = new Font("Lucida Console", value);
                WriteText("OSD Text Size");
            }
        }

        public int Brightness
        {
            set 
                {
                    // The same value goes into red, green and blue to make a grey. Color.FromArgb
                    // throws ArgumentException for values outside 0 to 255.
                    _whiteColor = Color.FromArgb(value, value, value);
                    WriteText("OSD Brightness");
                }
        }

        /// <summary>
        /// The dwell length in timer ticks. Every assignment also shows the new value on screen.
        /// </summary>
        public int FadeOutDelay
        {
            get { return _dwellTime; }
            set 
                { 
                    _dwellTime = value;
                    WriteText("OSD Dwell Time " + value.ToString());
                }
        }

        public TextPosistion Posistion
        {
            get { return _posistion; }
            set 
            { 
                _posistion = value;
                WriteText("OSD Posistion");
            }
        }

        /// <summary>
        /// When true, the fading message is not drawn and the shortcut label reads "Shortcuts
        /// Inactive".
        /// </summary>
        public bool Suppress
        {
            get { return _suppress; }
            set { _suppress = value; }
        }

        public bool ShortcutsEnabled { get; set; }

        /// <summary>
        /// Controls only whether the detector label is drawn. Unlike the other settings, it does
        /// not write a confirmation message.
        /// </summary>
        public bool ShowDetectorType
        {
            get { return _detectorVisible; }
            set 
            { 
                _detectorVisible = value; 
            }
        }

        /// <summary>
        /// Maps the current detector to a fixed message. Any detector type not listed writes
        /// nothing.
        /// </summary>
        private void WriteDetectorType()
        {
            switch (sharpControl.DetectorType)
            {
                case DetectorType.NFM:
                    WriteText("Set NFM Detector");
                    break;
                case DetectorType.AM:
                    WriteText("Set AM Detector");
                    break;
                case DetectorType.DSB:
                    WriteText("Set DSB Detector");
                    break;
                case DetectorType.WFM:
                    WriteText("Set WFM Detector");
                    break;
                case DetectorType.LSB:
                    WriteText("Set LSB Detector");
                    break;
                case DetectorType.USB:
                    WriteText("Set USB Detector");
                    break;
                case DetectorType.CW:
                    WriteText("Set CW Detector");
                    break;
                case DetectorType.RAW:
                    WriteText("Set RAW Detector");
                    break;
                default:
                    break;
            }
        }

        bool disposedValue = false;

        /// <summary>
        /// disposedValue makes repeated Dispose calls do nothing. Unhooking the events stops the
        /// host from calling the paint handler after the font has been disposed.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    sharpControl.PropertyChanged -= SharpControl_PropertyChanged;
                    sharpControl.SpectrumAnalyzerCustomPaint -= SharpControl_SpectrumAnalyzerCustomPaint;
                    _customFont.Dispose();
                    _whiteBrush.Dispose();
                    fadeTimer.Dispose();
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
