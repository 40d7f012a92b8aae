/*
 * Mutes one channel of interleaved stereo float audio in place. Construction registers the
 * processor as a filtered-audio hook, and the host then passes each buffer to Process, where
 * UseChannel picks the cleared samples.
 */
using SDRSharp.Radio;
using SDRSharp.Common;

namespace SDRSharp.AudioChannelMute
{
    public enum Channel
    {
        NoMute,
        MuteLeft,
        MuteRight
    }

    public class AudioProcessor : IRealProcessor
    {
        private double _sampleRate;
        private bool _enabled;
        private Channel _useChannel;

        public AudioProcessor(ISharpControl control)
        {
            control.RegisterStreamHook(this, ProcessorType.FilteredAudioOutput);
        }

        public double SampleRate
        {
            get { return _sampleRate; }
            set { _sampleRate = value; }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public Channel UseChannel
        {
            get { return _useChannel; }
            // This keeps Enabled in step: any mute choice enables the hook, and NoMute disables
            // it.
            set
            {
                _useChannel = value;
                if (_useChannel != Channel.NoMute)
                {
                    Enabled = true;
                }
                else
                {
                    Enabled = false;
                }
            }
        }

        public unsafe void Process(float* buffer, int length)
        {
            if (UseChannel == Channel.NoMute)
            {
                return;
            }

            // With left/right pairs, MuteRight starts at index 1 (clearing 1, 3, 5…) and MuteLeft
            // at 0 (clearing 0, 2, 4…).
            var processsorChannel = UseChannel == Channel.MuteRight ? 1 : 0;

            for (var i = processsorChannel; i < length; i+=2)
            {
                buffer[i] = 0f;
            }
        }
    }
}
