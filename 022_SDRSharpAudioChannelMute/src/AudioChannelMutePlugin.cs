/*
 * Hooks a processor into the radio's filtered audio output, restores the saved mute channel into
 * it, and hands it to a panel. Close writes the channel back under the same key, so Initialize
 * must run first.
 */
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.AudioChannelMute
{
    public class AudioChannelMutePlugin : ISharpPlugin
    {
        private const string _displayName = "Audio Channel Mute";
        private AudioProcessor _audioProcessor;
        private AudioChannelMutePanel _guiControl;

        public string DisplayName
        {
            get { return _displayName; }
        }

        public UserControl Gui 
        {
            get { return _guiControl; }
        }

        public void Initialize(ISharpControl control)
        {
            _audioProcessor = new AudioProcessor(control);
            // A missing setting yields 0, which casts to NoMute, so the processor starts disabled.
            _audioProcessor.UseChannel = (Channel)Utils.GetIntSetting("AudioChannelMute.Channel", 0);

            _guiControl = new AudioChannelMutePanel(_audioProcessor);
        }

        public void Close()
        {
            Utils.SaveSetting("AudioChannelMute.Channel", (int) _audioProcessor.UseChannel);
        }
    }
}
