/*
 * Node kinds of the serialized object model, running from the generic Node to Document.
 */
namespace NORSANEX.Data {

	public enum SerializedXNodeType {

		Node,

		Element,

		Object,

		Property,

		Data,

		List,

		Document

	}

}
