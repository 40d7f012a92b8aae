/*
 * A Windows Forms control that draws a rotary tuning knob and turns mouse drags into direction
 * events. SetDimensions derives the knob, bezel, centre and pointer geometry from the smaller side
 * of the control and creates an offscreen bitmap. OnPaint draws the whole knob into that bitmap
 * and copies it to the screen. A left press on the pointer starts a drag, during which each mouse
 * move compares the cursor angle with the previous one and sets EncoderDirection, raising
 * RotationDirectionChanged; releasing resets it to Zero. Double-clicks step Resolution up or down,
 * raising ResolutionChanged.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Drawing2D = System.Drawing.Drawing2D;

using SDRSharp.Radio;

namespace SDRSharp.TuningKnob
{
	public class KnobControl : UserControl
	{
		public delegate void RotationDirectionChangedEventHandler(EncoderDirectionType RotationDirection);
		public delegate void ResolutionChangedEventHandler(ResolutionType Resolution);

		public delegate void MultiplierChangedEventHandler(Multiplyer Multiplier);
		
		private bool _IsRotating;

		/// <summary>
		/// Angle in degrees, kept in 0..360 by the mouse handlers. The initial 90 maps to -90 in
		/// LocatePointer, so the pointer starts straight above the centre.
		/// </summary>
		private double _CurrentAngle;

		private bool _IsFocused;

		/// <summary>
		/// Backing field for EncoderDirection; the direction events pass this field, not their
		/// argument.
		/// </summary>
		private EncoderDirectionType _Value;

		private ResolutionType _Resolution;

		private double CurrentAngle
		{
			get{return _CurrentAngle;}
			set{_CurrentAngle = value;}
		}

		private Point KnobCenter;

		private Color _DarkColor;

		private Color _LightColor;

		private Color _PointerDarkColor;

		private Color _PointerLightColor;

		private Multiplyer _Multiplier;

		public event RotationDirectionChangedEventHandler RotationDirectionChanged;

		public event ResolutionChangedEventHandler ResolutionChanged;

		public event MultiplierChangedEventHandler MultiplierChanged;

		/// <summary>
		/// The setter raises ResolutionChanged on every assignment, even when the value is
		/// unchanged.
		/// </summary>
		public ResolutionType Resolution
		{
			get
			{
				return _Resolution;
			}
			set
			{
				_Resolution = value;
				OnResolutionChanged(_Resolution);
			}
		}
		public Multiplyer Multiplier
		{
			get
			{
				return _Multiplier;
			}
			set
			{
				_Multiplier = value;
				OnMultiplierChanged(_Multiplier);
			}
		}

		private Color _BezelRingColor;

		private Color _KnobRingColor;

		private double _OldAngle;

		private double _NewAngle;

		public KnobControl() : base()
		{
			MouseEnter += KnobControl_MouseEnter;
			MouseLeave += KnobControl_MouseLeave;
			Load += KnobControl_Load;
			
			_IsRotating = false;
			_CurrentAngle = 90.0;
			_IsFocused = false;
			_Value = EncoderDirectionType.Zero;
			_Resolution = ResolutionType.Hz;
			_Multiplier = Multiplyer.X1;
			
			CreateObjects();
			
			_DarkColor = System.Drawing.Color.Black;
			_LightColor = System.Drawing.Color.White;
			_PointerDarkColor = System.Drawing.Color.Gray;
			_PointerLightColor = System.Drawing.Color.Black;
			_BezelRingColor = System.Drawing.Color.DarkGray;
			_KnobRingColor = System.Drawing.Color.DarkGray;
			
			// Overrides the Hz default with the stored "KnobResolution" setting (0 when absent).
			// It writes the field directly, so no ResolutionChanged fires during construction.
			_Resolution = (ResolutionType)Utils.GetIntSetting("KnobResolution", 0);
			
			InitializeComponent();
			this.ImeMode = ImeMode.On;
			this.Name = "KnobControl";
			// The handler is attached after InitializeComponent sets Size, so geometry after that
			// comes from later Resize events.
			this.Resize += this.Knob_Resize;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			
			base.Dispose(disposing);
		}

		private Pen FocusPen;

		private Rectangle KnobRectangle;

		private Brush KnobBrush;

		private Point KnobPoint;

		private Rectangle BezelRectangle;

		private Brush BezelBrush;

		private Size PointerSize;

		private Point PointerLocation;

		private Rectangle PointerRectangle;

		private Brush PointerBrush;

		private Pen PointerPen;

		private Graphics VirtualGraphics;

		private Image VirtualImage;

		public void CreateObjects()
		{
			FocusPen = new Pen(System.Drawing.Color.Black);
			FocusPen.DashStyle = Drawing2D.DashStyle.Dot;
			FocusPen.DashCap = Drawing2D.DashCap.Flat;

			SetDimensions();
		}

		private void Knob_Resize(object sender, EventArgs e)
		{
			SetDimensions();
			this.Refresh();
		}

		/// <summary>
		/// All geometry scales from the smaller side. For 491x319, the size is 319, giving a knob
		/// rectangle at (32,32) sized 223x223 and a bezel at (21,21) sized 243x243. That makes the
		/// bezel 11 px wider on the top and left but 9 px on the bottom and right.
		/// </summary>
		private void SetDimensions()
		{
			int _KnobSize;
			
			_KnobSize = this.Width;
			
			if(this.Width > this.Height)
			{
				_KnobSize = this.Height;
			}
			
			KnobRectangle = new Rectangle(unchecked((int)(System.Math.Round(_KnobSize * 0.1))), unchecked((int)(System.Math.Round(_KnobSize * 0.1))), unchecked((int)(System.Math.Round(_KnobSize * (7d/10d)))), unchecked((int)(System.Math.Round(_KnobSize * (7d/10d)))));
			
			BezelRectangle = new Rectangle(KnobRectangle.X - 11, KnobRectangle.Y - 11, KnobRectangle.Width + 20, KnobRectangle.Height + 20);
			
			// The -10 and -28 offsets move the centre up and left. LocatePointer adds 2 and 20
			// back, and the mouse handlers measure angles from this point.
			KnobCenter = new Point(unchecked((int)(System.Math.Round(KnobRectangle.Left + KnobRectangle.Width/2d - 10d))), unchecked((int)(System.Math.Round(KnobRectangle.Top + KnobRectangle.Height/2d - 28d))));

			PointerSize = new Size(15, 15);

			PointerLocation = LocatePointer();

			PointerRectangle = new Rectangle(PointerLocation, PointerSize);

			// A new bitmap sized to the full control is made on every resize. A zero width or
			// height makes the Bitmap constructor throw.
			VirtualImage = new Bitmap(Width, Height);
			VirtualGraphics = Graphics.FromImage(VirtualImage);
		}

		/// <summary>
		/// Raises with the stored _Value, so callers must assign the field before calling.
		/// </summary>
		protected void OnEncoderDirectionChanged(EncoderDirectionType Direction)
		{
			if(RotationDirectionChanged != null)
			{
				RotationDirectionChanged(_Value);
			}
		}

		protected void OnResolutionChanged(ResolutionType Resolution)
		{
			if(ResolutionChanged != null)
			{
				ResolutionChanged(_Resolution);
			}
		}

		protected void OnMultiplierChanged(Multiplyer Multiplier)
		{
			if(MultiplierChanged != null)
			{
				MultiplierChanged(_Multiplier);
			}
		}

		/// <summary>
		/// Places the pointer's top-left corner on a circle of radius (KnobRectangle.Width - 30)/2
		/// around the centre. The 180 subtracted here undoes the 180 added in the mouse handlers.
		/// With width 223 and angle 90, the radius is 96.5 and the corner lands at (KnobCenter.X +
		/// 2, KnobCenter.Y + 20 - 96.5).
		/// </summary>
		private Point LocatePointer()
		{
			double _xpoint;

			_xpoint = (CurrentAngle - 180) * System.Math.PI/180;
			
			Point r= new System.Drawing.Point();
			
			r.X = unchecked((int)(System.Math.Round(2 + KnobCenter.X + System.Math.Cos(_xpoint) * ((KnobRectangle.Width - 30)/2d))));
			r.Y = unchecked((int)(System.Math.Round(20 + KnobCenter.Y + System.Math.Sin(_xpoint) * ((KnobRectangle.Width - 30)/2d))));

			return (r);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics _graphics = e.Graphics;
			
			// The control takes its parent's background, so painting requires a non-null Parent.
			this.BackColor = this.Parent.BackColor;
			
			// Brushes and pens are created on every paint.
			KnobBrush = new Drawing2D.LinearGradientBrush(this.KnobRectangle, this.LightColor, this.DarkColor, Drawing2D.LinearGradientMode.ForwardDiagonal);
			
			BezelBrush = new Drawing2D.LinearGradientBrush(this.BezelRectangle, this.DarkColor, this.LightColor, Drawing2D.LinearGradientMode.ForwardDiagonal);
			
			VirtualGraphics.Clear(this.BackColor);
			VirtualGraphics.SmoothingMode = Drawing2D.SmoothingMode.AntiAlias;

			VirtualGraphics.FillEllipse(BezelBrush, BezelRectangle);

			VirtualGraphics.FillEllipse(KnobBrush, KnobRectangle);
			VirtualGraphics.DrawEllipse(new Pen(this.BackColor), KnobRectangle);

			VirtualGraphics.DrawEllipse(new Pen(this.BezelRingColor), BezelRectangle);

			VirtualGraphics.DrawEllipse(new Pen(this.KnobRingColor), KnobRectangle);

			PointerPen = new Pen(System.Drawing.Color.FromArgb(25, 25, 25));
			
			// The pointer rectangle is recomputed from the current angle here. HitTestPointer uses
			// whatever rectangle was last painted.
			PointerRectangle = new Rectangle(LocatePointer(), PointerSize);

			PointerBrush = new Drawing2D.LinearGradientBrush(this.PointerRectangle, this.DarkColor, this.LightColor, Drawing2D.LinearGradientMode.ForwardDiagonal);
			
			VirtualGraphics.FillEllipse(PointerBrush, PointerRectangle);
			VirtualGraphics.DrawEllipse(PointerPen, PointerRectangle);

			_graphics.DrawImage(VirtualImage, 0, 0);


		}

		protected override void OnKeyDown(KeyEventArgs e)
		{


		}

		/// <summary>
		/// A drag starts only when the left press lands inside the pointer rectangle. The angle
		/// snaps to the cursor, and _OldAngle is seeded so the first move compares against the
		/// press point.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				if (HitTestPointer(e).Equals(true))
				{
					_IsRotating = true;
					
					// Atan2 returns -180..180, and adding 180 shifts that to 0..360. Because the
					// result is measured from KnobCenter, the pointer follows the cursor's
					// direction.
					CurrentAngle = Math.Atan2(e.Y - KnobCenter.Y, e.X - KnobCenter.X) * 180/System.Math.PI + 180;
					
					_OldAngle = CurrentAngle;
				}
			}
			this.Refresh();
		}

		/// <summary>
		/// Returns a boxed bool, which the caller checks with Equals(true).
		/// </summary>
		private object HitTestPointer(MouseEventArgs e)
		{
			object _PointerHit;
			if (PointerRectangle.Contains(e.X, e.Y))
			{
				_PointerHit = true;
			}
			else
			{
				_PointerHit = false;
			}
			return _PointerHit;
		}

		/// <summary>
		/// Any button release ends the drag and sets the direction to Zero. This raises
		/// RotationDirectionChanged even if no drag was active.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			_IsRotating = false;
			
			this.Cursor = System.Windows.Forms.Cursors.Default;
			
			EncoderDirection = EncoderDirectionType.Zero;
		}

		/// <summary>
		/// A left double-click steps Hz, kHz, MHz, GHz, CUSTOM and back to Hz; a right double-click
		/// steps through the same cycle in reverse. Each step goes through the property, so
		/// ResolutionChanged fires, and any value outside these five cases is left as it is.
		/// </summary>
		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				switch (Resolution)
				{
					case ResolutionType.Hz:
						{
							Resolution = ResolutionType.kHz;
							break;
						}
					case ResolutionType.kHz:
						{
							Resolution = ResolutionType.MHz;
							break;
						}
					case ResolutionType.MHz:
						{
							Resolution = ResolutionType.GHz;
							break;
						}
					case ResolutionType.GHz:
						{
							Resolution = ResolutionType.CUSTOM;
							break;
						}
					case ResolutionType.CUSTOM:
						{
							Resolution = ResolutionType.Hz;
							break;
						}
				}
			}
			if (e.Button == System.Windows.Forms.MouseButtons.Right)
			{
				switch (Resolution)
				{
					case ResolutionType.CUSTOM:
						{
							Resolution = ResolutionType.GHz;
							break;
						}
					case ResolutionType.Hz:
						{
							Resolution = ResolutionType.CUSTOM;
							break;
						}
					case ResolutionType.kHz:
						{
							Resolution = ResolutionType.Hz;
							break;
						}
					case ResolutionType.MHz:
						{
							Resolution = ResolutionType.kHz;
							break;
						}
					case ResolutionType.GHz:
						{
							Resolution = ResolutionType.MHz;
							break;
						}
				}
			}
		}

		/// <summary>
		/// During a drag, every move sets EncoderDirection and raises the event, even when the
		/// direction repeats. For example, 100 to 105 degrees gives Positive.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if(_IsRotating == true)
			{
				
				this.Cursor = System.Windows.Forms.Cursors.Hand;
				CurrentAngle = Math.Atan2(e.Y - KnobCenter.Y, e.X - KnobCenter.X) * 180/System.Math.PI + 180;
				
				// When the angles are equal, both branches run and Negative is the final value.
				if(CurrentAngle >= _OldAngle)
				{
					EncoderDirection = EncoderDirectionType.Positive;
				}
				if (CurrentAngle <= _OldAngle)
				{
					EncoderDirection = EncoderDirectionType.Negative;
				}
				
				// Storing the angle makes the next move compare only against this one.
				_OldAngle = CurrentAngle;

			}
			// The control repaints on every move, dragging or not.
			this.Refresh();
		}

		/// <summary>
		/// Left empty because OnPaint clears and fills the whole surface through the bitmap.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		/// <summary>
		/// Leave and Enter update the focus flag, repaint, and then pass a fresh EventArgs to the
		/// base handler.
		/// </summary>
		protected override void OnLeave(System.EventArgs e)
		{
			_IsFocused = false;
			this.Refresh();
			base.OnLeave(new System.EventArgs());
		}
		protected override void OnEnter(System.EventArgs e)
		{
			_IsFocused = true;
			this.Refresh();
			base.OnEnter(new System.EventArgs());
		}
		/// <summary>
		/// Each color setter stores the value and repaints at once.
		/// </summary>
		public System.Drawing.Color DarkColor
		{
			get{return _DarkColor;}
			set
			{
				_DarkColor = value;
				this.Refresh();
			}
		}
		public System.Drawing.Color LightColor
		{
			get{return _LightColor;}
			set
			{
				_LightColor = value;
				this.Refresh();
			}
		}
		public System.Drawing.Color PointerDarkColor
		{
			get{return _PointerDarkColor;}
			set
			{
				_PointerDarkColor = value;
				this.Refresh();
			}
		}
		public System.Drawing.Color PointerLightColor
		{
			get{return _PointerLightColor;}
			set
			{
				_PointerLightColor = value;
				this.Refresh();
			}
		}
		public System.Drawing.Color BezelRingColor
		{
			get{return _BezelRingColor;}
			set
			{
				_BezelRingColor = value;
				this.Refresh();
			}
		}
		public System.Drawing.Color KnobRingColor
		{
			get{return _KnobRingColor;}
			set
			{
				_KnobRingColor = value;
				this.Refresh();
			}
		}

		
		/// <summary>
		/// Every assignment raises RotationDirectionChanged, including repeats of the same value.
		/// </summary>
		public EncoderDirectionType EncoderDirection
		{
			get{return _Value;}
			set
			{
				_Value = value;
				OnEncoderDirectionChanged(_Value);
			}
		}
		private void KnobControl_MouseEnter(object sender, EventArgs e)
		{
			_IsFocused = true;
		}

		private void KnobControl_MouseLeave(object sender, EventArgs e)
		{
			_IsFocused = false;
		}

		private void KnobControl_Load(object sender, EventArgs e)
		{

		}
		#region "UserControl overrides"

		/// <summary>
		/// Turns on double buffering and sets the design size of 491x319.
		/// </summary>
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// KnobControl
			// 
			this.DoubleBuffered = true;
			this.Name = "KnobControl";
			this.Size = new System.Drawing.Size(491, 319);
			this.ResumeLayout(false);
		}

		#endregion
		
		private System.ComponentModel.IContainer components;
	}
}
