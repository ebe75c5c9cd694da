/*
 * Wraps a native vector of iOSDevice objects as an ObjectVectorBase<iOSDevice>. Each method passes
 * the vector handle, and an element handle or index where needed, to the native toolkit. Returned
 * elements are non-owning wrappers. An owned vector is deleted once by Dispose, which runs
 * explicitly or from the finalizer.
 */
namespace NORSANEX {
  public class iOSDevice_ObjectVector : ObjectVectorBase<iOSDevice>, System.IDisposable {
    private System.Runtime.InteropServices.HandleRef swigCPtr;
    /// <summary>
    /// The ownership flag is cleared by Dispose before the native delete, which keeps the delete to
    /// at most one call.
    /// </summary>
    protected bool swigCMemOwn;

    internal iOSDevice_ObjectVector(global::System.IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new System.Runtime.InteropServices.HandleRef(this, cPtr);
    }

    internal static System.Runtime.InteropServices.HandleRef getCPtr(iOSDevice_ObjectVector obj) {
      return (obj == null) ? new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero) : obj.swigCPtr;
    }

    ~iOSDevice_ObjectVector() {
      Dispose();
    }

    /// <summary>
    /// Zeroing the handle makes later calls skip the block. SuppressFinalize stops the finalizer
    /// from running afterwards.
    /// </summary>
    public virtual void Dispose() {
      lock(this) {
        if (swigCPtr.Handle != System.IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            NORSANEXToolKitPINVOKE.delete_iOSDevice_ObjectVector(swigCPtr);
          }
          swigCPtr = new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero);
        }
        System.GC.SuppressFinalize(this);
      }
    }

    public static ulong NotFound {
      get {
        ulong ret = NORSANEXToolKitPINVOKE.iOSDevice_ObjectVector_NotFound_get();
        return ret;
      } 
    }

    /// <summary>
    /// The new empty native vector is owned by this wrapper and freed by Dispose.
    /// </summary>
    public iOSDevice_ObjectVector() : this(NORSANEXToolKitPINVOKE.new_iOSDevice_ObjectVector__SWIG_0(), true) {
    }

    /// <summary>
    /// The copy is made on the native side. A null source becomes a zero pointer, and a native
    /// exception is rethrown from the constructor.
    /// </summary>
    public iOSDevice_ObjectVector(iOSDevice_ObjectVector objectVector) : this(NORSANEXToolKitPINVOKE.new_iOSDevice_ObjectVector__SWIG_1(iOSDevice_ObjectVector.getCPtr(objectVector)), true) {
      if (NORSANEXToolKitPINVOKE.SWIGPendingException.Pending) throw NORSANEXToolKitPINVOKE.SWIGPendingException.Retrieve();
    }

    /// <summary>
    /// The count is a ulong, so it is never negative.
    /// </summary>
    public override ulong count() {
      ulong ret = NORSANEXToolKitPINVOKE.iOSDevice_ObjectVector_count(swigCPtr);
      return ret;
    }

    public bool containsObject(iOSDevice o) {
      bool ret = NORSANEXToolKitPINVOKE.iOSDevice_ObjectVector_containsObject(swigCPtr, iOSDevice.getCPtr(o));
      return ret;
    }

    public ulong indexOfObject(iOSDevice o) {
      ulong ret = NORSANEXToolKitPINVOKE.iOSDevice_ObjectVector_indexOfObject(swigCPtr, iOSDevice.getCPtr(o));
      return ret;
    }

    /// <summary>
    /// The caller owns the returned index vector and should dispose it.
    /// </summary>
    public UInt64_Vector indexesOfObject(iOSDevice o) {
      UInt64_Vector ret = new UInt64_Vector(NORSANEXToolKitPINVOKE.iOSDevice_ObjectVector_indexesOfObject(swigCPtr, iOSDevice.getCPtr(o)), true);
      return ret;
    }

    /// <summary>
    /// The returned wrapper is non-owning, so disposing it does not free the element held by the
    /// vector. A zero pointer gives null.
    /// </summary>
    public override iOSDevice objectAtIndex(ulong pos) {
      global::System.IntPtr cPtr = NORSANEXToolKitPINVOKE.iOSDevice_ObjectVector_objectAtIndex(swigCPtr, pos);
      iOSDevice ret = (cPtr == global::System.IntPtr.Zero) ? null : new iOSDevice(cPtr, false);
      return ret;
    }

    public iOSDevice firstObject() {
      global::System.IntPtr cPtr = NORSANEXToolKitPINVOKE.iOSDevice_ObjectVector_firstObject(swigCPtr);
      iOSDevice ret = (cPtr == global::System.IntPtr.Zero) ? null : new iOSDevice(cPtr, false);
      return ret;
    }

    public iOSDevice lastObject() {
      global::System.IntPtr cPtr = NORSANEXToolKitPINVOKE.iOSDevice_ObjectVector_lastObject(swigCPtr);
      iOSDevice ret = (cPtr == global::System.IntPtr.Zero) ? null : new iOSDevice(cPtr, false);
      return ret;
    }

    public void addObject(iOSDevice o) {
      NORSANEXToolKitPINVOKE.iOSDevice_ObjectVector_addObject(swigCPtr, iOSDevice.getCPtr(o));
    }

    public void removeObjectAtIndex(ulong i) {
      NORSANEXToolKitPINVOKE.iOSDevice_ObjectVector_removeObjectAtIndex(swigCPtr, i);
    }

    public void insertObjectAtIndex(iOSDevice o, ulong i) {
      NORSANEXToolKitPINVOKE.iOSDevice_ObjectVector_insertObjectAtIndex(swigCPtr, iOSDevice.getCPtr(o), i);
    }

    /// <summary>
    /// o is passed by handle, with null becoming a zero pointer. The index and its range are
    /// checked only on the native side.
    /// </summary>
    public void replaceObjectAtIndex(iOSDevice o, ulong i) {
      NORSANEXToolKitPINVOKE.iOSDevice_ObjectVector_replaceObjectAtIndex(swigCPtr, iOSDevice.getCPtr(o), i);
    }

    /// <summary>
    /// Clears the native vector. Element wrappers obtained earlier still point at native objects
    /// whose lifetime is managed there.
    /// </summary>
    public void removeAllObjects() {
      NORSANEXToolKitPINVOKE.iOSDevice_ObjectVector_removeAllObjects(swigCPtr);
    }
  }
}
