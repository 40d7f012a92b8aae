/*
 * Opens an output-only PortAudio stream of two interleaved float channels on the chosen device and
 * starts it at once. PortAudio then calls back for each buffer, and the callback asks the supplied
 * delegate to fill it. Dispose stops and closes the stream.
 */
using System;

namespace SDRSharp.Radio.PortAudio
{
    /// <summary>
    /// Fills an interleaved stereo block of length floats.
    /// </summary>
    public unsafe delegate void AudioBufferAvailableDelegate(float* buffer, int length);

    /// <summary>
    /// Plays stereo float audio on an output device; the callback is asked for each block.
    /// </summary>
    public unsafe class WavePlayer : IDisposable
    {
        private const int Channels = 2;

        private readonly AudioBufferAvailableDelegate _bufferNeeded;
        /// <summary>
        /// Holds the delegate given to Pa_OpenStream so that it is not collected while native code
        /// may still call it.
        /// </summary>
        private readonly PortAudioAPI.PaStreamCallback _paCallback;
        private IntPtr _stream;

        public WavePlayer(int deviceIndex, double sampleRate, int framesPerBuffer, AudioBufferAvailableDelegate bufferNeededDelegate)
        {
            _bufferNeeded = bufferNeededDelegate;
            _paCallback = PaStreamCallback;
            if (!PortAudioAPI.Initialize())
            {
                throw new ApplicationException("No sound system");
            }
            var info = PortAudioAPI.Pa_GetDeviceInfo(deviceIndex);
            if (info == null)
            {
                throw new ApplicationException("No audio device " + deviceIndex);
            }
            var parameters = new PortAudioAPI.PaStreamParameters
            {
                device = deviceIndex,
                channelCount = Channels,
                sampleFormat = (UIntPtr)PortAudioAPI.PaFloat32,
                suggestedLatency = info->defaultLowOutputLatency
            };
            // A null input-parameter pointer makes the stream output-only; it is opened with zero
            // flags and no user data.
            var error = PortAudioAPI.Pa_OpenStream(out _stream, null, &parameters, sampleRate, (UIntPtr)(uint)framesPerBuffer, UIntPtr.Zero, _paCallback, IntPtr.Zero);
            if (error != 0 || PortAudioAPI.Pa_StartStream(_stream) != 0)
            {
                throw new ApplicationException("PortAudio error " + error);
            }
        }

        /// <summary>
        /// frameCount counts stereo frames, so 256 frames become 512 floats to fill, alternating
        /// left and right. Returning PaContinue keeps the stream asking for more.
        /// </summary>
        private int PaStreamCallback(float* input, float* output, UIntPtr frameCount, IntPtr timeInfo, UIntPtr statusFlags, IntPtr userData)
        {
            _bufferNeeded?.Invoke(output, (int)frameCount * Channels);
            return PortAudioAPI.PaContinue;
        }

        public void Dispose()
        {
            // The guard makes a second Dispose do nothing once the stream handle is cleared.
            if (_stream != IntPtr.Zero)
            {
                PortAudioAPI.Pa_StopStream(_stream);
                PortAudioAPI.Pa_CloseStream(_stream);
                _stream = IntPtr.Zero;
            }
            GC.SuppressFinalize(this);
        }
    }
}
