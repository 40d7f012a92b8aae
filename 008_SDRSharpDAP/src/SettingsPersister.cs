/*
 * Saves the list of InvertorEntry records as XML in the executable's folder and loads it back.
 * Reading returns the entries sorted by Frequency, or an empty list if the file does not exist.
 * Writing replaces the whole file, and both paths go through generic XmlSerializer helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

namespace SDRSharp.DAP
{
	public class SettingsPersister
	{
		private const string Filename = "inverted_frequencies.xml";
		private readonly string _settingsFolder;

		public SettingsPersister()
		{
			_settingsFolder = Path.GetDirectoryName(Application.ExecutablePath);
		}

		#region Public

		public List<InvertorEntry> ReadStoredFrequencies()
		{
			List<InvertorEntry> entries = ReadObject<List<InvertorEntry>>(Filename);
			if (entries != null)
			{
				entries.Sort((e1, e2) => e1.Frequency.CompareTo(e2.Frequency));
				return entries;
			}
			return new List<InvertorEntry>();
		}

		public void PersistStoredFrequencies(List<InvertorEntry> entries)
		{
			WriteObject(entries, Filename);
		}
		#endregion

		private T ReadObject<T>(string fileName)
		{
			string filenameWithPath = Path.Combine(_settingsFolder, fileName);
			if (File.Exists(filenameWithPath))
			{
				// FileShare.ReadWrite lets the file open even while another handle has it open for
				// reading or writing.
				using (FileStream stream = new FileStream(filenameWithPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				{
					var serializer = new XmlSerializer(typeof(T));
					// Because DTDs are ignored and there is no resolver, declarations are skipped
					// and no external resources are fetched. Malformed XML throws out of
					// Deserialize to the caller.
					var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
					using (XmlReader reader = XmlReader.Create(stream, readerSettings))
					{
						return (T)serializer.Deserialize(reader);
					}
				}
			}
			return default(T);
		}

		private void WriteObject<T>(T obj, string fileName)
		{
			string filenameWithPath = Path.Combine(_settingsFolder, fileName);
			// FileMode.Create truncates an existing file, so the earlier list is replaced rather
			// than appended to.
			using (FileStream stream = new FileStream(filenameWithPath, FileMode.Create))
			{
				var serializer =  new XmlSerializer(obj.GetType());
				serializer.Serialize(stream, obj);
			}
		}
	}
}
