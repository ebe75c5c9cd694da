using System.Collections;
using System.Collections.Specialized;
using System.IO;

namespace NORSANEX.IPC {

	/// <summary>
	/// Wire format shared by requests and responses: BinaryWriter fields (strings are UTF-8 with a
	/// length prefix, each after a flag saying whether it is null); data is a kind byte, then a
	/// string or a count of key/value string pairs.
	/// </summary>
	internal static class IPCPacket {

		const byte _NoData = 0;
		const byte _StringData = 1;
		const byte _DictionaryData = 2;

		internal static bool IsSerializable(object data) {
			return data == null || data is string || data is StringDictionary;
		}

		internal static void WriteString(BinaryWriter writer, string value) {
			writer.Write(value != null);
			if (value != null)
				writer.Write(value);
		}

		internal static string ReadString(BinaryReader reader) {
			return reader.ReadBoolean() ? reader.ReadString() : null;
		}

		internal static void WriteData(BinaryWriter writer, object data) {
			if (data is string) {
				writer.Write(_StringData);
				writer.Write((string)data);
			} else if (data is StringDictionary) {
				StringDictionary dictionary = (StringDictionary)data;
				writer.Write(_DictionaryData);
				writer.Write(dictionary.Count);
				foreach (DictionaryEntry entry in dictionary) {
					writer.Write((string)entry.Key);
					WriteString(writer, (string)entry.Value);
				}
			} else {
				writer.Write(_NoData);
			}
		}

		internal static object ReadData(BinaryReader reader) {
			switch (reader.ReadByte()) {
				case _StringData:
					return reader.ReadString();
				case _DictionaryData:
					StringDictionary dictionary = new StringDictionary();
					for (int count = reader.ReadInt32(); count > 0; count--)
						dictionary.Add(reader.ReadString(), ReadString(reader));
					return dictionary;
				default:
					return null;
			}
		}

	}

}
