using System;
using System.Windows;
using System.Windows.Controls;
using DevKit.L10N;
using NORSANEX;

namespace Externals.Operations
{
	/// <summary>
	/// One row of the operation list: its operation's name, status and progress, and the Stop, Pause
	/// and Resume buttons, which hand the operation to OnUserStop, OnUserPause and OnUserResume.
	/// </summary>
	public class OperationListViewItem : UserControl
	{
		public Operation			Operation		{ get; private set; }
		public Action<Operation>	OnUserStop		{ get; set; }
		public Action<Operation>	OnUserPause		{ get; set; }
		public Action<Operation>	OnUserResume	{ get; set; }

		readonly TextBlock		_NameLabel		= new TextBlock { FontWeight = FontWeights.Bold };
		readonly TextBlock		_StatusLabel	= new TextBlock();
		readonly ProgressBar	_ProgressBar	= new ProgressBar { Height = 6, Minimum = 0, Maximum = 1 };
		readonly Button			_StopButton		= new Button { Content = Localized.String("Stop_UserAction") };
		readonly Button			_PauseButton	= new Button { Content = Localized.String("Pause_UserAction") };
		readonly Button			_ResumeButton	= new Button { Content = Localized.String("Resume_UserAction") };

		public OperationListViewItem(Operation operation)
		{
			Operation = operation;

			_StopButton.Click	+= (sender, e) => { if (OnUserStop != null) OnUserStop(Operation); };
			_PauseButton.Click	+= (sender, e) => { if (OnUserPause != null) OnUserPause(Operation); };
			_ResumeButton.Click	+= (sender, e) => { if (OnUserResume != null) OnUserResume(Operation); };

			StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal };
			buttons.Children.Add(_StopButton);
			buttons.Children.Add(_PauseButton);
			buttons.Children.Add(_ResumeButton);

			StackPanel panel = new StackPanel { Margin = new Thickness(4) };
			panel.Children.Add(_NameLabel);
			panel.Children.Add(_StatusLabel);
			panel.Children.Add(_ProgressBar);
			panel.Children.Add(buttons);
			Content = panel;

			Refresh();
		}

		/// <summary>
		/// Pending, Running and Paused operations can still be stopped; the others are over.
		/// </summary>
		public static bool IsActive(Operation.Status status)
		{
			return status == Operation.Status.Pending || status == Operation.Status.Running || status == Operation.Status.Paused;
		}

		/// <summary>
		/// Re-reads the operation, whose properties are copied in place when its state changes.
		/// </summary>
		public void Refresh()
		{
			Operation.Status status = Operation.OperationStatus;

			_NameLabel.Text				= Operation.Name;
			_StatusLabel.Text			= status.ToString();
			_ProgressBar.Value			= Operation.Progress;
			_StopButton.IsEnabled		= IsActive(status);
			_PauseButton.IsEnabled		= status == Operation.Status.Running;
			_ResumeButton.IsEnabled		= status == Operation.Status.Paused;
		}
	}
}
