using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace NORSANEX.Helpers {

	public static class ImageHelper {

		/// <summary>
		/// Writes a copy of the source image scaled to fit within width x height, keeping its aspect
		/// ratio and never enlarging it. The destination's extension chooses JPEG (.jpg/.jpeg) or
		/// PNG. Returns false when the image cannot be read or written.
		/// </summary>
		public static bool GenerateThumbnail(string sourcePath, string destinationPath, uint width, uint height) {
			try {
				using (Image source = Image.FromFile(sourcePath)) {
					double scale = Math.Min(1.0, Math.Min((double)width / source.Width, (double)height / source.Height));
					int thumbnailWidth = Math.Max(1, (int)Math.Round(source.Width * scale));
					int thumbnailHeight = Math.Max(1, (int)Math.Round(source.Height * scale));
					using (Bitmap thumbnail = new Bitmap(thumbnailWidth, thumbnailHeight))
					using (Graphics graphics = Graphics.FromImage(thumbnail)) {
						graphics.DrawImage(source, 0, 0, thumbnailWidth, thumbnailHeight);
						string extension = Path.GetExtension(destinationPath).ToLowerInvariant();
						thumbnail.Save(destinationPath, (extension == ".jpg" || extension == ".jpeg") ? ImageFormat.Jpeg : ImageFormat.Png);
					}
				}
				return true;
			} catch (Exception e) {
				Debugging.Stef.Warning("Could not generate the thumbnail of: " + sourcePath + "\n[" + e.GetType().Name + "] Message: " + e.Message);
				return false;
			}
		}

	}

}
