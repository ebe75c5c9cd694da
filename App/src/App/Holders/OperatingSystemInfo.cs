/*
 * Works out the host Windows release, CPU architecture and product family, and reads the processor
 * id, OS caption and physical memory size. OsVersion combines the major and minor numbers from
 * Environment.OSVersion with the ProductType that GetVersionEx fills in, which separates
 * workstation from server editions. Architecture reads OsVersion to choose between the native and
 * the plain system-info call. Product parses the WMI caption returned by GetOsCaption, and
 * IsRecentWindows compares that product. The three properties keep their results in static
 * nullable fields, so later reads reuse them, and failures are swallowed and reported as Unknown.
 */
using System;
using System.Management;
using System.Runtime.InteropServices;

namespace App.Holders
{
    internal class OperatingSystemInfo
    {
        /// <summary>
        /// ProductType is compared against this value, and any other value is treated as a server
        /// edition.
        /// </summary>
        private const byte VER_NT_WORKSTATION = 1;

        /// <summary>
        /// Null means the value has not been resolved yet, or could not be resolved.
        /// </summary>
        private static WindowsVersion? osVersion;
        private static CpuArchitecture? architecture;
        private static WindowsProduct? product;

        /// <summary>
        /// Fills OsVersionData. Here it only serves as a success gate and as the source of
        /// ProductType.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetVersionEx")]
        internal static extern bool GetVersionEx(ref OsVersionData osVersionInfo);

        public static WindowsVersion OsVersion
        {
            get
            {
                // If no branch below matches (for example major 10, or 6.3), osVersion stays null
                // and Unknown is returned. Because nothing is cached in that case, the whole
                // lookup runs again on the next read.
                if (!osVersion.HasValue)
                {
                    try
                    {
                        OperatingSystem os = Environment.OSVersion;
                        OsVersionData osVersionInfo = new OsVersionData();

                        // The size field must be set before the call. It tells the API which
                        // layout it was given, here the extended one that carries ProductType.
                        osVersionInfo.VersionInfoSize = Marshal.SizeOf(typeof(OsVersionData));

                        // If the call fails, nothing is assigned and the property reports Unknown.
                        if (GetVersionEx(ref osVersionInfo))
                        {
                            // Major and minor come from Environment.OSVersion, not from the struct
                            // the call filled.
                            int majorVersion = os.Version.Major;
                            int minorVersion = os.Version.Minor;

                            // Win32Windows is the 9x family. A 4.x version with any minor other
                            // than 0, 10 or 90 stays unresolved.
                            switch (os.Platform)
                            {
                                case PlatformID.Win32Windows:
                                    if (majorVersion == 4)
                                    {
                                        if (minorVersion == 0)
                                            osVersion = WindowsVersion.Windows95;
                                        else if (minorVersion == 10)
                                            osVersion = WindowsVersion.Windows98;
                                        else if (minorVersion == 90)
                                            osVersion = WindowsVersion.WindowsMe;
                                    }
                                    break;
                                case PlatformID.Win32NT:
                                    byte productType = osVersionInfo.ProductType;
                                    switch (majorVersion)
                                    {
                                        case 3:
                                            osVersion = WindowsVersion.WindowsNt351;
                                            break;
                                        case 4:
                                            // Example: major 4 with ProductType 1 gives
                                            // WindowsNt4. Any other product type gives
                                            // WindowsNt4Server.
                                            if (productType == VER_NT_WORKSTATION)
                                                osVersion = WindowsVersion.WindowsNt4;
                                            else
                                                osVersion = WindowsVersion.WindowsNt4Server;
                                            break;
                                        case 5:
                                            if (minorVersion == 0)
                                                osVersion = WindowsVersion.Windows2000;
                                            else if (minorVersion == 1)
                                                osVersion = WindowsVersion.WindowsXp;
                                            else if (minorVersion == 2)
                                            {
                                                // Version 5.2 is shared by a workstation and a
                                                // server release, so ProductType decides between
                                                // them.
                                                if (productType == VER_NT_WORKSTATION)
                                                    osVersion = WindowsVersion.WindowsXp64;
                                                else
                                                    osVersion = WindowsVersion.WindowsServer2003;
                                            }
                                            break;
                                        case 6:
                                            // Each 6.x minor version splits on ProductType. For
                                            // example, 6.1 with ProductType 1 gives Windows7, and
                                            // otherwise Server2008R2. Minor 3 or higher matches
                                            // nothing.
                                            if (minorVersion == 0)
                                            {
                                                if (productType == VER_NT_WORKSTATION)
                                                    osVersion = WindowsVersion.WindowsVista;
                                                else
                                                    osVersion = WindowsVersion.WindowsServer2008;
                                            }
                                            else if (minorVersion == 1)
                                            {
                                                if (productType == VER_NT_WORKSTATION)
                                                    osVersion = WindowsVersion.Windows7;
                                                else
                                                    osVersion = WindowsVersion.WindowsServer2008R2;
                                            }
                                            else if (minorVersion == 2)
                                            {
                                                if (productType == VER_NT_WORKSTATION)
                                                    osVersion = WindowsVersion.Windows8;
                                                else
                                                    osVersion = WindowsVersion.WindowsServer2012;
                                            }
                                            break;
                                    }
                                    break;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                if (!osVersion.HasValue)
                {
                    return WindowsVersion.Unknown;
                }
                return osVersion.Value;
            }
        }

        public static CpuArchitecture Architecture
        {
            get
            {
                // An exception leaves architecture null, so the lookup is retried on the next
                // read. An unrecognised architecture code, by contrast, is cached as Unknown.
                if (!architecture.HasValue)
                {
                    try
                    {
                        NativeMethods.SystemInfoStruct sysInfo = new NativeMethods.SystemInfoStruct();
                        // Relies on the WindowsVersion enum being declared in release order, so
                        // every version from WindowsXp upward, and one that resolves to Unknown,
                        // takes the native call (a 32-bit process on 64-bit Windows then still sees
                        // X64) and older ones take GetSystemInfo.
                        if (OsVersion >= WindowsVersion.WindowsXp || OsVersion == WindowsVersion.Unknown)
                        {
                            NativeMethods.GetNativeSystemInfo(ref sysInfo);
                        }
                        else
                        {
                            NativeMethods.GetSystemInfo(ref sysInfo);
                        }
                        ushort arch = sysInfo.ProcessorArchitecture;
                        switch (arch)
                        {
                            // Both AMD64 and IA64 map to X64, so callers cannot tell these two
                            // apart.
                            case NativeMethods.ProcessorArchitectureIntel:
                                architecture = CpuArchitecture.X86;
                                break;
                            case NativeMethods.ProcessorArchitectureAmd64:
                            case NativeMethods.ProcessorArchitectureIa64:
                                architecture = CpuArchitecture.X64;
                                break;
                            default:
                                architecture = CpuArchitecture.Unknown;
                                break;
                        }
                    }
                    catch
                    {
                    }
                }
                if (!architecture.HasValue)
                {
                    return CpuArchitecture.Unknown;
                }
                return architecture.Value;
            }
        }

        public static WindowsProduct Product
        {
            get
            {
                // Every path, including the catch, assigns product. That makes product.Value below
                // always safe, and the first result, even Unknown, is cached for good.
                if (!product.HasValue)
                {
                    try
                    {
                        string caption = GetOsCaption();
                        if (caption != null)
                        {
                            // Lowercasing makes the matching case-insensitive. Checks run in order
                            // and the first match wins, so a caption such as "windows 8.1" also
                            // resolves to Windows8.
                            caption = caption.ToLowerInvariant();
                            if (caption.Contains("windows xp"))
                                product = WindowsProduct.WindowsXp;
                            else if (caption.Contains("windows vista"))
                                product = WindowsProduct.WindowsVista;
                            else if (caption.Contains("windows 7"))
                                product = WindowsProduct.Windows7;
                            else if (caption.Contains("windows 8"))
                                product = WindowsProduct.Windows8;
                            else
                                product = WindowsProduct.Other;
                        }
                        else
                        {
                            // A null caption means no Win32_OperatingSystem instance produced a
                            // readable Caption.
                            product = WindowsProduct.Unknown;
                        }
                    }
                    catch
                    {
                        product = WindowsProduct.Unknown;
                    }
                }
                return product.Value;
            }
        }

        public static bool IsRecentWindows
        {
            // This compares enum values, so the result depends on the declaration order of
            // WindowsProduct, including where Unknown and Other sit.
            get { return Product > WindowsProduct.WindowsXp; }
        }

        /// <summary>
        /// Returns the ProcessorId of the first Win32_Processor instance whose property converts
        /// without throwing. A null property throws in ToString and moves on to the next instance.
        /// The method returns null when no instance yields a value. Errors raised by the query or
        /// its enumeration sit outside the try and reach the caller.
        /// </summary>
        public static string GetProcessorId()
        {
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_Processor"))
            using (ManagementObjectCollection results = searcher.Get())
            {
                foreach (ManagementObject obj in results)
                {
                    // Disposing through using releases each object even when the method returns
                    // from inside the loop.
                    using (obj)
                        try
                        {
                            return obj["ProcessorId"].ToString();
                        }
                        catch
                        {
                        }
                }
            }
            return null;
        }

        /// <summary>
        /// Same pattern as GetProcessorId, applied to the Caption property. Product treats the null
        /// result as Unknown and catches query errors.
        /// </summary>
        public static string GetOsCaption()
        {
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem"))
            using (ManagementObjectCollection results = searcher.Get())
            {
                foreach (ManagementObject obj in results)
                {
                    using (obj)
                        try
                        {
                            return obj["Caption"].ToString();
                        }
                        catch
                        {
                        }
                }
            }
            return null;
        }

        public static ulong GetTotalPhysicalMemory()
        {
            // dwLength must hold the marshaled struct size before the call.
            NativeMethods.MemoryStatusStruct memStatus = new NativeMethods.MemoryStatusStruct();
            memStatus.dwLength = (uint)Marshal.SizeOf(typeof(NativeMethods.MemoryStatusStruct));
            // Zero is returned when the call reports failure, so callers get 0 for an unknown size
            // rather than an error.
            if (NativeMethods.GlobalMemoryStatus(ref memStatus))
            {
                return memStatus.dwTotalPhys;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// The sequential field order and the fixed 128-character CsdVersion buffer put ProductType
        /// at the offset the native call writes to. Reordering fields or changing SizeConst would
        /// shift it and corrupt the workstation and server decisions.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct OsVersionData
        {
            public int VersionInfoSize;
            public int MajorVersion;
            public int MinorVersion;
            public int BuildNumber;
            public int PlatformId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string CsdVersion;
            public short ServicePackMajor;
            public short ServicePackMinor;
            public short SuiteMask;
            public byte ProductType;
            public byte Reserved;
        }
    }

    /// <summary>
    /// A plain mutable holder for a video card's name and memory size. Neither setter validates its
    /// value.
    /// </summary>
    internal class VideoCard
    {
        private string videoCardName;
        private int videoMemorySize;

        internal string VideoCardName
        {
            get { return videoCardName; }
            set { videoCardName = value; }
        }

        internal int VideoMemorySize
        {
            get { return videoMemorySize; }
            set { videoMemorySize = value; }
        }
    }
}
