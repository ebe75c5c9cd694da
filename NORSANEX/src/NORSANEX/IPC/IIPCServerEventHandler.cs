/*
 * Server callbacks: OnIPCRequest maps each request to the response to send back, and each stream
 * start returns a per-chunk progress delegate.
 */
namespace NORSANEX.IPC {

	public interface IIPCServerEventHandler {

		void OnIPCServerError(IPCError error);

		IPCResponse OnIPCRequest(IPCRequest request);

		IPCStreamProgressDelegate OnIPCStreamUploadStart(IPCRequest request, IPCResponse response);

		IPCStreamProgressDelegate OnIPCStreamDownloadStart(IPCRequest request, IPCResponse response);

	}

}
