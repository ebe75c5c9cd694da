/*
 * Wraps the toolkit's native configuration. Callers get the shared, unowned object from Instance
 * and push settings into it, one setter per setting. Each setter passes the wrapper's pointer and
 * the value straight to native code, and the string setters then rethrow any error that native
 * code queued. Only three folder settings can also be read back.
 */
namespace NORSANEX {

using System;
using System.Runtime.InteropServices;

public class Config : IDisposable {
  /// <summary>
  /// Pointer to the native config; Dispose sets it to zero, and from then on every call passes a
  /// zero pointer.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True only when this wrapper must delete the native object; the wrapper that Instance returns
  /// is built with false.
  /// </summary>
  protected bool swigCMemOwn;

  internal Config(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(Config obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// The finalizer calls Dispose, so an owned object that nobody disposed is still deleted, on the
  /// finalizer thread.
  /// </summary>
  ~Config() {
    Dispose();
  }

  /// <summary>
  /// On the unowned Instance wrapper this only zeroes the handle and leaves the native config
  /// alive, so reading Instance again gives a working wrapper.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          NORSANEXToolKitPINVOKE.delete_Config(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// The toolkit's single configuration; the wrapper does not own it.
  /// </summary>
  public static Config Instance {
    get {
      // Each read builds a new wrapper around the same native object. A zero pointer gives null,
      // so check the result before calling setters.
      IntPtr cPtr = NORSANEXToolKitPINVOKE.Config_Instance_get();
      Config ret = (cPtr == IntPtr.Zero) ? null : new Config(cPtr, false);
      return ret;
    } 
  }

  /// <summary>
  /// Passed to native as its int value.
  /// </summary>
  public enum PhotoExportFormat {
  }

  /// <summary>
  /// Every setter writes into whatever native object this wrapper points at; after Dispose that is
  /// a zero pointer.
  /// </summary>
  public void isAgent(bool value) {
    NORSANEXToolKitPINVOKE.Config_isAgent(swigCPtr, value);
  }

  public void lang(string value) {
    NORSANEXToolKitPINVOKE.Config_lang(swigCPtr, value);
    // Native code queues an error raised while handling a string instead of throwing it. Checking
    // Pending right after the call rethrows that error here, in managed code.
    if (NORSANEXToolKitPINVOKE.SWIGPendingException.Pending) throw NORSANEXToolKitPINVOKE.SWIGPendingException.Retrieve();
  }

  public void langForDateTime(string value) {
    NORSANEXToolKitPINVOKE.Config_langForDateTime(swigCPtr, value);
    if (NORSANEXToolKitPINVOKE.SWIGPendingException.Pending) throw NORSANEXToolKitPINVOKE.SWIGPendingException.Retrieve();
  }

  public void cacheFolder(string value) {
    NORSANEXToolKitPINVOKE.Config_cacheFolder(swigCPtr, value);
    if (NORSANEXToolKitPINVOKE.SWIGPendingException.Pending) throw NORSANEXToolKitPINVOKE.SWIGPendingException.Retrieve();
  }

  public void prefFolder(string value) {
    NORSANEXToolKitPINVOKE.Config_prefFolder(swigCPtr, value);
    if (NORSANEXToolKitPINVOKE.SWIGPendingException.Pending) throw NORSANEXToolKitPINVOKE.SWIGPendingException.Retrieve();
  }

  public void resourcesFolder(string value) {
    NORSANEXToolKitPINVOKE.Config_resourcesFolder(swigCPtr, value);
    if (NORSANEXToolKitPINVOKE.SWIGPendingException.Pending) throw NORSANEXToolKitPINVOKE.SWIGPendingException.Retrieve();
  }

  public void appID(string value) {
    NORSANEXToolKitPINVOKE.Config_appID(swigCPtr, value);
    if (NORSANEXToolKitPINVOKE.SWIGPendingException.Pending) throw NORSANEXToolKitPINVOKE.SWIGPendingException.Retrieve();
  }

  public void appName(string value) {
    NORSANEXToolKitPINVOKE.Config_appName(swigCPtr, value);
    if (NORSANEXToolKitPINVOKE.SWIGPendingException.Pending) throw NORSANEXToolKitPINVOKE.SWIGPendingException.Retrieve();
  }

  public void appVersion(string value) {
    NORSANEXToolKitPINVOKE.Config_appVersion(swigCPtr, value);
    if (NORSANEXToolKitPINVOKE.SWIGPendingException.Pending) throw NORSANEXToolKitPINVOKE.SWIGPendingException.Retrieve();
  }

  public void trackingID(string value) {
    NORSANEXToolKitPINVOKE.Config_trackingID(swigCPtr, value);
    if (NORSANEXToolKitPINVOKE.SWIGPendingException.Pending) throw NORSANEXToolKitPINVOKE.SWIGPendingException.Retrieve();
  }

  public void dataExportDelimiter(string value) {
    NORSANEXToolKitPINVOKE.Config_dataExportDelimiter(swigCPtr, value);
    if (NORSANEXToolKitPINVOKE.SWIGPendingException.Pending) throw NORSANEXToolKitPINVOKE.SWIGPendingException.Retrieve();
  }

  public void iTunesVersion(string value) {
    NORSANEXToolKitPINVOKE.Config_iTunesVersion(swigCPtr, value);
    if (NORSANEXToolKitPINVOKE.SWIGPendingException.Pending) throw NORSANEXToolKitPINVOKE.SWIGPendingException.Retrieve();
  }

  public void displayAlliOSApps(bool value) {
    // The bool, int and uint setters skip the pending-error check that the string setters make.
    NORSANEXToolKitPINVOKE.Config_displayAlliOSApps(swigCPtr, value);
  }

  public void contactExportAsSingleVCard(bool value) {
    NORSANEXToolKitPINVOKE.Config_contactExportAsSingleVCard(swigCPtr, value);
  }

  public void clearCacheFolderOnQuit(bool value) {
    NORSANEXToolKitPINVOKE.Config_clearCacheFolderOnQuit(swigCPtr, value);
  }

  public void forgetDevicesAndPairingRecordsOnQuit(bool value) {
    NORSANEXToolKitPINVOKE.Config_forgetDevicesAndPairingRecordsOnQuit(swigCPtr, value);
  }

  /// <summary>
  /// The mode is sent as a plain int and its range is not checked here.
  /// </summary>
  public void iTunesLibraryMatchingMode(int value) {
    NORSANEXToolKitPINVOKE.Config_iTunesLibraryMatchingMode(swigCPtr, value);
  }

  public void photoExportFormat(Config.PhotoExportFormat value) {
    NORSANEXToolKitPINVOKE.Config_photoExportFormat(swigCPtr, (int)value);
  }

  public void videoExportFormat(Config.PhotoExportFormat value) {
    // Video formats use the same PhotoExportFormat enum and are also sent as its int value.
    NORSANEXToolKitPINVOKE.Config_videoExportFormat(swigCPtr, (int)value);
  }

  /// <summary>
  /// The quality value goes to native code unchanged; no range is enforced on this side.
  /// </summary>
  public void photoExportQuality(uint value) {
    NORSANEXToolKitPINVOKE.Config_photoExportQuality(swigCPtr, value);
  }

  public void videoExportQuality(uint value) {
    NORSANEXToolKitPINVOKE.Config_videoExportQuality(swigCPtr, value);
  }

  /// <summary>
  /// This is a reading overload. tempFolder, imagesFolder and toolKitResourceFolder each have one,
  /// unlike the write-only settings above.
  /// </summary>
  public string tempFolder() {
    string ret = NORSANEXToolKitPINVOKE.Config_tempFolder__SWIG_0(swigCPtr);
    return ret;
  }

  public void tempFolder(string value) {
    // The writing overload checks for a queued native error like the other string setters.
    NORSANEXToolKitPINVOKE.Config_tempFolder__SWIG_1(swigCPtr, value);
    if (NORSANEXToolKitPINVOKE.SWIGPendingException.Pending) throw NORSANEXToolKitPINVOKE.SWIGPendingException.Retrieve();
  }

  public string imagesFolder() {
    string ret = NORSANEXToolKitPINVOKE.Config_imagesFolder__SWIG_0(swigCPtr);
    return ret;
  }

  public void imagesFolder(string value) {
    NORSANEXToolKitPINVOKE.Config_imagesFolder__SWIG_1(swigCPtr, value);
    if (NORSANEXToolKitPINVOKE.SWIGPendingException.Pending) throw NORSANEXToolKitPINVOKE.SWIGPendingException.Retrieve();
  }

  public string toolKitResourceFolder() {
    string ret = NORSANEXToolKitPINVOKE.Config_toolKitResourceFolder__SWIG_0(swigCPtr);
    return ret;
  }

  public void toolKitResourceFolder(string value) {
    NORSANEXToolKitPINVOKE.Config_toolKitResourceFolder__SWIG_1(swigCPtr, value);
    if (NORSANEXToolKitPINVOKE.SWIGPendingException.Pending) throw NORSANEXToolKitPINVOKE.SWIGPendingException.Retrieve();
  }

}

}
