/*
 * Callback contract for a DatasetManager's update cycle: start, progress, end, or failure with an
 * ErrorObject. Each call passes the manager and a Notification.
 */
using NORSANEX;
using NORSANEX.Debugging;
using NORSANEX.IPC;
namespace Externals.Datasets.BaseClasses {
    public interface IDatasetManagerDelegate {
        void DatasetManagerUpdateDidStart(DatasetManager datasetManager, Notification notification);

        void DatasetManagerUpdateInProgress(DatasetManager datasetManager, Notification notification);

        void DatasetManagerUpdateDidEnd(DatasetManager datasetManager, Notification notification);

        void DatasetManagerUpdateDidFailWithError(DatasetManager datasetManager, ErrorObject error, Notification notification);
    }
}
