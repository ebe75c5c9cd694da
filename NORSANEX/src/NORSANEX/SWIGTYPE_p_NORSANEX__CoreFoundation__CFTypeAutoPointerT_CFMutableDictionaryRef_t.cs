/*
 * Keeps a native pointer as an opaque handle; an instance does nothing but return that pointer to
 * other interop code.
 */
namespace NORSANEX {

using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_NORSANEX__CoreFoundation__CFTypeAutoPointerT_CFMutableDictionaryRef_t {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_NORSANEX__CoreFoundation__CFTypeAutoPointerT_CFMutableDictionaryRef_t(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_NORSANEX__CoreFoundation__CFTypeAutoPointerT_CFMutableDictionaryRef_t() {
    // This constructor leaves a zero pointer with no owning object, so getCPtr returns a null
    // native pointer for instances made this way.
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_NORSANEX__CoreFoundation__CFTypeAutoPointerT_CFMutableDictionaryRef_t obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

}
