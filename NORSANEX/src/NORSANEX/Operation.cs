namespace NORSANEX {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// A toolkit operation. Over a native object its properties are read once when the wrapper is
/// built; built with the public constructor it is a plain object, as when a list of operations is
/// deserialized.
/// </summary>
public class Operation : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public Operation() : this(IntPtr.Zero, false) { }

  internal Operation(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
    if (cPtr != IntPtr.Zero) {
      UUID = NORSANEXToolKitPINVOKE.Operation_uuid(swigCPtr);
      Name = NORSANEXToolKitPINVOKE.Operation_name(swigCPtr);
      OperationStatus = (Status)NORSANEXToolKitPINVOKE.Operation_status(swigCPtr);
      Progress = NORSANEXToolKitPINVOKE.Operation_progress(swigCPtr);
    }
  }

  internal static HandleRef getCPtr(Operation obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~Operation() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          NORSANEXToolKitPINVOKE.delete_Operation(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public enum RunType {
    RunTypeSync,
    RunTypeASync
  }

  public enum Status {
    Pending,
    Running,
    Paused,
    Completed,
    Failed,
    Cancelled
  }

  public string UUID { get; set; }

  public string Name { get; set; }

  public Status OperationStatus { get; set; }

  public double Progress { get; set; }

  public void CopyPropertiesFromOperation(Operation other) {
    UUID = other.UUID;
    Name = other.Name;
    OperationStatus = other.OperationStatus;
    Progress = other.Progress;
  }

}

}
