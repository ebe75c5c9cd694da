/*
 * Text match options; NaturalMatch is 7, which adds the low bit 1 to both insensitive flags.
 */
using System;

namespace NORSANEX.Data.Generic {

	[Flags]
	public enum DataFilterCriteriaMatchTextOption {

		ExactMatch = 0,

		CaseInsensitiveMatch = 1 << 1,

		DiacriticInsensitiveMatch = 1 << 2,

		NaturalMatch = 1 | CaseInsensitiveMatch | DiacriticInsensitiveMatch

	}

}
