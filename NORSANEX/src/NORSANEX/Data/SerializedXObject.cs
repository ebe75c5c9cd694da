using System;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using NORSANEX.Debugging;

namespace NORSANEX.Data {

	/// <summary>
	/// An Object element: a new ObjectType instance (through its parameterless constructor, public
	/// or not) whose public properties are set from the Property children. A Property with no
	/// element keeps the property's default; one naming no writable property is skipped.
	/// </summary>
	public class SerializedXObject : SerializedXElement {

		internal SerializedXObject(XElement element, SerializedXDocument document) : base(element, document) {
		}

		internal override object Deserialize(Type expectedType) {
			Type objectType = TypeFromAttribute(SerializedXDocumentTagAttributeType.ObjectType, expectedType);
			object instance = Activator.CreateInstance(objectType, true);
			foreach (XElement property in Element.Elements(SerializedXDocumentTagType.Property.ToString())) {
				string name = (string)property.Attribute(SerializedXDocumentTagAttributeType.PropertyName.ToString());
				PropertyInfo info = name == null ? null : objectType.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
				if (info == null || !info.CanWrite) {
					Stef.Warning("No writable property '" + name + "' in " + objectType);
					continue;
				}
				XElement value = property.Elements().FirstOrDefault();
				if (value != null)
					info.SetValue(instance, Create(value, Document).Deserialize(info.PropertyType), null);
			}
			return instance;
		}

	}

}
