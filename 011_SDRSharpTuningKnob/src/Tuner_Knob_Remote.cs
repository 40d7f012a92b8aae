/*
 * Works as a floating remote panel for the radio reached through ISharpControl. It copies the
 * radio's state into its controls and writes user changes straight back to the radio. Every
 * PropertyChanged from the radio runs SetControls, whatever property changed, and SetControls
 * repaints the whole panel. ParentChanging keeps the bandwidth slider from writing its clamped
 * value back during that repaint. SquelchChanging keeps a mouse drag on the squelch slider from
 * being overwritten mid-drag. The knob and the four step buttons move the frequency by the knob's
 * current resolution, which is saved to settings on closing and read back on load.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using SDRSharp.Common;
using SDRSharp.Radio;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace SDRSharp.TuningKnob
{
	public partial class Tuner_Knob_Remote : Form
	{
		/// <summary>
		/// Counts knob rotation events; only every tenth event moves the frequency, after which the
		/// count returns to zero.
		/// </summary>
		private int steps;
		/// <summary>
		/// True while the squelch slider is being dragged with the mouse, so the radio's threshold
		/// is only committed on release.
		/// </summary>
		private bool SquelchChanging;
		/// <summary>
		/// Set for the length of SetControls; only BandWidthTrackBar_ValueChanged reads it, so the
		/// other control handlers still write to the radio during a repaint.
		/// </summary>
		private bool ParentChanging;
		/// <summary>
		/// Backing field for _RadioControl; Tuner_Knob_Remote_Closed uses it directly to detach the
		/// handler.
		/// </summary>
		private ISharpControl __RadioControl;
		/// <summary>
		/// Checkbox owned by the caller; it is unchecked when this form closes.
		/// </summary>
		private CheckBox _ParentControl;
		/// <summary>
		/// Bandwidth passed in by the caller; it is used only once, as the slider's first value on
		/// load.
		/// </summary>
		private int _FilterBandwidth;

		/// <summary>
		/// Assigning this property moves the PropertyChanged subscription from the old radio object
		/// to the new one, so at most one radio feeds _RadioControl_PropertyChanged.
		/// </summary>
		private ISharpControl _RadioControl
		{
			get
			{
				return __RadioControl;
			}
			// The setter is synchronized so two assignments cannot interleave the unsubscribe and
			// subscribe steps.
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				PropertyChangedEventHandler handler = _RadioControl_PropertyChanged;
				if (__RadioControl != null)
				{
					__RadioControl.PropertyChanged -= handler;
				}
				__RadioControl = value;
				if (__RadioControl != null)
				{
					__RadioControl.PropertyChanged += handler;
				}
			}
		}

		/// <summary>
		/// Runs after InitializeComponent, so all controls exist. It restores the knob resolution
		/// from settings, seeds the checkboxes from the radio, and ends with a full SetControls
		/// pass.
		/// </summary>
		private void Tuner_Knob_Remote_Load(Object sender, System.EventArgs e)
		{
			// The setting holds the resolution enum as an integer string, the form written by
			// Tuner_Knob_Remote_Closing.
			KnobControl1.Resolution = (ResolutionType)Conversions.ToInteger(My.MySettingsProperty.Settings.RemoteResolution);
			CheckBox7.Checked = _RadioControl.FmStereo;
			CheckBox3.Checked = _RadioControl.IsPlaying;
			BandWidthTrackBar.Value = _FilterBandwidth;
			if (_RadioControl.IsPlaying)
			{
				Label2.BackColor = Color.FromArgb(175, 175, 175);
			}
			else
			{
				Label2.BackColor = Color.DimGray;
			}
			if (!_RadioControl.AudioIsMuted)
			{
				CheckBox4.Checked = false;
			}
			else
			{
				CheckBox4.Checked = true;
			}
			SetControls();
		}

		/// <summary>
		/// The radio is assigned before InitializeComponent, so the PropertyChanged subscription
		/// exists before any control has been created.
		/// </summary>
		public Tuner_Knob_Remote(ISharpControl RadioControl, CheckBox ParentControl, int FilterBandWidth) : base()
		{
			this.Load += Tuner_Knob_Remote_Load;
			Closed += Tuner_Knob_Remote_Closed;
			Closing += Tuner_Knob_Remote_Closing;
			ParentChanging = false;
			_RadioControl = RadioControl;
			_ParentControl = ParentControl;
			_FilterBandwidth = FilterBandWidth;
			InitializeComponent();
		}

		/// <summary>
		/// Detaches from the radio so later property changes no longer reach this closed form, then
		/// clears the caller's checkbox.
		/// </summary>
		private void Tuner_Knob_Remote_Closed(Object sender, System.EventArgs e)
		{
			if (__RadioControl != null)
			{
				__RadioControl.PropertyChanged -= _RadioControl_PropertyChanged;
			}
			_ParentControl.Checked = false;
		}

		/// <summary>
		/// Rebuilds the panel from the radio. It first resets every detector button, indicator and
		/// enable flag to its neutral state, then highlights only what the current detector and
		/// settings call for.
		/// </summary>
		private void SetControls()
		{
			this.ParentChanging = true;
			this.Button1.ForeColor = Color.Black;
			this.Button2.ForeColor = Color.Black;
			this.Button3.ForeColor = Color.Black;
			this.Button4.ForeColor = Color.Black;
			this.Button5.ForeColor = Color.Black;
			this.Button6.ForeColor = Color.Black;
			this.Button7.ForeColor = Color.Black;
			this.Button8.ForeColor = Color.Black;
			this.Label11.BackColor = Color.DimGray;
			this.Label9.ForeColor = Color.DimGray;
			this.AudioGainTrackBar.Minimum = 25;
			this.AudioGainTrackBar.Maximum = 60;
			this.CheckBox1.Enabled = false;
			this.CheckBox7.Enabled = false;
			this.SquelchTrackBar.Enabled = false;
			this.CheckBox4.Checked = _RadioControl.AudioIsMuted;
			// Each detector sets its own bandwidth range: LSB and USB go up to 16000 Hz, WFM up to
			// 250000 Hz, and the rest up to 32000 Hz. Only AM and NFM enable squelch, and only WFM
			// enables FM Stereo.
			DetectorType detectorType = _RadioControl.DetectorType;
			if (detectorType == DetectorType.AM)
			{
				this.Button1.ForeColor = Color.DarkBlue;
				this.BandWidthTrackBar.Minimum = 10;
				this.BandWidthTrackBar.Maximum = 32000;
				this.CheckBox1.Enabled = true;
				this.SquelchTrackBar.Enabled = true;
			}
			else if (detectorType == DetectorType.CW)
			{
				this.Button6.ForeColor = Color.DarkBlue;
				this.BandWidthTrackBar.Minimum = 10;
				this.BandWidthTrackBar.Maximum = 32000;
			}
			else if (detectorType == DetectorType.DSB)
			{
				this.Button5.ForeColor = Color.DarkBlue;
				this.BandWidthTrackBar.Minimum = 10;
				this.BandWidthTrackBar.Maximum = 32000;
			}
			else if (detectorType == DetectorType.LSB)
			{
				this.Button3.ForeColor = Color.DarkBlue;
				this.BandWidthTrackBar.Minimum = 10;
				this.BandWidthTrackBar.Maximum = 16000;
			}
			else if (detectorType == DetectorType.NFM)
			{
				this.Button2.ForeColor = Color.DarkBlue;
				this.BandWidthTrackBar.Minimum = 10;
				this.BandWidthTrackBar.Maximum = 32000;
				this.CheckBox1.Enabled = true;
				this.SquelchTrackBar.Enabled = true;
			}
			else if (detectorType == DetectorType.WFM)
			{
				this.Button8.ForeColor = Color.DarkBlue;
				this.BandWidthTrackBar.Minimum = 10;
				this.BandWidthTrackBar.Maximum = 250000;
				this.CheckBox7.Enabled = true;
				if (_RadioControl.FmStereo)
				{
					this.Label9.ForeColor = Color.White;
				}
				else
				{
					this.Label9.ForeColor = Color.DimGray;
				}
				this.BandWidthTrackBar.Value = _RadioControl.FilterBandwidth;
			}
			else if (detectorType == DetectorType.RAW)
			{
				this.Button4.ForeColor = Color.DarkBlue;
				this.BandWidthTrackBar.Minimum = 10;
				this.BandWidthTrackBar.Maximum = 32000;
			}
			else if (detectorType == DetectorType.USB)
			{
				this.Button7.ForeColor = Color.DarkBlue;
				this.BandWidthTrackBar.Minimum = 10;
				this.BandWidthTrackBar.Maximum = 16000;
			}
			// The backslash-escaped dots are literal separators, and the leading 0 pads the value
			// to 12 digits. For example, 100000000 Hz shows as 000.100.000.000.
			this.Label1.Text = string.Format("{0:00#\\.###\\.###\\.###}", _RadioControl.Frequency);
			if (_RadioControl.SquelchEnabled)
			{
				this.Label11.BackColor = Color.FromArgb(200, 200, 200);
			}
			else
			{
				this.Label11.BackColor = Color.DimGray;
			}
			this.Label3.Text = _RadioControl.DetectorType.ToString();
			this.NumericUpDown1.Value = new decimal(_RadioControl.FrequencyShift);
			this.CheckBox2.Checked = _RadioControl.FrequencyShiftEnabled;
			if (_RadioControl.FrequencyShiftEnabled)
			{
				this.NumericUpDown1.Enabled = true;
				this.Label8.BackColor = Color.FromArgb(200, 200, 200);
				this.Panel2.BackColor = Color.FromArgb(200, 200, 200);
				this.Panel3.BackColor = Color.FromArgb(200, 200, 200);
				// Same padding as the frequency display but with 15 digit positions, so a shift of
				// 0 shows as 000.000.000.000.000 Hz.
				this.Label6.Text = string.Format("{0:00#\\.###\\.###\\.###\\.###}", _RadioControl.FrequencyShift) + " Hz";
				this.Label6.ForeColor = Color.FromArgb(200, 200, 200);
			}
			else
			{
				this.NumericUpDown1.Enabled = false;
				this.Label8.BackColor = Color.DimGray;
				this.Panel2.BackColor = Color.DimGray;
				this.Panel3.BackColor = Color.DimGray;
				this.Label6.Text = string.Format("{0:00#\\.###\\.###\\.###\\.###}", _RadioControl.FrequencyShift) + " Hz";
				this.Label6.ForeColor = Color.DimGray;
			}
			// The label shows the radio's true bandwidth even when the slider below has to be
			// clamped.
			this.Label10.Text = "BANDWIDTH: " + Conversions.ToString(_RadioControl.FilterBandwidth) + " Hz";
			// Clamps to the range set above. For example, on USB with a radio bandwidth of 32000
			// the slider sits at 16000, and ParentChanging stops that 16000 from being sent back
			// to the radio.
			this.BandWidthTrackBar.Value = Math.Max(this.BandWidthTrackBar.Minimum, Math.Min(this.BandWidthTrackBar.Maximum, _RadioControl.FilterBandwidth));
			this.AudioGainTrackBar.Value = _RadioControl.AudioGain;
			this.CheckBox1.Checked = _RadioControl.SquelchEnabled;
			// During a drag the slider keeps the user's position, and the label shows the radio's
			// committed threshold instead.
			if (!SquelchChanging)
			{
				this.SquelchTrackBar.Value = _RadioControl.SquelchThreshold;
				this.Label11.Text = "SQUELCH: " + Conversions.ToString(this.SquelchTrackBar.Value) + "%";
			}
			else
			{
				this.Label11.Text = "SQUELCH: " + Conversions.ToString(_RadioControl.SquelchThreshold) + "%";
			}
			this.SquelchTrackBar.Value = _RadioControl.SquelchThreshold;
			// The squelch slider is only usable while squelch is on, whatever the detector branch
			// set earlier.
			this.SquelchTrackBar.Enabled = CheckBox1.Checked;
			if (_RadioControl.SquelchEnabled)
			{
				this.Label11.BackColor = Color.FromArgb(200, 200, 200);
			}
			else
			{
				this.Label11.Text = "SQUELCH: ---";
				this.Label11.BackColor = Color.DimGray;
			}
			if (_RadioControl.IsPlaying)
			{
				this.Label2.BackColor = Color.FromArgb(200, 200, 200);
			}
			else
			{
				this.Label2.BackColor = Color.DimGray;
			}
			this.ParentChanging = false;
		}

		/// <summary>
		/// Sends every gain slider change to the radio, including changes made by SetControls.
		/// </summary>
		private void TrackBar1_ValueChanged(Object sender, System.EventArgs e)
		{
			_RadioControl.AudioGain = AudioGainTrackBar.Value;
		}

		/// <summary>
		/// Reacts the same way to every property name. Setting CheckBox7 raises its CheckedChanged
		/// only if the value actually differs, so the stereo flag written back is the radio's own.
		/// </summary>
		private void _RadioControl_PropertyChanged(Object sender, PropertyChangedEventArgs e)
		{
			if (_RadioControl.FmStereo)
			{
				this.CheckBox7.Checked = true;
			}
			else
			{
				this.CheckBox7.Checked = false;
			}
			SetControls();
		}

		private void Button1_Click(Object sender, System.EventArgs e)
		{
			_RadioControl.DetectorType = DetectorType.AM;
		}

		private void Button2_Click(Object sender, System.EventArgs e)
		{
			_RadioControl.DetectorType = DetectorType.NFM;
		}

		private void Button8_Click(Object sender, System.EventArgs e)
		{
			_RadioControl.DetectorType = DetectorType.WFM;
		}

		private void Button5_Click(Object sender, System.EventArgs e)
		{
			_RadioControl.DetectorType = DetectorType.DSB;
		}

		private void Button7_Click(Object sender, System.EventArgs e)
		{
			_RadioControl.DetectorType = DetectorType.USB;
		}

		private void Button3_Click(Object sender, System.EventArgs e)
		{
			_RadioControl.DetectorType = DetectorType.LSB;
		}

		private void Button6_Click(Object sender, System.EventArgs e)
		{
			_RadioControl.DetectorType = DetectorType.CW;
		}

		private void Button4_Click(Object sender, System.EventArgs e)
		{
			_RadioControl.DetectorType = DetectorType.RAW;
		}

		/// <summary>
		/// Convert.ToInt64 turns the decimal spinner value into the long shift the radio takes.
		/// </summary>
		private void NumericUpDown1_ValueChanged(Object sender, System.EventArgs e)
		{
			_RadioControl.FrequencyShift = Convert.ToInt64(NumericUpDown1.Value);
		}

		private void CheckBox2_CheckedChanged(Object sender, System.EventArgs e)
		{
			_RadioControl.FrequencyShiftEnabled = CheckBox2.Checked;
		}

		private void CheckBox7_CheckedChanged(Object sender, System.EventArgs e)
		{
			_RadioControl.FmStereo = CheckBox7.Checked;
		}

		private void CheckBox1_CheckedChanged(Object sender, System.EventArgs e)
		{
			_RadioControl.SquelchEnabled = CheckBox1.Checked;
		}

		/// <summary>
		/// Only the label follows the slider. The threshold reaches the radio on mouse release,
		/// or at once for keyboard and wheel changes.
		/// </summary>
		private void TrackBar2_ValueChanged(Object sender, System.EventArgs e)
		{
			this.Label11.Text = "SQUELCH: " + Conversions.ToString(this.SquelchTrackBar.Value) + "%";
		}

		/// <summary>
		/// Marks the start of a mouse drag so SetControls leaves the slider position alone.
		/// </summary>
		private void TrackBar2_MouseDown(Object sender, MouseEventArgs e)
		{
			SquelchChanging = true;
		}

		/// <summary>
		/// Commits the dragged threshold, clears the flag, and repaints so the label returns to the
		/// radio's value.
		/// </summary>
		private void TrackBar2_MouseUp(Object sender, MouseEventArgs e)
		{
			_RadioControl.SquelchThreshold = SquelchTrackBar.Value;
			SquelchChanging = false;
			SetControls();
		}

		/// <summary>
		/// Starts or stops the radio according to the checkbox.
		/// </summary>
		private void CheckBox3_CheckedChanged(Object sender, System.EventArgs e)
		{
			try
			{
				if (CheckBox3.Checked)
				{
					_RadioControl.StartRadio();
				}
				else
				{
					_RadioControl.StopRadio();
				}
			}
			catch (Exception ex)
			{
				// If StartRadio or StopRadio throws, the message is shown. Unchecking the box
				// re-enters this handler in its stop branch.
				ProjectData.SetProjectError(ex);
				CheckBox3.Checked = false;
				Interaction.MsgBox(ex.Message, MsgBoxStyle.SystemModal, "SDR# - Tuner Knob Remote");
				ProjectData.ClearProjectError();
			}
		}

		/// <summary>
		/// Steps the frequency down by one unit of the knob resolution. For example, at kHz it
		/// subtracts 1000. The checked arithmetic raises OverflowException instead of wrapping.
		/// </summary>
		private void Button10_Click(Object sender, System.EventArgs e)
		{
			switch (KnobControl1.Resolution)
			{
				case ResolutionType.Hz:
					_RadioControl.Frequency = checked(_RadioControl.Frequency - 1L);
					break;
				case ResolutionType.kHz:
					_RadioControl.Frequency = checked(_RadioControl.Frequency - 1000L);
					break;
				case ResolutionType.MHz:
					_RadioControl.Frequency = checked(_RadioControl.Frequency - 1000000L);
					break;
				case ResolutionType.GHz:
					_RadioControl.Frequency = checked(_RadioControl.Frequency - 1000000000L);
					break;
			}
		}

		/// <summary>
		/// Steps down by ten units; at GHz that is 10000000000, which needs the long literal.
		/// </summary>
		private void Button9_Click(Object sender, System.EventArgs e)
		{
			switch (KnobControl1.Resolution)
			{
				case ResolutionType.Hz:
					_RadioControl.Frequency = checked(_RadioControl.Frequency - 10L);
					break;
				case ResolutionType.kHz:
					_RadioControl.Frequency = checked(_RadioControl.Frequency - 10000L);
					break;
				case ResolutionType.MHz:
					_RadioControl.Frequency = checked(_RadioControl.Frequency - 10000000L);
					break;
				case ResolutionType.GHz:
					_RadioControl.Frequency = checked(_RadioControl.Frequency - 10000000000L);
					break;
			}
		}

		/// <summary>
		/// Steps up by ten units of the knob resolution.
		/// </summary>
		private void Button12_Click(Object sender, System.EventArgs e)
		{
			switch (KnobControl1.Resolution)
			{
				case ResolutionType.Hz:
					_RadioControl.Frequency = checked(_RadioControl.Frequency + 10L);
					break;
				case ResolutionType.kHz:
					_RadioControl.Frequency = checked(_RadioControl.Frequency + 10000L);
					break;
				case ResolutionType.MHz:
					_RadioControl.Frequency = checked(_RadioControl.Frequency + 10000000L);
					break;
				case ResolutionType.GHz:
					_RadioControl.Frequency = checked(_RadioControl.Frequency + 10000000000L);
					break;
			}
		}

		/// <summary>
		/// Steps up by one unit of the knob resolution.
		/// </summary>
		private void Button11_Click(Object sender, System.EventArgs e)
		{
			switch (KnobControl1.Resolution)
			{
				case ResolutionType.Hz:
					_RadioControl.Frequency = checked(_RadioControl.Frequency + 1L);
					break;
				case ResolutionType.kHz:
					_RadioControl.Frequency = checked(_RadioControl.Frequency + 1000L);
					break;
				case ResolutionType.MHz:
					_RadioControl.Frequency = checked(_RadioControl.Frequency + 1000000L);
					break;
				case ResolutionType.GHz:
					_RadioControl.Frequency = checked(_RadioControl.Frequency + 1000000000L);
					break;
			}
		}

		private void CheckBox4_CheckedChanged(Object sender, System.EventArgs e)
		{
			if (CheckBox4.Checked)
			{
				_RadioControl.AudioIsMuted = true;
			}
			else
			{
				_RadioControl.AudioIsMuted = false;
			}
		}

		/// <summary>
		/// The direction comes from KnobControl1.EncoderDirection, not from the event argument. For
		/// example, 25 rotation events give two frequency steps and leave steps at 5. A Zero
		/// direction moves nothing but still resets the count.
		/// </summary>
		private void KnobControl1_RotationDirection(EncoderDirectionType RotationDirectionEventHandler )
		{
			this.steps++;
			if (this.steps >= 10)
			{
				switch (KnobControl1.EncoderDirection)
				{
					case EncoderDirectionType.Positive:
						if (KnobControl1.Resolution == ResolutionType.Hz)
						{
							_RadioControl.Frequency = checked(_RadioControl.Frequency + 1L);
						}
						else if (KnobControl1.Resolution == ResolutionType.kHz)
						{
							_RadioControl.Frequency = checked(_RadioControl.Frequency + 1000L);
						}
						else if (KnobControl1.Resolution == ResolutionType.MHz)
						{
							_RadioControl.Frequency = checked(_RadioControl.Frequency + 1000000L);
						}
						else if (KnobControl1.Resolution == ResolutionType.GHz)
						{
							_RadioControl.Frequency = checked(_RadioControl.Frequency + 1000000000L);
						}
						break;
					case EncoderDirectionType.Negative:
						if (KnobControl1.Resolution == ResolutionType.Hz)
						{
							_RadioControl.Frequency = checked(_RadioControl.Frequency - 1L);
						}
						else if (KnobControl1.Resolution == ResolutionType.kHz)
						{
							_RadioControl.Frequency = checked(_RadioControl.Frequency - 1000L);
						}
						else if (KnobControl1.Resolution == ResolutionType.MHz)
						{
							_RadioControl.Frequency = checked(_RadioControl.Frequency - 1000000L);
						}
						else if (KnobControl1.Resolution == ResolutionType.GHz)
						{
							_RadioControl.Frequency = checked(_RadioControl.Frequency - 1000000000L);
						}
						break;
				}
			}
			// Resetting after the switch means the tenth event is consumed whether or not a step
			// was applied.
			if (this.steps >= 10)
			{
				this.steps = 0;
			}
		}

		private void KnobControl1_ResolutionChanged(ResolutionType ResolutionChangedEventHandler)
		{
			this.Label4.Text = "TUNE (" + KnobControl1.Resolution.ToString() + ")";
		}

		private void Button1_MouseHover(Object sender, System.EventArgs e)
		{
			this.ToolTip1.SetToolTip(this.Button1, "Amplitude Modulation");
		}

		private void Button2_MouseHover(Object sender, System.EventArgs e)
		{
			this.ToolTip1.SetToolTip(this.Button2, "Narrow Band Frequency Modulation");
		}

		private void Button8_MouseHover(Object sender, System.EventArgs e)
		{
			this.ToolTip1.SetToolTip(this.Button8, "Wide Band Frequency Modulation");
		}

		private void Button5_MouseHover(Object sender, System.EventArgs e)
		{
			this.ToolTip1.SetToolTip(this.Button5, "Dual Side Band");
		}

		private void Button7_MouseHover(Object sender, System.EventArgs e)
		{
			this.ToolTip1.SetToolTip(this.Button7, "Upper Side Band");
		}

		private void Button3_MouseHover(Object sender, System.EventArgs e)
		{
			this.ToolTip1.SetToolTip(this.Button3, "Lower Side Band");
		}

		private void Button6_MouseHover(Object sender, System.EventArgs e)
		{
			this.ToolTip1.SetToolTip(this.Button6, "Carrier Wave");
		}

		private void Button4_MouseHover(Object sender, System.EventArgs e)
		{
			this.ToolTip1.SetToolTip(this.Button4, "Raw");
		}

		private void Label9_MouseHover(Object sender, System.EventArgs e)
		{
			this.ToolTip1.SetToolTip(this.Label9, "FM Stereo indicator");
		}

		private void Label10_MouseHover(Object sender, System.EventArgs e)
		{
			this.ToolTip1.SetToolTip(this.Label10, "Current filter bandwidth");
		}

		private void Label6_MouseHover(Object sender, System.EventArgs e)
		{
			this.ToolTip1.SetToolTip(this.Label6, "Current frequency shift");
		}

		private void Label8_MouseHover(Object sender, System.EventArgs e)
		{
			this.ToolTip1.SetToolTip(this.Label8, "Frequency shift indicator");
		}

		private void Label11_MouseHover(Object sender, System.EventArgs e)
		{
			this.ToolTip1.SetToolTip(this.Label11, "Squelch level indicator");
		}

		private void Label2_MouseHover(Object sender, System.EventArgs e)
		{
			this.ToolTip1.SetToolTip(this.Label2, "Radio status indicator");
		}

		private void CheckBox3_MouseHover(Object sender, System.EventArgs e)
		{
			this.ToolTip1.SetToolTip(this.CheckBox3, "Radio off/on");
		}

		/// <summary>
		/// Shows the gain in dB, or a muted notice when audio is off.
		/// </summary>
		private void TrackBar1_MouseHover(Object sender, System.EventArgs e)
		{
			if (_RadioControl.AudioIsMuted)
			{
				this.ToolTip1.SetToolTip(this.AudioGainTrackBar, "Audio: Muted");
				return;
			}
			this.ToolTip1.SetToolTip(this.AudioGainTrackBar, "Audio Gain: " + Conversions.ToString(this._RadioControl.AudioGain) + " dB");
		}

		private void BandWidthTrackBar_Scroll(Object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Ignored while SetControls runs, so clamping or range changes are not pushed to the radio
		/// as a new bandwidth.
		/// </summary>
		private void BandWidthTrackBar_ValueChanged(Object sender, System.EventArgs e)
		{
			if (!ParentChanging)
			{
				_RadioControl.FilterBandwidth = BandWidthTrackBar.Value;
			}
		}

		private void Label1_Click(Object sender, System.EventArgs e)
		{
		}

		private void Label1_MouseHover(Object sender, System.EventArgs e)
		{
			this.ToolTip1.SetToolTip(this.Label1, "Currently tuned frequency");
		}

		private void Label3_Click(Object sender, System.EventArgs e)
		{
		}

		private void Label3_MouseHover(Object sender, System.EventArgs e)
		{
			this.ToolTip1.SetToolTip(this.Label3, "Current detector type");
		}

		private void Label9_Click(Object sender, System.EventArgs e)
		{
		}

		private void Button10_MouseHover(Object sender, System.EventArgs e)
		{
			// The step tooltips follow the knob's current resolution, for example "-1 kHz".
			this.ToolTip1.SetToolTip(this.Button10, "-1 " + this.KnobControl1.Resolution.ToString());
		}

		private void CheckBox2_MouseHover(Object sender, System.EventArgs e)
		{
			this.ToolTip1.SetToolTip(this.CheckBox2, "Enable / disable frequency shift");
		}

		private void Button9_MouseHover(Object sender, System.EventArgs e)
		{
			this.ToolTip1.SetToolTip(this.Button9, "-10 " + this.KnobControl1.Resolution.ToString());
		}

		private void Button12_MouseHover(Object sender, System.EventArgs e)
		{
			this.ToolTip1.SetToolTip(this.Button12, "+10 " + this.KnobControl1.Resolution.ToString());
		}

		private void Button11_MouseHover(Object sender, System.EventArgs e)
		{
			this.ToolTip1.SetToolTip(this.Button11, "+1 " + this.KnobControl1.Resolution.ToString());
		}

		private void SquelchTrackBar_MouseHover(Object sender, System.EventArgs e)
		{
			this.ToolTip1.SetToolTip(this.SquelchTrackBar, "Squelch Level: " + _RadioControl.SquelchThreshold.ToString() + "%");
		}

		private void BandWidthTrackBar_MouseHover(Object sender, System.EventArgs e)
		{
			this.ToolTip1.SetToolTip(this.BandWidthTrackBar, "Filter Bandwidth: " + _RadioControl.FilterBandwidth.ToString() + " Hz");
		}

		private void CheckBox1_MouseHover(Object sender, System.EventArgs e)
		{
			this.ToolTip1.SetToolTip(this.CheckBox1, "Enable / disable Squelch");
		}

		/// <summary>
		/// With no mouse button down, the scroll came from the keyboard or wheel and is committed
		/// at once. A scroll during a mouse press only marks the drag, and MouseUp commits it.
		/// </summary>
		private void SquelchTrackBar_Scroll(Object sender, System.EventArgs e)
		{
			if (Control.MouseButtons == MouseButtons.None)
			{
				SquelchChanging = false;
				_RadioControl.SquelchThreshold = SquelchTrackBar.Value;
				return;
			}
			SquelchChanging = true;
		}

		/// <summary>
		/// Stores the resolution as its integer value so Tuner_Knob_Remote_Load can convert it back
		/// to the enum.
		/// </summary>
		private void Tuner_Knob_Remote_Closing(Object sender, System.ComponentModel.CancelEventArgs e)
		{
			My.MySettingsProperty.Settings.RemoteResolution = Conversions.ToString((int)KnobControl1.Resolution);
			My.MySettingsProperty.Settings.Save();
		}
	}
}
