using Externals.Datasets.Storage;

namespace CydaTraAgent.Shortcuts
{
    /// <summary>
    /// One entry of the Shortcuts tab: the storage a shortcut leads to, with its item tree and
    /// whether it is mounted as a drive.
    /// </summary>
    public class StorageShortcut
    {
        public StorageShortcut(Externals.Datasets.Shortcuts.Shortcut shortcut)
        {
            Shortcut = shortcut;
            RootNode = new StorageItemNode(StorageItem.StorageItemWithStringURL(shortcut.Url));
        }

        public Externals.Datasets.Shortcuts.Shortcut Shortcut { get; private set; }
        public string Url { get { return Shortcut.Url; } }
        public string Label { get { return RootNode.LocalizedName; } }
        public bool IsMounted { get; set; }
        public StorageItemNode RootNode { get; private set; }
        public NORSANEX.Device.ReachabilityStatus ReachabilityStatus { get; set; }
    }
}
