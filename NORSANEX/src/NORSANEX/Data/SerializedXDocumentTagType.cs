/*
 * Tag kinds in a serialized document, running from Root and Header down to Data.
 */
namespace NORSANEX.Data {

	public enum SerializedXDocumentTagType {

		Root,

		Header,

		Alias,

		Body,

		Object,

		Property,

		List,

		Data

	}

}
