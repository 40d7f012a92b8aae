/*
 * Two radio setups, Analog and Digital, are kept as ModeSetting objects, persisted through the
 * SDRSharp Utils settings store, pushed onto the host radio, and paired with up to three external
 * programs each. Load must run before the profiles reflect stored data. ShowConfig, ClearSettings
 * and the AutoSet methods change a profile and then call SaveSettings, which always rewrites both
 * profiles. Each profile is stored as a 17-slot int array plus separate string keys for program
 * paths and long keys for frequencies. SetMode applies one profile through ApplyAnalogSettings or
 * ApplyDigitalSettings. Each of these stops every tracked program, sets the radio in guarded
 * groups, and then launches that profile's programs. The six Process fields are the shared state
 * between StartApp and KillAllProcesses.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.Radio;
using Utils = SDRSharp.Radio.Utils;

namespace SDRSharp.AccessibilityPlugin
{
    public class ModeEngine : IDisposable
    {
        /// <summary>
        /// The host radio. AutoSet methods read its current values from it, and the Apply methods
        /// write profile values back to it.
        /// </summary>
        private readonly ISharpControl sharpControl;

        /// <summary>
        /// Handles of programs started by StartApp, one per profile and slot. KillAllProcesses
        /// stops whichever of these are set.
        /// </summary>
        private Process analogAppOne;
        private Process analogAppTwo;
        private Process analogAppThree;
        private Process digitalAppOne;
        private Process digitalAppTwo;
        private Process digitalAppThree;

        public ModeEngine(ISharpControl control)
        {
            sharpControl = control;
            // Both profiles start as new, unsaved objects. Load replaces their values with stored
            // ones.
            AnalogSettings = new ModeSetting();
            DigitalSettings = new ModeSetting();
        }

        #region Private call methods
        /// <summary>
        /// Decodes the two int arrays slot by slot. The layout is: 0 initialized, 1 AgcDecay, 2
        /// AgcHang, 3 AgcSlope, 4 AgcThreshold, 5 BypassDemodulation, 6 CwShift, 7 Detector, 8
        /// FilterAudio, 9 FilterBandwidth, 10 FilterOrder, 11 FilterType, 12 FrequencyShiftenabled,
        /// 13 SquelchEnabled, 14 SquelchThreshold, 15 UnityGain, 16 UseAgc. SaveSettings writes the
        /// same indices, so any slot added or moved must change in both methods together.
        /// </summary>
        private void LoadSettings()
        {
            int[] analog = new int[17];
            int[] digital = new int[17];

            // The zero-filled arrays are passed as the fallback value. If one is returned, slot 0
            // is 0 and the profile reads as uninitialized.
            analog = Utils.GetIntArraySetting("accessibilityControl.modeSettings.analogSettings", analog);
            digital = Utils.GetIntArraySetting("accessibilityControl.modeSettings.digitalSettings", digital);

            AnalogSettings.App1 = Utils.GetStringSetting("accessibilityControl.modeSettings.analog.app1", string.Empty);
            AnalogSettings.App2 = Utils.GetStringSetting("accessibilityControl.modeSettings.analog.app2", string.Empty);
            AnalogSettings.App3 = Utils.GetStringSetting("accessibilityControl.modeSettings.analog.app3", string.Empty);
            // Frequencies live in their own long keys rather than in the int array, since an int
            // slot cannot hold values above 2,147,483,647.
            AnalogSettings.Frequency = Utils.GetLongSetting("accessibilityControl.modeSettings.analog.frequency", 0L);
            AnalogSettings.FrequencyShift = Utils.GetLongSetting("accessibilityControl.modeSettings.analog.frequencyShift", 0L);

            // Flags decode as false only for 0 and true for any other number. A stored 2 in slot 0
            // still marks the profile initialized, and the next save writes it back as 1.
            if (analog[00] == 0)
            {
                AnalogSettings.IsInitialized = false;
            }
            else
            {
                AnalogSettings.IsInitialized = true;
            }
            AnalogSettings.AgcDecay = analog[01];
            if (analog[02] == 0)
            {
                AnalogSettings.AgcHang = false;
            }
            else
            {
                AnalogSettings.AgcHang = true;
            }
            AnalogSettings.AgcSlope = analog[03];
            AnalogSettings.AgcThreshold = analog[04];
            if (analog[05] == 0)
            {
                AnalogSettings.BypassDemodulation = false;
            }
            else
            {
                AnalogSettings.BypassDemodulation = true;
            }
            AnalogSettings.CwShift = analog[06];
            // The int is cast straight to the enum. A number with no matching member still casts
            // without error and reaches the radio unchanged when the profile is applied.
            AnalogSettings.Detector = (DetectorType)analog[07];
            if (analog[08] == 0)
            {
                AnalogSettings.FilterAudio = false;
            }
            else
            {
                AnalogSettings.FilterAudio = true;
            }
            AnalogSettings.FilterBandwidth = analog[09];
            AnalogSettings.FilterOrder = analog[10];
            AnalogSettings.FilterType = (WindowType)analog[11];
            if (analog[12] == 0)
            {
                AnalogSettings.FrequencyShiftenabled = false;
            }
            else
            {
                AnalogSettings.FrequencyShiftenabled = true;
            }

            if (analog[13] == 0)
            {
                AnalogSettings.SquelchEnabled = false;
            }
            else
            {
                AnalogSettings.SquelchEnabled = true;
            }
            AnalogSettings.SquelchThreshold = analog[14];
            if (analog[15] == 0)
            {
                AnalogSettings.UnityGain = false;
            }
            else
            {
                AnalogSettings.UnityGain = true;
            }

            if (analog[16] == 0)
            {
                AnalogSettings.UseAgc = false;
            }
            else
            {
                AnalogSettings.UseAgc = true;
            }
            // The digital profile uses the same key scheme and array layout as the analog one
            // above.
            DigitalSettings.App1 = Utils.GetStringSetting("accessibilityControl.modeSettings.digital.app1", string.Empty);
            DigitalSettings.App2 = Utils.GetStringSetting("accessibilityControl.modeSettings.digital.app2", string.Empty);
            DigitalSettings.App3 = Utils.GetStringSetting("accessibilityControl.modeSettings.digital.app3", string.Empty);
            DigitalSettings.Frequency = Utils.GetLongSetting("accessibilityControl.modeSettings.digital.frequency", 0L);
            DigitalSettings.FrequencyShift = Utils.GetLongSetting("accessibilityControl.modeSettings.digital.frequencyShift", 0L);

            if (digital[00] == 0)
            {
                DigitalSettings.IsInitialized = false;
            }
            else
            {
                DigitalSettings.IsInitialized = true;
            }
            DigitalSettings.AgcDecay = digital[01];
            if (digital[02] == 0)
            {
                DigitalSettings.AgcHang = false;
            }
            else
            {
                DigitalSettings.AgcHang = true;
            }
            DigitalSettings.AgcSlope = digital[03];
            DigitalSettings.AgcThreshold = digital[04];
            if (digital[05] == 0)
            {
                DigitalSettings.BypassDemodulation = false;
            }
            else
            {
                DigitalSettings.BypassDemodulation = true;
            }
            DigitalSettings.CwShift = digital[06];
            DigitalSettings.Detector = (DetectorType)digital[07];
            if (digital[08] == 0)
            {
                DigitalSettings.FilterAudio = false;
            }
            else
            {
                DigitalSettings.FilterAudio = true;
            }
            DigitalSettings.FilterBandwidth = digital[09];
            DigitalSettings.FilterOrder = digital[10];
            DigitalSettings.FilterType = (WindowType)digital[11];
            if (digital[12] == 0)
            {
                DigitalSettings.FrequencyShiftenabled = false;
            }
            else
            {
                DigitalSettings.FrequencyShiftenabled = true;
            }

            if (digital[13] == 0)
            {
                DigitalSettings.SquelchEnabled = false;
            }
            else
            {
                DigitalSettings.SquelchEnabled = true;
            }
            DigitalSettings.SquelchThreshold = digital[14];
            if (digital[15] == 0)
            {
                DigitalSettings.UnityGain = false;
            }
            else
            {
                DigitalSettings.UnityGain = true;
            }

            // The early return simply leaves the final assignment for the nonzero case, with the
            // same effect as the analog branch.
            if (digital[16] == 0)
            {
                DigitalSettings.UseAgc = false;
                return;
            }

            DigitalSettings.UseAgc = true;
        }

        /// <summary>
        /// Always rebuilds and writes both profiles, whichever one changed. Each boolean becomes 0
        /// or 1, and numeric and enum fields are stored as their int values.
        /// </summary>
        public void SaveSettings()
        {
            int[] analog = new int[17];
            int[] digital = new int[17];

            // Program paths and frequencies go to their own keys. The packed arrays are written at
            // the end of the method.
            Utils.SaveSetting("accessibilityControl.modeSettings.analog.app1", AnalogSettings.App1);
            Utils.SaveSetting("accessibilityControl.modeSettings.analog.app2", AnalogSettings.App2);
            Utils.SaveSetting("accessibilityControl.modeSettings.analog.app3", AnalogSettings.App3);
            Utils.SaveSetting("accessibilityControl.modeSettings.analog.frequency", AnalogSettings.Frequency);
            Utils.SaveSetting("accessibilityControl.modeSettings.analog.frequencyShift", AnalogSettings.FrequencyShift);

            // Slot 0 carries IsInitialized. LoadSettings reads it back to decide whether
            // ModeControl may apply this profile.
            if (AnalogSettings.IsInitialized == false)
            {
                analog[00] = 0;
            }
            else
            {
                analog[00] = 1;
            }
            analog[01] = AnalogSettings.AgcDecay;
            if (AnalogSettings.AgcHang == false)
            {
                analog[02] = 0;
            }
            else
            {
                analog[02] = 1;
            }
            analog[03] = AnalogSettings.AgcSlope;
            analog[04] = AnalogSettings.AgcThreshold;
            if (AnalogSettings.BypassDemodulation == false)
            {
                analog[05] = 0;
            }
            else
            {
                analog[05] = 1;
            }
            analog[06] = AnalogSettings.CwShift;
            // Enum values are stored as their underlying int so LoadSettings can cast them back.
            analog[07] = (int)AnalogSettings.Detector;
            if (AnalogSettings.FilterAudio == false)
            {
                analog[08] = 0;
            }
            else
            {
                analog[08] = 1;
            }
            analog[09] = AnalogSettings.FilterBandwidth;
            analog[10] = AnalogSettings.FilterOrder;
            analog[11] = (int)AnalogSettings.FilterType;
            if (AnalogSettings.FrequencyShiftenabled == false)
            {
                analog[12] = 0;
            }
            else
            {
                analog[12] = 1;
            }

            if (AnalogSettings.SquelchEnabled == false)
            {
                analog[13] = 0;
            }
            else
            {
                analog[13] = 1;
            }
            analog[14] = AnalogSettings.SquelchThreshold;
            if (AnalogSettings.UnityGain == false)
            {
                analog[15] = 0;
            }
            else
            {
                analog[15] = 1;
            }
            if (AnalogSettings.UseAgc == false)
            {
                analog[16] = 0;
            }
            else
            {
                analog[16] = 1;
            }

            // The digital profile follows exactly the same order and slot layout as the analog
            // one.
            Utils.SaveSetting("accessibilityControl.modeSettings.digital.app1", DigitalSettings.App1);
            Utils.SaveSetting("accessibilityControl.modeSettings.digital.app2", DigitalSettings.App2);
            Utils.SaveSetting("accessibilityControl.modeSettings.digital.app3", DigitalSettings.App3);
            Utils.SaveSetting("accessibilityControl.modeSettings.digital.frequency", DigitalSettings.Frequency);
            Utils.SaveSetting("accessibilityControl.modeSettings.digital.frequencyShift", DigitalSettings.FrequencyShift);
            if (DigitalSettings.IsInitialized == false)
            {
                digital[00] = 0;
            }
            else
            {
                digital[00] = 1;
            }
            digital[01] = DigitalSettings.AgcDecay;
            if (DigitalSettings.AgcHang == false)
            {
                digital[02] = 0;
            }
            else
            {
                digital[02] = 1;
            }
            digital[03] = DigitalSettings.AgcSlope;
            digital[04] = DigitalSettings.AgcThreshold;
            if (DigitalSettings.BypassDemodulation == false)
            {
                digital[05] = 0;
            }
            else
            {
                digital[05] = 1;
            }
            digital[06] = DigitalSettings.CwShift;
            digital[07] = (int)DigitalSettings.Detector;
            if (DigitalSettings.FilterAudio == false)
            {
                digital[08] = 0;
            }
            else
            {
                digital[08] = 1;
            }
            digital[09] = DigitalSettings.FilterBandwidth;
            digital[10] = DigitalSettings.FilterOrder;
            digital[11] = (int)DigitalSettings.FilterType;
            if (DigitalSettings.FrequencyShiftenabled == false)
            {
                digital[12] = 0;
            }
            else
            {
                digital[12] = 1;
            }

            if (DigitalSettings.SquelchEnabled == false)
            {
                digital[13] = 0;
            }
            else
            {
                digital[13] = 1;
            }
            digital[14] = DigitalSettings.SquelchThreshold;
            if (DigitalSettings.UnityGain == false)
            {
                digital[15] = 0;
            }
            else
            {
                digital[15] = 1;
            }
            if (DigitalSettings.UseAgc == false)
            {
                digital[16] = 0;
            }
            else
            {
                digital[16] = 1;
            }

            // Each array is turned into a single string before saving, under the keys LoadSettings
            // reads.
            Utils.SaveSetting("accessibilityControl.modeSettings.analogSettings", Utils.IntArrayToString(analog));
            Utils.SaveSetting("accessibilityControl.modeSettings.digitalSettings", Utils.IntArrayToString(digital));
        }
        #endregion

        #region Public call methods

        #region Settings Management
        /// <summary>
        /// Resets the chosen profile to a new ModeSetting with a few filter and AGC starting
        /// values. Fields not listed keep what ModeSetting's constructor gives them. A ModeType
        /// value not matched below changes and saves nothing.
        /// </summary>
        public void ClearSettings(ModeType mode)
        {
            switch (mode)
            {
                case ModeType.Analog:
                    // The starting values are the BlackmanHarris4 window, CwShift 50, AgcDecay 10,
                    // FilterBandwidth 10, AgcSlope 0 and AgcThreshold -50.
                    AnalogSettings = new ModeSetting
                    {
                        FilterType = WindowType.BlackmanHarris4,
                        CwShift = 50,
                        AgcDecay = 10,
                        FilterBandwidth = 10,
                        AgcSlope = 0,
                        AgcThreshold = -50
                    };
                    // Saving rewrites both profiles, so the untouched digital profile is written
                    // out unchanged.
                    SaveSettings();
                    break;

                case ModeType.Digital:
                    DigitalSettings = new ModeSetting
                    {
                        FilterType = WindowType.BlackmanHarris4,
                        CwShift = 50,
                        AgcDecay = 10,
                        FilterBandwidth = 10,
                        AgcSlope = 0,
                        AgcThreshold = -50
                    };
                    SaveSettings();
                    break;

                // Both resets each profile and then saves once.
                case ModeType.Both:
                    AnalogSettings = new ModeSetting
                    {
                        FilterType = WindowType.BlackmanHarris4,
                        CwShift = 50,
                        AgcDecay = 10,
                        FilterBandwidth = 10,
                        AgcSlope = 0,
                        AgcThreshold = -50
                    };
                    DigitalSettings = new ModeSetting
                    {
                        FilterType = WindowType.BlackmanHarris4,
                        CwShift = 50,
                        AgcDecay = 10,
                        FilterBandwidth = 10,
                        AgcSlope = 0,
                        AgcThreshold = -50
                    };
                    SaveSettings();
                    break;
            }
        }

        /// <summary>
        /// Public entry to LoadSettings. ModeControl calls it from its Load event.
        /// </summary>
        public void Load()
        {
            LoadSettings();
        }

        /// <summary>
        /// The dialog gets this engine and the mode it should edit. ShowDialog blocks until the
        /// dialog closes.
        /// </summary>
        public void ShowConfig(Color backColor, ModeType modeType)
        {
            var dialog = new ModeConfiguration(this, modeType) { BackColor = backColor };
            dialog.ShowDialog();
            // Saves after the dialog closes whatever its result, so any profile change the dialog
            // made through this engine is persisted.
            SaveSettings();
        }
        #endregion

        #region Process Manipulation
        /// <summary>
        ///     If application is closed kill all child proceses
        /// </summary>
        public void KillAllProcesses()
        {
            // Each of the six handles is stopped in its own try block, so a failure on one does
            // not keep the rest from being stopped.
            if (analogAppOne != null)
            {
                try
                {
                    // If Kill throws, for example on a process that already exited, Dispose is
                    // skipped. The field stays set either way, so a later call tries the same
                    // handle again and any exception is swallowed.
                    analogAppOne.Kill();
                    analogAppOne.Dispose();
                }
                catch (Exception)
                {
                    // Dont care continue out gracefully!
                }
            }
            if (analogAppTwo != null)
            {
                try
                {
                    analogAppTwo.Kill();
                    analogAppTwo.Dispose();
                }
                catch (Exception)
                {
                    // Dont care continue out gracefully!
                }
            }

            if (analogAppThree != null)
            {
                try
                {
                    analogAppThree.Kill();
                    analogAppThree.Dispose();
                }
                catch (Exception)
                {
                    // Dont care continue out gracefully!
                }
            }

            if (digitalAppOne != null)
            {
                try
                {
                    digitalAppOne.Kill();
                    digitalAppOne.Dispose();
                }
                catch (Exception)
                {
                    // Dont care continue out gracefully!
                }
            }

            if (digitalAppTwo != null)
            {
                try
                {
                    digitalAppTwo.Kill();
                    digitalAppTwo.Dispose();
                }
                catch (Exception)
                {
                    // Dont care continue out gracefully!
                }
            }
            if (digitalAppThree != null)
            {
                try
                {
                    digitalAppThree.Kill();
                    digitalAppThree.Dispose();
                }
                catch (Exception)
                {
                    // Dont care continue out gracefully!
                }
            }
        }

        /// <summary>
        /// Picks one of the six slots from the mode and number 1 to 3. An empty path starts nothing
        /// and leaves that slot's previous handle in place. Any other number, or a mode other than
        /// Analog or Digital, starts nothing.
        /// </summary>
        private void StartApp(ModeType mode, int appNumber)
        {
            if (mode == ModeType.Analog)
            {
                if (appNumber == 1)
                {
                    if (AnalogSettings.App1 != string.Empty)
                    {
                        // The stored path is handed to Process.Start as given, and the returned
                        // handle is kept for KillAllProcesses.
                        analogAppOne = Process.Start(AnalogSettings.App1);
                    }
                }
                if (appNumber == 2)
                {
                    if (AnalogSettings.App2 != string.Empty)
                    {
                        analogAppTwo = Process.Start(AnalogSettings.App2);
                    }
                }
                if (appNumber == 3)
                {
                    if (AnalogSettings.App3 != string.Empty)
                    {
                        analogAppThree = Process.Start(AnalogSettings.App3);
                    }
                }
            }
            else if (mode == ModeType.Digital)
            {
                if (appNumber == 1)
                {
                    if (DigitalSettings.App1 != string.Empty)
                    {
                        digitalAppOne = Process.Start(DigitalSettings.App1);
                    }
                }
                if (appNumber == 2)
                {
                    if (DigitalSettings.App2 != string.Empty)
                    {
                        digitalAppTwo = Process.Start(DigitalSettings.App2);
                    }
                }
                if (appNumber == 3)
                {
                    if (DigitalSettings.App3 != string.Empty)
                    {
                        digitalAppThree = Process.Start(DigitalSettings.App3);
                    }
                }
            }
        }

        /// <summary>
        /// Restarts a profile's programs in slot order 1, 2, 3.
        /// </summary>
        private void StartAllApps(ModeType mode)
        {
            // Stopping everything first means only the chosen profile's programs remain tracked
            // and running.
            KillAllProcesses();
            // An exception from one launch propagates out, so later slots are not started. Both
            // Apply methods catch it.
            StartApp(mode, 1);
            StartApp(mode, 2);
            StartApp(mode, 3);
        }

        /// <summary>
        /// Only Analog and Digital are applied. Both, or any other value, leaves the radio
        /// untouched.
        /// </summary>
        public void SetMode(ModeType mode)
        {
            switch (mode)
            {
                case ModeType.Analog:
                    ApplyAnalogSettings();
                    break;

                case ModeType.Digital:
                    ApplyDigitalSettings();
                    break;
            }
        }
        #endregion

        #region Analog/Digital Settings
        /// <summary>
        /// The setters are public, and ClearSettings swaps in new objects. Code holding an earlier
        /// ModeSetting reference keeps the old one.
        /// </summary>
        public ModeSetting AnalogSettings { get; set; }
        public ModeSetting DigitalSettings { get; set; }

        /// <summary>
        ///     Save current settings to Analog Settings Class and save all to disk
        /// </summary>
        public void AutoSetAnalogMode()
        {
            // Copies the radio's current state into the analog profile. The program paths App1 to
            // App3 are left as they were.
            AnalogSettings.AgcDecay = sharpControl.AgcDecay;
            AnalogSettings.AgcHang = sharpControl.AgcHang;
            AnalogSettings.AgcSlope = sharpControl.AgcSlope;
            AnalogSettings.AgcThreshold = sharpControl.AgcThreshold;
            AnalogSettings.BypassDemodulation = sharpControl.BypassDemodulation;
            AnalogSettings.Detector = sharpControl.DetectorType;
            AnalogSettings.FilterType = sharpControl.FilterType;
            AnalogSettings.FilterAudio = sharpControl.FilterAudio;
            AnalogSettings.FilterBandwidth = sharpControl.FilterBandwidth;
            AnalogSettings.FilterOrder = sharpControl.FilterOrder;
            AnalogSettings.Frequency = sharpControl.Frequency;
            AnalogSettings.FrequencyShift = sharpControl.FrequencyShift;
            AnalogSettings.FrequencyShiftenabled = sharpControl.FrequencyShiftEnabled;
            // Marking the profile initialized lets ModeControl apply it instead of prompting for
            // setup.
            AnalogSettings.IsInitialized = true;
            AnalogSettings.CwShift = sharpControl.CWShift;
            AnalogSettings.SquelchEnabled = sharpControl.SquelchEnabled;
            AnalogSettings.SquelchThreshold = sharpControl.SquelchThreshold;
            AnalogSettings.UnityGain = sharpControl.UnityGain;
            AnalogSettings.UseAgc = sharpControl.UseAgc;
            // Saves both profiles, not only the analog one.
            SaveSettings();
        }

        /// <summary>
        ///     Save current settings to Analog Settings Class with apps and save all to disk
        /// </summary>
        public void AutoSetAnalogMode(string app1, string app2, string app3)
        {
            // This overload also replaces the program paths. Passing an empty string for a slot
            // means nothing is launched for it.
            AnalogSettings.App1 = app1;
            AnalogSettings.App2 = app2;
            AnalogSettings.App3 = app3;
            AnalogSettings.AgcDecay = sharpControl.AgcDecay;
            AnalogSettings.AgcHang = sharpControl.AgcHang;
            AnalogSettings.AgcSlope = sharpControl.AgcSlope;
            AnalogSettings.AgcThreshold = sharpControl.AgcThreshold;
            AnalogSettings.BypassDemodulation = sharpControl.BypassDemodulation;
            AnalogSettings.Detector = sharpControl.DetectorType;
            AnalogSettings.FilterAudio = sharpControl.FilterAudio;
            AnalogSettings.FilterBandwidth = sharpControl.FilterBandwidth;
            AnalogSettings.FilterOrder = sharpControl.FilterOrder;
            AnalogSettings.FilterType = sharpControl.FilterType;
            AnalogSettings.Frequency = sharpControl.Frequency;
            AnalogSettings.FrequencyShift = sharpControl.FrequencyShift;
            AnalogSettings.FrequencyShiftenabled = sharpControl.FrequencyShiftEnabled;
            AnalogSettings.IsInitialized = true;
            AnalogSettings.CwShift = sharpControl.CWShift;
            AnalogSettings.SquelchEnabled = sharpControl.SquelchEnabled;
            AnalogSettings.SquelchThreshold = sharpControl.SquelchThreshold;
            AnalogSettings.UnityGain = sharpControl.UnityGain;
            AnalogSettings.UseAgc = sharpControl.UseAgc;

            SaveSettings();
        }

        /// <summary>
        ///     Save current settings to Digital settings class and save all to disk
        /// </summary>
        public void AutoSetDigitalMode()
        {
            // Copies the radio's current state into the digital profile and keeps its existing
            // program paths.
            DigitalSettings.AgcDecay = sharpControl.AgcDecay;
            DigitalSettings.AgcHang = sharpControl.AgcHang;
            DigitalSettings.AgcSlope = sharpControl.AgcSlope;
            DigitalSettings.AgcThreshold = sharpControl.AgcThreshold;
            DigitalSettings.BypassDemodulation = sharpControl.BypassDemodulation;
            DigitalSettings.Detector = sharpControl.DetectorType;
            DigitalSettings.FilterAudio = sharpControl.FilterAudio;
            DigitalSettings.FilterBandwidth = sharpControl.FilterBandwidth;
            DigitalSettings.FilterOrder = sharpControl.FilterOrder;
            DigitalSettings.FilterType = sharpControl.FilterType;
            DigitalSettings.Frequency = sharpControl.Frequency;
            DigitalSettings.FrequencyShift = sharpControl.FrequencyShift;
            DigitalSettings.FrequencyShiftenabled = sharpControl.FrequencyShiftEnabled;
            // Marking the profile initialized lets the Digital button apply it directly.
            DigitalSettings.IsInitialized = true;
            DigitalSettings.SquelchEnabled = sharpControl.SquelchEnabled;
            DigitalSettings.SquelchThreshold = sharpControl.SquelchThreshold;
            DigitalSettings.UnityGain = sharpControl.UnityGain;
            DigitalSettings.UseAgc = sharpControl.UseAgc;
            DigitalSettings.CwShift = sharpControl.CWShift;

            // Saves both profiles to the settings store.
            SaveSettings();
        }

        /// <summary>
        ///     Save current settings to Digital settings class with apps and save all to disk
        /// </summary>
        public void AutoSetDigitalMode(string app1, string app2, string app3)
        {
            // Replaces the digital program paths. An empty string disables that slot.
            DigitalSettings.App1 = app1;
            DigitalSettings.App2 = app2;
            DigitalSettings.App3 = app3;
            DigitalSettings.AgcDecay = sharpControl.AgcDecay;
            DigitalSettings.AgcHang = sharpControl.AgcHang;
            DigitalSettings.AgcSlope = sharpControl.AgcSlope;
            DigitalSettings.AgcThreshold = sharpControl.AgcThreshold;
            DigitalSettings.BypassDemodulation = sharpControl.BypassDemodulation;
            DigitalSettings.Detector = sharpControl.DetectorType;
            DigitalSettings.FilterAudio = sharpControl.FilterAudio;
            DigitalSettings.FilterBandwidth = sharpControl.FilterBandwidth;
            DigitalSettings.FilterOrder = sharpControl.FilterOrder;
            DigitalSettings.FilterType = sharpControl.FilterType;
            DigitalSettings.Frequency = sharpControl.Frequency;
            DigitalSettings.FrequencyShift = sharpControl.FrequencyShift;
            DigitalSettings.FrequencyShiftenabled = sharpControl.FrequencyShiftEnabled;
            DigitalSettings.IsInitialized = true;
            DigitalSettings.CwShift = sharpControl.CWShift;
            DigitalSettings.SquelchEnabled = sharpControl.SquelchEnabled;
            DigitalSettings.SquelchThreshold = sharpControl.SquelchThreshold;
            DigitalSettings.UnityGain = sharpControl.UnityGain;
            DigitalSettings.UseAgc = sharpControl.UseAgc;

            // Saves both profiles to the settings store.
            SaveSettings();
        }

        /// <summary>
        ///     Apply settings from disk to host controller for analog mode
        /// </summary>
        public void ApplyAnalogSettings()
        {
            // Stops all tracked programs from either profile before the radio is reconfigured.
            KillAllProcesses();

            // Starts the radio only if it is not already playing. A failure here is ignored and
            // the settings are still applied.
            try
            {
                if (!(sharpControl.IsPlaying))
                {
                    sharpControl.StartRadio();
                }
            }
            catch (Exception)
            {
                // We dont care we continue as if nothing happend, let the user
                // decide what to do.
            }

            // Settings are applied in separate guarded groups. An exception skips only the rest of
            // its own group: if setting Frequency throws, the detector and filter lines are
            // skipped, but squelch, audio and AGC are still applied.
            try
            {
                // The shift state and shift amount are set before Frequency, so the frequency is
                // set with the stored shift already in place.
                sharpControl.FrequencyShiftEnabled = AnalogSettings.FrequencyShiftenabled;
                sharpControl.FrequencyShift = AnalogSettings.FrequencyShift;
                sharpControl.Frequency = AnalogSettings.Frequency;
                sharpControl.DetectorType = AnalogSettings.Detector;
                sharpControl.FilterBandwidth = AnalogSettings.FilterBandwidth;
                sharpControl.FilterType = AnalogSettings.FilterType;
                sharpControl.FilterOrder = AnalogSettings.FilterOrder;
            }
            catch (Exception)
            {
                // We dont care we continue as if nothing happend, let the user
                // decide what to do.
            }

            // Squelch on/off is set before its threshold.
            try
            {
                sharpControl.SquelchEnabled = AnalogSettings.SquelchEnabled;
                sharpControl.SquelchThreshold = AnalogSettings.SquelchThreshold;
            }
            catch (Exception)
            {
                // We dont care we continue as if nothing happend, let the user
                // decide what to do.
            }

            // These are the audio-stage flags, unity gain and audio filtering.
            try
            {
                sharpControl.UnityGain = AnalogSettings.UnityGain;
                sharpControl.FilterAudio = AnalogSettings.FilterAudio;
            }
            catch (Exception)
            {
                // We dont care we continue as if nothing happend, let the user
                // decide what to do.
            }

            // UseAgc is set first, followed by the AGC parameters in the order hang, decay,
            // threshold, slope.
            try
            {
                sharpControl.UseAgc = AnalogSettings.UseAgc;
                sharpControl.AgcHang = AnalogSettings.AgcHang;
                sharpControl.AgcDecay = AnalogSettings.AgcDecay;
                sharpControl.AgcThreshold = AnalogSettings.AgcThreshold;
                sharpControl.AgcSlope = AnalogSettings.AgcSlope;
            }
            catch (Exception)
            {
                // We dont care we continue as if nothing happend, let the user
                // decide what to do.
            }

            // Launches the analog programs. StartAllApps calls KillAllProcesses again first, so
            // the earlier kill here and that one both run. A launch failure stops the later slots,
            // and the radio settings are kept.
            try
            {
                StartAllApps(ModeType.Analog);
            }
            catch (Exception)
            {
                // We dont care we continue as if nothing happend, let the user
                // decide what to do.
            }
        }

        /// <summary>
        ///     Apply settings from disk to host controller for digital mode
        /// </summary>
        public void ApplyDigitalSettings()
        {
            // Same sequence as the analog version, using DigitalSettings, except there is no step
            // that starts the radio.
            KillAllProcesses();

            // A failure inside this group skips its remaining lines only. The later groups still
            // run.
            try
            {
                sharpControl.FrequencyShiftEnabled = DigitalSettings.FrequencyShiftenabled;
                sharpControl.FrequencyShift = DigitalSettings.FrequencyShift;
                sharpControl.Frequency = DigitalSettings.Frequency;
                sharpControl.DetectorType = DigitalSettings.Detector;
                sharpControl.FilterBandwidth = DigitalSettings.FilterBandwidth;
                sharpControl.FilterType = DigitalSettings.FilterType;
                sharpControl.FilterOrder = DigitalSettings.FilterOrder;
            }
            catch (Exception)
            {
                // We dont care we continue as if nothing happend, let the user
                // decide what to do.
            }
            // Squelch on/off is set before its threshold.
            try
            {
                sharpControl.SquelchEnabled = DigitalSettings.SquelchEnabled;
                sharpControl.SquelchThreshold = DigitalSettings.SquelchThreshold;
            }
            catch (Exception)
            {
                // We dont care we continue as if nothing happend, let the user
                // decide what to do.
            }

            // These are the audio-stage flags, unity gain and audio filtering.
            try
            {
                sharpControl.UnityGain = DigitalSettings.UnityGain;
                sharpControl.FilterAudio = DigitalSettings.FilterAudio;
            }
            catch (Exception)
            {
                // We dont care we continue as if nothing happend, let the user
                // decide what to do.
            }

            // UseAgc is set before the individual AGC parameters.
            try
            {
                sharpControl.UseAgc = DigitalSettings.UseAgc;
                sharpControl.AgcHang = DigitalSettings.AgcHang;
                sharpControl.AgcDecay = DigitalSettings.AgcDecay;
                sharpControl.AgcThreshold = DigitalSettings.AgcThreshold;
                sharpControl.AgcSlope = DigitalSettings.AgcSlope;
            }
            catch (Exception)
            {
                // We dont care we continue as if nothing happend, let the user
                // decide what to do.
            }

            // Launches the digital programs in slot order after stopping any tracked ones.
            try
            {
                StartAllApps(ModeType.Digital);
            }
            catch (Exception)
            {
                // We dont care we continue as if nothing happend, let the user
                // decide what to do.
            }
        }
        #endregion

        #endregion

        #region IDisposable Support
        /// <summary>
        /// Set once disposal has run, so later calls do nothing further.
        /// </summary>
        private bool disposedValue;
        /// <summary>
        /// Only records that disposal happened. Running programs are stopped by KillAllProcesses,
        /// not here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                this.disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Called by ModeControl's Dispose when the control is torn down.
            Dispose(true);
        }
        #endregion
    }
}
