namespace NORSANEX {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// An item of a storage, named by its URL: "afc://UDID/path" on a device, a plain path on this
/// computer. Dates are Unix timestamps.
/// </summary>
public class StorageObject : BasicObject {
  private HandleRef swigCPtr;

  protected internal StorageObject(IntPtr cPtr, bool cMemoryOwn) : base(NORSANEXToolKitPINVOKE.StorageObject_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(StorageObject obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~StorageObject() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          NORSANEXToolKitPINVOKE.delete_StorageObject(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public StorageObject(string url) : this(NORSANEXToolKitPINVOKE.new_StorageObject(url), true) {
  }

  public virtual string url() {
    string ret = NORSANEXToolKitPINVOKE.StorageObject_url(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Null for an item on this computer. The wrapper does not own the device.
  /// </summary>
  public virtual Device device() {
    IntPtr cPtr = NORSANEXToolKitPINVOKE.StorageObject_device(swigCPtr);
    Device ret = (cPtr == IntPtr.Zero) ? null : new Device(cPtr, false);
    return ret;
  }

  public virtual bool exists() {
    bool ret = NORSANEXToolKitPINVOKE.StorageObject_exists(swigCPtr);
    return ret;
  }

  public virtual bool isDirectory() {
    bool ret = NORSANEXToolKitPINVOKE.StorageObject_isDirectory(swigCPtr);
    return ret;
  }

  public virtual ulong size() {
    ulong ret = NORSANEXToolKitPINVOKE.StorageObject_size(swigCPtr);
    return ret;
  }

  public virtual long creationDate() {
    long ret = NORSANEXToolKitPINVOKE.StorageObject_creationDate(swigCPtr);
    return ret;
  }

  public virtual long modificationDate() {
    long ret = NORSANEXToolKitPINVOKE.StorageObject_modificationDate(swigCPtr);
    return ret;
  }
}

}
