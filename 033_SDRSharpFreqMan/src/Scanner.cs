/*
 * Collects raw IQ samples from the radio through a stream hook and turns them into a power
 * spectrum. The IQReady callback copies incoming blocks into an FFT-sized buffer until it is full,
 * then sets _scanProcessIsWork and signals _bufferEvent. While that flag is set, further blocks
 * are ignored. ProcessFFT waits on the event, then windows, transforms and takes the power of the
 * frame, copying the result into the scaled spectrum buffer. ScaleSpectrum shifts a spectrum by
 * either a fixed level or one derived from the mean of its central bins. Every buffer, pointer and
 * the window are sized from _fftBins, so they must be rebuilt together whenever that count
 * changes.
 */
using System;
using System.Linq;
using SDRSharp.Radio;
using SDRSharp.Common;

namespace SDRSharp.FreqMan
{
    public class Scanner
    {
        ISharpControl _control;
        IFProcessor _ifProcessor;

        UnsafeBuffer _fftBuffer;
        unsafe Complex* _fftPtr;
        UnsafeBuffer _fftWindow;
        unsafe float* _fftWindowPtr;
        UnsafeBuffer _unScaledFFTSpectrum;
        unsafe float* _unScaledFFTSpectrumPtr;
        UnsafeBuffer _scaledFFTSpectrum;
        unsafe float* _scaledFFTSpectrumPtr;
        SharpEvent _bufferEvent;

        bool _scanProcessIsWork = false;
        int _writePos = 0;
        int _fftBins = 0;
        int _count = 0;
        int _timeConstant = 0;
        bool _fftRunning = false;

        int _usableSpectrumLength;
        float _range;
        float _offset;
        bool autoCorrectNoiseLevel;

        public Scanner(ISharpControl control)
        {
            _control = control;
            _ifProcessor = new IFProcessor();
            _control.RegisterStreamHook(_ifProcessor, ProcessorType.RawIQ);
            _ifProcessor.Enabled = false;
            // InitFFTBuffers must run first because BuildFFTWindow copies into _fftWindow; both
            // use _fftBins, which is zero at this point.
            InitFFTBuffers();
            BuildFFTWindow();
        }

        unsafe void BuildFFTWindow()
        {
            var window = FilterBuilder.MakeWindow(WindowType.BlackmanHarris7, _fftBins);
            fixed (float* p = window)
            {
                Utils.Memcpy(_fftWindow, p, _fftBins * sizeof(float));
            }
        }

        unsafe void InitFFTBuffers()
        {
            _fftBuffer = UnsafeBuffer.Create(_fftBins, sizeof(Complex));
            _fftWindow = UnsafeBuffer.Create(_fftBins, sizeof(float));
            _unScaledFFTSpectrum = UnsafeBuffer.Create(_fftBins, sizeof(float));
            _scaledFFTSpectrum = UnsafeBuffer.Create(_fftBins, sizeof(float));
            _writePos = 0;
            // These pointers alias the buffers' memory and must be reassigned whenever a buffer is
            // recreated.
            _fftPtr = (Complex*)_fftBuffer;
            _fftWindowPtr = (float*)_fftWindow;
            _unScaledFFTSpectrumPtr = (float*)_unScaledFFTSpectrum;
            _scaledFFTSpectrumPtr = (float*)_scaledFFTSpectrum;
        }

        unsafe void FastBufferAvailable(Complex* buffer, int length)
        {
            _count++;
            if (!_scanProcessIsWork)
            {
                // Copies only what still fits: with 1024 bins, _writePos 900 and a 512-sample
                // block, 124 samples are copied and the rest of the block is dropped.
                var len = Math.Min(length, _fftBins - _writePos);

                Utils.Memcpy(
                    _fftPtr + _writePos,
                    buffer,
                    len * sizeof(Complex));

                _writePos += len;
                if (_writePos >= _fftBins)
                {
                    _writePos = 0;
                    // Duration of one block in milliseconds, truncated to int, multiplied by the
                    // number of callbacks counted since the last full frame.
                    _timeConstant = ((int)((length / _ifProcessor.SampleRate) * 1000)) * _count;
                    _scanProcessIsWork = true;
                    _count = 0;
                    _bufferEvent.Set();
                }
            }
            else
            {
                // While a frame is pending, blocks are discarded and the next frame starts again
                // at position zero.
                _writePos = 0;
            }
        }

        unsafe void ProcessFFT()
        {
            _ifProcessor.IQReady += FastBufferAvailable;
            while (_fftRunning)
            {
                _bufferEvent.WaitOne();

                Fourier.ApplyFFTWindow(_fftPtr, _fftWindowPtr, _fftBins);
                Fourier.ForwardTransform(_fftPtr, _fftBins, true);
                Fourier.SpectrumPower(_fftPtr, _unScaledFFTSpectrumPtr, _fftBins, 0f);
                Fourier.SmoothCopy(_unScaledFFTSpectrumPtr,
                                _scaledFFTSpectrumPtr,
                                _fftBins, _fftBins, 1f, 0);
            }
            _ifProcessor.IQReady -= FastBufferAvailable;
        }

        unsafe void ScaleSpectrum(float* source, float* dest, int sourceLength, int destLength)
        {
            float rel = 0f;
            if (autoCorrectNoiseLevel)
            {
                // Centers destLength bins in the source: with 1024 and 256, the offset is 384, so
                // bins 384 to 639 are averaged.
                var sourceOffset = (sourceLength / 2) - (destLength / 2);
                float sum = 0;
                for (var i = 0; i < destLength; ++i)
                {
                    sum += source[sourceOffset + i];
                }
                // The shift moves the central mean to _range minus _offset.
                rel = (_range) - (sum / destLength) - _offset;
            }
            else
            {
                rel = -55f;
            }
            // Every source bin is shifted, so dest must hold sourceLength floats, not destLength.
            for (var i = 0; i < sourceLength; ++i)
            {
                dest[i] = source[i] + rel;
            }
        }
    }
}
