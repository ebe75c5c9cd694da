/*
 * Returns the UTF-8 encoding on every call.
 */
using System.Text;

namespace App.Holders
{
    internal static class IdEncoding
    {
        public static Encoding Get()
        {
            return Encoding.UTF8;
        }
    }
}
