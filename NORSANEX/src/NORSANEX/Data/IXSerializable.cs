/*
 * Implemented by types that turn themselves into a SerializedXObject for the given document.
 */
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Xml.Serialization;

namespace NORSANEX.Data {
	public interface IXSerializable {
		SerializedXObject XSerialize(SerializedXDocument document);
	}

}
