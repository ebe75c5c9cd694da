/*
 * Generic try-pattern callback that formats a T as a string and reports success.
 */
using System;

namespace NORSANEX.Data {

	public delegate bool TypeSerializerTrySerializeDelegate<T>(T input, out String output);

}
