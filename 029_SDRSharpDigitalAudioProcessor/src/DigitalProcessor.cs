/*
 * Applies a per-bin gain table to audio in the frequency domain on top of an overlap-add base
 * class, and lets listeners see each spectrum before or after the gain. BuildFilter loads the
 * table, FilterEnable switches it on, and ShowSpectrumAfterProcess picks where FFTReady fires.
 */
using SDRSharp.Radio;
using System;
using System.Threading;

namespace SDRSharp.DigitalAudioProcessor
{
    public class DigitalProcessor : OverlapAddProcessor
    {
        #region Fields and constants

        /// <summary>
        /// Default transform size; the float tables below are sized to whatever fftSize the
        /// constructor receives.
        /// </summary>
        private const int FftSize = 8192;

        public unsafe delegate void FFTReadyDelegate(Complex* buffer, int length);
        private FFTReadyDelegate _fftReady;

        #endregion      
           
        #region Properties

        public bool ShowSpectrumAfterProcess
        {
            get;
            set;
        }

        public bool FilterEnable
        {
            get;
            set;
        }
                

        public event FFTReadyDelegate FFTReady
        {
            add
            {
                FFTReadyDelegate old_fftReady;
                FFTReadyDelegate new_fftReady;

                // Lock-free add: retries until no other thread replaced _fftReady between reading
                // it and swapping in the combined delegate.
                do
                {
                    old_fftReady = _fftReady;
                    new_fftReady = (FFTReadyDelegate)Delegate.Combine(old_fftReady, value);
                }
                while (old_fftReady != Interlocked.CompareExchange(ref _fftReady, new_fftReady, old_fftReady));
            }
            remove
            {
                FFTReadyDelegate old_fftReady;
                FFTReadyDelegate new_fftReady;

                do
                {
                    old_fftReady = _fftReady;
                    new_fftReady = (FFTReadyDelegate)Delegate.Remove(old_fftReady, value);
                }
                while (old_fftReady != Interlocked.CompareExchange(ref _fftReady, new_fftReady, old_fftReady));
            }
        }
        #endregion              

        #region Constructor

        public unsafe DigitalProcessor(int fftSize = DigitalProcessor.FftSize) : base(fftSize)
        {
            _gainBuffer = UnsafeBuffer.Create(fftSize, sizeof(float));
            _gainPtr = (float*)(void*)_gainBuffer;

            _powerBuffer = UnsafeBuffer.Create(fftSize, sizeof(float));
            _powerBufferPtr = (float*)(void*)_powerBuffer;

            _noiseGains = UnsafeBuffer.Create(fftSize, sizeof(float));
            _noiseGainsPtr = (float*)(void*)_noiseGains;
        }
        #endregion


        #region Signal filter build

        private readonly UnsafeBuffer _gainBuffer;
        private readonly unsafe float* _gainPtr;

        /// <summary>
        /// Copies a fixed 32768 bytes, which is 8192 floats, into the gain table, so the source
        /// must hold at least that many values, one gain per bin.
        /// </summary>
        public unsafe void BuildFilter(float* gainBuffer)
        {           
            Utils.Memcpy(_gainPtr, gainBuffer, 32768);
              
        }


        private readonly UnsafeBuffer _powerBuffer;
        private readonly unsafe float* _powerBufferPtr;

        private readonly UnsafeBuffer _noiseGains;
        private readonly unsafe float* _noiseGainsPtr;

        #endregion

        #region Process modulated data

        protected override unsafe void ProcessFft(Complex* buffer, int length)
        {
            // Listeners get the unfiltered spectrum here only when ShowSpectrumAfterProcess is
            // false; the later check covers the other case, so each block is reported once.
            if (this._fftReady != null && !ShowSpectrumAfterProcess)
            {
                this._fftReady(buffer, length);
            }

            // Each bin is scaled by its real gain, so 0 silences that frequency and 1 leaves it
            // unchanged; a gain of 0.5 halves both the real and imaginary parts.
            if (FilterEnable)
            {
                for (int i = 0; i < length; i++)
                {
                    buffer[i] = buffer[i] * _gainPtr[i];
                }
            }

            if (this._fftReady != null && ShowSpectrumAfterProcess)
            {
                this._fftReady(buffer, length);
            }


        }


        #endregion

    }
}
