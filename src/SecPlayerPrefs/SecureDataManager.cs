/*
 * Persists one object of type T as XML under a single SecurePlayerPrefs key. The constructor reads
 * the key once and keeps the result in memory. When the key is absent, it falls back to a new T.
 * Save serializes a given object to a UTF-8 XML string and writes it back. Save does not update
 * the loaded object, so Get on the same instance keeps returning what was read at construction,
 * and reading a saved value back needs a new manager.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace SecPlayerPrefs{
	public class SecureDataManager<T> where T : new()
	{
		private T stats;
		private string key;

		//create manager by key name, it will create the default stat if it dont exist
		public SecureDataManager (string filename)
		{
			key = filename;
			stats = Load ();
		}

		public T Get ()
		{
			return stats;
		}

		private T Load ()
		{
			if (!SecurePlayerPrefs.HasKey (key))
				return new T ();

			var xmlString = SecurePlayerPrefs.GetString (key);
			var result = DeserializeObject (xmlString);
			return result;
		}

		public void Save (T stats)
		{
			var xmlString = SerializeObject (stats);

			SecurePlayerPrefs.SetString (key, xmlString);
			SecurePlayerPrefs.Save ();
		}

		private string SerializeObject (System.Object pObject)
		{
			string serializedObject = null;

			var memoryStream = new MemoryStream ();
			var xs = new XmlSerializer (typeof(T));
			var xmlTextWriter = new XmlTextWriter (memoryStream, System.Text.Encoding.UTF8);
			xs.Serialize (xmlTextWriter, pObject);
			serializedObject = UTF8ByteArrayToString (memoryStream.ToArray ());

			return serializedObject;
		}

		private T DeserializeObject (string pXmlizedString)
		{
			var xs = new System.Xml.Serialization.XmlSerializer (typeof(T));
			var memoryStream = new MemoryStream (StringToUTF8ByteArray (pXmlizedString));
			// Prohibiting DTDs and clearing the resolver makes any stored string containing a DTD
			// throw instead of being processed, and no external resources are fetched while
			// reading.
			var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
			using (var reader = XmlReader.Create (memoryStream, settings)) {
				return (T)xs.Deserialize (reader);
			}
		}

		private static string UTF8ByteArrayToString (byte[] characters)
		{
			UTF8Encoding encoding = new UTF8Encoding ();
			string constructedString = encoding.GetString (characters);
			return (constructedString);
		}

		private static byte[] StringToUTF8ByteArray (string pXmlString)
		{
			UTF8Encoding encoding = new UTF8Encoding ();
			Byte[] byteArray = encoding.GetBytes (pXmlString);
			return byteArray;
		}

	}
}
