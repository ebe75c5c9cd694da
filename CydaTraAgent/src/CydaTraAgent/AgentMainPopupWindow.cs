/*
 * Builds the agent popup. It creates the operations and shortcuts pages once, then adds one tab
 * for each AgentMainPopupTab value, and each tab's frame shows one of those pages.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using DevKit.L10N;
using CydaTraAgent.Operations;
using CydaTraAgent.Shortcuts;
namespace CydaTraAgent {
	/// <summary>
	/// The agent's popup: one tab per AgentMainPopupTab, each hosting its page in a frame.
	/// </summary>
	public class AgentMainPopupWindow : Window {
		readonly TabControl _TabControl = new TabControl();

		public OperationsViewController OperationsViewController { get; private set; }
		public ShortcutsViewController ShortcutsViewController { get; private set; }

		public AgentMainPopupWindow() {
			Title = "cydaTra Mini";
			Width = 360;
			Height = 480;

			OperationsViewController = new OperationsViewController();
			ShortcutsViewController = new ShortcutsViewController();

			// Tabs follow the enum's declared order, and any value other than Operations gets the
			// shortcuts page.
			foreach (AgentMainPopupTab tab in Enum.GetValues(typeof(AgentMainPopupTab))) {
				// Hiding the navigation UI keeps the back and forward buttons off each frame.
				Frame frame = new Frame { NavigationUIVisibility = NavigationUIVisibility.Hidden };
				frame.Navigate(tab == AgentMainPopupTab.Operations ? (Page) OperationsViewController : ShortcutsViewController);
				// The header is looked up by the enum value's name, for example "Operations".
				_TabControl.Items.Add(new TabItem { Header = Localized.String(tab.ToString()), Content = frame });
			}

			Content = _TabControl;
		}
	}
}
