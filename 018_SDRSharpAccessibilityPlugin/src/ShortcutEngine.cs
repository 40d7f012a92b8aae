/*
 * Turns global keystrokes into commands on the SDR# host, and reports each result through the
 * OSDEngine. The Enabled property registers the object as an application message filter, so
 * PreFilterMessage sees key messages before any window does. Key-downs go to DecodeKey, and
 * key-ups end hold-to-adjust modes. DecodeKey either acts at once (band, detector, toggles) or
 * sets a mode flag such as ZoomMode. While that key is held, plus/minus or the arrow keys run
 * Increase or Decrease, which call the matching adjust method on ISharpControl. The shared suspend
 * flag, flipped by Ctrl+X, stops every radio action from doing anything, while the mode and
 * modifier flags keep tracking keys.
 */
using System;
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.Radio;
using SDRSharp.PanView;


namespace SDRSharp.AccessibilityPlugin
{
    internal class ShortcutEngine : IMessageFilter, IDisposable
    {
        private ISharpControl sharpControl;
        private OSDEngine osd;
        /// <summary>
        /// Windows message identifiers for a key press, a key release, and a key press delivered as
        /// a system key (sent while Alt is held, and for F10).
        /// </summary>
        const int WM_KEYDOWN = 0x0100;
        const int WM_KEYUP = 0x0101;
        const int WM_SYSKEYDOWN = 0x0104;
        /// <summary>
        /// While true, every action method returns without touching the radio and the OSD is
        /// suppressed. Ctrl+X toggles it, and setting Enabled to false clears it.
        /// </summary>
        bool suspend;
        /// <summary>
        /// True from Ctrl key-down until Ctrl key-up. X only toggles suspend while this is set.
        /// </summary>
        bool controlLocked;
        bool _enabled;
        /// <summary>
        /// True while Shift is held. It picks the other band for F1 (80 m instead of AM broadcast)
        /// and F2 (160 m instead of FM broadcast).
        /// </summary>
        bool _shiftEnabled;

        /// <summary>
        /// Raised with the property names "ShowKey" (H) and "FrequencyEntry" (K) so the owner can
        /// react. It is not raised while suspended.
        /// </summary>
        public event ShortcutsPropertyChanged PropertyChanged;

        public ShortcutEngine(ISharpControl control,OSDEngine osdEngine)
        {
            sharpControl = control;
            osd = osdEngine;
        }

        /// <summary>
        /// Every path returns false, so key messages are only observed and are still delivered to
        /// the focused control. Only WM_KEYDOWN, WM_KEYUP and WM_SYSKEYDOWN are examined, and
        /// everything else falls through to the final return.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {

            if ((m.Msg == WM_KEYDOWN))
            {
                osd.WriteText(" ");
                DecodeKey(m.WParam.ToInt32());
            }
            else if (m.Msg == WM_KEYUP)
            {
                // Releasing Z, V, B, S or F clears that hold mode. Example: hold F, press Right
                // twice (two frequency steps), release F, and a third Right press changes nothing
                // because no mode is active.
                if (m.WParam.ToInt32() == 90)
                {
                    ZoomMode = false;
                }
                else if (m.WParam.ToInt32() == 86)
                {
                    GainMode = false;
                }
                else if (m.WParam.ToInt32() == 66)
                {
                    BandwidthMode = false;
                }
                else if (m.WParam.ToInt32() == 83)
                {
                    SquelchMode = false;
                }
                else if (m.WParam.ToInt32() == 32)
                {
                    // The radio is started or stopped when the space bar (32) is released, not
                    // pressed. Auto-repeated key-downs while space is held therefore cannot flip
                    // it back and forth.
                    ToggleRadio();
                }
                else if (m.WParam.ToInt32() == 70)
                {
                    FrequencyMode = false;
                }
                else if (m.WParam.ToInt32() == 17)
                {
                    // Releasing Ctrl or Shift ends the modifier state that X and F1/F2 read in
                    // DecodeKey.
                    controlLocked = false;
                }
                else if (m.WParam.ToInt32() == 16)
                {
                    _shiftEnabled = false;
                }
                else
                { return false; }
            }
            else if (m.Msg == WM_SYSKEYDOWN)
            {
                // F10 (121) arrives as a system key rather than WM_KEYDOWN, and so does Shift (16)
                // while Alt is held. Both are forwarded to DecodeKey here, and other system keys
                // are ignored.
                if (m.WParam.ToInt32() == 121)
                {
                    DecodeKey(m.WParam.ToInt32());
                }
                if (m.WParam.ToInt32() == 16)
                {
                    DecodeKey(m.WParam.ToInt32());
                }
                return false;
              

            }    
            
            return false;
        }

        /// <summary>
        /// Maps a virtual-key code from a key-down to one action. Function keys pick bands, letters
        /// pick detectors or toggles, and Z, V, B, S, F set hold modes. Arrows and minus/plus step
        /// whatever mode is held. Because key-downs auto-repeat, holding an arrow keeps stepping
        /// the current mode. Codes with no branch are ignored.
        /// </summary>
        private void DecodeKey(Int32 keyCode)
        {
            // 189 and 187 act exactly like Left and Right, so either pair steps the held mode.
            if (keyCode == 189) //-
            {
                Decrease();
            }
            else if (keyCode == 187)//+
            {
                Increase();
            }
            else if (keyCode == 37)//Left Arrow
            {
                Decrease();
            }
            else if (keyCode == 39)//Right Arrow
            {
                Increase();
            }
            else if (keyCode == 17)//Ctrl
            {
                controlLocked =true;
            }
            else if (keyCode == 16)//Shift
            {
                _shiftEnabled = true;
            }
            else if (keyCode == 112)//F1
            {
                // Example: with Shift down, F1 tunes to 80 m, and without it F1 tunes to AM
                // broadcast. F3 to F12 ignore Shift.
                if (_shiftEnabled)
                {
                    SwitchBand(Band._80m);
                }
                else
                {
                    SwitchBand(Band.AMBroadcast);
                }

            }
            else if (keyCode == 113)//F2
            {
                if (_shiftEnabled)
                {
                    SwitchBand(Band._160m);
                }
                else
                {
                    SwitchBand(Band.FMBroadcast);
                }

            }
            else if (keyCode == 114)//F3
            {
                SwitchBand(Band.AirBand);
            }
            else if (keyCode == 115)//F4
            {
                SwitchBand(Band._70cm);
            }
            else if (keyCode == 116)//F5
            {
                SwitchBand(Band._2m);
            }
            else if (keyCode == 117)//F6
            {
                SwitchBand(Band._10m);
            }
            else if (keyCode == 118)//F7
            {
                SwitchBand(Band._12m);
            }
            else if (keyCode == 119)//F8
            {
                SwitchBand(Band._15m);
            }
            else if (keyCode == 120)//F9
            {
                SwitchBand(Band._17m);
            }
            else if (keyCode == 121)//F10
            {
                SwitchBand(Band._20m);
            }
            else if (keyCode == 122)//F11
            {
                SwitchBand(Band._40m);
            }
            else if (keyCode == 123)//F12
            {
                SwitchBand(Band._60m);
            }
            else if (keyCode == 84)//T
            {
                ToggleTimeMarkers();
            }

            else if (keyCode == 81)//Q
            {
                ToggleSquelch();
            }
            else if (keyCode == 80)//P
            {
                ToggleMarkPeaks();
            }
            else if (keyCode == 77)//M
            {
                ToggleMute();
            }
            else if (keyCode == 71)//G
            {
                ToggleSnapToGrid();
            }
            else if (keyCode == 65)//A
            {
                SetDetector(DetectorType.AM);
            }
            else if (keyCode == 67)//C
            {
                SetDetector(DetectorType.CW);
            }
            else if (keyCode == 68)//D
            {
                SetDetector(DetectorType.DSB);
            }
            else if (keyCode == 78) //N
            {
                SetDetector(DetectorType.NFM);
            }
            else if (keyCode == 76)//L
            {
                SetDetector(DetectorType.LSB);
            }
            else if (keyCode == 82)//R
            {
                SetDetector(DetectorType.RAW);
            }
            else if (keyCode == 85)//U
            {
                SetDetector(DetectorType.USB);
            }
            else if (keyCode == 87)//W
            {
                SetDetector(DetectorType.WFM);
            }
            else if (keyCode == 90)//Z
            {
                ZoomMode = true;
            }
            else if (keyCode == 86)//V
            {
                GainMode = true;
            }
            else if (keyCode == 66)//B
            {
                BandwidthMode = true;
            }
            else if (keyCode == 88)//X
            {
                // X does nothing unless Ctrl is held. The OSD suppression follows suspend, so a
                // second Ctrl+X restores both the actions and the display.
                if (controlLocked)
                {
                    suspend = !suspend;
                    osd.Suppress = suspend;
                }
            }
            else if (keyCode == 83)//S
            {
                SquelchMode = true;
            }
            else if (keyCode == 70)//F
            {
                FrequencyMode = true;
            }
            else if (keyCode == 72) //h
            {
                // H and K only notify the owner through PropertyChanged. This class does nothing
                // else for them.
                if (suspend == false)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ShowKey"));
                }
                
            }
            else if (keyCode == 75) //k
            {
                if (suspend == false)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("FrequencyEntry"));
                }

            }
        }

        private void DecodeKeyUp(Int32 keyCode)
        {
            if (keyCode == 90)
            {
                ZoomMode = false;
            }
            else if (keyCode == 66)
            {
                BandwidthMode = false;
            }
            else if (keyCode == 86)
            {
                GainMode = false;
            }
            else if (keyCode == 83)
            {
                SquelchMode = true;
            }
            else if (keyCode == 70)
            {
                FrequencyMode = false;
            }
            else if (keyCode == 32)
            {
                DecodeKey(keyCode);
            }
        }

        /// <summary>
        /// Steps up only the first active hold mode, in the fixed order zoom, frequency, bandwidth,
        /// squelch, gain. Example: with Z and V both held, Right zooms in and leaves gain alone.
        /// With no mode held nothing happens.
        /// </summary>
        private void Increase()
        {
            if (suspend == false)
            {
                if (ZoomMode)
                {
                    FFTZoomIn();
                }
                else if (FrequencyMode)
                {
                    FrequencyUp();
                }
                else if (BandwidthMode)
                {
                    FilterBandwidthUp();
                }
                else if (SquelchMode)
                {
                    SquelchLevelUp();
                }
                else if (GainMode)
                {
                    IncreaseAudioGain();
                }
            }
        }

        /// <summary>
        /// Mirror of Increase with the same mode priority, stepping each setting down.
        /// </summary>
        private void Decrease()
        {
            if (suspend == false)
            {
                if (ZoomMode)
                {
                    FFTZoomOut();
                }
                else if (FrequencyMode)
                {
                    FrequencyDown();
                }
                else if (BandwidthMode)
                {
                    FilterBandwidthDown();
                }
                else if (SquelchMode)
                {
                    SquelchLevelDown();
                }
                else if (GainMode)
                {
                    DecreaseAudioGain();
                }
            }
        }

        /// <summary>
        /// Raises the spectrum zoom by one while it is below 60, so 60 is the highest value this
        /// reaches. The OSD line sits after the try block, so it reports the zoom read back even at
        /// the limit or after the setter threw.
        /// </summary>
        private void FFTZoomIn()
        {
            if (suspend == false)
            {
                try
                {
                    if (sharpControl.Zoom < 60)
                    {
                        sharpControl.Zoom = sharpControl.Zoom + 1;
                    }
                }
                catch (Exception)
                {
                }
                this.osd.WriteText("ZOOM: " + sharpControl.Zoom.ToString());
            }
        }

        /// <summary>
        /// Lowers the zoom by one down to a floor of 0. At 0 a press only re-announces the current
        /// value.
        /// </summary>
        private void FFTZoomOut()
        {
            if (suspend == false)
            {
                try
                {
                    if (sharpControl.Zoom > 0)
                    {
                        sharpControl.Zoom = sharpControl.Zoom - 1;

                    }
                }
                catch (Exception)
                {
                }
                this.osd.WriteText("ZOOM: " + sharpControl.Zoom.ToString());
            }
            
        }

        /// <summary>
        /// Squelch is adjusted only for AM and NFM detectors and only while squelch is enabled.
        /// Otherwise nothing is changed or announced. The threshold steps down by one to a floor of
        /// 0.
        /// </summary>
        private void SquelchLevelDown()
        {
            if (suspend == false)
            {
                DetectorType detectorType = sharpControl.DetectorType;
                try
                {
                    if ((detectorType == DetectorType.AM) || (detectorType == DetectorType.NFM))
                    {
                        if (sharpControl.SquelchEnabled == true)
                        {
                            if (sharpControl.SquelchThreshold > 0)
                            {
                                sharpControl.SquelchThreshold = sharpControl.SquelchThreshold - 1;
                            }
                            this.osd.WriteText("SQUELCH: " + sharpControl.SquelchThreshold.ToString());
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            
        }

        /// <summary>
        /// Same gating as SquelchLevelDown, stepping up to a ceiling of 100. That matches the
        /// Maximum of the squelch slider in SquelchControl, so values set from the keyboard fit
        /// that slider.
        /// </summary>
        private void SquelchLevelUp()
        {
            if (suspend == false)
            {
                DetectorType detectorType = sharpControl.DetectorType;
                try
                {
                    if ((detectorType == DetectorType.AM) || (detectorType == DetectorType.NFM))
                    {
                        if (sharpControl.SquelchEnabled == true)
                        {
                            if (sharpControl.SquelchThreshold < 100)
                            {
                                sharpControl.SquelchThreshold = sharpControl.SquelchThreshold + 1;
                            }
                            this.osd.WriteText("SQUELCH: " + sharpControl.SquelchThreshold.ToString());
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Flips the host's AGC setting. The announcement is chosen from the value read back after
        /// the write.
        /// </summary>
        private void ToggleAGC()
        {
            if (suspend == false)
            {
                try
                {

                    sharpControl.UseAgc = !sharpControl.UseAgc;
                    if (sharpControl.UseAgc)
                    {
                        this.osd.WriteText("AGC ON");
                    }
                    else
                    {
                        this.osd.WriteText("AGC OFF");
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        private void ToggleFMStereo()
        {
            if (suspend == false)
            {
                try
                {
                    sharpControl.FmStereo = !sharpControl.FmStereo;
                    if (sharpControl.FmStereo)
                    {
                        this.osd.WriteText("FM TEREO ON");
                    }
                    else
                    {
                        this.osd.WriteText("FM STEREO OFF");
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// As in the other toggles, the message depends on the property read back after the write,
        /// so it reports what the host holds rather than what was requested.
        /// </summary>
        private void ToggleMarkPeaks()
        {
            if (suspend == false)
            {
                try
                {

                    sharpControl.MarkPeaks = !sharpControl.MarkPeaks;

                    if (sharpControl.MarkPeaks)
                    {
                        this.osd.WriteText("MARK PEAKS ON");
                    }
                    else
                    {
                        this.osd.WriteText("MARK PEAKS OFF");
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// When unmuting with gain at exactly 20, the gain is raised to 30. DecreaseAudioGain
        /// announces 20 as muted, so without this step the unmuted level would sit at that floor.
        /// </summary>
        private void ToggleMute()
        {
            if (suspend == false)
            {
                try
                {

                    sharpControl.AudioIsMuted = !sharpControl.AudioIsMuted;
                    if (sharpControl.AudioIsMuted)
                    {
                        this.osd.WriteText("AUDIO MUTE ON");
                    }
                    else
                    {
                        this.osd.WriteText("AUDIO MUTE OFF");
                        if (sharpControl.AudioGain == 20)
                        {
                            sharpControl.AudioGain = 30;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Starts or stops the radio based on IsPlaying. It is reached from a space-bar release in
        /// PreFilterMessage and writes no OSD text.
        /// </summary>
        private void ToggleRadio()
        {
            if (suspend == false)
            {
                try
                {


                    if (sharpControl.IsPlaying)
                    {
                        sharpControl.StopRadio();
                    }
                    else
                    {
                        sharpControl.StartRadio();
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        private void ToggleSnapToGrid()
        {
            if (suspend == false)
            {
                try
                {

                    sharpControl.SnapToGrid = !sharpControl.SnapToGrid;
                    if (sharpControl.SnapToGrid)
                    {
                        this.osd.WriteText("SNAP TO GRID ON");
                    }
                    else
                    {
                        this.osd.WriteText("SNAP TO GRID OFF");
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        private void ToggleSwapIQ()
        {
            if (suspend == false)
            {
                try
                {
                    sharpControl.SwapIq = !sharpControl.SwapIq;
                    if (sharpControl.SwapIq)
                    {
                        this.osd.WriteText("SWAP I & Q ON");
                    }
                    else
                    {
                        this.osd.WriteText("SWAP I & Q OFF");
                    }

                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Squelch can only be toggled for AM and NFM detectors. With any other detector the Q key
        /// changes and announces nothing.
        /// </summary>
        private void ToggleSquelch()
        {
            if (suspend == false)
            {
                try
                {
                    var detector = sharpControl.DetectorType;
                    if ((detector == DetectorType.AM) || (detector == DetectorType.NFM))
                    {
                        sharpControl.SquelchEnabled = !sharpControl.SquelchEnabled;
                        if (sharpControl.SquelchEnabled)
                        {
                            this.osd.WriteText("SQUELCH ON");
                        }
                        else
                        {
                            this.osd.WriteText("SQUELCH OFF");
                        }

                    }
                }
                catch (Exception)
                {
 
                }
            }
        }
       
        private void ToggleTimeMarkers()
        {
            if (suspend == false)
            {
                try
                {
                    sharpControl.UseTimeMarkers = !sharpControl.UseTimeMarkers;

                    if (sharpControl.UseTimeMarkers)
                    {
                        this.osd.WriteText("TIME MARKERS ON");
                    }
                    else
                    {
                        this.osd.WriteText("TIME MARKERS OFF");
                    }
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Raises audio gain one step at a time up to 60. In RAW detector mode the gain is left
        /// alone, but the current level is still announced.
        /// </summary>
        private void IncreaseAudioGain()
        {
            if (suspend == false)
            {
                try
                {
                    if (sharpControl.DetectorType != DetectorType.RAW)
                    {
                        if (sharpControl.AudioGain < 60)
                        {
                            sharpControl.AudioGain = sharpControl.AudioGain + 1;
                        }
                    }

                }

                catch
                {
                }
                this.osd.WriteText("AUDIO LEVEL: " + sharpControl.AudioGain.ToString() + "dB");
            }

                

        }

        /// <summary>
        /// Lowers gain to a floor of 20, except in RAW mode. At or below 20 a second mute message
        /// follows the level: stepping from 21 to 20 writes "AUDIO LEVEL: 20dB" and then "AUDIO
        /// MUTE ON". AudioIsMuted itself is not changed.
        /// </summary>
        private void DecreaseAudioGain()
        {
            if (suspend == false)
            {

                try
                {
                    if (sharpControl.DetectorType != DetectorType.RAW)
                    {
                        if (sharpControl.AudioGain > 20)
                        {
                            sharpControl.AudioGain = sharpControl.AudioGain - 1;
                        }
                    }
                }
                catch
                {
                }
                
                    this.osd.WriteText("AUDIO LEVEL: " + sharpControl.AudioGain.ToString() + "dB");
                    if (sharpControl.AudioGain <= 20)
                    {
                        this.osd.WriteText("AUDIO MUTE ON");

                    }
                
            }
                
        }

        /// <summary>
        /// Adds the host's current step size, e.g. 100000000 + 12500 = 100012500. No range check is
        /// made here. An exception from the setter is swallowed, and the frequency read back
        /// afterwards is announced either way.
        /// </summary>
        private void FrequencyUp()
        {
            if (suspend == false)
            {
                try
                {

                    sharpControl.Frequency = sharpControl.Frequency + sharpControl.StepSize;

                }
                catch (Exception)
                {
                }
                this.osd.WriteText("FREQUENCY: " + Utils.GetFrequencyDisplay(sharpControl.Frequency, true));
            }
        }

        /// <summary>
        /// Subtracts the step size, with the same handling as FrequencyUp.
        /// </summary>
        private void FrequencyDown()
        {
            if (suspend == false)
            {
                try
                {

                    sharpControl.Frequency = sharpControl.Frequency - sharpControl.StepSize;

                }
                catch (Exception)
                {
                }

                this.osd.WriteText("FREQUENCY: " + Utils.GetFrequencyDisplay(sharpControl.Frequency, true));



            }
        }

        /// <summary>
        /// Widens the filter by one per press with no bound check in this class. The value read
        /// back is formatted through Utils.GetFrequencyDisplay before it is announced.
        /// </summary>
        private void FilterBandwidthUp()
        {
            if (suspend == false)
            {
                try
                {

                    sharpControl.FilterBandwidth = sharpControl.FilterBandwidth + 1;

                }
                catch (Exception)
                {

                }
                this.osd.WriteText("FILTER BANDWIDTH: " + Utils.GetFrequencyDisplay(sharpControl.FilterBandwidth, true));
            }
        }

        /// <summary>
        /// Narrows the filter by one. Here the announcement sits inside the try, so nothing is
        /// written if the setter throws.
        /// </summary>
        private void FilterBandwidthDown()
        {
            if (suspend == false)
            {
                try
                {

                    sharpControl.FilterBandwidth = sharpControl.FilterBandwidth - 1;
                    this.osd.WriteText("FILTER BANDWIDTH: " + Utils.GetFrequencyDisplay(sharpControl.FilterBandwidth, true));
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Maps each band to a fixed frequency and announces the band name before tuning, so the
        /// name is written even if the frequency write then fails. Every band that DecodeKey passes
        /// has a case in this switch.
        /// </summary>
        private void SwitchBand(Band frequencyBand)
        {
            if (suspend == false)
            {
                Int64 frequency = 0;

                switch (frequencyBand)
                {
                    case Band.AirBand:
                        frequency = 108000000;
                        this.osd.WriteText("Air Band");
                        break;
                    case Band.AMBroadcast:
                        frequency = 527000;
                        this.osd.WriteText("AM Broadcast Band");
                        break;
                    case Band.FMBroadcast:
                        frequency = 87500000;
                        this.osd.WriteText("FM Broadcast Band");
                        break;
                    case Band._10m:
                        frequency = 28000000;
                        this.osd.WriteText("10 Meter Band");
                        break;
                    case Band._160m:
                        frequency = 1800000;
                        this.osd.WriteText("160 Meter Band");
                        break;
                    case Band._20m:
                        frequency = 14000000;
                        this.osd.WriteText("20 Meter Band");
                        break;
                    case Band._2m:
                        frequency = 144000000;
                        this.osd.WriteText("2 Meter Band");
                        break;
                    case Band._40m:
                        frequency = 7000000;
                        this.osd.WriteText("40 Meter Band");
                        break;
                    case Band._70cm:
                        frequency = 420000000;
                        this.osd.WriteText("70 Centimeter Band");
                        break;
                    case Band._80m:
                        frequency = 3500000;
                        this.osd.WriteText("80 Meter Band");
                        break;
                    case Band._12m:
                        frequency = 24890000;
                        this.osd.WriteText("12 Meter Band");
                        break;
                    case Band._15m:
                        frequency = 21000000;
                        this.osd.WriteText("15 Meter Band");
                        break;
                    case Band._17m:
                        frequency = 18068000;
                        this.osd.WriteText("17 Meter Band");
                        break;
                    case Band._60m:
                        frequency = 5351500;
                        this.osd.WriteText("60 Meter Band");
                        break;
                }

                try
                {
                    sharpControl.Frequency = frequency;
                }
                catch (Exception)
                {

                }


            }
        }

        /// <summary>
        /// Sets the demodulator and announces it by its enum name, e.g. DetectorType.NFM produces
        /// "NFM Detector".
        /// </summary>
        private void SetDetector(DetectorType detector)
        {
            if (suspend == false)
            {
                try
                {

                    sharpControl.DetectorType = detector;
                    this.osd.WriteText("" + detector.ToString()+ " Detector");

                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Setting true installs this object as an application message filter. The filter is
        /// removed first, so assigning true twice leaves a single registration. Setting false
        /// removes the filter and clears suspend and OSD suppression, so the next enable starts
        /// unsuspended.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                Application.RemoveMessageFilter(this);

                this._enabled = value;
                if (value == true)
                {
                    Application.AddMessageFilter(this);
                }
                else
                {
                    Application.RemoveMessageFilter(this);
                    suspend = false;
                    osd.Suppress = false;
                }

            }
        }

        /// <summary>
        /// Makes Dispose idempotent, so the filter is removed at most once.
        /// </summary>
        bool disposedValue = false; // To detect redundant calls

        


        /// <summary>
        /// Only the disposing path removes the message filter, and the public Dispose always passes
        /// true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    Application.RemoveMessageFilter(this);
                }
                disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Hold-mode flags. Each is set by its key's key-down in DecodeKey and cleared by its
        /// key-up in PreFilterMessage. Increase and Decrease read them in priority order.
        /// </summary>
        private bool ZoomMode { get; set; }

        private bool GainMode { get; set; }

        private bool FrequencyMode { get; set; }

        private bool BandwidthMode { get; set; }

        private bool SquelchMode { get; set; }
    }

}
