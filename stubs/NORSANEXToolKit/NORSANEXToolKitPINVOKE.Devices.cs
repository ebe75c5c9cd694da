// Stand-in for the native toolkit's devices, device notifications, shortcuts and device storage
// (no iOS device can be attached here). The folder named by the environment variable
// NORSANEX_DEVICES holds one sub-folder per connected device: the folder name is the device's
// UDID and name, its contents are the device's storage, its disk space is that of the volume the
// folder sits on. Without the variable no device is connected.
namespace NORSANEX {

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using NORSANEX.Notifications;

internal partial class NORSANEXToolKitPINVOKE {

  private class StandInDevice : NativeiOSDevice { public string Udid; }
  private class StandInDeviceManager { }
  private class StandInShortcut { public string Url; }
  private class StandInStorageManager { }
  private class StandInStorageObject { public string Url; }

  private const string StorageURLScheme = "afc://";
  private static readonly Dictionary<string, IntPtr> _Devices = new Dictionary<string, IntPtr>();
  private static IntPtr _DeviceManager = IntPtr.Zero;

  private static string _DeviceFolder(string udid) {
    string devices = Environment.GetEnvironmentVariable("NORSANEX_DEVICES");
    return string.IsNullOrEmpty(devices) ? null : Path.Combine(devices, udid);
  }

  private static string[] _ConnectedUdids() {
    string devices = Environment.GetEnvironmentVariable("NORSANEX_DEVICES");
    if (string.IsNullOrEmpty(devices) || !Directory.Exists(devices))
      return new string[0];
    return Directory.GetDirectories(devices).Select(Path.GetFileName).OrderBy(n => n).ToArray();
  }

  // One native device per UDID, living as long as the toolkit.
  private static IntPtr _DeviceHandle(string udid) {
    lock (_Devices) {
      IntPtr handle;
      if (!_Devices.TryGetValue(udid, out handle))
        _Devices[udid] = handle = NewHandle(new StandInDevice { Udid = udid, StorageManager = NewHandle(new StandInStorageManager()) });
      return handle;
    }
  }

  // "afc://UDID/a/b" -> <NORSANEX_DEVICES>/UDID/a/b; any other URL is a path on this computer.
  private static string _LocalPath(string url, out string udid) {
    udid = null;
    if (!url.StartsWith(StorageURLScheme))
      return url;
    string[] parts = url.Substring(StorageURLScheme.Length).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
    udid = parts[0];
    string folder = _DeviceFolder(udid);
    return folder == null ? null : Path.Combine(folder, Path.Combine(parts.Skip(1).ToArray()));
  }

  private static string _LocalPath(HandleRef item) {
    string udid;
    return _LocalPath(Get<StandInStorageObject>(item).Url, out udid);
  }

  private static FileSystemInfo _Info(HandleRef item) {
    string path = _LocalPath(item);
    if (path == null)
      return null;
    return Directory.Exists(path) ? (FileSystemInfo)new DirectoryInfo(path) : new FileInfo(path);
  }

  private static DriveInfo _Drive(HandleRef device) {
    return new DriveInfo(Path.GetFullPath(_DeviceFolder(Get<StandInDevice>(device).Udid)));
  }

  private static int _Run(Action action) {
    try {
      action();
      return (int)AFCCode.AFCCodeErrorSuccess;
    }
    catch (Exception e) when (e is FileNotFoundException || e is DirectoryNotFoundException || e is ArgumentNullException) {
      return (int)AFCCode.AFCCodeRequestedObjectNotFound;
    }
    catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) {
      return (int)AFCCode.AFCCodePermissionDenied;
    }
  }

  // The last segment of a name or path; '\' separates segments as on Windows.
  private static string _LastSegment(string path) {
    return path.Split('/', '\\').Last(s => s.Length > 0);
  }

  private static void _CopyItem(string source, string destination) {
    if (File.Exists(source)) {
      File.Copy(source, destination);
      return;
    }
    if (!Directory.Exists(source))
      throw new FileNotFoundException(source);
    Directory.CreateDirectory(destination);
    foreach (string entry in Directory.GetFileSystemEntries(source))
      _CopyItem(entry, Path.Combine(destination, Path.GetFileName(entry)));
  }

  // Device

  public static IntPtr Device_SWIGUpcast(IntPtr cPtr) {
    // This stub gives the pointer back unchanged, whereas a SWIG-generated native upcast is a C++
    // cast to the base type, which can shift the pointer under multiple inheritance.
    return cPtr;
  }

  public static void delete_Device(HandleRef jarg1) {
    Free(jarg1);
  }

  public static IntPtr Device_DeviceFromNORSANEXObject(HandleRef jarg1) {
    return Get<object>(jarg1) is StandInDevice ? jarg1.Handle : IntPtr.Zero;
  }

  public static string Device_udid(HandleRef jarg1) {
    return Get<StandInDevice>(jarg1).Udid;
  }

  public static int Device_reachabilityStatus(HandleRef jarg1) {
    string folder = _DeviceFolder(Get<StandInDevice>(jarg1).Udid);
    return (int)(folder != null && Directory.Exists(folder) ? Device.ReachabilityStatus.ReachabilityStatusReachableViaUSB : Device.ReachabilityStatus.ReachabilityStatusNotReachable);
  }

  // A device folder has no icon of its own.
  public static string Device_iconPath(HandleRef jarg1) {
    return "";
  }

  public static ulong Device_totalDiskSpace(HandleRef jarg1) {
    return (ulong)_Drive(jarg1).TotalSize;
  }

  public static ulong Device_availableDiskSpace(HandleRef jarg1) {
    return (ulong)_Drive(jarg1).AvailableFreeSpace;
  }

  // DeviceManager

  public static void delete_DeviceManager(HandleRef jarg1) {
    Free(jarg1);
  }

  public static string DeviceManager_NotificationDeviceAvailable_get() {
    return "NotificationDeviceAvailable";
  }

  public static string DeviceManager_NotificationDeviceStatusChanged_get() {
    return "NotificationDeviceStatusChanged";
  }

  public static string DeviceManager_NotificationDeviceRemoved_get() {
    return "NotificationDeviceRemoved";
  }

  public static string DeviceManager_NotificationDeviceConnectionFailed_get() {
    return "NotificationDeviceConnectionFailed";
  }

  public static string DeviceManager_NotificationInfoKeyDevice_get() {
    return "NotificationInfoKeyDevice";
  }

  public static IntPtr DeviceManager_getInstance() {
    lock (_Devices) {
      if (_DeviceManager == IntPtr.Zero)
        _DeviceManager = NewHandle(new StandInDeviceManager());
      return _DeviceManager;
    }
  }

  public static void DeviceManager_startNotificationsASync(HandleRef jarg1) {
    new Thread(() => {
      foreach (string udid in _ConnectedUdids()) {
        Device device = new Device(_DeviceHandle(udid), false);
        GenericObserver.Post(new Notification(DeviceManager.NotificationDeviceAvailable, device,
          new Dictionary<string, BasicObject> { { DeviceManager.NotificationInfoKeyDevice, device } }));
      }
    }) { IsBackground = true }.Start();
  }

  public static IntPtr[] DeviceManager_storageShortcuts(HandleRef jarg1) {
    return _ConnectedUdids().Select(udid => NewHandle(new StandInShortcut { Url = StorageURLScheme + udid })).ToArray();
  }

  // Shortcut

  public static void delete_Shortcut(HandleRef jarg1) {
    Free(jarg1);
  }

  public static string Shortcut_Url_get(HandleRef jarg1) {
    return Get<StandInShortcut>(jarg1).Url;
  }

  // StorageObject

  public static IntPtr StorageObject_SWIGUpcast(IntPtr cPtr) {
    return cPtr;
  }

  public static IntPtr new_StorageObject(string jarg1) {
    return NewHandle(new StandInStorageObject { Url = jarg1 });
  }

  public static void delete_StorageObject(HandleRef jarg1) {
    Free(jarg1);
  }

  public static string StorageObject_url(HandleRef jarg1) {
    return Get<StandInStorageObject>(jarg1).Url;
  }

  public static IntPtr StorageObject_device(HandleRef jarg1) {
    string udid;
    _LocalPath(Get<StandInStorageObject>(jarg1).Url, out udid);
    return udid == null ? IntPtr.Zero : _DeviceHandle(udid);
  }

  public static bool StorageObject_exists(HandleRef jarg1) {
    FileSystemInfo info = _Info(jarg1);
    return info != null && info.Exists;
  }

  public static bool StorageObject_isDirectory(HandleRef jarg1) {
    return _Info(jarg1) is DirectoryInfo;
  }

  public static ulong StorageObject_size(HandleRef jarg1) {
    FileInfo info = _Info(jarg1) as FileInfo;
    return info != null && info.Exists ? (ulong)info.Length : 0;
  }

  public static long StorageObject_creationDate(HandleRef jarg1) {
    FileSystemInfo info = _Info(jarg1);
    return info == null ? 0 : new DateTimeOffset(info.CreationTimeUtc).ToUnixTimeSeconds();
  }

  public static long StorageObject_modificationDate(HandleRef jarg1) {
    FileSystemInfo info = _Info(jarg1);
    return info == null ? 0 : new DateTimeOffset(info.LastWriteTimeUtc).ToUnixTimeSeconds();
  }

  // StorageManager

  public static IntPtr new_StorageManager() {
    return NewHandle(new StandInStorageManager());
  }

  public static void delete_StorageManager(HandleRef jarg1) {
    Free(jarg1);
  }

  public static string[] StorageManager_contentsOfDirectory(HandleRef jarg1, HandleRef jarg2) {
    string path = _LocalPath(jarg2);
    if (path == null || !Directory.Exists(path))
      return null;
    return Directory.GetFileSystemEntries(path).Select(Path.GetFileName).OrderBy(n => n, StringComparer.OrdinalIgnoreCase).ToArray();
  }

  public static byte[] StorageManager_readFile(HandleRef jarg1, HandleRef jarg2, ulong jarg3, uint jarg4) {
    try {
      using (FileStream stream = new FileStream(_LocalPath(jarg2), FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
        stream.Position = (long)jarg3;
        byte[] buffer = new byte[jarg4];
        int count = 0, read;
        while (count < buffer.Length && (read = stream.Read(buffer, count, buffer.Length - count)) > 0)
          count += read;
        Array.Resize(ref buffer, count);
        return buffer;
      }
    }
    catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentNullException) {
      return null;
    }
  }

  public static int StorageManager_writeFile(HandleRef jarg1, HandleRef jarg2, byte[] jarg3, ulong jarg4) {
    return _Run(() => {
      using (FileStream stream = new FileStream(_LocalPath(jarg2), FileMode.Open, FileAccess.Write, FileShare.ReadWrite)) {
        stream.Position = (long)jarg4;
        stream.Write(jarg3, 0, jarg3.Length);
      }
    });
  }

  public static int StorageManager_copyItem(HandleRef jarg1, HandleRef jarg2, HandleRef jarg3) {
    return _Run(() => {
      string source = _LocalPath(jarg2);
      string destination = Path.Combine(_LocalPath(jarg3), _LastSegment(source));
      if (File.Exists(destination) || Directory.Exists(destination))
        throw new IOException(destination + " exists");
      _CopyItem(source, destination);
    });
  }

  public static int StorageManager_moveItem(HandleRef jarg1, HandleRef jarg2, HandleRef jarg3, string jarg4) {
    return _Run(() => {
      string source = _LocalPath(jarg2);
      string folder = jarg3.Handle == IntPtr.Zero ? Path.GetDirectoryName(source) : _LocalPath(jarg3);
      string destination = Path.Combine(folder, _LastSegment(jarg4 ?? source));
      if (Directory.Exists(source))
        Directory.Move(source, destination);
      else
        File.Move(source, destination);
    });
  }

  public static int StorageManager_removeItem(HandleRef jarg1, HandleRef jarg2) {
    return _Run(() => {
      string path = _LocalPath(jarg2);
      if (Directory.Exists(path))
        Directory.Delete(path, true);
      else if (File.Exists(path))
        File.Delete(path);
      else
        throw new FileNotFoundException(path);
    });
  }

  public static int StorageManager_setModificationDate(HandleRef jarg1, HandleRef jarg2, long jarg3) {
    return _Run(() => {
      string path = _LocalPath(jarg2);
      System.DateTime date = DateTimeOffset.FromUnixTimeSeconds(jarg3).UtcDateTime;
      if (Directory.Exists(path))
        Directory.SetLastWriteTimeUtc(path, date);
      else if (File.Exists(path))
        File.SetLastWriteTimeUtc(path, date);
      else
        throw new FileNotFoundException(path);
    });
  }
}

}
