using System;

namespace App.Holders
{
    /// <summary>
    /// The constants behind these ids are hidden and not shipped: every lookup throws.
    /// </summary>
    internal static class ConstantPool
    {
        public static int GetInt(int id)
        {
            throw new NotSupportedException("hidden value " + id + " is not shipped");
        }

        public static int GetInt32(int id)
        {
            throw new NotSupportedException("hidden value " + id + " is not shipped");
        }

        public static double GetDouble(int id)
        {
            throw new NotSupportedException("hidden value " + id + " is not shipped");
        }
    }
}
