/*
 * Parses text made of "Name: value" lines into a dictionary that callers read through Headers.
 */
using System;
using System.Collections.Generic;

namespace App.Holders
{
    internal class HeaderConfig
    {
        private Dictionary<string, string> headers = new Dictionary<string, string>();

        /// <summary>
        /// Reads one "Name: value" header per line; lines without a colon are skipped.
        /// </summary>
        public HeaderConfig(string text)
        {
            foreach (string line in text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int colon = line.IndexOf(':');
                // Testing colon > 0 also skips a line that starts with a colon, since that line
                // would give an empty name.
                if (colon > 0)
                {
                    // Names and values are trimmed. A repeated name keeps its last value, so "A:
                    // 1" followed by "A: 2" gives A = "2".
                    headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                }
            }
        }

        public Dictionary<string, string> Headers
        {
            get { return headers; }
        }
    }
}
