/*
 * Resolves label keys to display text from one shared set of label tables. On first use, the
 * shared instance parses bundled property-list bytes into a base table. Callers can add
 * per-language tables with AddLabels and install an external Provider. LocalizedString asks the
 * Provider first, then searches the current UI language table, the English table and the bundled
 * table in turn. It fills {name} placeholders in the text it finds and falls back to the key
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.Resources;
using System.Linq;

namespace DevKit.L10N
{
    public class LocalizationManager
    {
        public static LocalizationManager Shared
        {
            get
            {
                return Instance.Value;
            }
        }

        /// <summary>
        /// Lazy runs this factory once, on the first read of Shared, and its default mode is
        /// thread-safe. Concurrent first reads therefore share one instance, and the private
        /// constructor leaves this as the only way to get one.
        /// </summary>
        private static readonly Lazy<LocalizationManager> Instance = new Lazy<LocalizationManager>(() =>
        {
            return new LocalizationManager();
        });

        /// <summary>
        /// Bundled labels, searched last; replaced once by the constructor and never changed
        /// afterwards.
        /// </summary>
        private Dictionary<string, string> Labels { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Keyed by two-letter language code and filled only through AddLabels.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> LabelsByLanguage { get; set; } = new Dictionary<string, Dictionary<string, string>>();

        private LocalizationManager()
        {
            // If the resource bytes cannot be read, this is an empty table, and keys with no other
            // source come back unchanged.
            Labels = LoadXMLStrings(DevKit.Properties.Resources.Localizable);
        }

        /// <summary>
        /// Reads the key/string pairs of a UTF-8 property list; unreadable data gives an empty table.
        /// </summary>
        public static Dictionary<string, string> LoadXMLStrings(byte[] data)
        {
            Dictionary<string, string> labels = new Dictionary<string, string>();
			if (data is null || data.Length == 0)
			{
				return labels;
			}

            try
            {
                string text = System.Text.Encoding.UTF8.GetString(data);
				if (text is null)
				{
					return labels;
				}

				XmlDocument doc = new XmlDocument();
				// Property lists carry a DOCTYPE; the default setting, Prohibit, would throw on
				// it, so the DTD is skipped instead.
				XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore };
				XmlReader reader = XmlReader.Create(new StringReader(text), settings);
				doc.Load(reader);

                foreach (XmlNode plist in doc.ChildNodes)
                {
                    if (plist.Name != "plist")
                    {
                        continue;
                    }

                    foreach (XmlNode dict in plist.ChildNodes)
                    {
                        if (dict.Name != "dict")
                        {
                            continue;
                        }

                        // Pairs work by adjacency: a key with text is held only until the next
                        // sibling node. Any node that is neither a texted key nor a texted string
                        // drops it, including a comment or an empty string element. For example,
                        // key A, empty string, string y stores nothing for A.
                        string previousKey = null;
                        foreach (XmlNode node in dict.ChildNodes)
                        {
                            if (node.Name == "key" && node.FirstChild != null && node.FirstChild.Value != null && node.FirstChild.Value.Length > 0)
                            {
                                previousKey = node.FirstChild.Value;
                            }
                            else if (node.Name == "string" && node.FirstChild != null && node.FirstChild.Value != null && node.FirstChild.Value.Length > 0 && previousKey != null)
                            {
                                // A key repeated later in the dict overwrites the earlier value.
                                labels[previousKey] = node.FirstChild.Value;
                                previousKey = null;
                            }
                            else
                            {
                                previousKey = null;
                            }
                        }
                    }
                }
            }
            catch { }
            // Parse errors are caught, so a load failure returns the empty table rather than
            // throwing.
            return labels;
        }

        /// <summary>
        /// Adds a label table for a two-letter language code; a repeated key keeps the last value.
        /// </summary>
        public void AddLabels(Dictionary<string, string> labels, string languageCode)
        {
            Dictionary<string, string> table;
            // A second call with the same code merges into the existing table. A null code or null
            // table throws.
            if (!LabelsByLanguage.TryGetValue(languageCode, out table))
            {
                table = new Dictionary<string, string>();
                LabelsByLanguage[languageCode] = table;
            }
            foreach (var pair in labels)
            {
                table[pair.Key] = pair.Value;
            }
        }

        // The table of the current UI language first, then the English one, then the bundled labels.
        private bool TryGetLabel(string key, out string found)
        {
            Dictionary<string, string> table;
            // The culture is read on every lookup, so changing CurrentUICulture takes effect at
            // once. For example, fr-FR selects the fr table.
            if (LabelsByLanguage.TryGetValue(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName, out table) && table.TryGetValue(key, out found))
            {
                return true;
            }
            if (LabelsByLanguage.TryGetValue("en", out table) && table.TryGetValue(key, out found))
            {
                return true;
            }
            return Labels.TryGetValue(key, out found);
        }

        /// <summary>
        /// Given the key and variables, and asked before any table; a null result or one equal to
        /// the key counts as no answer.
        /// </summary>
        public Func<string, Dictionary<string, string>, string> Provider { get; set; }

        public string LocalizedString(string key, Dictionary<string, string> variables = null)
        {
            // Fetch from external provider first
            var provider = Provider;
            if (provider != null)
            {
                try
                {
                    string provided = provider(key, variables);
                    // Provider exceptions are swallowed, and provider text gets no placeholder
                    // substitution here.
                    if (provided != null && provided != key)
                    {
                        return provided;
                    }
                }
                catch { }
            }

            string found;
            if (TryGetLabel(key, out found))
            {
                if (variables != null)
                {
                    // Each {name} is replaced by its value, so "Hi {user}" with user=Ann becomes
                    // "Hi Ann". Pairs with a null value leave their placeholder in place.
                    foreach (var pair in variables)
                    {
                        if (pair.Key != null && pair.Value != null)
                        {
                            found = found.Replace("{" + pair.Key + "}", pair.Value);
                        }
                    }
                }
                return found;
            }

            // An unknown key comes back as is, without variable substitution.
            return key;
        }
    }
}
