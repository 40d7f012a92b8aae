/*
 * Declares the native entry points of the hfspy library for the HFSpy front end, each with the C
 * calling convention. The handle filled in by hfspy_open is the first argument of every other
 * call, and hfspy_start also takes a sample callback and a context pointer that comes back in each
 * hfspy_transfer the callback receives.
 */
using System;
using System.Runtime.InteropServices;
using SDRSharp.Radio;

namespace SDRSharp.FrontEnds.HFSpy
{
    internal enum hfspy_error
    {
        HFSPY_SUCCESS = 0,
        HFSPY_ERROR = -1
    }

    /// <summary>
    /// One block of the device's stream; ctx is the context given to hfspy_start.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct hfspy_transfer
    {
        public Complex* samples;
        public int sample_count;
        public ulong dropped_samples;
        public IntPtr ctx;
    }

    /// <summary>
    /// Called on the device's own thread for each block; a non-zero return ends the stream.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal unsafe delegate int hfspy_sample_cb(hfspy_transfer* data);

    internal static class NativeMethods
    {
        /// <summary>
        /// The bare name lets the platform loader resolve the library file with its own prefix and
        /// extension.
        /// </summary>
        private const string LibHFSpy = "hfspy";

        [DllImport(LibHFSpy, CallingConvention = CallingConvention.Cdecl)]
        public static extern hfspy_error hfspy_open(out IntPtr dev);

        [DllImport(LibHFSpy, CallingConvention = CallingConvention.Cdecl)]
        public static extern void hfspy_close(IntPtr dev);

        /// <summary>
        /// The runtime may collect the marshalled callback once this call returns, so the caller
        /// must hold a reference to the delegate for as long as the stream runs.
        /// </summary>
        [DllImport(LibHFSpy, CallingConvention = CallingConvention.Cdecl)]
        public static extern hfspy_error hfspy_start(IntPtr dev, hfspy_sample_cb cb, IntPtr ctx);

        [DllImport(LibHFSpy, CallingConvention = CallingConvention.Cdecl)]
        public static extern void hfspy_stop(IntPtr dev);

        [DllImport(LibHFSpy, CallingConvention = CallingConvention.Cdecl)]
        public static extern void hfspy_set_freq(IntPtr dev, uint hz);

        [DllImport(LibHFSpy, CallingConvention = CallingConvention.Cdecl)]
        public static extern void hfspy_set_att(IntPtr dev, byte att);

        /// <summary>
        /// With no MarshalAs, the bool result is marshalled as a 4-byte Win32 BOOL.
        /// </summary>
        [DllImport(LibHFSpy, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool hfspy_is_streaming(IntPtr dev);
    }
}
