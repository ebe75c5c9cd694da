/*
 * Keeps a single, lazily created operations page. A count label and an empty-list notice are
 * docked at the top, and a scrolling panel below holds the rows that the data source fills.
 * Setting the count does not show or hide the notice; only SetHasOperations does that.
 */
using System.Windows;
using System.Windows.Controls;
using DevKit.L10N;

namespace Externals.Operations
{
	/// <summary>
	/// The one operation list page: the number of active operations above the items of its
	/// DataSource, or a notice while there are none.
	/// </summary>
	public class OperationListViewController : Page
	{
		static OperationListViewController		_Instance;

		uint							_NumberOfActiveOperations;
		readonly TextBlock				_ActiveOperationsLabel	= new TextBlock { Margin = new Thickness(4) };
		readonly TextBlock				_NoOperationsLabel		= new TextBlock { Margin = new Thickness(4), Text = Localized.String("NoOperations") };
		internal readonly StackPanel	ListPanel				= new StackPanel();

		public OperationListViewDataSource DataSource { get; private set; }

		public uint NumberOfActiveOperations
		{
			get { return _NumberOfActiveOperations; }
			set
			{
				_NumberOfActiveOperations = value;
				_ActiveOperationsLabel.Text = Localized.String("ActiveOperations", "count", value.ToString());
			}
		}

		public static OperationListViewController GetInstance()
		{
			if (_Instance == null)
			{
				_Instance = new OperationListViewController();
			}

			return _Instance;
		}

		OperationListViewController()
		{
			// The data source only stores this page here, and it touches ListPanel later, in
			// ReloadData, once the controls exist.
			DataSource = new OperationListViewDataSource(this);

			DockPanel root = new DockPanel();
			DockPanel.SetDock(_ActiveOperationsLabel, Dock.Top);
			DockPanel.SetDock(_NoOperationsLabel, Dock.Top);
			root.Children.Add(_ActiveOperationsLabel);
			root.Children.Add(_NoOperationsLabel);
			// Added last, so the DockPanel's last child fills the remaining space with the
			// scrolling list.
			root.Children.Add(new ScrollViewer { Content = ListPanel });
			Content = root;

			// Going through the setter fills the count label's text, which would otherwise stay
			// empty.
			NumberOfActiveOperations = 0;
			SetHasOperations(false);
		}

		public void SetHasOperations(bool hasOperations)
		{
			// Collapsed rather than Hidden, so the notice gives its space back to the list.
			_NoOperationsLabel.Visibility = hasOperations ? Visibility.Collapsed : Visibility.Visible;
		}
	}
}
