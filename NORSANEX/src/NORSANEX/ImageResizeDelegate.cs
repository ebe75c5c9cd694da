namespace NORSANEX {

/// <summary>
/// Writes a resized copy of sourcePath to destinationPath; false when it could not.
/// </summary>
public delegate bool ImageResizeDelegate(string sourcePath, string destinationPath, uint width, uint height);

}
