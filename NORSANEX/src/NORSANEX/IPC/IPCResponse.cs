/*
 * Holds a server's answer and writes it in binary. The order is the status as an int, a flag, then
 * the error's code and message when the flag is set, then the data through IPCPacket. Write and
 * Read must keep this field order in step.
 */
using System.IO;
using System.Text;

namespace NORSANEX.IPC {

	public class IPCResponse {

		public IPCResponseStatus Status { get; private set; }

		public IPCError Error { get; private set; }

		public object Data { get; private set; }

		public IPCPacketContentType ContentType {
			get { return Data != null ? IPCPacketContentType.Data : IPCPacketContentType.Empty; }
		}

		public string Header {
			get { return "Status: " + Status + ", ContentType: " + ContentType; }
		}

		public static IPCResponse ErrorResponse(IPCErrorCode code, string message) {
			return new IPCResponse { Status = IPCResponseStatus.ERR, Error = new IPCError(code, message) };
		}

		public static IPCResponse AckResponse() {
			return new IPCResponse { Status = IPCResponseStatus.ACK };
		}

		public override string ToString() {
			return "IPCResponse " + Status;
		}

		internal void Write(Stream stream) {
			// leaveOpen is true, so the pipe stays usable after the writer is disposed and the
			// server can still wait on it afterwards.
			using (BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8, true)) {
				writer.Write((int)Status);
				writer.Write(Error != null);
				if (Error != null) {
					writer.Write((int)Error.Code);
					IPCPacket.WriteString(writer, Error.Message);
				}
				IPCPacket.WriteData(writer, Data);
				writer.Flush();
			}
		}

		internal static IPCResponse Read(Stream stream) {
			using (BinaryReader reader = new BinaryReader(stream, Encoding.UTF8, true)) {
				// The cast does not check its value, so a status number with no matching enum
				// member is kept as it is.
				IPCResponse response = new IPCResponse { Status = (IPCResponseStatus)reader.ReadInt32() };
				if (reader.ReadBoolean())
					response.Error = new IPCError((IPCErrorCode)reader.ReadInt32(), IPCPacket.ReadString(reader));
				response.Data = IPCPacket.ReadData(reader);
				return response;
			}
		}

	}

}
