/*
 * Wraps a native dataset manager that is also a BasicObject. The base class holds the upcast
 * pointer and this class holds the derived one, and Dispose clears this class's handle first and
 * the base's second.
 */
namespace NORSANEX {

using System;
using System.Runtime.InteropServices;

public class DatasetMobileManager : BasicObject {
  private HandleRef swigCPtr;

  /// <summary>
  /// The pointer is converted to the base-class pointer for BasicObject, while the original pointer
  /// is kept here for derived calls.
  /// </summary>
  internal DatasetMobileManager(IntPtr cPtr, bool cMemoryOwn) : base(NORSANEXToolKitPINVOKE.DatasetMobileManager_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(DatasetMobileManager obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~DatasetMobileManager() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          NORSANEXToolKitPINVOKE.delete_DatasetMobileManager(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      // swigCMemOwn is already false by this point, so base.Dispose only zeroes its handle and
      // does not delete the object a second time.
      base.Dispose();
    }
  }

  public virtual void clearData() {
    NORSANEXToolKitPINVOKE.DatasetMobileManager_clearData(swigCPtr);
  }

}

}
