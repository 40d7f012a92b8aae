using System;
using System.Runtime.InteropServices;
using SDRSharp.Radio;

namespace SDRSharp.FrontEnds.PRISATRO
{
    /// <summary>
    /// One block of the device's stream; ctx is the context given to prisatro_start.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct prisatro_transfer
    {
        public Complex* samples;
        public int sample_count;
        public IntPtr ctx;
    }

    /// <summary>
    /// Called on the device's own thread for each block; a non-zero return ends the stream.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal unsafe delegate int prisatro_sample_cb(prisatro_transfer* data);

    /// <summary>
    /// The int results are 0 on success. The list getters (sample rates, antennas,
    /// preamp/attenuator values) write the count into *buf when len is 0, and fill buf otherwise.
    /// </summary>
    internal static unsafe class NativeMethods
    {
        private const string LibPrisatro = "prisatro";

        [DllImport(LibPrisatro, CallingConvention = CallingConvention.Cdecl)]
        public static extern int prisatro_open(out IntPtr dev);

        [DllImport(LibPrisatro, CallingConvention = CallingConvention.Cdecl)]
        public static extern void prisatro_close(IntPtr dev);

        [DllImport(LibPrisatro, CallingConvention = CallingConvention.Cdecl, EntryPoint = "prisatro_get_modelname")]
        private static extern IntPtr prisatro_get_modelname_ptr(IntPtr dev);

        /// <summary>
        /// The name stays the library's; it is copied, not freed.
        /// </summary>
        public static string prisatro_get_modelname(IntPtr dev)
        {
            return Marshal.PtrToStringAnsi(prisatro_get_modelname_ptr(dev));
        }

        [DllImport(LibPrisatro, CallingConvention = CallingConvention.Cdecl)]
        public static extern int prisatro_get_samplerates(IntPtr dev, uint* buf, uint len);

        [DllImport(LibPrisatro, CallingConvention = CallingConvention.Cdecl)]
        public static extern int prisatro_get_antennas(IntPtr dev, uint* buf, uint len);

        [DllImport(LibPrisatro, CallingConvention = CallingConvention.Cdecl)]
        public static extern int prisatro_get_amp_attenuators(IntPtr dev, uint* buf, uint len);

        [DllImport(LibPrisatro, CallingConvention = CallingConvention.Cdecl)]
        public static extern void prisatro_get_frequency_range(IntPtr dev, ulong* min, ulong* max);

        [DllImport(LibPrisatro, CallingConvention = CallingConvention.Cdecl)]
        public static extern void prisatro_set_samplerate(IntPtr dev, uint rate);

        [DllImport(LibPrisatro, CallingConvention = CallingConvention.Cdecl)]
        public static extern void prisatro_set_frequency(IntPtr dev, ulong hz);

        [DllImport(LibPrisatro, CallingConvention = CallingConvention.Cdecl)]
        public static extern void prisatro_set_antenna(IntPtr dev, uint antenna);

        [DllImport(LibPrisatro, CallingConvention = CallingConvention.Cdecl)]
        public static extern void prisatro_set_amp_attenuator(IntPtr dev, uint value);

        [DllImport(LibPrisatro, CallingConvention = CallingConvention.Cdecl)]
        public static extern void prisatro_get_current_amp_attenuator(IntPtr dev, out uint mode, out uint att);

        [DllImport(LibPrisatro, CallingConvention = CallingConvention.Cdecl)]
        public static extern int prisatro_start(IntPtr dev, prisatro_sample_cb cb, IntPtr ctx);

        [DllImport(LibPrisatro, CallingConvention = CallingConvention.Cdecl)]
        public static extern void prisatro_stop(IntPtr dev);

        [DllImport(LibPrisatro, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool prisatro_is_streaming(IntPtr dev);
    }
}
