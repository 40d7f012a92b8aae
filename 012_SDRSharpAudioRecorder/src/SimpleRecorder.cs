using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using SDRSharp.Radio;

namespace SDRSharp.AudioRecorder
{
    /// <summary>
    /// Writes the audio of a RecordingAudioProcessor (interleaved left/right) into a WAV file of
    /// one channel (the two mixed) or two. The hook's thread only copies each block into one of a
    /// fixed set of buffers; a writer thread converts and writes them, so a slow disk skips whole
    /// blocks (SkippedBuffers) instead of holding up the radio. A file stops growing at 2 GiB,
    /// or when writing fails (IsStreamFull).
    /// </summary>
    public unsafe class SimpleRecorder
    {
        private const int BufferCount = 100;
        private const int HeaderLength = 44;
        private const long MaxStreamLength = 2147483648L;

        private sealed class Block
        {
            public float[] Samples = new float[0];
            public int Length;
        }

        private readonly RecordingAudioProcessor _processor;
        private readonly object _sync = new object();
        private readonly Queue<Block> _full = new Queue<Block>();
        private readonly Stack<Block> _free = new Stack<Block>();

        private FileStream _stream;
        private Thread _writer;
        private bool _accepting;
        private byte[] _bytes = new byte[0];
        private int _blockAlign;
        private long _bytesWritten;
        private int _skippedBuffers;
        private volatile bool _isRecording;
        private volatile bool _isStreamFull;

        public SimpleRecorder(RecordingAudioProcessor processor)
        {
            _processor = processor;
            _processor.AudioReady += AudioReady;
            for (var i = 0; i < BufferCount; i++)
            {
                _free.Push(new Block());
            }
            Channels = 2;
        }

        public double SampleRate { get; set; }

        public ushort Channels { get; set; }

        public string FileName { get; set; }

        public WavSampleFormat Format { get; set; }

        public bool IsRecording => _isRecording;

        /// <summary>
        /// The sample data written to the current file, in bytes.
        /// </summary>
        public long BytesWritten => Interlocked.Read(ref _bytesWritten);

        /// <summary>
        /// The blocks left out of this recording because every buffer was waiting.
        /// </summary>
        public int SkippedBuffers => _skippedBuffers;

        /// <summary>
        /// The file has reached 2 GiB, or a write failed: nothing more is written.
        /// </summary>
        public bool IsStreamFull => _isStreamFull;

        public void StartRecording()
        {
            if (_isRecording)
            {
                return;
            }
            _bytesWritten = 0;
            _skippedBuffers = 0;
            _isStreamFull = false;
            _blockAlign = Channels * BytesPerSample;
            _stream = new FileStream(FileName, FileMode.Create, FileAccess.Write, FileShare.Read, 1 << 20);
            try
            {
                WriteHeader();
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
            _writer = new Thread(WriterLoop) { IsBackground = true, Name = "Audio recorder" };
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
            try
            {
                WriteHeader();
            }
            catch (IOException)
            {
            }
            _stream.Dispose();
            _stream = null;
            _isRecording = false;
        }

        private int BytesPerSample => Format == WavSampleFormat.PCM8 ? 1 : Format == WavSampleFormat.PCM16 ? 2 : 4;

        private void AudioReady(float* audio, int length)
        {
            lock (_sync)
            {
                if (!_accepting)
                {
                    return;
                }
                if (_free.Count == 0)
                {
                    _skippedBuffers++;
                    return;
                }
                var block = _free.Pop();
                if (block.Samples.Length < length)
                {
                    block.Samples = new float[length];
                }
                fixed (float* samples = block.Samples)
                {
                    Utils.Memcpy(samples, audio, length * sizeof(float));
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
            if (_isStreamFull)
            {
                return;
            }
            var frames = (long)block.Length / 2;
            var room = (MaxStreamLength - HeaderLength - _bytesWritten) / _blockAlign;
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
                Convert(source, destination, (int)frames);
            }
            try
            {
                _stream.Write(_bytes, 0, count);
                Interlocked.Add(ref _bytesWritten, count);
            }
            catch (IOException)
            {
                _isStreamFull = true;
            }
        }

        /// <summary>
        /// Frames of left/right samples of -1..1 into the file's channels and format.
        /// </summary>
        private void Convert(float* source, byte* destination, int frames)
        {
            var count = frames * Channels;
            for (var i = 0; i < count; i++)
            {
                var sample = Channels == 2 ? source[i] : 0.5f * (source[2 * i] + source[2 * i + 1]);
                switch (Format)
                {
                    case WavSampleFormat.PCM8:
                        destination[i] = (byte)Math.Max(0, Math.Min(255, Math.Round(sample * 127.5 + 128)));
                        break;
                    case WavSampleFormat.PCM16:
                        ((short*)destination)[i] = (short)Math.Max(short.MinValue, Math.Min(short.MaxValue, Math.Round(sample * 32767.5)));
                        break;
                    default:
                        ((float*)destination)[i] = sample;
                        break;
                }
            }
        }

        /// <summary>
        /// The WAV header for the sizes written so far, at the start of the file.
        /// </summary>
        private void WriteHeader()
        {
            var rate = (uint)Math.Round(SampleRate);
            var header = new MemoryStream(HeaderLength);
            var writer = new BinaryWriter(header, Encoding.ASCII);
            writer.Write(Encoding.ASCII.GetBytes("RIFF"));
            writer.Write((uint)(HeaderLength - 8 + _bytesWritten));
            writer.Write(Encoding.ASCII.GetBytes("WAVE"));
            writer.Write(Encoding.ASCII.GetBytes("fmt "));
            writer.Write(16u);
            writer.Write((ushort)(Format == WavSampleFormat.Float32 ? 3 : 1));
            writer.Write(Channels);
            writer.Write(rate);
            writer.Write((uint)(rate * _blockAlign));
            writer.Write((ushort)_blockAlign);
            writer.Write((ushort)(8 * BytesPerSample));
            writer.Write(Encoding.ASCII.GetBytes("data"));
            writer.Write((uint)_bytesWritten);
            writer.Flush();
            _stream.Flush();
            _stream.Seek(0, SeekOrigin.Begin);
            _stream.Write(header.GetBuffer(), 0, (int)header.Length);
            _stream.Seek(0, SeekOrigin.End);
        }
    }
}
