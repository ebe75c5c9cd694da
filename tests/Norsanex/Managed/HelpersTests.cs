/*
 * Covers three helpers: byte counts formatted with decimal units, Unix timestamps turned into
 * local times, and notifications posted by name to GenericObserver instances.
 */
using System.Globalization;
using System.Threading;
using NORSANEX.Helpers;
using NORSANEX.Notifications;
using Xunit;

namespace Tests.Norsanex.Managed
{
    public class HelpersTests
    {
        /// <summary>
        /// Units step by 1000, not 1024, with at most two decimals and no trailing zeros: 999999
        /// rounds up to 1 MB, 2346000000 becomes 2.35 GB, and 1 takes the singular "byte".
        /// </summary>
        [Theory]
        [InlineData(0UL, "0 bytes")]
        [InlineData(1UL, "1 byte")]
        [InlineData(999UL, "999 bytes")]
        [InlineData(1000UL, "1 KB")]
        [InlineData(999999UL, "1 MB")]
        [InlineData(1500000UL, "1.5 MB")]
        [InlineData(2346000000UL, "2.35 GB")]
        [InlineData(5000000000000UL, "5 TB")]
        public void FileSizeAppleFlavor(ulong size, string expected)
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // Invariant culture fixes the decimal separator as '.'; the previous culture is
            // restored in finally.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                Assert.Equal(expected, FileSize.StringForDataSizeAppleFlavor(size));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void UnixTimestampIsSecondsSince1970Utc()
        {
            // 86400 + 90 seconds is one day, one minute and thirty seconds after the epoch; the
            // result is local, so it is compared after converting back to UTC.
            System.DateTime date = NORSANEX.DateTime.SystemDateTimeFromUnixTimestamp(86400 + 90);
            Assert.Equal(System.DateTimeKind.Local, date.Kind);
            Assert.Equal(new System.DateTime(1970, 1, 2, 0, 1, 30, System.DateTimeKind.Utc), date.ToUniversalTime());
        }

        [Fact]
        public void PostReachesObserversOfItsNameUntilRemoved()
        {
            int calls = 0;
            // One observer watches two names; calls is checked right after posting, so Post must
            // deliver synchronously.
            var observer = new GenericObserver(n => calls++, "nxmanaged.a", "nxmanaged.b");
            GenericObserver.Post(new NORSANEX.Notification("nxmanaged.a", null, null));
            GenericObserver.Post(new NORSANEX.Notification("nxmanaged.c", null, null));
            observer.Remove("nxmanaged.a");
            GenericObserver.Post(new NORSANEX.Notification("nxmanaged.a", null, null));
            GenericObserver.Post(new NORSANEX.Notification("nxmanaged.b", null, null));
            // Two calls count: the first "a" post and the "b" post; "c" has no observer, and the
            // second "a" comes after Remove.
            Assert.Equal(2, calls);
        }
    }
}
