/*
 * Wraps a native app manager object so callers can list, launch, back up, install, uninstall and
 * extract apps through calls into NORSANEXToolKitPINVOKE. Each method passes the stored native
 * handle plus its arguments to the native side, casting enums to int and turning vectors into raw
 * handles with getCPtr. Any returned native object is wrapped in a managed object that owns it.
 * Methods that take a string or a String_Vector check for an exception held by the native layer
 * and rethrow it before returning. Dispose releases this class's native object first and then
 * calls the base Dispose.
 */
namespace NORSANEX {
  public class iOSAppManager : DatasetMobileManager {
    /// <summary>
    /// Handle to the derived native object, kept apart from the upcast pointer that the base class
    /// holds. HandleRef keeps this wrapper alive for the length of each native call, so the
    /// finalizer cannot free the object mid-call.
    /// </summary>
    private System.Runtime.InteropServices.HandleRef swigCPtr;

    /// <summary>
    /// The base class is given the pointer converted by iOSAppManager_SWIGUpcast, while this class
    /// keeps the raw pointer. Both wrappers therefore refer to one native object, and cMemoryOwn
    /// decides whether Dispose may delete it.
    /// </summary>
    internal iOSAppManager(global::System.IntPtr cPtr, bool cMemoryOwn) : base(NORSANEXToolKitPINVOKE.iOSAppManager_SWIGUpcast(cPtr), cMemoryOwn) {
      swigCPtr = new System.Runtime.InteropServices.HandleRef(this, cPtr);
    }

    /// <summary>
    /// A null wrapper is mapped to a zero handle, so the native side receives a null pointer
    /// instead of this method throwing.
    /// </summary>
    internal static System.Runtime.InteropServices.HandleRef getCPtr(iOSAppManager obj) {
      return (obj == null) ? new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero) : obj.swigCPtr;
    }

    /// <summary>
    /// The finalizer reuses Dispose. Because Dispose clears the handle and suppresses finalization,
    /// the native object is deleted at most once, whether Dispose is called explicitly or by the
    /// finalizer.
    /// </summary>
    ~iOSAppManager() {
      Dispose();
    }

    /// <summary>
    /// The lock keeps two Dispose calls, such as an explicit call racing the finalizer, from both
    /// reaching the native delete.
    /// </summary>
    public override void Dispose() {
      lock(this) {
        if (swigCPtr.Handle != System.IntPtr.Zero) {
          // The ownership flag is cleared before delete_iOSAppManager, so a second call skips the
          // delete. Wrappers built with cMemoryOwn false only drop their handle and never free the
          // native object.
          if (swigCMemOwn) {
            swigCMemOwn = false;
            NORSANEXToolKitPINVOKE.delete_iOSAppManager(swigCPtr);
          }
          // After the handle is zeroed, every later Dispose call skips the whole block.
          swigCPtr = new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero);
        }
        System.GC.SuppressFinalize(this);
        // The base class is released after this class's own handle, including when this object
        // never owned its native memory.
        base.Dispose();
      }
    }

    /// <summary>
    /// The value is read from the native side on each access and is not cached here.
    /// </summary>
    public static string ErrorDomain {
      get {
        string ret = NORSANEXToolKitPINVOKE.iOSAppManager_ErrorDomain_get();
        return ret;
      } 
    }

    public static string NotificationiOSAppsUpdate {
      get {
        string ret = NORSANEXToolKitPINVOKE.iOSAppManager_NotificationiOSAppsUpdate_get();
        return ret;
      } 
    }

    /// <summary>
    /// The call is forwarded with this object's own handle, not the base class's upcast one.
    /// </summary>
    public override void clearData() {
      NORSANEXToolKitPINVOKE.iOSAppManager_clearData(swigCPtr);
    }

    /// <summary>
    /// The values are implicit, so 0 = Full, 1 = AppOnly and 2 = DocumentsOnly. These integers are
    /// what the native calls receive.
    /// </summary>
    public enum AppArchiveType {
      AppArchiveTypeFull,
      AppArchiveTypeAppOnly,
      AppArchiveTypeDocumentsOnly
    }

    /// <summary>
    /// Numbering starts at 1, so casting any member gives 1 to 4, and 0 matches no member.
    /// </summary>
    public enum AppType {
      AppTypeUserFileSharing = 1,
      AppTypeUserAll = 2,
      AppTypeSystem = 3,
      AppTypeAll = 4
    }

    /// <summary>
    /// The returned map wrapper owns its native map, so disposing or finalizing it frees the map.
    /// </summary>
    public String_iOSApp_ObjectMap apps() {
      String_iOSApp_ObjectMap ret = new String_iOSApp_ObjectMap(NORSANEXToolKitPINVOKE.iOSAppManager_apps(swigCPtr), true);
      return ret;
    }

    /// <summary>
    /// Nothing is returned and no pending exception is checked. The result must come from
    /// elsewhere, such as apps().
    /// </summary>
    public void getAppsASync(iOSAppManager.AppType appType) {
      NORSANEXToolKitPINVOKE.iOSAppManager_getAppsASync(swigCPtr, (int)appType);
    }

    /// <summary>
    /// Error.getCPtr turns a null error into a zero pointer, so null is passed through to the
    /// native side. No pending exception is checked, unlike launchApp.
    /// </summary>
    public String_iOSApp_ObjectMap getAppsSync(iOSAppManager.AppType appType, bool getDiskUsage, Error error) {
      String_iOSApp_ObjectMap ret = new String_iOSApp_ObjectMap(NORSANEXToolKitPINVOKE.iOSAppManager_getAppsSync__SWIG_0(swigCPtr, (int)appType, getDiskUsage, Error.getCPtr(error)), true);
      return ret;
    }

    /// <summary>
    /// Same as the overload above but without an Error argument. It reaches a separate native entry
    /// point.
    /// </summary>
    public String_iOSApp_ObjectMap getAppsSync(iOSAppManager.AppType appType, bool getDiskUsage) {
      String_iOSApp_ObjectMap ret = new String_iOSApp_ObjectMap(NORSANEXToolKitPINVOKE.iOSAppManager_getAppsSync__SWIG_1(swigCPtr, (int)appType, getDiskUsage), true);
      return ret;
    }

    /// <summary>
    /// Only the app type is passed. Disk usage and error handling are left to the native default of
    /// this entry point.
    /// </summary>
    public String_iOSApp_ObjectMap getAppsSync(iOSAppManager.AppType appType) {
      String_iOSApp_ObjectMap ret = new String_iOSApp_ObjectMap(NORSANEXToolKitPINVOKE.iOSAppManager_getAppsSync__SWIG_2(swigCPtr, (int)appType), true);
      return ret;
    }

    /// <summary>
    /// If the native call left a pending exception, it is thrown here and the bool result is
    /// discarded.
    /// </summary>
    public bool launchApp(string bundleID) {
      bool ret = NORSANEXToolKitPINVOKE.iOSAppManager_launchApp(swigCPtr, bundleID);
      if (NORSANEXToolKitPINVOKE.SWIGPendingException.Pending) throw NORSANEXToolKitPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// The returned Operation_AutoPointer owns its native operation. runType is passed as its int
    /// value.
    /// </summary>
    public Operation_AutoPointer backupApps(Operation.RunType runType) {
      Operation_AutoPointer ret = new Operation_AutoPointer(NORSANEXToolKitPINVOKE.iOSAppManager_backupApps__SWIG_0(swigCPtr, (int)runType), true);
      return ret;
    }


    /// <summary>
    /// Uses a separate native entry point that takes no run type.
    /// </summary>
    public Operation_AutoPointer backupApps() {
      Operation_AutoPointer ret = new Operation_AutoPointer(NORSANEXToolKitPINVOKE.iOSAppManager_backupApps__SWIG_1(swigCPtr), true);
      return ret;
    }


    /// <summary>
    /// appOrIPAPaths is passed by handle, so a null vector reaches the native side as a zero
    /// pointer. Failures reported there surface as the exception rethrown below.
    /// </summary>
    public Operation_AutoPointer installApplication(String_Vector appOrIPAPaths, iOSAppManager.AppArchiveType archiveType, Operation.RunType runType, bool ignoreInternalErrors) {
      Operation_AutoPointer ret = new Operation_AutoPointer(NORSANEXToolKitPINVOKE.iOSAppManager_installApplication__SWIG_0(swigCPtr, String_Vector.getCPtr(appOrIPAPaths), (int)archiveType, (int)runType, ignoreInternalErrors), true);
      if (NORSANEXToolKitPINVOKE.SWIGPendingException.Pending) throw NORSANEXToolKitPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// This overload drops ignoreInternalErrors but otherwise matches the overload above.
    /// </summary>
    public Operation_AutoPointer installApplication(String_Vector appOrIPAPaths, iOSAppManager.AppArchiveType archiveType, Operation.RunType runType) {
      Operation_AutoPointer ret = new Operation_AutoPointer(NORSANEXToolKitPINVOKE.iOSAppManager_installApplication__SWIG_1(swigCPtr, String_Vector.getCPtr(appOrIPAPaths), (int)archiveType, (int)runType), true);
      if (NORSANEXToolKitPINVOKE.SWIGPendingException.Pending) throw NORSANEXToolKitPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    public Operation_AutoPointer installApplication(String_Vector appOrIPAPaths, iOSAppManager.AppArchiveType archiveType) {
      Operation_AutoPointer ret = new Operation_AutoPointer(NORSANEXToolKitPINVOKE.iOSAppManager_installApplication__SWIG_2(swigCPtr, String_Vector.getCPtr(appOrIPAPaths), (int)archiveType), true);
      if (NORSANEXToolKitPINVOKE.SWIGPendingException.Pending) throw NORSANEXToolKitPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Uninstalls by bundle ID. Errors raised on the native side are rethrown after the call, and
    /// the caller owns the returned operation.
    /// </summary>
    public Operation_AutoPointer uninstallApplication(String_Vector bundleIDs, Operation.RunType runType, bool ignoreInternalErrors) {
      Operation_AutoPointer ret = new Operation_AutoPointer(NORSANEXToolKitPINVOKE.iOSAppManager_uninstallApplication__SWIG_0(swigCPtr, String_Vector.getCPtr(bundleIDs), (int)runType, ignoreInternalErrors), true);
      if (NORSANEXToolKitPINVOKE.SWIGPendingException.Pending) throw NORSANEXToolKitPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    public Operation_AutoPointer uninstallApplication(String_Vector bundleIDs, Operation.RunType runType) {
      Operation_AutoPointer ret = new Operation_AutoPointer(NORSANEXToolKitPINVOKE.iOSAppManager_uninstallApplication__SWIG_1(swigCPtr, String_Vector.getCPtr(bundleIDs), (int)runType), true);
      if (NORSANEXToolKitPINVOKE.SWIGPendingException.Pending) throw NORSANEXToolKitPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    public Operation_AutoPointer uninstallApplication(String_Vector bundleIDs) {
      Operation_AutoPointer ret = new Operation_AutoPointer(NORSANEXToolKitPINVOKE.iOSAppManager_uninstallApplication__SWIG_2(swigCPtr, String_Vector.getCPtr(bundleIDs)), true);
      if (NORSANEXToolKitPINVOKE.SWIGPendingException.Pending) throw NORSANEXToolKitPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// destinationPath is marshalled as a string next to the vector handle. A pending native
    /// exception is rethrown before the operation is returned.
    /// </summary>
    public Operation_AutoPointer extractApplication(String_Vector bundleIDs, string destinationPath, iOSAppManager.AppArchiveType archiveType, Operation.RunType runType, bool ignoreInternalErrors) {
      Operation_AutoPointer ret = new Operation_AutoPointer(NORSANEXToolKitPINVOKE.iOSAppManager_extractApplication__SWIG_0(swigCPtr, String_Vector.getCPtr(bundleIDs), destinationPath, (int)archiveType, (int)runType, ignoreInternalErrors), true);
      if (NORSANEXToolKitPINVOKE.SWIGPendingException.Pending) throw NORSANEXToolKitPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    public Operation_AutoPointer extractApplication(String_Vector bundleIDs, string destinationPath, iOSAppManager.AppArchiveType archiveType, Operation.RunType runType) {
      Operation_AutoPointer ret = new Operation_AutoPointer(NORSANEXToolKitPINVOKE.iOSAppManager_extractApplication__SWIG_1(swigCPtr, String_Vector.getCPtr(bundleIDs), destinationPath, (int)archiveType, (int)runType), true);
      if (NORSANEXToolKitPINVOKE.SWIGPendingException.Pending) throw NORSANEXToolKitPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    public Operation_AutoPointer extractApplication(String_Vector bundleIDs, string destinationPath, iOSAppManager.AppArchiveType archiveType) {
      Operation_AutoPointer ret = new Operation_AutoPointer(NORSANEXToolKitPINVOKE.iOSAppManager_extractApplication__SWIG_2(swigCPtr, String_Vector.getCPtr(bundleIDs), destinationPath, (int)archiveType), true);
      if (NORSANEXToolKitPINVOKE.SWIGPendingException.Pending) throw NORSANEXToolKitPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Each of these fields is read from native code once, when the type is initialized, and then
    /// stays fixed.
    /// </summary>
    public static readonly int ErrorCodeLookupApplications = NORSANEXToolKitPINVOKE.iOSAppManager_ErrorCodeLookupApplications_get();
    public static readonly int ErrorCodeGetIcon = NORSANEXToolKitPINVOKE.iOSAppManager_ErrorCodeGetIcon_get();
  }

}
