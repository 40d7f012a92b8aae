/*
 * Plugin entry point that builds the audio waterfall processor and restores its saved visibility,
 * levels and position. It also exposes a settings panel bound to that processor; on close it stops
 * the FFT thread and saves the same values back.
 */
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.AudioWaterfall
{
    public class AudioWaterfallPlugin : ISharpPlugin
    {
        private const string _displayName = "Audio Waterfall";

        private AWFProcessor _awfProcessor;
        private AudioWaterfallPanel _controlPanel;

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
            get { return _controlPanel; }
        }

        public void Initialize(ISharpControl control)
        {
            _awfProcessor = new AWFProcessor(control);
            // Setting Visible fires the waterfall's VisibleChanged handler, which starts
            // processing only if the radio is already playing.
            _awfProcessor.Control.Visible = Utils.GetBooleanSetting("enableAudioWaterfall");
            _awfProcessor.Offset = Utils.GetIntSetting("AudioWaterfallOffset", 1);
            _awfProcessor.Contrast = Utils.GetIntSetting("AudioWaterfallContrast", 1);
            _awfProcessor.Range = Utils.GetIntSetting("AudioWaterfallRange", 1);
            _awfProcessor.pluginposition = (PluginPosition)Utils.GetIntSetting("AudioWaterfallPosition", 1);

            _controlPanel = new AudioWaterfallPanel(_awfProcessor);           
        }

        public void Close()
        {
            // Stopping first joins the FFT thread before the settings are read and saved.
            _awfProcessor.Stop();
            Utils.SaveSetting("enableAudioWaterfall", _awfProcessor.Control.Visible);
            Utils.SaveSetting("AudioWaterfallOffset", _awfProcessor.Offset);
            Utils.SaveSetting("AudioWaterfallContrast", _awfProcessor.Contrast);
            Utils.SaveSetting("AudioWaterfallRange", _awfProcessor.Range);
            Utils.SaveSetting("AudioWaterfallPosition", (int)_awfProcessor.pluginposition);
        }
    }
}
