/*
 * Chooses whether compound filter criteria are joined with logical AND or logical OR.
 */
namespace NORSANEX.Data {

	public enum DataFilterCriteriaCompoundOperator {

		LogicalAND,

		LogicalOR

	}

}
