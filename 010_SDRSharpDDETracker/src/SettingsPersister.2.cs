/*
 * Loads and saves the scheduler entry list as XML in a fixed file in the application executable's
 * folder. Reading gives an empty list when the file is missing, and saving replaces the whole
 * file.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Forms;

namespace SDRSharp.DDETracker
{
	public class SettingsPersister
	{
		const string Filename = "DDESchedule.xml";
		readonly string _settingsFolder;

		public SettingsPersister()
		{
			// Set once here, so every read and write uses the executable's directory.
			_settingsFolder = Path.GetDirectoryName(Application.ExecutablePath);
		}

		public List<SchedulerEntry> ReadStoredSettings()
		{
			var settings = ReadObject<List<SchedulerEntry>>(Filename);
			if(settings == null) return new List<SchedulerEntry>();
			return settings;
		}

		public void PersistStoredSettings(List<SchedulerEntry> entries)
		{
			WriteObject(entries, Filename);
		}

		private T ReadObject<T>(string fileName)
		{
			var path = Path.Combine(_settingsFolder,fileName);
			// A missing file gives null for the list type, which ReadStoredSettings turns into an
			// empty list.
			if(!File.Exists(path)) return default(T);
			T result;
			// FileShare.ReadWrite allows opening even while another handle has the file open for
			// writing.
			using (var stream = new FileStream(path,FileMode.Open,FileAccess.Read,FileShare.ReadWrite))
			{
				var serialiser = new XmlSerializer(typeof(T));
				result = (T) serialiser.Deserialize(stream);
			}
			return result;
		}

		private void WriteObject<T>(T obj, string fileName)
		{
			var path = Path.Combine(_settingsFolder,fileName);
			// FileMode.Create truncates any existing file before the new XML is written.
			using (var stream = new FileStream(path,FileMode.Create))
			{
				var serialiser = new XmlSerializer(obj.GetType());
				serialiser.Serialize(stream, obj);
			}
		}
	}
}
