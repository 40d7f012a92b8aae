/*
 * Animates a tuning-eye indicator by picking one of a numbered series of pre-drawn frames. Load
 * reads up to 32 PNG frames from a per-type folder and scales them. Position builds a clip outline
 * at the given place from the size of the first frame, so it must follow Load. Draw converts
 * either a smoothed signal level or a modulation index into a frame index and paints that frame.
 * Every type except EM84h and EM84v is painted through the clip outline.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.IO;

namespace SDRSharp.PanView
{
	public enum EyeType { none, EM80, EM81, EN64h, EM84v, EM70 };
	public enum EyeSignal { signal, audio };

	public class MagicEye
	{
		public const int NoEYE = 0;
		public const int EM11 = 1;
		public const int EM34 = 2;
		public const int EM71 = 3;
		public const int EM80 = 4;
		public const int EM81 = 5;
		public const int EM84h = 6;
		public const int EM84v = 7;

		public const int SIGNAL = 0;
		public const int AUDIO = 1;

		private int _left;
		private int _top;

		private GraphicsPath _gPath;
		private int _eyeType;
		private int _eyeSize;
		private int _signalType;
		/// <summary>
		/// The number of frames actually loaded; it sets the scale that Draw maps levels onto.
		/// </summary>
		private int _bitmapCount;

		// Properties
		public int Width
		{
			get
			{
				if (_em84[0] != null)
				{
					return _em84[0].Width;
				}
				else
				{
					return 0;
				}
			}
		}

		public int Height
		{
			get
			{
				if (_em84[0] != null)
				{
					return _em84[0].Height;
				}
				else
				{
					return 0;
				}
			}
		}

		public int Left
		{
			get { return _left; }
		}

		public int Top
		{
			get { return _top; }
		}

		public int EyeSize
		{
			get { return _eyeSize; }
		}

		public int EyeType
		{
			set { _eyeType = value; }
			get { return _eyeType; }
		}

		// Properties
		public int EyeSignal
		{
			set { _signalType = value; }
		}

		// EM84
		private int _minDb = -103;
		private int _maxDb = -3;
		private int _att = 2;
		private int _rel = 2;
		private float _average = -127;
		/// <summary>
		/// Holds the frames for whichever eye type is loaded; slot 0 also supplies Width and
		/// Height.
		/// </summary>
		private Bitmap[] _em84 = new Bitmap[32];

		// Constructor
		public MagicEye()
		{
			// Starts with the EM11 frames at 100% size.
			Load(EM11, 100);
		}

		public void Load(int eyeType, int eyeSize)
		{
			_eyeType = eyeType;
			_eyeSize = eyeSize;

			if (_eyeType == NoEYE)
				return;

			string path = "";
			string filePath="";

			try
			{
				_bitmapCount = 0;
				// The base scale is 0.25, and the branches below change it for some types.
				float size = 0.25f;
				if (eyeType == EM11)
				{
					path = "bitmaps\\EM11\\";
				}
				else if (eyeType == EM34)
				{
					path = "bitmaps\\EM34\\";
					size = 0.34f;
				}
				else if (eyeType == EM71)
				{
					path = "bitmaps\\EM71\\";
					size = 0.38f;
				}
				else if (eyeType == EM80)
				{
					path = "bitmaps\\EM80\\";
				}
				else if (eyeType == EM81)
				{
					path = "bitmaps\\EM81\\";
				}
				else if (eyeType == EM84h)
				{
					path = "bitmaps\\EM84\\";
					size = 0.2f;
				}
				else if (eyeType == EM84v)
				{
					// The trailing "v" becomes part of each file name, so this type reads v0.png,
					// v1.png and so on from the EM84 folder.
					path = "bitmaps\\EM84\\v";
					size = 0.18f;
				}

				// For example, EM34 at an eyeSize of 50 gives 0.34 × 0.5 = 0.17.
				size = (size * eyeSize / 100);

				for (int i = 0; i < _em84.Length; i++)
				{
					if (_em84[i] != null)
					{
						_em84[i].Dispose();
						_em84[i] = null;
					}

					filePath = path + i.ToString()+".png";

					// Frames are numbered from 0, and loading stops at the first number with no
					// file.
					if (!File.Exists(filePath))
					{
						break;
					}

					using(Bitmap bitmap = new Bitmap(filePath))
					{
						_em84[i] = new Bitmap(bitmap,
							(int)(bitmap.Width * size),
							(int)(bitmap.Height * size));
					}
					_bitmapCount++;
				}
			}
			catch
			{
			}
			// Any exception is swallowed above, so a set with fewer than 20 frames, whether short
			// or failed, is reported here.
			if (_bitmapCount < 20)
			{
				MessageBox.Show("Image file " + path + " not found.");
			}
		}

		public void Position(int left, int top)
		{
			_left = left;
			_top = top;
			if (_em84[0] == null)
				return;

			if (_gPath == null)
			{
				_gPath = new GraphicsPath();
			}
			else
			{
				_gPath.Reset();
			}

			int offsetX = 2;
			int offsetY = 1;
			int width = Width;
			int topY = 43;

			if (_eyeSize > 0)
			{
				// The 43-pixel depth of the EM80/EM81 outline scales with eyeSize; for example,
				// 200 gives 86.
				topY = (topY * _eyeSize) / 100;
			}

			if (_eyeType == EM11 || _eyeType == EM34)
			{
				// Draws an almost complete ellipse from 2 to 358 degrees, and CloseFigure joins
				// the small gap.
				_gPath.AddArc(left, top, Width, Height, 2, 356);
				_gPath.CloseFigure();
				return;
			}

			if (_eyeType == EM71)
			{
				// Sweeps 200 degrees clockwise from 170, which covers the upper part of the
				// ellipse.
				_gPath.AddArc(left, top, Width, Height, 170, 200);
				_gPath.CloseFigure();
				return;
			}

			if (_eyeType == EM80 || _eyeType == EM81)
			{
				// Builds the top edge, then the right side down to topY, then the lower half of a
				// circle one frame-width across.
				_gPath.AddLine(left + offsetX, top + offsetY, left + width, top + offsetY);
				_gPath.AddLine(left + width, top + offsetY, left + width, top + topY);
				_gPath.AddArc(left + offsetX - 1, top + topY - width / 2,
					width - offsetX + 1, width - offsetX, 0, 180);
				_gPath.CloseFigure();
			}
		}

		// Draw
		public void Draw(Graphics graphics, float signalDb, float modIndex)
		{
			if (_em84[0] == null)
				return;

			// EM84
			int index = 0;
			if (_signalType == SIGNAL)
			{
				// Rises toward the target when the signal is above the average and falls
				// otherwise; with both factors at 2, each call moves halfway.
				if (signalDb >= _average)
				{
					_average = ((_att - 1) * _average + signalDb) / _att;
				}
				else
				{
					_average = ((_rel - 1) * _average + signalDb) / _rel;
				}

				// Maps -103..-3 dB onto the frames; for example, an average of -53 with 32 frames
				// gives index 16.
				index = (int)(((_average - _minDb) / (_maxDb - _minDb)) * (_bitmapCount));
			}
			else
			{
				index = (int)(modIndex * _bitmapCount);
			}

			// The index is clamped to 0..count-1, because both the level and modIndex can fall
			// outside the frame range.
			if (index < 0)
				index = 0;

			if (index >= _bitmapCount)
				index = _bitmapCount - 1;

			// The EM84 types are drawn without clipping.
			if (_eyeType != EM84h && _eyeType != EM84v)
				graphics.SetClip(_gPath);
			
			graphics.DrawImage(_em84[index], _left, _top);

			if (_eyeType != EM84h && _eyeType != EM84v)
				graphics.ResetClip();
		}
	}
}
