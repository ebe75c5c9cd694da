/*
 * Wraps a native vector of iOSApp objects as an ObjectVectorBase<iOSApp>. Every query and edit is
 * forwarded to NORSANEXToolKitPINVOKE with the vector's handle. Element getters return wrappers
 * that do not own their native objects, while indexesOfObject returns a vector that the caller
 * owns. Vectors created through the public constructors own their native memory, and Dispose frees
 * it once.
 */
namespace NORSANEX {
  public class iOSApp_ObjectVector : ObjectVectorBase<iOSApp>, System.IDisposable {
    private System.Runtime.InteropServices.HandleRef swigCPtr;
    /// <summary>
    /// This flag is true only for vectors this wrapper must delete. Dispose clears it before
    /// deleting, so the delete cannot run twice.
    /// </summary>
    protected bool swigCMemOwn;

    /// <summary>
    /// Only stores the pointer and the ownership flag. The public constructors below route through
    /// here with ownership true.
    /// </summary>
    internal iOSApp_ObjectVector(global::System.IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new System.Runtime.InteropServices.HandleRef(this, cPtr);
    }

    internal static System.Runtime.InteropServices.HandleRef getCPtr(iOSApp_ObjectVector obj) {
      return (obj == null) ? new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero) : obj.swigCPtr;
    }

    ~iOSApp_ObjectVector() {
      Dispose();
    }

    /// <summary>
    /// Dispose frees only this object's native vector and does not call any base Dispose.
    /// </summary>
    public virtual void Dispose() {
      lock(this) {
        if (swigCPtr.Handle != System.IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            NORSANEXToolKitPINVOKE.delete_iOSApp_ObjectVector(swigCPtr);
          }
          swigCPtr = new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero);
        }
        System.GC.SuppressFinalize(this);
      }
    }

    /// <summary>
    /// The value is fetched from native code on each access.
    /// </summary>
    public static ulong NotFound {
      get {
        ulong ret = NORSANEXToolKitPINVOKE.iOSApp_ObjectVector_NotFound_get();
        return ret;
      } 
    }

    /// <summary>
    /// Creates an empty native vector that this wrapper owns.
    /// </summary>
    public iOSApp_ObjectVector() : this(NORSANEXToolKitPINVOKE.new_iOSApp_ObjectVector__SWIG_0(), true) {
    }

    /// <summary>
    /// Copies objectVector on the native side. A null argument becomes a zero pointer, and any
    /// native exception is rethrown after the copy is made.
    /// </summary>
    public iOSApp_ObjectVector(iOSApp_ObjectVector objectVector) : this(NORSANEXToolKitPINVOKE.new_iOSApp_ObjectVector__SWIG_1(iOSApp_ObjectVector.getCPtr(objectVector)), true) {
      if (NORSANEXToolKitPINVOKE.SWIGPendingException.Pending) throw NORSANEXToolKitPINVOKE.SWIGPendingException.Retrieve();
    }

    public override ulong count() {
      ulong ret = NORSANEXToolKitPINVOKE.iOSApp_ObjectVector_count(swigCPtr);
      return ret;
    }

    public bool containsObject(iOSApp o) {
      bool ret = NORSANEXToolKitPINVOKE.iOSApp_ObjectVector_containsObject(swigCPtr, iOSApp.getCPtr(o));
      return ret;
    }

    public ulong indexOfObject(iOSApp o) {
      ulong ret = NORSANEXToolKitPINVOKE.iOSApp_ObjectVector_indexOfObject(swigCPtr, iOSApp.getCPtr(o));
      return ret;
    }

    /// <summary>
    /// The returned UInt64_Vector owns its native memory, unlike the element getters.
    /// </summary>
    public UInt64_Vector indexesOfObject(iOSApp o) {
      UInt64_Vector ret = new UInt64_Vector(NORSANEXToolKitPINVOKE.iOSApp_ObjectVector_indexesOfObject(swigCPtr, iOSApp.getCPtr(o)), true);
      return ret;
    }

    /// <summary>
    /// A zero pointer comes back as null. Otherwise the element wrapper is built with cMemoryOwn
    /// false, so disposing it never frees the object held by the vector.
    /// </summary>
    public override iOSApp objectAtIndex(ulong pos) {
      global::System.IntPtr cPtr = NORSANEXToolKitPINVOKE.iOSApp_ObjectVector_objectAtIndex(swigCPtr, pos);
      iOSApp ret = (cPtr == global::System.IntPtr.Zero) ? null : new iOSApp(cPtr, false);
      return ret;
    }

    /// <summary>
    /// Returns null when the native side gives a zero pointer. The element is borrowed, as in
    /// objectAtIndex.
    /// </summary>
    public iOSApp firstObject() {
      global::System.IntPtr cPtr = NORSANEXToolKitPINVOKE.iOSApp_ObjectVector_firstObject(swigCPtr);
      iOSApp ret = (cPtr == global::System.IntPtr.Zero) ? null : new iOSApp(cPtr, false);
      return ret;
    }

    public iOSApp lastObject() {
      global::System.IntPtr cPtr = NORSANEXToolKitPINVOKE.iOSApp_ObjectVector_lastObject(swigCPtr);
      iOSApp ret = (cPtr == global::System.IntPtr.Zero) ? null : new iOSApp(cPtr, false);
      return ret;
    }

    public void addObject(iOSApp o) {
      NORSANEXToolKitPINVOKE.iOSApp_ObjectVector_addObject(swigCPtr, iOSApp.getCPtr(o));
    }

    public void removeObjectAtIndex(ulong i) {
      NORSANEXToolKitPINVOKE.iOSApp_ObjectVector_removeObjectAtIndex(swigCPtr, i);
    }

    /// <summary>
    /// The index is a ulong, so negative positions cannot be expressed. Range handling is left to
    /// the native side.
    /// </summary>
    public void insertObjectAtIndex(iOSApp o, ulong i) {
      NORSANEXToolKitPINVOKE.iOSApp_ObjectVector_insertObjectAtIndex(swigCPtr, iOSApp.getCPtr(o), i);
    }

    public void replaceObjectAtIndex(iOSApp o, ulong i) {
      NORSANEXToolKitPINVOKE.iOSApp_ObjectVector_replaceObjectAtIndex(swigCPtr, iOSApp.getCPtr(o), i);
    }

    public void removeAllObjects() {
      NORSANEXToolKitPINVOKE.iOSApp_ObjectVector_removeAllObjects(swigCPtr);
    }
  }
}
