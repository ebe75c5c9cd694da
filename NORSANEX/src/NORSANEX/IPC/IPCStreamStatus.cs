/*
 * Value that a stream progress delegate returns to continue or abort the transfer.
 */
namespace NORSANEX.IPC {

	public enum IPCStreamStatus {

		Continue,
		
		Abort

	}
	
}
