/*
 * Wraps a native AM anti-fading instance from the shark library: the constructor creates it with
 * an FFT size, Process passes a Complex buffer pointer and length to it, and disposal destroys it
 * once.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SDRSharp.Radio;

public partial class AmAntiFading : IDisposable
{
    private const string SharkLibrary = "shark";

    private IntPtr _instance;

    [DllImport(SharkLibrary, CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr am_antifading_create(int fft_size);

    [DllImport(SharkLibrary, CallingConvention = CallingConvention.Cdecl)]
    private static extern void am_antifading_destroy(IntPtr instance);

    [DllImport(SharkLibrary, CallingConvention = CallingConvention.Cdecl)]
    private static unsafe extern void am_antifading_process(IntPtr instance, Complex* buffer, int length);

    public AmAntiFading(int fftSize = 4096)
    {
        _instance = am_antifading_create(fftSize);
    }

    public unsafe void Process(Complex* buffer, int length)
    {
        am_antifading_process(_instance, buffer, length);
    }

    private void NativeDispose()
    {
        if (_instance != IntPtr.Zero)
        {
            am_antifading_destroy(_instance);
            // Zeroing the handle makes a second Dispose or a later finalizer skip the destroy
            // call.
            _instance = IntPtr.Zero;
        }
    }

    ~AmAntiFading()
    {
        NativeDispose();
    }

    public void Dispose()
    {
        NativeDispose();
        // The handle is already released, so the finalizer need not run.
        GC.SuppressFinalize(this);
    }
}
