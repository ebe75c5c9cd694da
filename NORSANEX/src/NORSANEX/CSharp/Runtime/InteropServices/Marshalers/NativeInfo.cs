/*
 * Bundles a native Data pointer with string and data lengths and a Converted flag.
 */
using System;

namespace NORSANEX.CSharp.Runtime.InteropServices.Marshalers {

	internal struct NativeInfo {

		public int StringLength;

		public int DataLength;

		public IntPtr Data;

		public bool Converted;

	}

}
