using System.IO;
using NORSANEX;

namespace Externals.Helpers
{
	public static class Image
	{
		/// <summary>
		/// A name is looked up in the toolkit's images folder; a rooted path (a device's icon) is
		/// returned as it is.
		/// </summary>
		public static string FullPathForImageNamed(string imageName)
		{
			if (string.IsNullOrEmpty(imageName) || Path.IsPathRooted(imageName))
				return imageName;

			return Path.Combine(Config.Instance.imagesFolder(), imageName);
		}
	}
}
