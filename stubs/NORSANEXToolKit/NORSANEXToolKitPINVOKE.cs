// Stand-in for the native device toolkit (the C++ library that the SWIG wrappers in NORSANEX
// call through NORSANEXToolKitPINVOKE), which cannot be had here. It keeps the entry points the
// wrappers call, with their names and signatures; a "native" object is a plain C# object held in
// memory behind a GCHandle IntPtr. Answers come from what was stored in those objects. No iOS
// device is attached, so operations are only recorded: one that has its device or source starts
// as Failed, one without gives no operation.

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NORSANEX {

  internal partial class NORSANEXToolKitPINVOKE {

    internal static IntPtr NewHandle(object o) => o == null ? IntPtr.Zero : GCHandle.ToIntPtr(GCHandle.Alloc(o));

    internal static T Get<T>(HandleRef r) where T : class => r.Handle == IntPtr.Zero ? null : GCHandle.FromIntPtr(r.Handle).Target as T;

    internal static void Free(HandleRef r) {
      if (r.Handle != IntPtr.Zero)
        GCHandle.FromIntPtr(r.Handle).Free();
    }

    static T At<T>(IntPtr p) where T : class => Get<T>(new HandleRef(null, p));

    public class SWIGPendingException {
      [ThreadStatic] static Exception pending;

      public static bool Pending => pending != null;

      /// <summary>
      /// In this stub, an exception that is still pending is silently replaced. SWIG's own Set
      /// throws an ApplicationException when an earlier pending exception was never retrieved.
      /// </summary>
      internal static void Set(Exception e) { pending = e; }

      public static Exception Retrieve() {
        Exception e = pending;
        pending = null;
        return e;
      }
    }

    // As the SWIG typemaps do: a null string or a null reference argument sets a pending
    // ArgumentNullException and the call does nothing.
    static bool IsNull(object o) {
      if (o != null && !(o is HandleRef r && r.Handle == IntPtr.Zero))
        return false;
      SWIGPendingException.Set(new ArgumentNullException("", o is HandleRef ? "Attempt to dereference null object" : "null string"));
      return true;
    }

    // Native objects.
    internal class NativeOperation {
      public IntPtr Self;
      public string UUID = Guid.NewGuid().ToString(), Name;
      public int RunType, Status = (int)Operation.Status.Failed;
      public double Progress;
    }

    internal class NativeiOSDevice {
      public List<KeyValuePair<string, string>> Infos = new List<KeyValuePair<string, string>>();
      public IntPtr StorageManager;
    }

    internal class NativeBackupItem {
      public IntPtr Self;
      public string Uid, LocalPath, Domain, RelativePath;
    }

    internal class NativeBackup {
      public string FilePath, NORSANEXBackup, IconPath, DeviceName, DeviceUDID, DeviceSerialNumber, DeviceProductType, DeviceModel,
        DeviceClass, DeviceModelDetails, DeviceOSVersion, RootPath, Path, Password, FullTextIndex, Name;
      public int Type;
      public bool Refreshed, Encrypted, CloudBackup;
      public long Date;
      public uint DataSets, DomainSets, RestoreOptions;
      public IntPtr Device, CurrentOperation;
      public Dictionary<string, NativeBackupItem> Items = new Dictionary<string, NativeBackupItem>();
    }

    internal class NativeAppManager {
      public IntPtr Device;
      public Dictionary<string, IntPtr> Apps = new Dictionary<string, IntPtr>();
    }

    class NativeEmojiHelper {
      public string FilePath, CachePath;
      public List<string> Emojis = new List<string>();
    }

    static DirectorySizeDelegate directorySize;
    static ImageResizeDelegate imageResize;
    static IntPtr config, cliManager;
    static readonly object sharedLock = new object();

    // Operations stay with the toolkit (Self is never freed); the auto pointer handed out is a
    // second handle on the same object.
    static IntPtr NewOperation(string name, bool possible, int runType, NativeBackup backup = null) {
      if (!possible)
        return IntPtr.Zero;
      NativeOperation op = new NativeOperation { Name = name, RunType = runType };
      op.Self = NewHandle(op);
      if (backup != null)
        backup.CurrentOperation = op.Self;
      return NewHandle(op);
    }

    internal static IntPtr Operation_AutoPointer_unsafePointer(HandleRef p) => Get<NativeOperation>(p)?.Self ?? IntPtr.Zero;
    internal static void delete_Operation_AutoPointer(HandleRef p) => Free(p);
    internal static void delete_Operation(HandleRef p) => Free(p);
    internal static void delete_BackupOperation(HandleRef p) => Free(p);
    internal static string Operation_uuid(HandleRef p) => Get<NativeOperation>(p).UUID;
    internal static string Operation_name(HandleRef p) => Get<NativeOperation>(p).Name;
    internal static int Operation_status(HandleRef p) => Get<NativeOperation>(p).Status;
    internal static double Operation_progress(HandleRef p) => Get<NativeOperation>(p).Progress;

    // Plain values and the proxies that only free their object.
    internal static IntPtr Backup_SWIGUpcast(IntPtr p) => p;
    /// <summary>
    /// These upcasts return the pointer unchanged, unlike SWIG's native upcasts, which are C++
    /// casts that can adjust it.
    /// </summary>
    internal static IntPtr iOSAppManager_SWIGUpcast(IntPtr p) => p;
    internal static IntPtr DatasetMobileManager_SWIGUpcast(IntPtr p) => p;
    internal static IntPtr iOSDevice_SWIGUpcast(IntPtr p) => p;
    internal static IntPtr iOSBackupDevice_SWIGUpcast(IntPtr p) => p;
    internal static void delete_BasicObject(HandleRef p) => Free(p);
    internal static void delete_DatasetMobileManager(HandleRef p) => Free(p);
    internal static void delete_Backup(HandleRef p) => Free(p);
    internal static void delete_iOSAppManager(HandleRef p) => Free(p);
    internal static void delete_iOSDevice(HandleRef p) => Free(p);
    internal static void delete_iOSBackupDevice(HandleRef p) => Free(p);
    internal static void delete_iOSApp(HandleRef p) => Free(p);
    internal static void delete_VoiceMemo(HandleRef p) => Free(p);
    internal static void delete_BackupItem(HandleRef p) => Free(p);
    internal static void delete_BackupItem_ObjectVector(HandleRef p) => Free(p);
    internal static void delete_Error(HandleRef p) => Free(p);
    internal static void delete_String_Vector(HandleRef p) => Free(p);
    internal static void delete_String_String_Pair_Vector(HandleRef p) => Free(p);
    internal static void delete_String_iOSApp_ObjectMap(HandleRef p) => Free(p);
    internal static void delete_UInt64_Vector(HandleRef p) => Free(p);
    internal static void delete_BoostFilesystemPath(HandleRef p) => Free(p);
    internal static void delete_EmojiHelper(HandleRef p) => Free(p);
    internal static void delete_CLIManager(HandleRef p) => Free(p);
    internal static void delete_Config(HandleRef p) => Free(p);
    internal static IntPtr new_BoostFilesystemPath() => NewHandle(string.Empty);

    internal static string Backup_ErrorDomain_get() => "NORSANEX.Backup";
    internal static string iOSAppManager_ErrorDomain_get() => "NORSANEX.iOSAppManager";
    internal static string iOSBackupDevice_ErrorDomain_get() => "NORSANEX.iOSBackupDevice";
    internal static string iOSAppManager_NotificationiOSAppsUpdate_get() => "NORSANEX.iOSAppManager.NotificationiOSAppsUpdate";
    internal static int Backup_ErrorCodeUnknown_get() => 1;
    internal static int Backup_ErrorCodeBackupDBNotReadable_get() => 2;
    internal static int Backup_ErrorCodeBackupDBNotWritable_get() => 3;
    internal static int iOSAppManager_ErrorCodeLookupApplications_get() => 1;
    internal static int iOSAppManager_ErrorCodeGetIcon_get() => 2;

    // Vectors and maps are real lists and dictionaries.
    const ulong NotFound = ulong.MaxValue;
    static List<IntPtr> VectorItems(HandleRef v) => Get<List<IntPtr>>(v);
    static IntPtr VectorCopy(HandleRef v) => IsNull(v) ? IntPtr.Zero : NewHandle(new List<IntPtr>(VectorItems(v)));
    static ulong VectorIndexOf(HandleRef v, HandleRef o) {
      int i = VectorItems(v).IndexOf(o.Handle);
      return i < 0 ? NotFound : (ulong)i;
    }
    static IntPtr VectorIndexesOf(HandleRef v, HandleRef o) => NewHandle(VectorItems(v).Select((p, i) => new { p, i }).Where(x => x.p == o.Handle).Select(x => (ulong)x.i).ToList());
    static IntPtr VectorObjectAt(HandleRef v, ulong pos) => pos < (ulong)VectorItems(v).Count ? VectorItems(v)[(int)pos] : IntPtr.Zero;
    static IntPtr VectorLastObject(HandleRef v) => VectorObjectAt(v, (ulong)VectorItems(v).Count - 1);
    static void VectorRemoveAt(HandleRef v, ulong i) {
      if (i < (ulong)VectorItems(v).Count)
        VectorItems(v).RemoveAt((int)i);
    }
    static void VectorInsertAt(HandleRef v, HandleRef o, ulong i) {
      if (i <= (ulong)VectorItems(v).Count)
        VectorItems(v).Insert((int)i, o.Handle);
    }
    static void VectorReplaceAt(HandleRef v, HandleRef o, ulong i) {
      if (i < (ulong)VectorItems(v).Count)
        VectorItems(v)[(int)i] = o.Handle;
    }

    internal static IntPtr new_iOSApp_ObjectVector__SWIG_0() => NewHandle(new List<IntPtr>());
    internal static IntPtr new_iOSApp_ObjectVector__SWIG_1(HandleRef v) => VectorCopy(v);
    internal static void delete_iOSApp_ObjectVector(HandleRef v) => Free(v);
    internal static ulong iOSApp_ObjectVector_count(HandleRef v) => (ulong)VectorItems(v).Count;
    internal static bool iOSApp_ObjectVector_containsObject(HandleRef v, HandleRef o) => VectorItems(v).Contains(o.Handle);
    internal static ulong iOSApp_ObjectVector_indexOfObject(HandleRef v, HandleRef o) => VectorIndexOf(v, o);
    internal static IntPtr iOSApp_ObjectVector_indexesOfObject(HandleRef v, HandleRef o) => VectorIndexesOf(v, o);
    internal static IntPtr iOSApp_ObjectVector_objectAtIndex(HandleRef v, ulong pos) => VectorObjectAt(v, pos);
    internal static IntPtr iOSApp_ObjectVector_firstObject(HandleRef v) => VectorObjectAt(v, 0);
    internal static IntPtr iOSApp_ObjectVector_lastObject(HandleRef v) => VectorLastObject(v);
    internal static void iOSApp_ObjectVector_addObject(HandleRef v, HandleRef o) => VectorItems(v).Add(o.Handle);
    internal static void iOSApp_ObjectVector_removeObjectAtIndex(HandleRef v, ulong i) => VectorRemoveAt(v, i);
    internal static void iOSApp_ObjectVector_insertObjectAtIndex(HandleRef v, HandleRef o, ulong i) => VectorInsertAt(v, o, i);
    internal static void iOSApp_ObjectVector_replaceObjectAtIndex(HandleRef v, HandleRef o, ulong i) => VectorReplaceAt(v, o, i);
    internal static void iOSApp_ObjectVector_removeAllObjects(HandleRef v) => VectorItems(v).Clear();
    internal static ulong iOSApp_ObjectVector_NotFound_get() => NotFound;

    internal static IntPtr new_iOSBackupDevice_ObjectVector__SWIG_0() => NewHandle(new List<IntPtr>());
    internal static IntPtr new_iOSBackupDevice_ObjectVector__SWIG_1(HandleRef v) => VectorCopy(v);
    internal static void delete_iOSBackupDevice_ObjectVector(HandleRef v) => Free(v);
    internal static ulong iOSBackupDevice_ObjectVector_count(HandleRef v) => (ulong)VectorItems(v).Count;
    internal static bool iOSBackupDevice_ObjectVector_containsObject(HandleRef v, HandleRef o) => VectorItems(v).Contains(o.Handle);
    internal static ulong iOSBackupDevice_ObjectVector_indexOfObject(HandleRef v, HandleRef o) => VectorIndexOf(v, o);
    internal static IntPtr iOSBackupDevice_ObjectVector_indexesOfObject(HandleRef v, HandleRef o) => VectorIndexesOf(v, o);
    internal static IntPtr iOSBackupDevice_ObjectVector_objectAtIndex(HandleRef v, ulong pos) => VectorObjectAt(v, pos);
    internal static IntPtr iOSBackupDevice_ObjectVector_firstObject(HandleRef v) => VectorObjectAt(v, 0);
    internal static IntPtr iOSBackupDevice_ObjectVector_lastObject(HandleRef v) => VectorLastObject(v);
    internal static void iOSBackupDevice_ObjectVector_addObject(HandleRef v, HandleRef o) => VectorItems(v).Add(o.Handle);
    internal static void iOSBackupDevice_ObjectVector_removeObjectAtIndex(HandleRef v, ulong i) => VectorRemoveAt(v, i);
    internal static void iOSBackupDevice_ObjectVector_insertObjectAtIndex(HandleRef v, HandleRef o, ulong i) => VectorInsertAt(v, o, i);
    internal static void iOSBackupDevice_ObjectVector_replaceObjectAtIndex(HandleRef v, HandleRef o, ulong i) => VectorReplaceAt(v, o, i);
    internal static void iOSBackupDevice_ObjectVector_removeAllObjects(HandleRef v) => VectorItems(v).Clear();
    internal static ulong iOSBackupDevice_ObjectVector_NotFound_get() => NotFound;

    internal static IntPtr new_iOSDevice_ObjectVector__SWIG_0() => NewHandle(new List<IntPtr>());
    internal static IntPtr new_iOSDevice_ObjectVector__SWIG_1(HandleRef v) => VectorCopy(v);
    internal static void delete_iOSDevice_ObjectVector(HandleRef v) => Free(v);
    internal static ulong iOSDevice_ObjectVector_count(HandleRef v) => (ulong)VectorItems(v).Count;
    internal static bool iOSDevice_ObjectVector_containsObject(HandleRef v, HandleRef o) => VectorItems(v).Contains(o.Handle);
    internal static ulong iOSDevice_ObjectVector_indexOfObject(HandleRef v, HandleRef o) => VectorIndexOf(v, o);
    internal static IntPtr iOSDevice_ObjectVector_indexesOfObject(HandleRef v, HandleRef o) => VectorIndexesOf(v, o);
    internal static IntPtr iOSDevice_ObjectVector_objectAtIndex(HandleRef v, ulong pos) => VectorObjectAt(v, pos);
    internal static IntPtr iOSDevice_ObjectVector_firstObject(HandleRef v) => VectorObjectAt(v, 0);
    internal static IntPtr iOSDevice_ObjectVector_lastObject(HandleRef v) => VectorLastObject(v);
    internal static void iOSDevice_ObjectVector_addObject(HandleRef v, HandleRef o) => VectorItems(v).Add(o.Handle);
    internal static void iOSDevice_ObjectVector_removeObjectAtIndex(HandleRef v, ulong i) => VectorRemoveAt(v, i);
    internal static void iOSDevice_ObjectVector_insertObjectAtIndex(HandleRef v, HandleRef o, ulong i) => VectorInsertAt(v, o, i);
    internal static void iOSDevice_ObjectVector_replaceObjectAtIndex(HandleRef v, HandleRef o, ulong i) => VectorReplaceAt(v, o, i);
    internal static void iOSDevice_ObjectVector_removeAllObjects(HandleRef v) => VectorItems(v).Clear();
    internal static ulong iOSDevice_ObjectVector_NotFound_get() => NotFound;

    internal static IntPtr new_VoiceMemo_ObjectVector__SWIG_0() => NewHandle(new List<IntPtr>());
    internal static IntPtr new_VoiceMemo_ObjectVector__SWIG_1(HandleRef v) => VectorCopy(v);
    internal static void delete_VoiceMemo_ObjectVector(HandleRef v) => Free(v);
    internal static ulong VoiceMemo_ObjectVector_count(HandleRef v) => (ulong)VectorItems(v).Count;
    internal static bool VoiceMemo_ObjectVector_containsObject(HandleRef v, HandleRef o) => VectorItems(v).Contains(o.Handle);
    internal static ulong VoiceMemo_ObjectVector_indexOfObject(HandleRef v, HandleRef o) => VectorIndexOf(v, o);
    internal static IntPtr VoiceMemo_ObjectVector_indexesOfObject(HandleRef v, HandleRef o) => VectorIndexesOf(v, o);
    internal static IntPtr VoiceMemo_ObjectVector_objectAtIndex(HandleRef v, ulong pos) => VectorObjectAt(v, pos);
    internal static IntPtr VoiceMemo_ObjectVector_firstObject(HandleRef v) => VectorObjectAt(v, 0);
    internal static IntPtr VoiceMemo_ObjectVector_lastObject(HandleRef v) => VectorLastObject(v);
    internal static void VoiceMemo_ObjectVector_addObject(HandleRef v, HandleRef o) => VectorItems(v).Add(o.Handle);
    internal static void VoiceMemo_ObjectVector_removeObjectAtIndex(HandleRef v, ulong i) => VectorRemoveAt(v, i);
    internal static void VoiceMemo_ObjectVector_insertObjectAtIndex(HandleRef v, HandleRef o, ulong i) => VectorInsertAt(v, o, i);
    internal static void VoiceMemo_ObjectVector_replaceObjectAtIndex(HandleRef v, HandleRef o, ulong i) => VectorReplaceAt(v, o, i);
    internal static void VoiceMemo_ObjectVector_removeAllObjects(HandleRef v) => VectorItems(v).Clear();
    internal static ulong VoiceMemo_ObjectVector_NotFound_get() => NotFound;

    // Backup.
    static NativeBackup BackupObject(HandleRef b) => Get<NativeBackup>(b);
    internal static string Backup_backupFilePath(HandleRef b) => BackupObject(b).FilePath;
    internal static string Backup_backupNORSANEX(HandleRef b) => BackupObject(b).NORSANEXBackup;
    internal static string Backup_iconPath(HandleRef b) => BackupObject(b).IconPath;
    internal static string Backup_deviceName(HandleRef b) => BackupObject(b).DeviceName;
    internal static string Backup_deviceUDID(HandleRef b) => BackupObject(b).DeviceUDID;
    internal static string Backup_deviceSerialNumber(HandleRef b) => BackupObject(b).DeviceSerialNumber;
    internal static string Backup_deviceProductType(HandleRef b) => BackupObject(b).DeviceProductType;
    internal static string Backup_deviceModel(HandleRef b) => BackupObject(b).DeviceModel;
    internal static string Backup_deviceClass(HandleRef b) => BackupObject(b).DeviceClass;
    internal static string Backup_deviceModelDetails(HandleRef b) => BackupObject(b).DeviceModelDetails;
    internal static string Backup_deviceOSVersion(HandleRef b) => BackupObject(b).DeviceOSVersion;
    internal static string Backup_iTunesBackupRootPath(HandleRef b) => BackupObject(b).RootPath;
    internal static string Backup_path(HandleRef b) => BackupObject(b).Path;
    internal static string Backup_iTunesBackupPassword(HandleRef b) => BackupObject(b).Password;
    internal static string Backup_fullTextIndex(HandleRef b) => BackupObject(b).FullTextIndex;
    internal static string Backup_backupName(HandleRef b) => BackupObject(b).Name;
    internal static bool Backup_iTunesBackupRefreshed(HandleRef b) => BackupObject(b).Refreshed;
    internal static bool Backup_iTunesBackupIsEncrypted(HandleRef b) => BackupObject(b).Encrypted;
    internal static bool Backup_encrypted(HandleRef b) => BackupObject(b).Encrypted;
    internal static bool Backup_iCloudBackupIsEnabled(HandleRef b) => BackupObject(b).CloudBackup;
    internal static bool Backup_cloudBackupEnabled(HandleRef b) => BackupObject(b).CloudBackup;
    internal static int Backup_backupType(HandleRef b) => BackupObject(b).Type;
    internal static long Backup_date(HandleRef b) => BackupObject(b).Date;
    internal static long Backup_lastTime(HandleRef b) => BackupObject(b).Date;
    internal static uint Backup_dataSets(HandleRef b) => BackupObject(b).DataSets;
    internal static uint Backup_domainSets(HandleRef b) => BackupObject(b).DomainSets;
    internal static uint Backup_defaultRestoreOptions(HandleRef b) => BackupObject(b).RestoreOptions;
    internal static IntPtr Backup_device(HandleRef b) => BackupObject(b).Device;
    internal static IntPtr Backup_currentOperation(HandleRef b) => BackupObject(b).CurrentOperation;
    internal static bool Backup_backupOrRestoreInProgress(HandleRef b) => At<NativeOperation>(BackupObject(b).CurrentOperation)?.Status <= (int)Operation.Status.Paused;
    internal static bool Backup_exists(HandleRef b) => BackupObject(b).Type == (int)Backup.BackupType.BackupTypeNORSANEX ? File.Exists(BackupObject(b).FilePath) : Directory.Exists(BackupObject(b).Path);
    // A NORSANEX-type backup is one file; an iTunes one is measured through the toolkit's
    // directory-size callback (0 when none was set).
    internal static ulong Backup_size(HandleRef b) => BackupObject(b).Type == (int)Backup.BackupType.BackupTypeNORSANEX
      ? (File.Exists(BackupObject(b).FilePath) ? (ulong)new FileInfo(BackupObject(b).FilePath).Length : 0) : directorySize?.Invoke(BackupObject(b).Path) ?? 0;
    // No MBDB file is read and no CF dictionaries are built here.
    internal static IntPtr Backup_mbdbFile(HandleRef b) => IntPtr.Zero;
    internal static IntPtr Backup_apps(HandleRef b) => IntPtr.Zero;
    internal static IntPtr Backup_getUTTypeDeclaration(HandleRef b) => IntPtr.Zero;
    internal static void Backup_refreshInfo(HandleRef b) { BackupObject(b).Refreshed = true; }
    internal static void Backup_enableCloudBackupASync(HandleRef b) { BackupObject(b).CloudBackup = true; }
    internal static void Backup_disableCloudBackupASync(HandleRef b) { BackupObject(b).CloudBackup = false; }
    internal static void Backup_removePasswordASync(HandleRef b) {
      BackupObject(b).Encrypted = false;
      BackupObject(b).Password = null;
    }
    // Without the device and its password prompt there is nothing to change, archive or close.
    internal static void Backup_changePasswordASync(HandleRef b) { }
    internal static void Backup_archiveASync(HandleRef b) { }
    internal static void Backup_closeASync(HandleRef b) { }
    internal static void Backup_interfaceTypeChanged(HandleRef b) { }
    internal static void Backup_deleteASync(HandleRef b) {
      if (BackupObject(b).Type == (int)Backup.BackupType.BackupTypeNORSANEX) {
        if (File.Exists(BackupObject(b).FilePath))
          File.Delete(BackupObject(b).FilePath);
      }
      else if (Directory.Exists(BackupObject(b).Path))
        Directory.Delete(BackupObject(b).Path, true);
    }
    internal static void Backup_stopBackupRestore(HandleRef b) {
      NativeOperation op = At<NativeOperation>(BackupObject(b).CurrentOperation);
      if (op != null && op.Status <= (int)Operation.Status.Paused)
        op.Status = (int)Operation.Status.Cancelled;
    }

    // Backup items: files added to the backup under a uid, a domain and a relative path.
    static IntPtr Items(HandleRef b) => NewHandle(BackupObject(b).Items.ToDictionary(i => i.Key, i => i.Value.Self));
    internal static IntPtr Backup_getBackupItemsSync__SWIG_0(HandleRef b, HandleRef error) => Items(b);
    internal static IntPtr Backup_getBackupItemsSync__SWIG_1(HandleRef b) => Items(b);
    internal static IntPtr Backup_backupItems(HandleRef b) => Items(b);
    internal static IntPtr Backup_rootItem(HandleRef b) => BackupObject(b).Items.Values.FirstOrDefault(i => i.RelativePath == "")?.Self ?? IntPtr.Zero;
    internal static IntPtr Backup_backupItem(HandleRef b, string uid) {
      NativeBackupItem item;
      return !IsNull(uid) && BackupObject(b).Items.TryGetValue(uid, out item) ? item.Self : IntPtr.Zero;
    }
    internal static IntPtr Backup_backupItemChildren(HandleRef b, string uid) {
      NativeBackupItem parent;
      if (IsNull(uid) || !BackupObject(b).Items.TryGetValue(uid, out parent))
        return NewHandle(new List<IntPtr>());
      string prefix = parent.RelativePath == "" ? "" : parent.RelativePath + "/";
      return NewHandle(BackupObject(b).Items.Values.Where(i => i.Domain == parent.Domain && i != parent && i.RelativePath.StartsWith(prefix)
        && i.RelativePath.IndexOf('/', prefix.Length) < 0).Select(i => i.Self).ToList());
    }
    internal static IntPtr Backup_backupDomains(HandleRef b) => NewHandle(BackupObject(b).Items.Values.Select(i => i.Domain).Distinct().ToList());
    internal static bool Backup_addBackupItem__SWIG_0(HandleRef b, string localFilePath, string targetUId, HandleRef error) => Backup_addBackupItem__SWIG_1(b, localFilePath, targetUId);
    internal static bool Backup_addBackupItem__SWIG_1(HandleRef b, string localFilePath, string targetUId) {
      if (IsNull(localFilePath) || IsNull(targetUId) || !File.Exists(localFilePath))
        return false;
      NativeBackupItem item = new NativeBackupItem { Uid = targetUId, LocalPath = localFilePath, Domain = "", RelativePath = Path.GetFileName(localFilePath) };
      item.Self = NewHandle(item);
      BackupObject(b).Items[targetUId] = item;
      return true;
    }
    internal static bool Backup_removeBackupItem__SWIG_0(HandleRef b, string uid, HandleRef error) => Backup_removeBackupItem__SWIG_1(b, uid);
    internal static bool Backup_removeBackupItem__SWIG_1(HandleRef b, string uid) => !IsNull(uid) && BackupObject(b).Items.Remove(uid);
    internal static bool Backup_renameBackupItem__SWIG_0(HandleRef b, string sourceUID, string newDomain, string newRelativePath, HandleRef error) => Backup_renameBackupItem__SWIG_1(b, sourceUID, newDomain, newRelativePath);
    internal static bool Backup_renameBackupItem__SWIG_1(HandleRef b, string sourceUID, string newDomain, string newRelativePath) {
      NativeBackupItem item;
      if (IsNull(sourceUID) || IsNull(newDomain) || IsNull(newRelativePath) || !BackupObject(b).Items.TryGetValue(sourceUID, out item))
        return false;
      item.Domain = newDomain;
      item.RelativePath = newRelativePath;
      return true;
    }
    internal static void Backup_clearBackupItems(HandleRef b) => BackupObject(b).Items.Clear();
    internal static bool Backup_extract__SWIG_0(HandleRef b, string domain, string path, string destinationPath, bool keepFolderHierarchy, HandleRef error) => Backup_extract__SWIG_1(b, domain, path, destinationPath, keepFolderHierarchy);
    internal static bool Backup_extract__SWIG_2(HandleRef b, string domain, string path, string destinationPath) => Backup_extract__SWIG_1(b, domain, path, destinationPath, false);
    internal static bool Backup_extract__SWIG_1(HandleRef b, string domain, string path, string destinationPath, bool keepFolderHierarchy) {
      if (IsNull(domain) || IsNull(path) || IsNull(destinationPath))
        return false;
      NativeBackupItem item = BackupObject(b).Items.Values.FirstOrDefault(i => i.Domain == domain && i.RelativePath == path);
      if (item == null || !File.Exists(item.LocalPath))
        return false;
      string target = keepFolderHierarchy ? Path.Combine(destinationPath, domain, path) : Path.Combine(destinationPath, Path.GetFileName(path));
      Directory.CreateDirectory(Path.GetDirectoryName(target));
      File.Copy(item.LocalPath, target, true);
      return true;
    }
    internal static void Backup_extractAll(HandleRef b, string destinationPath) {
      foreach (NativeBackupItem i in BackupObject(b).Items.Values.ToList())
        Backup_extract__SWIG_1(b, i.Domain, i.RelativePath, destinationPath, true);
    }

    // Backup operations (defaults: no options, all data sets, asynchronous).
    const int ASync = (int)Operation.RunType.RunTypeASync;
    static IntPtr BackupOp(HandleRef b, string name, bool possible, int runType) => NewOperation(name, possible, runType, BackupObject(b));
    static void BackupOps(HandleRef b, string name, HandleRef devices, int runType) {
      if (!IsNull(devices))
        foreach (IntPtr d in VectorItems(devices))
          BackupOp(b, name, d != IntPtr.Zero, runType);
    }
    internal static IntPtr Backup_backup__SWIG_0(HandleRef b, uint backupOptionSet, int runType) => BackupOp(b, "backup", BackupObject(b).Device != IntPtr.Zero, runType);
    internal static IntPtr Backup_backup__SWIG_1(HandleRef b, uint backupOptionSet) => Backup_backup__SWIG_0(b, backupOptionSet, ASync);
    internal static IntPtr Backup_backup__SWIG_2(HandleRef b) => Backup_backup__SWIG_0(b, 0, ASync);
    internal static IntPtr Backup_restore__SWIG_0(HandleRef b, HandleRef sourceBackup, uint backupOptionSet, int runType) => BackupOp(b, "restore", BackupObject(b).Device != IntPtr.Zero && BackupObject(sourceBackup) != null, runType);
    internal static IntPtr Backup_restore__SWIG_1(HandleRef b, HandleRef sourceBackup, uint backupOptionSet) => Backup_restore__SWIG_0(b, sourceBackup, backupOptionSet, ASync);
    internal static IntPtr Backup_restore__SWIG_2(HandleRef b, HandleRef sourceBackup) => Backup_restore__SWIG_0(b, sourceBackup, 0, ASync);
    internal static IntPtr Backup_saveToFile__SWIG_0(HandleRef b, string backupFilePath, bool backupDevice, uint dataSets, uint backupOptionSet, int runType) => IsNull(backupFilePath) ? IntPtr.Zero : BackupOp(b, "saveToFile", !backupDevice || BackupObject(b).Device != IntPtr.Zero, runType);
    internal static IntPtr Backup_saveToFile__SWIG_1(HandleRef b, string backupFilePath, bool backupDevice, uint dataSets, uint backupOptionSet) => Backup_saveToFile__SWIG_0(b, backupFilePath, backupDevice, dataSets, backupOptionSet, ASync);
    internal static IntPtr Backup_saveToFile__SWIG_2(HandleRef b, string backupFilePath, bool backupDevice, uint dataSets) => Backup_saveToFile__SWIG_0(b, backupFilePath, backupDevice, dataSets, 0, ASync);
    internal static IntPtr Backup_saveToFile__SWIG_3(HandleRef b, string backupFilePath, bool backupDevice) => Backup_saveToFile__SWIG_0(b, backupFilePath, backupDevice, 0, 0, ASync);
    internal static IntPtr Backup_saveToFile__SWIG_4(HandleRef b, string backupFilePath) => Backup_saveToFile__SWIG_0(b, backupFilePath, false, 0, 0, ASync);
    internal static IntPtr Backup_restoreToDevice__SWIG_0(HandleRef b, HandleRef targetDevice, uint dataSets, uint backupOptionSet, int runType) => BackupOp(b, "restoreToDevice", targetDevice.Handle != IntPtr.Zero, runType);
    internal static IntPtr Backup_restoreToDevice__SWIG_1(HandleRef b, HandleRef targetDevice, uint dataSets, uint backupOptionSet) => Backup_restoreToDevice__SWIG_0(b, targetDevice, dataSets, backupOptionSet, ASync);
    internal static IntPtr Backup_restoreToDevice__SWIG_2(HandleRef b, HandleRef targetDevice, uint dataSets) => Backup_restoreToDevice__SWIG_0(b, targetDevice, dataSets, 0, ASync);
    internal static IntPtr Backup_restoreToDevice__SWIG_3(HandleRef b, HandleRef targetDevice) => Backup_restoreToDevice__SWIG_0(b, targetDevice, 0, 0, ASync);
    internal static void Backup_restoreToDevices__SWIG_0(HandleRef b, HandleRef targetDevices, uint dataSets, uint backupOptionSet, int runType) => BackupOps(b, "restoreToDevice", targetDevices, runType);
    internal static void Backup_restoreToDevices__SWIG_1(HandleRef b, HandleRef targetDevices, uint dataSets, uint backupOptionSet) => BackupOps(b, "restoreToDevice", targetDevices, ASync);
    internal static void Backup_restoreToDevices__SWIG_2(HandleRef b, HandleRef targetDevices, uint dataSets) => BackupOps(b, "restoreToDevice", targetDevices, ASync);
    internal static void Backup_restoreToDevices__SWIG_3(HandleRef b, HandleRef targetDevices) => BackupOps(b, "restoreToDevice", targetDevices, ASync);
    internal static IntPtr Backup_cloneToDevice__SWIG_0(HandleRef b, HandleRef targetDevice, uint dataSets, uint backupOptionSet, int runType) => BackupOp(b, "cloneToDevice", targetDevice.Handle != IntPtr.Zero, runType);
    internal static IntPtr Backup_cloneToDevice__SWIG_1(HandleRef b, HandleRef targetDevice, uint dataSets, uint backupOptionSet) => Backup_cloneToDevice__SWIG_0(b, targetDevice, dataSets, backupOptionSet, ASync);
    internal static IntPtr Backup_cloneToDevice__SWIG_2(HandleRef b, HandleRef targetDevice, uint dataSets) => Backup_cloneToDevice__SWIG_0(b, targetDevice, dataSets, 0, ASync);
    internal static IntPtr Backup_cloneToDevice__SWIG_3(HandleRef b, HandleRef targetDevice) => Backup_cloneToDevice__SWIG_0(b, targetDevice, 0, 0, ASync);
    internal static void Backup_cloneToDevices__SWIG_0(HandleRef b, HandleRef targetDevices, uint dataSets, uint backupOptionSet, int runType) => BackupOps(b, "cloneToDevice", targetDevices, runType);
    internal static void Backup_cloneToDevices__SWIG_1(HandleRef b, HandleRef targetDevices, uint dataSets, uint backupOptionSet) => BackupOps(b, "cloneToDevice", targetDevices, ASync);
    internal static void Backup_cloneToDevices__SWIG_2(HandleRef b, HandleRef targetDevices, uint dataSets) => BackupOps(b, "cloneToDevice", targetDevices, ASync);
    internal static void Backup_cloneToDevices__SWIG_3(HandleRef b, HandleRef targetDevices) => BackupOps(b, "cloneToDevice", targetDevices, ASync);

    // App manager: apps by bundle ID, read from its device; without a device there are none.
    static NativeAppManager AppManagerObject(HandleRef m) => Get<NativeAppManager>(m);
    static IntPtr Apps(HandleRef m) => NewHandle(AppManagerObject(m).Device == IntPtr.Zero ? new Dictionary<string, IntPtr>() : new Dictionary<string, IntPtr>(AppManagerObject(m).Apps));
    static IntPtr AppOp(HandleRef m, string name, HandleRef list, int runType) => IsNull(list) ? IntPtr.Zero : NewOperation(name, AppManagerObject(m).Device != IntPtr.Zero, runType);
    internal static void DatasetMobileManager_clearData(HandleRef m) => Get<NativeAppManager>(m)?.Apps.Clear();
    internal static void iOSAppManager_clearData(HandleRef m) => AppManagerObject(m).Apps.Clear();
    internal static IntPtr iOSAppManager_apps(HandleRef m) => Apps(m);
    internal static IntPtr iOSAppManager_getAppsSync__SWIG_0(HandleRef m, int appType, bool getDiskUsage, HandleRef error) => Apps(m);
    internal static IntPtr iOSAppManager_getAppsSync__SWIG_1(HandleRef m, int appType, bool getDiskUsage) => Apps(m);
    internal static IntPtr iOSAppManager_getAppsSync__SWIG_2(HandleRef m, int appType) => Apps(m);
    // Nothing to fetch without a device.
    internal static void iOSAppManager_getAppsASync(HandleRef m, int appType) { }
    // No device runs the app, so it is never launched.
    internal static bool iOSAppManager_launchApp(HandleRef m, string bundleID) {
      IsNull(bundleID);
      return false;
    }
    internal static IntPtr iOSAppManager_backupApps__SWIG_0(HandleRef m, int runType) => NewOperation("backupApps", AppManagerObject(m).Device != IntPtr.Zero, runType);
    internal static IntPtr iOSAppManager_backupApps__SWIG_1(HandleRef m) => iOSAppManager_backupApps__SWIG_0(m, ASync);
    internal static IntPtr iOSAppManager_installApplication__SWIG_0(HandleRef m, HandleRef appOrIPAPaths, int archiveType, int runType, bool ignoreInternalErrors) => AppOp(m, "installApplication", appOrIPAPaths, runType);
    internal static IntPtr iOSAppManager_installApplication__SWIG_1(HandleRef m, HandleRef appOrIPAPaths, int archiveType, int runType) => AppOp(m, "installApplication", appOrIPAPaths, runType);
    internal static IntPtr iOSAppManager_installApplication__SWIG_2(HandleRef m, HandleRef appOrIPAPaths, int archiveType) => AppOp(m, "installApplication", appOrIPAPaths, ASync);
    internal static IntPtr iOSAppManager_uninstallApplication__SWIG_0(HandleRef m, HandleRef bundleIDs, int runType, bool ignoreInternalErrors) => AppOp(m, "uninstallApplication", bundleIDs, runType);
    internal static IntPtr iOSAppManager_uninstallApplication__SWIG_1(HandleRef m, HandleRef bundleIDs, int runType) => AppOp(m, "uninstallApplication", bundleIDs, runType);
    internal static IntPtr iOSAppManager_uninstallApplication__SWIG_2(HandleRef m, HandleRef bundleIDs) => AppOp(m, "uninstallApplication", bundleIDs, ASync);
    internal static IntPtr iOSAppManager_extractApplication__SWIG_0(HandleRef m, HandleRef bundleIDs, string destinationPath, int archiveType, int runType, bool ignoreInternalErrors) => IsNull(destinationPath) ? IntPtr.Zero : AppOp(m, "extractApplication", bundleIDs, runType);
    internal static IntPtr iOSAppManager_extractApplication__SWIG_1(HandleRef m, HandleRef bundleIDs, string destinationPath, int archiveType, int runType) => iOSAppManager_extractApplication__SWIG_0(m, bundleIDs, destinationPath, archiveType, runType, false);
    internal static IntPtr iOSAppManager_extractApplication__SWIG_2(HandleRef m, HandleRef bundleIDs, string destinationPath, int archiveType) => iOSAppManager_extractApplication__SWIG_0(m, bundleIDs, destinationPath, archiveType, ASync, false);

    // Devices: infos and storage manager of a NativeiOSDevice (a backup device is one too).
    static IntPtr Infos(HandleRef d) => NewHandle(new List<KeyValuePair<string, string>>(Get<NativeiOSDevice>(d)?.Infos ?? new List<KeyValuePair<string, string>>()));
    internal static IntPtr iOSDevice_deviceInfos(HandleRef d) => Infos(d);
    internal static IntPtr iOSBackupDevice_deviceInfos(HandleRef d) => Infos(d);
    internal static IntPtr iOSDevice_storageManager(HandleRef d) => Get<NativeiOSDevice>(d)?.StorageManager ?? IntPtr.Zero;
    internal static IntPtr iOSBackupDevice_storageManager(HandleRef d) => Get<NativeiOSDevice>(d)?.StorageManager ?? IntPtr.Zero;

    internal static IntPtr new_String_Vector__SWIG_2(int capacity) {
      if (capacity >= 0)
        return NewHandle(new List<string>(capacity));
      SWIGPendingException.Set(new ArgumentOutOfRangeException("capacity", "capacity must be positive"));
      return IntPtr.Zero;
    }
    internal static void String_Vector_Add(HandleRef v, string x) {
      if (!IsNull(x))
        Get<List<string>>(v).Add(x);
    }

    // Config: one object whose values round-trip; a string never set reads as "".
    static Dictionary<string, object> ConfigValues(HandleRef c) => Get<Dictionary<string, object>>(c);
    static void Put(HandleRef c, object v, [CallerMemberName] string entry = null) {
      if (!IsNull(v))
        lock (sharedLock)
          ConfigValues(c)[entry.Substring(7).Replace("__SWIG_1", "")] = v;
    }
    static string Str(HandleRef c, [CallerMemberName] string entry = null) {
      object v;
      lock (sharedLock)
        return ConfigValues(c).TryGetValue(entry.Substring(7).Replace("__SWIG_0", ""), out v) ? (string)v : "";
    }
    internal static IntPtr Config_Instance_get() {
      lock (sharedLock)
        return config != IntPtr.Zero ? config : (config = NewHandle(new Dictionary<string, object>()));
    }
    internal static void Config_isAgent(HandleRef c, bool v) => Put(c, v);
    internal static void Config_lang(HandleRef c, string v) => Put(c, v);
    internal static void Config_langForDateTime(HandleRef c, string v) => Put(c, v);
    internal static void Config_cacheFolder(HandleRef c, string v) => Put(c, v);
    internal static void Config_prefFolder(HandleRef c, string v) => Put(c, v);
    internal static void Config_resourcesFolder(HandleRef c, string v) => Put(c, v);
    internal static void Config_appID(HandleRef c, string v) => Put(c, v);
    internal static void Config_appName(HandleRef c, string v) => Put(c, v);
    internal static void Config_appVersion(HandleRef c, string v) => Put(c, v);
    internal static void Config_trackingID(HandleRef c, string v) => Put(c, v);
    internal static void Config_dataExportDelimiter(HandleRef c, string v) => Put(c, v);
    internal static void Config_iTunesVersion(HandleRef c, string v) => Put(c, v);
    internal static void Config_displayAlliOSApps(HandleRef c, bool v) => Put(c, v);
    internal static void Config_contactExportAsSingleVCard(HandleRef c, bool v) => Put(c, v);
    internal static void Config_clearCacheFolderOnQuit(HandleRef c, bool v) => Put(c, v);
    internal static void Config_forgetDevicesAndPairingRecordsOnQuit(HandleRef c, bool v) => Put(c, v);
    internal static void Config_iTunesLibraryMatchingMode(HandleRef c, int v) => Put(c, v);
    internal static void Config_photoExportFormat(HandleRef c, int v) => Put(c, v);
    internal static void Config_videoExportFormat(HandleRef c, int v) => Put(c, v);
    internal static void Config_photoExportQuality(HandleRef c, uint v) => Put(c, v);
    internal static void Config_videoExportQuality(HandleRef c, uint v) => Put(c, v);
    internal static string Config_tempFolder__SWIG_0(HandleRef c) => Str(c);
    internal static void Config_tempFolder__SWIG_1(HandleRef c, string v) => Put(c, v);
    internal static string Config_imagesFolder__SWIG_0(HandleRef c) => Str(c);
    internal static void Config_imagesFolder__SWIG_1(HandleRef c, string v) => Put(c, v);
    internal static string Config_toolKitResourceFolder__SWIG_0(HandleRef c) => Str(c);
    internal static void Config_toolKitResourceFolder__SWIG_1(HandleRef c, string v) => Put(c, v);

    internal static void setDirectorySizeCallBack(DirectorySizeDelegate callback) { directorySize = callback; }
    internal static void setResizeCallback(ImageResizeDelegate callback) { imageResize = callback; }

    // Emoji helper: the emoji file is a list, one emoji a line; no file, no emojis.
    internal static IntPtr new_EmojiHelper() => NewHandle(new NativeEmojiHelper());
    internal static void EmojiHelper_setEmojisFilePath(HandleRef e, string path) {
      if (!IsNull(path))
        Get<NativeEmojiHelper>(e).FilePath = path;
    }
    internal static void EmojiHelper_setEmojisCachePath(HandleRef e, string path) {
      if (!IsNull(path))
        Get<NativeEmojiHelper>(e).CachePath = path;
    }
    internal static void EmojiHelper_loadEmojis(HandleRef e) {
      NativeEmojiHelper h = Get<NativeEmojiHelper>(e);
      h.Emojis = File.Exists(h.FilePath) ? File.ReadAllLines(h.FilePath).Where(l => l.Trim() != "").ToList() : new List<string>();
    }

    // The command-line front end of the native toolkit: it cannot run a command here, so it says
    // which command it received and that it did not run it.
    internal static IntPtr CLIManager_defaultManager() {
      lock (sharedLock)
        return cliManager != IntPtr.Zero ? cliManager : (cliManager = NewHandle(new object()));
    }
    internal static bool CLIManager_executeCommand(HandleRef m, HandleRef args) {
      if (IsNull(args))
        return false;
      Console.WriteLine("{0}: not run, the native device toolkit is a stand-in here", string.Join(" ", Get<List<string>>(args)));
      return false;
    }

  }

}
