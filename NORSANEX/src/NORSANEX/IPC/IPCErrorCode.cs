/*
 * IPC error codes built as family | detail: the 0xF00 bits pick a family, such as 0x500 for
 * sockets, and the low byte numbers the error inside that family. Masking with IPCErrorFamilyMask
 * recovers the family; for example IPCSocketErrorStreamChunkWrite is 0x509, and 0x509 & 0xF00 =
 * 0x500. Each family value has a zero low byte, so it masks to itself.
 */
namespace NORSANEX.IPC {

	public enum IPCErrorCode {

		// +++ Generic Errors +++

		IPCErrorSuccess = 0,

		/// <summary>
		/// Has no family bits, so masking it with 0xF00 gives 0, the same as IPCErrorSuccess.
		/// </summary>
		IPCErrorInvalidCode = 0xff,

		/// <summary>
		/// Keeps only the third hex digit, so up to fifteen families fit; the families declared
		/// here run from 0x100 to 0xB00.
		/// </summary>
		IPCErrorFamilyMask = 0xF00,

		IPCGeneralErrorFamily = 0x100,

		/// <summary>
		/// Detail numbers start at 1 within each family; here 0x1 gives 0x101, which stays distinct
		/// from the bare family value 0x100.
		/// </summary>
		IPCGeneralErrorUnknown = IPCGeneralErrorFamily | 0x1,

		IPCGeneralErrorNotImplemented = IPCGeneralErrorFamily | 0x2,

		IPCGeneralErrorFileNotFound = IPCGeneralErrorFamily | 0x3,

		IPCGeneralErrorException = IPCGeneralErrorFamily | 0x4,

		// +++ IPCPacket Errors +++

		IPCPacketErrorFamily = 0x200,

		IPCPacketErrorDataNotSerializable = IPCPacketErrorFamily | 0x1,

		IPCPacketErrorStreamIsNull = IPCPacketErrorFamily | 0x2,

		IPCPacketErrorUnexpectedDataType = IPCPacketErrorFamily | 0x3,

		// +++ IPCRequest Errors +++

		IPCRequestErrorFamily = 0x300,

		IPCRequestErrorUnknown = IPCRequestErrorFamily | 0x1,

		IPCRequestErrorIncomplete = IPCRequestErrorFamily | 0x2,

		IPCRequestErrorBadFormat = IPCRequestErrorFamily | 0x3,

		IPCRequestErrorInvalid = IPCRequestErrorFamily | 0x4,

		// +++ IPCResponse Errors +++

		IPCResponseErrorFamily = 0x400,
		
		IPCResponseErrorIncomplete = IPCResponseErrorFamily | 0x1,

		// +++ IPCSocket Errors +++

		IPCSocketErrorFamily = 0x500,

		/// <summary>
		/// Socket family codes run from 0x501 to 0x509.
		/// </summary>
		IPCSocketErrorConfiguration = IPCSocketErrorFamily | 0x1,

		IPCSocketErrorPipeNotConnected = IPCSocketErrorFamily | 0x2,

		IPCSocketErrorPacketNotSerializable = IPCSocketErrorFamily | 0x3,

		IPCSocketErrorSerialization = IPCSocketErrorFamily | 0x4,

		IPCSocketErrorCommunication = IPCSocketErrorFamily | 0x5,

		IPCSocketErrorStreamNullOwner = IPCSocketErrorFamily | 0x6,

		IPCSocketErrorStreamAlreadyAquired = IPCSocketErrorFamily | 0x7,

		IPCSocketErrorStreamChunkRead = IPCSocketErrorFamily | 0x8,

		IPCSocketErrorStreamChunkWrite = IPCSocketErrorFamily | 0x9,

		// +++ IPCStream Errors +++

		IPCStreamErrorFamily = 0x600,

		IPCStreamErrorConfiguration = IPCStreamErrorFamily | 0x1,

		IPCStreamErrorRead = IPCStreamErrorFamily | 0x2,

		IPCStreamErrorFileNotFound = IPCStreamErrorFamily | 0x3,

		IPCStreamErrorException = IPCStreamErrorFamily | 0x4,

		// +++ IPCServerConnection Errors +++

		IPCServerConnectionErrorFamily = 0x700,

		IPCServerConnectionErrorConfiguration = IPCServerConnectionErrorFamily | 0x1,

		IPCServerConnectionErrorOperationRefused = IPCServerConnectionErrorFamily | 0x2,

		IPCServerConnectionErrorStart = IPCServerConnectionErrorFamily | 0x3,

		IPCServerConnectionErrorInternal = IPCServerConnectionErrorFamily | 0x4,

		IPCServerConnectionErrorReadRequest = IPCServerConnectionErrorFamily | 0x5,

		IPCServerConnectionErrorSendResponse = IPCServerConnectionErrorFamily | 0x6,

		IPCServerConnectionErrorCommunication = IPCServerConnectionErrorFamily | 0x7,

		// +++ IPCServerWorker Errors +++

		IPCServerWorkerErrorFamily = 0x800,

		/// <summary>
		/// The worker family has a single code, 0x801.
		/// </summary>
		IPCServerWorkerError = IPCServerWorkerErrorFamily | 0x1,

		// +++ IPCClientConnection Errors +++

		IPCClientConnectionErrorFamily = 0x900,

		/// <summary>
		/// Client connection codes run from 0x901 to 0x908, the largest family here.
		/// </summary>
		IPCClientConnectionErrorInvalidPipe = IPCClientConnectionErrorFamily | 0x1,

		IPCClientConnectionErrorConnection = IPCClientConnectionErrorFamily | 0x2,

		IPCClientConnectionErrorServerUnreachable = IPCClientConnectionErrorFamily | 0x3,

		IPCClientConnectionErrorServerBusy = IPCClientConnectionErrorFamily | 0x4,

		IPCClientConnectionErrorAlreadyConnected = IPCClientConnectionErrorFamily | 0x5,

		IPCClientConnectionErrorNullRequest = IPCClientConnectionErrorFamily | 0x6,

		IPCClientConnectionErrorRequestInProgress = IPCClientConnectionErrorFamily | 0x7,

		IPCClientConnectionErrorCommunication = IPCClientConnectionErrorFamily | 0x8,

		// +++ IPCServerProtocol Errors +++

		IPCServerProtocolErrorFamily = 0xA00,

		IPCServerProtocolError = IPCServerProtocolErrorFamily | 0x1,

		IPCServerProtocolErrorException = IPCServerProtocolErrorFamily | 0x2,

		// +++ IPCClientProtocol Errors +++

		IPCClientProtocolErrorFamily = 0xB00,

		/// <summary>
		/// Mirrors the server protocol family: 0xB01 and 0xB02 pair with 0xA01 and 0xA02.
		/// </summary>
		IPCClientProtocolError = IPCClientProtocolErrorFamily | 0x1,

		IPCClientProtocolErrorException = IPCClientProtocolErrorFamily | 0x2

	}

}
