/*
 * Filter predicate result flags: bit 1 keeps the entry and bit 16 stops, so KeepEntryAndStop is
 * 17.
 */
using System;

namespace System.Windows {

	[Flags]
	public enum FilterPredicateResult {

		SkipEntry = 0,

		KeepEntry = 1,

		Stop = 1 << 4,

		KeepEntryAndStop = KeepEntry | Stop

	}

}
