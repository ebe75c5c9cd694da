/*
 * Which source is consulted first when looking up a value: settings or shared settings.
 */
using System.Xml.XPath;

namespace NORSANEX.Properties {
	public enum SharedSettingsSearchOrder {
		SettingsFirst,
		SharedSettingsFirst
	}
}
