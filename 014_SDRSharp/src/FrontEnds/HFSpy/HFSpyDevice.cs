/*
 * Wraps a native receiver handle that is opened in the constructor and closed by Dispose, which
 * the finalizer also calls. Start hands the native library one static callback and a GCHandle to
 * this instance as context. Native code calls back with a transfer record, and the static method
 * gets the instance back from the context and raises SamplesAvailable with the native sample
 * pointer. Frequency and attenuation are cached, and pushed to the hardware only while the handle
 * is open.
 */
using System;
using System.Runtime.InteropServices;
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.FrontEnds.HFSpy
{
    public class HFSpyDevice : IDisposable
    {
        /// <summary>
        /// The default HF Spy center frequency
        /// </summary>
        public const uint DefaultFrequency = 7100000;

        private IntPtr _dev;

        private byte _attenuation;
        private uint _centerFrequency;

        private bool _isStreaming;

        /// <summary>
        /// Keeping the delegate in a static field stops it from being collected while native code
        /// may still hold its function pointer.
        /// </summary>
        private unsafe static readonly hfspy_sample_cb _belvezaCallback = BelveZaSamplesAvailable;
        /// <summary>
        /// This is passed to native code as the callback context. While it is allocated it also
        /// keeps this instance reachable.
        /// </summary>
        private GCHandle _gcHandle;

        public event SamplesAvailableDelegate<ComplexSamplesEventArgs> SamplesAvailable;

        public HFSpyDevice()
        {
            hfspy_error error = NativeMethods.hfspy_open(out _dev);
            if (error != hfspy_error.HFSPY_SUCCESS)
            {
                throw new ApplicationException("Cannot open HFSpy device");
            }
            // Pushes the cached attenuation so the hardware matches the field from the start.
            NativeMethods.hfspy_set_att(_dev, _attenuation);
            // The handle is allocated only after a successful open; if open fails, the constructor
            // throws and nothing is allocated.
            _gcHandle = GCHandle.Alloc(this);
        }

        ~HFSpyDevice()
        {
            Dispose();
        }

        public void Dispose()
        {
            // A zero handle marks the object as disposed, so later calls do nothing.
            if (_dev != IntPtr.Zero)
            {
                // Streaming is stopped before the handle is closed.
                Stop();
                NativeMethods.hfspy_close(_dev);
                if (_gcHandle.IsAllocated)
                {
                    _gcHandle.Free();
                }
                _dev = IntPtr.Zero;
                GC.SuppressFinalize(this);
            }
        }

        public void Start()
        {
            if (_isStreaming)
            {
                return;
            }
            // Converting the GCHandle to IntPtr gives the value that comes back as data->ctx in
            // the callback.
            hfspy_error error = NativeMethods.hfspy_start(_dev, _belvezaCallback, (IntPtr)_gcHandle);
            if (error != hfspy_error.HFSPY_SUCCESS)
            {
                throw new ApplicationException("belveza_start_rx() error");
            }
            _isStreaming = true;
        }

        public void Stop()
        {
            if (!_isStreaming)
            {
                return;
            }
            NativeMethods.hfspy_stop(_dev);
            _isStreaming = false;
        }

        public uint Frequency
        {
            get
            {
                return _centerFrequency;
            }
            set
            {
                _centerFrequency = value;
                // Before open or after dispose the value is only cached; it is not applied by a
                // later open.
                if (_dev != IntPtr.Zero)
                {
                    NativeMethods.hfspy_set_freq(_dev, _centerFrequency);
                }
            }
        }

        public byte Attenuation
        {
            get
            {
                return _attenuation;
            }
            set
            {
                _attenuation = value;
                if (_dev != IntPtr.Zero)
                {
                    NativeMethods.hfspy_set_att(_dev, _attenuation);
                }
            }
        }

        public bool IsStreaming
        {
            get { return _isStreaming; }
        }

        public bool IsHung
        {
            // True when this object thinks it is streaming but the native side reports it is not.
            get { return _isStreaming && !NativeMethods.hfspy_is_streaming(_dev); }
        }

        protected virtual unsafe void OnComplexSamplesAvailable(Complex* buffer, int length, ulong droppedSamples)
        {
            var handler = SamplesAvailable;
            if (handler != null)
            {
                var args = new ComplexSamplesEventArgs();
                args.Buffer = buffer;
                args.Length = length;
                args.DroppedSamples = droppedSamples;
                handler(this, args);
            }
        }

        /// <summary>
        /// Static, so a single delegate serves every instance. It returns -1 without raising the
        /// event when the context handle is no longer allocated, and 0 after the event has been
        /// raised.
        /// </summary>
        private unsafe static int BelveZaSamplesAvailable(hfspy_transfer* data)
        {
            int length = data->sample_count;
            Complex* buffer = data->samples;
            ulong droppedSamples = data->dropped_samples;
            IntPtr ctx = data->ctx;

            GCHandle gcHandle = GCHandle.FromIntPtr(ctx);
            if (!gcHandle.IsAllocated)
            {
                return -1;
            }

            HFSpyDevice device = (HFSpyDevice)gcHandle.Target;
            device.OnComplexSamplesAvailable(buffer, length, droppedSamples);
            return 0;
        }
    }
}
