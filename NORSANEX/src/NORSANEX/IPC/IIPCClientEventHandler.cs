/*
 * Client callbacks for errors and responses; the two stream-start methods return a progress
 * delegate whose IPCStreamStatus result continues or aborts the transfer for each chunk.
 */
namespace NORSANEX.IPC {

	public interface IIPCClientEventHandler {

		void OnIPCClientError(IPCRequest request, IPCError error);

		void OnIPCResponse(IPCRequest request, IPCResponse response);

		IPCStreamProgressDelegate OnIPCStreamUploadStart(IPCRequest request, IPCResponse response);

		IPCStreamProgressDelegate OnIPCStreamDownloadStart(IPCRequest request, IPCResponse response);

	}

}
