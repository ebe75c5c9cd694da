using System;
using System.Collections.Generic;
using NORSANEX;
namespace Externals.Datasets.Storage {
    /// <summary>
    /// A file or folder of a storage, named by its URL. A folder's Children are fetched from the
    /// device by PerformUpdateRequest while NeedsUpdate is set; the delegate hears about each fetch.
    /// </summary>
    public class StorageItem : StorageObject {
        public StorageItem(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) {
        }

        StorageItem(string url, IStorageItemDelegate storageItemDelegate) : base(url) {
            StorageItemDelegate = storageItemDelegate;
        }

        public static StorageItem StorageItemWithStringURL(string url) {
            return new StorageItem(url, null);
        }

        public IStorageItemDelegate StorageItemDelegate { get; set; }
        public bool NeedsUpdate { get; set; } = true;
        public bool IsUpdating { get; private set; }
        public bool DataAvailable { get; private set; }
        public List<StorageItem> Children { get; private set; } = new List<StorageItem>();

        /// <summary>
        /// The last segment of the URL; for a storage root, the device's name.
        /// </summary>
        public string Name {
            get {
                string url = this.url().TrimEnd('/');
                return url.Substring(url.LastIndexOf('/') + 1);
            }
        }

        public System.DateTime CreationDate { get { return DateTimeOffset.FromUnixTimeSeconds(creationDate()).UtcDateTime; } }
        public System.DateTime ModificationDate { get { return DateTimeOffset.FromUnixTimeSeconds(modificationDate()).UtcDateTime; } }
        public Device Device { get { return device(); } }

        /// <summary>
        /// Does nothing unless NeedsUpdate is set. A file has no children; an item that cannot be
        /// listed leaves DataAvailable false and reports the failure.
        /// </summary>
        public void PerformUpdateRequest() {
            lock (this) {
                if (!NeedsUpdate)
                    return;

                IsUpdating = true;
                StorageItemDelegate?.StorageItemUpdateDidStart(this, _Notification("StorageItemUpdateDidStart"));

                string[] names = isDirectory() ? StorageManager.ToolKitStorageManager.contentsOfDirectory(this) : (exists() ? new string[0] : null);
                List<StorageItem> children = new List<StorageItem>();
                foreach (string name in names ?? new string[0])
                    children.Add(new StorageItem(url().TrimEnd('/') + "/" + name, StorageItemDelegate));

                Children = children;
                DataAvailable = names != null;
                NeedsUpdate = false;
                IsUpdating = false;

                if (names == null)
                    StorageItemDelegate?.StorageItemUpdateDidFailWithError(this, new ErrorObject("Could not read the content of '" + Name + "'."), _Notification("StorageItemUpdateDidFail"));
                else
                    StorageItemDelegate?.StorageItemUpdateDidEnd(this, _Notification("StorageItemUpdateDidEnd"));
            }
        }

        Notification _Notification(string name) {
            return new Notification(name, this, new Dictionary<string, BasicObject>());
        }
    }
}
