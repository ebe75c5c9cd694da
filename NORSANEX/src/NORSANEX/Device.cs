/*
 * Wraps a native device object on top of BasicObject, with two handles: the upcast one in the base
 * and the derived one here. The query methods pass the derived pointer to native code and return
 * its answers: identifier, reachability, icon path and disk space. DeviceFromNORSANEXObject turns
 * a general toolkit object into a device wrapper that does not own it.
 */
namespace NORSANEX {

using System;
using System.Runtime.InteropServices;

public class Device : BasicObject {
  private HandleRef swigCPtr;

  /// <summary>
  /// The base receives the pointer converted to BasicObject's type; this class keeps the original
  /// pointer for calls made as a device.
  /// </summary>
  internal Device(IntPtr cPtr, bool cMemoryOwn) : base(NORSANEXToolKitPINVOKE.Device_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(Device obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~Device() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          NORSANEXToolKitPINVOKE.delete_Device(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      // The owner flag was cleared above, so the base only drops its pointer and the native device
      // is deleted at most once.
      base.Dispose();
    }
  }

  public enum ReachabilityStatus {
    /// <summary>
    /// The order sets the values: native 0 means not reachable and 1 means reachable via USB, as
    /// cast in reachabilityStatus.
    /// </summary>
    ReachabilityStatusNotReachable,
    ReachabilityStatusReachableViaUSB
  }

  /// <summary>
  /// Null when the object is not a device. The wrapper does not own the device.
  /// </summary>
  public static Device DeviceFromNORSANEXObject(BasicObject obj) {
    // A null obj passes a zero pointer to native code.
    IntPtr cPtr = NORSANEXToolKitPINVOKE.Device_DeviceFromNORSANEXObject(BasicObject.getCPtr(obj));
    Device ret = (cPtr == IntPtr.Zero) ? null : new Device(cPtr, false);
    return ret;
  }

  public virtual string udid() {
    string ret = NORSANEXToolKitPINVOKE.Device_udid(swigCPtr);
    return ret;
  }

  public virtual Device.ReachabilityStatus reachabilityStatus() {
    // The native int is cast without a check; a value other than 0 or 1 becomes an unnamed enum
    // value.
    Device.ReachabilityStatus ret = (Device.ReachabilityStatus)NORSANEXToolKitPINVOKE.Device_reachabilityStatus(swigCPtr);
    return ret;
  }

  public virtual string iconPath() {
    string ret = NORSANEXToolKitPINVOKE.Device_iconPath(swigCPtr);
    return ret;
  }

  public virtual ulong totalDiskSpace() {
    ulong ret = NORSANEXToolKitPINVOKE.Device_totalDiskSpace(swigCPtr);
    return ret;
  }

  public virtual ulong availableDiskSpace() {
    ulong ret = NORSANEXToolKitPINVOKE.Device_availableDiskSpace(swigCPtr);
    return ret;
  }
}

}
