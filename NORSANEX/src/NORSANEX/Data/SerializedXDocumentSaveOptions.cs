/*
 * Combinable save flags: None is 0, DisableFormatting is 1 and OmitDuplicateNamespaces is 2.
 */
using System;

namespace NORSANEX.Data {

	[Flags]
	public enum SerializedXDocumentSaveOptions {

		None = 0,

		DisableFormatting = 1,

		OmitDuplicateNamespaces = 2

	}

}
