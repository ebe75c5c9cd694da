/*
 * Phases of a type-to-select listener, from start through key and search repetition to end.
 */
namespace NORSANEX.Helpers {

	public enum TypeSelectListenerState {

		Start,

		Continue,

		KeyRepetition,

		SearchRepetition,

		End

	}

}
