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

        [Fact]
        public void BackupReadsItsStringsThroughTheWrapper()
        {
            using (var backup = Over(new PI.NativeBackup { Name = "Monday", DeviceName = "Phone", DeviceUDID = "0a1b", Path = "/backups/0a1b" }))
            {
                Assert.Equal("Monday", backup.BackupName);
                Assert.Equal("Phone", backup.DeviceName);
                Assert.Equal("0a1b", backup.DeviceUDID);
                Assert.Equal("/backups/0a1b", backup.ITunesBackupPath);
                // A string the native object does not hold reads as "", not "n/a".
                Assert.Equal("", backup.DeviceModel);
            }
        }

        [Theory]
        [InlineData(Backup.BackupType.BackupTypeNORSANEX)]
        [InlineData(Backup.BackupType.BackupTypeiTunes)]
        public void BackupSizeIsMeasuredOnDisk(Backup.BackupType type)
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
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
        public void BackupGivesAnOperationOnlyWhenItHasItsDevice()
        {
            var device = NewDevice();
            using (var backup = Over(new PI.NativeBackup { Device = iOSDevice.getCPtr(device).Handle }))
            using (var orphan = Over(new PI.NativeBackup()))
            {
                var operation = backup.BackupSync(0);
                Assert.Equal("backup", operation.Name);
                Assert.False(string.IsNullOrEmpty(operation.UUID));
                Assert.NotNull(backup.CurrentOperation);
                Assert.Null(orphan.BackupASync(0));
                Assert.Null(backup.RestoreToDeviceSync(null, 0, 0));
                Assert.Equal("restoreToDevice", backup.RestoreToDeviceSync(device, 0, 0).Name);
            }
        }

        [Fact]
        public void RestoreToDevicesWithAnEmptyListStartsNothing()
        {
            using (var backup = Over(new PI.NativeBackup()))
            {
                backup.RestoreToDevicesSync(new List<iOSDevice>(), 0, 0);
                Assert.Null(backup.CurrentOperation);
                backup.RestoreToDevicesSync(new List<iOSDevice> { NewDevice() }, 0, 0);
                Assert.NotNull(backup.CurrentOperation);
            }
        }

        [Fact]
        public void ObjectVectorKeepsItsObjectsInOrder()
        {
            var apps = new iOSApp[4];
            for (var i = 0; i < apps.Length; i++) apps[i] = new iOSApp(PI.NewHandle(new object()), true);
            Func<iOSApp, IntPtr> ptr = app => iOSApp.getCPtr(app).Handle;
            using (var vector = new iOSApp_ObjectVector())
            {
                vector.addObject(apps[0]);
                vector.addObject(apps[1]);
                Assert.Equal(2ul, vector.count());
                Assert.Equal(ptr(apps[1]), ptr(vector.objectAtIndex(1)));
                Assert.Equal(1ul, vector.indexOfObject(apps[1]));
                Assert.Equal(iOSApp_ObjectVector.NotFound, vector.indexOfObject(apps[2]));
                Assert.Null(vector.objectAtIndex(2));
                vector.insertObjectAtIndex(apps[2], 0);
                Assert.Equal(new[] { 1ul, 2ul, 0ul }, new[] { vector.indexOfObject(apps[0]), vector.indexOfObject(apps[1]), vector.indexOfObject(apps[2]) });
                vector.replaceObjectAtIndex(apps[3], 1);
                vector.removeObjectAtIndex(0);
                Assert.Equal(2ul, vector.count());
                Assert.Equal(ptr(apps[3]), ptr(vector.objectAtIndex(0)));
                Assert.Equal(ptr(apps[1]), ptr(vector.objectAtIndex(1)));
                Assert.Equal(iOSApp_ObjectVector.NotFound, vector.indexOfObject(apps[0]));
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AppManagerHandsItsStringVectorToTheToolkit(bool withDevice)
        {
            var native = new PI.NativeAppManager { Device = withDevice ? PI.NewHandle(new PI.NativeiOSDevice()) : IntPtr.Zero };
            using (var manager = new iOSAppManager(PI.NewHandle(native), true))
            using (var paths = new String_Vector(1))
            {
                paths.Add("/apps/a.ipa");
                var operation = manager.installApplication(paths, iOSAppManager.AppArchiveType.AppArchiveTypeFull).unsafePointer();
                Assert.Equal(withDevice ? "installApplication" : null, operation?.Name);
                Assert.Throws<ArgumentNullException>(() => manager.uninstallApplication(null));
            }
        }

        [Fact]
        public void BoostFilesystemPathCanBeDisposedTwice()
        {
            var path = new BoostFilesystemPath();
            path.Dispose();
            path.Dispose();
            Assert.Equal(IntPtr.Zero, BoostFilesystemPath.getCPtr(path).Handle);
        }
    }
}
