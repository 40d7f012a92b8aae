/*
 * Wraps a native FFT plan and its scratch buffer in a disposable object. The constructor creates a
 * plan and a work buffer for a fixed size. Each transform passes the plan, the caller's pointers
 * and that buffer to a native forward or backward call. Forward output can then be reordered by
 * Fourier.Rearrange, and backward output is divided by the size. Dispose or the finalizer frees
 * the native resources once.
 */
using System;
using System.Runtime.InteropServices;

namespace SDRSharp.Radio
{
    public class DFT : IDisposable
    {
        private const string SharkLibrary = "shark";

        private int _size;
        private IntPtr _instance;
        private UnsafeBuffer _workBuffer;

        [DllImport(SharkLibrary, EntryPoint = "FourierForwardTransform", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        private static unsafe extern void FourierForwardTransform(IntPtr plan, Complex* input, Complex* output, Complex* work);

        [DllImport(SharkLibrary, EntryPoint = "FourierBackwardTransform", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        private static unsafe extern void FourierBackwardTransform(IntPtr plan, Complex* input, Complex* output, Complex* work);

        [DllImport(SharkLibrary, EntryPoint = "FourierCreatePlan", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr FourierCreatePlan(int size);

        [DllImport(SharkLibrary, EntryPoint = "FourierDestroyPlan", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern void FourierDestroyPlan(IntPtr plan);

        public unsafe DFT(int size)
        {
            // Zero and negative sizes are rejected; any other value goes to the native plan as
            // given.
            if (size <= 0)
            {
                throw new ArgumentOutOfRangeException("size must be a positive power of two.");
            }

            _size = size;
            // Scratch space of one Complex per element, reused by every transform on this
            // instance, so one instance cannot run two transforms at once.
            _workBuffer = UnsafeBuffer.Create(_size, sizeof(Complex));
            _instance = FourierCreatePlan(_size);
        }

        public unsafe void ForwardTransform(Complex* buffer, bool rearrange = true)
        {
            // Input and output are the same pointer, so the transform works in place.
            ForwardTransform(buffer, buffer, rearrange);
        }

        public unsafe void BackwardTransform(Complex* buffer)
        {
            BackwardTransform(buffer, buffer);
        }
        
        public unsafe void ForwardTransform(Complex* input, Complex* output, bool rearrange = true)
        {
            FourierForwardTransform(_instance, input, output, (Complex*) _workBuffer);
            if (rearrange)
            {
                Fourier.Rearrange(output, _size);
            }
        }

        public unsafe void BackwardTransform(Complex* input, Complex* output)
        {
            FourierBackwardTransform(_instance, input, output, (Complex*)_workBuffer);
            // Multiplies each output element by 1/_size; for example, with size 4 every value is
            // scaled by 0.25.
            var den = 1.0f / _size;
            for (var i = 0; i < _size; i++)
            {
                output[i] = output[i] * den;
            }
        }

        private void NativeDispose()
        {
            // Clearing _instance below turns a second call into a no-op, such as Dispose followed
            // by the finalizer, so the buffer and the plan are each released only once.
            if (_instance != IntPtr.Zero)
            {
                _workBuffer.Dispose();
                FourierDestroyPlan(_instance);
                _instance = IntPtr.Zero;
            }
        }

        ~DFT()
        {
            NativeDispose();
        }

        public void Dispose()
        {
            NativeDispose();
            // The native resources are already freed, so the finalizer is skipped.
            GC.SuppressFinalize(this);
        }
    }
}
