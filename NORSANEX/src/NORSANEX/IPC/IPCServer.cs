using System;
using System.IO.Pipes;
using System.Threading;

namespace NORSANEX.IPC {

	/// <summary>
	/// Listens on the named pipe of its service name. Each connection carries one request, answered
	/// with what OnIPCRequest returns; requests are answered on pool threads.
	/// </summary>
	public abstract class IPCServer : IIPCServerEventHandler {

		readonly string _ServiceName;
		volatile bool _Running;
		Thread _ListeningThread;

		protected IPCLogger Logger { get; private set; }

		public IPCServer(string serviceName) {
			_ServiceName = serviceName;
			Logger = new IPCLogger(serviceName);
		}

		public abstract void OnIPCServerError(IPCError error);

		public abstract IPCResponse OnIPCRequest(IPCRequest request);

		public abstract IPCStreamProgressDelegate OnIPCStreamUploadStart(IPCRequest request, IPCResponse response);

		public abstract IPCStreamProgressDelegate OnIPCStreamDownloadStart(IPCRequest request, IPCResponse response);

		public void Start() {
			if (_Running)
				return;
			_Running = true;
			_ListeningThread = new Thread(_Listen) { IsBackground = true, Name = "IPCServer " + _ServiceName };
			_ListeningThread.Start();
		}

		/// <summary>
		/// The listening thread waits for a connection, so Stop connects once itself to wake it.
		/// </summary>
		public void Stop() {
			if (!_Running)
				return;
			_Running = false;
			try {
				using (NamedPipeClientStream wakeUp = new NamedPipeClientStream(".", _ServiceName, PipeDirection.InOut))
					wakeUp.Connect(1000);
			} catch (Exception) {
			}
			_ListeningThread.Join(1000);
		}

		void _Listen() {
			while (_Running) {
				NamedPipeServerStream pipe = null;
				try {
					pipe = new NamedPipeServerStream(_ServiceName, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances);
					pipe.WaitForConnection();
				} catch (Exception e) {
					if (pipe != null)
						pipe.Dispose();
					_Running = false;
					OnIPCServerError(new IPCError(IPCErrorCode.IPCServerConnectionErrorStart, "[" + e.GetType().Name + "] " + e.Message));
					return;
				}
				if (!_Running) {
					pipe.Dispose();
					return;
				}
				ThreadPool.QueueUserWorkItem(state => _Answer(pipe));
			}
		}

		void _Answer(NamedPipeServerStream pipe) {
			using (pipe) {
				IPCRequest request;
				try {
					request = IPCRequest.Read(pipe);
				} catch (Exception e) {
					OnIPCServerError(new IPCError(IPCErrorCode.IPCServerConnectionErrorReadRequest, "[" + e.GetType().Name + "] " + e.Message));
					return;
				}
				IPCResponse response;
				try {
					response = OnIPCRequest(request);
				} catch (Exception e) {
					OnIPCServerError(new IPCError(IPCErrorCode.IPCServerProtocolErrorException, "[" + e.GetType().Name + "] " + e.Message));
					response = IPCResponse.ErrorResponse(IPCErrorCode.IPCGeneralErrorException, e.Message);
				}
				try {
					response.Write(pipe);
					// Returns once the client has read the answer and closed its end (no
					// WaitForPipeDrain under Mono).
					pipe.ReadByte();
				} catch (Exception e) {
					OnIPCServerError(new IPCError(IPCErrorCode.IPCServerConnectionErrorSendResponse, "[" + e.GetType().Name + "] " + e.Message));
				}
			}
		}

	}

}
