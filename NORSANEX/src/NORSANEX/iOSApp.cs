/*
 * Wraps one native iOSApp object through a SWIG handle. Dispose, called directly or from the
 * finalizer, deletes the native object only if this wrapper owns it, then zeroes the handle so
 * that later calls do nothing.
 */
namespace NORSANEX {

using System;
using System.Runtime.InteropServices;

public class iOSApp : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal iOSApp(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(iOSApp obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~iOSApp() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          NORSANEXToolKitPINVOKE.delete_iOSApp(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

}

}
