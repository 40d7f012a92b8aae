/*
 * Saves and loads the list of digital frequency entries as XML in a file beside the program's
 * executable, using the default name unless another is given. Reading a missing file yields an
 * empty list, and loaded entries come back sorted by ascending frequency. Writing replaces the
 * whole file.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace SDRSharp.DSD
{
    public class SettingsPersister
    {
        private readonly string Filename;

        private readonly string _settingsFolder;

        public SettingsPersister() : this("digital_frequencies.xml")
        {
        }

        /// <summary>
        /// The list in another file of the same folder (DSD TCP keeps its own).
        /// </summary>
        public SettingsPersister(string filename)
        {
            Filename = filename;
            _settingsFolder = Path.GetDirectoryName(Application.ExecutablePath);
        }

        public List<DigitalEntry> ReadStoredFrequencies()
        {
            var entries = ReadObject<List<DigitalEntry>>(Filename);
            if (entries == null)
            {
                return new List<DigitalEntry>();
            }

            // Sorting after load keeps callers' view ordered however the file was saved; entries
            // with equal frequencies have no guaranteed order.
            entries.Sort((e1, e2) => e1.Frequency.CompareTo(e2.Frequency));

            return entries;
        }

        public void PersistStoredFrequencies(List<DigitalEntry> entries)
        {
            WriteObject(entries, Filename);
        }

        private T ReadObject<T>(string fileName)
        {
            var filename = Path.Combine(_settingsFolder, fileName);
            if (!File.Exists(filename))
            {
                // For the list type this default is null, which ReadStoredFrequencies turns into
                // an empty list.
                return default(T);
            }

            // FileShare.ReadWrite lets the read proceed while another handle has the file open for
            // writing.
            using (var fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                var serializer = new XmlSerializer(typeof(T));

                return (T)serializer.Deserialize(fs);
            }
        }

        private void WriteObject<T>(T obj, string fileName)
        {
            // FileMode.Create truncates any existing file, so each save fully replaces the
            // previous list.
            using (var fs = new FileStream(Path.Combine(_settingsFolder, fileName), FileMode.Create))
            {
                var serializer = new XmlSerializer(obj.GetType());
                serializer.Serialize(fs, obj);
            }
        }
    }
}
