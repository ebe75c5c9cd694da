using System.Collections.Concurrent;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;
using NORSANEX;
using NORSANEX.Debugging;
using Externals.Datasets.BaseClasses;
using Externals.UICustom.DialogBox;
using CydaTra.Shared;
using CydaTraAgent.Services;
namespace CydaTraAgent {
	/// <summary>
	/// Tabs of the agent's main popup.
	/// </summary>
	public enum AgentMainPopupTab {
		Operations,
		Shortcuts,
	}

	/// <summary>
	/// The agent: configures the toolkit, serves the main app on "CydaTraAgentService" and shows
	/// the popup with the Operations and Shortcuts tabs.
	/// </summary>
	public partial class App : Application {
		AgentServiceServer _AgentServiceServer;

		public CydaTraServiceClient CydaTraServiceClient { get; private set; }

		public AgentMainPopupWindow MainPopupWindow { get; private set; }

		void _App_Startup(object sender, StartupEventArgs e) {
			Configuration.SetConfigurationForType(Configuration.Type.Agent);

			CydaTraServiceClient = new CydaTraServiceClient();
			MainPopupWindow = new AgentMainPopupWindow();

			// The server queues the handler on this dispatcher, so the tab is only touched from
			// the UI thread.
			_AgentServiceServer = new AgentServiceServer();
			_AgentServiceServer.OnOperationsWithModifiedState = MainPopupWindow.OperationsViewController.AddOperation;
			_AgentServiceServer.Start();

			MainPopupWindow.Show();
		}

		void _App_Exit(object sender, ExitEventArgs e) {
			_AgentServiceServer.Stop();
		}
	}
}
