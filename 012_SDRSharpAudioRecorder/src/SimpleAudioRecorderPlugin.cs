/*
 * Plugin entry point for the host. It stores the control in Initialize and creates the
 * RecordingPanel lazily on first access to Gui, LoadGui or LoadSettings. Initialize must run
 * before the panel is created, because the panel constructor needs the control. Close,
 * SaveSettings and IsActive do nothing or return false when no panel has been created yet.
 */
using System.Windows.Forms;
using System.ComponentModel;
using SDRSharp.Common;

namespace SDRSharp.AudioRecorder
{
    public class SimpleAudioRecorderPlugin : ISharpPlugin, ICanLazyLoadGui, ISupportStatus, ISupportSettings, IExtendedNameProvider
    {
        #region Variables

        private ISharpControl _control;

        private RecordingPanel _configGui;

        #endregion

        #region Interfaces

        #region ICanLazyLoadGui
        /// <summary>
        /// Each access creates the panel if needed, so the host never receives null.
        /// </summary>
        public UserControl Gui
        {
            get
            {
                LoadGui();
                return _configGui;
            }
        }
        #endregion

        #region ISupportStatus
        public bool IsActive
        {
            get
            {
                // Reports false until the panel exists; after that, it reports the panel's own
                // active state.
                return _configGui != null && _configGui.IsActive;
            }
        }
        #endregion

        #region IExtendedNameProvider
        public string DisplayName
        {
            get
            {
                return "Audio Recorder";
            }
        }
        public string Category
        {
            get
            {
                return "Audio";
            }
        }
        public string MenuItemName
        {
            get
            {
                return "Simple Recorder";
            }
        }
        #endregion

        #region ISharpPlugin
        public void Initialize(ISharpControl control)
        {
            _control = control;
        }

        /// <summary>
        /// Stops any recording in progress so the file is closed before the plugin shuts down.
        /// </summary>
        public void Close()
        {
            if (_configGui != null)
            {
                _configGui.AbortRecording();
            }
        }
        #endregion

        #region ICanLazyLoadGui
        public void LoadGui()
        {
            if (_configGui == null)
            {
                _configGui = new RecordingPanel(_control);
            }
        }
        #endregion

        #region ISupportSettings
        public void LoadSettings()
        {
            // The panel is forced into existence here, so saved settings are applied even if the
            // GUI has not been shown yet.
            LoadGui();
            _configGui.LoadSettings();
        }

        /// <summary>
        /// Skipped if the panel was never created, since there are then no control values to save.
        /// </summary>
        public void SaveSettings()
        {
            if (_configGui != null)
            {
                _configGui.SaveSettings();
            }
        }
        #endregion

        #endregion
    }
}
