/*
 * Fallback choices for a keyboard focus barrier: allow the change, use the last focused element,
 * or use the first focusable child.
 */
namespace NORSANEX.Events {

	public enum KeyboardFocusBarrierFallbackPolicy {

		AllowChange,

		LastFocusedElement,

		FirstFocusableChild

	}

}
