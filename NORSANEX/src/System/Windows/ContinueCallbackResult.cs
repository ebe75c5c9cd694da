/*
 * Callback answer telling the caller to continue, to stop, or that an error occurred.
 */
namespace System.Windows {
	public enum ContinueCallbackResult {

		Error,

		Stop,

		Continue

	}

}
