/*
 * Managed wrapper over a native vector of VoiceMemo objects. Each method passes the held native
 * pointer to a NORSANEXToolKitPINVOKE entry point and wraps any pointer that comes back. The
 * ownership flag decides whether Dispose, which the finalizer also calls, deletes the native
 * vector. After disposal the held pointer is zero.
 */
namespace NORSANEX {

using System;
using System.Runtime.InteropServices;

public class VoiceMemo_ObjectVector : ObjectVectorBase<VoiceMemo>, IDisposable {
  /// <summary>
  /// HandleRef ties the native pointer to this wrapper, so the wrapper stays reachable while a
  /// native call is using it.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True when this wrapper must delete the native vector; it is cleared before the delete so the
  /// delete runs at most once.
  /// </summary>
  protected bool swigCMemOwn;

  internal VoiceMemo_ObjectVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper maps to a zero native pointer instead of throwing.
  /// </summary>
  internal static HandleRef getCPtr(VoiceMemo_ObjectVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~VoiceMemo_ObjectVector() {
    Dispose();
  }
  /// <summary>
  /// Under the lock the handle is zeroed after the first call, so any later call finds a zero
  /// handle and skips the delete.
  /// </summary>
  new public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          NORSANEXToolKitPINVOKE.delete_VoiceMemo_ObjectVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Creates a new native vector that this wrapper owns.
  /// </summary>
  public VoiceMemo_ObjectVector() : this(NORSANEXToolKitPINVOKE.new_VoiceMemo_ObjectVector__SWIG_0(), true) {
  }

  public VoiceMemo_ObjectVector(VoiceMemo_ObjectVector objectVector) : this(NORSANEXToolKitPINVOKE.new_VoiceMemo_ObjectVector__SWIG_1(VoiceMemo_ObjectVector.getCPtr(objectVector)), true) {
    // A native-side failure during the copy is stored as pending and is rethrown here as a managed
    // exception.
    if (NORSANEXToolKitPINVOKE.SWIGPendingException.Pending) throw NORSANEXToolKitPINVOKE.SWIGPendingException.Retrieve();
  }

  public override ulong count() {
    ulong ret = NORSANEXToolKitPINVOKE.VoiceMemo_ObjectVector_count(swigCPtr);
    return ret;
  }

  public bool containsObject(VoiceMemo o) {
    bool ret = NORSANEXToolKitPINVOKE.VoiceMemo_ObjectVector_containsObject(swigCPtr, VoiceMemo.getCPtr(o));
    return ret;
  }

  public ulong indexOfObject(VoiceMemo o) {
    ulong ret = NORSANEXToolKitPINVOKE.VoiceMemo_ObjectVector_indexOfObject(swigCPtr, VoiceMemo.getCPtr(o));
    return ret;
  }

  public UInt64_Vector indexesOfObject(VoiceMemo o) {
    // The returned index vector is wrapped with ownership set to true.
    UInt64_Vector ret = new UInt64_Vector(NORSANEXToolKitPINVOKE.VoiceMemo_ObjectVector_indexesOfObject(swigCPtr, VoiceMemo.getCPtr(o)), true);
    return ret;
  }

  public override VoiceMemo objectAtIndex(ulong pos) {
    IntPtr cPtr = NORSANEXToolKitPINVOKE.VoiceMemo_ObjectVector_objectAtIndex(swigCPtr, pos);
    // A zero pointer yields null; otherwise the VoiceMemo wrapper is built with ownership set to
    // false.
    VoiceMemo ret = (cPtr == IntPtr.Zero) ? null : new VoiceMemo(cPtr, false);
    return ret;
  }

  public VoiceMemo firstObject() {
    IntPtr cPtr = NORSANEXToolKitPINVOKE.VoiceMemo_ObjectVector_firstObject(swigCPtr);
    VoiceMemo ret = (cPtr == IntPtr.Zero) ? null : new VoiceMemo(cPtr, false);
    return ret;
  }

  public VoiceMemo lastObject() {
    IntPtr cPtr = NORSANEXToolKitPINVOKE.VoiceMemo_ObjectVector_lastObject(swigCPtr);
    VoiceMemo ret = (cPtr == IntPtr.Zero) ? null : new VoiceMemo(cPtr, false);
    return ret;
  }

  public void addObject(VoiceMemo o) {
    NORSANEXToolKitPINVOKE.VoiceMemo_ObjectVector_addObject(swigCPtr, VoiceMemo.getCPtr(o));
  }

  public void removeObjectAtIndex(ulong i) {
    NORSANEXToolKitPINVOKE.VoiceMemo_ObjectVector_removeObjectAtIndex(swigCPtr, i);
  }

  public void insertObjectAtIndex(VoiceMemo o, ulong i) {
    NORSANEXToolKitPINVOKE.VoiceMemo_ObjectVector_insertObjectAtIndex(swigCPtr, VoiceMemo.getCPtr(o), i);
  }

  public void replaceObjectAtIndex(VoiceMemo o, ulong i) {
    NORSANEXToolKitPINVOKE.VoiceMemo_ObjectVector_replaceObjectAtIndex(swigCPtr, VoiceMemo.getCPtr(o), i);
  }

  public void removeAllObjects() {
    NORSANEXToolKitPINVOKE.VoiceMemo_ObjectVector_removeAllObjects(swigCPtr);
  }

  public static ulong NotFound {
    get {
      // Read from the native side on each access rather than cached.
      ulong ret = NORSANEXToolKitPINVOKE.VoiceMemo_ObjectVector_NotFound_get();
      return ret;
    } 
  }

}

}
