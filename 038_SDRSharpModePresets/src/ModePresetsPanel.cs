/*
 * Builds a grid of preset buttons that apply stored radio settings to the host through
 * ISharpControl, and can paint a summary of the current mode onto the spectrum analyzer. The
 * constructor loads presets and layout options, and Load builds the grid with GenerateTable. A
 * left click runs SetSDRSharpSettings. A right click opens the preset dialog through
 * SetButtonPreset, which may rebuild the grid and then saves everything with StoreSettings.
 * UItimer_Tick copies preset names onto button captions, matching each button by the number in its
 * name, so editing the dictionary is enough to update the labels. _presets is the shared state: it
 * is keyed by preset number and read by the click, timer and save paths.
 */
using SDRSharp.Common;
using SDRSharp.Radio;
using SDRSharp.Radio.PortAudio;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SDRSharp.ModePresets;
using SDRSharp.PanView;

namespace SDRSharp.ModePresets
{
    public partial class ModePresetsPanel : UserControl
    {
        private const int MaxElementsPerPreset = 17;

        /// <summary>
        /// Host interface used to read and write every radio setting, to watch ThemeIsDark changes
        /// and to hook spectrum painting.
        /// </summary>
        private ISharpControl _control;
        private SettingsPersister _settingsPersister;
        /// <summary>
        /// Only a transfer buffer for the persister: it is filled just before a read or write and
        /// cleared straight after.
        /// </summary>
        private List<SDRSharpSettings> _savedPresets = new List<SDRSharpSettings>();
        private bool _showInfoOnSpectrum = false;
        public Boolean IsTelerikSDRSharp { get; set; }
        /// <summary>
        /// Number of the button last clicked, set before either the apply or the edit path runs.
        /// </summary>
        public Int32 CurrentPreset { get; set; }
        /// <summary>
        /// Raised by code outside this class to ask SetButtonPreset for a grid rebuild even when
        /// the row and column counts did not change.
        /// </summary>
        public Boolean UpdatedButtonUi { get; set; }
        private bool _isTelerikSDRSharp = false;

        /// <summary>
        /// Preset storage keyed by preset number, where 1 is the top-left button. Buttons whose
        /// number has no key show an empty caption and beep when clicked.
        /// </summary>
        public Dictionary<int, SDRSharpSettings> Presets
        {
            get
            {
                return _presets;
            }
            set
            {
                _presets = value;
            }
        }

        private Dictionary<int, SDRSharpSettings> _presets = new Dictionary<int, SDRSharpSettings>();

        /// <summary>
        /// Layout and look settings. Their defaults match the constructor's fallbacks, and the
        /// constructor overwrites them from saved settings.
        /// </summary>
        private int _numberPresetRows = 2;
        private int _numberPresetColumns = 4;
        private int _buttonHeight = 26;
        private Font _buttonFont = new Font("Microsoft Sans Serif", 8.25F);
        /// <summary>
        /// Gives a flat border of 1 pixel when true and 0 when false; GenerateTable reads it as it
        /// builds the buttons.
        /// </summary>
        private bool _useButtonBorder = true;
        /// <summary>
        /// Colours copied onto buttons at creation. ChangeColors swaps them for dark or light
        /// values.
        /// </summary>
        private Color _foreColor = SystemColors.ControlText;
        private Color _backColor = SystemColors.Control;

        public string PluginVersion { get { return "Mode Presets - v" + this.ProductVersion; } }

        public long CurrentVFO { get { return _control.Frequency; } }

        public long CurrentVFOCenter { get { return _control.CenterFrequency; } }

        /// <summary>
        /// The order matters here. InitializeComponent must run before anything touches the
        /// designer controls, and the font and spectrum options are read before
        /// ConfigureOutToPanView uses _showInfoOnSpectrum.
        /// </summary>
        public ModePresetsPanel(ISharpControl control)
        {
            InitializeComponent();

            _control = control;

            _control.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedHandler);

            CurrentPreset = 0;

            // Looks the property up by reflection, so the same build works with hosts that lack
            // it. When it is found, colour following and a free column count are turned on.
            if (_control.GetType().GetProperty("ThemeIsDark") != null)
            {
                _isTelerikSDRSharp = true;
                IsTelerikSDRSharp = true;
            }

            _settingsPersister = new SettingsPersister();
            _savedPresets = _settingsPersister.ReadStoredPresets();
            // If the stored list holds two entries with the same presetNumber, only the first one
            // is kept.
            _presets = PresetsDeserializer(_savedPresets);
            _savedPresets.Clear();

            _numberPresetRows = Utils.GetIntSetting("ModePresets.NumberPresetRows", 2);
            _numberPresetColumns = Utils.GetIntSetting("ModePresets.NumberPresetColumns", 4);
            _buttonHeight = Utils.GetIntSetting("ModePresets.ButtonHeight", 26);
            _useButtonBorder = Utils.GetBooleanSetting("ModePresets.UseButtonBorder", true);

            var fontName = Utils.GetStringSetting("ModePresets.Font", "Microsoft Sans Serif");
            var fontSize = Utils.GetDoubleSetting("ModePresets.FontSize", 8.25);
            var fontStyle = Utils.GetIntSetting("ModePresets.FontStyle", 0);

            // A size outside 6 to 24 points falls back to 8.25. A style value outside 0 to 1
            // becomes 1, which in the FontStyle enum is Bold.
            if (fontSize < 6 || fontSize > 24)
            {
                fontSize = 8.25;
            }
            if (fontStyle < 0 || fontStyle > 1)
                fontStyle = 1;

            // A font family name that cannot be built throws here, and the fixed default font is
            // used in its place.
            try
            {
                FontFamily fmFont = new FontFamily(fontName);
                _buttonFont = new Font(fmFont, (float)fontSize, (FontStyle)fontStyle);
            }
            catch (Exception)
            {
                _buttonFont = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular);
            }

            _showInfoOnSpectrum = Utils.GetBooleanSetting("ModePresets.ShowInfoOnSpectrum", false);

            ConfigureOutToPanView();
        }


        /// <summary>
        /// Writes the layout and font options every time. A string setting stores the family name,
        /// the size is stored as a float, and the style is stored as its integer flag value.
        /// </summary>
        public void StoreSettings()
        {
            Utils.SaveSetting("ModePresets.NumberPresetRows", _numberPresetRows);
            Utils.SaveSetting("ModePresets.NumberPresetColumns", _numberPresetColumns);
            Utils.SaveSetting("ModePresets.ButtonHeight", _buttonHeight);
            Utils.SaveSetting("ModePresets.UseButtonBorder", UseButtonBorder);
            Utils.SaveSetting("ModePresets.Font", _buttonFont.FontFamily.Name.ToString());
            Utils.SaveSetting("ModePresets.FontSize", _buttonFont.Size);
            Utils.SaveSetting("ModePresets.FontStyle", (int)_buttonFont.Style);
            Utils.SaveSetting("ModePresets.ShowInfoOnSpectrum", _showInfoOnSpectrum);

            // An empty dictionary skips PersistStored entirely, so only a non-empty set of presets
            // is written.
            if (_presets.Count > 0)
            {
                _savedPresets = PresetsSerializer(_presets);
                _settingsPersister.PersistStored(_savedPresets);
                _savedPresets.Clear();
            }
        }

        public int NumberPresetRows
        {
            get
            {
                return _numberPresetRows;
            }
            set
            {
                _numberPresetRows = value;
            }
        }

        public int NumberPresetColumns
        {
            get
            {
                return _numberPresetColumns;
            }
            set
            {
                _numberPresetColumns = value;
            }
        }

        public int ButtonHeight
        {
            get
            {
                return _buttonHeight;
            }
            set
            {
                _buttonHeight = value;
            }
        }

        public bool UseButtonBorder
        {
            get
            {
                return _useButtonBorder;
            }
            set
            {
                _useButtonBorder = value;
            }
        }

        public Font ButtonFont
        {
            get
            {
                return _buttonFont;
            }
            set
            {
                _buttonFont = value;
            }
        }

        /// <summary>
        /// Unlike the other setters, this one takes effect at once by re-hooking or unhooking the
        /// spectrum painter.
        /// </summary>
        public bool ShowInfoOnSpectrum
        {
            get
            {
                return _showInfoOnSpectrum;
            }
            set
            {
                _showInfoOnSpectrum = value;
                ConfigureOutToPanView();
            }
        }

        /// <summary>
        /// Rebuilds every button from scratch. It runs from Load and after a dialog changes the
        /// layout. Any handlers and colours on the old buttons are lost with them.
        /// </summary>
        private void GenerateTable(int columnCount, int rowCount)
        {
            // Without ThemeIsDark support the grid is held at 4 columns, and the stored field is
            // overwritten too, so the forced value is what gets saved.
            if (!_isTelerikSDRSharp)
            {
                _numberPresetColumns = 4;
                columnCount = 4;
            }

            tableLayoutPanel1.SuspendLayout();
            float width = 100.0f / (float)columnCount;
            int originalWidth = tableLayoutPanel1.Width;

            // Splits the table width, less its own margins, across the columns and then subtracts
            // one more margin pair. With a width of 211 and margins of 3, that is (211-6)/4 = 51,
            // then 51-6 = 45 pixels.
            int buttonWidth = (((tableLayoutPanel1.Width - (tableLayoutPanel1.Margin.Left + tableLayoutPanel1.Margin.Right))/columnCount) - (tableLayoutPanel1.Margin.Left + tableLayoutPanel1.Margin.Right));
            int buttonHeight = _buttonHeight;

            tableLayoutPanel1.Controls.Clear();
            tableLayoutPanel1.ColumnStyles.Clear();
            tableLayoutPanel1.RowStyles.Clear();

            tableLayoutPanel1.ColumnCount = columnCount;
            tableLayoutPanel1.RowCount = rowCount;
            // Each row takes the button height plus top and bottom margins. For 2 rows of 26 with
            // margins of 3, that is 2*(26+6) = 64.
            tableLayoutPanel1.Height = (rowCount * (buttonHeight + tableLayoutPanel1.Margin.Top + tableLayoutPanel1.Margin.Bottom));
            // The width is captured before the rebuild and restored here, so the column math above
            // and the final table width agree.
            tableLayoutPanel1.Width = originalWidth;
            tableLayoutPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            for (int c = 0; c < columnCount; ++c)
            {
                tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, width));

                for (int r = 0; r < rowCount; ++r)
                {
                    // Numbers run row by row even though the loop fills column by column. With 4
                    // columns, row 1, column 2 gives 1*4+2+1 = 7. That number is the dictionary
                    // key.
                    var presetNum = (r * columnCount) + c + 1;
                    var btn = new Button();
                    btn.Name = "preset" + presetNum.ToString() + "Button";
                    btn.Text = "";
                    btn.FlatStyle = FlatStyle.Flat;
                    btn.Width = buttonWidth;
                    btn.Height = buttonHeight;
                    btn.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

                    btn.ForeColor = _foreColor;
                    btn.BackColor = _backColor;

                    btn.FlatAppearance.BorderSize = _useButtonBorder? 1:0;
                    btn.FlatAppearance.MouseOverBackColor = (Color.Gray);
                    btn.FlatAppearance.MouseDownBackColor = _backColor;
                    btn.Font = _buttonFont;
                    // MouseUp is used because it also reports the right button, which
                    // Common_MouseUp uses to tell edit apart from apply.
                    btn.MouseUp += new MouseEventHandler(this.Common_MouseUp);

                    tableLayoutPanel1.Controls.Add(btn, c, r);
                }
            }

            // In hosts without ThemeIsDark the panel height follows the table, with 30 extra
            // pixels below it.
            if (!_isTelerikSDRSharp)
            {
                this.Height = (tableLayoutPanel1.Height + 30);
            }

            tableLayoutPanel1.ResumeLayout();
        }

        /// <summary>
        /// Only runs in ThemeIsDark hosts, and only once the panel and its form are shown with a
        /// non-zero size, because sampling an unshown control gives no useful colour.
        /// </summary>
        public void ChangeColors()
        {
            if (!_isTelerikSDRSharp)
            {
                return;
            }
            int i = 0;
            if (this.ParentForm == null || !this.ParentForm.Visible || !this.Visible || this.Width == 0 || this.Height == 0)
            {
                return;
            }
            try
            {
              // i records how far the method got, so the alert can show the stage that failed.
              i = 1;
              var bgColor = GetBgColor(0, 0);
              i = 2;

              // A sampled brightness below 0.5 counts as a dark theme. The panel then uses light
              // grey text on the sampled background; otherwise it uses the system control colours.
              if (bgColor.GetBrightness() < 0.5)
              {
               _foreColor = Color.Gainsboro;
               _backColor = bgColor;
               } else
               {
                _foreColor = SystemColors.ControlText;
                _backColor = SystemColors.Control;
               }

                // Only the panel and the table are recoloured here. Buttons pick up _foreColor and
                // _backColor when GenerateTable creates them.
                i = 3;
                this.BackColor = _backColor;
                tableLayoutPanel1.ForeColor = _foreColor;
                tableLayoutPanel1.BackColor = _backColor;


            }
            catch (Exception ex)
            {
               MessageBox.Show("ModePresets: Looks like there is a problem figuring out the plug-in colors ["+ i + "]\n\n " + ex.Message, "ALERT", MessageBoxButtons.OK);
            }

        }


        /// <summary>
        /// Renders the control into a 1x1 bitmap at (x, y) and reads that pixel. A point outside
        /// the control's size returns Black, which ChangeColors treats as dark.
        /// </summary>
        private Color GetBgColor(int x, int y)
        {
            int oneColor = 1;
            if (this.Width < (x+oneColor) || this.Height < (y + oneColor))
            {
                return Color.Black;
            }
            var bm = new Bitmap(oneColor, oneColor);
            this.DrawToBitmap(bm, new Rectangle(x, y, oneColor, oneColor));
            var color = bm.GetPixel(0, 0);
            return color;
        }

        #region button options

        /// <summary>
        /// Applies each setting whose Use flag is set, in a fixed order. The detector goes first
        /// because the squelch, stereo, CW shift and AGC steps test the detector that is active
        /// after it.
        /// </summary>
        private void SetSDRSharpSettings(int butNum)
        {
            // A missing key and a preset with an empty Name are both refused with a short beep,
            // and nothing is changed.
            if (_presets.Count == 0 || !_presets.ContainsKey(butNum))
            {
                Console.Beep(1200, 50);
                return;
            }
            if (_presets[butNum].Name == "")
            {
                Console.Beep(1200, 50);
                return;
            }
            // An exception in any step stops the remaining steps. The settings already applied
            // stay in place.
            try
            {
                if (_presets[butNum].UseDetector)
                {
                  _control.DetectorType = (DetectorType)_presets[butNum].Detector;
                }

                if (_presets[butNum].UseFilterBandwidth)
                {
                  _control.FilterBandwidth = _presets[butNum].FilterBandwidth;
                }

                if (_presets[butNum].UseFilterOrder)
                {
                  _control.FilterOrder = _presets[butNum].FilterOrder;
                }

                if (_presets[butNum].UseSquelch)
                {
                  // Squelch is touched only for NFM and AM, or for WFM when the host supports
                  // ThemeIsDark. The threshold is written only when the preset turns squelch on.
                  if ((_isTelerikSDRSharp && _control.DetectorType == DetectorType.WFM) || _control.DetectorType == DetectorType.NFM || _control.DetectorType == DetectorType.AM)
                  {
                    _control.SquelchEnabled = _presets[butNum].SquelchEnable;
                    if (_presets[butNum].SquelchEnable)
                    {
                      _control.SquelchThreshold = _presets[butNum].SquelchThreshold;
                    }
                  }
                }

                if (_presets[butNum].UseStepSize)
                {
                  _control.StepSize = _presets[butNum].Stepsize;
                }

                if (_presets[butNum].UseFrequency)
                {
                  if (_control.SourceIsTunable)
                  {
                    // With FrequencyAsCenter the centre moves first and the VFO is then set to the
                    // same value, so the signal ends up centred.
                    if (_presets[butNum].FrequencyAsCenter)
                    {
                      _control.CenterFrequency = _presets[butNum].Frequency;
                    }
                    _control.Frequency = _presets[butNum].Frequency;
                  }
                  else
                  {
                    // For a source that cannot be tuned, the VFO moves only within the displayed
                    // band. With a centre of 100,000,000 and a width of 200,000, the range is
                    // 99,900,000 to 100,100,000, so 100,050,000 is applied and 100,200,000 is
                    // ignored.
                    int width = _control.RFDisplayBandwidth;
                    long low = _control.CenterFrequency - (width / 2);
                    long high = _control.CenterFrequency + (width / 2);
                    if (_presets[butNum].Frequency >= low && _presets[butNum].Frequency <= high)
                    {
                      _control.Frequency = _presets[butNum].Frequency;
                    }
                  }
                }

                if (_presets[butNum].UseSnap)
                {
                  _control.SnapToGrid = _presets[butNum].SnapEnabled;
                }

                //Stereo
                if (_presets[butNum].UseFmStereo && _control.DetectorType == DetectorType.WFM)
                {
                  // FM stereo applies only while the detector is WFM.
                  _control.FmStereo = _presets[butNum].FmStereoEnabled;
                }

                //CWShift
                if (_presets[butNum].UseCwShift && _control.DetectorType == DetectorType.CW)
                {
                  // CW shift applies only while the detector is CW.
                  _control.CWShift = _presets[butNum].CwShift;
                }

                //AGC
                if (_presets[butNum].UseAgc && _control.DetectorType != DetectorType.WFM && _control.DetectorType != DetectorType.RAW)
                {
                  // The AGC block writes all five AGC values together, and is skipped for the WFM
                  // and RAW detectors.
                  _control.UseAgc = _presets[butNum].AgcEnabled;
                  _control.AgcHang = _presets[butNum].AgcHang;
                  _control.AgcThreshold = _presets[butNum].AgcThreshold;
                  _control.AgcDecay = _presets[butNum].AgcDecay;
                  _control.AgcSlope = _presets[butNum].AgcSlope;
                }
                //Zoom
                if (_presets[butNum].UseZoom)
                {
                  _control.Zoom = _presets[butNum].Zoom;
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show("Looks like one of the preset SDR# options is broke\n\n Error at Preset #: " + butNum + "\n\n " + ex.Message, "Mode Presets", MessageBoxButtons.OK);
            }

        }


        /// <summary>
        /// The butNum argument is not read. The dialog gets the whole panel, and CurrentPreset
        /// already holds the clicked number when it opens.
        /// </summary>
        private void SetButtonPreset(int butNum)
        {
            // Snapshots the layout before the dialog opens, so a change made through this panel's
            // public properties can be spotted afterwards.
            var rowCount = _numberPresetRows;
            var columnCount = _numberPresetColumns;

            var setPresetDialog = new OpenSetPresetDialog(this);
            if (setPresetDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            // The grid is rebuilt only after OK, and only if the row count, the column count or
            // UpdatedButtonUi changed. The flag is then reset so the next edit starts clean.
            if (rowCount != _numberPresetRows ||
              columnCount != _numberPresetColumns ||
              UpdatedButtonUi)
            {
                GenerateTable(_numberPresetColumns, _numberPresetRows);
                UpdatedButtonUi = false;
            }
            // Saves straight after every accepted edit, not only when the plugin closes.
            StoreSettings();
        }
        #endregion

        #region Compression
        /// <summary>
        /// Deserialize the list into the dictionary
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private Dictionary<int, SDRSharpSettings> PresetsDeserializer(List<SDRSharpSettings> list)
        {
            // Builds the lookup from the stored list. Entries with the numbers 3, 3 and 5 become
            // keys 3 and 5, and the first 3 wins.
            if (list.Count == 0)
            {
                return new Dictionary<int, SDRSharpSettings>();
            }

            var dict = new Dictionary<int, SDRSharpSettings>();
            foreach (var entry in list)
            {
                if (!dict.ContainsKey(entry.presetNumber))
                {
                    dict.Add(entry.presetNumber, entry);
                }
            }
            return dict;
        }

        /// <summary>
        /// Serializes the dictionary into the list
        /// </summary>
        /// <param name="dict"></param>
        /// <returns></returns>
        private List<SDRSharpSettings> PresetsSerializer(Dictionary<int, SDRSharpSettings> dict)
        {
            // Flattens the dictionary into a list for the persister. Each entry keeps its own
            // presetNumber, so the keys can be rebuilt when the list is read back.
            if (dict.Count == 0)
            {
                return new List<SDRSharpSettings>();
            }
            var list = new List<SDRSharpSettings>();
            foreach (var entry in dict)
            {
                list.Add(entry.Value);
            }
            return list;
        }
        #endregion

        #region Event Routines

        /// <summary>
        /// Recolours the panel when the host reports a theme change; all other property changes are
        /// ignored.
        /// </summary>
        private void PropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            string str = e.PropertyName;
            if (str == "ThemeIsDark")
            {
                ChangeColors();
            }
        }

        private void Common_MouseUp(object sender, MouseEventArgs e)
        {
            // Reads the preset number out of the button name that GenerateTable gave it, so
            // "preset7Button" maps to key 7.
            var result = Regex.Match((sender as Button).Name, @"preset([0-9]+)Button", RegexOptions.IgnoreCase);
            //see if btn name is from plugin
            if (result.Success)
            {
                var presetId = Convert.ToInt32(result.Groups[1].Value);
                if (presetId != -1)
                {
                    CurrentPreset = presetId;
                    // A right click opens the editor. Any other button applies the preset.
                    if (e.Button == MouseButtons.Right)
                    {
                        SetButtonPreset(CurrentPreset);
                    }
                    else
                    {
                        SetSDRSharpSettings(CurrentPreset);
                    }
                }
            }
        }

        /// <summary>
        /// Colours are chosen before the grid is built, so the new buttons take the current
        /// colours.
        /// </summary>
        private void ModePresetsPanel_Load(object sender, EventArgs e)
        {
            ChangeColors();
            if (this.Visible) { GenerateTable(_numberPresetColumns, _numberPresetRows); }
        }

        /// <summary>
        /// Re-samples the theme each time visibility changes, because ChangeColors does nothing
        /// while the panel is hidden.
        /// </summary>
        private void ModePresetsPanel_VisibleChanged(object sender, EventArgs e)
        {
            ChangeColors();
        }

        /// <summary>
        /// Runs on the timer that InitializeComponent enables. Captions are written only when they
        /// differ, which avoids repainting on every tick.
        /// </summary>
        private void UItimer_Tick(object sender, EventArgs e)
        {
            if(tableLayoutPanel1 == null)
            {
                return;
            }
            foreach (Control ctl in tableLayoutPanel1.Controls)
            {
                if (ctl is Button)
                {
                    if (ctl.Name.Contains("preset"))
                    {
                        var btn = ctl as Button;
                        // Uses the same name pattern as Common_MouseUp, so captions and clicks
                        // always resolve to the same key.
                        var result = Regex.Match(btn.Name, @"preset([0-9]+)Button", RegexOptions.IgnoreCase);
                            if (result.Success)
                            {
                                var presetId = Convert.ToInt32(result.Groups[1].Value);
                                if (presetId != -1)
                                {
                                    if (_presets.ContainsKey(presetId))
                                    {
                                        if (btn.Text != _presets[presetId].Name)
                                        {
                                            btn.Text = _presets[presetId].Name;
                                        }
                                    }
                                    else
                                    {
                                        // A button with no preset is blanked, so removing a
                                        // dictionary entry also clears its caption.
                                        if (btn.Text != "")
                                        {
                                            btn.Text = "";
                                        }
                                    }
                                }
                            }
        }
                }
            }
        }

        #endregion


        /// <summary>
        /// Formats a frequency in hertz through Utils, for the spectrum overlay text.
        /// </summary>
        public static string GetFrequencyDisplay(long frequency, bool isRange = false)
        {
            return Utils.GetFrequencyDisplay(frequency, isRange);
        }

        /// <summary>
        /// Unsubscribing first means repeated calls never add a second handler. The handler is then
        /// added again only when the overlay is enabled.
        /// </summary>
        private void ConfigureOutToPanView()
        {
          this._control.SpectrumAnalyzerCustomPaint -= new CustomPaintEventHandler(this.CustomPaint);

          if (!_showInfoOnSpectrum)
          {
            return;
          }

          this._control.SpectrumAnalyzerCustomPaint += new CustomPaintEventHandler(this.CustomPaint);
        }


        /// <summary>
        /// Paints a one-line mode summary near the top right of the spectrum analyzer. It draws
        /// nothing while the analyzer is hidden or the radio is stopped.
        /// </summary>
        private void CustomPaint(object sender, CustomPaintEventArgs e)
        {
          SpectrumAnalyzer SA = (SpectrumAnalyzer)sender;
          Graphics graphics = e.Graphics;
          if (!SA.Visible || !_control.IsPlaying)
          {
            return;
          }
          using (Font font = new Font("Lucida Console", 8f))
          {
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(150, Color.Black)))
            {
              using (SolidBrush brush2 = new SolidBrush(Color.FromArgb(255, Color.White)))
              {
                using (StringFormat format = new StringFormat(StringFormat.GenericTypographic))
                {
                  Point point = new Point();
                  // Builds the bracket part from whichever of squelch, snap and AGC are on.
                  // Squelch at 50 with AGC gives " (SQ:50, AGC)", while snap alone gives " (Snap)"
                  // once the trailing ", " is trimmed.
                  string detectorDesc = (_control.SquelchEnabled?"SQ:" + _control.SquelchThreshold + ", ":"");
                  detectorDesc += _control.SnapToGrid ? "Snap, " : "";
                  detectorDesc += _control.UseAgc ? "AGC" : "";
                  detectorDesc = detectorDesc.TrimEnd(new char[] { ',', ' ' });
                  if (detectorDesc != "")
                  {
                    detectorDesc = " (" + detectorDesc + ")";
                  }
        
                  string text = _control.DetectorType.ToString() + " - BW: " + GetFrequencyDisplay(_control.FilterBandwidth) + " - Step: " + GetFrequencyDisplay(_control.StepSize) + detectorDesc;
                
                  // The measurement wraps at the analyzer width, so the size matches what
                  // DrawString will lay out with the same format.
                  SizeF ef = graphics.MeasureString(text, font, SA.Width, format);
                  // Right-aligns the text 0x1e pixels in from the analyzer's right edge, 10 pixels
                  // from the top.
                  point.X = SA.Width - 0x1e - ((int)ef.Width);
                  point.Y = 10;
                  // A translucent black box, padded by 1 to 2 pixels around the text, keeps the
                  // white text readable over the trace.
                  graphics.FillRectangle(brush, (float)(point.X - 1), (float)(point.Y - 2), ef.Width + 2f, ef.Height + 4f);
                  graphics.DrawString(text, font, brush2, point, format);
                }
              }
            }
          }
        }

    /// <summary>
    /// Keeps the table as wide as the panel minus its margins, so GenerateTable's width math
    /// follows resizes.
    /// </summary>
    private void ModePresetsPanel_Resize(object sender, EventArgs e)
        {
            tableLayoutPanel1.Width = this.Width - this.Margin.Left - this.Margin.Right;
        }

        /// <summary>
        /// On each paint, forces the table back to no docking with top, left and right anchors, the
        /// same anchors GenerateTable sets.
        /// </summary>
        private void ModePresetsPanel_Paint(object sender, PaintEventArgs e)
        {
            if(tableLayoutPanel1.Dock != DockStyle.None)
            {
                tableLayoutPanel1.Dock = DockStyle.None;
            }
            if(tableLayoutPanel1.Anchor != (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right))
            {
                tableLayoutPanel1.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            }
        }
    }
}
