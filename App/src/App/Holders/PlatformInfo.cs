/*
 * Reports whether the operating system, not this process, is 64-bit.
 */
using System;

namespace App.Holders
{
    internal static class PlatformInfo
    {
        public static bool Is64Bit()
        {
            return Environment.Is64BitOperatingSystem;
        }
    }
}
