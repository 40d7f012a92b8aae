/*
 * Draws an analog S-meter from a scaled dial bitmap, with a needle and a text readout. Load picks
 * and scales the dial image, Position fixes the needle pivot at the bitmap's bottom centre, and
 * Draw moves and paints the needle on each call. The needle angle and the displayed sample persist
 * between Draw calls, so the needle's hold, decay and averaging depend on how often Draw is
 * called. Every drawing method does nothing while no dial bitmap is loaded.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.IO;

using SDRSharp.Radio;

namespace SDRSharp.PanView
{
	public class BobMeter
	{
		/// <summary>
		/// Degrees-to-radians factor, used because the needle angle is kept in degrees but Math.Cos
		/// and Math.Sin take radians.
		/// </summary>
		const double D2R = 0.0174532925199432957692369076847;

		private DetectorType _detectorType;

		public DetectorType DetectorType
		{
			set { _detectorType = value; }
			get { return _detectorType; }
		}

		private Bitmap _bobMeterBitmap;

		private int _left;
		private int _top;

		private int _x0;
		private int _y0;
		private int _rad;

		private int _mindB = -127;
		private int _maxdB = -12;
		private Pen _meterPen = new System.Drawing.Pen(Color.Black, 2);
		private Brush _valueBrush = new System.Drawing.SolidBrush(Color.Black);
		private Brush _overflowBrush = new System.Drawing.SolidBrush(Color.FromArgb(255, 120, 120));
		private Font _font = new Font("Aerial", 8, FontStyle.Bold);
		private int _dA = 104;
		/// <summary>
		/// Current needle angle in degrees, carried across Draw calls; -180 is its resting floor in
		/// hold mode.
		/// </summary>
		private float _angle = -180;
		private int _meterTmo;
		private int _labelTmo;
		private int _sample;

		private int _meterType;
		private int _meterSize;

		// Properties
		public int Width
		{
			get
			{
				if (_bobMeterBitmap != null)
				{
					return _bobMeterBitmap.Width;
				}
				else
				{
					return 0;
				}
			}
		}

		// Properties
		public int MeterSize
		{
			get { return _meterSize; }
		}

		// Properties
		public int MeterType
		{
			set { _meterType = value; }
			get { return _meterType; }
		}

		// Constructor
		public BobMeter(int meterType, int meterSize)
		{
			Load(meterType, meterSize);
		}

		public void Load(int meterType, int meterSize)
		{
			_meterType = meterType;
			_meterSize = meterSize;

			// Type 0 stores the settings but loads no image.
			if (meterType == 0)
				return;

			// A meterSize of 100 gives half the file's pixel size; 50 gives a quarter.
			float size = 0.5f * meterSize / 100;
			string filePath = "";
			string path = "";

			try
			{
				if (_bobMeterBitmap != null)
				{
					_bobMeterBitmap.Dispose();
				}
				// Cleared first so that if loading fails, the meter stays blank and the Draw
				// methods skip it.
				_bobMeterBitmap = null;

				path = "bitmaps\\" + (meterType == 2 ? "MeterYellow.jpg" : "MeterWhite.jpg");
				filePath = path;

				using (Bitmap bitmap = new Bitmap(filePath))
				{
					_bobMeterBitmap = new Bitmap(bitmap,
						(int)(bitmap.Width * size),
						(int)(bitmap.Height * size));
				}
			}
			catch
			{
				MessageBox.Show("File " + path + " not found.");
			}
		}

		public void Position(int left, int top)
		{
			if (_bobMeterBitmap == null)
				return;

			_left = left;
			_top = top;

			// The pivot is at the bottom centre of the dial, and the needle can reach as far as
			// the bitmap's height from it.
			_x0 = _left + _bobMeterBitmap.Width / 2;
			_y0 = _top + _bobMeterBitmap.Height;
			_rad = _bobMeterBitmap.Height;
		}

		public void DrawBackground(Graphics graphics)
		{
			if (_bobMeterBitmap != null)
			{
				graphics.DrawImage(_bobMeterBitmap, _left, _top);
			}
		}

		public void Draw(Graphics graphics, float dB, int showDbm, bool overFlow, float noise)
		{
			if (_bobMeterBitmap == null)
				return;

			// Maps dB onto 0..1 across -127..-12 dB without clamping; for example, -69.5 dB gives
			// 0.5.
			float fsdb = (dB - _mindB) / (_maxdB - _mindB);

			// Spreads the 0..1 value over a 104-degree sweep centred on straight up: 0 gives -142,
			// 0.5 gives -90 and 1 gives -38.
			float scaledangle = -90 - _dA / 2 + (fsdb * _dA);

			int alpha = 2;

			if (_detectorType != DetectorType.AM &&
				_detectorType != DetectorType.SAM &&
				_detectorType != DetectorType.WFM &&
				_detectorType != DetectorType.NFM)
			{
				// Hold mode
				if (scaledangle > _angle)
				{
					_angle = scaledangle;
					_meterTmo = 20;
					_sample = (int)dB;
				}
				else
				{
					if (_meterTmo > 0)
					{
						_meterTmo--;
					}
					else if (_angle > -180)
					{
						_angle = _angle - 1;
					}
				}
			}
			else
			{
				// Average mode
				_angle = (((float)(alpha - 1) * _angle + scaledangle) / alpha);
				if (--_labelTmo <= 0)
				{
					_labelTmo = 10;
					_sample = (int)dB;
				}
			}

			fsdb = (float)Math.Abs(fsdb - 0.5);
			// The needle is 0.75 of the radius at mid-scale and grows to 0.9 at either end of the
			// scale.
			float rad = (0.75f + (fsdb * 0.3f)) * _rad;
			float rcos = (float)(rad * Math.Cos(_angle * D2R));
			float rsin = (float)(rad * Math.Sin(_angle * D2R));

			SmoothingMode old = graphics.SmoothingMode;
			InterpolationMode oldInterpolation = graphics.InterpolationMode;
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

			// The line is drawn from one tenth of the needle length out to its tip, leaving the
			// hub area clear.
			graphics.DrawLine(_meterPen, _x0 + rcos, _y0 + rsin, _x0 + rcos / 10, _y0 + rsin / 10);

			graphics.SmoothingMode = old;
			graphics.InterpolationMode = oldInterpolation;

			string label = overFlow ? "> " : "";

			// At a showDbm of 2 or more, the flag is passed as true and no " dB" suffix is added.
			if (showDbm >= 2)
			{
				label += Radio.Utils.Signal(_sample, noise, showDbm, true);
			}
			else
			{
				label += Radio.Utils.Signal(_sample, noise, showDbm, false) + " dB";
			}

			float labelSize = graphics.MeasureString(label, _font).Width;

			// Centres the label horizontally on the pivot and places it above the pivot by the
			// bitmap height divided by 3.3.
			graphics.DrawString(label, _font, overFlow ? _overflowBrush : _valueBrush, _x0 - labelSize / 2, _y0 - (int)(_bobMeterBitmap.Height / 3.3));
		}
	}
}
