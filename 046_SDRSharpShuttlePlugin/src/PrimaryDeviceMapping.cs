/*
 * Holds one set of assignments from device controls to actions for two layouts: a 17-slot one in
 * the Pro properties and a 7-slot one in the Express properties. It stores them in the settings as
 * integer arrays under two keys. The constructor runs Initialize, which runs Load, so the backing
 * arrays and every property are filled before Save can be called. Load reads each array and casts
 * each slot into its enum property. Save copies the properties back into the same slots and writes
 * both arrays under the same keys, so a later Load returns what was saved.
 */
using SDRSharp.Radio;

namespace SDRSharp.ShuttlePlugin
{
    public class PrimaryDeviceMapping : IMap
    {
        /// <summary>
        /// Backing store for the Pro layout. Slots 0 to 14 hold ProButton0 to ProButton14, slot 15
        /// holds ProJog and slot 16 holds ProShuttle, and Load and Save both depend on this order.
        /// </summary>
        private int[] proSettings;
        /// <summary>
        /// Backing store for the Express layout. Slots 0 to 4 hold ExpressButton4 to
        /// ExpressButton8, slot 5 holds ExpressJog and slot 6 holds ExpressShuttle.
        /// </summary>
        private int[] expressSettings;
        public PrimaryDeviceMapping()
        {
            Initialize();
        }
        #region Properties
        public ButtonMapping ProButton0 { get; set; }
        public ButtonMapping ProButton1 { get; set; }
        public ButtonMapping ProButton2 { get; set; }
        public ButtonMapping ProButton3 { get; set; }
        public ButtonMapping ProButton4 { get; set; }
        public ButtonMapping ProButton5 { get; set; }
        public ButtonMapping ProButton6 { get; set; }
        public ButtonMapping ProButton7 { get; set; }
        public ButtonMapping ProButton8 { get; set; }
        public ButtonMapping ProButton9 { get; set; }
        public ButtonMapping ProButton10 { get; set; }
        public ButtonMapping ProButton11 { get; set; }
        public ButtonMapping ProButton12 { get; set; }
        public ButtonMapping ProButton13 { get; set; }
        public ButtonMapping ProButton14 { get; set; }
        /// <summary>
        /// Declared before ProJog, but in the array the jog value is at slot 15 and the shuttle
        /// value is at slot 16.
        /// </summary>
        public ShuttleMapping ProShuttle { get; set; }
        public JogMapping ProJog { get; set; }

        public ButtonMapping ExpressButton4 { get; set; }
        public ButtonMapping ExpressButton5 { get; set; }
        public ButtonMapping ExpressButton6 { get; set; }
        public ButtonMapping ExpressButton7 { get; set; }
        public ButtonMapping ExpressButton8 { get; set; }
        public ShuttleMapping ExpressShuttle { get; set; }
        public JogMapping ExpressJog { get; set; }

        #endregion
        /// <summary>
        /// Only forwards to Load, so calling it again drops unsaved property changes and rereads
        /// the stored maps.
        /// </summary>
        public void Initialize()
        {
            Load();
        }
        public void Load()
        {
            // The default array has 17 entries to match the Pro slots, and the express default
            // below has 7. A stored array with fewer entries makes the indexing below throw
            // IndexOutOfRangeException.
            proSettings = Utils.GetIntArraySetting("ShuttlePlugin.PrimaryProMap",
                new int[] { 10, 11, 12, 13, 14, 15, 16, 17, 1, 28, 26, 29, 27, 31, 30, 3, 2 });
            expressSettings = Utils.GetIntArraySetting("ShuttlePlugin.PrimaryExpressMap",
                new int[] {  28, 29, 1, 26, 27, 3, 2 });

            // A cast from int to an enum accepts any number, even one that names no member, so
            // such a stored value passes through unchanged.
            ProButton0 = (ButtonMapping)proSettings[0];
            ProButton1 = (ButtonMapping)proSettings[1];
            ProButton2 = (ButtonMapping)proSettings[2];
            ProButton3 = (ButtonMapping)proSettings[3];
            ProButton4 = (ButtonMapping)proSettings[4];
            ProButton5 = (ButtonMapping)proSettings[5];
            ProButton6 = (ButtonMapping)proSettings[6];
            ProButton7 = (ButtonMapping)proSettings[7];
            ProButton8 = (ButtonMapping)proSettings[8];
            ProButton9 = (ButtonMapping)proSettings[9];
            ProButton10 = (ButtonMapping)proSettings[10];
            ProButton11 = (ButtonMapping)proSettings[11];
            ProButton12 = (ButtonMapping)proSettings[12];
            ProButton13 = (ButtonMapping)proSettings[13];
            ProButton14 = (ButtonMapping)proSettings[14];
            ProJog = (JogMapping)proSettings[15];
            ProShuttle = (ShuttleMapping)proSettings[16];

            ExpressButton4 = (ButtonMapping)expressSettings[0];
            ExpressButton5 = (ButtonMapping)expressSettings[1];
            ExpressButton6 = (ButtonMapping)expressSettings[2];
            ExpressButton7 = (ButtonMapping)expressSettings[3];
            ExpressButton8 = (ButtonMapping)expressSettings[4];
            ExpressJog = (JogMapping)expressSettings[5];
            ExpressShuttle = (ShuttleMapping)expressSettings[6];
        }

        /// <summary>
        /// Overwrites the arrays that Load created instead of allocating new ones, so Load must
        /// have run first; the constructor ensures it has.
        /// </summary>
        public void Save()
        {
            proSettings[0] = (int)ProButton0;
            proSettings[1] = (int)ProButton1;
            proSettings[2] = (int)ProButton2;
            proSettings[3] = (int)ProButton3;
            proSettings[4] = (int)ProButton4;
            proSettings[5] = (int)ProButton5;
            proSettings[6] = (int)ProButton6;
            proSettings[7] = (int)ProButton7;
            proSettings[8] = (int)ProButton8;
            proSettings[9] = (int)ProButton9;
            proSettings[10] = (int)ProButton10;
            proSettings[11] = (int)ProButton11;
            proSettings[12] = (int)ProButton12;
            proSettings[13] = (int)ProButton13;
            proSettings[14] = (int)ProButton14;
            // Jog is written before shuttle, which mirrors the slots Load reads from.
            proSettings[15] = (int)ProJog;
            proSettings[16] = (int)ProShuttle;

            expressSettings[0] = (int)ExpressButton4;
            expressSettings[1] = (int)ExpressButton5;
            expressSettings[2] = (int)ExpressButton6;
            expressSettings[3] = (int)ExpressButton7;
            expressSettings[4] = (int)ExpressButton8;
            expressSettings[5] = (int)ExpressJog;
            expressSettings[6] = (int)ExpressShuttle;

            // Uses the same keys that Load reads, so the values written here are the ones the next
            // Load returns.
            Utils.SaveSetting("ShuttlePlugin.PrimaryProMap", Utils.IntArrayToString(proSettings));
            Utils.SaveSetting("ShuttlePlugin.PrimaryExpressMap", Utils.IntArrayToString(expressSettings));
        }
    }
}
