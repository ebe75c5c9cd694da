/*
 * Roles of a store tree item: undefined, root, section or regular.
 */
namespace NORSANEX {

	public enum StoreTreeViewItemType {

		Undefined,

		RootItem,

		SectionItem,

		RegularItem

	}

}
