/*
 * Carries one step of a request's progress to the state handler.
 */
namespace NORSANEX.IPC {

	public class IPCRequestState {

		public IPCRequestStateStatus State { get; private set; }

		internal IPCRequestState(IPCRequestStateStatus state) {
			State = state;
		}

	}

}
