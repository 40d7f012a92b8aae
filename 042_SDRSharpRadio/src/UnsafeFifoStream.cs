/*
 * Keeps samples in a ring array addressed by a head index and a count, with every access taken
 * under one lock. Write trims to the maximum size, drops the oldest samples and doubles the array
 * as needed, then wakes readers. Read copies from the head, and in blocking mode it waits on the
 * lock until a Write or a Close pulses it.
 */
using System;
using System.Threading;

namespace SDRSharp.Radio
{
    /// <summary>
    /// A first-in first-out queue of samples between a writer and a reader thread. With
    /// BlockMode.BlockingRead a read waits until samples are there or the stream is closed. With a
    /// maximum size, a write that would overflow it drops the oldest samples.
    /// </summary>
    public unsafe class UnsafeFifoStream<T> : IDisposable where T : unmanaged
    {
        private const int InitialCapacity = 4096;

        private readonly object _lock = new object();
        private readonly BlockMode _blockMode;
        /// <summary>
        /// Zero or less means no limit.
        /// </summary>
        private readonly int _maxSize;
        private T[] _buffer = new T[InitialCapacity];
        /// <summary>
        /// Index of the oldest sample; the _length samples after it wrap around the end of _buffer.
        /// </summary>
        private int _head;
        private int _length;
        private bool _closed;

        public UnsafeFifoStream(BlockMode blockMode, int maxSize = 0)
        {
            _blockMode = blockMode;
            _maxSize = maxSize;
        }

        public int Length
        {
            get
            {
                lock (_lock)
                {
                    return _length;
                }
            }
        }

        public void Write(T* buf, int count)
        {
            lock (_lock)
            {
                // Keeps only the newest samples of an oversized write: with a maximum of 1000 and
                // 1500 given, the first 500 are skipped.
                if (_maxSize > 0 && count > _maxSize)
                {
                    buf += count - _maxSize;
                    count = _maxSize;
                }
                // Makes room by dropping the oldest samples: 800 stored plus 500 new against a
                // maximum of 1000 drops 300.
                if (_maxSize > 0 && _length + count > _maxSize)
                {
                    Drop(_length + count - _maxSize);
                }
                // Growing must come first because Grow moves the data to start at index zero,
                // which changes where the tail lands.
                if (_length + count > _buffer.Length)
                {
                    Grow(_length + count);
                }
                var tail = (_head + _length) % _buffer.Length;
                for (var i = 0; i < count; i++)
                {
                    _buffer[tail] = buf[i];
                    if (++tail == _buffer.Length)
                    {
                        tail = 0;
                    }
                }
                _length += count;
                Monitor.PulseAll(_lock);
            }
        }

        public int Read(T* buf, int count)
        {
            return Read(buf, 0, count);
        }

        /// <summary>
        /// Reads at most count samples into buf starting at buf[offset]; returns how many were read.
        /// </summary>
        public int Read(T* buf, int offset, int count)
        {
            lock (_lock)
            {
                if (_blockMode == BlockMode.BlockingRead)
                {
                    // This is a loop because a wake-up can come from Close or can find the samples
                    // already taken by another reader. Monitor.Wait gives up the lock while it
                    // waits.
                    while (_length == 0 && !_closed)
                    {
                        Monitor.Wait(_lock);
                    }
                }
                // In non-blocking mode an empty queue gives zero.
                var n = Math.Min(count, _length);
                for (var i = 0; i < n; i++)
                {
                    buf[offset + i] = _buffer[_head];
                    if (++_head == _buffer.Length)
                    {
                        _head = 0;
                    }
                }
                _length -= n;
                return n;
            }
        }

        /// <summary>
        /// Skips at most count samples.
        /// </summary>
        public void Advance(int count)
        {
            lock (_lock)
            {
                Drop(Math.Min(count, _length));
            }
        }

        public void Flush()
        {
            lock (_lock)
            {
                _head = 0;
                _length = 0;
            }
        }

        /// <summary>
        /// Clears the closed flag so that blocking reads wait again after a Close.
        /// </summary>
        public void Open()
        {
            lock (_lock)
            {
                _closed = false;
            }
        }

        /// <summary>
        /// Wakes a blocked reader, which then returns what is left, or nothing.
        /// </summary>
        public void Close()
        {
            lock (_lock)
            {
                _closed = true;
                Monitor.PulseAll(_lock);
            }
        }

        public void Dispose()
        {
            // Close first releases any blocked reader, then Flush discards what is left.
            Close();
            Flush();
        }

        /// <summary>
        /// Callers hold the lock and pass at most _length.
        /// </summary>
        private void Drop(int count)
        {
            _head = (_head + count) % _buffer.Length;
            _length -= count;
        }

        private void Grow(int needed)
        {
            // Doubles from the current size, so 4096 needing 5000 becomes 8192.
            var size = _buffer.Length;
            while (size < needed)
            {
                size *= 2;
            }
            var buffer = new T[size];
            // Copies in queue order, so the head resets to zero.
            for (var i = 0; i < _length; i++)
            {
                buffer[i] = _buffer[(_head + i) % _buffer.Length];
            }
            _buffer = buffer;
            _head = 0;
        }
    }

    public sealed class FloatFifoStream : UnsafeFifoStream<float>
    {
        public FloatFifoStream(BlockMode blockMode, int maxSize = 0) : base(blockMode, maxSize)
        {
        }
    }

    public sealed class ComplexFifoStream : UnsafeFifoStream<Complex>
    {
        public ComplexFifoStream(BlockMode blockMode, int maxSize) : base(blockMode, maxSize)
        {
        }
    }
}
