/*
 * IPC request kinds: Header, Get and Post.
 */
namespace NORSANEX.IPC {

	public enum IPCRequestType {

		Header,

		Get,

		Post

	}

}
