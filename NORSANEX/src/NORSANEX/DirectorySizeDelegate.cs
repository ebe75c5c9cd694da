namespace NORSANEX {

/// <summary>
/// Size in bytes of everything under path, asked for by the toolkit.
/// </summary>
public delegate ulong DirectorySizeDelegate(string path);

}
