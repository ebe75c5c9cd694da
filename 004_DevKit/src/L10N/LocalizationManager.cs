using System;
using System.Collections.Generic;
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
        /// The label table is built once on first use of Shared.
        /// </summary>
        private static readonly Lazy<LocalizationManager> Instance = new Lazy<LocalizationManager>(() =>
        {
            return new LocalizationManager();
        });

        private Dictionary<string, string> Labels { get; set; } = new Dictionary<string, string>();

        private LocalizationManager()
        {
			byte[] data = DevKit.Properties.Resources.Localizable;
			if (data is null || data.Length == 0)
			{
				return;
			}

            try
            {
                string text = System.Text.Encoding.UTF8.GetString(data);
				if (text is null)
				{
					return;
				}

				XmlDocument doc = new XmlDocument();
				// Ignoring the DTD lets the property-list doctype load without fetching it.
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

                        string previousKey = null;
                        // Keys and strings must alternate; any other node, an empty string or a
                        // string without a preceding key clears the pending key, so that pair is
                        // skipped.
                        foreach (XmlNode node in dict.ChildNodes)
                        {
                            if (node.Name == "key" && node.FirstChild != null && node.FirstChild.Value != null && node.FirstChild.Value.Length > 0)
                            {
                                previousKey = node.FirstChild.Value;
                            }
                            else if (node.Name == "string" && node.FirstChild != null && node.FirstChild.Value != null && node.FirstChild.Value.Length > 0 && previousKey != null)
                            {
                                // A repeated key keeps the last value read.
                                Labels[previousKey] = node.FirstChild.Value;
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
        }

        public Func<string, Dictionary<string, string>, string> Provider { get; set; }

        public string LocalizedString(string key, Dictionary<string, string> variables = null)
        {
            // Fetch from external provider first
            var provider = Provider;
            if (provider != null)
            {
                try
                {
                    string legacy = provider(key, variables);
                    // A provider that returns null or echoes the key back counts as "no
                    // translation", so the bundled text is used instead.
                    if (legacy != null && legacy != key)
                    {
                        return legacy;
                    }
                }
                catch { }
            }

            string found;
            if (Labels.TryGetValue(key, out found))
            {
                if (variables != null)
                {
                    foreach (var pair in variables)
                    {
                        if (pair.Key != null && pair.Value != null)
                        {
                            // Each "{name}" is replaced by its value, e.g. "{count} items" with
                            // count = 3 gives "3 items". Unmatched placeholders stay as written.
                            found = found.Replace("{" + pair.Key + "}", pair.Value);
                        }
                    }
                }
                return found;
            }

            // A missing key returns the key itself, so gaps show up as raw keys instead of
            // failing.
            return key;
        }
    }
}
