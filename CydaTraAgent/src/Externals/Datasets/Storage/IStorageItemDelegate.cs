/*
 * Callback contract for a StorageItem's update cycle: start, progress, end, or failure with an
 * ErrorObject. Each call passes the item and a Notification.
 */
using System.Collections.Concurrent;
using NORSANEX;
using NORSANEX.Debugging;
using NORSANEX.IPC;
namespace Externals.Datasets.Storage {
    public interface IStorageItemDelegate {
        void StorageItemUpdateDidStart(StorageItem storageItem, Notification notification);

        void StorageItemUpdateInProgress(StorageItem storageItem, Notification notification);

        void StorageItemUpdateDidEnd(StorageItem storageItem, Notification notification);

        void StorageItemUpdateDidFailWithError(StorageItem storageItem, ErrorObject error, Notification notification);
    }
}
