/*
 * Page that hosts the operation list and keeps it in step with operation updates. On
 * initialization it takes the list controller from GetInstance and shows it in its frame. The
 * AddOperation overloads merge each operation into the list's data source by UUID and keep the
 * list's active-operation count, then reload the view. Items created here get stop, pause and
 * resume callbacks that send the request through the app's CydaTraServiceClient and log the
 * outcome. AddOperation depends on OperationListViewController, which is only set once Initialized
 * has fired.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using NORSANEX;
using NORSANEX.Debugging;
using NORSANEX.IPC;
using Externals.Datasets.BaseClasses;
using Externals.Datasets.Storage;
using Externals.Operations;
namespace CydaTraAgent.Operations {
    /// <summary>
    /// Interaction logic for OperationsViewController.xaml
    /// </summary>
    public partial class OperationsViewController : Page {
        public OperationListViewController OperationListViewController { get; private set; }

        /// <summary>
        /// The handler is attached before InitializeComponent so it is registered while the XAML
        /// loads.
        /// </summary>
        public OperationsViewController() {
            this.Initialized += _OperationsViewController_Initialized;
            InitializeComponent();
        }

        #region user events
        private void _OperationsViewController_Initialized(object sender, EventArgs e) {
            OperationListViewController = OperationListViewController.GetInstance();
            _OperationListViewFrame.Navigate(OperationListViewController);

            // Detaching makes the setup run at most once per page instance.
            this.Initialized -= _OperationsViewController_Initialized;
        }

        #endregion
        #region operation tracking

        public void AddOperation(List<Operation> operations) {
            foreach (Operation op in operations) {
                _AddOperation(op);
            }

            // The view is reloaded once for the whole batch, not per operation; an empty list
            // still triggers one reload.
            OperationListViewController.DataSource.ReloadData();
        }

        public void AddOperation(Operation operation) {
            _AddOperation(operation);
            OperationListViewController.DataSource.ReloadData();
        }

        /// <summary>
        /// A null operation returns before the data source or the count is read, so nothing
        /// changes.
        /// </summary>
        private void _AddOperation(Operation operation) {
            //check si la notif existe on update, sinon on la créer
            if (operation == null)
                return;

            OperationListViewItem operationListViewItem = null;
            Boolean addOperation = true;
            Boolean wasActive = false;

            // Linear scan of the data source; the first item with the same UUID is updated and the
            // scan stops.
            foreach (OperationListViewItem item in OperationListViewController.DataSource) {
                if (operation.UUID == item.Operation.UUID) {
                    // The old status must be read before the copy below overwrites it, or a
                    // finishing update could not tell that the operation had been active.
                    wasActive = item.Operation.OperationStatus != Operation.Status.Completed && item.Operation.OperationStatus != Operation.Status.Failed;
                    item.Operation.CopyPropertiesFromOperation(operation);
                    addOperation = false;
                    break;
                }
            }

            // The count is read once, adjusted by at most one, and written back. A new item adds
            // one unless it is already Completed or Failed; an update takes one off only when it
            // ends an operation that was still active.
            uint numberOfActiveOperations = OperationListViewController.NumberOfActiveOperations;
            Boolean isFinished = operation.OperationStatus == Operation.Status.Completed || operation.OperationStatus == Operation.Status.Failed;

            if (addOperation) {
                operationListViewItem = new OperationListViewItem(operation);
                operationListViewItem.OnUserStop = this._ListViewItem_OnUserStop;
                operationListViewItem.OnUserPause = this._ListViewItem_OnUserPause;
                operationListViewItem.OnUserResume = this._ListViewItem_OnUserResume;
                // Inserting at index 0 keeps the newest operation at the top of the list.
                OperationListViewController.DataSource.Insert(0, operationListViewItem);
                OperationListViewController.SetHasOperations(true);
                if (!isFinished) numberOfActiveOperations++;
            }

            else if (isFinished && wasActive) {
                numberOfActiveOperations--;
            }

            OperationListViewController.NumberOfActiveOperations = numberOfActiveOperations;
        }

        private void _ListViewItem_OnUserStop(Operation operation) {
            // The response is only logged; the list item is not changed here.
            Action<IPCRequestState> opStopRequestResponse = (requestState) => {
                Stef.Log(requestState.State);

            };
            // A failure thrown while sending, including Application.Current not being an App, is
            // caught and logged, not rethrown.
            try {
                (Application.Current as App).CydaTraServiceClient.SendOperationStopRequest(operation, opStopRequestResponse);
            } catch (Exception e) {
                Stef.Log("[" + e.GetType() + "] occured! Message: " + e.Message);
            }
        }

        /// <summary>
        /// Same pattern as stop, but sends a pause request.
        /// </summary>
        private void _ListViewItem_OnUserPause(Operation operation) {
            Action<IPCRequestState> opPauseRequestResponse = (requestState) => {
                Stef.Log(requestState.State);

            };
            try {
                (Application.Current as App).CydaTraServiceClient.SendOperationPauseRequest(operation, opPauseRequestResponse);
            } catch (Exception e) {
                Stef.Log("[" + e.GetType() + "] occured! Message: " + e.Message);
            }
        }

        /// <summary>
        /// Same pattern as stop, but sends a resume request.
        /// </summary>
        private void _ListViewItem_OnUserResume(Operation operation) {
            Action<IPCRequestState> opResumeRequestResponse = (requestState) => {
                Stef.Log(requestState.State);

            };
            try {
                (Application.Current as App).CydaTraServiceClient.SendOperationResumeRequest(operation, opResumeRequestResponse);
            } catch (Exception e) {
                Stef.Log("[" + e.GetType() + "] occured! Message: " + e.Message);
            }
        }

        #endregion

    }
}
