/*
 * Sends one request per pipe connection and turns the outcome into callbacks. _Send connects,
 * writes the request, reads one response, then calls OnIPCResponse and reports the final state.
 * Each failure goes through _Fail, which calls OnIPCClientError, reports a failure state and
 * returns null. Request runs _Send on the caller's thread with no state handler, and AsyncRequest
 * runs it on a pool thread with one. The handler and the abstract callbacks run on whichever
 * thread _Send is on.
 */
using System;
using System.IO.Pipes;
using System.Threading;

namespace NORSANEX.IPC {

	/// <summary>
	/// Sends each request over a new connection to its server and waits for the answer. Failures
	/// reach OnIPCClientError; answers reach OnIPCResponse.
	/// </summary>
	public abstract class IPCClient : IIPCClientEventHandler {

		/// <summary>
		/// Shared by every call, but each _Send gets a new pipe from it, so concurrent requests
		/// never share a stream.
		/// </summary>
		readonly IPCClientConnection _Connection;

		protected IPCLogger Logger { get; private set; }

		public IPCClient(IPCClientConnection connection) {
			_Connection = connection;
			Logger = new IPCLogger(connection.ServiceName);
		}

		public abstract void OnIPCClientError(IPCRequest request, IPCError error);

		public abstract void OnIPCResponse(IPCRequest request, IPCResponse response);

		public abstract IPCStreamProgressDelegate OnIPCStreamUploadStart(IPCRequest request, IPCResponse response);

		public abstract IPCStreamProgressDelegate OnIPCStreamDownloadStart(IPCRequest request, IPCResponse response);

		/// <summary>
		/// Returns the response, or null when the request failed.
		/// </summary>
		public IPCResponse Request(IPCRequest request) {
			return _Send(request, null);
		}

		/// <summary>
		/// Sends on a pool thread and reports each state change to stateChangeHandler: Connecting,
		/// then ConnectionFailed, or RequestSent followed by RequestAccepted, RequestRefused,
		/// ErrorResponse or ClientError.
		/// </summary>
		public void AsyncRequest(IPCRequest request, Action<IPCRequestState> stateChangeHandler) {
			ThreadPool.QueueUserWorkItem(state => _Send(request, stateChangeHandler));
		}

		IPCResponse _Send(IPCRequest request, Action<IPCRequestState> stateChangeHandler) {
			// A null request fails before Connecting is reported, so the handler sees only
			// ClientError and OnIPCClientError receives a null request.
			if (request == null)
				return _Fail(null, IPCRequestStateStatus.ClientError, IPCErrorCode.IPCClientConnectionErrorNullRequest, "The request is null", stateChangeHandler);
			_Report(stateChangeHandler, new IPCRequestState(IPCRequestStateStatus.Connecting));
			NamedPipeClientStream pipe;
			try {
				pipe = _Connection.Connect();
			} catch (Exception e) {
				return _Fail(request, IPCRequestStateStatus.ConnectionFailed, IPCErrorCode.IPCClientConnectionErrorServerUnreachable, "'" + _Connection.ServiceName + "': [" + e.GetType().Name + "] " + e.Message, stateChangeHandler);
			}
			IPCResponse response;
			// The pipe is disposed before OnIPCResponse and the state handler run, so neither
			// callback holds the connection open.
			using (pipe) {
				try {
					request.Write(pipe);
					_Report(stateChangeHandler, new IPCRequestState(IPCRequestStateStatus.RequestSent));
					response = IPCResponse.Read(pipe);
				} catch (Exception e) {
					return _Fail(request, IPCRequestStateStatus.ClientError, IPCErrorCode.IPCClientConnectionErrorCommunication, "[" + e.GetType().Name + "] " + e.Message, stateChangeHandler);
				}
			}
			// Runs for every response that was read, NAK and ERR included; only connection or
			// transport failures reach OnIPCClientError.
			OnIPCResponse(request, response);
			// Any status other than ACK or NAK, such as ERR, is reported as ErrorResponse.
			IPCRequestStateStatus answer = response.Status == IPCResponseStatus.ACK ? IPCRequestStateStatus.RequestAccepted
				: (response.Status == IPCResponseStatus.NAK ? IPCRequestStateStatus.RequestRefused : IPCRequestStateStatus.ErrorResponse);
			_Report(stateChangeHandler, new IPCRequestState(answer));
			return response;
		}

		/// <summary>
		/// Always returns null, which is how callers of Request tell a failure from an answer.
		/// </summary>
		IPCResponse _Fail(IPCRequest request, IPCRequestStateStatus state, IPCErrorCode code, string message, Action<IPCRequestState> stateChangeHandler) {
			IPCError error = new IPCError(code, message);
			OnIPCClientError(request, error);
			_Report(stateChangeHandler, new IPCRequestState(state));
			return null;
		}

		static void _Report(Action<IPCRequestState> stateChangeHandler, IPCRequestState state) {
			if (stateChangeHandler != null)
				stateChangeHandler(state);
		}

	}

}
