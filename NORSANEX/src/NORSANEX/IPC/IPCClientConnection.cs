using System.IO.Pipes;

namespace NORSANEX.IPC {

	/// <summary>
	/// Names the server's pipe; each request opens a new connection to it.
	/// </summary>
	public class IPCClientConnection {

		const int _ConnectTimeout = 2000;

		public string ServiceName { get; private set; }

		IPCClientConnection(string serviceName) {
			ServiceName = serviceName;
		}

		public static IPCClientConnection CreateClientConnection(string serviceName) {
			return new IPCClientConnection(serviceName);
		}

		/// <summary>
		/// Throws TimeoutException or IOException when no server answers within two seconds.
		/// </summary>
		internal NamedPipeClientStream Connect() {
			NamedPipeClientStream pipe = new NamedPipeClientStream(".", ServiceName, PipeDirection.InOut);
			try {
				pipe.Connect(_ConnectTimeout);
			} catch {
				pipe.Dispose();
				throw;
			}
			return pipe;
		}

	}

}
