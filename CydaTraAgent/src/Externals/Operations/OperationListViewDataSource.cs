using System.Collections;
using System.Collections.Generic;
using NORSANEX;

namespace Externals.Operations
{
	/// <summary>
	/// The items of the operation list, in display order; ReloadData shows them again.
	/// </summary>
	public class OperationListViewDataSource : IEnumerable<OperationListViewItem>
	{
		readonly List<OperationListViewItem>	_Items = new List<OperationListViewItem>();
		readonly OperationListViewController	_Controller;

		internal OperationListViewDataSource(OperationListViewController controller)
		{
			_Controller = controller;
		}

		public void Insert(int index, OperationListViewItem item)
		{
			_Items.Insert(index, item);
		}

		public void ReloadData()
		{
			_Controller.ListPanel.Children.Clear();
			foreach (OperationListViewItem item in _Items)
			{
				item.Refresh();
				_Controller.ListPanel.Children.Add(item);
			}
		}

		/// <summary>
		/// The main app started again: the operations it sent before are dropped.
		/// </summary>
		public void ClearAllSerializedOperations()
		{
			_Items.Clear();
			_Controller.NumberOfActiveOperations = 0;
			_Controller.SetHasOperations(false);
			ReloadData();
		}

		/// <summary>
		/// The main app is shutting down: its unfinished operations will never report again, so
		/// they are shown as cancelled.
		/// </summary>
		public void AbortAllSerializedOperations()
		{
			foreach (OperationListViewItem item in _Items)
			{
				if (OperationListViewItem.IsActive(item.Operation.OperationStatus))
				{
					item.Operation.OperationStatus = Operation.Status.Cancelled;
				}
			}
			_Controller.NumberOfActiveOperations = 0;
			ReloadData();
		}

		public IEnumerator<OperationListViewItem> GetEnumerator()
		{
			return _Items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
