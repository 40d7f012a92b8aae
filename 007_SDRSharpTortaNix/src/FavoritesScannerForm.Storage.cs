/*
 * Builds the favorites list the scanner form works from and saves the form's own files.
 * LoadEntries adds the hard-coded channel table. It then merges custom favorites and deletion keys
 * from the custom XML file and imports the first frequencies.xml found under the application
 * folder, before calling Deduplicate. SaveCustomFavorites writes back every deletion key but only
 * the entries flagged Custom, so built-in and imported entries are rebuilt on each load.
 * LoadScannerState restores window size, settings, per-entry statistics and hit history matched by
 * each entry's Key, so it only has an effect once entries exist. ApplyLoadedControls then pushes
 * the stashed sort and filter into the combo boxes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Media;
using System.Windows.Forms;
using System.Xml;
using NAudio.Wave;
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.TortaNix
{
    internal sealed partial class FavoritesScannerForm : Form
    {
        /// <summary>
        /// Fills entries in a fixed order: hard-coded channels, then custom favorites, then the
        /// imported frequencies.xml, then Deduplicate. LoadCustomFavorites must run before
        /// LoadExisting because it fills deletedKeys, which LoadExisting checks. Swapping the two
        /// calls would let imported frequencies listed as deleted come back.
        /// </summary>
        private void LoadEntries()
        {
            // CB channel centres in MHz. The array index plus one becomes the channel number, so
            // 26.965 is CB 1 and 27.405 is CB 40.
            double[] cbMhz = { 26.965, 26.975, 26.985, 27.005, 27.015, 27.025,
                27.035, 27.055, 27.065, 27.075, 27.085, 27.105,
                27.115, 27.125, 27.135, 27.155, 27.165, 27.175,
                27.185, 27.205, 27.215, 27.225, 27.255, 27.235,
                27.245, 27.265, 27.275, 27.285, 27.295, 27.305,
                27.315, 27.325, 27.335, 27.345, 27.355, 27.365,
                27.375, 27.385, 27.395, 27.405 };
            for (int i = 0; i < cbMhz.Length; i++)
            {
                // Each CB channel is added twice, once per mode, so the 40 frequencies give 80
                // entries. For example, i = 0 gives "CB 1 FM" (NFM) and "CB 1 AM" (AM), both on
                // 26.965 MHz.
                Add("CB 27 MHz", "CB " + (i + 1) + " FM", cbMhz[i], "NFM");
                Add("CB 27 MHz", "CB " + (i + 1) + " AM", cbMhz[i], "AM");
            }
            Add("CB 27 MHz / BLU", "Triple Five – Appel DX 27 MHz", 27.555, "USB");
            // Added straight to entries rather than through Add, with Hz, Bandwidth, StepSize and
            // Custom set explicitly.
            entries.Add(new ScanEntry { Category = "TETRA", Name = "TETRA aéroport", Hz = 425062000L, Mode = "NFM", Bandwidth = 24190, StepSize = 25000, Custom = false });

            // Categories are chosen per line, not per band: CW frequencies go to "CW / Morse"
            // while SSB ones on the same band go to "RA HF / 6 m". In this table SSB uses LSB
            // below 10 MHz and USB on 6 m.
            Add("CW / Morse", "HF CW - limite basse 3.000 MHz", 3.000, "CW");
            Add("CW / Morse", "80 m CW - 3.500 MHz", 3.500, "CW");
            Add("CW / Morse", "80 m CW - 3.520 MHz", 3.520, "CW");
            Add("RA HF / 6 m", "80 m SSB - 3.600 MHz", 3.600, "LSB");
            Add("RA HF / 6 m", "80 m SSB - 3.700 MHz", 3.700, "LSB");
            Add("CW / Morse", "40 m CW - 7.020 MHz", 7.020, "CW");
            Add("RA HF / 6 m", "40 m SSB - 7.100 MHz", 7.100, "LSB");
            Add("CW / Morse", "6 m CW - 50.050 MHz", 50.050, "CW");
            Add("RA HF / 6 m", "6 m SSB - 50.150 MHz", 50.150, "USB");

            // 32 dPMR channels spaced 0.00625 MHz from 446.003125, worked out in double
            // arithmetic. For example, i = 1 gives 446.009375 and i = 31 gives 446.196875 MHz.
            for (int i = 0; i < 32; i++)
                Add("dPMR — 32 canaux", "dPMR " + (i + 1), 446.003125 + i * 0.00625, "NFM");
            // 16 PMR446 channels spaced 0.0125 MHz from 446.00625, ending at 446.19375 MHz for i =
            // 15.
            for (int i = 0; i < 16; i++)
                Add("PMR446", "PMR446 " + (i + 1), 446.00625 + i * 0.0125, "NFM");

            Add("Aviation", "Urgence aéronautique", 121.500, "AM");
            Add("Aviation", "Air-to-air", 123.450, "AM");
            Add("Aviation", "Aéroport / trafic local", 133.125, "AM");

            Add("ISS / ARISS", "ISS voix / SSTV downlink", 145.800, "NFM");
            Add("ISS / ARISS", "ISS APRS packet", 145.825, "NFM");
            Add("ISS / ARISS", "ISS répéteur downlink", 437.800, "NFM");
            Add("ISS / ARISS", "ISS UHF packet", 437.825, "NFM");

            // Belgian repeater table. A call sign can appear on several bands or in both the
            // analogue and digital categories, and some frequencies are shared by two sites, e.g.
            // 145.650 MHz. Digital repeaters also use NFM here.
            Add("Relais RA Belgique - Analogique", "ON0GRC GENT Repeater FM", 51.990000, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0VDS GENT (Zwijnaarde) Repeater FM", 70.362500, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0ABT BEERNEM Repeater FM", 70.387500, "NFM");
            Add("Relais RA Belgique - Numérique", "ON0BAF SINT-TRUIDEN (Saffraanberg) Repeater DMR", 145.587500, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0HC MANAGE (La Hestre) Repeater FM", 145.600000, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0GBN GERAARDSBERGEN Repeater FM", 145.612500, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0HT MONT SAINT AUBERT Repeater FM", 145.625000, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0ZK AVERBODE Repeater FM", 145.637500, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0LG SERAING Repeater FM", 145.650000, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0WV BRUGGE Repeater FM", 145.650000, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0CLR MONTIGNIES-LE-TILLEUL Repeater FM", 145.662500, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0NL PEER Repeater FM", 145.662500, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0BT BRUXELLES/BRUSSEL Repeater FM", 145.675000, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0LTV MANHAY (DOCHAMPS) Repeater FM", 145.687500, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0OV GENT Repeater FM", 145.700000, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0EPL LIEGE Repeater FM", 145.737500, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0KTK LENDELEDE Repeater FM", 145.737500, "NFM");
            Add("Relais RA Belgique - Numérique", "ON0LU SAINT-HUBERT Repeater C4FM", 145.750000, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0FF MOORSLEDE Repeater FM", 145.775000, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0LB TONGEREN (Vreren) Repeater FM", 145.775000, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0CLR MONTIGNIES-LE-TILLEUL Repeater FM", 430.075000, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0WTO VIEUX-GENAPPE Repeater FM", 430.100000, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0KTK LENDELEDE Repeater FM", 430.325000, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0HTT MONT SAINT AUBERT Repeater FM", 430.350000, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0VBT ZELLIK Repeater FM", 430.375000, "NFM");
            Add("Relais RA Belgique - Numérique", "ON0AAR AARSCHOT Repeater DMR", 438.250000, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0APS DENDERMONDE (Appels) Repeater FM", 438.362500, "NFM");
            Add("Relais RA Belgique - Numérique", "ON0GBX GEMBLOUX Repeater DMR", 438.525000, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0BEL ZAVENTEM Repeater FM", 438.650000, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0BEL SCHOTEN Repeater FM", 438.650000, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0GBN GERAARDSBERGEN Repeater FM", 438.700000, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0ONZ KNOKKE-HEIST Repeater FM", 438.725000, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0RBO RAEREN Repeater FM", 438.725000, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0BTS WAVRE Repeater FM", 438.750000, "NFM");
            Add("Relais RA Belgique - Numérique", "ON0ODR OUDENAARDE (Mater) Repeater DMR", 438.812500, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0ZK AVERBODE Repeater FM", 438.825000, "NFM");
            Add("Relais RA Belgique - Numérique", "ON0GAL GALMAARDEN Repeater DMR", 438.837500, "NFM");
            Add("Relais RA Belgique - Numérique", "ON0LLV MANAGE (La Hestre) Repeater DMR", 438.875000, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0LB TONGEREN (Vreren) Repeater FM", 438.900000, "NFM");
            Add("Relais RA Belgique - Numérique", "ON0KB BORNEM Repeater DMR", 438.925000, "NFM");
            Add("Relais RA Belgique - Numérique", "ON0LGE RETINNE Repeater DMR", 438.937500, "NFM");
            Add("Relais RA Belgique - Numérique", "ON0SEA KNOKKE-HEIST Repeater DMR", 438.937500, "NFM");
            Add("Relais RA Belgique - Numérique", "ON0MLB GENK Repeater DMR", 438.962500, "NFM");
            Add("Relais RA Belgique - Numérique", "ON0CF ZOERSEL Repeater DMR", 439.025000, "NFM");
            Add("Relais RA Belgique - Numérique", "ON0DEN DENDERMONDE Repeater DMR", 439.037500, "NFM");
            Add("Relais RA Belgique - Numérique", "ON0BAF SINT-TRUIDEN (Saffraanberg) Repeater DMR", 439.062500, "NFM");
            Add("Relais RA Belgique - Numérique", "ON0GRC GENT Repeater DMR", 439.087500, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0TLO SCHERPENHEUVEL-Z. Repeater FM", 439.100000, "NFM");
            Add("Relais RA Belgique - Numérique", "ON0CPS CHARLEROI Repeater DMR", 439.112500, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0HVL HEUVELLAND (Wijtschate) Repeater FM", 439.125000, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0ODR OUDENAARDE (Mater) Repeater FM", 439.150000, "NFM");
            Add("Relais RA Belgique - Numérique", "ON0LRG CLAVIER (Bois et Borsu) Repeater DMR", 439.162500, "NFM");
            Add("Relais RA Belgique - Numérique", "ON0MSD MOORSLEDE Repeater DMR", 439.187500, "NFM");
            Add("Relais RA Belgique - Numérique", "ON0LUS ATHUS Repeater DMR", 439.237500, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0OST OOSTENDE Repeater FM", 439.300000, "NFM");
            Add("Relais RA Belgique - Numérique", "ON0BE LIERNEUX Repeater DMR", 439.312500, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0CS GEDINNE Repeater FM", 439.325000, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0AN ANTWERPEN Repeater FM", 439.350000, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0FF MOORSLEDE Repeater FM", 439.375000, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0PHI PHILIPPEVILLE Repeater FM", 439.375000, "NFM");
            Add("Relais RA Belgique - Numérique", "ON0OST OOSTENDE Repeater DMR", 439.412500, "NFM");
            Add("Relais RA Belgique - Numérique", "ON0DP BOOM Repeater DMR", 439.462500, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0LG SERAING Repeater FM", 439.475000, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0VTI TIELT Repeater FM", 439.475000, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0NR NAMUR (Wépion) Repeater FM", 439.500000, "NFM");
            Add("Relais RA Belgique - Numérique", "ON0NR NAMUR (Wépion) Repeater DMR", 439.537500, "NFM");
            Add("Relais RA Belgique - Numérique", "ON0WV BRUGGE Repeater DMR", 439.587500, "NFM");
            // The 23 cm repeaters near 1297–1298 MHz end the table.
            Add("Relais RA Belgique - Analogique", "ON0TLO SCHERPENHEUVEL-Z. Repeater FM", 1297.200000, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0ZK AVERBODE Repeater FM", 1298.350000, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0HAS HASSELT Repeater FM", 1298.475000, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0NR NAMUR (Wépion) Repeater FM", 1298.500000, "NFM");
            Add("Relais RA Belgique - Analogique", "ON0VDS GENT (Zwijnaarde) Repeater FM", 1298.700000, "NFM");

            LoadCustomFavorites();
            LoadExisting();
            // Runs last so it sees built-in, custom and imported entries together.
            Deduplicate();
        }

        /// <summary>
        /// Imports frequencies from the first frequencies.xml found under the application folder,
        /// searching subfolders too. Every element in the document is examined. Any element whose
        /// Frequency parses as whole Hz of at least 1,000,000 becomes a non-custom entry, and the
        /// rest are skipped silently. An exception anywhere ends the import but keeps the entries
        /// already added.
        /// </summary>
        private void LoadExisting()
        {
            try
            {
                string sdrLive = AppDomain.CurrentDomain.BaseDirectory;
                // Only existing[0] is used when several files match, and which one comes first
                // depends on the order Directory.GetFiles returns.
                string[] existing = Directory.GetFiles(sdrLive, "frequencies.xml", SearchOption.AllDirectories);
                if (existing.Length == 0) return;
                XmlDocument doc = new XmlDocument();
                // Clearing XmlResolver stops the loader from fetching external DTDs or entities
                // referenced by the file.
                doc.XmlResolver = null;
                doc.Load(existing[0]);
                foreach (XmlNode n in doc.SelectNodes("//*"))
                {
                    string fText = A(n, "Frequency");
                    long hz;
                    // A value under 1,000,000 Hz, or a non-integer such as "145.6", fails this
                    // test and the element is skipped.
                    if (!long.TryParse(fText, out hz) || hz < 1000000L) continue;
                    string name = A(n, "Name");
                    string category = A(n, "GroupName");
                    // Category and mode fall back across alternative attribute names: GroupName
                    // then Group, and DetectorType then Mode then NFM.
                    if (category.Length == 0) category = A(n, "Group");
                    string mode = A(n, "DetectorType");
                    if (mode.Length == 0) mode = A(n, "Mode");
                    if (mode.Length == 0) mode = "NFM";
                    // At exactly 425062500 Hz, an element whose name or category contains "tetra"
                    // in any case is skipped. Other elements on that frequency are kept.
                    if (hz == 425062500L)
                    {
                        bool isTetra = (name ?? string.Empty).IndexOf("tetra", StringComparison.OrdinalIgnoreCase) >= 0 ||
                                       (category ?? string.Empty).IndexOf("tetra", StringComparison.OrdinalIgnoreCase) >= 0;
                        if (isTetra) continue;
                    }
                    // Frequencies within ±1500 Hz of 169.625 MHz or 27.555 MHz get fixed names and
                    // categories; for example, 169,624,000 Hz is 1000 Hz off and is renamed. The
                    // 27.555 MHz match also forces USB. Both run before emptyName is taken, so
                    // renamed entries never get a generated name.
                    if (Math.Abs(hz - 169625000L) <= 1500L) { name = "PDW – Services de secours"; category = "Secours / PDW"; }
                    if (Math.Abs(hz - 27555000L) <= 1500L) { name = "Triple Five – Appel DX 27 MHz"; category = "CB 27 MHz / BLU"; mode = "USB"; }
                    double mhz = hz / 1000000.0;
                    bool emptyName = string.IsNullOrWhiteSpace(name);
                    // A blank category is guessed from frequency and mode. 300 MHz AM gives
                    // "Aviation militaire", and 125 MHz in any mode gives "Aviation". 160 MHz
                    // gives "Marine", while 300 MHz NFM falls through to "Mes fréquences
                    // enregistrées" because the 225–400 MHz rule also requires AM.
                    if (string.IsNullOrWhiteSpace(category))
                    {
                        if (mhz >= 225.0 && mhz <= 400.0 && string.Equals(mode, "AM", StringComparison.OrdinalIgnoreCase)) category = "Aviation militaire";
                        else if (mhz >= 118.0 && mhz <= 137.0) category = "Aviation";
                        else if (mhz >= 156.0 && mhz <= 162.5) category = "Marine";
                        else category = "Mes fréquences enregistrées";
                    }
                    category = NormalizeCategory(category);
                    // For every CW import, this overrides the category found or guessed above.
                    if (string.Equals(mode, "CW", StringComparison.OrdinalIgnoreCase)) category = "CW / Morse";
                    // The key is Hz, a bar and the upper-cased mode, e.g. "145600000|NFM". It uses
                    // the same format LoadCustomFavorites builds, so a key listed in deletedKeys
                    // hides the import.
                    string key = hz + "|" + (mode ?? string.Empty).ToUpperInvariant();
                    if (deletedKeys.Contains(key)) continue;
                    if (emptyName)
                    {
                        // A missing name is generated, e.g. 243 MHz AM becomes "MIL AIR 243.000000
                        // MHz", formatted with the current culture. Any category containing the
                        // letters "mil" also takes this branch.
                        if (category.IndexOf("mil", StringComparison.OrdinalIgnoreCase) >= 0 || (mhz >= 225.0 && mhz <= 400.0 && string.Equals(mode, "AM", StringComparison.OrdinalIgnoreCase))) name = "MIL AIR " + mhz.ToString("0.000000") + " MHz";
                        else if (category.IndexOf("marine", StringComparison.OrdinalIgnoreCase) >= 0 || (mhz >= 156.0 && mhz <= 162.5)) name = "MARINE " + mhz.ToString("0.000000") + " MHz";
                        else name = CategoryVisual.SuggestedName(hz, mode);
                    }
                    // A missing, unparsable or non-positive bandwidth or step falls back to a
                    // default chosen from category, mode and frequency. FilterOrder stays 0 when
                    // absent.
                    int bw = 0; int.TryParse(A(n, "FilterBandwidth"), out bw);
                    if (bw <= 0) bw = DefaultBandwidth(category, mode, hz);
                    int step = 0; int.TryParse(A(n, "StepSize"), out step);
                    if (step <= 0) step = DefaultStep(category, mode, hz);
                    int filterOrder = 0; int.TryParse(A(n, "FilterOrder"), out filterOrder);
                    int squelchThreshold = 0; bool squelchEnabled = false;
                    string squelchThresholdText = A(n, "SquelchThreshold");
                    string squelchEnabledText = A(n, "SquelchEnabled");
                    // A squelch preset counts only when both the threshold and the enabled flag
                    // parse. If the threshold parses but the flag does not, HasSquelchPreset is
                    // false yet the parsed threshold is still stored.
                    bool hasSquelchPreset = int.TryParse(squelchThresholdText, out squelchThreshold)
                                            && bool.TryParse(squelchEnabledText, out squelchEnabled);
                    entries.Add(new ScanEntry { Category = category, Name = name, Hz = hz, Mode = mode, Bandwidth = bw, StepSize = step, FilterOrder = filterOrder, FilterTypeName = A(n, "FilterType"), HasSquelchPreset = hasSquelchPreset, SquelchEnabled = squelchEnabled, SquelchThreshold = squelchThreshold, Custom = false });
                }
            }
            catch { }
        }

        /// <summary>
        /// The file sits in the application base directory. If Path.Combine throws, the bare file
        /// name is returned and resolves against the process's current directory.
        /// </summary>
        private string CustomFavoritesPath()
        {
            try { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "norvetec-favorites.xml"); }
            catch { return "norvetec-favorites.xml"; }
        }

        private string ScannerStatePath()
        {
            try { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "norvetec-scan-state.xml"); }
            catch { return "norvetec-scan-state.xml"; }
        }

        /// <summary>
        /// Reads the custom favorites file in two passes: every Deleted key first, then the Entry
        /// elements. This way an entry whose key is deleted is skipped even if it appears earlier
        /// in the file. Loaded entries get Custom = true, the flag SaveCustomFavorites writes back.
        /// A missing file is not an error, and on a failure the entries and keys read before it are
        /// kept.
        /// </summary>
        private void LoadCustomFavorites()
        {
            try
            {
                string path = CustomFavoritesPath();
                if (!File.Exists(path)) return;
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(path);
                foreach (XmlNode n in doc.SelectNodes("//Deleted"))
                {
                    string key = A(n, "Key");
                    if (!string.IsNullOrWhiteSpace(key)) deletedKeys.Add(key);
                }
                foreach (XmlNode n in doc.SelectNodes("//Entry"))
                {
                    long hz;
                    // Same 1 MHz floor and whole-Hz rule as the import. A blank mode becomes NFM
                    // before the key is built, so the key has the same form as imported keys.
                    if (!long.TryParse(A(n, "Frequency"), out hz) || hz < 1000000L) continue;
                    string mode = A(n, "Mode");
                    if (string.IsNullOrWhiteSpace(mode)) mode = "NFM";
                    string key = hz + "|" + mode.ToUpperInvariant();
                    if (deletedKeys.Contains(key)) continue;
                    string name = A(n, "Name");
                    if (string.IsNullOrWhiteSpace(name)) name = CategoryVisual.SuggestedName(hz, mode);
                    // Unlike the import, no category is guessed here and CW does not force one.
                    // The stored category only goes through NormalizeCategory.
                    string category = NormalizeCategory(A(n, "Category"));
                    if (hz == 425062500L)
                    {
                        bool isTetra = (name ?? string.Empty).IndexOf("tetra", StringComparison.OrdinalIgnoreCase) >= 0 ||
                                       (category ?? string.Empty).IndexOf("tetra", StringComparison.OrdinalIgnoreCase) >= 0;
                        if (isTetra) continue;
                    }
                    // The attribute read here is Bandwidth, the name SaveCustomFavorites writes,
                    // not FilterBandwidth as in frequencies.xml.
                    int bw = 0; int.TryParse(A(n, "Bandwidth"), out bw);
                    if (bw <= 0) bw = DefaultBandwidth(category, mode, hz);
                    int step = 0; int.TryParse(A(n, "StepSize"), out step);
                    if (step <= 0) step = DefaultStep(category, mode, hz);
                    int filterOrder = 0; int.TryParse(A(n, "FilterOrder"), out filterOrder);
                    int squelchThreshold = 0; bool squelchEnabled = false;
                    bool hasSquelchPreset = int.TryParse(A(n, "SquelchThreshold"), out squelchThreshold)
                                            && bool.TryParse(A(n, "SquelchEnabled"), out squelchEnabled);
                    entries.Add(new ScanEntry { Category = category, Name = name, Hz = hz, Mode = mode, Bandwidth = bw, StepSize = step, FilterOrder = filterOrder, FilterTypeName = A(n, "FilterType"), HasSquelchPreset = hasSquelchPreset, SquelchEnabled = squelchEnabled, SquelchThreshold = squelchThreshold, Custom = true });
                }
            }
            catch
            {
                // Keep a copy of the file that could not be read, since the next save rewrites it.
                try
                {
                    string path = CustomFavoritesPath();
                    // The copy overwrites any earlier .bak.
                    if (File.Exists(path)) File.Copy(path, path + ".bak", true);
                }
                catch { }
            }
        }
        /// <summary>
        /// Rebuilds the whole file from memory on each call: every deleted key, then only entries
        /// flagged Custom. Built-in and imported entries are never written and are recreated on the
        /// next load. Optional attributes are written only when set, matching the loader, which
        /// needs both squelch attributes for a preset to count. Any failure is swallowed without
        /// notice.
        /// </summary>
        private void SaveCustomFavorites()
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                XmlElement root = doc.CreateElement("LandeTec");
                doc.AppendChild(root);
                foreach (string key in deletedKeys)
                {
                    XmlElement d = doc.CreateElement("Deleted");
                    d.SetAttribute("Key", key);
                    root.AppendChild(d);
                }
                foreach (ScanEntry e in entries)
                {
                    if (!e.Custom) continue;
                    XmlElement n = doc.CreateElement("Entry");
                    // The category is normalized when saving as well as when loading.
                    n.SetAttribute("Category", NormalizeCategory(e.Category));
                    n.SetAttribute("Name", e.Name ?? string.Empty);
                    n.SetAttribute("Frequency", e.Hz.ToString());
                    n.SetAttribute("Mode", e.Mode ?? "NFM");
                    n.SetAttribute("Bandwidth", e.Bandwidth.ToString());
                    n.SetAttribute("StepSize", e.StepSize.ToString());
                    if (e.FilterOrder > 0) n.SetAttribute("FilterOrder", e.FilterOrder.ToString());
                    if (!string.IsNullOrWhiteSpace(e.FilterTypeName)) n.SetAttribute("FilterType", e.FilterTypeName);
                    if (e.HasSquelchPreset)
                    {
                        n.SetAttribute("SquelchEnabled", e.SquelchEnabled ? "true" : "false");
                        n.SetAttribute("SquelchThreshold", e.SquelchThreshold.ToString());
                    }
                    root.AppendChild(n);
                }
                // Saving replaces whatever file exists at that path.
                doc.Save(CustomFavoritesPath());
            }
            catch { }
        }

        /// <summary>
        /// Restores form settings and per-entry state from the scan-state file. loadingState is
        /// raised for the whole call and cleared in finally, including on early returns and
        /// swallowed exceptions. Entry states are matched against the current entries by Key and
        /// unmatched ones are dropped, so entries must be loaded first. Sort and filter are only
        /// stashed in the combos' Tag for ApplyLoadedControls.
        /// </summary>
        private void LoadScannerState()
        {
            loadingState = true;
            try
            {
                string path = ScannerStatePath();
                if (!File.Exists(path)) return;
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(path);
                XmlElement root = doc.DocumentElement;
                if (root == null) return;
                int w, h;
                if (int.TryParse(root.GetAttribute("Width"), out w) && int.TryParse(root.GetAttribute("Height"), out h))
                {
                    Rectangle wa = Screen.PrimaryScreen == null ? new Rectangle(0, 0, 1024, 768) : Screen.PrimaryScreen.WorkingArea;
                    // Width is clamped between 900 and the working-area width minus 20, and height
                    // between 560 and the working-area height minus 20. A saved 700 × 400 becomes
                    // 900 × 560, and a width of 3000 on a 1920-wide area becomes 1900. On a screen
                    // too small for these minimums, the minimum still wins.
                    Size = new Size(Math.Min(Math.Max(900, w), Math.Max(900, wa.Width - 20)), Math.Min(Math.Max(560, h), Math.Max(560, wa.Height - 20)));
                }
                int rs;
                // Only 2, 5 or 10 seconds are accepted; any other saved value leaves resumeSeconds
                // unchanged.
                if (int.TryParse(root.GetAttribute("ResumeSeconds"), out rs) && (rs == 2 || rs == 5 || rs == 10)) resumeSeconds = rs;
                string ls = root.GetAttribute("Listen");
                if (!string.IsNullOrWhiteSpace(ls)) listenSetting = ls;
                search.Text = root.GetAttribute("Search");
                autoRecord.Checked = string.Equals(root.GetAttribute("AutoRecord"), "true", StringComparison.OrdinalIgnoreCase);
                // The saved selection replaces the current one. The selection is marked explicit
                // whenever the file has a root element, even if it lists no categories.
                selectedCategories.Clear();
                foreach (XmlNode n in doc.SelectNodes("//SelectedCategories/Category"))
                {
                    string c = A(n, "Name");
                    if (!string.IsNullOrWhiteSpace(c)) selectedCategories.Add(NormalizeCategory(c));
                }
                categorySelectionExplicit = true;
                foreach (XmlNode n in doc.SelectNodes("//Thresholds/Category"))
                {
                    string c = NormalizeCategory(A(n, "Name"));
                    double snr;
                    // SNR is parsed with the invariant culture, so "6.5" reads the same on any
                    // locale. A later element for the same normalized category overrides an
                    // earlier one.
                    if (double.TryParse(A(n, "Snr"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out snr))
                        categoryThresholds[c] = snr;
                }
                foreach (XmlNode n in doc.SelectNodes("//Profiles/Profile"))
                {
                    string pName = A(n, "Name");
                    if (string.IsNullOrWhiteSpace(pName)) continue;
                    List<string> cats = new List<string>();
                    foreach (XmlNode c in n.SelectNodes("Category"))
                    {
                        string cn = A(c, "Name");
                        if (!string.IsNullOrWhiteSpace(cn)) cats.Add(NormalizeCategory(cn));
                    }
                    // A repeated profile name replaces the earlier list.
                    customProfiles[pName] = cats;
                }
                // Lookup by entry Key ignores case. If two entries share a key, the later one in
                // entries receives the saved state.
                Dictionary<string, ScanEntry> byKey = new Dictionary<string, ScanEntry>(StringComparer.OrdinalIgnoreCase);
                foreach (ScanEntry e in entries) byKey[e.Key] = e;
                foreach (XmlNode n in doc.SelectNodes("//EntryStates/Entry"))
                {
                    string key = A(n, "Key");
                    ScanEntry e;
                    if (!byKey.TryGetValue(key, out e)) continue;
                    int hc;
                    // LastHeard is stored as DateTime ticks. Zero, negative or out-of-range values
                    // are ignored, the last because the constructor throws inside the small try.
                    if (int.TryParse(A(n, "HeardCount"), out hc)) e.HeardCount = hc;
                    long lh;
                    if (long.TryParse(A(n, "LastHeard"), out lh) && lh > 0L)
                    {
                        try { e.LastHeard = new DateTime(lh); } catch { }
                    }
                    double snr;
                    if (double.TryParse(A(n, "LastSnr"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out snr)) e.LastSnr = snr;
                    // Priority resets to false when the attribute is absent. Checked changes
                    // checkedKeys only on an explicit true or false and otherwise leaves it alone.
                    e.Priority = string.Equals(A(n, "Priority"), "true", StringComparison.OrdinalIgnoreCase);
                    string ck = A(n, "Checked");
                    if (string.Equals(ck, "false", StringComparison.OrdinalIgnoreCase)) checkedKeys.Remove(e.Key);
                    else if (string.Equals(ck, "true", StringComparison.OrdinalIgnoreCase)) checkedKeys.Add(e.Key);
                }
                // A hit needs a parseable Frequency and a Time in ticks. A missing SNR becomes
                // 0.0, and a time out of the DateTime range is dropped by the catch.
                foreach (XmlNode n in doc.SelectNodes("//History/Hit"))
                {
                    long hz;
                    if (!long.TryParse(A(n, "Frequency"), out hz)) continue;
                    long t;
                    if (!long.TryParse(A(n, "Time"), out t)) continue;
                    double snr;
                    if (!double.TryParse(A(n, "Snr"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out snr)) snr = 0.0;
                    try
                    {
                        history.Add(new ScanHistoryItem { Time = new DateTime(t), Hz = hz, Name = A(n, "Name"), Category = NormalizeCategory(A(n, "Category")), Mode = A(n, "Mode"), Snr = snr, IsNew = string.Equals(A(n, "IsNew"), "true", StringComparison.OrdinalIgnoreCase) });
                    }
                    catch { }
                }
                // Sorts newest first, then trims to the 120 most recent hits by removing from the
                // tail.
                history.Sort(delegate(ScanHistoryItem a, ScanHistoryItem b) { return b.Time.CompareTo(a.Time); });
                while (history.Count > 120) history.RemoveAt(history.Count - 1);
                // Tri/filtre appliqués après la création des contrôles.
                string savedSort = root.GetAttribute("Sort");
                string savedFilter = root.GetAttribute("ActiveFilter");
                // Only stashed here; ApplyLoadedControls reads these Tag values and selects the
                // matching items.
                sort.Tag = savedSort;
                activeFilter.Tag = savedFilter;
            }
            catch { }
            finally { loadingState = false; }
        }

        /// <summary>
        /// Pushes the values stashed by LoadScannerState into the combo boxes while loadingState is
        /// raised. RefreshList is called after the finally, so it runs with the flag cleared.
        /// </summary>
        private void ApplyLoadedControls()
        {
            loadingState = true;
            try
            {
                string s = sort.Tag as string;
                // A blank saved value falls back to the default label. An unknown label falls back
                // to index 0 in SetComboText.
                if (string.IsNullOrWhiteSpace(s)) s = "Fréquence";
                SetComboText(sort, s, 0);
                string f = activeFilter.Tag as string;
                if (string.IsNullOrWhiteSpace(f)) f = "Toutes";
                SetComboText(activeFilter, f, 0);
                // Maps seconds to the delay combo's index: 2 → 0, 10 → 2, and 5 or anything else →
                // 1.
                if (resumeSeconds == 2) resumeDelay.SelectedIndex = 0; else if (resumeSeconds == 10) resumeDelay.SelectedIndex = 2; else resumeDelay.SelectedIndex = 1;
                SetComboText(listenDuration, listenSetting, 0);
            }
            finally { loadingState = false; }
            RefreshList();
        }

        /// <summary>
        /// Selects the first item whose ToString equals value, ignoring case. Otherwise it selects
        /// fallback clamped to the item range, e.g. fallback 5 with 3 items gives index 2. An empty
        /// combo is left untouched.
        /// </summary>
        private void SetComboText(ComboBox cb, string value, int fallback)
        {
            for (int i = 0; i < cb.Items.Count; i++)
            {
                if (string.Equals(cb.Items[i].ToString(), value, StringComparison.OrdinalIgnoreCase))
                {
                    cb.SelectedIndex = i;
                    return;
                }
            }
            if (cb.Items.Count > 0) cb.SelectedIndex = Math.Max(0, Math.Min(fallback, cb.Items.Count - 1));
        }
    }
}
