/*
 * Wraps a native map handle with no operations of its own beyond disposal. The native object is
 * deleted only when the wrapper was built with cMemoryOwn set.
 */
namespace NORSANEX {

using System;
using System.Runtime.InteropServices;

public class String_iOSApp_ObjectMap : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal String_iOSApp_ObjectMap(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(String_iOSApp_ObjectMap obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~String_iOSApp_ObjectMap() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      // A zero handle means the object was already disposed or never had a native object, and in
      // either case nothing is freed.
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          NORSANEXToolKitPINVOKE.delete_String_iOSApp_ObjectMap(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

}

}
