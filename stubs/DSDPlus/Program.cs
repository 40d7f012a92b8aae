// Stand-in for DSDPlus.exe, the digital voice decoder that the DSD plug-ins (031, 032) start and
// stop. It decodes nothing: it takes the decoder's arguments, reads the audio it is given and
// writes what it got to DSDPlus.log in its working folder (the plug-ins start it in its own).
// -iN with N a TCP port (1024 and up) reads 16-bit little-endian mono samples from 127.0.0.1:N,
// as DSD TCP sends them, connecting again whenever the link drops; a smaller N reads input audio
// device N (counted from 1 among the input devices) through PortAudio. It runs until stopped.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;

namespace DSDPlus
{
    internal static class Program
    {
        private const int SampleRate = 48000;
        private const int FirstPort = 1024;

        private static StreamWriter _log;
        private static readonly Stopwatch Clock = Stopwatch.StartNew();
        private static long _samples;
        private static int _peak;
        private static TimeSpan _reported;

        private static void Main(string[] args)
        {
            var stream = new FileStream("DSDPlus.log", FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
            _log = new StreamWriter(stream) { AutoFlush = true };
            Log("started (process " + Process.GetCurrentProcess().Id + ") with arguments: " + string.Join(" ", args));
            var input = Regex.Match(string.Join(" ", args), @"(?<=^|\s)-i(\d+)");
            var number = input.Success ? int.Parse(input.Groups[1].Value) : 0;
            if (number >= FirstPort)
            {
                ReadTcp(number);
            }
            else
            {
                ReadDevice(number);
            }
            Thread.Sleep(Timeout.Infinite);
        }

        private static void Log(string line)
        {
            _log.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff ") + line);
        }

        /// <summary>
        /// Counts the samples and their peak; about four times a second the log gets a line.
        /// </summary>
        private static void Received(short[] samples, int count)
        {
            for (var i = 0; i < count; i++)
            {
                _peak = Math.Max(_peak, Math.Abs((int)samples[i]));
            }
            _samples += count;
            if (Clock.Elapsed - _reported >= TimeSpan.FromSeconds(0.25))
            {
                _reported = Clock.Elapsed;
                Log(string.Format("audio: {0} samples, peak {1:F1} dBFS", _samples, 20 * Math.Log10(Math.Max(_peak, 1) / 32768.0)));
                _peak = 0;
            }
        }

        private static void ReadTcp(int port)
        {
            Log("input: TCP port " + port);
            var bytes = new byte[SampleRate / 5];
            var samples = new short[bytes.Length / 2];
            while (true)
            {
                try
                {
                    using (var client = new TcpClient())
                    {
                        client.Connect(IPAddress.Loopback, port);
                        Log("connected to " + client.Client.RemoteEndPoint);
                        var stream = client.GetStream();
                        var kept = 0;
                        int read;
                        while ((read = stream.Read(bytes, kept, bytes.Length - kept)) > 0)
                        {
                            var count = (kept + read) / 2;
                            Buffer.BlockCopy(bytes, 0, samples, 0, count * 2);
                            kept = (kept + read) % 2;
                            if (kept == 1)
                            {
                                bytes[0] = bytes[count * 2];
                            }
                            Received(samples, count);
                        }
                        Log("disconnected");
                    }
                }
                catch (SocketException)
                {
                    // Nothing listens yet.
                }
                catch (IOException)
                {
                    Log("disconnected");
                }
                Thread.Sleep(200);
            }
        }

        private static void ReadDevice(int number)
        {
            try
            {
                var device = PortAudio.InputDevice(number);
                if (device < 0)
                {
                    Log("input: no audio input device " + number);
                    return;
                }
                Log("input: audio device " + number + " (" + PortAudio.Name(device) + ")");
                PortAudio.OpenInput(device, SampleRate, SampleRate / 10, Received);
            }
            catch (Exception e) when (e is DllNotFoundException || e is ApplicationException)
            {
                Log("input: audio device " + number + " unavailable: " + e.Message);
            }
        }
    }

    /// <summary>
    /// The few PortAudio calls (Debian's libportaudio2) for reading an input device. The samples
    /// come through a callback: PortAudio's blocking read over JACK assumes two channels.
    /// </summary>
    internal static class PortAudio
    {
        private const string LibraryName = "portaudio";
        private const uint PaFloat32 = 0x00000001;

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int StreamCallback(IntPtr input, IntPtr output, UIntPtr frameCount, IntPtr timeInfo, UIntPtr statusFlags, IntPtr userData);

        private static StreamCallback _callback;

        [StructLayout(LayoutKind.Sequential)]
        private struct DeviceInfo
        {
            public int structVersion;
            public IntPtr name;
            public int hostApi;
            public int maxInputChannels;
            public int maxOutputChannels;
            public double defaultLowInputLatency;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct StreamParameters
        {
            public int device;
            public int channelCount;
            public UIntPtr sampleFormat;
            public double suggestedLatency;
            public IntPtr hostApiSpecificStreamInfo;
        }

        [DllImport(LibraryName)]
        private static extern int Pa_Initialize();

        [DllImport(LibraryName)]
        private static extern int Pa_GetDeviceCount();

        [DllImport(LibraryName)]
        private static extern IntPtr Pa_GetDeviceInfo(int device);

        [DllImport(LibraryName)]
        private static extern int Pa_OpenStream(out IntPtr stream, ref StreamParameters inputParameters, IntPtr outputParameters, double sampleRate, UIntPtr framesPerBuffer, UIntPtr streamFlags, StreamCallback callback, IntPtr userData);

        [DllImport(LibraryName)]
        private static extern int Pa_StartStream(IntPtr stream);

        private static DeviceInfo Info(int device)
        {
            return Marshal.PtrToStructure<DeviceInfo>(Pa_GetDeviceInfo(device));
        }

        /// <summary>
        /// The PortAudio index of the number-th input device (from 1), or -1.
        /// </summary>
        public static int InputDevice(int number)
        {
            if (Pa_Initialize() != 0)
            {
                return -1;
            }
            var count = Pa_GetDeviceCount();
            for (var i = 0; i < count; i++)
            {
                if (Info(i).maxInputChannels > 0 && --number == 0)
                {
                    return i;
                }
            }
            return -1;
        }

        public static string Name(int device)
        {
            return Marshal.PtrToStringAnsi(Info(device).name);
        }

        /// <summary>
        /// Starts reading mono samples from the device; each block goes to received.
        /// </summary>
        public static void OpenInput(int device, double sampleRate, int framesPerBuffer, Action<short[], int> received)
        {
            var block = new float[framesPerBuffer];
            var samples = new short[framesPerBuffer];
            _callback = (input, output, frameCount, timeInfo, statusFlags, userData) =>
            {
                var count = Math.Min((int)frameCount, block.Length);
                Marshal.Copy(input, block, 0, count);
                for (var i = 0; i < count; i++)
                {
                    samples[i] = (short)(Math.Max(-1.0f, Math.Min(1.0f, block[i])) * short.MaxValue);
                }
                received(samples, count);
                return 0;
            };
            var parameters = new StreamParameters
            {
                device = device,
                channelCount = 1,
                sampleFormat = (UIntPtr)PaFloat32,
                suggestedLatency = Info(device).defaultLowInputLatency
            };
            var error = Pa_OpenStream(out var stream, ref parameters, IntPtr.Zero, sampleRate, (UIntPtr)(uint)framesPerBuffer, UIntPtr.Zero, _callback, IntPtr.Zero);
            if (error != 0 || Pa_StartStream(stream) != 0)
            {
                throw new ApplicationException("PortAudio error " + error);
            }
        }
    }
}
