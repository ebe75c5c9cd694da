/*
 * Reads all four OperatingSystemInfo properties on every platform, so none of them may throw. On
 * Unix it also requires each to report Unknown and IsRecentWindows to be false. Elsewhere only the
 * absence of an exception is tested.
 */
using System;
using App.Holders;
using Xunit;

namespace Tests.Holders
{
    public class OperatingSystemInfoTests
    {
        [Fact]
        public void ReportsUnknownRatherThanThrowingOffWindows()
        {
            var version = OperatingSystemInfo.OsVersion;
            var architecture = OperatingSystemInfo.Architecture;
            var product = OperatingSystemInfo.Product;
            var recent = OperatingSystemInfo.IsRecentWindows;

            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                Assert.Equal(WindowsVersion.Unknown, version);
                Assert.Equal(CpuArchitecture.Unknown, architecture);
                Assert.Equal(WindowsProduct.Unknown, product);
                Assert.False(recent);
            }
        }
    }
}
