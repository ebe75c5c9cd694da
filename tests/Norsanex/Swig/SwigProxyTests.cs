/*
 * Tests the Backup proxy both with no native object and over native records built in managed code.
 * Over and NewDevice wrap a record in a handle from PI.NewHandle and pass it to the proxy
 * constructor. The tests then read values the proxy derives from the record: sizes measured on
 * disk from its paths, a time from its date, and a current operation from restore calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NORSANEX;
using Xunit;
using PI = NORSANEX.NORSANEXToolKitPINVOKE;

namespace Tests.Norsanex.Swig
{
    public class SwigProxyTests
    {
        static Backup Over(PI.NativeBackup native) => new Backup(PI.NewHandle(native), true);

        static iOSDevice NewDevice() => new iOSDevice(PI.NewHandle(new PI.NativeiOSDevice()), true);

        [Fact]
        public void BackupWithoutNativeObjectGivesFallbacks()
        {
            // Built with no native object, every getter gives its fallback and every call returns
            // null or nothing. The last line passes just by not throwing with a null device list.
            var backup = new Backup();
            foreach (var value in new[] { backup.BackupFilePath, backup.BackupName, backup.DeviceName, backup.DeviceUDID,
                backup.DeviceOSVersion, backup.ITunesBackupPath, backup.ITunesBackupPassword, backup.IconPath })
                Assert.Equal("n/a", value);
            Assert.False(backup.Exists || backup.Encrypted || backup.ITunesBackupIsEncrypted || backup.BackupOrRestoreInProgress);
            Assert.Equal(0u, backup.DataSets + backup.DomainSets);
            Assert.Equal(0L, backup.Timestamp);
            Assert.Null(backup.CurrentOperation);
            Assert.Null(backup.Device);
            Assert.Null(backup.BackupSync(0));
            Assert.Null(backup.RestoreToDeviceASync(null, 0, 0));
            backup.RestoreToDevicesSync(null, 0, 0);
        }

        [Theory]
        [InlineData(Backup.BackupType.BackupTypeNORSANEX)]
        [InlineData(Backup.BackupType.BackupTypeiTunes)]
        public void BackupSizeIsMeasuredOnDisk(Backup.BackupType type)
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            // This writes 300 bytes to the backup file and 200 to a subfolder. The expected sizes
            // show that a NORSANEX backup counts only its FilePath (300), while an iTunes backup
            // counts the whole Path tree (300 + 200 = 500).
            File.WriteAllBytes(Path.Combine(dir, "a" + Backup.NORSANEXTypeBackupFileExtension), new byte[300]);
            File.WriteAllBytes(Path.Combine(dir, "sub", "b"), new byte[200]);
            try
            {
                var native = new PI.NativeBackup { Type = (int)type, FilePath = Path.Combine(dir, "a" + Backup.NORSANEXTypeBackupFileExtension), Path = dir };
                using (var backup = Over(native))
                {
                    Assert.Equal(type == Backup.BackupType.BackupTypeNORSANEX ? 300ul : 500ul, backup.Size);
                    Assert.Equal(NORSANEX.Helpers.FileSize.StringForDataSizeAppleFlavor(backup.Size), backup.SizeFormatted);
                    Assert.True(backup.Exists);
                }
            }
            finally
            {
                // The recursive delete in finally removes the GUID-named directory even when an
                // assertion fails.
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void LastTimeComesFromTheTimestamp()
        {
            using (var backup = Over(new PI.NativeBackup { Date = 1600000000 }))
            {
                Assert.Equal(1600000000L, backup.Timestamp);
                Assert.Equal(NORSANEX.DateTime.SystemDateTimeFromUnixTimestamp(1600000000), backup.LastTime);
            }
        }

        [Fact]
        public void RestoreToDevicesWithAnEmptyListStartsNothing()
        {
            using (var backup = Over(new PI.NativeBackup()))
            {
                // An empty list leaves CurrentOperation null and one device sets it, so an
                // operation starts only when there is at least one target.
                backup.RestoreToDevicesSync(new List<iOSDevice>(), 0, 0);
                Assert.Null(backup.CurrentOperation);
                backup.RestoreToDevicesSync(new List<iOSDevice> { NewDevice() }, 0, 0);
                Assert.NotNull(backup.CurrentOperation);
            }
        }
    }
}
