using System;
using System.Collections;
using System.Globalization;
using System.Xml.Linq;
using NORSANEX.Debugging;

namespace NORSANEX.Data {

	/// <summary>
	/// A List element gives a new ListType holding each child element; a Data element gives its
	/// text converted to DataType (enums by member name, numbers in the invariant culture). A
	/// missing or unknown type falls back on the type expected where the element sits.
	/// </summary>
	public class SerializedXElement {

		public XElement Element { get; private set; }

		public SerializedXDocument Document { get; private set; }

		internal SerializedXElement(XElement element, SerializedXDocument document) {
			Element = element;
			Document = document;
		}

		internal static SerializedXElement Create(XElement element, SerializedXDocument document) {
			if (element.Name.LocalName == SerializedXDocumentTagType.Object.ToString())
				return new SerializedXObject(element, document);
			return new SerializedXElement(element, document);
		}

		internal Type TypeFromAttribute(SerializedXDocumentTagAttributeType attribute, Type expectedType) {
			return Document.ResolveType((string)Element.Attribute(attribute.ToString())) ?? expectedType;
		}

		internal virtual object Deserialize(Type expectedType) {
			string tag = Element.Name.LocalName;
			if (tag == SerializedXDocumentTagType.List.ToString()) {
				Type listType = TypeFromAttribute(SerializedXDocumentTagAttributeType.ListType, expectedType);
				IList list = (IList)Activator.CreateInstance(listType, true);
				Type itemType = listType.IsGenericType ? listType.GetGenericArguments()[0] : typeof(object);
				foreach (XElement item in Element.Elements())
					list.Add(Create(item, Document).Deserialize(itemType));
				return list;
			}
			if (tag == SerializedXDocumentTagType.Data.ToString()) {
				Type dataType = TypeFromAttribute(SerializedXDocumentTagAttributeType.DataType, expectedType);
				if (dataType == typeof(string) || dataType == typeof(object))
					return Element.Value;
				if (dataType.IsEnum)
					return Enum.Parse(dataType, Element.Value);
				return Convert.ChangeType(Element.Value, dataType, CultureInfo.InvariantCulture);
			}
			Stef.Warning("Unexpected element: <" + tag + ">");
			return null;
		}

	}

}
