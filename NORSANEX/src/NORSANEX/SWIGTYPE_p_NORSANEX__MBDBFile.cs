/*
 * Holds an opaque native pointer and never frees it. getCPtr turns a null wrapper into a zero
 * handle, so native calls can receive it.
 */
namespace NORSANEX {

using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_NORSANEX__MBDBFile {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_NORSANEX__MBDBFile(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_NORSANEX__MBDBFile() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_NORSANEX__MBDBFile obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

}
