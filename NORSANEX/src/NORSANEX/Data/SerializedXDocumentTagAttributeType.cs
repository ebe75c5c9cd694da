/*
 * Names the kinds of attribute that a serialized document's tags can carry.
 */
namespace NORSANEX.Data {

	public enum SerializedXDocumentTagAttributeType {

		AliasName,

		AliasValue,

		ObjectType,

		PropertyName,

		ListType,

		DataType

	}

}
