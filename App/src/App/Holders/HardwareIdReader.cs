/*
 * Produces a text label for the machine: GetWindowsVersionName maps known WindowsVersion values to
 * looked-up strings and hands any other value to ReadHardwareId. ReadHardwareId first runs a WMI
 * query, takes one property of the first result and strips two substrings from it. Only if that
 * yields nothing does it fall back to two registry values. Each stage swallows its own exceptions,
 * so failures surface as an empty or placeholder string rather than an exception.
 */
#region

using System;
using System.Linq;
using System.Management;
using Microsoft.Win32;

#endregion

namespace App.Holders
{
    internal class HardwareIdReader
    {
        internal static string GetWindowsVersionName(WindowsVersion version)
        {
            var windowsVersion = version;
            switch (windowsVersion)
            {
                case WindowsVersion.Unknown:
                    return StringLookup.GetString(2107);
                case WindowsVersion.WindowsXp:
                    return StringLookup.GetString(2122);
                case WindowsVersion.WindowsVista:
                    return StringLookup.GetString(2131);
                case WindowsVersion.Windows7:
                    return StringLookup.GetString(2136);
                case WindowsVersion.Windows8:
                    return StringLookup.GetString(2159);
                case WindowsVersion.Windows81:
                    return StringLookup.GetString(2170);
                case WindowsVersion.Windows10:
                    return StringLookup.GetString(2193);
                case WindowsVersion.WindowsServer2003:
                    return StringLookup.GetString(2196);
                case WindowsVersion.WindowsServer2008:
                    return StringLookup.GetString(2223);
                case WindowsVersion.WindowsServer2012:
                    return StringLookup.GetString(2226);
                }
            // Values not matched above return the hardware id text rather than a version name.
            return ReadHardwareId();
        }

        internal static string ReadHardwareId()
        {
            var value = string.Empty;

            ManagementObjectSearcher managementObjectSearcher;
            ManagementObject managementObject;
            RegistryKey registryKey;
            string text;
            string text2;
            try
            {
                // The query text comes from the string table; only the first object returned is
                // read, and the loop breaks after it.
                managementObjectSearcher =
                    new ManagementObjectSearcher(StringLookup.GetString(2243));
                using (managementObjectSearcher)
                using (var results = managementObjectSearcher.Get())
                using (var enumerator = results.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        managementObject = (ManagementObject) enumerator.Current;
                        // If the property is null, ToString throws; the catch below turns that
                        // into an empty value so the registry fallback runs.
                        value = managementObject[StringLookup.GetString(2326)].ToString();
                        break;
                    }
                }
                // The same two removals are applied to the registry value below, so both sources
                // are normalised alike.
                value = value.Replace(StringLookup.GetString(2341), "");
                value = value.Replace(StringLookup.GetString(1569), "");
                value = value.Trim();
            }
            catch
            {
                value = string.Empty;
            }

            // A non-empty WMI result wins; the registry is consulted only when WMI failed or left
            // nothing after the removals and trim.
            if (!string.IsNullOrEmpty(value))
                return value;
            try
            {
                registryKey = null;
                try
                {
                    // The registry view depends on PlatformInfo.Is64Bit, so 64-bit and other
                    // systems read different views; hive, view and the writable flag all come from
                    // the constant pool.
                    registryKey = RegistryKey.OpenBaseKey((RegistryHive)ConstantPool.GetInt32(812), (RegistryView)(PlatformInfo.Is64Bit() ? ConstantPool.GetInt32(820) : ConstantPool.GetInt32(816)));
                    registryKey = registryKey.OpenSubKey(StringLookup.GetString(2360), ConstantPool.GetInt32(824) != 0);
                    if (registryKey != null)
                    {
                        // Each value is read only when present by name; a missing one becomes
                        // empty instead of throwing on GetValue(...).ToString().
                        text = registryKey.GetValueNames().Contains(StringLookup.GetString(2449)) ? registryKey.GetValue(StringLookup.GetString(2449)).ToString() : string.Empty;
                        text2 = registryKey.GetValueNames().Contains(StringLookup.GetString(2468)) ? registryKey.GetValue(StringLookup.GetString(2468)).ToString() : string.Empty;
                        if (!string.IsNullOrEmpty(text2))
                        {
                            text2 = text2.Replace(StringLookup.GetString(2341), "");
                            text2 = text2.Replace(StringLookup.GetString(1569), "");
                            if (!string.IsNullOrEmpty(text))
                            {
                                // Any occurrence of the first value's text inside the second is
                                // cut out, so the result keeps only what the second adds beyond
                                // it.
                                text2 = text2.Replace(text, "");
                            }
                            text2 = text2.Trim();
                        }
                        // If the subkey is missing, value stays empty, and that empty string is
                        // what the caller receives.
                        value = text2;
                        registryKey.Close();
                    }
                }
                catch
                {
                    // A failure while reading closes the key and leaves value as it was at that
                    // point.
                    if (registryKey != null)
                        registryKey.Close();
                }
            }
            catch
            {
                // Reached only if the inner handler itself throws; the placeholder is the same
                // string-table entry used for WindowsVersion.Unknown.
                value = StringLookup.GetString(2107);
            }
            return value;
        }
    }
}
