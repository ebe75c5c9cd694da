/*
 * A delegate pair that converts an object to and from a SerializedXElement within a given
 * SerializedXDocument.
 */
using System;

namespace NORSANEX.Data {

	public delegate Object XTypeSerializerDeserializer(SerializedXElement input, SerializedXDocument document);

	public delegate SerializedXElement XTypeSerializerSerializer(Object input, SerializedXDocument document);

}
