using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace NORSANEX.Data {

	/// <summary>
	/// Layout: &lt;Root&gt;&lt;Header&gt;&lt;Alias AliasName="a0" AliasValue="NORSANEX.Operation, NORSANEX"/&gt;...&lt;/Header&gt;
	/// &lt;Body&gt;one Object, List or Data element&lt;/Body&gt;&lt;/Root&gt;. The ObjectType, ListType and DataType
	/// attributes hold a type name or the AliasName of one.
	/// </summary>
	public class SerializedXDocument {

		readonly XDocument _Document;
		readonly Dictionary<string, string> _Aliases = new Dictionary<string, string>();

		SerializedXDocument(XDocument document) {
			_Document = document;
			XElement header = document.Root.Element(SerializedXDocumentTagType.Header.ToString());
			if (header != null) {
				foreach (XElement alias in header.Elements(SerializedXDocumentTagType.Alias.ToString()))
					_Aliases[(string)alias.Attribute(SerializedXDocumentTagAttributeType.AliasName.ToString())] = (string)alias.Attribute(SerializedXDocumentTagAttributeType.AliasValue.ToString());
			}
		}

		/// <summary>
		/// Throws XmlException when xml is not a well-formed document.
		/// </summary>
		public static SerializedXDocument CreateFromString(string xml) {
			return new SerializedXDocument(XDocument.Parse(xml));
		}

		/// <summary>
		/// Reads the body's element as a T; an empty body gives default(T).
		/// </summary>
		public T Deserialize<T>() {
			XElement body = _Document.Root.Element(SerializedXDocumentTagType.Body.ToString());
			XElement content = body == null ? null : body.Elements().FirstOrDefault();
			if (content == null)
				return default(T);
			return (T)SerializedXElement.Create(content, this).Deserialize(typeof(T));
		}

		/// <summary>
		/// An alias or a type name, assembly-qualified or found in a loaded assembly; null when
		/// unknown.
		/// </summary>
		internal Type ResolveType(string name) {
			if (name == null)
				return null;
			string typeName;
			if (!_Aliases.TryGetValue(name, out typeName))
				typeName = name;
			Type type = Type.GetType(typeName);
			if (type != null)
				return type;
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
				if ((type = assembly.GetType(typeName)) != null)
					return type;
			}
			return null;
		}

	}

}
