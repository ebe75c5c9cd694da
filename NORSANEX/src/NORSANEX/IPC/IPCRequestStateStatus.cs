/*
 * Lifecycle states of an IPC request, from connecting through transfers to the failure and error
 * outcomes.
 */
namespace NORSANEX.IPC {

	public enum IPCRequestStateStatus {
		
		Undefined,

		Connecting,

		ConnectionFailed,

		RequestSent,

		RequestAccepted,

		RequestRefused,

		UplaodInProgress,

		DownloadInProgress,

		ClientError,

		ErrorResponse

	}

}
