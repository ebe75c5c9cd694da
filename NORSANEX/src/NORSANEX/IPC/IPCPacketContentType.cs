/*
 * What an IPC packet carries: nothing, data, or a stream.
 */
namespace NORSANEX.IPC {

	public enum IPCPacketContentType {

		Empty,

		Data,

		Stream

	}

}
