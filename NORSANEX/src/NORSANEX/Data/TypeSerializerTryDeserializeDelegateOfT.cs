/*
 * Generic try-pattern callback that parses a string into a T and reports success.
 */
using System;

namespace NORSANEX.Data {

	public delegate bool TypeSerializerTryDeserializeDelegate<T>(String input, out T output);

}
