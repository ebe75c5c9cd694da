using System.Reflection;

namespace NORSANEX.CSharp.Windows {

	public static class Application {

		/// <summary>
		/// The version of the program that was started, for example "1.2.0.0".
		/// </summary>
		public static string ApplicationVersionString() {
			return (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version.ToString();
		}

	}

}
