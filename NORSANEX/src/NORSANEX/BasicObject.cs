namespace NORSANEX {

using System;
using System.Reflection;
using System.Runtime.InteropServices;

/// <summary>
/// Base of the toolkit's objects. A wrapper built over a zero pointer has no native object, which
/// HasSwigHandle() reports.
/// </summary>
public class BasicObject : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal BasicObject(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(BasicObject obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~BasicObject() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          NORSANEXToolKitPINVOKE.delete_BasicObject(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public bool HasSwigHandle() {
    return swigCPtr.Handle != IntPtr.Zero;
  }

  /// <summary>
  /// Wraps the same native object in a T through its (IntPtr, bool) constructor. The new wrapper
  /// does not own the object, so only this one frees it.
  /// </summary>
  public T convertToType<T>() {
    if (!HasSwigHandle()) {
      return default(T);
    }
    return (T)Activator.CreateInstance(typeof(T), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { swigCPtr.Handle, false }, null);
  }

}

}
