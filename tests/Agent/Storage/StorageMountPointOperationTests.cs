/*
 * Exercises StorageMountPointOperation, the Dokan callbacks that serve a device as a drive,
 * against a real folder tree. Each test instance creates a unique temp root holding devices/PhoneA
 * (a subfolder with one file, two files and a dot-file) plus a temp folder. It then points
 * NORSANEX_DEVICES at the devices folder, so the ShortcutManager yields one shortcut, and builds
 * from it the StorageShortcut, the mount point and the operation. Dispose clears the variable and
 * deletes the whole root. The Open and List helpers wrap CreateFile, and OpenDirectory followed by
 * FindFiles, asserting success, so each test reads as drive calls followed by checks on the real
 * files.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using CydaTraAgent.MountPoints;
using CydaTraAgent.Shortcuts;
using Dokan;
using Externals.Datasets.Shortcuts;
using Externals.Datasets.Storage;
using Xunit;

namespace Tests.Agent.Storage
{
    // The drive as Dokan sees it, over a stand-in device folder made by each test.
    public class StorageMountPointOperationTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own root; every file
        /// made below lives under it and Dispose removes it.
        /// </summary>
        readonly string _Root = Path.Combine(Path.GetTempPath(), "storage-" + Guid.NewGuid().ToString("N"));
        readonly string _Device;
        readonly StorageShortcut _Shortcut;
        readonly StorageMountPointOperation _Operation;

        public StorageMountPointOperationTests()
        {
            _Device = Path.Combine(_Root, "devices", "PhoneA");
            Directory.CreateDirectory(Path.Combine(_Device, "Docs"));
            File.WriteAllText(Path.Combine(_Device, "Docs", "note.txt"), "note");
            File.WriteAllText(Path.Combine(_Device, "a.txt"), "hello world");
            File.WriteAllText(Path.Combine(_Device, ".hidden"), "");
            Directory.CreateDirectory(Path.Combine(_Root, "temp"));
            // Set before the ShortcutManager's shortcuts are read below; Single fails the
            // constructor unless exactly one shortcut exists.
            Environment.SetEnvironmentVariable("NORSANEX_DEVICES", Path.Combine(_Root, "devices"));

            // As the Shortcuts tab and a mount point build them.
            NORSANEX.Shortcut toolKitShortcut = NORSANEX.Singleton<ShortcutManager>.Instance.Shortcuts.Single();
            _Shortcut = new StorageShortcut(new Shortcut(toolKitShortcut));
            // TempFolder points inside the test root, so Dispose's recursive delete clears it as
            // well.
            _Operation = new StorageMountPointOperation(new StorageMountPoint(_Shortcut)) { TempFolder = Path.Combine(_Root, "temp") };
        }

        public void Dispose()
        {
            // Environment variables are process-wide, so it is reset after each test.
            Environment.SetEnvironmentVariable("NORSANEX_DEVICES", null);
            // The recursive delete also removes everything the tests created on the device.
            Directory.Delete(_Root, true);
        }

        /// <summary>
        /// Opens a path as Dokan would, with read-write access and no sharing, asserts success and
        /// returns the DokanFileInfo that later calls on the same handle must be given.
        /// </summary>
        DokanFileInfo Open(string path, FileMode mode = FileMode.Open, FileOptions options = FileOptions.None)
        {
            var info = new DokanFileInfo();
            Assert.Equal(DokanNet.DOKAN_SUCCESS, _Operation.CreateFile(path, FileAccess.ReadWrite, FileShare.None, mode, options, info));
            return info;
        }

        /// <summary>
        /// Makes the same two calls Dokan makes to list a folder, then sorts ordinally so tests can
        /// index by position: '.' sorts before uppercase and uppercase before lowercase, giving
        /// ".hidden", "Docs", "a.txt".
        /// </summary>
        FileInformation[] List(string path)
        {
            var info = new DokanFileInfo();
            var files = new ArrayList();
            Assert.Equal(DokanNet.DOKAN_SUCCESS, _Operation.OpenDirectory(path, info));
            Assert.Equal(DokanNet.DOKAN_SUCCESS, _Operation.FindFiles(path, files, info));
            return files.Cast<FileInformation>().OrderBy(f => f.FileName, StringComparer.Ordinal).ToArray();
        }

        [Fact]
        public void FindFilesListsTheDeviceEntries()
        {
            FileInformation[] files = List("\\");

            Assert.Equal(new[] { ".hidden", "Docs", "a.txt" }, files.Select(f => f.FileName));
            // A leading dot maps to Hidden, a folder reports Directory with length 0, and a plain
            // file has no attribute bits at all, not Normal.
            Assert.Equal(FileAttributes.Hidden, files[0].Attributes);
            Assert.Equal(FileAttributes.Directory, files[1].Attributes);
            Assert.Equal(0, files[1].Length);
            Assert.Equal((FileAttributes)0, files[2].Attributes);
            // 11 is the byte length of "hello world".
            Assert.Equal(11, files[2].Length);
            // LastWriteTime is reported in local time; a one-second tolerance absorbs differences
            // in timestamp precision.
            Assert.Equal(File.GetLastWriteTimeUtc(Path.Combine(_Device, "a.txt")).ToLocalTime(), files[2].LastWriteTime, TimeSpan.FromSeconds(1));
            // Name lookup ignores case: "\\docs" finds the "Docs" folder.
            Assert.Equal("note.txt", List("\\docs").Single().FileName);

            var rootInfo = new FileInformation();
            Assert.Equal(DokanNet.DOKAN_SUCCESS, _Operation.GetFileInformation("\\", rootInfo, Open("\\")));
            // The root reports Directory plus Device and takes the device's name instead of an
            // empty file name.
            Assert.Equal(FileAttributes.Directory | FileAttributes.Device, rootInfo.Attributes);
            Assert.Equal("PhoneA", rootInfo.FileName);
        }

        [Theory]
        [InlineData("\\missing.txt")]
        [InlineData("\\Docs\\missing\\note.txt")]
        public void OpeningAMissingPathGivesFileNotFound(string path)
        {
            // A missing leaf and a missing folder along the way both give FILE_NOT_FOUND from
            // CreateFile, while OpenDirectory reports PATH_NOT_FOUND for both.
            Assert.Equal(DokanNet.ERROR_FILE_NOT_FOUND, _Operation.CreateFile(path, FileAccess.Read, FileShare.Read, FileMode.Open, FileOptions.None, new DokanFileInfo()));
            Assert.Equal(DokanNet.ERROR_PATH_NOT_FOUND, _Operation.OpenDirectory(path, new DokanFileInfo()));
        }

        [Fact]
        public void CreateAndWritePutANewFileOnTheDevice()
        {
            DokanFileInfo info = Open("\\new.txt", FileMode.CreateNew);
            uint written = 0;
            Assert.Equal(DokanNet.DOKAN_SUCCESS, _Operation.WriteFile("\\new.txt", Encoding.ASCII.GetBytes("abcdef"), ref written, 0, info));
            // A write at offset 2 overwrites in place: "abcdef" becomes "abXYef" and the length
            // stays 6; written holds only the last call's count, 2.
            Assert.Equal(DokanNet.DOKAN_SUCCESS, _Operation.WriteFile("\\new.txt", Encoding.ASCII.GetBytes("XY"), ref written, 2, info));
            Assert.Equal(2u, written);
            // Cleanup then CloseFile, in Dokan's order, before the file is read back from disk.
            Assert.Equal(DokanNet.DOKAN_SUCCESS, _Operation.Cleanup("\\new.txt", info));
            Assert.Equal(DokanNet.DOKAN_SUCCESS, _Operation.CloseFile("\\new.txt", info));

            Assert.Equal("abXYef", File.ReadAllText(Path.Combine(_Device, "new.txt")));
            Assert.Equal(6, List("\\").Single(f => f.FileName == "new.txt").Length);
            // Names are compared without case, so CreateNew on "\\NEW.txt" collides with new.txt
            // and returns FILE_EXISTS.
            Assert.Equal(DokanNet.ERROR_FILE_EXISTS, _Operation.CreateFile("\\NEW.txt", FileAccess.Write, FileShare.None, FileMode.CreateNew, FileOptions.None, new DokanFileInfo()));
        }

        [Fact]
        public void CreateOnAnExistingFileEmptiesIt()
        {
            // FileMode.Create on an existing file truncates it to zero bytes.
            DokanFileInfo info = Open("\\a.txt", FileMode.Create);
            _Operation.Cleanup("\\a.txt", info);

            Assert.Equal("", File.ReadAllText(Path.Combine(_Device, "a.txt")));
            // Create on a folder path is refused with ACCESS_DENIED, and the folder's contents
            // stay in place.
            Assert.Equal(DokanNet.ERROR_ACCESS_DENIED, _Operation.CreateFile("\\Docs", FileAccess.Write, FileShare.None, FileMode.Create, FileOptions.None, new DokanFileInfo()));
            Assert.True(File.Exists(Path.Combine(_Device, "Docs", "note.txt")));
        }

        [Fact]
        public void CreateDirectoryMakesAFolderOnTheDevice()
        {
            Assert.Equal(DokanNet.DOKAN_SUCCESS, _Operation.CreateDirectory("\\Music", new DokanFileInfo()));

            Assert.True(Directory.Exists(Path.Combine(_Device, "Music")));
            // Creating a folder where a file already exists fails with the generic DOKAN_ERROR.
            Assert.Equal(DokanNet.DOKAN_ERROR, _Operation.CreateDirectory("\\a.txt", new DokanFileInfo()));
        }

        /// <summary>
        /// Reads stop at end of file: offset 6, length 5 of "hello world" gives "world", while
        /// offset 9 asks for 5 bytes but only "ld" remains, so read is 2.
        /// </summary>
        [Theory]
        [InlineData(6, 5, "world")]
        [InlineData(9, 5, "ld")]
        public void ReadFileReturnsTheBytesFromAnOffset(long offset, int length, string expected)
        {
            DokanFileInfo info = Open("\\a.txt");
            var buffer = new byte[length];
            uint read = 0;

            Assert.Equal(DokanNet.DOKAN_SUCCESS, _Operation.ReadFile("\\a.txt", buffer, ref read, offset, info));

            Assert.Equal(expected, Encoding.ASCII.GetString(buffer, 0, (int)read));
        }

        [Fact]
        public void MoveFileRenames()
        {
            DokanFileInfo info = Open("\\a.txt");

            // Renames within the same folder without replacing; the handle opened under the old
            // name stays usable.
            Assert.Equal(DokanNet.DOKAN_SUCCESS, _Operation.MoveFile("\\a.txt", "\\b.txt", false, info));

            Assert.False(File.Exists(Path.Combine(_Device, "a.txt")));
            Assert.Equal("hello world", File.ReadAllText(Path.Combine(_Device, "b.txt")));
            var fileInfo = new FileInformation();
            // Queried with the old handle and the new path, the file reports its new name.
            _Operation.GetFileInformation("\\b.txt", fileInfo, info);
            Assert.Equal("b.txt", fileInfo.FileName);
        }

        [Theory]
        [InlineData("\\a.txt", false)]
        [InlineData("\\Docs", false)]
        [InlineData("\\a.txt", true)]
        public void DeleteRemovesFromTheDevice(string path, bool onClose)
        {
            // Three routes are covered: DeleteFile, DeleteDirectory on a folder that still holds
            // note.txt, and DeleteOnClose, where the removal happens during Cleanup.
            bool directory = path == "\\Docs";
            DokanFileInfo info = Open(path, FileMode.Open, onClose ? FileOptions.DeleteOnClose : FileOptions.None);

            int status = onClose ? _Operation.Cleanup(path, info)
                : directory ? _Operation.DeleteDirectory(path, info) : _Operation.DeleteFile(path, info);

            Assert.Equal(DokanNet.DOKAN_SUCCESS, status);
            // Checks for both a file and a folder because the path may be either.
            Assert.False(File.Exists(_Device + "/" + path.Substring(1)) || Directory.Exists(_Device + "/" + path.Substring(1)));
            Assert.DoesNotContain(List("\\"), f => "\\" + f.FileName == path);
            // The root itself cannot be deleted; DeleteFile on "\\" returns DOKAN_ERROR.
            Assert.Equal(DokanNet.DOKAN_ERROR, _Operation.DeleteFile("\\", Open("\\")));
        }

        [Fact]
        public void GetDiskFreeSpaceReportsTheDevicesNumbers()
        {
            ulong free = 0, total = 0, totalFree = 0;

            Assert.Equal(DokanNet.DOKAN_SUCCESS, _Operation.GetDiskFreeSpace(ref free, ref total, ref totalFree, new DokanFileInfo()));

            // Total must match both the device's own figure and the size of the real volume that
            // holds the device folder.
            Assert.Equal(_Shortcut.RootNode.StorageItem.Device.totalDiskSpace(), total);
            Assert.Equal((ulong)new DriveInfo(_Device).TotalSize, total);
            // Free space must be nonzero and no larger than total, and both free figures must be
            // equal.
            Assert.InRange(free, 1ul, total);
            Assert.Equal(free, totalFree);
        }

        /// <summary>
        /// NodeAtPath ignores case, skips doubled and trailing separators, returns the root for an
        /// empty path, and gives null when any segment is missing, whether the leaf or a folder on
        /// the way.
        /// </summary>
        [Theory]
        [InlineData("\\DOCS\\Note.TXT", "note.txt")]
        [InlineData("\\\\Docs\\\\note.txt\\", "note.txt")]
        [InlineData("", "PhoneA")]
        [InlineData("\\Docs\\none", null)]
        [InlineData("\\none\\note.txt", null)]
        public void NodeAtPathWalksTheTree(string path, string expected)
        {
            StorageItemNode node = _Shortcut.RootNode.NodeAtPath(path);

            Assert.Equal(expected, node?.LocalizedName);
        }

        [Fact]
        public void MountingTakesTheLowestFreeDriveLetterFromE()
        {
            // The manager's constructor needs the running WPF application; the letter choice does not.
            var manager = (StorageMountPointManager)FormatterServices.GetUninitializedObject(typeof(StorageMountPointManager));
            // Calls the private chooser by reflection on an instance made without running any
            // constructor, so the chooser must not rely on fields the constructor sets.
            var choose = typeof(StorageMountPointManager).GetMethod("_GetNextAvailableDriveLetter", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            // Expected letter is the first of E through Y that no existing drive uses; e.g. with
            // C:, D: and E: present it is F. Z is never a candidate.
            char expected = "EFGHIJKLMNOPQRSTUVWXY".First(c => !DriveInfo.GetDrives().Any(d => char.ToUpperInvariant(d.Name[0]) == c));

            Assert.Equal(expected, (char)choose.Invoke(manager, null));
        }
    }
}
