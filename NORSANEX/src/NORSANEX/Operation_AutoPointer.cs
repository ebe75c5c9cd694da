/*
 * Wraps a native auto pointer to an operation, and unsafePointer hands out the operation inside it
 * without taking it over. Dispose, also run by the finalizer, frees the native object only when
 * the wrapper was built with cMemoryOwn true.
 */
namespace NORSANEX {

using System;
using System.Runtime.InteropServices;

public class Operation_AutoPointer : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal Operation_AutoPointer(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(Operation_AutoPointer obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~Operation_AutoPointer() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          NORSANEXToolKitPINVOKE.delete_Operation_AutoPointer(swigCPtr);
        }
        // Zeroing the handle makes any later Dispose call do nothing, so the native object is
        // deleted at most once.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// The operation stays owned by the auto pointer, so the returned wrapper never frees it. A zero
  /// pointer gives null.
  /// </summary>
  public Operation unsafePointer() {
    IntPtr cPtr = NORSANEXToolKitPINVOKE.Operation_AutoPointer_unsafePointer(swigCPtr);
    Operation ret = (cPtr == IntPtr.Zero) ? null : new Operation(cPtr, false);
    return ret;
  }

}

}
