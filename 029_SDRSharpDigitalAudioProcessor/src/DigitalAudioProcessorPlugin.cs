/*
 * Plugs an audio processor into the host: Initialize creates an AudioProcessor, hooks it into the
 * filtered audio output stream, and builds the settings panel around it and the host control.
 * Close asks that panel to save its settings.
 */
using SDRSharp.Common;
using SDRSharp.Radio;
using System.Windows.Forms;

namespace SDRSharp.DigitalAudioProcessor
{
     public class DigitalAudioProcessorPlugin : ISharpPlugin
    {
		private const string _displayName = "Audio Processor";
		private ISharpControl _control;

		private AudioProcessor _audioProcessor;
        private DigitalAudioProcessorPanel _guiControl;

		public string DisplayName
		{
			get { return _displayName; }
		}

		public bool HasGui { get { return true; } }

		public UserControl Gui
		{
			get { return this._guiControl; }
		}

		public void Initialize(ISharpControl control)
		{
            _control = control;

            _audioProcessor = new AudioProcessor();
            _control.RegisterStreamHook(_audioProcessor, ProcessorType.FilteredAudioOutput);

            _guiControl = new DigitalAudioProcessorPanel(_audioProcessor, _control);
		}


		public void Close()
		{
			// Relies on Initialize having run first, since _guiControl is only assigned there.
			_guiControl.StoreSettings();
		}

	}


}
