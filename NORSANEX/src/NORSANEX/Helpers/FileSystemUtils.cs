using System.IO;

namespace NORSANEX.Helpers {

	public static class FileSystemUtils {

		/// <summary>
		/// A missing file counts as 0 bytes.
		/// </summary>
		public static long GetFileSize(string path) {
			FileInfo info = new FileInfo(path);
			return info.Exists ? info.Length : 0;
		}

		/// <summary>
		/// The sum of the sizes of every file below path, subfolders included. A missing folder
		/// counts as 0 bytes.
		/// </summary>
		public static long GetDirectorySize(string path) {
			if (!Directory.Exists(path))
				return 0;
			long size = 0;
			foreach (string file in Directory.EnumerateFiles(path, "*", SearchOption.AllDirectories))
				size += new FileInfo(file).Length;
			return size;
		}

	}

}
