/*
 * Gives Windows releases positional integer values, so inserting a member shifts every later value
 * and any number already stored.
 */
namespace App.Holders
{
    /// <summary>
    /// Declared in release order: callers compare with >= Windows7.
    /// </summary>
    internal enum WindowsVersion
    {
        /// <summary>
        /// Unknown is 0, the default, so an unset value ranks below every release.
        /// </summary>
        Unknown,
        Windows95,
        Windows98,
        WindowsMe,
        WindowsNt351,
        WindowsNt4,
        WindowsNt4Server,
        Windows2000,
        WindowsXp,
        WindowsXp64,
        WindowsServer2003,
        WindowsVista,
        WindowsServer2008,
        Windows7,
        WindowsServer2008R2,
        Windows8,
        WindowsServer2012,
        Windows81,
        Windows10
    }
}
