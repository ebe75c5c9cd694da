/*
 * Wraps a native backup item held by pointer. Dispose deletes the native object only when this
 * wrapper owns it, then zeroes the pointer, so any later call, including the finalizer's, finds
 * nothing left to free.
 */
namespace NORSANEX {

using System;
using System.Runtime.InteropServices;

public class BackupItem : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal BackupItem(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(BackupItem obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~BackupItem() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // Ownership is cleared before the delete call, so a repeated Dispose cannot free the
          // object twice.
          swigCMemOwn = false;
          NORSANEXToolKitPINVOKE.delete_BackupItem(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

}

}
