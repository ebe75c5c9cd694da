/*
 * Wraps a native iOS device as a Device. The constructor gives the base class the upcast pointer
 * and keeps the original pointer for its own native calls. Dispose, called directly or from the
 * finalizer, releases the device part before the base class runs its own cleanup.
 */
namespace NORSANEX {

using System;
using System.Runtime.InteropServices;

public class iOSDevice : Device {
  private HandleRef swigCPtr;

  internal iOSDevice(IntPtr cPtr, bool cMemoryOwn) : base(NORSANEXToolKitPINVOKE.iOSDevice_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(iOSDevice obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~iOSDevice() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          // swigCMemOwn is the field inherited from Device. It is cleared before the native
          // delete, so a repeated Dispose cannot delete twice, and base.Dispose runs with it
          // already false.
          swigCMemOwn = false;
          NORSANEXToolKitPINVOKE.delete_iOSDevice(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public virtual String_String_Pair_Vector deviceInfos() {
    // The true flag makes the returned vector the owner of what the native call hands back.
    String_String_Pair_Vector ret = new String_String_Pair_Vector(NORSANEXToolKitPINVOKE.iOSDevice_deviceInfos(swigCPtr), true);
    return ret;
  }

  /// <summary>
  /// The storage manager belongs to the device and is not freed by its wrapper. A zero pointer
  /// gives null.
  /// </summary>
  public virtual StorageManager storageManager() {
    IntPtr cPtr = NORSANEXToolKitPINVOKE.iOSDevice_storageManager(swigCPtr);
    StorageManager ret = (cPtr == IntPtr.Zero) ? null : new StorageManager(cPtr, false);
    return ret;
  }

}

}
