using System;

namespace NORSANEX.Debugging {

	/// <summary>
	/// The one logger: each line goes to the standard error stream with its level.
	/// </summary>
	public static class Stef {

		public static void Log(object message) {
			_Write("LOG", message);
		}

		public static void Warning(string message) {
			_Write("WARNING", message);
		}

		/// <summary>
		/// The message is a format string only when args are given.
		/// </summary>
		public static void Error(string message, params object[] args) {
			_Write("ERROR", (args != null && args.Length > 0) ? string.Format(message, args) : message);
		}

		static void _Write(string level, object message) {
			Console.Error.WriteLine(System.DateTime.Now.ToString("HH:mm:ss.fff") + " [" + level + "] " + message);
		}

	}

}
