/*
 * Wraps the shared native device manager. Callers get it through getInstance, start the
 * asynchronous device notifications and match incoming notifications against the name strings read
 * from the static properties. storageShortcuts hands out new wrappers that the caller owns.
 */
namespace NORSANEX {

using System;
using System.Runtime.InteropServices;

public class DeviceManager : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// False for the getInstance wrapper, so disposing that wrapper leaves the native manager alive.
  /// </summary>
  protected bool swigCMemOwn;

  internal DeviceManager(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(DeviceManager obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~DeviceManager() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          NORSANEXToolKitPINVOKE.delete_DeviceManager(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Each of these properties reads the string from native code on every access; compare the value
  /// it returns with the names of incoming notifications.
  /// </summary>
  public static string NotificationDeviceAvailable {
    get {
      string ret = NORSANEXToolKitPINVOKE.DeviceManager_NotificationDeviceAvailable_get();
      return ret;
    } 
  }

  public static string NotificationDeviceStatusChanged {
    get {
      string ret = NORSANEXToolKitPINVOKE.DeviceManager_NotificationDeviceStatusChanged_get();
      return ret;
    } 
  }

  public static string NotificationDeviceRemoved {
    get {
      string ret = NORSANEXToolKitPINVOKE.DeviceManager_NotificationDeviceRemoved_get();
      return ret;
    } 
  }

  public static string NotificationDeviceConnectionFailed {
    get {
      string ret = NORSANEXToolKitPINVOKE.DeviceManager_NotificationDeviceConnectionFailed_get();
      return ret;
    } 
  }

  /// <summary>
  /// The key under which a notification's info holds the device it concerns.
  /// </summary>
  public static string NotificationInfoKeyDevice {
    get {
      string ret = NORSANEXToolKitPINVOKE.DeviceManager_NotificationInfoKeyDevice_get();
      return ret;
    } 
  }

  /// <summary>
  /// The shared manager; the wrapper does not own it.
  /// </summary>
  public static DeviceManager getInstance() {
    IntPtr cPtr = NORSANEXToolKitPINVOKE.DeviceManager_getInstance();
    // Every call builds a new wrapper around the same native manager; a zero pointer gives null.
    DeviceManager ret = (cPtr == IntPtr.Zero) ? null : new DeviceManager(cPtr, false);
    return ret;
  }

  /// <summary>
  /// Returns at once; the device notifications are posted from another thread.
  /// </summary>
  public virtual void startNotificationsASync() {
    // Only asks native code to start, and the notifications arrive on another thread, so handlers
    // must marshal to the UI thread themselves.
    NORSANEXToolKitPINVOKE.DeviceManager_startNotificationsASync(swigCPtr);
  }

  /// <summary>
  /// One caller-owned shortcut per storage root the toolkit offers.
  /// </summary>
  public virtual Shortcut[] storageShortcuts() {
    IntPtr[] cPtrs = NORSANEXToolKitPINVOKE.DeviceManager_storageShortcuts(swigCPtr);
    // ConvertAll keeps the native order and makes one wrapper per pointer, each built with
    // ownership set to true; an empty native array gives an empty result.
    Shortcut[] ret = Array.ConvertAll(cPtrs, cPtr => new Shortcut(cPtr, true));
    return ret;
  }
}

}
