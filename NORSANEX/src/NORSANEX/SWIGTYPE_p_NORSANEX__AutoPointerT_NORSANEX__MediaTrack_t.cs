/*
 * Stores a native pointer and hands it back unchanged for native calls, without reading what it
 * points to.
 */
namespace NORSANEX {

using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_NORSANEX__AutoPointerT_NORSANEX__MediaTrack_t {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_NORSANEX__AutoPointerT_NORSANEX__MediaTrack_t(IntPtr cPtr, bool futureUse) {
    // Tying the handle to this keeps the wrapper from being collected while a native call is using
    // the pointer.
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_NORSANEX__AutoPointerT_NORSANEX__MediaTrack_t() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_NORSANEX__AutoPointerT_NORSANEX__MediaTrack_t obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

}
