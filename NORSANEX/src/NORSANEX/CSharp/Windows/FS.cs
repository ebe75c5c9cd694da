/*
 * Returns the managed directory-size sum as an unsigned byte count.
 */
namespace NORSANEX.CSharp.Windows {

	public static class FS {

		public static ulong GetDirectorySize(string path) {
			return (ulong)Helpers.FileSystemUtils.GetDirectorySize(path);
		}

	}

}
