/*
 * Builds requests through Create, which returns null and an error for data the pipe cannot carry,
 * and moves them over a stream. Write sends the type as a 32-bit integer, then the query, then the
 * data through IPCPacket, and Read takes the same fields back in that order. Both leave the stream
 * open, so the caller can still use the pipe afterwards.
 */
using System.IO;
using System.Text;

namespace NORSANEX.IPC {

	/// <summary>
	/// Data is null, a string or a StringDictionary: the kinds the pipe carries.
	/// </summary>
	public class IPCRequest {

		public IPCRequestType Type { get; private set; }

		public string Query { get; private set; }

		public object Data { get; private set; }

		IPCRequest(IPCRequestType type, string query, object data) {
			Type = type;
			Query = query;
			Data = data;
		}

		/// <summary>
		/// Returns null and sets error when data is of a kind the pipe cannot carry.
		/// </summary>
		public static IPCRequest CreatePostRequest(string query, object data, out IPCError error) {
			return Create(IPCRequestType.Post, query, data, out error);
		}

		public static IPCRequest Create(IPCRequestType type, string query, object data, out IPCError error) {
			if (!IPCPacket.IsSerializable(data)) {
				// Data is not null here because IsSerializable accepts null, so GetType cannot
				// throw.
				error = new IPCError(IPCErrorCode.IPCPacketErrorDataNotSerializable, "Data of type " + data.GetType() + " cannot be sent");
				return null;
			}
			error = null;
			return new IPCRequest(type, query, data);
		}

		public override string ToString() {
			// For example, a Post request with query q and string data gives "Post q (String)".
			return Type + " " + Query + (Data != null ? " (" + Data.GetType().Name + ")" : "");
		}

		internal void Write(Stream stream) {
			using (BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8, true)) {
				writer.Write((int)Type);
				IPCPacket.WriteString(writer, Query);
				IPCPacket.WriteData(writer, Data);
				writer.Flush();
			}
		}

		internal static IPCRequest Read(Stream stream) {
			using (BinaryReader reader = new BinaryReader(stream, Encoding.UTF8, true)) {
				IPCRequestType type = (IPCRequestType)reader.ReadInt32();
				string query = IPCPacket.ReadString(reader);
				return new IPCRequest(type, query, IPCPacket.ReadData(reader));
			}
		}

	}

}
