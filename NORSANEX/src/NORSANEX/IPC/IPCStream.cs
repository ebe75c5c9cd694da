namespace NORSANEX.IPC {
	/// <summary>
	/// Error is passed by ref, so the getter can report a failure and still return a chunk.
	/// </summary>
	public delegate IPCStreamChunk IPCStreamNextChunkGetterDelegate(ref IPCError error);

	/// <summary>
	/// Called with the stream and the current chunk; answers Continue or Abort.
	/// </summary>
	public delegate IPCStreamStatus IPCStreamProgressDelegate(IPCStream dataStream, IPCStreamChunk dataChunk);

	/// <summary>
	/// A stream of IPCStreamChunk. The pipe transport sends no streams, so it carries nothing yet.
	/// </summary>
	public class IPCStream {
	}

}
