/*
 * Hosts the settings panel for a PRISATRODevice receiver and keeps the device, the host radio
 * control and the stored per-model settings in step. The constructor builds the controls, then
 * SelectDevice opens the device, fills the sample-rate list from native rates plus power-of-two
 * decimations, and restores frequency, sample rate, antenna and preamp/attenuator. User changes go
 * straight to the device through control event handlers, and device frequency events refresh the
 * controls on the UI thread. CloseDevice saves settings before releasing the device. One timer
 * stops the radio when the device reports itself hung, and another polls the preamp/attenuator
 * while Auto is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using SDRSharp.Radio;
using SDRSharp.PanView;
using SDRSharp.Common;

using System.ComponentModel;


namespace SDRSharp.FrontEnds.PRISATRO
{
    public class ControllerPanel : UserControl
    {
        /// <summary>
        /// One entry of the sample-rate list: a native device rate plus the number of halvings
        /// applied to it, so the effective rate is SampleRate &gt;&gt; DecimationStages.
        /// </summary>
        private class SampleRateDisplay
        {
            public float UsableSpectrumRatio { get; set; }
            public uint SampleRate { get; set; }
            public int DecimationStages { get; set; }

            public override string ToString()
            {
                // Integer maths throughout, e.g. SampleRate 2,250,000 with one stage gives
                // 1,125,000 >> 1... rather 2,250,000 >> 1 = 1,125,000, then /1000 = "1125 ksps";
                // any remainder below 1 kHz is dropped.
                return (SampleRate >> DecimationStages) / 1000 + " ksps";
            }
        }

        // 12kHz is probably minimum reasonable SDR#-side sample rate
        private const uint MinSampleRateFromDecimation = 12 * 1000;

        /// <summary>
        /// Gives access to the host SharpControl (frequency, StopRadio) and to
        /// NotifySampleRateChanged.
        /// </summary>
        private AORIO _owner;
        /// <summary>
        /// Null until SelectDevice succeeds and again after CloseDevice, which is why most handlers
        /// test it before use.
        /// </summary>
        private PRISATRODevice _device;
        IContainer components;
        Timer refreshTimer;
        Label displayLabel;
        Label label1;
        Label label2;
        Label label3;
        Label label4;
        Label label5;
        DoubleBufferedComboBox spanComboBox;
        TableLayoutPanel mainTableLayoutPanel;
        Label LB_Model;
        Panel PANEL_Antenna;
        TableLayoutPanel TLP_Antenna;
        RadioButton RB_Ant1;
        RadioButton RB_Ant2;
        Panel PANEL_AutoManual;
        TableLayoutPanel TLP_AutoManual;
        RadioButton RB_Auto;
        RadioButton RB_Manual;
        TableLayoutPanel TLP_PreampAttLabels;
        Label LB_PreampOn;
        Label LB_0dB;
        Label LB_10dB;
        Label LB_20dB;
        Panel PANEL_TrackBar;
        TableLayoutPanel TLP_TrackBarPreampAtt;
        DoubleBufferedTrackBar TBAR_PreampAtt;
        /// <summary>
        /// Enabled only while Auto is selected; ticks every 500 ms to mirror the device's current
        /// preamp/attenuator step on the track bar.
        /// </summary>
        System.Windows.Forms.Timer refreshPreampAttenuatorTimer;

        public PRISATRODevice Device
        {
            get
            {
                return _device;
            }
        }

        /// <summary>
        /// Hidden from designer serialization; switches the hung-device watchdog in
        /// refreshTimer_Tick on or off.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool RefreshTimerEnabled
        {
            get
            {
                return refreshTimer.Enabled;
            }
            set
            {
                refreshTimer.Enabled = value;
            }
        }

        /// <summary>
        /// InitializeComponent must run before SelectDevice, because SelectDevice writes into the
        /// combo box, labels and radio buttons; if the device cannot be created the panel is still
        /// built.
        /// </summary>
        public ControllerPanel(AORIO owner)
        {
			CS.RLog.RLog.WriteLog("ZONE_PANEL", "[PANEL]+ControllerPanel constructor");
			_owner = owner;
            InitializeComponent();
            SelectDevice();
			CS.RLog.RLog.WriteLog("ZONE_PANEL", "[PANEL]-ControllerPanel constructor");
		}

        /// <summary>
        /// Settings are saved first because SaveSettings reads the model name and current values
        /// from the device; the event is detached before Dispose so no refresh runs against a
        /// released device.
        /// </summary>
        public void CloseDevice()
        {
			CS.RLog.RLog.WriteLog("ZONE_PANEL", "[PANEL]+CloseDevice");
			SaveSettings();
            if (_device != null)
            {
                _device.FrequecyChanged -= Device_FrequenctChanged;
                _device.Dispose();
                _device = null;
            }
			CS.RLog.RLog.WriteLog("ZONE_PANEL", "[PANEL]-CloseDevice");
		}

        /// <summary>
        /// The event can arrive off the UI thread; UpdateUIControls does the marshalling.
        /// </summary>
        private void Device_FrequenctChanged(object sender, EventArgs e)
        {
            UpdateUIControls();
        }

        /// <summary>
        /// Returns false without subscribing or touching any control when the device constructor
        /// throws; otherwise restores all stored settings and returns true.
        /// </summary>
        public bool SelectDevice()
        {
			CS.RLog.RLog.WriteLog("ZONE_PANEL", "[PANEL]+SelectDevice");
            try
            {
                _device = new PRISATRODevice();
            }
            catch
            {
				CS.RLog.RLog.WriteLog("ZONE_PANEL", "[PANEL]-SelectDevice -> false");
				return false;
            }

            _device.FrequecyChanged += Device_FrequenctChanged;

            _owner.SharpControl.Frequency = Utils.GetLongSetting($"prisatro.{_device.ModelName}.frequency", 7200000);
            LB_Model.Text = _device.ModelName;

            // Detached while the list is rebuilt so clearing and adding items never pushes a rate
            // to the device; it is re-attached before SelectedIndex is set so that the final
            // selection does reach the device.
            spanComboBox.SelectedIndexChanged -= spanComboBox_SelectedIndexChanged;
            spanComboBox.Items.Clear();

            List<SampleRateDisplay> srds = new List<SampleRateDisplay>();
            for (int i = 0; i < _device.NativeSampleRates.Length; i++)
            {
                // Filter out duplicates, like 126x where 13MHz/10 == 26MHz/20 etc.
                // Filtering out only when srd.SampleRate % nsr.SampleRate == 0 is not
                // enough while the factor of 2 is somewhat forced decision - there
                // may be a valid case with factor of 3rd or another.
                if (srds.FindIndex(r => (((r.SampleRate / _device.NativeSampleRates[i]) & 1) == 0)) < 0)
                {
                    SampleRateDisplay srd = new SampleRateDisplay
                    {
                        DecimationStages = 0,
                        SampleRate = _device.NativeSampleRates[i],
                        UsableSpectrumRatio = _device.UsableSpectrumRatio
                    };
                    srds.Add(srd);
                }
            }
            // Adds decimated entries for every native rate, halving until the result is no longer
            // above 12 kHz; e.g. 1,000,000 yields stages 1 to 6 (500,000 down to 15,625), and
            // 7,812 stops the loop.
            for (int i = 0; i < _device.NativeSampleRates.Length; i++)
            {
                uint decimated = _device.NativeSampleRates[i] >> 1;
                int decimationStages = 1;
                while (decimated > MinSampleRateFromDecimation)
                {
                    SampleRateDisplay srd = new SampleRateDisplay
                    {
                        DecimationStages = decimationStages,
                        SampleRate = _device.NativeSampleRates[i],
                        UsableSpectrumRatio = _device.UsableSpectrumRatio
                    };
                    ++decimationStages;
                    srds.Add(srd);
                    decimated >>= 1;
                }
            }
            // reorder by decimated sample rates
            srds.Sort((a, b) => (b.SampleRate >> b.DecimationStages).CompareTo(a.SampleRate >> a.DecimationStages));
            // remove duplicates at decimated sample rates
            List<SampleRateDisplay> srds2 = new List<SampleRateDisplay>();
            // Starting at 0 means the first, lowest, rate is always kept; because the list is
            // sorted, equal effective rates sit next to each other and only the first of each run
            // survives.
            uint lastSampleRate = 0;
            for (int i = srds.Count - 1; i >= 0; i--)
            {
                uint sampleRate = srds[i].SampleRate >> srds[i].DecimationStages;
                if (sampleRate != lastSampleRate)
                {
                    srds2.Add(srds[i]);
                }
                lastSampleRate = sampleRate;
            }
            // The kept entries were gathered lowest-first, so they are sorted again to show the
            // highest rate at the top.
            srds2.Sort((a, b) => (b.SampleRate >> b.DecimationStages).CompareTo(a.SampleRate >> a.DecimationStages));

            SampleRateDisplay[] srdsArray = srds2.ToArray();
            foreach (SampleRateDisplay srd in srdsArray)
            {
                spanComboBox.Items.Add(srd);
            }

            // The stored value is an effective (decimated) rate, as written by SaveSettings, so it
            // is matched against SampleRate >> DecimationStages; with no match the top, highest
            // rate is chosen.
            uint sampleRateSetting = (uint)GetIntSettingPerModel(_device.ModelName, "sampleRate", 1125000);
            
            var iii = Array.FindIndex(srdsArray, srd => sampleRateSetting == (srd.SampleRate >> srd.DecimationStages));
            if (iii < 0)
            {
                iii = 0;
            }

            spanComboBox.SelectedIndexChanged += spanComboBox_SelectedIndexChanged;
            spanComboBox.SelectedIndex = iii;

            // Any stored value other than 1 selects ANT 2; changing the check fires
            // RB_Ant1_CheckedChanged, which writes the antenna to the device.
            if (GetIntSettingPerModel(_device.ModelName, "antenna", 1) == 1)
            {
                RB_Ant1.Checked = true;
            }
            else
            {
                RB_Ant2.Checked = true;
            }

            // Remember Auto/Manual states in a way where we don't lose
            // manual setting in PRISATRODevice ctor.
            uint paSetting = (uint)GetIntSettingPerModel(_device.ModelName, "preampAttenuator", 1);
            // Throughout this panel 4 stands for Auto. Checking RB_Auto fires its handler, which
            // writes 4 again and starts the polling timer.
            if (paSetting == 4)
            {
                // AUTO
                uint autoSettingLast = (uint)GetIntSettingPerModel(_device.ModelName, "preampAttenuatorLast", 1);
                // first we set the manual value
                _device.PreampAttenuator = autoSettingLast;
                // then we set AUTO
                _device.PreampAttenuator = paSetting;
                RB_Auto.Checked = true;
            }
            else
            {
                // RB_Manual starts checked from the designer, so this raises no event; the track
                // bar assignment fires TBAR_PreampAtt_ValueChanged, which writes the step to the
                // device when it is allowed.
                RB_Manual.Checked = true;
                TBAR_PreampAtt.Value = (int)paSetting;
            }

			CS.RLog.RLog.WriteLog("ZONE_PANEL", "[PANEL]-SelectDevice -> true");
			return true;
        }

        /// <summary>
        /// Re-enters itself on the UI thread through a blocking Invoke. Each label is enabled only
        /// when its step value (0 to 3) appears in the device's list, and the antenna checks follow
        /// the device, which in turn fires the antenna handler.
        /// </summary>
        private void UpdateUIControls()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(() => { UpdateUIControls(); }));
                return;
            }

			CS.RLog.RLog.WriteLog("ZONE_PANEL", "[PANEL]+UpdateUIControls");
			uint[] pas = _device.PreampAttenuators;
            if (pas != null)
            {
                LB_PreampOn.Enabled = Array.IndexOf(pas, 0u) >= 0 ? true : false;
                LB_0dB.Enabled = Array.IndexOf(pas, 1u) >= 0 ? true : false;
                LB_10dB.Enabled = Array.IndexOf(pas, 2u) >= 0 ? true : false;
                LB_20dB.Enabled = Array.IndexOf(pas, 3u) >= 0 ? true : false;
            }
            // In Auto the device reports 4, which the track bar (0 to 3) cannot show, so its value
            // is left alone.
            if (_device.PreampAttenuator != 4)
            {
                TBAR_PreampAtt.Value = (int)_device.PreampAttenuator;
            }

            uint[] ant = _device.Antennas;
            if (ant != null)
            {
                RB_Ant1.Enabled = Array.IndexOf(ant, 1u) >= 0 ? true : false;
                RB_Ant2.Enabled = Array.IndexOf(ant, 2u) >= 0 ? true : false;
                uint currentAntenna = _device.Antenna;
                RB_Ant1.Checked = currentAntenna == 1 ? true : false;
                RB_Ant2.Checked = currentAntenna == 2 ? true : false;
            }
			CS.RLog.RLog.WriteLog("ZONE_PANEL", "[PANEL]-UpdateUIControls");
		}

        /// <summary>
        /// Shows the effective rate in kHz times the usable ratio, truncated and then rounded down
        /// to a multiple of 5; e.g. 1,125,000 Hz with a ratio of 0.9 gives 1012.5, then 1012, then
        /// 1010 kHz.
        /// </summary>
        private void UpdateBandwidthDisplay()
        {
			CS.RLog.RLog.WriteLog("ZONE_PANEL", "[PANEL] UpdateBandwidthDisplay");
			SampleRateDisplay srd = (SampleRateDisplay)spanComboBox.SelectedItem;
            displayLabel.Text = srd != null
               ? ((int)((srd.SampleRate >> srd.DecimationStages) * 1e-3 * srd.UsableSpectrumRatio) / 5 * 5).ToString() + " kHz"
               : string.Empty;
        }

        /// <summary>
        /// The sample rate is saved as the effective rate, matching how SelectDevice looks it up.
        /// The preamp/attenuator is saved as 4 in Auto, and the second value from
        /// GetCurrentPreampAttenuator goes to "preampAttenuatorLast", which SelectDevice applies
        /// before switching Auto back on.
        /// </summary>
        public void SaveSettings()
        {
			CS.RLog.RLog.WriteLog("ZONE_PANEL", "[PANEL]+SaveSettings");
			if (_device != null)
            {
                if (spanComboBox.SelectedIndex >= 0)
                {
                    SampleRateDisplay srd = (SampleRateDisplay)spanComboBox.SelectedItem;
                    SaveSettingPerModel(_device.ModelName, "sampleRate", srd.SampleRate >> srd.DecimationStages);
                }
                SaveSettingPerModel(_device.ModelName, "frequency", _owner.SharpControl.Frequency);
                SaveSettingPerModel(_device.ModelName, "antenna", _device.Antenna);
                SaveSettingPerModel(_device.ModelName, "preampAttenuator", _device.PreampAttenuator);
                uint currentPreampAttenuator1;
                uint currentPreampAttenuator2;
                _device.GetCurrentPreampAttenuator(out currentPreampAttenuator1, out currentPreampAttenuator2);
                SaveSettingPerModel(_device.ModelName, "preampAttenuatorLast", currentPreampAttenuator2);
            }
			CS.RLog.RLog.WriteLog("ZONE_PANEL", "[PANEL]-SaveSettings");
		}

        /// <summary>
        /// Watchdog: when the device says it is hung, the host radio is stopped.
        /// </summary>
        private void refreshTimer_Tick(object sender, EventArgs e)
        {
            if ((_device != null) && _device.IsHung)
            {
                _owner.SharpControl.StopRadio();
            }
        }

        /// <summary>
        /// Native rate is set before the decimation stage count, and the owner is told of the
        /// change even when no device is open.
        /// </summary>
        private void spanComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
			CS.RLog.RLog.WriteLog("ZONE_PANEL", "[PANEL]+spanComboBox_SelectedIndexChanged");
			if (spanComboBox.SelectedItem == null)
            {
				CS.RLog.RLog.WriteLog("ZONE_PANEL", "[PANEL]-spanComboBox_SelectedIndexChanged: spanComboBox.SelectedItem == null");
				return;
            }

            UpdateBandwidthDisplay();
            if (_device != null)
            {
                SampleRateDisplay srd = (SampleRateDisplay)spanComboBox.SelectedItem;
                _device.NativeSampleRate = srd.SampleRate;
                _device.DecimationStages = srd.DecimationStages;
            }
            _owner.NotifySampleRateChanged();
			CS.RLog.RLog.WriteLog("ZONE_PANEL", "[PANEL]-spanComboBox_SelectedIndexChanged");
		}

        /// <summary>
        /// RB_Ant2 has no handler of its own; the two buttons share a container, so Ant1 losing its
        /// check means Ant2 gained it, and this one handler covers both.
        /// </summary>
        private void RB_Ant1_CheckedChanged(object sender, EventArgs e)
        {
            if (RB_Ant1.Checked)
            {
                if (_device != null)
                {
                    _device.Antenna = 1;
                }
            }
            else
            {
                if (_device != null)
                {
                    _device.Antenna = 2;
                }
            }
        }

        /// <summary>
        /// Fires both when Auto gains its check and when Manual does. Manual hands the current
        /// track bar step to the device, and the track bar is disabled in Auto so only the polling
        /// timer moves it.
        /// </summary>
        private void RB_Auto_CheckedChanged(object sender, EventArgs e)
        {
            if (RB_Auto.Checked)
            {
                if (_device != null)
                {
                    _device.PreampAttenuator = 4;
                    refreshPreampAttenuatorTimer.Enabled = true;
                }
                TLP_TrackBarPreampAtt.Enabled = false;
            }
            else
            {
                if (_device != null)
                {
                    refreshPreampAttenuatorTimer.Enabled = false;
                    _device.PreampAttenuator = (uint)TBAR_PreampAtt.Value;
                }
                TLP_TrackBarPreampAtt.Enabled = true;
            }
        }

        /// <summary>
        /// Ignored while the device is in Auto (4), so values written by the polling timer are not
        /// sent back. A step the device does not list snaps the bar back to 1, which re-enters this
        /// handler with that value.
        /// </summary>
        private void TBAR_PreampAtt_ValueChanged(object sender, EventArgs e)
        {
			CS.RLog.RLog.WriteLog("ZONE_PANEL", "[PANEL]+TBAR_PreampAtt_ValueChanged");
			if (_device != null && _device.PreampAttenuator != 4)
            {
                uint preampAttenuatorSetting = (uint)TBAR_PreampAtt.Value;
                uint[] pas = _device.PreampAttenuators;
                if (pas != null && Array.IndexOf(pas, preampAttenuatorSetting) < 0)
                {
                    TBAR_PreampAtt.Value = 1;
                }
                else
                {
                    _device.PreampAttenuator = preampAttenuatorSetting;
                }
            }
			CS.RLog.RLog.WriteLog("ZONE_PANEL", "[PANEL]-TBAR_PreampAtt_ValueChanged");
		}

        /// <summary>
        /// The bar is updated only when the first value reported is 1; the second value is the step
        /// shown.
        /// </summary>
        private void refreshPreampAttenuatorTimer_Tick(object sender, EventArgs e)
        {
            if (_device != null)
            {
                uint currentMode;
                uint currentPreampAttenuator;
				_device.GetCurrentPreampAttenuator(out currentMode, out currentPreampAttenuator);
                if(currentMode == 1)
                {
                    TBAR_PreampAtt.Value = (int)currentPreampAttenuator;
                }
            }
        }

        public static int GetIntSettingPerModel(string model, string name, int defaultValue)
        {
            // Keys look like "prisatro.<model>.<name>", for example "prisatro.<model>.sampleRate",
            // so each receiver model keeps its own values.
            int r = Utils.GetIntSetting($"prisatro.{model}.{name}", defaultValue);
            CS.RLog.RLog.WriteLog("ZONE_PANEL", $"[PANEL] GetIntSettingPerModel(model={model}, name={name}) ->{r}");
			return r;
        }

        public static double GetDoubleSettingPerModel(string model, string name, double defaultValue)
        {
            double r = Utils.GetDoubleSetting($"prisatro.{model}.{name}", defaultValue);
            CS.RLog.RLog.WriteLog("ZONE_PANEL", $"[PANEL] GetDoubleSettingPerModel(model={model}, name={name}) ->{r}");
			return r;
        }

        /// <summary>
        /// Uses the same "prisatro.&lt;model&gt;.&lt;name&gt;" key scheme as the getters, so values
        /// saved here are read back by GetIntSettingPerModel.
        /// </summary>
        public static void SaveSettingPerModel(string model, string name, object value)
        {
			CS.RLog.RLog.WriteLog("ZONE_PANEL", $"[PANEL] SaveSettingPerModel(model={model}, name={name}, value={value})");
			Utils.SaveSetting($"prisatro.{model}.{name}", value);
        }

		/// <summary>
		/// components owns the two timers; the device is released separately through CloseDevice.
		/// </summary>
		protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.refreshTimer = new System.Windows.Forms.Timer(this.components);
            this.displayLabel = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.spanComboBox = new SDRSharp.PanView.DoubleBufferedComboBox();
            this.mainTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.LB_Model = new System.Windows.Forms.Label();
            this.PANEL_Antenna = new System.Windows.Forms.Panel();
            this.TLP_Antenna = new System.Windows.Forms.TableLayoutPanel();
            this.RB_Ant1 = new System.Windows.Forms.RadioButton();
            this.RB_Ant2 = new System.Windows.Forms.RadioButton();
            this.PANEL_AutoManual = new System.Windows.Forms.Panel();
            this.TLP_AutoManual = new System.Windows.Forms.TableLayoutPanel();
            this.RB_Auto = new System.Windows.Forms.RadioButton();
            this.RB_Manual = new System.Windows.Forms.RadioButton();
            this.TLP_PreampAttLabels = new System.Windows.Forms.TableLayoutPanel();
            this.LB_PreampOn = new System.Windows.Forms.Label();
            this.LB_0dB = new System.Windows.Forms.Label();
            this.LB_10dB = new System.Windows.Forms.Label();
            this.LB_20dB = new System.Windows.Forms.Label();
            this.PANEL_TrackBar = new System.Windows.Forms.Panel();
            this.TLP_TrackBarPreampAtt = new System.Windows.Forms.TableLayoutPanel();
            this.TBAR_PreampAtt = new SDRSharp.PanView.DoubleBufferedTrackBar();
            this.refreshPreampAttenuatorTimer = new System.Windows.Forms.Timer(this.components);
            this.mainTableLayoutPanel.SuspendLayout();
            this.PANEL_Antenna.SuspendLayout();
            this.TLP_Antenna.SuspendLayout();
            this.PANEL_AutoManual.SuspendLayout();
            this.TLP_AutoManual.SuspendLayout();
            this.TLP_PreampAttLabels.SuspendLayout();
            this.PANEL_TrackBar.SuspendLayout();
            this.TLP_TrackBarPreampAtt.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TBAR_PreampAtt)).BeginInit();
            this.SuspendLayout();
            // 
            // refreshTimer
            // 
            this.refreshTimer.Tick += new System.EventHandler(this.refreshTimer_Tick);
            // 
            // displayLabel
            // 
            this.displayLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.displayLabel.AutoSize = true;
            this.displayLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.displayLabel.Location = new System.Drawing.Point(77, 64);
            this.displayLabel.Margin = new System.Windows.Forms.Padding(3, 8, 3, 8);
            this.displayLabel.Name = "displayLabel";
            this.displayLabel.Size = new System.Drawing.Size(122, 16);
            this.displayLabel.TabIndex = 40;
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label1.AutoSize = true;
            this.mainTableLayoutPanel.SetColumnSpan(this.label1, 2);
            this.label1.Location = new System.Drawing.Point(3, 5);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 15);
            this.label1.TabIndex = 42;
            this.label1.Text = "Model";
            // 
            // label2
            // 
            this.label2.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label2.AutoSize = true;
            this.mainTableLayoutPanel.SetColumnSpan(this.label2, 2);
            this.label2.Location = new System.Drawing.Point(3, 33);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 15);
            this.label2.TabIndex = 40;
            this.label2.Text = "Samplerate";
            // 
            // label3
            // 
            this.label3.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label3.AutoSize = true;
            this.mainTableLayoutPanel.SetColumnSpan(this.label3, 2);
            this.label3.Location = new System.Drawing.Point(3, 64);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(64, 15);
            this.label3.TabIndex = 40;
            this.label3.Text = "Bandwidth";
            // 
            // label4
            // 
            this.label4.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label4.AutoSize = true;
            this.mainTableLayoutPanel.SetColumnSpan(this.label4, 3);
            this.label4.Location = new System.Drawing.Point(3, 88);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(52, 15);
            this.label4.TabIndex = 43;
            this.label4.Text = "Antenna";
            // 
            // label5
            // 
            this.label5.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label5.AutoSize = true;
            this.mainTableLayoutPanel.SetColumnSpan(this.label5, 3);
            this.label5.Location = new System.Drawing.Point(3, 135);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(115, 15);
            this.label5.TabIndex = 44;
            this.label5.Text = "Preamp / Attenuator";
            // 
            // spanComboBox
            // 
            this.spanComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.spanComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.spanComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.spanComboBox.Location = new System.Drawing.Point(77, 29);
            this.spanComboBox.Name = "spanComboBox";
            this.spanComboBox.Size = new System.Drawing.Size(122, 24);
            this.spanComboBox.TabIndex = 1;
            this.spanComboBox.SelectedIndexChanged += new System.EventHandler(this.spanComboBox_SelectedIndexChanged);
            // 
            // mainTableLayoutPanel
            // 
            this.mainTableLayoutPanel.ColumnCount = 3;
            this.mainTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.mainTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.mainTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 66.66666F));
            this.mainTableLayoutPanel.Controls.Add(this.LB_Model, 2, 0);
            this.mainTableLayoutPanel.Controls.Add(this.label2, 0, 1);
            this.mainTableLayoutPanel.Controls.Add(this.label3, 0, 2);
            this.mainTableLayoutPanel.Controls.Add(this.label4, 0, 3);
            this.mainTableLayoutPanel.Controls.Add(this.label5, 0, 5);
            this.mainTableLayoutPanel.Controls.Add(this.spanComboBox, 2, 1);
            this.mainTableLayoutPanel.Controls.Add(this.displayLabel, 2, 2);
            this.mainTableLayoutPanel.Controls.Add(this.label1, 0, 0);
            this.mainTableLayoutPanel.Controls.Add(this.PANEL_Antenna, 1, 4);
            this.mainTableLayoutPanel.Controls.Add(this.PANEL_AutoManual, 1, 7);
            this.mainTableLayoutPanel.Controls.Add(this.TLP_PreampAttLabels, 1, 9);
            this.mainTableLayoutPanel.Controls.Add(this.PANEL_TrackBar, 1, 8);
            this.mainTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.mainTableLayoutPanel.Name = "mainTableLayoutPanel";
            this.mainTableLayoutPanel.RowCount = 10;
            this.mainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.mainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mainTableLayoutPanel.Size = new System.Drawing.Size(202, 263);
            this.mainTableLayoutPanel.TabIndex = 64;
            // 
            // LB_Model
            // 
            this.LB_Model.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.LB_Model.AutoSize = true;
            this.LB_Model.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LB_Model.Location = new System.Drawing.Point(77, 4);
            this.LB_Model.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.LB_Model.Name = "LB_Model";
            this.LB_Model.Size = new System.Drawing.Size(122, 18);
            this.LB_Model.TabIndex = 45;
            this.LB_Model.Text = " ";
            // 
            // PANEL_Antenna
            // 
            this.PANEL_Antenna.AutoSize = true;
            this.mainTableLayoutPanel.SetColumnSpan(this.PANEL_Antenna, 2);
            this.PANEL_Antenna.Controls.Add(this.TLP_Antenna);
            this.PANEL_Antenna.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PANEL_Antenna.Location = new System.Drawing.Point(13, 106);
            this.PANEL_Antenna.Name = "PANEL_Antenna";
            this.PANEL_Antenna.Size = new System.Drawing.Size(186, 26);
            this.PANEL_Antenna.TabIndex = 46;
            // 
            // TLP_Antenna
            // 
            this.TLP_Antenna.AutoSize = true;
            this.TLP_Antenna.ColumnCount = 2;
            this.TLP_Antenna.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.TLP_Antenna.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.TLP_Antenna.Controls.Add(this.RB_Ant1, 0, 0);
            this.TLP_Antenna.Controls.Add(this.RB_Ant2, 1, 0);
            this.TLP_Antenna.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TLP_Antenna.Location = new System.Drawing.Point(0, 0);
            this.TLP_Antenna.Name = "TLP_Antenna";
            this.TLP_Antenna.RowCount = 1;
            this.TLP_Antenna.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TLP_Antenna.Size = new System.Drawing.Size(186, 26);
            this.TLP_Antenna.TabIndex = 0;
            // 
            // RB_Ant1
            // 
            this.RB_Ant1.AutoSize = true;
            this.RB_Ant1.Checked = true;
            this.RB_Ant1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.RB_Ant1.Location = new System.Drawing.Point(3, 3);
            this.RB_Ant1.Name = "RB_Ant1";
            this.RB_Ant1.Size = new System.Drawing.Size(63, 20);
            this.RB_Ant1.TabIndex = 2;
            this.RB_Ant1.TabStop = true;
            this.RB_Ant1.Text = "ANT 1";
            this.RB_Ant1.UseVisualStyleBackColor = true;
            this.RB_Ant1.CheckedChanged += new System.EventHandler(this.RB_Ant1_CheckedChanged);
            // 
            // RB_Ant2
            // 
            this.RB_Ant2.AutoSize = true;
            this.RB_Ant2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.RB_Ant2.Location = new System.Drawing.Point(72, 3);
            this.RB_Ant2.Name = "RB_Ant2";
            this.RB_Ant2.Size = new System.Drawing.Size(63, 20);
            this.RB_Ant2.TabIndex = 3;
            this.RB_Ant2.Text = "ANT 2";
            this.RB_Ant2.UseVisualStyleBackColor = true;
            // 
            // PANEL_AutoManual
            // 
            this.PANEL_AutoManual.AutoSize = true;
            this.mainTableLayoutPanel.SetColumnSpan(this.PANEL_AutoManual, 2);
            this.PANEL_AutoManual.Controls.Add(this.TLP_AutoManual);
            this.PANEL_AutoManual.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PANEL_AutoManual.Location = new System.Drawing.Point(13, 153);
            this.PANEL_AutoManual.Name = "PANEL_AutoManual";
            this.PANEL_AutoManual.Size = new System.Drawing.Size(186, 26);
            this.PANEL_AutoManual.TabIndex = 47;
            // 
            // TLP_AutoManual
            // 
            this.TLP_AutoManual.AutoSize = true;
            this.TLP_AutoManual.ColumnCount = 2;
            this.TLP_AutoManual.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.TLP_AutoManual.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.TLP_AutoManual.Controls.Add(this.RB_Auto, 0, 0);
            this.TLP_AutoManual.Controls.Add(this.RB_Manual, 1, 0);
            this.TLP_AutoManual.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TLP_AutoManual.Location = new System.Drawing.Point(0, 0);
            this.TLP_AutoManual.Name = "TLP_AutoManual";
            this.TLP_AutoManual.RowCount = 1;
            this.TLP_AutoManual.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.TLP_AutoManual.Size = new System.Drawing.Size(186, 26);
            this.TLP_AutoManual.TabIndex = 0;
            // 
            // RB_Auto
            // 
            this.RB_Auto.AutoSize = true;
            this.RB_Auto.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.RB_Auto.Location = new System.Drawing.Point(3, 3);
            this.RB_Auto.Name = "RB_Auto";
            this.RB_Auto.Size = new System.Drawing.Size(52, 20);
            this.RB_Auto.TabIndex = 4;
            this.RB_Auto.Text = "Auto";
            this.RB_Auto.UseVisualStyleBackColor = true;
            this.RB_Auto.CheckedChanged += new System.EventHandler(this.RB_Auto_CheckedChanged);
            // 
            // RB_Manual
            // 
            this.RB_Manual.AutoSize = true;
            this.RB_Manual.Checked = true;
            this.RB_Manual.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.RB_Manual.Location = new System.Drawing.Point(61, 3);
            this.RB_Manual.Name = "RB_Manual";
            this.RB_Manual.Size = new System.Drawing.Size(69, 20);
            this.RB_Manual.TabIndex = 5;
            this.RB_Manual.TabStop = true;
            this.RB_Manual.Text = "Manual";
            this.RB_Manual.UseVisualStyleBackColor = true;
            // 
            // TLP_PreampAttLabels
            // 
            this.TLP_PreampAttLabels.AutoSize = true;
            this.TLP_PreampAttLabels.ColumnCount = 8;
            this.mainTableLayoutPanel.SetColumnSpan(this.TLP_PreampAttLabels, 2);
            this.TLP_PreampAttLabels.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.TLP_PreampAttLabels.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.TLP_PreampAttLabels.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.TLP_PreampAttLabels.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.TLP_PreampAttLabels.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.TLP_PreampAttLabels.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.TLP_PreampAttLabels.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.TLP_PreampAttLabels.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.TLP_PreampAttLabels.Controls.Add(this.LB_PreampOn, 0, 0);
            this.TLP_PreampAttLabels.Controls.Add(this.LB_0dB, 2, 0);
            this.TLP_PreampAttLabels.Controls.Add(this.LB_10dB, 4, 0);
            this.TLP_PreampAttLabels.Controls.Add(this.LB_20dB, 6, 0);
            this.TLP_PreampAttLabels.Dock = System.Windows.Forms.DockStyle.Top;
            this.TLP_PreampAttLabels.Location = new System.Drawing.Point(13, 215);
            this.TLP_PreampAttLabels.Name = "TLP_PreampAttLabels";
            this.TLP_PreampAttLabels.RowCount = 1;
            this.TLP_PreampAttLabels.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TLP_PreampAttLabels.Size = new System.Drawing.Size(186, 39);
            this.TLP_PreampAttLabels.TabIndex = 49;
            // 
            // LB_PreampOn
            // 
            this.LB_PreampOn.AutoSize = true;
            this.TLP_PreampAttLabels.SetColumnSpan(this.LB_PreampOn, 2);
            this.LB_PreampOn.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LB_PreampOn.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LB_PreampOn.Location = new System.Drawing.Point(3, 0);
            this.LB_PreampOn.Name = "LB_PreampOn";
            this.LB_PreampOn.Size = new System.Drawing.Size(40, 39);
            this.LB_PreampOn.TabIndex = 0;
            this.LB_PreampOn.Text = "Preamp\r\nON";
            this.LB_PreampOn.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // LB_0dB
            // 
            this.LB_0dB.AutoSize = true;
            this.TLP_PreampAttLabels.SetColumnSpan(this.LB_0dB, 2);
            this.LB_0dB.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LB_0dB.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LB_0dB.Location = new System.Drawing.Point(49, 0);
            this.LB_0dB.Name = "LB_0dB";
            this.LB_0dB.Size = new System.Drawing.Size(40, 39);
            this.LB_0dB.TabIndex = 1;
            this.LB_0dB.Text = "0 dB";
            this.LB_0dB.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // LB_10dB
            // 
            this.LB_10dB.AutoSize = true;
            this.TLP_PreampAttLabels.SetColumnSpan(this.LB_10dB, 2);
            this.LB_10dB.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LB_10dB.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LB_10dB.Location = new System.Drawing.Point(95, 0);
            this.LB_10dB.Name = "LB_10dB";
            this.LB_10dB.Size = new System.Drawing.Size(40, 39);
            this.LB_10dB.TabIndex = 2;
            this.LB_10dB.Text = "-10 dB";
            this.LB_10dB.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // LB_20dB
            // 
            this.LB_20dB.AutoSize = true;
            this.TLP_PreampAttLabels.SetColumnSpan(this.LB_20dB, 2);
            this.LB_20dB.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LB_20dB.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LB_20dB.Location = new System.Drawing.Point(141, 0);
            this.LB_20dB.Name = "LB_20dB";
            this.LB_20dB.Size = new System.Drawing.Size(42, 39);
            this.LB_20dB.TabIndex = 3;
            this.LB_20dB.Text = "-20 dB";
            this.LB_20dB.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // PANEL_TrackBar
            // 
            this.PANEL_TrackBar.AutoSize = true;
            this.mainTableLayoutPanel.SetColumnSpan(this.PANEL_TrackBar, 2);
            this.PANEL_TrackBar.Controls.Add(this.TLP_TrackBarPreampAtt);
            this.PANEL_TrackBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PANEL_TrackBar.Location = new System.Drawing.Point(13, 185);
            this.PANEL_TrackBar.Name = "PANEL_TrackBar";
            this.PANEL_TrackBar.Size = new System.Drawing.Size(186, 24);
            this.PANEL_TrackBar.TabIndex = 50;
            // 
            // TLP_TrackBarPreampAtt
            // 
            this.TLP_TrackBarPreampAtt.AutoSize = true;
            this.TLP_TrackBarPreampAtt.ColumnCount = 3;
            this.TLP_TrackBarPreampAtt.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this.TLP_TrackBarPreampAtt.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 80F));
            this.TLP_TrackBarPreampAtt.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this.TLP_TrackBarPreampAtt.Controls.Add(this.TBAR_PreampAtt, 1, 0);
            this.TLP_TrackBarPreampAtt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TLP_TrackBarPreampAtt.Location = new System.Drawing.Point(0, 0);
            this.TLP_TrackBarPreampAtt.Name = "TLP_TrackBarPreampAtt";
            this.TLP_TrackBarPreampAtt.RowCount = 1;
            this.TLP_TrackBarPreampAtt.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TLP_TrackBarPreampAtt.Size = new System.Drawing.Size(186, 24);
            this.TLP_TrackBarPreampAtt.TabIndex = 0;
            // 
            // TBAR_PreampAtt
            // 
            this.TBAR_PreampAtt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TBAR_PreampAtt.LargeChange = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.TBAR_PreampAtt.Location = new System.Drawing.Point(18, 0);
            this.TBAR_PreampAtt.Margin = new System.Windows.Forms.Padding(0);
            this.TBAR_PreampAtt.Maximum = 3;
            this.TBAR_PreampAtt.Name = "TBAR_PreampAtt";
            this.TBAR_PreampAtt.Size = new System.Drawing.Size(148, 24);
            this.TBAR_PreampAtt.TabIndex = 6;
            this.TBAR_PreampAtt.ValueChanged += new System.EventHandler(this.TBAR_PreampAtt_ValueChanged);
            // 
            // refreshPreampAttenuatorTimer
            // 
            this.refreshPreampAttenuatorTimer.Interval = 500;
            this.refreshPreampAttenuatorTimer.Tick += new System.EventHandler(this.refreshPreampAttenuatorTimer_Tick);
            // 
            // ControllerPanel
            // 
            this.Controls.Add(this.mainTableLayoutPanel);
            this.Name = "ControllerPanel";
            this.Size = new System.Drawing.Size(202, 263);
            this.mainTableLayoutPanel.ResumeLayout(false);
            this.mainTableLayoutPanel.PerformLayout();
            this.PANEL_Antenna.ResumeLayout(false);
            this.PANEL_Antenna.PerformLayout();
            this.TLP_Antenna.ResumeLayout(false);
            this.TLP_Antenna.PerformLayout();
            this.PANEL_AutoManual.ResumeLayout(false);
            this.PANEL_AutoManual.PerformLayout();
            this.TLP_AutoManual.ResumeLayout(false);
            this.TLP_AutoManual.PerformLayout();
            this.TLP_PreampAttLabels.ResumeLayout(false);
            this.TLP_PreampAttLabels.PerformLayout();
            this.PANEL_TrackBar.ResumeLayout(false);
            this.PANEL_TrackBar.PerformLayout();
            this.TLP_TrackBarPreampAtt.ResumeLayout(false);
            this.TLP_TrackBarPreampAtt.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TBAR_PreampAtt)).EndInit();
            this.ResumeLayout(false);

        }
    }

}
