/*
 * Try-pattern callback that turns a string into an object and returns whether it succeeded.
 */
using System;

namespace NORSANEX.Data {

	public delegate bool TypeSerializerTryDeserializeDelegate(String input, out Object output);

}
