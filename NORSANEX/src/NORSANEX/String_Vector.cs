/*
 * Wraps a native vector. The public constructor creates it with the given capacity and owns it, so
 * Dispose deletes it. Add appends one string on the native side.
 */
namespace NORSANEX {

using System;
using System.Runtime.InteropServices;

public class String_Vector : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal String_Vector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(String_Vector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~String_Vector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          NORSANEXToolKitPINVOKE.delete_String_Vector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public String_Vector(int capacity) : this(NORSANEXToolKitPINVOKE.new_String_Vector__SWIG_2(capacity), true) {
    // A native error is left as a pending exception; checking it right after the call rethrows it
    // here, so a failed construction surfaces as a managed exception.
    if (NORSANEXToolKitPINVOKE.SWIGPendingException.Pending) throw NORSANEXToolKitPINVOKE.SWIGPendingException.Retrieve();
  }

  public void Add(string x) {
    NORSANEXToolKitPINVOKE.String_Vector_Add(swigCPtr, x);
    // Same check as in the constructor, so a failed append throws at this point.
    if (NORSANEXToolKitPINVOKE.SWIGPendingException.Pending) throw NORSANEXToolKitPINVOKE.SWIGPendingException.Retrieve();
  }

}

}
