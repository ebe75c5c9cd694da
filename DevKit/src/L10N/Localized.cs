/*
 * Gives code the static String helpers and gives XAML a markup extension. Both resolve a key
 * through the shared LocalizationManager when called or when the markup is evaluated.
 */
using System;
using System.Collections.Generic;
using System.Windows.Markup;

namespace DevKit.L10N
{
	[MarkupExtensionReturnType(typeof(string))]
	public class Localized : MarkupExtension
	{
		/// <summary>
		/// If the name or value is null, an empty variable table is passed, so no substitution
		/// happens.
		/// </summary>
		public static string String(string key, string varName, string varValue)
		{
			Dictionary<string, string> variables = new Dictionary<string, string>();
			if (varName != null && varValue != null)
			{
				variables[varName] = varValue;
			}

			return LocalizationManager.Shared.LocalizedString(key, variables);
		}

		public static string String(string key, Dictionary<string, string> variables = null)
		{
			return LocalizationManager.Shared.LocalizedString(key, variables);
		}

		public Localized(string key)
		{
			Key = key;
		}

		[ConstructorArgument("key")]
		public string Key { get; set; }

		public override object ProvideValue(IServiceProvider provider)
		{
			if (Key != null)
			{
				return String(Key);
			}
			else
			{
				return "<null>";
			}
		}
	}
}
