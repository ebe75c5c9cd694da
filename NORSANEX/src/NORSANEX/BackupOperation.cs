/*
 * Wraps a native backup operation held by pointer. An owning wrapper deletes it once, from Dispose
 * or from the finalizer. A wrapper that does not own it only drops its pointer.
 */
namespace NORSANEX {

using System;
using System.Runtime.InteropServices;

public class BackupOperation : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal BackupOperation(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(BackupOperation obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~BackupOperation() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          NORSANEXToolKitPINVOKE.delete_BackupOperation(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // Runs even when the object is already disposed, so an explicit Dispose always keeps the
      // finalizer from running again.
      GC.SuppressFinalize(this);
    }
  }

}

}
