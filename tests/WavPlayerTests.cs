/*
 * Tests of the WAV file player: a helper writes WAVE files (RIFF or RF64, 8- or 16-bit PCM or
 * 32-bit float) into a temp folder, and WAVFileIO opens and plays them. The checks cover the
 * reported sample rate, the samples delivered to the Start callback and their pacing, the mono
 * warning, the messages for malformed headers, and odd chunk padding. One test builds a full
 * MainForm on a file and samples the drawn picture's pixels. Message boxes are caught and closed
 * by a timer so an OpenFile call that shows one does not block.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SDRSharp.Host;
using SDRSharp.Radio;
using SDRSharp.WAVPlayer;
using Xunit;

namespace SDRSharp.Tests
{
    public unsafe class WavPlayerTests
    {
        /// <summary>
        /// Tolerances follow each format's quantization: a 16-bit step is about 3e-5, an 8-bit step
        /// about 0.008, and float is near exact.
        /// </summary>
        [Theory]
        [InlineData(16, false, false, 1e-3)]
        [InlineData(8, false, false, 1e-2)]
        [InlineData(32, true, false, 1e-6)]
        [InlineData(32, true, true, 1e-6)]
        [InlineData(16, false, true, 1e-3)]
        public void PlaysTheFileSamplesInOrderAtTheFileRate(int bits, bool isFloat, bool rf64, double tolerance)
        {
            // Half a second and a bit, so the last block is a short one.
            const int rate = 8000;
            const int length = 4050;
            // Scaling by 0.9 keeps the rounded 16-bit values inside the short range and the 8-bit
            // values inside the clamp.
            var tone = Signal.ComplexTone(1000, rate, length).Select(x => x * 0.9f).ToArray();
            var path = TempFile();
            // Real and imaginary parts are interleaved as the two channels of each frame.
            WriteWav(path, tone.SelectMany(x => new[] { x.Real, x.Imag }).ToArray(), 2, bits, isFloat, rate, rf64);

            var player = new WAVFileIO();
            // Looping is off so the file plays once; otherwise more than length samples would
            // arrive.
            player.LoopEnable = false;
            player.OpenFile(path);
            Assert.Equal(rate, player.Samplerate);

            var received = new List<Complex>();
            var done = new ManualResetEventSlim();
            var clock = Stopwatch.StartNew();
            player.Start((sender, data, count) =>
            {
                for (var i = 0; i < count; i++)
                {
                    received.Add(data[i]);
                }
                if (received.Count >= length)
                {
                    clock.Stop();
                    done.Set();
                }
            });
            Assert.True(done.Wait(5000));
            // The short wait gives any surplus blocks time to arrive, so the exact count check
            // below can catch them.
            Thread.Sleep(200);
            player.Close();

            Assert.Equal(length, received.Count);
            // Zip pairs samples in order, and the error is the largest difference in either part
            // over all samples.
            var error = tone.Zip(received, (x, y) => Math.Max(Math.Abs(x.Real - y.Real), Math.Abs(x.Imag - y.Imag))).Max();
            Assert.True(error < tolerance, "largest error " + error);
            var seconds = (double)length / rate;
            // Playback must keep the file's pace: 4050 / 8000 = 0.506 s, allowed between about
            // 0.456 s and 1.006 s.
            Assert.InRange(clock.Elapsed.TotalSeconds, seconds - 0.05, seconds + 0.5);
        }

        [Fact]
        public void AMonoFileIsWarnedAboutAndReadAtHalfTheRate()
        {
            var path = TempFile();
            // 4800 one-channel samples at 48000 Hz, which the reader must warn about and report as
            // 24000 Hz.
            WriteWav(path, Signal.Tone(1000, 48000, 4800), 1, 16, false, 48000, false);
            var player = new WAVFileIO();

            var shown = CaptureMessageBoxes(() => player.OpenFile(path));

            Assert.Single(shown);
            Assert.StartsWith("Warning: WAVFilePlayer: Number of channels is 1", shown[0]);
            Assert.Equal(24000, player.Samplerate);
        }

        /// <summary>
        /// The malformed headers are: a wrong form type; WAVE with nothing after it; and a complete
        /// fmt chunk followed by data that claims 4000 bytes but holds 40.
        /// </summary>
        [Theory]
        [InlineData("JUNK", "Invalid file format. Header not 'WAVE' - JUNK")]
        [InlineData("WAVE", "Invalid file format. FMT chunk not found")]
        [InlineData("WAVE fmt ", "Invalid file format. Data length and samples counter not equal")]
        public void AMalformedFileGivesTheReadersMessage(string content, string message)
        {
            var path = TempFile();
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write("RIFF".ToCharArray());
                writer.Write(0);
                // Only the first four characters are written. A longer string just signals that
                // the fmt and data chunks follow.
                writer.Write(content.Substring(0, 4).ToCharArray());
                if (content.Length > 4)
                {
                    // A whole fmt chunk, then a data chunk that claims more than the file holds.
                    WriteFormat(writer, 2, 16, false, 8000);
                    writer.Write("data".ToCharArray());
                    writer.Write(4000);
                    writer.Write(new byte[40]);
                }
            }
            var player = new WAVFileIO();

            Exception error = null;
            // The call runs inside the capture, so any message box it shows is recorded instead of
            // blocking, and its exception is kept for the message check.
            var shown = CaptureMessageBoxes(() => error = Record.Exception(() => player.OpenFile(path)));

            Assert.Empty(shown);
            Assert.Equal(message, error?.Message);
            // A failed open must leave the sample rate at 0.
            Assert.Equal(0, player.Samplerate);
        }

        [Fact]
        public void AnOddLengthChunkIsSkippedWithItsPadByte()
        {
            var path = TempFile();
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                // Four placeholder characters stand in the RIFF size, then a LIST chunk of 3
                // bytes. RIFF chunks are word-aligned, so one pad byte follows, and a reader that
                // ignored it would misread the fmt chunk.
                writer.Write("RIFFxxxxWAVELIST".ToCharArray());
                writer.Write(3);
                writer.Write(new byte[] { 1, 2, 3, 0 });
                WriteFormat(writer, 2, 16, false, 8000);
                writer.Write("data".ToCharArray());
                // 16000 bytes are 4000 stereo frames of 16 bits.
                writer.Write(16000);
                writer.Write(new byte[16000]);
            }
            var player = new WAVFileIO();

            player.OpenFile(path);

            Assert.Equal(8000, player.Samplerate);
        }

        [Fact]
        public void ThePictureOfTheFileShowsTheCarrierFromWhereItStarts()
        {
            // Ten seconds of faint noise, with a carrier 12 kHz above the centre from half-way on.
            const int rate = 48000;
            const int length = 10 * rate;
            // A fixed seed makes the noise the same on every run.
            var random = new Random(1);
            var samples = new float[2 * length];
            for (var i = 0; i < length; i++)
            {
                // The carrier is a unit rotation scaled to 0.5, starting at sample 240000. The
                // noise stays within ±0.005 in each part.
                var carrier = i >= length / 2 ? Complex.FromAngle(2 * Math.PI * 12000 * i / rate) * 0.5f : new Complex(0, 0);
                samples[2 * i] = carrier.Real + (float)(random.NextDouble() - 0.5) * 0.01f;
                samples[2 * i + 1] = carrier.Imag + (float)(random.NextDouble() - 0.5) * 0.01f;
            }
            var path = TempFile();
            WriteWav(path, samples, 2, 16, false, rate, false);

            using (var form = new MainForm(new[] { "NoSuchPlugin" }, null, path))
            {
                var player = (WAVFileIO)form.Control.Source;
                player.FFTResolution = 4096;
                form.Show();
                var clock = Stopwatch.StartNew();
                // Pumps messages while the picture is computed, for at most 30 seconds.
                while (player.ImageCalculate && clock.Elapsed.TotalSeconds < 30)
                {
                    Application.DoEvents();
                    Thread.Sleep(50);
                }
                Assert.False(player.ImageCalculate);

                var image = form.Controls.Find("wavPlayerImage", true).Single();
                using (var bitmap = new Bitmap(image.Width, image.Height))
                {
                    image.DrawToBitmap(bitmap, new Rectangle(0, 0, image.Width, image.Height));
                    // The carrier is drawn orange to red; the noise blue, the play position white.
                    Func<int, int, bool> strong = (x, y) => bitmap.GetPixel(x, y).R > 128 && bitmap.GetPixel(x, y).B < 128;
                    // The column with the most orange-to-red pixels is taken as the carrier's
                    // column.
                    var column = Enumerable.Range(0, image.Width).OrderByDescending(x => Enumerable.Range(0, image.Height).Count(y => strong(x, y))).First();
                    var rows = Enumerable.Range(0, image.Height).Where(y => strong(column, y)).ToList();

                    // The span runs from -24 kHz to +24 kHz, so +12 kHz lies 36/48 of the way
                    // across, at three quarters of the width, within one pixel.
                    Assert.InRange(column, image.Width * 3 / 4 - 1, image.Width * 3 / 4 + 1);
                    // The carrier begins half-way through the file, so its first row should be
                    // near half the height.
                    Assert.InRange(rows.First(), image.Height / 2 - image.Height / 50, image.Height / 2 + 2);
                    // More than 95% of the rows from the first strong row down must be strong, so
                    // the carrier line runs on to the bottom.
                    Assert.True(rows.Count > (image.Height - rows.First()) * 0.95, rows.Count + " rows");
                }
                form.Close();
            }
        }

        private static string TempFile()
        {
            var folder = Path.Combine(Path.GetTempPath(), "wavplayer-tests");
            Directory.CreateDirectory(folder);
            // The "N" format gives 32 hex digits without hyphens, so each call names a new file.
            return Path.Combine(folder, Guid.NewGuid().ToString("N") + ".wav");
        }

        /// <summary>
        /// A WAVE file (RIFF, or RF64 with its ds64 chunk) of the interleaved samples.
        /// </summary>
        private static void WriteWav(string path, float[] samples, int channels, int bits, bool isFloat, int rate, bool rf64)
        {
            // The data is in bytes: 4050 stereo frames of 16 bits give 8100 values × 2 = 16200
            // bytes.
            var dataLength = samples.Length * bits / 8;
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write((rf64 ? "RF64" : "RIFF").ToCharArray());
                // The RIFF size covers WAVE (4), the fmt chunk (8 + 16) and the data header (8),
                // which totals 36. RF64 writes -1 here and puts the real sizes in ds64.
                writer.Write(rf64 ? -1 : 36 + dataLength);
                writer.Write("WAVE".ToCharArray());
                if (rf64)
                {
                    writer.Write("ds64".ToCharArray());
                    // The ds64 body is three 64-bit sizes (24 bytes) plus a table count (4 bytes).
                    // Its RIFF size is 4 + 36 + 24 + 8 = 72 bytes plus the data.
                    writer.Write(28);
                    writer.Write((long)(72 + dataLength));
                    writer.Write((long)dataLength);
                    writer.Write((long)(samples.Length / channels));
                    writer.Write(0);
                }
                WriteFormat(writer, channels, bits, isFloat, rate);
                writer.Write("data".ToCharArray());
                writer.Write(rf64 ? -1 : dataLength);
                foreach (var x in samples)
                {
                    if (isFloat)
                    {
                        writer.Write(x);
                    }
                    else if (bits == 8)
                    {
                        // 8-bit WAVE samples are unsigned about 128: 0.9 × 127.5 + 128 = 242.75,
                        // which rounds to 243.
                        writer.Write((byte)Math.Max(0, Math.Min(255, Math.Round(x * 127.5 + 128))));
                    }
                    else
                    {
                        // Signed 16-bit: 0.9 × 32767 = 29490.3, which rounds to 29490.
                        writer.Write((short)Math.Round(x * 32767));
                    }
                }
            }
        }

        private static void WriteFormat(BinaryWriter writer, int channels, int bits, bool isFloat, int rate)
        {
            writer.Write("fmt ".ToCharArray());
            writer.Write(16);
            // In the WAVE format tag, 3 means IEEE float and 1 means integer PCM. Below come the
            // byte rate and the block align, where 2 channels × 16 bits give 4 bytes.
            writer.Write((short)(isFloat ? 3 : 1));
            writer.Write((short)channels);
            writer.Write(rate);
            writer.Write(rate * channels * bits / 8);
            writer.Write((short)(channels * bits / 8));
            writer.Write((short)bits);
        }

        /// <summary>
        /// Runs the action and closes each message box it shows, returning "caption: text" of each.
        /// The text is read from Mono's message box form.
        /// </summary>
        private static List<string> CaptureMessageBoxes(Action action)
        {
            var shown = new List<string>();
            // A Windows Forms timer ticks through the message loop, which a modal message box
            // keeps running, so ticks still fire while the action waits inside the box.
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    // The list is copied because closing a form changes OpenForms during the loop.
                    foreach (var form in Application.OpenForms.Cast<Form>().ToArray())
                    {
                        // Only forms that have this private field count as message boxes; all
                        // other forms are left open.
                        var text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                        if (text != null)
                        {
                            shown.Add(form.Text + ": " + text.GetValue(form));
                            form.Close();
                        }
                    }
                };
                timer.Start();
                // The action runs on this thread. The timer is disposed on leaving the block, so
                // boxes shown after the action returns are not captured.
                action();
            }
            return shown;
        }
    }
}
