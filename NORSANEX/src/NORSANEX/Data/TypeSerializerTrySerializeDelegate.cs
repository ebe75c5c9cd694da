using System;

namespace NORSANEX.Data {

	/// <summary>
	/// Try-pattern callback that formats an object as a string and returns whether it succeeded.
	/// </summary>
	public delegate bool TypeSerializerTrySerializeDelegate(Object input, out String output);

}
