/*
 * Recovers DCS bits from audio by low-pass filtering it near the 134.4 bit/s rate and slicing the
 * result against a per-block midpoint. Process filters a private copy of each block, DetectCode
 * finds the block's threshold, and SampleAdd smooths samples and times bit decisions from upward
 * crossings. AddBit stores bits as 0 or 1 bytes and publishes each 23-bit word by copying it to
 * ReceivedCode and raising a flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SDRSharp.Radio;

namespace SDRSharp.DCSDecoder
{
    public class Decoder
    {
        private const int SubToneFilterOrder = 500;
        private const double BitRate = 134.4;
        private const int BitPerWord = 23;

        private FirFilter _toneFilter;
        unsafe private float* _filteredBufferPtr;
        private UnsafeBuffer _filteredBuffer;

        private float _samplerate;
        private float _average;
        private float _center;
        private Int32 _sampleCount;
        private Byte[] _receivedCode;
        private float _max;
        private float _min;
        private float _samplesPerBit;
        private float _previousAverage;
        private Int32 _bitCounter;
        private bool _codeAvailable;

        public Byte[] ReceivedCode { get; set; }

        /// <summary>
        /// Reading this clears the flag, so each completed word is reported as available once.
        /// </summary>
        public Boolean CodeAvailable
        {
            get 
            {
                Boolean ret = _codeAvailable;
                _codeAvailable = false;
                return ret;
            }
        }

        public Decoder(Double sampleRate)
        {
            if (_toneFilter != null)
            {
                _toneFilter.Dispose();
            }
            _toneFilter = new FirFilter(FilterBuilder.MakeLowPassKernel(sampleRate, SubToneFilterOrder, BitRate, WindowType.BlackmanHarris4), 1);

            // At 48000 Hz this gives 48000 / 134.4 ≈ 357.14 samples per bit.
            _samplesPerBit = (float)(sampleRate / BitRate);
            _samplerate = (float)sampleRate;

            ReceivedCode = new Byte[BitPerWord];
            _receivedCode = new Byte[BitPerWord];
        }

        unsafe public void Process(float* buffer, int length)
        {   
            // The scratch buffer is reused while block lengths stay the same and is reallocated
            // when they change.
            if (_filteredBuffer == null || _filteredBuffer.Length != length)
            {
                _filteredBuffer = UnsafeBuffer.Create(length, sizeof(float));
                _filteredBufferPtr = (float*)_filteredBuffer;
            }

            // Filtering runs in place, so the copy keeps the caller's buffer unchanged.
            Utils.Memcpy(_filteredBufferPtr, buffer, length * sizeof(float));
            _toneFilter.Process(_filteredBufferPtr, length);
            DetectCode(_filteredBufferPtr, length);
        }

        unsafe private void DetectCode(float* filteredBuffer, int length)
        {
            _max = float.MinValue;
            _min = float.MaxValue;

            for (int k = 0; k < length; k++)
            {
                float s = filteredBuffer[k];
                _max = Math.Max(_max, s);
                _min = Math.Min(_min, s);
            }

            // The threshold is the midpoint of this block's extremes, for example max 0.2 and min
            // -0.1 give 0.05, so it follows level changes between blocks.
            _center = (float)((_max + _min) * 0.5);

            for (int k = 0; k < length; k++)
            {
                SampleAdd(filteredBuffer[k]);
            }
        }

        private void SampleAdd(float sample)
        {
            // Each sample is averaged equally with the running value, a simple smoothing step.
            _average = (float)((_average + sample) * 0.5);
            _sampleCount += 1;

            if (_previousAverage < _center && _average >= _center)
            {
                // An upward crossing moves the count to half a bit, so the next decision lands
                // mid-bit: (int)357.14 / 2 = 178, about 179 samples later at 48000 Hz.
                _sampleCount = (int)_samplesPerBit / 2;
            }

            _previousAverage = _average;

            if (_sampleCount < _samplesPerBit)
            {
                return;
            }

            _sampleCount = 0;
            if (_average > _center)
            {
                AddBit(true);
            }
            else
            {
                AddBit(false);
            }
            // Resetting to the threshold keeps the previous bit's level from carrying into the
            // next crossing test.
            _average = _center;
        }

        private void AddBit(bool bit)
        {
            // A word is published when the first bit after 23 stored bits arrives, and words are
            // counted in 23-bit groups from the decoder's start with no alignment marker.
            if (_bitCounter >= BitPerWord)
            {
                _bitCounter = 0; 
                _receivedCode.CopyTo(ReceivedCode, 0);
                _codeAvailable = true;
            }
            _receivedCode[_bitCounter] = (!bit) ? (byte)0 : (byte)1;
            _bitCounter++;
        }
    }
}
