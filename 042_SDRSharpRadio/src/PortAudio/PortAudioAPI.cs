/*
 * Declares the PortAudio entry points and structures used here, and wraps library start-up so
 * callers get true or false instead of an exception when the library is absent.
 * AudioDevice.GetDevices and the WavePlayer constructor both call Initialize before any other call
 * here.
 */
using System;
using System.Runtime.InteropServices;

namespace SDRSharp.Radio.PortAudio
{
    /// <summary>
    /// The calls of the PortAudio library (libportaudio2; SDRSharp.Radio.dll.config maps the name).
    /// C's unsigned long is a native word here (Linux, 64-bit).
    /// </summary>
    internal static unsafe class PortAudioAPI
    {
        private const string LibraryName = "portaudio";

        /// <summary>
        /// Sample-format flag for 32-bit float samples, given as sampleFormat in
        /// PaStreamParameters.
        /// </summary>
        public const uint PaFloat32 = 0x00000001;
        /// <summary>
        /// Returned from the stream callback to tell PortAudio to keep the stream running.
        /// </summary>
        public const int PaContinue = 0;

        /// <summary>
        /// Field order and types must match PortAudio's C structure, because Pa_GetDeviceInfo
        /// returns a pointer that is read in place.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct PaDeviceInfo
        {
            public int structVersion;
            public IntPtr name;
            public int hostApi;
            public int maxInputChannels;
            public int maxOutputChannels;
            public double defaultLowInputLatency;
            public double defaultLowOutputLatency;
            public double defaultHighInputLatency;
            public double defaultHighOutputLatency;
            public double defaultSampleRate;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct PaStreamParameters
        {
            public int device;
            public int channelCount;
            public UIntPtr sampleFormat;
            public double suggestedLatency;
            public IntPtr hostApiSpecificStreamInfo;
        }

        /// <summary>
        /// Cdecl matches the C function pointer PortAudio calls, and the delegate instance must
        /// stay reachable for as long as the stream may call it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int PaStreamCallback(float* input, float* output, UIntPtr frameCount, IntPtr timeInfo, UIntPtr statusFlags, IntPtr userData);

        [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int Pa_Initialize();

        [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int Pa_GetDeviceCount();

        [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int Pa_GetDefaultInputDevice();

        [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int Pa_GetDefaultOutputDevice();

        [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
        public static extern PaDeviceInfo* Pa_GetDeviceInfo(int device);

        [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int Pa_OpenStream(out IntPtr stream, PaStreamParameters* inputParameters, PaStreamParameters* outputParameters, double sampleRate, UIntPtr framesPerBuffer, UIntPtr streamFlags, PaStreamCallback callback, IntPtr userData);

        [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int Pa_StartStream(IntPtr stream);

        [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int Pa_StopStream(IntPtr stream);

        [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int Pa_CloseStream(IntPtr stream);

        /// <summary>
        /// Stays true after the first successful Pa_Initialize; a failed attempt leaves it false,
        /// so the next call tries again.
        /// </summary>
        private static bool _initialized;

        /// <summary>
        /// Initializes the library once; false where it can't be had or has no host API.
        /// </summary>
        public static bool Initialize()
        {
            try
            {
                // The short-circuit skips Pa_Initialize once it has succeeded, so it succeeds at
                // most once per process; any nonzero PortAudio error code counts as failure.
                _initialized = _initialized || Pa_Initialize() == 0;
            }
            catch (DllNotFoundException)
            {
                // Thrown by the runtime when the native library can't be loaded.
                _initialized = false;
            }
            return _initialized;
        }
    }
}
