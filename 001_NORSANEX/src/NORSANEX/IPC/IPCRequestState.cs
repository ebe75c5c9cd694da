namespace NORSANEX.IPC {

	/// <summary>
	/// Response is set once an answer arrived; Error once something failed or the answer is an
	/// error response.
	/// </summary>
	public class IPCRequestState {

		public IPCRequestStateStatus State { get; private set; }

		public IPCResponse Response { get; private set; }

		public IPCError Error { get; private set; }

		internal IPCRequestState(IPCRequestStateStatus state, IPCResponse response = null, IPCError error = null) {
			State = state;
			Response = response;
			Error = error;
		}

		public override string ToString() {
			return State + (Error != null ? ": " + Error : "");
		}

	}

}
