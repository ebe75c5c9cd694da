using System.Collections.Concurrent;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;
using NORSANEX;
using NORSANEX.Debugging;
using NORSANEX.UI;
using Externals.Datasets.BaseClasses;
using Externals.UICustom.DialogBox;
using CydaTraAgent.Areas;
using CydaTraAgent.Networking;
using MessageBoxIcon = NORSANEX.UI.MessageBoxIcon;
namespace CydaTraAgent {
	/// <summary>
	/// Tabs of the agent's main popup.
	/// </summary>
	public enum AgentMainPopupTab {
		Operations,
		Shortcuts,
	}
}
