/*
 * Holds the plugin's two device mapping objects and six integer settings, loading the integers
 * from stored settings on construction. Changes stay in memory until SaveSettings writes the
 * mappings and the integers back.
 */
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.ShuttlePlugin
{
    public class MappingPersister
    {
        private PrimaryDeviceMapping PrimaryMap;
        private SecondaryDeviceMapping SecondaryMap;

        public MappingPersister()
        {
            PrimaryMap = new PrimaryDeviceMapping();
            SecondaryMap = new SecondaryDeviceMapping();

            // The second argument is the default handed to GetIntSetting: 1 for the two custom
            // steps and 0 for the other four values.
            CustomFrequencyStep = Utils.GetIntSetting("ShuttlePlugin.CustomFrequencyStep", 1);
            FrequencyStep = Utils.GetIntSetting("ShuttlePlugin.FrequencyStep", 0);
            CustomFilterStep = Utils.GetIntSetting("ShuttlePlugin.CustomFilterStep", 1);
            FilterStep = Utils.GetIntSetting("ShuttlePlugin.FilterStep", 0);
            PrimaryDevice = Utils.GetIntSetting("ShuttlePlugin.PrimaryDevice", 0);
            SecondaryDevice = Utils.GetIntSetting("ShuttlePlugin.SecondaryDevice", 0);
        }

        /// <summary>
        /// The same instance is returned every time, so edits made through it are written by
        /// SaveSettings.
        /// </summary>
        public PrimaryDeviceMapping PrimaryMapSettings {
            get { return PrimaryMap; }
        }

        public SecondaryDeviceMapping SecondaryMapSettings {
            get { return SecondaryMap; }
        }

        public void SaveSettings() {
            PrimaryMap.Save();
            SecondaryMap.Save();

            // These keys match the ones read in the constructor, so a new MappingPersister loads
            // what was saved here.
            Utils.SaveSetting("ShuttlePlugin.CustomFrequencyStep", CustomFrequencyStep);
            Utils.SaveSetting("ShuttlePlugin.FrequencyStep", FrequencyStep);
            Utils.SaveSetting("ShuttlePlugin.CustomFilterStep", CustomFilterStep);
            Utils.SaveSetting("ShuttlePlugin.FilterStep", FilterStep);
            Utils.SaveSetting("ShuttlePlugin.PrimaryDevice", PrimaryDevice);
            Utils.SaveSetting("ShuttlePlugin.SecondaryDevice", SecondaryDevice);

        }

        
        /// <summary>
        /// Assigning these only changes memory; SaveSettings must run for the value to persist.
        /// </summary>
        public int CustomFrequencyStep { get; set; }

        public int FrequencyStep { get; set; }

        public int CustomFilterStep { get; set; }

        public int FilterStep { get; set; }

        public int PrimaryDevice { get; set; }

        public int SecondaryDevice { get; set; }

    }
}
