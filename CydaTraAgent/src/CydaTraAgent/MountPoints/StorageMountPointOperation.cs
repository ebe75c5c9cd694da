/*
 * Presents a storage shortcut's tree of StorageItemNode objects as a drive through the Dokan
 * callback interface. Most callbacks reset the Dokan timeout, run under the instance lock, and
 * turn node or StorageManager results into Dokan status codes; exceptions are logged and end as an
 * error status. CreateFile, CreateDirectory and OpenDirectory resolve a path to an
 * _OperationContext and store it in info.Context, where FindFiles, GetFileInformation, ReadFile,
 * WriteFile, MoveFile, DeleteFile and Cleanup read it back. New files and folders are first made
 * empty under TempFolder and then copied into the parent device item, while reads and writes go
 * through StorageManager and the device file is closed in Cleanup. After each change the context
 * clears cached children and reloads them, polling until the item stops updating.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Dokan;
using NORSANEX;
using System.Threading;
using Externals.Datasets.Storage;
using CydaTraAgent.Shortcuts;
using NORSANEX.IPC;
using System.Windows;
using System.Windows.Interop;
using DateTime = System.DateTime;
using StorageManager = Externals.Datasets.Storage.StorageManager;

namespace CydaTraAgent.MountPoints
{
    public class StorageMountPointOperation : DokanOperations
    {
        /// <summary>
        /// Static, so shared by every instance; while false, _ReturnStatusToString returns a fixed
        /// placeholder instead of a status name.
        /// </summary>
        private static bool _VerboseLogs = false;
        private static string _DesktopIniTemplate = "[.ShellClassInfo]\r\nConfirmFileOp=0\r\nIconFile={iconPath}\r\nIconResource={iconPath}\r\nIconIndex=0\r\n";

        /// <summary>
        /// Passed to DokanResetTimeout at the start of most callbacks, in milliseconds as that call
        /// takes them, so 60000 gives each request 60 seconds for its synchronous device calls and
        /// polling loops.
        /// </summary>
        private const uint _RequestTimeout = 60000;

        /// <summary>
        /// Every Dokan callback except CloseFile and Unmount runs its whole body under this lock,
        /// so callbacks for one mount run one at a time. Monitor locks are reentrant, which lets
        /// Cleanup and DeleteDirectory call DeleteFile and lets the properties lock again while it
        /// is held.
        /// </summary>
        private object _Lock = new Object();

        private IPCLogger _Logger = null;
        private StorageShortcut _StorageShortcut = null;
        private StorageMountPoint _StorageMountPoint = null;
        /// <summary>
        /// SetFileTime, ReadFile and WriteFile use this field directly rather than the property;
        /// they do so inside _Lock.
        /// </summary>
        private StorageManager _StorageManager = null;
        /// <summary>
        /// Joined to Dokan paths by plain string concatenation, e.g. "C:\\tmp" plus "\\docs\\a.txt"
        /// gives "C:\\tmp\\docs\\a.txt".
        /// </summary>
        private string _TempFolder = null;


        private void _LogInfo(string filename, DokanFileInfo info, string optionalHeader = null)
        {
        }
        /// <summary>
        /// Maps the Dokan status constants used in this class to their names for log text; any
        /// other code gives "UNKNOWN_STATUS".
        /// </summary>
        private string _ReturnStatusToString(int status)
        {
            // The flag is checked before the switch, so no name is looked up while verbose logging
            // is off.
            if (!_VerboseLogs)
                return "[VerboseLog dissabled]";

            switch (status)
            {
                case (DokanNet.DOKAN_SUCCESS) :
                    return "DOKAN_SUCCESS";

                case (DokanNet.DOKAN_ERROR) :
                    return "DOKAN_ERROR";

                case (DokanNet.ERROR_FILE_NOT_FOUND) :
                    return "ERROR_FILE_NOT_FOUND";

                case (DokanNet.ERROR_PATH_NOT_FOUND) :
                    return "ERROR_PATH_NOT_FOUND";

                case (DokanNet.ERROR_ACCESS_DENIED) :
                    return "ERROR_ACCESS_DENIED";

                case (DokanNet.ERROR_SHARING_VIOLATION) :
                    return "ERROR_SHARING_VIOLATION";

                case (DokanNet.ERROR_INVALID_NAME) :
                    return "ERROR_INVALID_NAME";

                case (DokanNet.ERROR_FILE_EXISTS) :
                    return "ERROR_FILE_EXISTS";

                case (DokanNet.ERROR_ALREADY_EXISTS) :
                    return "ERROR_ALREADY_EXISTS";

                default :
                    return "UNKNOWN_STATUS";
            }
        }
        
        /// <summary>
        /// ALL GETTER/SETTER are synchronized on the object's Lock.
        /// </summary>
        public StorageShortcut StorageShortcut
        {
            get
            {
                lock (_Lock)
                {
                    return _StorageShortcut;
                }
            }
            private set
            {
                lock (_Lock)
                {
                    _StorageShortcut = value;
                }
            }
        }

        /// <summary>
        /// ALL GETTER/SETTER are synchronized on the object's Lock.
        /// </summary>
        public StorageMountPoint StorageMountPoint
        {
            get
            {
                lock (_Lock)
                {
                    return _StorageMountPoint;
                }
            }
            private set
            {
                lock (_Lock)
                {
                    _StorageMountPoint = value;
                }
            }
        }
        /// <summary>
        /// ALL GETTER/SETTER are synchronized on the object's Lock.
        /// </summary>
        public StorageManager StorageManager
        {
            get
            {
                lock (_Lock)
                {
                    return _StorageManager;
                }
            }
            private set
            {
                lock (_Lock)
                {
                    _StorageManager = value;
                }
            }
        }
        /// <summary>
        /// ALL GETTER/SETTER are synchronized on the object's Lock.
        /// </summary>
        public string TempFolder
        {
            get
            {
                lock (_Lock)
                {
                    return _TempFolder;
                }
            }
            // Unlike the other properties this setter is public. The temp helpers read TempFolder
            // at call time and each new _OperationContext copies it when built, so a change
            // affects only later calls.
            set
            {
                lock (_Lock)
                {
                    _TempFolder = value;
                }
            }
        }

        /// <summary>
        /// Reads storageMountPoint.StorageShortcut.Url to name the logger before anything else, so
        /// a null mount point or shortcut throws here.
        /// </summary>
        public StorageMountPointOperation(StorageMountPoint storageMountPoint)
        {
            // Every context built by this instance shares this logger.
            _Logger = new IPCLogger("StorageMountPointOperation for: '"+ storageMountPoint.StorageShortcut.Url + "'");
            
            this.StorageMountPoint = storageMountPoint;
            this.StorageShortcut = storageMountPoint.StorageShortcut;
            
            // StorageShortcut has to be assigned first because this line reads its RootNode. The
            // manager is obtained for the root item and the mount point is registered as its
            // delegate.
            this.StorageManager = StorageManager.StorageManagerForRootItem(StorageShortcut.RootNode.StorageItem);
            this.StorageManager.DatasetManagerDelegate = this.StorageMountPoint;
        }


        /// <summary>
        /// Resolves a Dokan path such as "\\docs\\a.txt" against the root node. Null means no node
        /// exists at that path, and callers take that as "not found". The context captures the
        /// current TempFolder and the shared logger.
        /// </summary>
        private _OperationContext _CreateContext(string filename)
        {
            StorageItemNode node = StorageShortcut.RootNode.NodeAtPath(filename);

            if (node == null)
                return null;

            return new _OperationContext(filename, node, TempFolder, _Logger);
        }

        /// <summary>
        /// Used by MoveFile when the moved context has no ParentNode. It returns false only when
        /// there is no root node; a root that is not a directory returns true with nothing changed.
        /// </summary>
        private bool _RefreshRootNode()
        {
            StorageItemNode rootNode = StorageShortcut.RootNode;
            if (rootNode == null)
            {
                _Logger.Warning("node is null...");
                return false;
            }
            if (!rootNode.IsDirectory)
            {
                _Logger.Warning("Useless update call. Node is not a directory...\nNode: " + rootNode);
                return true;
            }

            // Cached children are dropped before the reload, so entries for items removed or
            // renamed on the device do not linger.
            rootNode.RemoveChildren(rootNode.ChildrenNodes);
            rootNode.StorageItem.NeedsUpdate = true;

            rootNode.StorageItem.PerformUpdateRequest();

            // Polls every 30 ms until the root item reports that its update has finished.
            while (rootNode.StorageItem.IsUpdating)
            {
                Thread.Sleep(30);
            }
            return true;
        }

        /// <summary>
        /// Fills a Dokan FileInformation from a node's cached data; it does not query the device.
        /// For example, a hidden directory ".config" directly under the root gets Directory|Hidden,
        /// and the root itself gets Directory|Device.
        /// </summary>
        private void _SetFileInfoForNode(FileInformation fileInfo, StorageItemNode node)
        {
            // Attributes start at 0, so a plain visible file reports no flags at all.
            fileInfo.Attributes = 0;
            if (node.IsDirectory)
            {
                fileInfo.Attributes = FileAttributes.Directory;
                if (node == StorageShortcut.RootNode)
                {
                    fileInfo.Attributes |= FileAttributes.Device;
                }
            }
            // Both conditions are needed: a hidden node without a leading dot, or a dot-name not
            // marked hidden, stays visible.
            if (node.LocalizedName.StartsWith(".") && node.IsHidden)
            {
                fileInfo.Attributes |= FileAttributes.Hidden;
            }

            DateTime creationTime = node.StorageItem.CreationDate;
            DateTime modificationTime = node.StorageItem.ModificationDate;
            
            // ToLocalTime leaves a Local value unchanged and treats an Unspecified one as UTC.
            creationTime     = creationTime.ToLocalTime();
            modificationTime = modificationTime.ToLocalTime();

            fileInfo.CreationTime = creationTime;
            fileInfo.LastAccessTime = modificationTime;
            fileInfo.LastWriteTime = modificationTime;
            // Directories always report length 0; files report RealSize cast to long.
            fileInfo.Length = (long)(node.IsDirectory ? 0 : node.RealSize);
            fileInfo.FileName = node.LocalizedName;
        }


        /// <summary>
        /// Mirrors a device folder path under TempFolder. Directory.CreateDirectory also creates
        /// any missing intermediate folders. Returns false for a null path or when an exception is
        /// caught and logged.
        /// </summary>
        private bool _CreateDirectoryWithinTemp(string path)
        {
            if (path == null)
                return false;
                
            // A leading backslash is added so "docs" becomes "\\docs" and concatenates correctly
            // after TempFolder.
            if (!path.StartsWith("\\"))
                path = "\\" + path;

            // A path of length 1 is "\\", the root, which is TempFolder itself, so there is
            // nothing to create.
            if (path.Length == 1)
                return true;

            try
            {
                if (!Directory.Exists(TempFolder + path))
                {
                    Directory.CreateDirectory(TempFolder + path);
                }
                return true;
            }
            catch (Exception exception)
            {
                _Logger.Error("[" + exception.GetType().Name + "] occured while trying to create temp directory: " + path + "\nMessage: " + exception.Message);
            }
            return false;
        }

        /// <summary>
        /// Creates the parent folders first, then an empty file at the same relative path.
        /// Path.GetDirectoryName("\\a.txt") is "\\", which the folder helper accepts as the root.
        /// File.Create overwrites an existing temp file with an empty one.
        /// </summary>
        private bool _CreateFileWithinTemp(string path)
        {
            if (_CreateDirectoryWithinTemp(Path.GetDirectoryName(path)))
            {
                try
                {
                    // The stream is disposed at once, so the file is closed before CreateFile
                    // copies it to the device.
                    using (File.Create(TempFolder + path))
                    {
                        return true;
                    }
                }
                catch (Exception exception)
                {
                    _Logger.Error("[" + exception.GetType().Name + "] occured while trying to create temp file: " + path + "\nMessage: " + exception.Message);
                }
            }
            return false;
        }

        /// <summary>
        /// Reduces every FileMode to Open or CreateNew before acting. OpenOrCreate becomes Open
        /// when the path exists and CreateNew when it does not. Create becomes Truncate when the
        /// path exists and CreateNew when it does not. Truncate deletes and recreates the file.
        /// Append on a missing path becomes CreateNew, and on an existing path returns DOKAN_ERROR.
        /// </summary>
        public int CreateFile(string filename, FileAccess access, FileShare share, FileMode mode, FileOptions options, DokanFileInfo info)
        {
            _OperationContext context;
            string destFile;
            FileMode originalMode = mode;
            // The default covers Open on a missing path, and any exception thrown before another
            // status is assigned.
            int returnStatus = DokanNet.ERROR_FILE_NOT_FOUND;

            lock (_Lock)
            {
                try
                {
                    DokanNet.DokanResetTimeout(_RequestTimeout, info);
                    info.Nocache = true;

                    context = _CreateContext(filename);

                    // Order matters: resolving OpenOrCreate first lets a missing path reach the
                    // next check as Create and become CreateNew.
                    if (mode == FileMode.OpenOrCreate)
                        mode = context != null ? FileMode.Open : FileMode.Create;

                    if (mode == FileMode.Create)
                        mode = context != null ? FileMode.Truncate : FileMode.CreateNew;

                    // Truncate is carried out as delete then recreate. The device item is removed
                    // and the parent relisted. The mode then falls through to the CreateNew branch
                    // below with the context cleared, so a new empty file is created in place of
                    // the old one. A directory is refused and left as it is.
                    if (mode == FileMode.Truncate)
                    {
                        // Truncate can only arrive here with a context, since Create on a missing
                        // path already became CreateNew.
                        if (context == null)
                        {
                            returnStatus = DokanNet.ERROR_FILE_NOT_FOUND;
                        }
                        else if (context.Node.IsDirectory)
                        {
                            _Logger.Warning("Truncate called on a directory !!!");
                            returnStatus = DokanNet.ERROR_ACCESS_DENIED;
                        }
                        else
                        {
                            // The device item is removed synchronously, and the parent is relisted
                            // so the old node no longer matches the name.
                            StorageManager.RemoveStorageItemSync(context.Node.StorageItem);
                            context.RefreshParent();

                            context = null;
                            mode = FileMode.CreateNew;
                        }
                    }
                    else if (mode == FileMode.Append)
                    {
                        // Append on a missing file is handled as a plain create.
                        if (context == null)
                        {
                            mode = FileMode.CreateNew;
                        }
                        else
                        {
                            // The mode stays Append, so neither branch below runs and DOKAN_ERROR
                            // is returned.
                            _Logger.Error("Warning unmanaged case!!! Mode 'Append' will need to have some temporary file...");
                            returnStatus = DokanNet.DOKAN_ERROR;
                        }
                    }

                    // Open attaches the context to the Dokan handle. A directory's listing is
                    // reloaded, and a DeleteOnClose request is only recorded so that Cleanup can
                    // act on it.
                    if (mode == FileMode.Open)
                    {
                        if (context != null)
                        {
                            // Later callbacks on this handle find their node only through
                            // info.Context.
                            info.Context = context;
                            info.IsDirectory = context.Node.IsDirectory;

                            if (info.IsDirectory)
                            {
                                context.Update();
                            }
                            else if (options.HasFlag(FileOptions.DeleteOnClose))
                            {
                                // Nothing is removed here; Cleanup deletes the item when the
                                // handle closes.
                                context.DeleteOnClose = true;
                            }

                            returnStatus = DokanNet.DOKAN_SUCCESS;
                        }
                        else
                        {
                            _Logger.Warning("(Open mode) Could not create context for: '" + filename + "'");
                        }
                    }
                    else if (mode == FileMode.CreateNew)
                    {
                        // A context here means a real CreateNew on an existing path; every other
                        // route into this branch has already cleared the context.
                        if (context != null)
                        {
                            returnStatus = DokanNet.ERROR_FILE_EXISTS;
                        }
                        else
                        {
                            // The parent folder is resolved from the directory part, e.g. "\\docs"
                            // for "\\docs\\a.txt".
                            var parentContext = _CreateContext(Path.GetDirectoryName(filename));
                            // With TempFolder "C:\\tmp" and filename "\\docs\\a.txt" this is
                            // "C:\\tmp\\docs\\a.txt".
                            destFile = TempFolder + filename;

                            // Checks again for the name among the parent node's children, using
                            // only the file name.
                            if (parentContext.Node.NodeAtPath(Path.GetFileName(filename)) != null)
                            {
                                returnStatus = DokanNet.ERROR_FILE_EXISTS;
                            }
                            else if (_CreateFileWithinTemp(filename))
                            {
                                // The empty temp file is turned into a StorageItem by its URL and
                                // copied into the parent's device item; the parent is then
                                // reloaded so the new child node exists.
                                StorageManager.CopyStorageItemSync(StorageItem.StorageItemWithStringURL(destFile), parentContext.Node.StorageItem);
                                parentContext.Refresh();

                                // The path is resolved again after the refresh so that the handle
                                // holds the node the device now lists.
                                context = _CreateContext(filename);
                                info.Context = context;
                                returnStatus = DokanNet.DOKAN_SUCCESS;
                            }
                        }
                    }

                }
                catch (Exception exception)
                {
                    // Exceptions leave returnStatus at whatever it held when they were thrown.
                    _Logger.Error("[" + exception.GetType().Name + "] occured: " + exception.Message);
                }

                // Logs the mode before and after the rewrite, e.g. inferredMode CreateNew with
                // originalMode OpenOrCreate.
                _LogInfo(filename, info, 
                                $"returnStatus: {_ReturnStatusToString(returnStatus)}" + 
                                $"\naccess:  {access}, share: {share}, inferredMode: {mode}, originalMode: {originalMode}, options: {options}"
                                );

                return returnStatus;
            }
        }

        /// <summary>
        /// Returns only DOKAN_SUCCESS or DOKAN_ERROR. An existing directory counts as success and
        /// is reloaded; an existing file at the path is an error. Otherwise an empty folder is made
        /// under TempFolder, copied into the parent device item, and the parent is reloaded before
        /// the new path is resolved.
        /// </summary>
        public int CreateDirectory(string filename, DokanFileInfo info)
        {
            bool result = false;
            _OperationContext context;

            lock (_Lock)
            {
                try
                {
                    DokanNet.DokanResetTimeout(_RequestTimeout, info);
                    info.Nocache = true;


                    // An existing path is reused as it stands; the creation branch below runs only
                    // when no node was found.
                    if ((context = _CreateContext(filename)) != null)
                    {
                        info.Context = context;
                        info.IsDirectory = context.Node.IsDirectory;
                        if (info.IsDirectory)
                        {
                            context.Update();
                            result = true;
                        }
                        else
                        {
                            _Logger.Error("Context for: '" + filename + "' is not a directory");
                        }
                    }
                    else
                    {
                        // The context variable first holds the parent, and it is reused for the
                        // new folder once that exists.
                        context = _CreateContext(Path.GetDirectoryName(filename));

                        if (context == null)
                        {
                            _Logger.Error("Could not create PARENT context of: '" + filename + "'");
                        }
                        // The folder is mirrored under TempFolder first, because the device copy
                        // takes a local path as its source.
                        if (_CreateDirectoryWithinTemp(filename))
                        {
                            string destinationFile = TempFolder + filename;
                            StorageManager.CopyStorageItemSync(StorageItem.StorageItemWithStringURL(destinationFile), context.Node.StorageItem);

                            // result is set only once the new context turns out to be a
                            // directory.
                            if (context.Refresh())
                            {
                                // The parent is a directory, so its Refresh clears its children
                                // and reloads them. Refresh returns true in every path shown, so
                                // this line is reached unless an exception is thrown.
                                context = _CreateContext(filename);

                                if (context != null)
                                {
                                    info.Context = context;
                                    info.IsDirectory = context.Node.IsDirectory;
                                    if (info.IsDirectory)
                                    {
                                        context.Update();
                                        result = true;
                                    }
                                    else
                                    {
                                        _Logger.Error("Context for: '" + filename + "' is not a directory");
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    _Logger.Error("[" + exception.GetType().Name + "] occured: " + exception.Message);
                }

                _LogInfo(filename, info,
                                "success: " + result);

                return result ? DokanNet.DOKAN_SUCCESS : DokanNet.DOKAN_ERROR;

            }
        }

        /// <summary>
        /// Any failure returns ERROR_PATH_NOT_FOUND, including a path that names a file rather than
        /// a folder.
        /// </summary>
        public int OpenDirectory(string filename, DokanFileInfo info)
        {
            bool result = false;
            _OperationContext context;
            lock (_Lock)
            {
                try
                {
                    DokanNet.DokanResetTimeout(_RequestTimeout, info);

                    if ((context = _CreateContext(filename)) != null)
                    {
                        // For a file node, Update only logs a warning and returns true; for a
                        // directory it runs again after the type check.
                        context.Update();
                        info.Context = context;
                        info.Nocache = true;
                        info.IsDirectory = context.Node.IsDirectory;
                        if (info.IsDirectory)
                        {
                            context.Update();
                            result = true;
                        }
                        else
                        {
                            _Logger.Error("Context for: '" + filename + "' is not a directory");
                        }
                    }
                    else
                    {
                        _Logger.Error("Could not create context for: '" + filename + "'");
                    }
                }
                catch (Exception exception)
                {
                    _Logger.Error("[" + exception.GetType().Name + "] occured: " + exception.Message);
                }


                _LogInfo(filename, info,
                                "success: " + result);

                return result ? DokanNet.DOKAN_SUCCESS : DokanNet.ERROR_PATH_NOT_FOUND;
            }
        }

        /// <summary>
        /// Lists a folder through the context that an earlier CreateFile or OpenDirectory attached;
        /// filename is used only in log text. The children are reloaded, then each child node
        /// becomes one FileInformation entry. An empty folder succeeds with no entries.
        /// </summary>
        public int FindFiles(string filename, ArrayList files, DokanFileInfo info)
        {
            _OperationContext context;
            FileInformation fileInformation;
            bool result = false;

            lock (_Lock)
            {
                try
                {
                    DokanNet.DokanResetTimeout(_RequestTimeout, info);
                    info.Nocache = true;

                    // The context is read from the handle, not resolved again from filename.
                    context = info.Context as _OperationContext;


                    // A context for a file matches neither branch, so the call returns DOKAN_ERROR
                    // with nothing logged.
                    if (context != null && context.Node.IsDirectory)
                    {
                        context.Update();

                        foreach (StorageItemNode itemNode in context.Node.ChildrenNodes)
                        {
                            fileInformation = new FileInformation();
                            _SetFileInfoForNode(fileInformation, itemNode);
                            files.Add(fileInformation);
                        }
                        result = true;
                    }
                    else if (context == null)
                    {
                        _Logger.Error("Could not GET context for: '" + filename + "'");
                    }
                }
                catch (Exception exception)
                {
                    _Logger.Error("[" + exception.GetType().Name + "] occured: " + exception.Message);
                }


                _LogInfo(filename, info,
                                "success: " + result);

                return result ? DokanNet.DOKAN_SUCCESS : DokanNet.DOKAN_ERROR;
            }
        }

        /// <summary>
        /// Reports the attached node's cached attributes, times and size; nothing is reloaded from
        /// the device here.
        /// </summary>
        public int GetFileInformation(string filename, FileInformation fileinfo, DokanFileInfo info)
        {
            _OperationContext context;
            bool result = false;
            lock (_Lock)
            {
                try
                {
                    DokanNet.DokanResetTimeout(_RequestTimeout, info);
                    info.Nocache = true;

                    // Without an attached context the result stays false and the call returns
                    // DOKAN_ERROR.
                    context = info.Context as _OperationContext;

                    if (context != null)
                    {
                        _SetFileInfoForNode(fileinfo, context.Node);
                        result = true;
                    }
                    else
                    {
                        _Logger.Error("Could not GET context for: '" + filename + "'");
                    }
                }
                catch (Exception exception)
                {
                    _Logger.Error("[" + exception.GetType().Name + "] occured: " + exception.Message);
                }


                _LogInfo(filename, info,
                                "success: " + result);

                return result ? DokanNet.DOKAN_SUCCESS : DokanNet.DOKAN_ERROR;
            }
        }

        /// <summary>
        /// Disk figures come from the device behind the root item, whatever drive path Dokan is
        /// asking about.
        /// </summary>
        public int GetDiskFreeSpace(ref ulong freeBytesAvailable, ref ulong totalBytes, ref ulong totalFreeBytes, DokanFileInfo info)
        {
            bool result = false;
            lock (_Lock)
            {
                try
                {
                    DokanNet.DokanResetTimeout(_RequestTimeout, info);
                    info.Nocache = true;

                    // totalBytes is read first; if this call throws, the ref values are left as
                    // they were and the call returns DOKAN_ERROR.
                    totalBytes = StorageShortcut.RootNode.StorageItem.Device.totalDiskSpace();
                    freeBytesAvailable = StorageShortcut.RootNode.StorageItem.Device.availableDiskSpace();
                    // Total free bytes are reported equal to the bytes available to the caller.
                    totalFreeBytes = freeBytesAvailable;


                    result = true;
                }
                catch (Exception exception)
                {
                    _Logger.Error("[" + exception.GetType().Name + "] occured: " + exception.Message);
                }

                _LogInfo(null, info,
                                    "success: " + result);

                return result ? DokanNet.DOKAN_SUCCESS : DokanNet.DOKAN_ERROR;
            }
        }

        /// <summary>
        /// Runs when the handle is closed. It closes the device file that was opened by ReadFile
        /// or WriteFile, and performs any deferred delete. It always returns DOKAN_SUCCESS, whatever
        /// the outcome, and the outcome goes only to the log.
        /// </summary>
        public int Cleanup(string filename, DokanFileInfo info)
        {
            _OperationContext context;
            bool result = true;
            lock (_Lock)
            {
                try
                {
                    DokanNet.DokanResetTimeout(_RequestTimeout, info);

                    context = info.Context as _OperationContext;

                    // A deferred delete comes first. An open device file is closed before
                    // DeleteFile removes the item, and DeleteFile re-enters _Lock on this thread.
                    if (context != null && context.DeleteOnClose)
                    {
                        if (context.FileIsOpen == true)
                            StorageManager.CloseFile(context.Node.StorageItem);
                        result = (DeleteFile(filename, info) == DokanNet.DOKAN_SUCCESS);
                    }
                    else if (context != null && context.FileIsOpen == true)
                    {
                        // After a write the parent is reloaded so that the node picks up the new
                        // size and dates; after a read the file is only closed.
                        if (context.TempFileMode == _OperationContext.TempFileTransferMode.Write)
                        {
                            StorageManager.CloseFile(context.Node.StorageItem);
                            context.RefreshParent();
                        }
                        else if (context.TempFileMode == _OperationContext.TempFileTransferMode.Read)
                        {
                            StorageManager.CloseFile(context.Node.StorageItem);
                        }

                        // Cleared so that a later read or write on this context opens the device
                        // file again.
                        context.FileIsOpen = false;
                    }
                    else if (context == null)
                    {
                        _Logger.Error("Could not GET context for: '" + filename + "' (Could be the end of a FILE_NOT_FOUND sequence)");
                    }
                }
                catch (Exception exception)
                {
                    _Logger.Error("[" + exception.GetType().Name + "] occured: " + exception.Message);
                }

                _LogInfo(filename, info,
                                "success: " + result);

                return DokanNet.DOKAN_SUCCESS;
            }
        }

        /// <summary>
        /// Takes no lock and does no device work; device files are closed in Cleanup.
        /// </summary>
        public int CloseFile(string filename, DokanFileInfo info)
        {
            DokanNet.DokanResetTimeout(_RequestTimeout, info);

            _LogInfo(filename, info);

            return DokanNet.DOKAN_SUCCESS;
        }

        /// <summary>
        /// Whether the parent folder changes decides between rename and move. For example
        /// "\\docs\\a.txt" to "\\docs\\b.txt" shares "\\docs" and is a rename, while "\\a.txt" to
        /// "\\b\\a.txt" compares "\\" with "\\b" and is a move.
        /// </summary>
        public int MoveFile(string filename, string newname, bool replace, DokanFileInfo info)
        {
            _OperationContext context;
            bool result = false;
            StorageItemNode newParent;

            lock (_Lock)
            {
                try
                {
                    DokanNet.DokanResetTimeout(_RequestTimeout, info);

                    context = info.Context as _OperationContext;

                    // In the rename branch the item is renamed on the device to the new file name,
                    // the old node is detached and the parent reloaded, and a context for the new
                    // path replaces the one on the handle.
                    if (context == null)
                    {
                        _Logger.Error("Could not GET context for: '" + filename + "'");
                    }
                    else if (Path.GetDirectoryName(filename) == Path.GetDirectoryName(newname))
                    {
                        // rename ...
                        StorageManager.RenameStorageItemSync(context.Node.StorageItem, Path.GetFileName(newname));
                        // RefreshParent removes the node from the parent again and then looks for
                        // a child with the old name.
                        context.ParentNode.RemoveChild(context.Node);
                        context.RefreshParent();
                        info.Context = _CreateContext(newname);
                        result = true;
                    }
                    else
                    {
                        // move ...
                        newParent = StorageShortcut.RootNode.NodeAtPath(Path.GetDirectoryName(newname));
                        // Builds a throwaway context whose node is the destination folder, so
                        // Refresh clears and reloads that folder before and after the move. If the
                        // destination is not in the tree, newParent is null and Refresh throws on
                        // Node, which the catch logs before anything is moved, returning
                        // DOKAN_ERROR.
                        var tempContext = new _OperationContext(filename, newParent, TempFolder, _Logger);
                        tempContext.Refresh();

                        StorageManager.MoveStorageItemSync(context.Node.StorageItem, newParent.StorageItem);
                        tempContext = new _OperationContext(filename, newParent, TempFolder, _Logger);
                        tempContext.Refresh();
                        info.Context = _CreateContext(newname);
                        // The result comes from reloading the old parent, or the whole root when
                        // the context has no parent.
                        result = (context.ParentNode != null) ? context.RefreshParent() : _RefreshRootNode();
                    }
                }
                catch (Exception exception)
                {
                    _Logger.Error("[" + exception.GetType().Name + "] occured: " + exception.Message);
                }


                _LogInfo(filename, info,
                                    "success: " + result);


                return result ? DokanNet.DOKAN_SUCCESS : DokanNet.DOKAN_ERROR;
            }
        }

        /// <summary>
        /// Serves files and folders alike, since DeleteDirectory forwards here, and Cleanup calls
        /// it for deferred deletes. The item is removed on the device and the parent is reloaded.
        /// </summary>
        public int DeleteFile(string filename, DokanFileInfo info)
        {
            _OperationContext context;
            bool result = false;
            lock (_Lock)
            {
                try
                {
                    DokanNet.DokanResetTimeout(_RequestTimeout, info);

                    context = info.Context as _OperationContext;

                    // The root node has no Parent, so the check on the next branch keeps the root
                    // from being removed.
                    if (context == null)
                    {
                        _Logger.Error("Could not GET context for: '" + filename + "'");
                    }
                    else if (context.Node.Parent != null)
                    {
                        // The result comes from RefreshParent, which returns true unless it
                        // throws.
                        StorageManager.RemoveStorageItemSync(context.Node.StorageItem);
                        result = context.RefreshParent();
                    }
                    else
                    {
                        _Logger.Error("Tried to delete the root directory ?!\nThis case should never have had happen because Explorer does not allow such a thing...");
                    }
                }
                catch (Exception exception)
                {
                    _Logger.Error("[" + exception.GetType().Name + "] occured: " + exception.Message);
                }


                _LogInfo(filename, info,
                                    "success: " + result);


                return result ? DokanNet.DOKAN_SUCCESS : DokanNet.DOKAN_ERROR;
            }
        }

        /// <summary>
        /// Forwards to DeleteFile with the same handle, so a folder is removed with the same device
        /// call as a file; no emptiness check is made here.
        /// </summary>
        public int DeleteDirectory(string filename, DokanFileInfo info)
        {
            lock(_Lock)
            {
                DokanNet.DokanResetTimeout(_RequestTimeout, info);

                return DeleteFile(filename, info);
            }
        }

        /// <summary>
        /// Attributes are accepted and dropped; the reported attributes always come from
        /// _SetFileInfoForNode.
        /// </summary>
        public int SetFileAttributes(string filename, System.IO.FileAttributes attr, DokanFileInfo info)
        {
            lock (_Lock)
            {
                DokanNet.DokanResetTimeout(_RequestTimeout, info);

                _LogInfo(filename, info);

                return DokanNet.DOKAN_SUCCESS;
            }
        }

        /// <summary>
        /// Only mtime reaches the device. Any exception is logged, and the call still returns
        /// DOKAN_SUCCESS.
        /// </summary>
        public int SetFileTime(string filename, DateTime ctime, DateTime atime, DateTime mtime, DokanFileInfo info)
        {
            // 'ctime' , 'atime' and 'mtime', are all just modification dates... Modeled after Window's Shell behavior...
            _OperationContext context;

            lock (_Lock)
            {
                try
                {
                    DokanNet.DokanResetTimeout(_RequestTimeout, info);

                    context = info.Context as _OperationContext;
                    // ctime and atime are ignored; _SetFileInfoForNode later reports the
                    // modification date for both write and access time.
                    _StorageManager.SetModificationTime(context.Node.StorageItem, mtime);

                }
                catch (Exception exception)
                {
                    _Logger.Error("[" + exception.GetType().Name + "] occured: " + exception.Message);
                }

                _LogInfo(filename, info);

                return DokanNet.DOKAN_SUCCESS;
            }
        }

        /// <summary>
        /// Opens the device file on first use, then asks StorageManager for up to buffer.Length
        /// bytes at offset and copies what the handle returns into Dokan's buffer. A null handle
        /// returns DOKAN_ERROR.
        /// </summary>
        public int ReadFile(string filename, byte[] buffer, ref uint readBytes, long offset, DokanFileInfo info)
        {
            _OperationContext context;
            StorageItemFileHandle fileHandle;
            bool result = false;
            lock (_Lock)
            {
                try
                {
                    DokanNet.DokanResetTimeout(_RequestTimeout, info);

                    context = info.Context as _OperationContext;

                    // The open check is shared with WriteFile. A handle that wrote first keeps the
                    // Write mode, so Cleanup still reloads the parent after later reads.
                    if (!context.FileIsOpen)
                    {
                        _StorageManager.OpenFile(context.Node.StorageItem);
                        context.TempFileMode = _OperationContext.TempFileTransferMode.Read;
                        // Set as soon as the device file is open, so Cleanup closes it even when
                        // no read returns data.
                        context.FileIsOpen = true;
                    }

                    // The requested size is the Dokan buffer's length, e.g. 4096 bytes at offset
                    // 8192.
                    fileHandle = _StorageManager.ReadFile(context.Node.StorageItem, (uint)buffer.Length, (ulong)offset);

                    if (fileHandle != null)
                    {
                        // Only BufferLength bytes are copied; if the handle reports 1808, the
                        // first 1808 bytes of the Dokan buffer are filled and readBytes is 1808.
                        Array.Copy(fileHandle.Buffer, buffer, (int)fileHandle.BufferLength);
                        readBytes = fileHandle.BufferLength;                        
                        result = true;
                    }
                }
                catch (Exception exception)
                {
                    _Logger.Error("[" + exception.GetType().Name + "] occured: " + exception.Message);
                }

                _LogInfo(filename, info,
                                    "success: " + result);

                return result ? DokanNet.DOKAN_SUCCESS : DokanNet.DOKAN_ERROR;
            }
        }

        /// <summary>
        /// Opens the device file on first use in Write mode, which makes Cleanup reload the parent
        /// once the file closes, then passes the whole buffer to StorageManager at the given
        /// offset.
        /// </summary>
        public int WriteFile(string filename, byte[] buffer, ref uint writtenBytes, long offset, DokanFileInfo info)
        {
            _OperationContext context;
            StorageItemFileHandle fileHandle;
            bool result = false;
            lock (_Lock)
            {
                try
                {
                    DokanNet.DokanResetTimeout(_RequestTimeout, info);

                    context = info.Context as _OperationContext;

                    // A handle already opened by ReadFile keeps the Read mode here.
                    if (!context.FileIsOpen)
                    {
                        _StorageManager.OpenFile(context.Node.StorageItem);
                        context.TempFileMode = _OperationContext.TempFileTransferMode.Write;
                        context.FileIsOpen = true;
                    }

                    // writtenBytes is taken from the handle's BufferLength, not from
                    // buffer.Length; a null handle returns DOKAN_ERROR.
                    fileHandle = _StorageManager.WriteFile(context.Node.StorageItem, buffer, (ulong)offset);

                    if (fileHandle != null)
                    {
                        writtenBytes = fileHandle.BufferLength;                        
                        result = true;
                    }
                }
                catch (Exception exception)
                {
                    _Logger.Error("[" + exception.GetType().Name + "] occured: " + exception.Message);
                }

                _LogInfo(filename, info,
                                    "success: " + result);

                return result ? DokanNet.DOKAN_SUCCESS : DokanNet.DOKAN_ERROR;
            }
        }

        /// <summary>
        /// Reports success without changing anything; the size seen later comes from the device
        /// after writes.
        /// </summary>
        public int SetAllocationSize(string filename, long length, DokanFileInfo info)
        {
            lock (_Lock)
            {
                DokanNet.DokanResetTimeout(_RequestTimeout, info);

                _LogInfo(filename, info);

                return DokanNet.DOKAN_SUCCESS;
            }
        }

        /// <summary>
        /// Reports success without truncating or extending the device file.
        /// </summary>
        public int SetEndOfFile(string filename, long length, DokanFileInfo info)
        {
            lock (_Lock)
            {
                DokanNet.DokanResetTimeout(_RequestTimeout, info);
                _LogInfo(filename, info);

                return DokanNet.DOKAN_SUCCESS;
            }
        }

        /// <summary>
        /// No byte-range lock is kept; every range reports success.
        /// </summary>
        public int LockFile(string filename, long offset, long length, DokanFileInfo info)
        {
            lock (_Lock)
            {
                DokanNet.DokanResetTimeout(_RequestTimeout, info);

                _LogInfo(filename, info);

                return DokanNet.DOKAN_SUCCESS;
            }
        }

        /// <summary>
        /// Pairs with LockFile and likewise keeps no state.
        /// </summary>
        public int UnlockFile(string filename, long offset, long length, DokanFileInfo info)
        {
            lock (_Lock)
            {
                DokanNet.DokanResetTimeout(_RequestTimeout, info);

                _LogInfo(filename, info);

                return DokanNet.DOKAN_SUCCESS;
            }
        }

        /// <summary>
        /// This class holds no write buffer, since WriteFile hands data straight to StorageManager,
        /// so there is nothing to flush here.
        /// </summary>
        public int FlushFileBuffers(string filename, DokanFileInfo info)
        {
            lock (_Lock)
            {
                DokanNet.DokanResetTimeout(_RequestTimeout, info);

                _LogInfo(filename, info);

                return DokanNet.DOKAN_SUCCESS;
            }
        }

        public int Unmount(DokanFileInfo info)
        {
            /// Since DokanMount is not called within unmount, this method is called for nothing...
            ///  Thus no need for _Lock 

            _LogInfo(null, info, "WARNING: This method should not have had been called !!!");

            return DokanNet.DOKAN_SUCCESS;
        }


        /// <summary>
        /// Per-handle state kept in info.Context: the path, the resolved node and its parent, a
        /// deferred-delete flag, and whether a device file is open and in which mode. It has its
        /// own lock, which is taken inside the outer operation lock when callbacks call into it.
        /// </summary>
        private class _OperationContext
        {
            private IPCLogger _Logger = null;
            private string _OriginalPath = null;
            private StorageItemNode _Node = null;
            private StorageItemNode _ParentNode = null;
            private bool _DeleteOnClose = false;
            private string _TempFile = null;
            /// <summary>
            /// None until the first ReadFile or WriteFile; after that it decides whether Cleanup
            /// reloads the parent.
            /// </summary>
            private TempFileTransferMode _TempFileMode = TempFileTransferMode.None;
            /// <summary>
            /// Set by ReadFile or WriteFile when they open the device file, and cleared by Cleanup
            /// after it closes it.
            /// </summary>
            private bool _FileIsOpen = false;
            private string _MountPointTempFolder = null;


            /// <summary>
            /// ALL GETTER/SETTER are synchronized on the object's Lock.
            /// </summary>
            public IPCLogger Logger
            {
                get
                {
                    lock(_Lock)
                    {
                        return _Logger;
                    }
                }
                set
                {
                    lock(_Lock)
                    {
                        _Logger = value;
                    }
                }
            }
            
            /// <summary>
            /// ALL GETTER/SETTER are synchronized on the object's Lock.
            /// </summary>
            public string OriginalPath
            {
                get
                {
                    lock(_Lock)
                    {
                        return _OriginalPath;
                    }
                }
                private set
                {
                    lock(_Lock)
                    {
                        _OriginalPath = value;
                    }
                }
            }

            /// <summary>
            /// ALL GETTER/SETTER are synchronized using the object's Lock.
            /// </summary>
            public StorageItemNode Node
            {
                get
                {
                    lock (_Lock)
                    {
                        return _Node;
                    }
                }
                private set
                {
                    lock (_Lock)
                    {
                        _Node = value;
                    }
                }
            }

            /// <summary>
            /// ALL GETTER/SETTER are synchronized on the object's Lock.
            /// </summary>
            public StorageItemNode ParentNode
            {
                get
                {
                    lock(_Lock)
                    {
                        return _ParentNode;
                    }
                }
                private set
                {
                    lock(_Lock)
                    {
                        _ParentNode = value;
                    }
                }
            }

            /// <summary>
            /// ALL GETTER/SETTER are synchronized on the object's Lock.
            /// </summary>
            public bool DeleteOnClose
            {
                get
                {
                    lock(_Lock)
                    {
                        return _DeleteOnClose;
                    }
                }
                set
                {
                    lock(_Lock)
                    {
                        _DeleteOnClose = value;
                    }
                }
            }

            /// <summary>
            /// ALL GETTER/SETTER are synchronized on the object's Lock.
            /// </summary>
            public string TempFile
            {
                get
                {
                    lock(_Lock)
                    {
                        return _TempFile;
                    }
                }
                private set
                {
                    lock(_Lock)
                    {
                        _TempFile = value;
                    }
                }
            }

            /// <summary>
            /// ALL GETTER/SETTER are synchronized on the object's Lock.
            /// </summary>
            public TempFileTransferMode TempFileMode
            {
                get
                {
                    lock(_Lock)
                    {
                        return _TempFileMode;
                    }
                }
                set
                {
                    lock(_Lock)
                    {
                        _TempFileMode = value;
                    }
                }
            }

            /// <summary>
            /// ALL GETTER/SETTER are synchronized on the object's Lock.
            /// </summary>
            public bool FileIsOpen
            {
                get
                {
                    lock(_Lock)
                    {
                        return _FileIsOpen;
                    }
                }
                set
                {
                    lock(_Lock)
                    {
                        _FileIsOpen = value;
                    }
                }
            }
            
            /// <summary>
            /// ALL GETTER/SETTER are synchronized on the object's Lock.
            /// </summary>
            public string MountPointTempFolder
            {
                get
                {
                    lock(_Lock)
                    {
                        return _MountPointTempFolder;
                    }
                }
                set
                {
                    lock(_Lock)
                    {
                        _MountPointTempFolder = value;
                    }
                }
            }

            /// <summary>
            /// Field initializers run before the constructor body, so this lock exists when the
            /// constructor's property setters take it.
            /// </summary>
            private object _Lock = new Object();

            /// <summary>
            /// A null node is allowed and gives a null ParentNode.
            /// </summary>
            public _OperationContext(string originalPath, StorageItemNode node, string mountPointTempFolder, IPCLogger logger)
            {
                this.OriginalPath = originalPath;
                this.Node = node;
                // A node with no Parent falls back to node.Root as its parent.
                this.ParentNode = node == null ? null : (node.Parent ?? node.Root);
                this.Logger = logger;
                this.MountPointTempFolder = mountPointTempFolder;
            }

            /// <summary>
            /// Reloads a directory item from the device. It returns false for a null node or when
            /// no data is available afterwards, and true for a file node without doing anything.
            /// The callers shown ignore the result.
            /// </summary>
            public bool Update()
            {
                lock (_Lock)
                {
                    StorageItemNode currentNode = Node;

                    if (currentNode == null)
                    {
                        _Logger.Warning("node is null...");
                        return false;
                    }
                    if (!currentNode.IsDirectory)
                    {
                        _Logger.Warning("Useless update call. Node is not a directory...\nNode: " + currentNode);
                        return true;
                    }

                    // The request is started, then polled every 30 ms until IsUpdating clears.
                    currentNode.StorageItem.PerformUpdateRequest();

                    while (currentNode.StorageItem.IsUpdating)
                    {
                        Thread.Sleep(30);
                    }

                    // NeedsUpdate is set again when no data arrived, so a later update request
                    // tries once more.
                    if (!currentNode.StorageItem.DataAvailable)
                    {
                        currentNode.StorageItem.NeedsUpdate = true;
                        return false;
                    }
                }
                return true;
            }

            /// <summary>
            /// A directory drops its own children and reloads itself; a file reloads its parent
            /// instead. It returns true in every path.
            /// </summary>
            public bool Refresh()
            {
                lock (_Lock)
                {
                    if (Node.IsDirectory)
                    {
                        Node.RemoveChildren(Node.ChildrenNodes);
                        _Refresh(Node);
                    }
                    else
                    {
                        RefreshParent();
                    }
                }
                return true;
            }
            /// <summary>
            /// Reloads the parent and then rebinds Node to the fresh child with the same
            /// LocalizedName. If none matches, as after a delete or a rename, Node stays the old
            /// detached node; for example, a context still named "a.txt" finds no match once the
            /// device lists "b.txt".
            /// </summary>
            public bool RefreshParent()
            {
                lock (_Lock)
                {
                    // The node is detached first, so the reload cannot leave the stale node among
                    // the parent's children.
                    ParentNode.RemoveChild(Node);
                    _Refresh(ParentNode);
                    // The match is by LocalizedName only, and the first match wins.
                    foreach (var child in ParentNode.ChildrenNodes)
                    {
                        if (child.LocalizedName == Node.LocalizedName)
                        {
                            Node = child;
                            break;
                        }
                    }
                }
                return true;
            }

            /// <summary>
            /// Waits out any update already running before RefreshData, then waits for the one it
            /// started, polling every 10 ms. It returns false only for a null node.
            /// </summary>
            private bool _Refresh(StorageItemNode node)
            {
                lock (_Lock)
                {
                    if (node == null)
                    {
                        _Logger.Warning("node is null...");
                        return false;
                    }

                    // Waiting first keeps RefreshData from being issued on a node that is still
                    // updating.
                    while (node.IsUpdating)
                    {
                        Thread.Sleep(10);
                    }

                    node.RefreshData();

                    while (node.IsUpdating)
                    {
                        Thread.Sleep(10);
                    }
                    return true;
                }
            }

            /// <summary>
            /// Records which transfer opened the device file; only Write makes Cleanup reload the
            /// parent.
            /// </summary>
            public enum TempFileTransferMode
            {
                None,
                Read,
                Write
            }
            
            public override string ToString()
            {
                // Joins the localized names along ItemPath with "/", e.g. nodes named "docs" and
                // "a.txt" give "[_OperationContext] /docs/a.txt".
                return "[_OperationContext] /" + Node.ItemPath.Join("/", o => o.LocalizedName);
            }
        }
    }
}
