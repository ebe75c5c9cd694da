using NORSANEX.Debugging;

namespace NORSANEX.IPC {

	/// <summary>
	/// Writes through Stef, each line prefixed with the logger's name.
	/// </summary>
	public class IPCLogger {

		readonly string _Name;

		public IPCLogger(string name) {
			_Name = name;
		}

		public void Log(object message) {
			Stef.Log("[" + _Name + "] " + message);
		}

		public void Warning(string message) {
			Stef.Warning("[" + _Name + "] " + message);
		}

		public void Error(string message) {
			Stef.Error("[" + _Name + "] " + message);
		}

	}

}
