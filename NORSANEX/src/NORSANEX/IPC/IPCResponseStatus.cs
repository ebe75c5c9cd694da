/*
 * Response outcome codes: acknowledged, not acknowledged, or error.
 */
namespace NORSANEX.IPC {

	public enum IPCResponseStatus {

		ACK,

		NAK,

		ERR

	}
	
}
