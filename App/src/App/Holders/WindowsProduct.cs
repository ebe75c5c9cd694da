namespace App.Holders
{
    /// <summary>
    /// IsRecentWindows compares with > WindowsXp, so the order matters.
    /// </summary>
    internal enum WindowsProduct
    {
        Unknown,
        WindowsXp,
        WindowsVista,
        Windows7,
        Windows8,
        Other
    }
}
