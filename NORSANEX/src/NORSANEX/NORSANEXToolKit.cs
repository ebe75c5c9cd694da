namespace NORSANEX {

/// <summary>
/// The toolkit's module functions. The toolkit keeps the delegates it is given, so callers hold
/// them for the life of the process.
/// </summary>
public class NORSANEXToolKit {
  public static void setDirectorySizeCallBack(DirectorySizeDelegate callback) {
    NORSANEXToolKitPINVOKE.setDirectorySizeCallBack(callback);
  }

  public static void setResizeCallback(ImageResizeDelegate callback) {
    NORSANEXToolKitPINVOKE.setResizeCallback(callback);
  }

}

}
