/*
 * Wraps a native voice memo handle with no readable members yet. Dispose deletes the native object
 * only if the wrapper owns it, and the finalizer calls the same Dispose.
 */
namespace NORSANEX {

using System;
using System.Runtime.InteropServices;

public class VoiceMemo : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal VoiceMemo(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(VoiceMemo obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~VoiceMemo() {
    Dispose();
  }

  public virtual void Dispose() {
    // The lock makes the check, the delete and the zeroing of the handle one step between threads.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          NORSANEXToolKitPINVOKE.delete_VoiceMemo(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

}

}
