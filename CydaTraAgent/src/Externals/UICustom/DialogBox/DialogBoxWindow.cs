using System;
using System.Windows;
using System.Windows.Controls;
using DevKit.L10N;

namespace Externals.UICustom.DialogBox
{
	/// <summary>
	/// A modal message box with one button per DialogButton; the result is the clicked button's
	/// ResultValue, or null when the window is closed otherwise.
	/// </summary>
	public class DialogBoxWindow : Window
	{
		Int32? _Result;

		DialogBoxWindow(string title, string message, params DialogButton[] buttons)
		{
			Title					= title;
			SizeToContent			= SizeToContent.WidthAndHeight;
			ResizeMode				= ResizeMode.NoResize;
			WindowStartupLocation	= WindowStartupLocation.CenterScreen;

			StackPanel buttonPanel = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
			foreach (DialogButton dialogButton in buttons)
			{
				Button button = new Button
				{
					Content		= dialogButton.Text,
					IsDefault	= dialogButton.BehaviorType == DialogButton.Behavior.Default,
					IsCancel	= dialogButton.BehaviorType == DialogButton.Behavior.Cancel,
					MinWidth	= 72,
					Margin		= new Thickness(4)
				};
				button.Click += (sender, e) => { _Result = dialogButton.ResultValue; Close(); };
				buttonPanel.Children.Add(button);
			}

			StackPanel panel = new StackPanel { Margin = new Thickness(12), MaxWidth = 420 };
			panel.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(4, 4, 4, 12) });
			panel.Children.Add(buttonPanel);
			Content = panel;
		}

		/// <summary>
		/// Shown on the application's UI thread and returns once it is closed, whatever thread
		/// calls it.
		/// </summary>
		public static void ShowDialogBoxError(string title, string message, DialogResultDelegate callback)
		{
			Int32? result = null;

			Application.Current.Dispatcher.Invoke((Action)(() =>
			{
				DialogBoxWindow window = new DialogBoxWindow(title, message,
					new DialogButton(Localized.String("OK"), DialogButton.Behavior.Default, (int) DialogButtonsKind.OK));
				window.ShowDialog();
				result = window._Result;
			}));

			if (callback != null)
				callback(result);
		}
	}
}
