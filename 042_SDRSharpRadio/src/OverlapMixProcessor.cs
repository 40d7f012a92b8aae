/*
 * Wraps a native overlapping-FFT processor from the "shark" library so that a subclass can alter
 * each FFT block. The constructor creates the native instance, passing a static callback and a
 * GCHandle to this object as context. Process hands complex or float buffers to the native side,
 * which calls ProcessFftCallback; that callback recovers the object and runs the abstract
 * ProcessFft. Dispose destroys the native instance and frees the handle.
 */
using System;
using System.Runtime.InteropServices;

namespace SDRSharp.Radio;

public abstract partial class OverlapMixProcessor : IDisposable
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private unsafe delegate void fft_processor_cb_t(Complex* buffer, int length, IntPtr ctx);

    private GCHandle _gcHandle;

    private IntPtr _processor;

    private int _fftSize;

    private bool disposedValue;

    /// <summary>
    /// Holding the delegate in a static field keeps it from being collected while native code still
    /// holds its function pointer.
    /// </summary>
    private static readonly unsafe fft_processor_cb_t _processorCallback = ProcessFftCallback;

    [DllImport("shark", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr fft_processor_create(int fft_size, float overlap_ratio, fft_processor_cb_t cb, IntPtr ctx);

    [DllImport("shark", CallingConvention = CallingConvention.Cdecl)]
    private static extern void fft_processor_destroy(IntPtr instance);

    [DllImport("shark", CallingConvention = CallingConvention.Cdecl)]
    private unsafe static extern void fft_processor_process_complex(IntPtr instance, Complex* buffer, int length);

    [DllImport("shark", CallingConvention = CallingConvention.Cdecl)]
    private unsafe static extern void fft_processor_process_float(IntPtr instance, float* buffer, int length);

    protected abstract unsafe void ProcessFft(Complex* buffer, int length);

    public int FFTSize => _fftSize;

    /// <summary>
    /// Half the FFT size, so the default 1024 gives 512.
    /// </summary>
    public int Delay => _fftSize / 2;

    public OverlapMixProcessor(int fftSize = 1024, float overlapRatio = 0.2f)
    {
        _fftSize = fftSize;
        // The handle is passed as ctx so the static callback can find this instance.
        _gcHandle = GCHandle.Alloc(this);
        _processor = fft_processor_create(fftSize, overlapRatio, _processorCallback, (IntPtr)_gcHandle);
    }

    ~OverlapMixProcessor()
    {
        Dispose(disposing: false);
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // The flag turns repeated calls into no-ops, so the native instance is destroyed and the
        // handle freed only once.
        if (!disposedValue)
        {
            fft_processor_destroy(_processor);
            _gcHandle.Free();
            disposedValue = true;
        }
    }

    public unsafe void Process(Complex* buffer, int length)
    {
        fft_processor_process_complex(_processor, buffer, length);
    }

    public unsafe void Process(float* buffer, int length)
    {
        fft_processor_process_float(_processor, buffer, length);
    }

    private static unsafe void ProcessFftCallback(Complex* buffer, int length, IntPtr ctx)
    {
        // ctx is the handle that the constructor allocated.
        GCHandle gCHandle = GCHandle.FromIntPtr(ctx);
        if (gCHandle.IsAllocated)
        {
            ((OverlapMixProcessor)gCHandle.Target).ProcessFft(buffer, length);
        }
    }
}
