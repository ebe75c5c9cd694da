namespace NORSANEX {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// File operations on storage items. Items on this computer may be sources of copyItem.
/// </summary>
public class StorageManager : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal StorageManager(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(StorageManager obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~StorageManager() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          NORSANEXToolKitPINVOKE.delete_StorageManager(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public StorageManager() : this(NORSANEXToolKitPINVOKE.new_StorageManager(), true) {
  }

  /// <summary>
  /// The names of the directory's items; null when it cannot be listed.
  /// </summary>
  public virtual string[] contentsOfDirectory(StorageObject directory) {
    string[] ret = NORSANEXToolKitPINVOKE.StorageManager_contentsOfDirectory(swigCPtr, StorageObject.getCPtr(directory));
    return ret;
  }

  /// <summary>
  /// Null when the file cannot be read; shorter than length at the end of the file.
  /// </summary>
  public virtual byte[] readFile(StorageObject file, ulong offset, uint length) {
    byte[] ret = NORSANEXToolKitPINVOKE.StorageManager_readFile(swigCPtr, StorageObject.getCPtr(file), offset, length);
    return ret;
  }

  public virtual AFCCode writeFile(StorageObject file, byte[] buffer, ulong offset) {
    AFCCode ret = (AFCCode)NORSANEXToolKitPINVOKE.StorageManager_writeFile(swigCPtr, StorageObject.getCPtr(file), buffer, offset);
    return ret;
  }

  /// <summary>
  /// Copies a file or a whole directory into destinationFolder, under the source's name.
  /// </summary>
  public virtual AFCCode copyItem(StorageObject source, StorageObject destinationFolder) {
    AFCCode ret = (AFCCode)NORSANEXToolKitPINVOKE.StorageManager_copyItem(swigCPtr, StorageObject.getCPtr(source), StorageObject.getCPtr(destinationFolder));
    return ret;
  }

  /// <summary>
  /// A null destinationFolder keeps the item's folder, a null newName its name.
  /// </summary>
  public virtual AFCCode moveItem(StorageObject item, StorageObject destinationFolder, string newName) {
    AFCCode ret = (AFCCode)NORSANEXToolKitPINVOKE.StorageManager_moveItem(swigCPtr, StorageObject.getCPtr(item), StorageObject.getCPtr(destinationFolder), newName);
    return ret;
  }

  public virtual AFCCode removeItem(StorageObject item) {
    AFCCode ret = (AFCCode)NORSANEXToolKitPINVOKE.StorageManager_removeItem(swigCPtr, StorageObject.getCPtr(item));
    return ret;
  }

  public virtual AFCCode setModificationDate(StorageObject item, long timestamp) {
    AFCCode ret = (AFCCode)NORSANEXToolKitPINVOKE.StorageManager_setModificationDate(swigCPtr, StorageObject.getCPtr(item), timestamp);
    return ret;
  }
}

}
