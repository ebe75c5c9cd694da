/*
 * Wraps a native command-line manager: defaultManager gives a wrapper over the toolkit's shared
 * instance, and executeCommand passes it an argument vector and returns a bool. Dispose frees the
 * native object only when the wrapper owns it, then zeroes the handle.
 */
namespace NORSANEX {

using System;
using System.Runtime.InteropServices;

public class CLIManager : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal CLIManager(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CLIManager obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CLIManager() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // Cleared before the native delete, so a later Dispose, such as the finalizer's, cannot
          // free it twice.
          swigCMemOwn = false;
          NORSANEXToolKitPINVOKE.delete_CLIManager(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// The shared manager belongs to the toolkit, so its wrapper does not own it.
  /// </summary>
  public static CLIManager defaultManager() {
    IntPtr cPtr = NORSANEXToolKitPINVOKE.CLIManager_defaultManager();
    CLIManager ret = (cPtr == IntPtr.Zero) ? null : new CLIManager(cPtr, false);
    return ret;
  }

  /// <summary>
  /// The first element names the tool, as in argv.
  /// </summary>
  public bool executeCommand(String_Vector args) {
    bool ret = NORSANEXToolKitPINVOKE.CLIManager_executeCommand(swigCPtr, String_Vector.getCPtr(args));
    // An error raised natively during the call is thrown here instead of returning ret.
    if (NORSANEXToolKitPINVOKE.SWIGPendingException.Pending) throw NORSANEXToolKitPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

}
