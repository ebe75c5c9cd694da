// Stand-in for the Dokan user-mode file-system driver (its .NET 0.6-style API). No driver is
// installed: DokanMain keeps the mount point registered and blocks until DokanUnmount or
// DokanRemoveMountPoint names it, then returns DOKAN_SUCCESS. No drive appears in the system.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Dokan
{
	public class DokanOptions
	{
		public ushort Version;
		public ushort ThreadCount;
		public bool RemovableDrive;
		public string MountPoint;
		public string VolumeLabel;
		public string FileSystemName;
	}

	public class DokanFileInfo
	{
		public object Context;
		public bool IsDirectory;
		public bool Nocache;
	}

	public class FileInformation
	{
		public FileAttributes Attributes;
		public DateTime CreationTime;
		public DateTime LastAccessTime;
		public DateTime LastWriteTime;
		public long Length;
		public string FileName;
	}

	public interface DokanOperations
	{
		int CreateFile(string filename, FileAccess access, FileShare share, FileMode mode, FileOptions options, DokanFileInfo info);
		int OpenDirectory(string filename, DokanFileInfo info);
		int CreateDirectory(string filename, DokanFileInfo info);
		int Cleanup(string filename, DokanFileInfo info);
		int CloseFile(string filename, DokanFileInfo info);
		int ReadFile(string filename, byte[] buffer, ref uint readBytes, long offset, DokanFileInfo info);
		int WriteFile(string filename, byte[] buffer, ref uint writtenBytes, long offset, DokanFileInfo info);
		int FlushFileBuffers(string filename, DokanFileInfo info);
		int GetFileInformation(string filename, FileInformation fileinfo, DokanFileInfo info);
		int FindFiles(string filename, ArrayList files, DokanFileInfo info);
		int SetFileAttributes(string filename, FileAttributes attr, DokanFileInfo info);
		int SetFileTime(string filename, DateTime ctime, DateTime atime, DateTime mtime, DokanFileInfo info);
		int DeleteFile(string filename, DokanFileInfo info);
		int DeleteDirectory(string filename, DokanFileInfo info);
		int MoveFile(string filename, string newname, bool replace, DokanFileInfo info);
		int SetEndOfFile(string filename, long length, DokanFileInfo info);
		int SetAllocationSize(string filename, long length, DokanFileInfo info);
		int LockFile(string filename, long offset, long length, DokanFileInfo info);
		int UnlockFile(string filename, long offset, long length, DokanFileInfo info);
		int GetDiskFreeSpace(ref ulong freeBytesAvailable, ref ulong totalBytes, ref ulong totalFreeBytes, DokanFileInfo info);
		int Unmount(DokanFileInfo info);
	}

	public static class DokanNet
	{
		public const int DOKAN_SUCCESS = 0;
		public const int DOKAN_ERROR = -1;
		// DokanMain's own errors are kept apart from the (negated Win32) ERROR_ codes.
		public const int DOKAN_DRIVE_LETTER_ERROR = -1002;
		public const int DOKAN_DRIVER_INSTALL_ERROR = -1003;
		public const int DOKAN_START_ERROR = -1004;
		public const int DOKAN_MOUNT_ERROR = -1005;

		public const int ERROR_FILE_NOT_FOUND = -2;
		public const int ERROR_PATH_NOT_FOUND = -3;
		public const int ERROR_ACCESS_DENIED = -5;
		public const int ERROR_SHARING_VIOLATION = -32;
		public const int ERROR_INVALID_NAME = -123;
		public const int ERROR_FILE_EXISTS = -80;
		public const int ERROR_ALREADY_EXISTS = -183;

		static readonly Dictionary<char, ManualResetEvent> _Mounted = new Dictionary<char, ManualResetEvent>();

		static char _Letter(string mountPoint)
		{
			return string.IsNullOrEmpty(mountPoint) ? '\0' : char.ToUpperInvariant(mountPoint[0]);
		}

		public static int DokanMain(DokanOptions options, DokanOperations operations)
		{
			char letter = _Letter(options.MountPoint);
			if (!char.IsLetter(letter))
				return DOKAN_DRIVE_LETTER_ERROR;

			ManualResetEvent unmounted = new ManualResetEvent(false);
			lock (_Mounted)
			{
				if (_Mounted.ContainsKey(letter))
					return DOKAN_MOUNT_ERROR;
				_Mounted[letter] = unmounted;
			}

			// Only the mount point is recorded; operations is never called while the thread waits.
			// Dokan's DokanMain, by contrast, dispatches file-system requests to it until the
			// drive is unmounted.
			unmounted.WaitOne();
			unmounted.Close();
			return DOKAN_SUCCESS;
		}

		public static int DokanUnmount(char driveLetter)
		{
			ManualResetEvent unmounted;
			lock (_Mounted)
			{
				char letter = char.ToUpperInvariant(driveLetter);
				if (!_Mounted.TryGetValue(letter, out unmounted))
					return DOKAN_ERROR;
				_Mounted.Remove(letter);
			}

			unmounted.Set();
			return DOKAN_SUCCESS;
		}

		public static int DokanRemoveMountPoint(string mountPoint)
		{
			return DokanUnmount(_Letter(mountPoint));
		}

		public static bool DokanResetTimeout(uint timeout, DokanFileInfo info)
		{
			// This stub returns true and changes nothing; in Dokan this call extends the timeout
			// of the request that the driver is serving.
			return true;
		}
	}
}
