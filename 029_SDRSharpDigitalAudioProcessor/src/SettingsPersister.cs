/*
 * Saves and loads the list of filter presets as XML in filters.xml beside the application
 * executable, using XmlSerializer in both directions.
 */
using System.IO;
using System.Xml.Serialization;
using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace SDRSharp.DigitalAudioProcessor
{
    public class SettingsPersister
    {
        private const string Filename = "filters.xml";
        private readonly string _settingsFolder;

        public SettingsPersister()
        {
            _settingsFolder = Path.GetDirectoryName(Application.ExecutablePath);
        }

        public List<FilterEntry> ReadStoredFilters()
        {
            var x = ReadObject<List<FilterEntry>>(Filename);
            // A missing file yields an empty list rather than null, so callers can add to the
            // result directly.
            return x != null ? x : new List<FilterEntry>();
        }

        public void PersistStoredFilters(List<FilterEntry> entries)
        {
            WriteObject<List<FilterEntry>>(entries, Filename);
        }
        

        private T ReadObject<T>(string fileName)
        {
            string path = Path.Combine(_settingsFolder, fileName);
            if (File.Exists(path))
            {
                using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    var x = new XmlSerializer(typeof(T));
                    // Malformed XML makes Deserialize throw, and the exception is not caught here.
                    return (T)x.Deserialize(fs);
                }
            }
            return default(T);
        }

        private void WriteObject<T>(T obj, String fileName)
        {
            string path = Path.Combine(_settingsFolder, fileName);
            // FileMode.Create replaces any existing file, so the whole list is rewritten on each
            // save; a null obj throws at GetType.
            using (var fs = new FileStream(path, FileMode.Create))
            {
                var x = new XmlSerializer(obj.GetType());
                x.Serialize(fs, obj);
            }
        }
       
    }
}
