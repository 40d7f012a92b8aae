/*
 * Plugs the processor into SDR#: Initialize hooks an AudioProcessor into the filtered audio output
 * stream and builds the panel around it. Close has the panel save its settings and stored
 * frequencies. Initialize must run before Gui or Close, because both use the panel it creates.
 */
using SDRSharp.Common;
using SDRSharp.Radio;
using System.Resources;
using System.Windows.Forms;

namespace SDRSharp.DAP
{
    public class DAPPlugin : ISharpPlugin
    {
        private const string _displayName = "Digital Audio Processor";

        private ISharpControl _control;
        private AudioProcessor _audioProcessor;
        private DAPPanel _guiControl;

        public string DisplayName
        {
            get { return _displayName; }
        }

        public bool HasGui
        {
            get { return true; }
        }

        public UserControl Gui
        {
            get { return _guiControl; }
        }

        public void Initialize(ISharpControl control)
        {
            _control = control;
            _audioProcessor = new AudioProcessor();
            _control.RegisterStreamHook(_audioProcessor, ProcessorType.FilteredAudioOutput);
            _guiControl = new DAPPanel(_audioProcessor, _control);
        }

        public void Close()
        {
            _guiControl.StoreSettings();
        }
    }
}
