/*
 * States of an item edit: canceled, still editing, or ended.
 */
namespace NORSANEX.Helpers {

	public enum ItemEditingStatus {

		Canceled,

		Editing,

		Ended

	}

}
