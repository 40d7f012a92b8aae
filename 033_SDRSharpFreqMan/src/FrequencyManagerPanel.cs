using System.Drawing;
using System.Windows.Forms;

namespace SDRSharp.FreqMan
{
    /// <summary>
    /// The frequency manager's panel, as far as its options dialog (DialogConfigure) reads and
    /// writes it: the options it holds and its version text. The rest of the manager is not in
    /// the folder.
    /// </summary>
    public class FrequencyManagerPanel : UserControl
    {
        public FrequencyManagerPanel()
        {
            TextFont = Font;
        }

        public bool EnableOutToPanView { get; set; }

        public bool ToSpectrumOrWaterfall { get; set; } = true;

        public Font TextFont { get; set; }

        /// <summary>
        /// Rows of the frequency table; the dialog offers 5 to 50.
        /// </summary>
        public int RowsNumber { get; set; } = 5;

        public bool TrackingFrequency { get; set; }

        public bool TrackingOnlyCurrentGroup { get; set; }

        /// <summary>
        /// Index into the dialog's positions: 0 plugin panel, 1 up, 2 down, 3 left, 4 right.
        /// </summary>
        public int ManagerPluginPosition { get; set; }

        public bool ShowOnlyActive { get; set; }

        public bool ShowCurrentGroup { get; set; }

        public bool IgnoreShift { get; set; }

        public bool SetSquelchOnScan { get; set; }

        public bool AutoHideScrollbar { get; set; }

        public bool UseGenericThemeColours { get; set; }

        public string PluginVersion
        {
            get { return "FreqMan v" + GetType().Assembly.GetName().Version; }
        }
    }
}
