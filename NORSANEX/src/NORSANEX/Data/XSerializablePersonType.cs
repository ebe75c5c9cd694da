/*
 * Person categories for a serializable type: Visitor, Student and Theacher.
 */
namespace NORSANEX.Data {

	public enum XSerializablePersonType {

		Visitor,

		Student,

		Theacher

	}

}
