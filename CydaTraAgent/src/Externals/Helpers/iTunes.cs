/*
 * Looks for mobile device components in two places. First it checks a private copy under the
 * shared application data folder, which must hold all five listed files. Failing that, it checks a
 * system install under the common program files folder.
 */
using System;
using System.IO;
using NORSANEX;

namespace Externals.Helpers
{
	/// <summary>
	/// Tells whether the mobile device components the toolkit needs are installed, by the files the
	/// installer's integrity check looks for.
	/// </summary>
	public class iTunes : Singleton<iTunes>
	{
		protected iTunes() {}

		public bool HasMinimumComponentsToRunCydaTraInstalled()
		{
			string current = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "PrivaZa", "cydaTra", "MobileDevice", "Current");
			string commonFiles = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
			string mobileDeviceSupport = Path.Combine(commonFiles, "Apple", "Mobile Device Support");
			string applicationSupport = Path.Combine(commonFiles, "Apple", "Apple Application Support");

			// The private copy counts only when every listed file is present; one missing runtime
			// DLL sends the check on to the system install.
			if (_AllExist(current, "CoreFoundation.dll", "MobileDevice.dll", "AppleMobileDeviceProcess.exe", "vcruntime140.dll", "msvcp140.dll"))
				return true;

			// The system install needs MobileDevice.dll, with CoreFoundation.dll in either of the
			// two support folders.
			return File.Exists(Path.Combine(mobileDeviceSupport, "MobileDevice.dll"))
				&& (File.Exists(Path.Combine(mobileDeviceSupport, "CoreFoundation.dll")) || File.Exists(Path.Combine(applicationSupport, "CoreFoundation.dll")));
		}

		static bool _AllExist(string folder, params string[] fileNames)
		{
			// Stops at the first missing file, and an empty list counts as all present.
			foreach (string fileName in fileNames)
				if (!File.Exists(Path.Combine(folder, fileName)))
					return false;
			return true;
		}
	}
}
