/*
 * Saves and loads the list of mode presets as XML in one fixed file beside the running executable.
 * ReadStoredPresets deserializes it through ReadObject, and PersistStored serializes through
 * WriteObject; both resolve the path against the folder fixed in the constructor.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace SDRSharp.ModePresets
{
    /// <summary>
    /// Saving and loading of  extra settings using xml files.
    /// The files are stored with the SDR Sharp executable.
    /// </summary>
    public class SettingsPersister
    {
        #region Members

        private const string FilenameSavedPresets = "mode_presets.xml";

        private readonly string _settingsFolder;

        #endregion

        #region Public methods

        public SettingsPersister()
        {
            // Computed once, so every read and write by this instance uses the same directory.
            _settingsFolder = Path.GetDirectoryName(Application.ExecutablePath);
        }

        public void PersistStored(List<SDRSharpSettings> presets)
        {
            WriteObject(presets, FilenameSavedPresets);
        }

        public List<SDRSharpSettings> ReadStoredPresets()
        {
            var retVal = ReadObject<List<SDRSharpSettings>>(FilenameSavedPresets);
            // ReadObject returns null when the file is absent, so callers get an empty list
            // instead.
            return retVal ?? new List<SDRSharpSettings>();
        }

        #endregion

        #region Private methods

        private T ReadObject<T>(string fileName)
        {
            var filename = Path.Combine(_settingsFolder, fileName);
            T retVal;
            if (File.Exists(filename))
            {
                // FileShare.ReadWrite allows opening even while another handle is writing the
                // file.
                using (var tin = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    var serializer = new XmlSerializer(typeof(T));
                    retVal = (T)serializer.Deserialize(tin);
                }
                return retVal;
            }
            return default(T);
        }

        private void WriteObject<T>(T obj, string fileName)
        {
            var filename = Path.Combine(_settingsFolder, fileName);
            // FileMode.Create truncates any existing file, so the saved list fully replaces the
            // previous one.
            using (var tout = new FileStream(filename, FileMode.Create))
            {
                var serializer = new XmlSerializer(obj.GetType());
                serializer.Serialize(tout, obj);
            }
        }

        #endregion
    }
}
