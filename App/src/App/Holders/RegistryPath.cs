/*
 * Joins two registry key paths, collapsing the parent's trailing backslashes into one.
 */
namespace App.Holders
{
    internal static class RegistryPath
    {
        public static string Combine(string parent, string child)
        {
            return parent.TrimEnd('\\') + "\\" + child;
        }
    }
}
