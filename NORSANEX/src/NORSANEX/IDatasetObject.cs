/*
 * Objects that expose a read-only FullTextIndex string.
 */
namespace NORSANEX {
	public interface IDatasetObject {
		string FullTextIndex { get; }
	}
}
