/*
 * Wraps a native object from the NORSANEXToolKitPINVOKE layer, so Dispose or the finalizer deletes
 * it only when this wrapper owns it.
 */
namespace NORSANEX {

using System;
using System.Runtime.InteropServices;

public class BoostFilesystemPath : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal BoostFilesystemPath(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(BoostFilesystemPath obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~BoostFilesystemPath() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // Clearing ownership before deleting, and zeroing the handle afterwards, keeps repeated
          // Dispose calls from freeing the native object twice.
          swigCMemOwn = false;
          NORSANEXToolKitPINVOKE.delete_BoostFilesystemPath(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public BoostFilesystemPath() : this(NORSANEXToolKitPINVOKE.new_BoostFilesystemPath(), true) {
  }

}

}
