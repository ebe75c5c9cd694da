/*
 * Direction of an IPC stream transfer: undefined, upstream or downstream.
 */
namespace NORSANEX.IPC {

	public enum IPCStreamDirection {

		Undefined,

		UpStream,

		DownStream

	}

}
