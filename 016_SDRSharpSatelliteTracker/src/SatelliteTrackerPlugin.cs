/*
 * Registers the tracker with the SDR# host: Initialize(control) keeps the host's control interface
 * and builds the panel from it, which Gui then returns, so Gui is null until that call.
 */
using System.Windows.Forms;
using SDRSharp.Common;

namespace SDRSharp.SatelliteTracker
{
    public class SatelliteTrackerPlugin : ISharpPlugin
    {
        private const string _displayName = "Satellite Tracker";
        private ISharpControl _controlInterface;
        private SatelliteTrackerPanel _satelliteTrackerPanel;

        // SDR# Plugin

        public bool HasGui 
        { 
            get 
            { 
                return true; 
            } 
        }

        public UserControl Gui 
        { 
            get 
            { 
                return _satelliteTrackerPanel; 
            } 
        }

        public bool HasData
        {
            get
            {
                return true;
            }
        }

        public string DisplayName 
        { 
            get 
            { 
                return _displayName; 
            } 
        }

        /// <summary>
        /// Closing, Close and the parameterless Initialize do nothing; all setup happens in
        /// Initialize(control).
        /// </summary>
        public void Closing()
        {
        }

        public void Initialize(ISharpControl control)
        {
            _controlInterface = control;
            _satelliteTrackerPanel = new SatelliteTrackerPanel(_controlInterface);
        }

        public void Close()
        {
        }
        public void Initialize()
        {
        }
    }
}
