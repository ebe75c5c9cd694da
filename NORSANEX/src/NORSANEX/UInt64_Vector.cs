/*
 * Wraps a native vector handle whose only operation is disposal. An owning wrapper deletes the
 * native object once, and a borrowing one only drops its handle.
 */
namespace NORSANEX {

using System;
using System.Runtime.InteropServices;

public class UInt64_Vector : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal UInt64_Vector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(UInt64_Vector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~UInt64_Vector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          NORSANEXToolKitPINVOKE.delete_UInt64_Vector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // After Dispose the finalizer has nothing left to do, so it is suppressed.
      GC.SuppressFinalize(this);
    }
  }

}

}
