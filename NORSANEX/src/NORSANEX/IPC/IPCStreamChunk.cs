namespace NORSANEX.IPC {

	/// <summary>
	/// One chunk of an IPCStream. The pipe transport sends no streams, so it carries nothing yet.
	/// </summary>
	public class IPCStreamChunk {
	}

}
