/*
 * Shell shortcut kinds: a link shortcut or a URL shortcut.
 */
namespace NORSANEX {

	public enum ShellShortcutType {

		Link,

		Url

	}

}
