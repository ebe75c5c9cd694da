/*
 * Where text is cut when a string is truncated: left, middle or right.
 */
namespace System {
	public enum StringTruncatingStyle {
		Left,
		Middle,
		Right
	}
}
