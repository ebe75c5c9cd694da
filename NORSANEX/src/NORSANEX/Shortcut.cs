/*
 * Wraps a native shortcut and reads its Url from the native side on every access, without caching
 * it. Dispose frees the native object only when the wrapper owns it. It then zeroes the handle, so
 * a second Dispose or the finalizer frees nothing.
 */
namespace NORSANEX {

using System;
using System.Runtime.InteropServices;

public class Shortcut : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal Shortcut(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(Shortcut obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~Shortcut() {
    Dispose();
  }

  public virtual void Dispose() {
    // Locking the wrapper keeps two Dispose calls on different threads from deleting the native
    // object twice.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          NORSANEXToolKitPINVOKE.delete_Shortcut(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public string Url {
    get {
      string ret = NORSANEXToolKitPINVOKE.Shortcut_Url_get(swigCPtr);
      return ret;
    } 
  }
}

}
