/*
 * Parses a recorded I/Q file (RIFF/WAVE, RF64, BW64, an FMP-tagged 16-byte header, or headerless
 * data) into frame size, sample rate, frame count and data offset, then delivers blocks of complex
 * samples. Open must run first, since every later step uses the fields ReadHeader sets. Read
 * streams blocks in order: it applies any seek recorded by SetPosition and returns the partial
 * last block. It then either restarts at frame 0 when looping or plays optional silent padding and
 * stops. CustomRead fetches a block from any frame for preview and restores the stream position;
 * both readers share one FileStream under one lock and decode through FillIQ.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using SDRSharp.Radio;

namespace SDRSharp.WAVPlayer
{
    # region Files
        internal class FileReader : IDisposable
        {
            #region Structures
            /// <summary>
            /// Scale factors that map integer samples into about ±1.0. The 16-bit factor turns
            /// -32768 into about -1.00002 and 32767 into about 0.99998.
            /// </summary>
            private const float ScalePCM8  = 1.0f / 127.5f;
            private const float ScalePCM16 = 1.0f / 32767.5f;
            /// <summary>
            /// Int24 yields values from -8388608 to 8388607, so this factor gives exactly -1.0 at
            /// the low end.
            /// </summary>
            private const float ScalePCM24 = 1.0f / 8388608.0f;
            private const float ScalePCM32 = 1.0f / 2147483647.0f;

            /// <summary>
            /// Read and CustomRead both take this lock because they seek and read the same
            /// _fileStream; otherwise a preview read could move the stream between a playback seek
            /// and its read.
            /// </summary>
            private readonly object _locker = new object();

            private FileStream _fileStream;
            /// <summary>
            /// Stays at DateTime(0) until Open records the file's last write time.
            /// </summary>
            private DateTime _fileModified = new DateTime(0);
            private FileFormat _fileFormat;

            /// <summary>
            /// Filled by ReadHeader and its helpers. _isPCM selects integer decoding in FillIQ;
            /// otherwise frames are read as 32-bit floats.
            /// </summary>
            private int _formatTag;
            private double _sampleRate;
            private int _avgBytesPerSec;
            private int _blockAlign;
            private int _bitsPerSample;
            /// <summary>
            /// Number of whole frames in the data, not of individual values or bytes.
            /// </summary>
            private long _samplesCount;
            private bool _isPCM;
            private bool _isFloat;

            /// <summary>
            /// Playback block buffer, rebuilt in Read whenever the requested length changes and
            /// read by FillIQ through _byteBufferPtr.
            /// </summary>
            private byte[] _byteArray;
            private UnsafeBuffer _byteBuffer;
            private unsafe byte* _byteBufferPtr;

            /// <summary>
            /// Separate buffer for CustomRead, so a preview never overwrites the playback bytes.
            /// </summary>
            private byte[] _customByteArray;
            private UnsafeBuffer _customByteBuffer;
            private unsafe byte* _customBufferPtr;

            /// <summary>
            /// Holds _paddingSamples frames of encoded silence, built once in Open.
            /// </summary>
            private UnsafeBuffer _paddingBuffer;
            private unsafe byte* _paddingBufferPtr;

            /// <summary>
            /// _dataStartPosition is the byte offset of the first frame; _chunkStartPos is the
            /// offset just after the 'WAVE' tag, where every chunk search starts.
            /// </summary>
            private long _dataStartPosition = 0;
            private long _chunkStartPos = 0;
            private bool _loopEnabled = false;
            /// <summary>
            /// _theEnd starts true and is cleared only after a full block is read before the end;
            /// while it is true, a Read that reaches the end writes nothing.
            /// </summary>
            private bool _theEnd = true;
            /// <summary>
            /// A seek is only recorded by SetPosition and carried out at the start of the next
            /// Read, inside the lock.
            /// </summary>
            private bool _needSeek = false;
            private long _seekPosition;
            private long _currentPosition;

            /// <summary>
            /// _paddingRemainder counts the silent frames still owed after the tail. _lastRealIq
            /// marks that the tail block has already been delivered, so later calls go on to
            /// padding or to the end.
            /// </summary>
            private int _paddingSamples;
            private int _paddingRemainder;
            private bool _lastRealIq;

            #endregion

            /// <summary>
            /// Two channels is the default layout offered for raw files; ParseDSDIQHeader sets the
            /// same value.
            /// </summary>
            public FileReader()
            {
                RAWChannels = 2;
            }

            /// <summary>
            /// The finalizer and Dispose close the file stream and suppress finalization; the unsafe
            /// buffers are not released here.
            /// </summary>
            ~FileReader()
            {
                Dispose();
            }

            public void Dispose()
            {
                if (_fileStream != null)
                {
                    _fileStream.Close();
                }
                GC.SuppressFinalize(this);
            }

            #region Открытие и чтение WAV

            /// <summary>
            /// Самый главный метод - открытие файла
            /// </summary>
            /// <param name="fileName">Путь к файлу</param>
            /// <returns>Открылся файл, или нет?</returns>
            public unsafe bool Open(string fileName)
            {
                // Opened read-only with FileShare.Read, so other readers may open the file while
                // it is open but writers are refused.
                _fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);

                // 1024 × 1024 × 1024 = 1,073,741,824 bytes; above that the user is asked first,
                // and answering No returns false before the header is read.
                if (_fileStream.Length > 1024 * 1024 * 1024)
                {
                    string fileSize = string.Format("{0:#,0}", _fileStream.Length);

                    if (MessageBox.Show("WAVFilePlayer: This is a large file (" + fileSize + " bytes)" + Environment.NewLine + "Do you wish" +
                        " to continue loading?", "Warning", MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        return false;
                    }
                }

                // ReadHeader throws on an unsupported or inconsistent header and shows a dialog
                // for raw files; Open does not catch, so exceptions reach its caller.
                _fileModified = File.GetLastWriteTime(fileName);
                ReadHeader();

                // Padding equals the frames beyond the last whole second. With 100,000 frames at
                // 48,000 Hz, 100000 / 48000 = 2.08 truncates to 2, and 2 × 48000 = 96,000, so
                // 4,000 silent frames follow the tail.
                _paddingSamples = (int)(_samplesCount - ((int)(_samplesCount / _sampleRate) * _sampleRate));
                _paddingRemainder = _paddingSamples;

                // When the count divides evenly no buffer is made, and Read then ends playback in
                // the same call that delivers the tail.
                if (_paddingSamples != 0)
                {
                    // The buffer is sized in bytes (frames × blockAlign), and the loop below fills
                    // every byte of it.
                    _paddingBuffer = UnsafeBuffer.Create(_paddingSamples * _blockAlign, sizeof(byte));
                    _paddingBufferPtr = (byte*)_paddingBuffer;

                    for (int i = 0; i < _paddingSamples * _blockAlign; i++)
                    {
                        // A 2-byte frame is unsigned 8-bit stereo, whose zero level is 128 (FillIQ
                        // maps 128 to 0.0). Every other accepted layout decodes zero bytes to 0.0.
                        if (_blockAlign == 2)
                        {
                            _paddingBufferPtr[i] = 128;
                        }
                        else
                        {
                            _paddingBufferPtr[i] = 0;
                        }
                    }
                }

                return true;
            }

            /// <summary>
            /// Write-only and given in frames, not bytes. A value past the end is clamped to
            /// _samplesCount when Read applies it.
            /// </summary>
            public long SetPosition
            {
                set
                {
                    _seekPosition = value;
                    _needSeek = true;
                }
            }

            /// <summary>
            /// Index of the next frame Read will fetch; it equals _samplesCount once the tail has
            /// been read.
            /// </summary>
            public long GetPlayPosition
            {
                get {
                    return _currentPosition;
                }
            }

            /// <summary>
            /// Этот метод просто заполняет буфер с I/Q-данными - никакой обработки
            /// </summary>
            /// <param name="iqBuffer">Указатель на буфер с I/Q</param>
            /// <param name="length">Количество сэмплов для чтения</param>
            /// <param name="swapIQ">Поменять местами I и Q</param>
            public unsafe void Read(Complex* iqBuffer, int length, bool swapIQ)
            {
                lock (_locker)
                {
                    // Если не инициализированы байты - сделать
                    if (_byteArray == null || _byteArray.Length != (_blockAlign * length))
                    {
                        // Sized for exactly length frames: for example, 1024 frames of 4 bytes
                        // give 4096 bytes. The buffer is rebuilt only when that size changes.
                        _byteArray = new byte[_blockAlign * length];
                        _byteBuffer = UnsafeBuffer.Create(_byteArray);
                        _byteBufferPtr = (byte*)_byteBuffer;
                    }

                    // Если был запрос на изменение позиции воспроизведения
                    if (_needSeek == true)
                    {
                        _needSeek = false;

                        // Only the upper bound is clamped, so a request at or past the end lands
                        // in the end handling below.
                        if (_seekPosition > _samplesCount)
                        {
                            _seekPosition = _samplesCount;
                        }

                        _fileStream.Seek((_seekPosition * _blockAlign) + _dataStartPosition, SeekOrigin.Begin); // Переместиться на указанную позицию
                        _currentPosition = _seekPosition;
                        // A seek restores the full padding count, so padding is owed again if the
                        // end is reached after jumping back.
                        _paddingRemainder = _paddingSamples;
                    }

                    // Starting from frame 0, either on the first call or after a loop restart,
                    // also refills the padding count.
                    if (_currentPosition == 0)
                    {
                        _paddingRemainder = _paddingSamples;
                    }

                    // Проверка на конец файла
                    if (_currentPosition + length >= _samplesCount)
                    {
                        // A block that would end exactly at _samplesCount also comes here, not to
                        // the plain read below. With 4,000 padding frames and length 1024, one
                        // call delivers the tail. Calls with 4000, 2976, 1952 and 928 frames
                        // remaining then write silence, the last only 928 frames, and the next
                        // call sets _theEnd. If _theEnd is already true, nothing here runs and the
                        // copy below is skipped, leaving iqBuffer untouched.
                        if (_theEnd == false)   // Если этот кусок еще не прочитан
                        {
                            if (_lastRealIq == false)
                            {
                                // Only the tail is read and converted; frames past the tail are
                                // set to zero.
                                int tailSamples = (int)(_samplesCount - _currentPosition);
                                // Example: with 100,000 frames, position 99,500 and length 1024,
                                // 500 frames (500 × _blockAlign bytes) are read and output slots
                                // 500 to 1023 are zeroed.
                                _fileStream.Read(_byteArray, 0, tailSamples * _blockAlign); // Прочитать семпла
                                _currentPosition = _samplesCount;
                                FillIQ(iqBuffer, _byteBufferPtr, tailSamples, swapIQ);
                                for (int i = tailSamples; i < length; i++)
                                {
                                    iqBuffer[i].Real = 0;
                                    iqBuffer[i].Imag = 0;
                                }
                            }

                            // Looping skips padding: the tail block is returned and the recorded
                            // seek to 0 is applied at the start of the next Read. Without looping,
                            // this is reached once padding is used up or was zero, and it marks
                            // the end.
                            if ((_paddingRemainder <= 0) || _loopEnabled)
                            {
                                if (_loopEnabled == true)
                                {
                                    SetPosition = 0;
                                }
                                else
                                {
                                    _theEnd = true;
                                }

                                _lastRealIq = false;
                                _paddingRemainder = _paddingSamples;
                                return;
                            }
                            else // если есть дополнения
                            {
                                // The call that delivers the tail only sets _lastRealIq, so
                                // silence starts with the following call. When fewer than length
                                // padding frames remain, only that many output frames are written.
                                if (_lastRealIq == true)
                                {
                                    if ((_paddingRemainder - length) < 0)
                                    {
                                        FillIQ(iqBuffer, _paddingBufferPtr, _paddingRemainder, swapIQ);
                                    }
                                    else
                                    {
                                        FillIQ(iqBuffer, _paddingBufferPtr, length, swapIQ);
                                    }

                                    // Can go negative (928 − 1024 = −96); any value ≤ 0 ends
                                    // playback on the next call.
                                    _paddingRemainder = _paddingRemainder - length;
                                }

                                _lastRealIq = true;
                                return;
                            }
                        }
                    }
                    else // Если есть чего читать - читаем
                    {
                        // Normal case: a full block lies before the end, so length × _blockAlign
                        // bytes are requested and the position advances by length frames.
                        _fileStream.Read(_byteArray, 0, length * _blockAlign); // Прочитать семпла
                        _currentPosition = _currentPosition + length;
                        _theEnd = false;
                    }

                    // Копирование результатов
                    if (_theEnd == false)
                    {
                        // Only the full-block path gets here with _theEnd false, because every
                        // end-handling path with _theEnd false returns early.
                        FillIQ(iqBuffer, _byteBufferPtr, length, swapIQ);
                    }
                }
            }

            /// <summary>
            /// Этот метод заполняет предоставленный буфер из заданной позиции
            /// Он не меняет текущее воспроизведение и нечего не возвращает
            /// Для предварительного прослушивания
            /// </summary>
            /// <param name="iqBuffer">Указатель на буфер с I/Q</param>
            /// <param name="length">Количество сэмплов для чтения</param>
            /// <param name="seekPosition">Позиция с которой нужно начать</param>
            /// <param name="swapIQ">Поменять местами I и Q</param>
            public unsafe void CustomRead(Complex* iqBuffer, int length, long seekPosition, bool swapIQ)
            {
                // Sharing Read's lock keeps the saved position valid: no playback read can move
                // the stream between the save and the restore.
                lock (_locker)
                {
                    // Если не инициализированы байты - сделать
                    if (_customByteArray == null || _customByteArray.Length != (_blockAlign * length))
                    {
                        _customByteArray = new byte[_blockAlign * length];
                        _customByteBuffer = UnsafeBuffer.Create(_customByteArray);
                        _customBufferPtr = (byte*)_customByteBuffer;
                    }

                    // Запомнить текущую позицию воспроизведения
                    long oldPosition = _fileStream.Position;

                    // Если позиция запроса прочтения находится слишком близко к концу, установить её немного ближе
                    // к концу, чтобы не выйти за границы и не прерваться
                    if (seekPosition > (_samplesCount - length))
                    {
                        // Pulls the start back so a full block fits: with 100,000 frames and
                        // length 1024, a request at 99,500 starts at 98,976.
                        seekPosition = _samplesCount - length;
                    }

                    // The saved position is a byte offset, and _currentPosition, _theEnd and the
                    // padding state are not touched, so playback resumes where it was.
                    _fileStream.Seek((seekPosition * _blockAlign) + _dataStartPosition, SeekOrigin.Begin);  // Переместиться на указанную позицию

                    _fileStream.Read(_customByteArray, 0, length * _blockAlign); // Прочитать семпла
                    FillIQ(iqBuffer, _customBufferPtr, length, swapIQ);

                    // Вернуть обратно позицию воспроизведения
                    _fileStream.Seek(oldPosition, SeekOrigin.Begin);
                }
            }

            /// <summary>
            /// Метод читает заголовок файла и определяет его тип
            /// </summary>
            private void ReadHeader()
            {
                // Carries the sample width implied by an FMP tag into ParseDSDIQHeader: 8 for
                // 'FMP\0', 16 for 'FMPA' and 'FMPP'.
                int targetBits = 0;
                _fileStream.Seek(0, SeekOrigin.Begin);
                // Upper-casing accepts the tags in any letter case. After this read the stream
                // sits at byte 4, where the FMP header fields begin.
                string tag = ReadString(4).ToUpperInvariant();  // Проверка на формат RF64 or WAVE-32
                switch (tag)
                {
                    case "RIFF":
                        _fileFormat = FileFormat.WAV32;
                        break;
                    case "RIFX":
                        throw new Exception("'RIFX' file format is currently not supported");
                    case "RF64":
                        _fileFormat = FileFormat.RF64;
                        break;
                    case "BW64":
                        _fileFormat = FileFormat.BW64;
                        break;
                    case "FMP\0":
                        _fileFormat = FileFormat.DSDIQ;
                        targetBits = 8;
                        break;
                    case "FMPA":
                        _fileFormat = FileFormat.DSDIQ;
                        targetBits = 16;
                        break;
                    case "FMPP":
                        _fileFormat = FileFormat.DSDIQ;
                        targetBits = 16;
                        break;
                    default:                    // Иначе это обычный файл
                        // Any other tag means headerless data. EndsWith is case-sensitive here, so
                        // 'x.IQ' gives DSDIQRAW but 'x.iq' gives RAW; both take their layout from
                        // RawConfigForm.
                        if (_fileStream.Name.EndsWith(".IQ"))
                        {
                            _fileFormat = FileFormat.DSDIQRAW;
                        }
                        else
                        {
                            _fileFormat = FileFormat.RAW;
                        }
                        break;
                }

                // Если это не Raw-файл - читать остальные заголовки
                if ((_fileFormat != FileFormat.RAW) && (_fileFormat != FileFormat.DSDIQ) && (_fileFormat != FileFormat.DSDIQRAW))
                {
                    // Skips the 32-bit RIFF size, which RF64 and BW64 replace with the ds64 value.
                    // 'WAVE' is then compared case-sensitively, unlike the first tag.
                    ReadUInt32();
                    string shiftString = ReadString(4);

                    if (shiftString != "WAVE")  // Проверка на наличие заголовка WAVE-файла
                    {
                        throw new Exception("Invalid file format. Header not 'WAVE' - " + shiftString);
                    }

                    // Byte 12, the start of the first chunk; every ChunkFoundAndSelect search
                    // begins here.
                    _chunkStartPos = _fileStream.Position;
                }

                // Смотря какой файл открыт - парсим чанки и т.д.
                switch (_fileFormat)
                {
                    // The fmt chunk must be parsed first because ParseDataChunk and, for BW64,
                    // ParseRF64Chunk divide byte counts by _blockAlign. Each search restarts at
                    // _chunkStartPos, so chunk order in the file does not matter.
                    case FileFormat.WAV32:
                        ParseFormatChunk();
                        ParseDataChunk();
                        break;
                    case FileFormat.BW64:
                    case FileFormat.RF64:
                        ParseFormatChunk();
                        // ParseDataChunk ignores the 32-bit size for these formats, so the frame
                        // count comes only from ds64.
                        ParseRF64Chunk();
                        ParseDataChunk();
                        break;
                    case FileFormat.RAW:
                        // The dialog gets this reader, and the RAW* properties are read after it
                        // returns OK. 16-bit stereo gives 16 / 8 × 2 = 4 bytes per frame, while
                        // widths below 8 bits give 0, which CheckBlockAlign rejects. The whole
                        // file counts as data from byte 0. If the dialog is not confirmed, none of
                        // these fields is set.
                        RawConfigForm form = new RawConfigForm(this);

                        if (form.ShowDialog() == DialogResult.OK)
                        {
                            _isPCM = !RAWFloat;
                            _sampleRate = RAWSamplerate;
                            _avgBytesPerSec = 0;
                            _blockAlign = RAWBitPerSample / 8 * RAWChannels;
                            CheckBlockAlign();
                            _bitsPerSample = RAWBitPerSample;
                            _samplesCount = _fileStream.Length / _blockAlign;
                            _dataStartPosition = 0;

                        }
                        break;
                    case FileFormat.DSDIQ:
                        ParseDSDIQHeader(targetBits);
                        break;
                    case FileFormat.DSDIQRAW:
                        // Same handling as the RAW case; only the chosen FileFormat differs.
                        RawConfigForm formIQ = new RawConfigForm(this);

                        if (formIQ.ShowDialog() == DialogResult.OK)
                        {
                            _isPCM = !RAWFloat;
                            _sampleRate = RAWSamplerate;
                            _avgBytesPerSec = 0;
                            _blockAlign = RAWBitPerSample / 8 * RAWChannels;
                            CheckBlockAlign();
                            _bitsPerSample = RAWBitPerSample;
                            _samplesCount = _fileStream.Length / _blockAlign;
                            _dataStartPosition = 0;

                        }
                        break;
                }

                // Rejects a count that runs past the file. For example, a 1,000-byte file with
                // data at 44 and 4-byte frames holds at most (1000 − 44) / 4 = 239 frames. With
                // _blockAlign 0 only the negative check applies.
                if ((_samplesCount < 0) ||
                    ((_blockAlign > 0) && (_samplesCount > (_fileStream.Length - _dataStartPosition) / _blockAlign)))
                {
                    throw new Exception("Invalid file format. Data length and samples counter not equal");
                }
            }

            /// <summary>
            /// Метод, который парсит Data-чанк
            /// </summary>
            private void ParseDataChunk()
            {
                // Если не нашли чанк - сваливаемся
                if (ChunkFoundAndSelect("data") == false)
                {
                    throw new Exception("Invalid file format. DATA chunk not found");
                }

                switch (_fileFormat)
                {
                    case FileFormat.WAV32:
                        // Turns the 32-bit byte size into frames: 400,000 bytes / 4 = 100,000
                        // frames, and a trailing partial frame is dropped by the integer division.
                        // Data starts right after the size field.
                        _samplesCount = (ReadUInt32() / (long)(_blockAlign));
                        _dataStartPosition = _fileStream.Position;

                        break;
                    case FileFormat.RF64:
                    case FileFormat.BW64:
                        ReadUInt32();   // Мы в любом случае увидим, что тут 0xFFFFFFFF, нужно прочитать размер из другого чанка
                        _dataStartPosition = _fileStream.Position;
                        break;

                    default:
                        break;
                }
            }

            /// <summary>
            /// Метод парсит RF64-Чанк (этот чанк только для RF64)
            /// </summary>
            private void ParseRF64Chunk()
            {
                // Если не нашли чанк - сваливаемся
                if (ChunkFoundAndSelect("ds64") == false)
                {
                    throw new Exception("Invalid file format. ds64 chunk not found");
                }

                // Чанк, который выделяется для хранения размера файла длиннее чем 4 Гб
                if (ReadUInt32() < 28)      // Длина чанка должна быть >= 28
                {
                    throw new Exception("Invalid file format. DS64 chunk length < 28");
                }

                // The ds64 body holds the 64-bit RIFF size, data size and sample count in that
                // order; with a 32-bit table length that makes the 28-byte minimum.
                ReadLong(); // RIFF чанк
                long dataChunkSize64 = ReadLong();  // Data чанк

                // RF64 uses the stored sample count as the frame count, while BW64 derives it,
                // e.g. 8,000,000,000 bytes / 4 = 2,000,000,000 frames. Both are signed 64-bit, so
                // a value with the top bit set turns negative and ReadHeader rejects it.
                if (_fileFormat == FileFormat.RF64)
                {
                    _samplesCount = ReadLong();
                }
                else if (_fileFormat == FileFormat.BW64)
                {
                    _samplesCount = (dataChunkSize64 / _blockAlign); // Вычислить количество семплов
                }
            }

            /// <summary>
            /// Парсит FMT-чанк, заполняет все поля
            /// </summary>
            private void ParseFormatChunk()
            {
                // Если не нашли чанк - сваливаемся
                if (ChunkFoundAndSelect("fmt ") == false)
                {
                    throw new Exception("Invalid file format. FMT chunk not found");
                }

                // Only the first 16 bytes of fields are read. Extension bytes of a longer chunk
                // stay unread, and later searches seek from _chunkStartPos, so they are not
                // affected.
                if (ReadUInt32() < 16)  // Длина чанка должна быть >= 16
                {
                    throw new Exception("Invalid file format. FMT chunk length < 16");
                }

                _formatTag = (int)ReadUInt16();

                // Tag 1 is integer PCM and 3 is IEEE float. Bit depth is later taken from
                // _blockAlign in FillIQ, not from _bitsPerSample.
                if ((_formatTag != 1) && (_formatTag != 3))  // Должно быть PCM или IEEE (можно не проверять)
                {
                    throw new Exception("WAVE format is not PCM or IEEE float");
                }

                _isPCM = _formatTag == 1;

                long totalChannels = ReadUInt16();                                          // Количество каналов

                // Other channel counts only raise a warning, and parsing continues with the stated
                // block size.
                if ((totalChannels < 1) || (totalChannels > 2))
                {
                    MessageBox.Show("WAVFilePlayer: Number of channels not equal 1 or 2",
                        "Warning", MessageBoxButtons.OK);
                }

                _sampleRate = (double)ReadUInt32(); 						                // Частота дискретизации
                _avgBytesPerSec = (int)ReadUInt32();						                // Байт в секунду
                _blockAlign = (int)ReadUInt16(); 							                // Семпл-байт
                _bitsPerSample = (int)ReadUInt16(); 							            // Бит на семпл

                if (totalChannels == 1)                                                 // Тип мусор, но если один канал - увеличить вдвое
                {
                    MessageBox.Show("WAVFilePlayer: Number of channels is 1" +
                        "\n The samplerate: " + _sampleRate + " will be halved" +
                        "\n The BlockAligned: " + _blockAlign + " will be doubled",
                        "Warning", MessageBoxButtons.OK);
                    _sampleRate /= 2;
                    _blockAlign = 2 * _blockAlign;
                }

                CheckBlockAlign();
            }

            /// <summary>
            /// Проверяет, что блок содержит полный I/Q-отсчёт выбранного формата
            /// </summary>
            private void CheckBlockAlign()
            {
                // Float frames need at least 8 bytes because FillIQ reads two 32-bit floats per
                // frame; PCM needs only a positive size.
                if ((_blockAlign <= 0) || (!_isPCM && _blockAlign < 2 * sizeof(float)))
                {
                    throw new Exception("Invalid file format. BlockAlign " + _blockAlign + " is not supported");
                }
            }

            /// <summary>
            /// Метод, который ищет чанк в файле и проверяет, найден он, или нет
            /// </summary>
            /// <param name="chunkName">Чанк, который нужно найти</param>
            /// <returns>Ok, или Not found?</returns>
            private bool ChunkFoundAndSelect(string chunkName)
            {
                _fileStream.Seek(_chunkStartPos, SeekOrigin.Begin);

                while (true)
                {
                    // Lower-casing lets 'FMT ' or 'DATA' match. On a match the stream is left on
                    // the chunk's size field, which every caller reads next.
                    string fcc = ReadString(4).ToLowerInvariant();

                    if (fcc == chunkName)
                    {
                        break;
                    }

                    long chunkLength = ReadUInt32();

                    // Gives up on a zero-length chunk or on one whose end would reach byte 10,000,
                    // so only chunks ending before that offset can be skipped; the wanted chunk
                    // itself may be larger. At end of file the reads leave zeros, the length is 0,
                    // and the result is false.
                    if (_fileStream.Position + chunkLength >= 10000 || chunkLength == 0)
                    {
                        return false;
                    }

                    // An odd-sized chunk is followed by one pad byte, as RIFF requires: a 19-byte
                    // chunk skips 20 bytes.
                    _fileStream.Seek(chunkLength + (chunkLength & 1), SeekOrigin.Current);
                }

                return true;
            }

            // Парсинг IIDC-заголовка
            private void ParseDSDIQHeader( int bitsPerSample )
            {
                // Reads the three 32-bit fields at offsets 4, 8 and 12. Out-of-range rate or
                // frequency values only warn.
                RAWSamplerate = ReadUInt32();

                if ((RAWSamplerate < 1000000) || (RAWSamplerate > 10000000))
                {
                    MessageBox.Show("WAVFilePlayer: The sampleRate is reported as: " + RAWSamplerate + ", this may indicate an error",
                    "Warning", MessageBoxButtons.OK);
                }

                DSDIQCentreFrequency = ReadUInt32();

                if ((DSDIQCentreFrequency < 24000000) || (DSDIQCentreFrequency > 1000000000))
                {
                    MessageBox.Show("WAVFilePlayer: The centre frequency is reported as: " + DSDIQCentreFrequency + " Hz, this may indicate an error",
                    "Warning", MessageBoxButtons.OK);
                }

                ReadUInt32();   // Channel number

                // Always stereo. The RAW* properties are filled too, so they show the detected
                // layout; 8-bit gives 2-byte frames and 16-bit gives 4.
                RAWChannels = 2;

                RAWBitPerSample = bitsPerSample;
                RAWFloat = false;

                _isPCM = !RAWFloat;
                _sampleRate = RAWSamplerate;
                _blockAlign = RAWBitPerSample / 8 * RAWChannels;
                // Example: 2,000,000 Hz with 2-byte frames gives 4,000,000 bytes per second.
                _avgBytesPerSec = (int)RAWSamplerate * _blockAlign;
                _bitsPerSample = RAWBitPerSample;

                // The data follows the 16-byte header: the 4-byte tag plus three 32-bit fields.
                int dataStart = 16;

                _samplesCount = (_fileStream.Length - dataStart) / _blockAlign;
                _dataStartPosition = 16;
            }

            /// <summary>
            /// Утилитарные методы
            /// </summary>
            private string ReadString(int length)
            {
                // Decoded as ASCII. Bytes not filled because the stream ended stay zero and become
                // '\0' characters.
                byte[] bytes = new byte[length];
                _fileStream.Read(bytes, 0, length);

                return System.Text.Encoding.ASCII.GetString(bytes);
            }

            private long ReadUInt16()
            {
                byte[] buffer = new byte[2];
                _fileStream.Read(buffer, 0, buffer.Length);

                // Little-endian, with the first byte as the low byte: bytes 0x10 0x27 give 0x2710
                // = 10,000.
                return ((buffer[0]) | ((long)buffer[1] << 8));
            }

            private long ReadUInt32()
            {
                byte[] buffer = new byte[4];
                _fileStream.Read(buffer, 0, buffer.Length);

                // Returned as long so sizes up to 4,294,967,295 stay positive.
                return ((buffer[0]) | ((long)buffer[1] << 8) | ((long)buffer[2] << 16) | ((long)buffer[3] << 24));
            }

            private long ReadLong()
            {
                byte[] buffer = new byte[8];
                _fileStream.Read(buffer, 0, buffer.Length);

                // Little-endian 64-bit. The eighth byte reaches the sign bit, so values of 2^63 or
                // more come out negative.
                return ((buffer[0]) | ((long)buffer[1] << 8) | ((long)buffer[2] << 16) | ((long)buffer[3] << 24)
                    | ((long)buffer[4] << 32) | ((long)buffer[5] << 40) | ((long)buffer[6] << 48) | ((long)buffer[7] << 56));
            }

            /// <summary>
            /// Открываемые форматы
            /// </summary>
            public FileFormat WavFileFormat
            {
                get
                {
                    return _fileFormat;
                }
            }

            public int FormatTag
            {
                get
                {
                    return _formatTag;
                }
            }

            public double SampleRate
            {
                get
                {
                    return _sampleRate;
                }
            }

            public int AvgBytesPerSec
            {
                get
                {
                    return _avgBytesPerSec;
                }
            }

            public int BlockAlign
            {
                get
                {
                    return _blockAlign;
                }
            }

            public int BitsPerSample
            {
                get
                {
                    return _bitsPerSample;
                }
            }

            /// <summary>
            /// Frame count, not bytes or individual values.
            /// </summary>
            public long Length
            {
                get
                {
                    return _samplesCount;
                }
            }

            /// <summary>
            /// Write-only; Read checks it when it reaches the tail.
            /// </summary>
            public bool LoopEnabled
            {
                set
                {
                    _loopEnabled = value;
                }
            }

            public bool EndOfFile
            {
                get {
                    return _theEnd;
                }
            }

            /// <summary>
            /// Методы для работы с фреймами
            /// </summary>
            public int PaddingSamples
            {
                get
                {
                    return _paddingSamples;
                }
            }

            /// <summary>
            /// Методы для DSD
            /// </summary>
            public double RAWSamplerate { get; set; }
            /// <summary>
            /// Raw layout used when the file has no header. ReadHeader reads these after the
            /// dialog, and ParseDSDIQHeader writes them from the FMP header.
            /// </summary>
            public int RAWBitPerSample { get; set; }
            public int RAWChannels { get; set; }
            public bool RAWFloat { get; set; }

            /// <summary>
            /// Centre frequency in hertz, which ParseDSDIQHeader takes from the FMP header.
            /// </summary>
            public long DSDIQCentreFrequency { get; set; }

            /// <summary>
            /// Открытый файл был изменен
            /// </summary>
            public DateTime FileModified
            {
                // Captured once in Open and not refreshed afterwards.
                get
                {
                    return _fileModified;
                }
            }
        #endregion

            #region Заполнение I/Q

            /// <summary>
            /// Метод заполняет данный из source в dest, с учетом типа и формата
            /// </summary>
            /// <param name="dest">Указатель на буфер куда нужно записать результат конвертирования</param>
            /// <param name="source">Указатель на источник данных (массив байт)</param>
            /// <param name="destLength">Длина буфера dest, т.е. количество сэмплов для конвертирования</param>
            /// <param name="swapIQ">Поменять местами I и Q</param>
            private unsafe void FillIQ(Complex* dest, byte* source, int destLength, bool swapIQ)
            {
                // Chosen by _isPCM and frame size: 8 bytes gives two int32 values, 6 gives two
                // Int24, 4 gives two int16 and 2 gives two unsigned bytes. Non-PCM frames are read
                // as two 32-bit floats.
                if (_isPCM)
                {
                    if (_blockAlign == 8)
                    {
                        int* _sourcePtr = (int*)source;// Указатель на массив середины

                        for (int p = 0; p < destLength; p++)
                        {
                            double r;

                            r = (*_sourcePtr) * ScalePCM32;
                            _sourcePtr++;

                            dest->Real = (float)r;

                            r = (*_sourcePtr) * ScalePCM32;
                            dest->Imag = (float)r;

                            _sourcePtr++;
                            dest++;
                        }
                    }
                    else if (_blockAlign == 6)
                    {
                        Int24* _sourcePtr = (Int24*)source;

                        for (int p = 0; p < destLength; p++)
                        {
                            double r;
                            // Int24 converts with sign extension, so the most negative 24-bit
                            // value gives exactly -1.0.
                            r = ((float)(*_sourcePtr)) * ScalePCM24;
                            _sourcePtr++;
                            dest->Real = (float)r;

                            r = ((float)(*_sourcePtr)) * ScalePCM24;
                            dest->Imag = (float)r;
                            _sourcePtr++;

                            dest++;
                        }
                    }
                    else if (_blockAlign == 4)
                    {
                        short* _sourcePtr = (short*)source;// Указатель на массив середины

                        for (int p = 0; p < destLength; p++)
                        {
                            double r;

                            // Example: 16384 × (1 / 32767.5) ≈ 0.50001.
                            r = (*_sourcePtr) * ScalePCM16;
                            _sourcePtr++;

                            dest->Real = (float)r;

                            r = (*_sourcePtr) * ScalePCM16;
                            dest->Imag = (float)r;

                            _sourcePtr++;
                            dest++;
                        }
                    }
                    else if (_blockAlign == 2)
                    {
                        byte* _sourcePtr = source;// Указатель на массив середины

                        for (int p = 0; p < destLength; p++)
                        {
                            double r;

                            // Unsigned 8-bit with 128 as zero: 128 gives 0.0, 0 gives about -1.004
                            // and 255 gives about 0.996.
                            r = (*_sourcePtr - 128) * ScalePCM8;
                            _sourcePtr++;

                            dest->Real = (float)r;

                            r = (*_sourcePtr - 128) * ScalePCM8;
                            dest->Imag = (float)r;

                            _sourcePtr++;
                            dest++;
                        }
                    }
                }
                else
                {
                    float* _sourcePtr = (float*)source;// Указатель на массив середины

                    for (int p = 0; p < destLength; p++)
                    {
                        double r;

                        // Float samples are copied as stored, with no scaling or clamping.
                        r = *_sourcePtr;
                        _sourcePtr++;

                        dest->Real = (float)r;

                        r = *_sourcePtr;
                        dest->Imag = (float)r;

                        _sourcePtr++;
                        dest++;
                    }
                }

                // Если SWAP-IQ - поменять местами (медленный метод, но зато только для файлов)
                if (swapIQ == true)
                {
                    // The conversion loops left dest past the last frame, so it is moved back to
                    // the first frame before each pair is swapped.
                    dest -= destLength;

                    for (int n = 0; n < destLength; n++)
                    {
                        float r = dest->Real;
                        dest->Real = dest->Imag;
                        dest->Imag = r;

                        dest++;
                    }
                }
            }
        #endregion
        }
    #endregion
}
