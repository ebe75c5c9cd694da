/*
 * Comparison operators a filter criterion can apply: equality, ordering checks and inequality.
 */
using System;

namespace NORSANEX.Data.Generic {

	[Flags]
	public enum DataFilterCriteriaMatchOperator {

		Equal,

		GreaterThan,

		GreaterOrEqual,

		LowerThan,

		LowerOrEqual,

		NotEqual

	}

}
