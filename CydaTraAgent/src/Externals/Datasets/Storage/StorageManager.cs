using NORSANEX;
using Externals.Datasets.BaseClasses;
namespace Externals.Datasets.Storage {
    /// <summary>
    /// Carries out the file operations of a storage on the device and passes its items' update
    /// stages on to the dataset delegate. The Sync operations return whether the device did it.
    /// </summary>
    public class StorageManager : DatasetManager, IStorageItemDelegate {
        internal static readonly NORSANEX.StorageManager ToolKitStorageManager = new NORSANEX.StorageManager();

        StorageManager() {
        }

        /// <summary>
        /// The root item and the items listed under it report to the returned manager.
        /// </summary>
        public static StorageManager StorageManagerForRootItem(StorageItem rootItem) {
            StorageManager manager = new StorageManager();
            rootItem.StorageItemDelegate = manager;
            return manager;
        }

        public bool CopyStorageItemSync(StorageItem item, StorageItem destinationFolder) {
            return ToolKitStorageManager.copyItem(item, destinationFolder) == AFCCode.AFCCodeErrorSuccess;
        }

        public bool RemoveStorageItemSync(StorageItem item) {
            return ToolKitStorageManager.removeItem(item) == AFCCode.AFCCodeErrorSuccess;
        }

        public bool RenameStorageItemSync(StorageItem item, string newName) {
            return ToolKitStorageManager.moveItem(item, null, newName) == AFCCode.AFCCodeErrorSuccess;
        }

        public bool MoveStorageItemSync(StorageItem item, StorageItem newParent) {
            return ToolKitStorageManager.moveItem(item, newParent, null) == AFCCode.AFCCodeErrorSuccess;
        }

        /// <summary>
        /// The toolkit reads and writes at an offset without an open handle, so opening and
        /// closing hold nothing.
        /// </summary>
        public void OpenFile(StorageItem item) {
        }

        public void CloseFile(StorageItem item) {
        }

        /// <summary>
        /// Null when the device could not read the file.
        /// </summary>
        public StorageItemFileHandle ReadFile(StorageItem item, uint length, ulong offset) {
            byte[] buffer = ToolKitStorageManager.readFile(item, offset, length);
            return buffer == null ? null : new StorageItemFileHandle { Buffer = buffer, BufferLength = (uint)buffer.Length };
        }

        /// <summary>
        /// Null when the device could not write the file.
        /// </summary>
        public StorageItemFileHandle WriteFile(StorageItem item, byte[] buffer, ulong offset) {
            if (ToolKitStorageManager.writeFile(item, buffer, offset) != AFCCode.AFCCodeErrorSuccess)
                return null;
            return new StorageItemFileHandle { Buffer = buffer, BufferLength = (uint)buffer.Length };
        }

        public bool SetModificationTime(StorageItem item, System.DateTime date) {
            return ToolKitStorageManager.setModificationDate(item, new System.DateTimeOffset(date.ToUniversalTime()).ToUnixTimeSeconds()) == AFCCode.AFCCodeErrorSuccess;
        }

        #region - IStorageItemDelegate
        public void StorageItemUpdateDidStart(StorageItem storageItem, Notification notification) {
            DatasetManagerDelegate?.DatasetManagerUpdateDidStart(this, notification);
        }

        public void StorageItemUpdateInProgress(StorageItem storageItem, Notification notification) {
            DatasetManagerDelegate?.DatasetManagerUpdateInProgress(this, notification);
        }

        public void StorageItemUpdateDidEnd(StorageItem storageItem, Notification notification) {
            DatasetManagerDelegate?.DatasetManagerUpdateDidEnd(this, notification);
        }

        public void StorageItemUpdateDidFailWithError(StorageItem storageItem, ErrorObject error, Notification notification) {
            DatasetManagerDelegate?.DatasetManagerUpdateDidFailWithError(this, error, notification);
        }
        #endregion
    }
}
