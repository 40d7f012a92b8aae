/*
 * Connects a DDE tracking source to the SDR# radio control, and to other plugins through a text
 * command channel. A 5-second watchdog timer runs only while the Scheduler box is ticked. It
 * builds or rebuilds the DDE client and connects it. Each advise from the server is marshalled to
 * the UI thread, shown in the labels and, when scheduling is on, passed to ScheduleProcess.
 * ScheduleProcess compares the elevation with the minimal-elevation box and queues a satellite's
 * OnCommands or OffComands into a buffer, which the 50 ms schedule timer sends one per tick.
 * Commands arriving from the plugin channel are parsed in NewCommandAvailable and applied to the
 * radio or to the two tracking flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.Radio;
using SDRSharp.PluginsCom;
using System.Diagnostics;
using System.Timers;



namespace SDRSharp.DDETracker
{
    public partial class DdeTrackingPanel : UserControl
    {
        #region Constants

        /// <summary>
        /// These names are registered with the plugin channel. Those ending in '&lt;' expect an
        /// argument closed by '&gt;'. NewCommandAvailable matches them with the '&lt;' kept, so a
        /// bare 'radio_frequency_Hz' never matches 'radio_frequency_Hz&lt;'.
        /// </summary>
        private const string startRadioCom                  = "radio_Start";
        private const string stopRadioCom                   = "radio_Stop";
        private const string setFrequencyCom                = "radio_frequency_Hz<";
        private const string setCenterFrequencyCom          = "radio_center_frequency_Hz<";
        private const string setBandwidthCom                = "radio_bandwidth_Hz<";
        private const string setSquelchThresholdCom         = "radio_squelch_threshold<";
        private const string squelchOnCom                   = "radio_squelch_On";
        private const string squelchOffCom                  = "radio_squelch_Off";
        private const string demodulatorTypeCom             = "radio_modulation_type<";
        private const string trackingTunerFreqOnCom         = "radio_tracking_frequency_On";
        private const string trackingTunerFreqOffCom        = "radio_tracking_frequency_Off";
        private const string sendTrackingFreqOnCom          = "send_tracking_frequency_On";
        private const string sendTrackingFreqOffCom         = "send_tracking_frequency_Off";
        private const string trackingFrequencyValueCom      = "tracking_frequency_Hz<";
        private const string runOtherProgrammCom            = "start_programm_Path<";

        #endregion

        #region Fields
        private readonly SettingsPersister _settings;
        private readonly ISharpControl _control;
        private readonly DdeTrackingConfigForm _configForm;
        private WispDdeClient _ddeClient;
        private PluginsComProxy _pluginsCommunication;
        private bool _trackingTunerFrequency; // Enable /Disable change tuner frequency after elevation degree
        private bool _sendTrackingFrequency;  // Enable /Disable send tracking frequency
        /// <summary>
        /// Satellite entries are loaded from the settings store. StartSatellite and StopSatellite
        /// look entries up by exact name, and the Scheduler dialog is handed this same list
        /// instance.
        /// </summary>
        private List<SchedulerEntry> _schedulerEntries;
        /// <summary>
        /// Pending commands, kept first in, first out. StartSatellite and StopSatellite fill it,
        /// sheduleTimer_Tick drains it one per tick, and it is cleared whenever the Scheduler box
        /// changes.
        /// </summary>
        private List<string> _commandsBuffer;
        /// <summary>
        /// True only between a matched StartSatellite and the next StopSatellite. _startedSatName
        /// keeps the started name and is not cleared on stop.
        /// </summary>
        private bool _satIsStarted;
        private string _startedSatName;
        /// <summary>
        /// Set by the watchdog on a successful connect and cleared on a failed attempt or a server
        /// disconnect. displayTimer_Tick reads it to choose between live values and defaults.
        /// </summary>
        private bool _clientConnected;
        /// <summary>
        /// Raised by the options dialog and by the disconnect handler. The next watchdog tick
        /// consumes it by disconnecting and dropping the current client, so a new one is built from
        /// the config form's current names.
        /// </summary>
        private bool _needReinitClient;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread, so the
        /// DDE handlers it wires up marshal their UI work with Invoke.
        /// </summary>
        private System.Timers.Timer _watchDogTimer;

        #endregion

        #region Constructors

        public DdeTrackingPanel(ISharpControl control)
        {
            InitializeComponent();

            _control = control;
            _configForm = new DdeTrackingConfigForm(this);
            // Created disabled. Only shedulerEnableCheckBox_CheckedChanged turns it on, so no DDE
            // connection is tried until the Scheduler box is ticked, and the first attempt comes 5
            // seconds after that.
            _watchDogTimer = new System.Timers.Timer();
            _watchDogTimer.AutoReset = true;
            _watchDogTimer.Interval = 5000; // 5 seconds
            _watchDogTimer.Enabled = false;
            _watchDogTimer.Elapsed += new ElapsedEventHandler(_watchDogTimer_Elapsed);

            _settings = new SettingsPersister();
            _schedulerEntries = _settings.ReadStoredSettings();
            _commandsBuffer = new List<string>();
            // Setting Checked to a stored true raises CheckedChanged, which starts both timers
            // inside the constructor. That is why _watchDogTimer and _commandsBuffer must already
            // exist at this point.
            shedulerEnableCheckBox.Checked = Utils.GetBooleanSetting("DDESchedulerEnable");
            // The designer limits this box to 0 through 90 with one decimal place and a 0.1 step,
            // so the stored value has to fall in that range.
            minimalElevNumericUpDown.Value = (decimal)Utils.GetDoubleSetting("DDEMinElevation", 0d);

            // Incoming commands from other plugins are delivered to NewCommandAvailable. The names
            // registered below are offered through GetAvailableCommands, which
            // shedulerConfigButton_Click passes to the Scheduler dialog.
            _pluginsCommunication = new PluginsComProxy(new PluginsComProxy.NewCommandAvailable(NewCommandAvailable));

            _pluginsCommunication.AddAvailableCommands(startRadioCom);
            _pluginsCommunication.AddAvailableCommands(stopRadioCom);
            _pluginsCommunication.AddAvailableCommands(demodulatorTypeCom);
            _pluginsCommunication.AddAvailableCommands(setCenterFrequencyCom);
            _pluginsCommunication.AddAvailableCommands(setFrequencyCom);
            _pluginsCommunication.AddAvailableCommands(setBandwidthCom);
            _pluginsCommunication.AddAvailableCommands(squelchOnCom);
            _pluginsCommunication.AddAvailableCommands(squelchOffCom);
            _pluginsCommunication.AddAvailableCommands(setSquelchThresholdCom);
            _pluginsCommunication.AddAvailableCommands(trackingTunerFreqOnCom);
            _pluginsCommunication.AddAvailableCommands(trackingTunerFreqOffCom);
            _pluginsCommunication.AddAvailableCommands(sendTrackingFreqOnCom);
            _pluginsCommunication.AddAvailableCommands(sendTrackingFreqOffCom);
            _pluginsCommunication.AddAvailableCommands(trackingFrequencyValueCom);
            _pluginsCommunication.AddAvailableCommands(runOtherProgrammCom);
       }

        #endregion

        #region Public methods
        /// <summary>
        /// Stores the minimal elevation and the Scheduler checkbox under the same keys the
        /// constructor reads back. Scheduler entries are persisted separately, when the Scheduler
        /// dialog closes.
        /// </summary>
        public void SaveSettings()
        {
            Utils.SaveSetting("DDEMinElevation", minimalElevNumericUpDown.Value);
            Utils.SaveSetting("DDESchedulerEnable", shedulerEnableCheckBox.Checked);
        }
        #endregion

        #region Private methods

        #region Plugins command interpreter
        private void NewCommandAvailable(string command)
        {

            /* The command may consist of:
             *      The name of the command only;       "Command" + Delimiter (that is <)
             *                                          For example: "radio_frequency_Hz<" or "Start" or "burn_FM"
             *      The name of the command and argument "Command" + Delimiter (that is <) + "Argument" + end Delimiter (that is >)
             *                                          For example: "radio_frequency_Hz<100500000>"
             * 
             * All commands and available arguments are listed in the start of plugin code.
             * 
             * 
             * */

            // Find delimiter. The command part is located before this symbol
            int delimiterStartIndex = command.IndexOf('<'); 
            // For 'radio_frequency_Hz<100500000>' the '<' is at 18 and the '>' at 28. That gives
            // commandPart 'radio_frequency_Hz<' and an argumentPart of length 28 - 18 - 1 = 9,
            // which is '100500000'. For 'radio_Start' both indexes are -1, so commandPart is the
            // whole string and argumentPart stays empty.
            int delimiterStopIndex = command.IndexOf('>'); 
            string commandPart = command;

            // Get command and argument part
            if (delimiterStartIndex > 0)
                commandPart = command.Substring(0, delimiterStartIndex + 1).Trim();

            string argumentPart = string.Empty;
            if (delimiterStopIndex > 0)
                argumentPart = command.Substring(delimiterStartIndex + 1, delimiterStopIndex - delimiterStartIndex - 1).Trim();
  
            // Exceptions from an empty required argument, a number or detector name that does not
            // parse, or a failing radio or process call are caught below and reported with the
            // full command text. A name that matches no case is ignored silently.
            try
            {
                // Check command
                switch ( commandPart )
                {
                    case startRadioCom:
                        {
                            // IsPlaying is checked first, so a repeated start or stop changes
                            // nothing.
                            if (!_control.IsPlaying)
                                _control.StartRadio();
                            break;
                        }

                    case stopRadioCom:
                        {
                            if (_control.IsPlaying)
                                _control.StopRadio();
                            break;
                        }

                    case demodulatorTypeCom:
                        {
                            if (argumentPart == string.Empty)
                                throw new ApplicationException();
                            // With ignoreCase set to true, Enum.Parse accepts a DetectorType
                            // member name in any casing, and also a numeric string.
                            _control.DetectorType = (DetectorType)Enum.Parse(typeof(DetectorType), argumentPart, true);

                            break;
                        }
                    case setFrequencyCom:
                        {
                            if (argumentPart == string.Empty)
                                throw new ApplicationException();
                        
                            // Convert.ToInt64 needs plain integer digits in hertz; text such as
                            // '100.5' throws and lands in the catch.
                            long freq = Convert.ToInt64(argumentPart);
                        
                            _control.Frequency = freq; 
                            break;
                        }

                    case setCenterFrequencyCom:
                        {
                            if (argumentPart == string.Empty)
                                throw new ApplicationException();

                            long freq = Convert.ToInt64(argumentPart);
                            _control.CenterFrequency = freq; 
                            break;
                        }

                    case setBandwidthCom:
                        {
                            if (argumentPart == string.Empty)
                                throw new ApplicationException();
 
                            int bandWidth = Convert.ToInt32(argumentPart);

                            _control.FilterBandwidth = bandWidth;
                            break;
                        }

                    case squelchOnCom:
                        {
                            _control.SquelchEnabled = true;
                            break;
                        }

                    case squelchOffCom:
                        {
                            _control.SquelchEnabled = false;
                            break;
                        }

                    case setSquelchThresholdCom:
                        {
                            if (argumentPart == string.Empty)
                                throw new ApplicationException();

                            int squelchThresh = Convert.ToInt32(argumentPart);

                            // The threshold is clamped to 0..100 before use: an argument of 150
                            // becomes 100, and -5 becomes 0.
                            if (squelchThresh > 100)
                                squelchThresh = 100;

                            if (squelchThresh < 0)
                                squelchThresh = 0;

                            _control.SquelchThreshold = squelchThresh;
                            break;
                        }
               
                    // These two flags are read only by ScheduleProcess. StopSatellite and any
                    // toggle of the Scheduler box reset both to false.
                    case trackingTunerFreqOnCom:
                        {
                            _trackingTunerFrequency = true;
                            break;
                        }

                    case trackingTunerFreqOffCom:
                        {
                            _trackingTunerFrequency = false;
                            break;
                        }

                    case sendTrackingFreqOnCom:
                        {
                            _sendTrackingFrequency = true;
                            break;
                        }

                    case sendTrackingFreqOffCom:
                        {
                            _sendTrackingFrequency = false;
                            break;
                        }

                    case runOtherProgrammCom:
                        {
                            if (argumentPart == string.Empty)
                                throw new ApplicationException();
                            System.Diagnostics.ProcessStartInfo pri = new System.Diagnostics.ProcessStartInfo();
                            string file = argumentPart; // Plugin -> target: Path + filename
                            // Splits at the last backslash. 'C:\Tools\app.exe' gives sep 9,
                            // FileName 'app.exe' and WorkingDirectory 'C:\Tools\'. With no
                            // backslash sep is 0, so the whole argument becomes the file name and
                            // the working directory is empty.
                            int sep = file.LastIndexOf('\\')+1;
                            pri.FileName = file.Substring(sep);
                            // With the shell used, WorkingDirectory is where the file name is
                            // looked up, and files that are not executables open with their
                            // associated program.
                            pri.UseShellExecute = true;
                            pri.WorkingDirectory = file.Substring(0,sep); 
                            System.Diagnostics.Process newProcess = new System.Diagnostics.Process();
                            newProcess.StartInfo= pri;
                            newProcess.Start();
                            break;
                        }
                }
            }
            catch
            {
                MessageBox.Show("Error command translate - " + command);
            }
        }
    
        #endregion

        #region Scheduler loop

        /// <summary>
        /// Called on each DDE advise while the Scheduler box is ticked. With a minimum of 10.0, an
        /// advise at 12.5 starts the named satellite if it has an entry, and a later advise at
        /// exactly 10.0 stops it because the stop test uses &lt;=. An advise for a different
        /// satellite while one is started stops the current one. The new one can start only on a
        /// following advise, because the start test runs first.
        /// </summary>
        private void ScheduleProcess(string satName, float elevation, long frequency)
        {
            if (elevation > (float) minimalElevNumericUpDown.Value && !_satIsStarted ) // Start for satellite
            {
                StartSatellite(satName);
            }

            // _startedSatName is passed rather than satName, so the off-commands queued are those
            // of the satellite that was started, not those of the one now reported.
            if ((elevation <= (float)minimalElevNumericUpDown.Value && _satIsStarted) || (satName != _startedSatName && _satIsStarted)) // Stop for satellite
            {
                StopSatellite(_startedSatName); // _startedSatName - Name of current working satellite
            }

            // Retunes only when the reported frequency is nonzero and differs from the current
            // one, so repeated advises with the same value write nothing.
            if (_satIsStarted && _trackingTunerFrequency)
            {
                if (frequency != _control.Frequency && frequency != 0)
                    _control.Frequency = frequency;   
            }

            if (_satIsStarted && _sendTrackingFrequency)
            {
                // Sent on every advise while a satellite is started, for example
                // 'tracking_frequency_Hz<137100000>' for 137100000. It goes out at once rather
                // than through the command buffer.
                _pluginsCommunication.SetCommand(trackingFrequencyValueCom + frequency.ToString() + ">");
            }
        }

        /// <summary>
        /// Clears _satIsStarted only when an entry with that name is found. The two tracking flags
        /// are cleared in every case, so they stay off until a command sets them again.
        /// </summary>
        private void StopSatellite(string satName)
        {
            foreach (var item in _schedulerEntries)
            {
                if (item.SatName == satName)
                {
                    _satIsStarted = false;
                    foreach (var command in item.OffComands )
                    {
                        _commandsBuffer.Add(command);
                    }
                    break;
                }
            }
            _trackingTunerFrequency = false;
            _sendTrackingFrequency = false;
        }

        /// <summary>
        /// Does nothing when no entry matches satName, so a satellite without a scheduler entry
        /// never sets _satIsStarted. Only the first matching entry's OnCommands are queued.
        /// </summary>
        private void StartSatellite(string satName)
        {
            foreach (var item in _schedulerEntries)
            {
                if (satName == item.SatName)
                {
                    _satIsStarted = true;
                    _startedSatName = satName;
                    foreach (var command in item.OnCommands)
                    {
                        _commandsBuffer.Add(command);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Sends at most one buffered command per tick, in arrival order. With the 50 ms interval
        /// set in the designer, a satellite with 10 on-commands takes about half a second to send
        /// them all.
        /// </summary>
        private void sheduleTimer_Tick(object sender, EventArgs e)
        {
            if (_commandsBuffer.Count > 0)
            {
                var command = _commandsBuffer[0];
                _commandsBuffer.RemoveAt(0);
                _pluginsCommunication.SetCommand(command);
            }
        }

        /// <summary>
        /// Both timers follow the checkbox. Clearing the buffer drops any commands not yet sent,
        /// while _satIsStarted keeps its value.
        /// </summary>
        private void shedulerEnableCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            _watchDogTimer.Enabled = shedulerEnableCheckBox.Checked;
            sheduleTimer.Enabled = shedulerEnableCheckBox.Checked;
            _commandsBuffer.Clear();
            _trackingTunerFrequency = false;
            _sendTrackingFrequency = false;
        }

        private void shedulerConfigButton_Click(object sender, EventArgs e)
        {
           
            // The dialog receives the same list object. The list is persisted after ShowDialog
            // returns, whatever the dialog result.
            var schedulerControl = new Scheduler(_schedulerEntries,_pluginsCommunication.GetAvailableCommands());
            schedulerControl.ShowDialog();
            _settings.PersistStoredSettings(_schedulerEntries);
        }
      #endregion

        #region DDE Client loop
        /// <summary>
        /// Runs every 5 seconds on a thread-pool thread while the Scheduler box is ticked. A
        /// pending reinit drops the old client. A missing client is rebuilt from the config form's
        /// application, topic and item. A client that is not connected tries to connect. Only a
        /// TryConnect returning ReturnCode.Ok starts advising and subscribes the advise and
        /// disconnect handlers.
        /// </summary>
        void _watchDogTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Disconnect from previous server
            if (_needReinitClient)
            {
                _needReinitClient = false; // reset flag
                if (_ddeClient != null)
                {
                    if (_ddeClient.IsConnected)
                    {
                        _ddeClient.Disconnect();
                    }
                    _ddeClient = null;
                }
            }

            if (_ddeClient == null)
            {
                 _ddeClient = new WispDdeClient(_configForm.ApplicationName, _configForm.LinkTopic, _configForm.LinkItem);
            }


            if (!_ddeClient.IsConnected )
            {
                if (_ddeClient.TryConnect() == (int)ReturnCode.Ok)
                {
                    try
                    {//Start advise
                        _ddeClient.StartAdvise();
                        // _clientConnected is set only after StartAdvise returns. If StartAdvise
                        // throws, the message box is shown and the flag keeps its previous value.
                        _clientConnected = true;
                        _ddeClient.AdviseArrivedEvent += new AdviseArrivedDelegate(TrackerAdviseArrived);
                        _ddeClient.ServerDisconnectEvent += new ServerDisconnectDelegate(TrackerDisconnectHandler);
                    }
                    catch
                    {
                         MessageBox.Show("Unable to connect to DDE source. Incorrect or unavailable items", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }  
                }
                else
                {
                    // A failed attempt only marks the client as disconnected; the next Elapsed
                    // tries again with the same client object.
                    _clientConnected = false;
                }
            }     
        }

        /// <summary>
        /// The labels update on every advise, but scheduling runs only while the Scheduler box is
        /// ticked. activeLabel shows the last started name and is hidden when no satellite is
        /// running.
        /// </summary>
        void TrackerAdviseArrived(object sender, AdviseArrivedEventArgs args)
        {
            // Use Control.Invoke because we cannot touch WinForm components directly
            this.Invoke((MethodInvoker)(
                    () =>
                    {
                        if (shedulerEnableCheckBox.Checked)
                        {
                            ScheduleProcess(args.Name, args.Elevation, args.DownLinkFrequency);
                            activeLabel.Text = "Active " + _startedSatName;
                            activeLabel.Visible = _satIsStarted;
                        }
                        nameValueLbl.Text = string.Format("{0}", args.Name);
                        eleValueLbl.Text = string.Format("{0}°", args.Elevation);
                        aziValueLbl.Text = string.Format("{0}°", args.Azimuth);
                        frequencyValueLbl.Text = string.Format("{0} Hz", args.DownLinkFrequency);
                    }
                    )
            );
        }

  
        /// <summary>
        /// Only sets flags. The watchdog does the actual teardown and reconnect on its next tick,
        /// and displayTimer_Tick switches the labels to defaults within half a second.
        /// </summary>
        void TrackerDisconnectHandler(object sender)
        {
            // Use Control.Invoke because we cannot touch WinForm components directly
                        this.Invoke((MethodInvoker)(
                                () =>{
                                        _needReinitClient = true; // DDE client need to re-initialization (if used changing settings)
                                        _clientConnected = false;
                                     }  
                                )
                        );

        }
        #endregion
        #endregion

        #region GUI actions
        /// <summary>
        /// ShowDialog blocks until the form closes. The reinit flag is raised even if nothing
        /// changed, so the next watchdog tick always disconnects and rebuilds the client.
        /// </summary>
        private void optionsBtn_Click(object sender, EventArgs e)
        {
            _configForm.ShowDialog();
            _needReinitClient = true; // DDE client need to re-initialization (if used changing settings)
        }

        /// <summary>
        /// Runs every 500 ms from start-up, whether or not the scheduler is on. While disconnected
        /// it overwrites the value labels with None and zeros, so values from the last advise do
        /// not stay on screen.
        /// </summary>
        private void displayTimer_Tick(object sender, EventArgs e)
        {
            activeLabel.Visible = _satIsStarted && shedulerEnableCheckBox.Checked;
            if (_clientConnected)
            {
                
                trackerGroupBox.Text = _configForm.ApplicationName + " connected";
            }
            else
            {
                // Show settings to defaults
                trackerGroupBox.Text = _configForm.ApplicationName + " not connected";
                nameValueLbl.Text = string.Format("{0}","None");
                eleValueLbl.Text = string.Format("{0}°", 0);
                aziValueLbl.Text = string.Format("{0}°", 0);
                frequencyValueLbl.Text = string.Format("{0} Hz", 0); 
            }
        }
        #endregion

    }
}
