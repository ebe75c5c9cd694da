using System;

namespace App.Holders
{
    /// <summary>
    /// The strings behind these ids are hidden and not shipped: every lookup throws.
    /// </summary>
    internal static class StringLookup
    {
        public static string Get(int id)
        {
            throw new NotSupportedException("hidden value " + id + " is not shipped");
        }

        public static string GetString(int id)
        {
            throw new NotSupportedException("hidden value " + id + " is not shipped");
        }
    }
}
