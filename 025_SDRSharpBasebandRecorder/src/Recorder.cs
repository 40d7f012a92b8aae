using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using SDRSharp.Radio;

namespace SDRSharp.BasebandRecorder
{
    /// <summary>
    /// Writes the IQ blocks of a RecordingIQProcessor into a WAV or RF64 file (I left, Q right).
    /// The hook's thread only copies each block into one of a fixed set of buffers; a writer
    /// thread converts and writes them, so a slow disk loses whole blocks (LostBuffers) instead of
    /// holding up the radio. A file stops growing at MaxFileSize (IsStreamFull); a write error
    /// sets AbortRecording.
    /// </summary>
    public unsafe class Recorder
    {
        private const int BufferCount = 100;
        private const int WavHeaderLength = 44;
        private const int Rf64HeaderLength = 80;

        private sealed class Block
        {
            public float[] Samples = new float[0];
            public int Length;
        }

        private readonly RecordingIQProcessor _processor;
        private readonly object _sync = new object();
        private readonly Queue<Block> _full = new Queue<Block>();
        private readonly Stack<Block> _free = new Stack<Block>();

        private FileStream _stream;
        private Thread _writer;
        private bool _accepting;
        private byte[] _bytes = new byte[0];
        private int _headerLength;
        private int _blockAlign;
        private long _bytesWritten;
        private int _lostBuffers;
        private volatile bool _isRecording;
        private volatile bool _isStreamFull;
        private volatile bool _abortRecording;

        public Recorder(RecordingIQProcessor processor)
        {
            _processor = processor;
            _processor.IQReady += IQReady;
            for (var i = 0; i < BufferCount; i++)
            {
                _free.Push(new Block());
            }
            MaxFileSize = 2147483648L;
        }

        public WaveFileFormat FileFormat { get; set; }

        public WavSampleFormat SampleFormat { get; set; }

        public string FileName { get; set; }

        public double SampleRate { get; set; }

        /// <summary>
        /// The largest file, header included, in bytes.
        /// </summary>
        public long MaxFileSize { get; set; }

        public bool IsRecording => _isRecording;

        /// <summary>
        /// The sample data written to the current file, in bytes.
        /// </summary>
        public long BytesWritten => Interlocked.Read(ref _bytesWritten);

        /// <summary>
        /// The file has reached MaxFileSize; what comes after is not written.
        /// </summary>
        public bool IsStreamFull => _isStreamFull;

        /// <summary>
        /// Writing failed; what comes after is not written.
        /// </summary>
        public bool AbortRecording => _abortRecording;

        /// <summary>
        /// The share of the buffers waiting to be written, in percent.
        /// </summary>
        public int BufferUsage
        {
            get
            {
                lock (_sync)
                {
                    return _full.Count * 100 / BufferCount;
                }
            }
        }

        /// <summary>
        /// The blocks lost in this recording because every buffer was waiting.
        /// </summary>
        public int LostBuffers => _lostBuffers;

        public void StartRecording()
        {
            if (_isRecording)
            {
                return;
            }
            _bytesWritten = 0;
            _lostBuffers = 0;
            _isStreamFull = false;
            _abortRecording = false;
            var header = new WavFormatHeader(SampleFormat, (uint)Math.Round(SampleRate));
            _blockAlign = header.BlockAlign;
            _headerLength = FileFormat == WaveFileFormat.RF64 ? Rf64HeaderLength : WavHeaderLength;
            _stream = new FileStream(FileName, FileMode.Create, FileAccess.Write, FileShare.Read, 1 << 20);
            try
            {
                WriteHeader(header);
            }
            catch
            {
                _stream.Dispose();
                _stream = null;
                throw;
            }
            lock (_sync)
            {
                _accepting = true;
            }
            _writer = new Thread(WriterLoop) { IsBackground = true, Name = "Baseband recorder" };
            _writer.Start();
            _isRecording = true;
            _processor.Enabled = true;
        }

        public void StopRecording()
        {
            if (!_isRecording)
            {
                return;
            }
            _processor.Enabled = false;
            lock (_sync)
            {
                _accepting = false;
                Monitor.PulseAll(_sync);
            }
            _writer.Join();
            // The rate the blocks came at: a recording started before the stream's first block
            // saw none.
            if (_processor.SampleRate > 0)
            {
                SampleRate = _processor.SampleRate;
            }
            try
            {
                WriteHeader(new WavFormatHeader(SampleFormat, (uint)Math.Round(SampleRate)));
            }
            catch (IOException)
            {
                _abortRecording = true;
            }
            _stream.Dispose();
            _stream = null;
            _isRecording = false;
        }

        private void IQReady(Complex* buffer, int length)
        {
            lock (_sync)
            {
                if (!_accepting)
                {
                    return;
                }
                if (_free.Count == 0)
                {
                    _lostBuffers++;
                    return;
                }
                var block = _free.Pop();
                if (block.Samples.Length < length * 2)
                {
                    block.Samples = new float[length * 2];
                }
                fixed (float* samples = block.Samples)
                {
                    Utils.Memcpy(samples, buffer, length * sizeof(Complex));
                }
                block.Length = length;
                _full.Enqueue(block);
                Monitor.Pulse(_sync);
            }
        }

        /// <summary>
        /// Writes the blocks as they come; once stopped, writes what is left and ends.
        /// </summary>
        private void WriterLoop()
        {
            while (true)
            {
                Block block;
                lock (_sync)
                {
                    while (_full.Count == 0 && _accepting)
                    {
                        Monitor.Wait(_sync);
                    }
                    if (_full.Count == 0)
                    {
                        return;
                    }
                    block = _full.Dequeue();
                }
                Write(block);
                lock (_sync)
                {
                    _free.Push(block);
                }
            }
        }

        private void Write(Block block)
        {
            if (_isStreamFull || _abortRecording)
            {
                return;
            }
            var frames = (long)block.Length;
            var room = (MaxFileSize - _headerLength - _bytesWritten) / _blockAlign;
            if (frames >= room)
            {
                frames = Math.Max(0, room);
                _isStreamFull = true;
            }
            var count = (int)frames * _blockAlign;
            if (_bytes.Length < count)
            {
                _bytes = new byte[count];
            }
            fixed (float* source = block.Samples)
            fixed (byte* destination = _bytes)
            {
                Convert(source, destination, (int)frames * 2);
            }
            try
            {
                _stream.Write(_bytes, 0, count);
                Interlocked.Add(ref _bytesWritten, count);
            }
            catch (IOException)
            {
                _abortRecording = true;
            }
        }

        /// <summary>
        /// Samples of -1..1 into the file's format (the scale the WAV player reads back).
        /// </summary>
        private void Convert(float* source, byte* destination, int count)
        {
            switch (SampleFormat)
            {
                case WavSampleFormat.PCM8:
                    for (var i = 0; i < count; i++)
                    {
                        destination[i] = (byte)Math.Max(0, Math.Min(255, Math.Round(source[i] * 127.5 + 128)));
                    }
                    break;
                case WavSampleFormat.PCM16:
                    var pcm = (short*)destination;
                    for (var i = 0; i < count; i++)
                    {
                        pcm[i] = (short)Math.Max(short.MinValue, Math.Min(short.MaxValue, Math.Round(source[i] * 32767.5)));
                    }
                    break;
                default:
                    Utils.Memcpy(destination, source, count * sizeof(float));
                    break;
            }
        }

        /// <summary>
        /// The file's header for the sizes written so far, at the start of the file.
        /// </summary>
        private void WriteHeader(WavFormatHeader format)
        {
            var dataLength = _bytesWritten;
            var header = new MemoryStream(_headerLength);
            var writer = new BinaryWriter(header, Encoding.ASCII);
            if (FileFormat == WaveFileFormat.RF64)
            {
                writer.Write(Encoding.ASCII.GetBytes("RF64"));
                writer.Write(uint.MaxValue);
                writer.Write(Encoding.ASCII.GetBytes("WAVE"));
                writer.Write(Encoding.ASCII.GetBytes("ds64"));
                writer.Write(28u);
                writer.Write(_headerLength - 8 + dataLength);
                writer.Write(dataLength);
                writer.Write(dataLength / _blockAlign);
                writer.Write(0u);
            }
            else
            {
                writer.Write(Encoding.ASCII.GetBytes("RIFF"));
                writer.Write((uint)Math.Min(uint.MaxValue, _headerLength - 8 + dataLength));
                writer.Write(Encoding.ASCII.GetBytes("WAVE"));
            }
            writer.Write(Encoding.ASCII.GetBytes("fmt "));
            writer.Write(16u);
            var bytes = new byte[sizeof(WavFormatHeader)];
            fixed (byte* p = bytes)
            {
                *(WavFormatHeader*)p = format;
            }
            writer.Write(bytes);
            writer.Write(Encoding.ASCII.GetBytes("data"));
            writer.Write(FileFormat == WaveFileFormat.RF64 ? uint.MaxValue : (uint)Math.Min(uint.MaxValue, dataLength));
            writer.Flush();
            _stream.Flush();
            _stream.Seek(0, SeekOrigin.Begin);
            _stream.Write(header.GetBuffer(), 0, (int)header.Length);
            _stream.Seek(0, SeekOrigin.End);
        }
    }
}
