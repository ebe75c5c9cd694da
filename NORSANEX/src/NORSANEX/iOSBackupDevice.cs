/*
 * Wraps a native backup device as an iOSDevice subclass and overrides deviceInfos and
 * storageManager to call its own native entry points. The constructor hands the upcast pointer to
 * the base class, and Dispose frees this class's native object before calling the base Dispose.
 */
namespace NORSANEX {
  public class iOSBackupDevice : iOSDevice {
    private System.Runtime.InteropServices.HandleRef swigCPtr;

    /// <summary>
    /// The base class gets the upcast pointer, and this class keeps the raw one for its own native
    /// calls.
    /// </summary>
    internal iOSBackupDevice(global::System.IntPtr cPtr, bool cMemoryOwn) : base(NORSANEXToolKitPINVOKE.iOSBackupDevice_SWIGUpcast(cPtr), cMemoryOwn) {
      swigCPtr = new System.Runtime.InteropServices.HandleRef(this, cPtr);
    }

    internal static System.Runtime.InteropServices.HandleRef getCPtr(iOSBackupDevice obj) {
      return (obj == null) ? new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero) : obj.swigCPtr;
    }

    ~iOSBackupDevice() {
      Dispose();
    }

    /// <summary>
    /// The inherited ownership flag is cleared before delete_iOSBackupDevice, and the handle is
    /// zeroed, so repeated calls or the finalizer do nothing more.
    /// </summary>
    public override void Dispose() {
      lock(this) {
        if (swigCPtr.Handle != System.IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            NORSANEXToolKitPINVOKE.delete_iOSBackupDevice(swigCPtr);
          }
          swigCPtr = new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero);
        }
        System.GC.SuppressFinalize(this);
        base.Dispose();
      }
    }

    public static string ErrorDomain {
      get {
        string ret = NORSANEXToolKitPINVOKE.iOSBackupDevice_ErrorDomain_get();
        return ret;
      } 
    }

    /// <summary>
    /// The returned pair vector is owned by the caller's wrapper.
    /// </summary>
    public override String_String_Pair_Vector deviceInfos() {
      String_String_Pair_Vector ret = new String_String_Pair_Vector(NORSANEXToolKitPINVOKE.iOSBackupDevice_deviceInfos(swigCPtr), true);
      return ret;
    }

    /// <summary>
    /// The storage manager wrapper does not own its native object, and a zero pointer yields null.
    /// </summary>
    public override StorageManager storageManager() {
      global::System.IntPtr cPtr = NORSANEXToolKitPINVOKE.iOSBackupDevice_storageManager(swigCPtr);
      StorageManager ret = (cPtr == global::System.IntPtr.Zero) ? null : new StorageManager(cPtr, false);
      return ret;
    }
  }

}
