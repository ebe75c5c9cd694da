/*
 * Declares kernel32 calls and the structs they fill, used to read the processor architecture,
 * processor details and memory figures. Sequential layout marshals fields by position, so each
 * struct must keep the native field order and widths.
 */
using System;
using System.Runtime.InteropServices;

namespace App.Holders
{
    internal static class NativeMethods
    {
        /// <summary>
        /// These match the native wProcessorArchitecture values: 0 is x86, 6 is IA-64 and 9 is x64.
        /// </summary>
        internal const ushort ProcessorArchitectureIntel = 0;
        internal const ushort ProcessorArchitectureIa64 = 6;
        internal const ushort ProcessorArchitectureAmd64 = 9;

        /// <summary>
        /// Native SYSTEM_INFO layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct SystemInfoStruct
        {
            /// <summary>
            /// Together with Reserved, this fills the native union slot that also holds the OEM id.
            /// </summary>
            public ushort ProcessorArchitecture;
            public ushort Reserved;
            public uint PageSize;
            /// <summary>
            /// Because these fields are pointer-sized, the struct is larger in a 64-bit process
            /// than in a 32-bit one.
            /// </summary>
            public IntPtr MinimumApplicationAddress;
            public IntPtr MaximumApplicationAddress;
            public UIntPtr ActiveProcessorMask;
            public uint NumberOfProcessors;
            public uint ProcessorType;
            public uint AllocationGranularity;
            public ushort ProcessorLevel;
            public ushort ProcessorRevision;
        }

        /// <summary>
        /// Native MEMORYSTATUSEX layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct MemoryStatusStruct
        {
            /// <summary>
            /// Set this to the struct size, for example with Marshal.SizeOf, before the call, or
            /// GlobalMemoryStatusEx fails.
            /// </summary>
            public uint dwLength;
            public uint dwMemoryLoad;
            public ulong dwTotalPhys;
            public ulong dwAvailPhys;
            public ulong dwTotalPageFile;
            public ulong dwAvailPageFile;
            public ulong dwTotalVirtual;
            public ulong dwAvailVirtual;
            public ulong dwAvailExtendedVirtual;
        }

        /// <summary>
        /// Gives the real architecture even in a 32-bit process on 64-bit Windows, where
        /// GetSystemInfo reports x86.
        /// </summary>
        [DllImport("kernel32.dll")]
        internal static extern void GetNativeSystemInfo(ref SystemInfoStruct systemInfo);

        [DllImport("kernel32.dll")]
        internal static extern void GetSystemInfo(ref SystemInfoStruct systemInfo);

        /// <summary>
        /// Bound to GlobalMemoryStatusEx under a shorter managed name, and returns false when the
        /// call fails.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GlobalMemoryStatusEx")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool GlobalMemoryStatus(ref MemoryStatusStruct memoryStatus);
    }
}
