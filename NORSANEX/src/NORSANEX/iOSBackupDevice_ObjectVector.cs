/*
 * Wraps a native vector of iOSBackupDevice objects as an ObjectVectorBase<iOSBackupDevice>. Every
 * method forwards the stored handle to a matching native entry point. Elements are returned as
 * non-owning wrappers, or null for a zero pointer. Only the vector's own memory, and any
 * UInt64_Vector returned by indexesOfObject, is freed through managed Dispose.
 */
namespace NORSANEX {
  public class iOSBackupDevice_ObjectVector : ObjectVectorBase<iOSBackupDevice>, System.IDisposable {
    private System.Runtime.InteropServices.HandleRef swigCPtr;
    /// <summary>
    /// Holds whether Dispose must delete the native vector. It is true for vectors created through
    /// the public constructors.
    /// </summary>
    protected bool swigCMemOwn;

    internal iOSBackupDevice_ObjectVector(global::System.IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new System.Runtime.InteropServices.HandleRef(this, cPtr);
    }

    internal static System.Runtime.InteropServices.HandleRef getCPtr(iOSBackupDevice_ObjectVector obj) {
      return (obj == null) ? new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero) : obj.swigCPtr;
    }

    ~iOSBackupDevice_ObjectVector() {
      Dispose();
    }

    /// <summary>
    /// The lock together with the zeroed handle lets this run more than once, for example
    /// explicitly and then from the finalizer, while deleting only once.
    /// </summary>
    public virtual void Dispose() {
      lock(this) {
        if (swigCPtr.Handle != System.IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            NORSANEXToolKitPINVOKE.delete_iOSBackupDevice_ObjectVector(swigCPtr);
          }
          swigCPtr = new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero);
        }
        System.GC.SuppressFinalize(this);
      }
    }

    /// <summary>
    /// This is re-read from native code on each access.
    /// </summary>
    public static ulong NotFound {
      get {
        ulong ret = NORSANEXToolKitPINVOKE.iOSBackupDevice_ObjectVector_NotFound_get();
        return ret;
      } 
    }

    public iOSBackupDevice_ObjectVector() : this(NORSANEXToolKitPINVOKE.new_iOSBackupDevice_ObjectVector__SWIG_0(), true) {
    }

    /// <summary>
    /// Builds an owned native copy of objectVector. A null source is passed as a zero pointer, and
    /// any pending native exception is thrown after construction.
    /// </summary>
    public iOSBackupDevice_ObjectVector(iOSBackupDevice_ObjectVector objectVector) : this(NORSANEXToolKitPINVOKE.new_iOSBackupDevice_ObjectVector__SWIG_1(iOSBackupDevice_ObjectVector.getCPtr(objectVector)), true) {
      if (NORSANEXToolKitPINVOKE.SWIGPendingException.Pending) throw NORSANEXToolKitPINVOKE.SWIGPendingException.Retrieve();
    }

    public override ulong count() {
      ulong ret = NORSANEXToolKitPINVOKE.iOSBackupDevice_ObjectVector_count(swigCPtr);
      return ret;
    }

    public bool containsObject(iOSBackupDevice o) {
      bool ret = NORSANEXToolKitPINVOKE.iOSBackupDevice_ObjectVector_containsObject(swigCPtr, iOSBackupDevice.getCPtr(o));
      return ret;
    }

    public ulong indexOfObject(iOSBackupDevice o) {
      ulong ret = NORSANEXToolKitPINVOKE.iOSBackupDevice_ObjectVector_indexOfObject(swigCPtr, iOSBackupDevice.getCPtr(o));
      return ret;
    }

    public UInt64_Vector indexesOfObject(iOSBackupDevice o) {
      UInt64_Vector ret = new UInt64_Vector(NORSANEXToolKitPINVOKE.iOSBackupDevice_ObjectVector_indexesOfObject(swigCPtr, iOSBackupDevice.getCPtr(o)), true);
      return ret;
    }

    /// <summary>
    /// The element wrapper gets cMemoryOwn false, so disposing it leaves the vector's object alive.
    /// A zero pointer gives null.
    /// </summary>
    public override iOSBackupDevice objectAtIndex(ulong pos) {
      global::System.IntPtr cPtr = NORSANEXToolKitPINVOKE.iOSBackupDevice_ObjectVector_objectAtIndex(swigCPtr, pos);
      iOSBackupDevice ret = (cPtr == global::System.IntPtr.Zero) ? null : new iOSBackupDevice(cPtr, false);
      return ret;
    }

    public iOSBackupDevice firstObject() {
      global::System.IntPtr cPtr = NORSANEXToolKitPINVOKE.iOSBackupDevice_ObjectVector_firstObject(swigCPtr);
      iOSBackupDevice ret = (cPtr == global::System.IntPtr.Zero) ? null : new iOSBackupDevice(cPtr, false);
      return ret;
    }

    /// <summary>
    /// Like firstObject, this returns null for a zero pointer and otherwise a borrowed wrapper.
    /// </summary>
    public iOSBackupDevice lastObject() {
      global::System.IntPtr cPtr = NORSANEXToolKitPINVOKE.iOSBackupDevice_ObjectVector_lastObject(swigCPtr);
      iOSBackupDevice ret = (cPtr == global::System.IntPtr.Zero) ? null : new iOSBackupDevice(cPtr, false);
      return ret;
    }

    /// <summary>
    /// Only the handle of o is passed, and a null o becomes a zero pointer. Whatever is stored is
    /// decided by the native side.
    /// </summary>
    public void addObject(iOSBackupDevice o) {
      NORSANEXToolKitPINVOKE.iOSBackupDevice_ObjectVector_addObject(swigCPtr, iOSBackupDevice.getCPtr(o));
    }

    public void removeObjectAtIndex(ulong i) {
      NORSANEXToolKitPINVOKE.iOSBackupDevice_ObjectVector_removeObjectAtIndex(swigCPtr, i);
    }

    /// <summary>
    /// The index is an unsigned 64-bit value, and range handling is left to the native side.
    /// </summary>
    public void insertObjectAtIndex(iOSBackupDevice o, ulong i) {
      NORSANEXToolKitPINVOKE.iOSBackupDevice_ObjectVector_insertObjectAtIndex(swigCPtr, iOSBackupDevice.getCPtr(o), i);
    }

    public void replaceObjectAtIndex(iOSBackupDevice o, ulong i) {
      NORSANEXToolKitPINVOKE.iOSBackupDevice_ObjectVector_replaceObjectAtIndex(swigCPtr, iOSBackupDevice.getCPtr(o), i);
    }

    public void removeAllObjects() {
      NORSANEXToolKitPINVOKE.iOSBackupDevice_ObjectVector_removeAllObjects(swigCPtr);
    }
  }
}
