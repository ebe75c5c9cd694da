/*
 * Two IPC clients, each bound to one named service connection when constructed. The first posts
 * stop, pause and resume commands whose whole payload is an operation's UUID, sending them with
 * AsyncRequest and passing the caller's handler so it can follow the request's state changes. The
 * second posts mount and unmount commands whose payload is a string dictionary holding a drive
 * letter and, for mounting, an icon path, sent through Request. Neither client acts on replies:
 * errors and responses are only logged, and every stream chunk is answered Continue.
 */
namespace CydaTraAgent.Services
{
    using NORSANEX.IPC;
    using System.Collections.Specialized;

    /// <summary>
    /// Client of the main app's "CydaTraService" endpoint; sends stop, pause and resume requests
    /// for operations, identified by UUID.
    /// </summary>
    public class CydaTraServiceClient : IPCClient
    {
        /// <summary>
        /// The connection is created by service name in the base constructor, so each instance gets
        /// its own.
        /// </summary>
        public CydaTraServiceClient() : base(IPCClientConnection.CreateClientConnection("CydaTraService")) { }

        #region Handling IPC notifications

        public override void OnIPCClientError(IPCRequest request, IPCError error)
        {
            // The null check keeps the log call from throwing when an error comes without a
            // request.
            Logger.Log("Request: " + (request == null ? "(null)" : request.ToString()) + "\nError: " + error);
        }

        /// <summary>
        /// Only logs responses; Data is included when the content type is Data, and stream content
        /// is not written to the log.
        /// </summary>
        public override void OnIPCResponse(IPCRequest request, IPCResponse response)
        {
            if (response.Status == IPCResponseStatus.ERR)
            {
                // Error responses log the error in place of the body.
                Logger.Log(response + "\n" + response.Header + "\nError: " + response.Error);
            }
            else
            {
                Logger.Log(response + "\n"
					+ response.Header
					+ (response.ContentType == IPCPacketContentType.Data ? "\nData\n>" + response.Data + "<" : "")
				);
            }
        }

        #endregion

        #region IPCStream delegates

        public override IPCStreamProgressDelegate OnIPCStreamUploadStart(IPCRequest request, IPCResponse response)
        {
            // Streams are not used by these clients; every chunk is answered Continue.
            return delegate(IPCStream dataStream, IPCStreamChunk dataChunk)
            {
                return IPCStreamStatus.Continue;
            };
        }

        public override IPCStreamProgressDelegate OnIPCStreamDownloadStart(IPCRequest request, IPCResponse response)
        {
            return delegate(IPCStream dataStream, IPCStreamChunk dataChunk)
            {
                return IPCStreamStatus.Continue;
            };
        }

        #endregion
        
        #region Callers

        public void SendOperationStopRequest(NORSANEX.Operation operation, System.Action<IPCRequestState> stateChangehandler)
        {
            IPCError error = null;
            // The query names the command and the UUID is the body; the handler sees each state
            // change of the asynchronous request.
            IPCRequest request = IPCRequest.CreatePostRequest("OperationStop", operation.UUID, out error);
            AsyncRequest(request, stateChangehandler);
        }

        public void SendOperationPauseRequest(NORSANEX.Operation operation, System.Action<IPCRequestState> stateChangehandler)
        {
            IPCError error = null;
            // Same shape as the stop request; only the query differs.
            IPCRequest request = IPCRequest.CreatePostRequest("OperationPause", operation.UUID, out error);
            AsyncRequest(request, stateChangehandler);
        }

        public void SendOperationResumeRequest(NORSANEX.Operation operation, System.Action<IPCRequestState> stateChangehandler)
        {
            IPCError error = null;
            // Same shape again, with the "OperationResume" query.
            IPCRequest request = IPCRequest.CreatePostRequest("OperationResume", operation.UUID, out error);
            AsyncRequest(request, stateChangehandler);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// True when at least one process named "cydaTra" exists; the match is on process name
        /// only.
        /// </summary>
        bool _IsCydaTraRunning()
        {
            // GetProcessesByName returns an empty array, not null, when nothing matches, so
            // testing the length is enough.
            System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcessesByName("cydaTra");
            return (processes.Length > 0);
        }

        #endregion

    }

    /// <summary>
    /// Client of the "CydaTraAgentMountingService" endpoint, which mounts and unmounts drives on
    /// request.
    /// </summary>
    public class MountingServiceClient : IPCClient
	{
		/// <summary>
		/// Bound to the mounting endpoint rather than the main app's service.
		/// </summary>
		public MountingServiceClient() : base(IPCClientConnection.CreateClientConnection("CydaTraAgentMountingService")) { }
		
		#region Handling IPC notifications

		public override void OnIPCClientError(IPCRequest request, IPCError error)
		{
			// Same null-safe logging as the other client.
			Logger.Log("Request: " + (request == null ? "(null)" : request.ToString()) + "\nError: " + error);
		}

		public override void OnIPCResponse(IPCRequest request, IPCResponse response)
		{
			// Responses are logged exactly as in the other client and have no other effect.
			if (response.Status == IPCResponseStatus.ERR)
			{
				Logger.Log(response + "\n" + response.Header + "\nError: " + response.Error);
			}
			else
			{
				Logger.Log(response + "\n"
					+ response.Header
					+ (response.ContentType == IPCPacketContentType.Data ? "\nData\n>" + response.Data + "<" : "")
				);
			}
		}
		
		#endregion
		
		#region IPCStream delegates
		
		public override IPCStreamProgressDelegate OnIPCStreamUploadStart(IPCRequest request, IPCResponse response)
		{
			return delegate(IPCStream dataStream, IPCStreamChunk dataChunk)
			{
				return IPCStreamStatus.Continue;
			};
		}
		
		public override IPCStreamProgressDelegate OnIPCStreamDownloadStart(IPCRequest request, IPCResponse response)
		{
			return delegate(IPCStream dataStream, IPCStreamChunk dataChunk)
			{
				return IPCStreamStatus.Continue;
			};
		}
		
		#endregion
		
		#region Callers
		
		public void MountingRequest(string driveLetter, string iconPath) {
			IPCError err = null;
			// Both values travel as entries of a StringDictionary, whose keys are
			// case-insensitive; any reply from Request is discarded.
			Request(IPCRequest.CreatePostRequest("Mounting", new StringDictionary { { "DriveLetter", driveLetter }, { "IconPath", iconPath } }, out err));
		}
		
		public void UnmountingRequest(string driveLetter) {
			IPCError err = null;
			// Unmounting sends only the drive letter.
			Request(IPCRequest.CreatePostRequest("Unmounting", new StringDictionary { { "DriveLetter", driveLetter } }, out err));        
		}

		#endregion
	}
}
