/*
 * Wraps a native emoji helper. The public constructor creates and owns a new native helper, which
 * Dispose or the finalizer deletes. Two path setters pass file and cache paths to it and then
 * rethrow any error that native code queued, and loadEmojis starts native loading.
 */
namespace NORSANEX {

using System;
using System.Runtime.InteropServices;

public class EmojiHelper : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal EmojiHelper(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(EmojiHelper obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~EmojiHelper() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          NORSANEXToolKitPINVOKE.delete_EmojiHelper(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Chains to the pointer constructor with ownership set to true, so this wrapper alone deletes
  /// the native helper it created.
  /// </summary>
  public EmojiHelper() : this(NORSANEXToolKitPINVOKE.new_EmojiHelper(), true) {
  }

  public void setEmojisFilePath(string path) {
    NORSANEXToolKitPINVOKE.EmojiHelper_setEmojisFilePath(swigCPtr, path);
    // Rethrows as a managed exception any error that native code queued while handling the path.
    if (NORSANEXToolKitPINVOKE.SWIGPendingException.Pending) throw NORSANEXToolKitPINVOKE.SWIGPendingException.Retrieve();
  }

  public void setEmojisCachePath(string path) {
    NORSANEXToolKitPINVOKE.EmojiHelper_setEmojisCachePath(swigCPtr, path);
    if (NORSANEXToolKitPINVOKE.SWIGPendingException.Pending) throw NORSANEXToolKitPINVOKE.SWIGPendingException.Retrieve();
  }

  public void loadEmojis() {
    // Unlike the path setters, this call makes no pending-error check afterwards.
    NORSANEXToolKitPINVOKE.EmojiHelper_loadEmojis(swigCPtr);
  }

}

}
