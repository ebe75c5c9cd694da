/*
 * Pairs an error code with its message; ToString shows both, so a code of 26 prints with
 * "(0x01A)".
 */
namespace NORSANEX.IPC {

	public class IPCError {

		public IPCErrorCode Code { get; private set; }

		public string Message { get; private set; }

		public IPCError(IPCErrorCode code, string message) {
			Code = code;
			Message = message;
		}

		public override string ToString() {
			return Code + " (0x" + ((int)Code).ToString("X3") + "): " + Message;
		}

	}

}
