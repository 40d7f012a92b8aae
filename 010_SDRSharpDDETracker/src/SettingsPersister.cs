/*
 * Saves and loads the scheduler entry list as XML with XmlSerializer, in a fixed file next to the
 * executable. Reading gives an empty list instead of null when the file does not exist. Writing
 * replaces the whole file each time.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace SDRSharp.DDETracker
{
    /// <summary>
    /// Simple class to assist the plugin in storing the scheduler
    /// entries between sessions in an XML file.
    /// </summary>
    public class SettingsPersister
    {
        private const string Filename = "DDESchedule.xml";
        private readonly string _settingsFolder;

        /// <summary>
        /// Constructor
        /// The settings file is kept in the folder of the executable.
        /// </summary>
        public SettingsPersister()
        {
            _settingsFolder = Path.GetDirectoryName(Application.ExecutablePath);
        }

        public List<SchedulerEntry> ReadStoredSettings()
        {
            var retVal = ReadObject<List<SchedulerEntry>>(Filename);
            // ReadObject returns null when the file is absent, and this turns that into an empty
            // list.
            return retVal ?? new List<SchedulerEntry>();
        }

        public void PersistStoredSettings(List<SchedulerEntry> entries)
        {
            WriteObject(entries, Filename);
        }

        private T ReadObject<T>(string fileName)
        {
            var settingsFile = Path.Combine(_settingsFolder, fileName);
            // A missing file gives default(T) rather than an exception. Malformed XML still throws
            // from Deserialize.
            if (!File.Exists(settingsFile)) return default(T);

            T retVal;
            // FileShare.ReadWrite lets the file be opened here even while another handle has it
            // open for writing.
            using (var stream = new FileStream(settingsFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                var objSer = new XmlSerializer(typeof(T));
                retVal = (T)objSer.Deserialize(stream);
            }
            return retVal;
        }

        private void WriteObject<T>(T obj, string fileName)
        {
            var settingsFile = Path.Combine(_settingsFolder, fileName);

            // FileMode.Create truncates any existing file, so earlier content is replaced rather
            // than appended to.
            using (var stream = new FileStream(settingsFile, FileMode.Create))
            {
                // The serializer is built from the runtime type of obj. For a
                // List<SchedulerEntry>, this matches the type that ReadObject deserializes.
                var objSer = new XmlSerializer(obj.GetType());
                objSer.Serialize(stream, obj);
            }
        }
    }
}
