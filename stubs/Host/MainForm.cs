// Stand-in for the host program's main window: the radio's basic controls, the spectrum, the
// plug-ins' panels in tabs and the front-end's settings panel.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.PanView;
using SDRSharp.Radio;

namespace SDRSharp.Host
{
    public class MainForm : Form
    {
        private readonly SharpControl _control = new SharpControl();
        private readonly IList<string> _pluginFilters;
        private List<ISharpPlugin> _plugins = new List<ISharpPlugin>();
        private TabPage _sourcePage;
        private IConfigurationPanelProvider _sourcePanel;
        private readonly FlowLayoutPanel _toolbar = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
        private readonly TabControl _tabs = new TabControl { Dock = DockStyle.Left, Width = 340 };
        private readonly SpectrumAnalyzer _analyzer = new SpectrumAnalyzer { Dock = DockStyle.Fill, Name = "spectrumAnalyzer" };
        private readonly Panel _centerPanel = new Panel { Dock = DockStyle.Fill, Name = "centerPanel" };
        private readonly Button _playButton = new Button { Text = "Start", Name = "playStopButton" };
        private readonly FrequencyEdit _frequency = new FrequencyEdit { Maximum = 10000000000, Width = 110, Increment = 1000, Name = "vfoFrequencyEdit" };
        private readonly NumericUpDown _center = new NumericUpDown { Maximum = 10000000000, Width = 110, Increment = 1000 };
        private readonly ComboBox _detector = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 70 };
        private readonly NumericUpDown _bandwidth = new NumericUpDown { Maximum = 300000, Width = 80, Increment = 100 };
        private readonly TrackBar _gain = new TrackBar { Maximum = 60, Width = 100, TickStyle = TickStyle.None };
        private bool _updating;

        /// <summary>
        /// The frequency box, with the value it shows as the Frequency that plug-ins read (007).
        /// </summary>
        private class FrequencyEdit : NumericUpDown
        {
            public long Frequency => (long)Value;
        }

        public MainForm(IList<string> pluginFilters, string sourceFilter, string iqFile)
        {
            Text = "SDR host";
            Width = 1100;
            Height = 700;
            _detector.Items.AddRange(Enum.GetNames(typeof(DetectorType)));
            _toolbar.Controls.AddRange(new Control[]
            {
                _playButton, Label("Frequency"), _frequency, Label("Center"), _center, Label("Mode"), _detector,
                Label("Bandwidth"), _bandwidth, Label("Gain"), _gain
            });
            _centerPanel.Controls.Add(_analyzer);
            Controls.Add(_centerPanel);
            Controls.Add(_tabs);
            Controls.Add(_toolbar);
            _control.AttachAnalyzer(_analyzer);
            _control.FrontControlHost = DockFrontControl;
            _control.PropertyChanged += (s, e) => ShowStateLater();
            _playButton.Click += (s, e) => Toggle();
            _frequency.ValueChanged += (s, e) => Apply(() => _control.Frequency = (long)_frequency.Value);
            _center.ValueChanged += (s, e) => Apply(() => _control.CenterFrequency = (long)_center.Value);
            _detector.SelectedIndexChanged += (s, e) => Apply(() => _control.DetectorType = (DetectorType)Enum.Parse(typeof(DetectorType), (string)_detector.SelectedItem));
            _bandwidth.ValueChanged += (s, e) => Apply(() => _control.FilterBandwidth = (int)_bandwidth.Value);
            _gain.ValueChanged += (s, e) => Apply(() => _control.AudioGain = _gain.Value);

            var folder = AppDomain.CurrentDomain.BaseDirectory;
            OpenSource(folder, iqFile != null ? "WAVFileIO" : sourceFilter, iqFile);
            _pluginFilters = pluginFilters;
            ShowState();
        }

        /// <summary>
        /// The source's panel and the plug-ins come in once the window is open, so a plug-in
        /// finds it first in Application.OpenForms during Initialize (a source panel that is a
        /// Form is listed there once shown).
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            var sourceGui = _sourcePanel?.Gui;
            if (sourceGui != null)
            {
                sourceGui.Dock = DockStyle.Top;
                _sourcePage.Controls.Add(sourceGui);
            }
            _plugins = PluginLoader.LoadPlugins(AppDomain.CurrentDomain.BaseDirectory, _control, _pluginFilters, (name, ex) => Console.Error.WriteLine("Plug-in " + name + " failed: " + ex));
            foreach (var plugin in _plugins)
            {
                AddTab(plugin.DisplayName, plugin.Gui);
            }
            // Every panel loads with the window (its Load runs when its tab is first shown), as
            // where the host shows all panels at once.
            foreach (TabPage page in _tabs.TabPages)
            {
                _tabs.SelectedTab = page;
            }
            _tabs.SelectedIndex = 0;
            ShowState();
        }

        public SharpControl Control => _control;

        private static Label Label(string text)
        {
            return new Label { Text = text, AutoSize = true, Padding = new Padding(0, 6, 0, 0) };
        }

        private void OpenSource(string folder, string filter, string iqFile)
        {
            var types = PluginLoader.FindSources(folder, filter);
            if (types.Count == 0)
            {
                return;
            }
            var source = PluginLoader.Create<IFrontendController>(types[0]);
            try
            {
                _control.OpenSource(source, iqFile == null ? null : Path.GetFullPath(iqFile));
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Source " + types[0].Name + " failed to open: " + e.Message);
            }
            _control.SourceName = types[0].Name;
            if (source is ISampleRateChangeSource rateSource)
            {
                rateSource.SampleRateChanged += (s, e) => ShowStateLater();
            }
            _sourcePage = AddTab("Source", null);
            _sourcePanel = source as IConfigurationPanelProvider;
        }

        private TabPage AddTab(string title, Control gui)
        {
            var page = new TabPage(title) { AutoScroll = true };
            if (gui != null)
            {
                gui.Dock = DockStyle.Top;
                page.Controls.Add(gui);
            }
            _tabs.TabPages.Add(page);
            return page;
        }

        private void DockFrontControl(UserControl control, PluginPosition position)
        {
            if (position == PluginPosition.ToolBar)
            {
                _toolbar.Controls.Add(control);
                return;
            }
            control.Dock = position == PluginPosition.Top ? DockStyle.Top : position == PluginPosition.Bottom ? DockStyle.Bottom : position == PluginPosition.Left ? DockStyle.Left : DockStyle.Right;
            _centerPanel.Controls.Add(control);
            control.BringToFront();
            _analyzer.BringToFront();
        }

        private void Toggle()
        {
            try
            {
                if (_control.IsPlaying)
                {
                    _control.StopRadio();
                }
                else
                {
                    _control.StartRadio();
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(this, e.Message, Text);
            }
        }

        private void Apply(Action action)
        {
            if (!_updating)
            {
                action();
            }
        }

        private void ShowStateLater()
        {
            if (IsHandleCreated)
            {
                BeginInvoke(new Action(ShowState));
            }
        }

        /// <summary>
        /// Shows the control's state in the window's controls and the spectrum.
        /// </summary>
        private void ShowState()
        {
            _updating = true;
            _playButton.Text = _control.IsPlaying ? "Stop" : "Start";
            _frequency.Value = Math.Max(0, _control.Frequency);
            _center.Value = Math.Max(0, _control.CenterFrequency);
            _detector.SelectedItem = _control.DetectorType.ToString();
            _bandwidth.Value = Math.Max(0, Math.Min(_bandwidth.Maximum, _control.FilterBandwidth));
            _gain.Value = Math.Max(0, Math.Min(_gain.Maximum, _control.AudioGain));
            _analyzer.Frequency = _control.Frequency;
            _analyzer.CenterFrequency = _control.CenterFrequency;
            _analyzer.FilterBandwidth = _control.FilterBandwidth;
            _analyzer.SpectrumWidth = Math.Max(1, _control.RFBandwidth);
            _analyzer.BandType = _control.DetectorType == DetectorType.USB ? BandType.Upper : _control.DetectorType == DetectorType.LSB ? BandType.Lower : BandType.Center;
            _analyzer.Invalidate();
            _updating = false;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            _control.StopRadio();
            _control.Source?.Close();
            foreach (var plugin in _plugins)
            {
                try
                {
                    (plugin as ISupportSettings)?.SaveSettings();
                    plugin.Close();
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("Plug-in " + plugin.DisplayName + " failed to close: " + ex.Message);
                }
            }
            base.OnFormClosing(e);
        }
    }
}
