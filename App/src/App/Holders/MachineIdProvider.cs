/*
 * Supplies a machine identifier that persists by keeping two copies: one in a file under an
 * application folder and one as a binary value under a CurrentUser registry key. Each copy holds
 * the id followed by a hash-derived signature. LoadOrCreateId reconciles the copies, repairing
 * whichever one is missing or fails its signature from the other, and generates a fresh GUID when
 * neither is valid. MachineId caches the result under a lock, so the stores are read again only
 * while the cached value is empty.
 */
#region

using System;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Win32;

#endregion

namespace App.Holders
{
    internal class MachineIdProvider
    {
        private const string IdFileName = "SID.info";

        private const string IdValueName = "SID";

        /// <summary>
        /// Both names form part of the file path, and productName also names the registry subkey,
        /// so changing either points the provider at different stores.
        /// </summary>
        private static string productName = ProductNameSource.Get();
        private static string companyName = CompanyNameSource.Get();

        private static object syncRoot = new object();

        /// <summary>
        /// Empty means not yet loaded; the getter treats any empty value as a cache miss.
        /// </summary>
        private static string cachedId = string.Empty;

        public static string MachineId
        {
            get
            {
                // The lock keeps two threads from each generating and writing a different new id
                // on first access.
                lock (syncRoot)
                {
                    if (!string.IsNullOrEmpty(cachedId))
                        return cachedId;
                    cachedId = LoadOrCreateId();
                    return cachedId;
                }
            }
        }

        private static string GetIdFilePath()
        {

            // A failed directory creation is only logged; the path is still returned, so later
            // file reads and writes fail inside their own catch blocks.
            var path = Path.Combine(Environment.GetFolderPath((Environment.SpecialFolder)ConstantPool.GetInt32(732)), Path.Combine(companyName, productName, StringLookup.GetString(1810)));
            if (!Directory.Exists(path))
                try
                {
                    var directory = Directory.CreateDirectory(path);
                }
                catch
                {
                    DiagnosticLog.Write(StringLookup.GetString(1815));
                }

            var text = Path.Combine(path, StringLookup.GetString(1868));
            return text;
        }

        private static string LoadOrCreateId()
        {
            var text = string.Empty;
            // If neither store holds anything, a new id is created and written to both.
            if (!HasStoredId())
            {
                text = CreateNewId();
                return text;
            }

            var fileId = ReadIdFromFile();
            var registryId = ReadIdFromRegistry();
            // Equal copies are checked once; if their signature fails, both are overwritten by a
            // new id rather than tried separately.
            if (string.Equals(fileId, registryId))
            {
                if (IsValidSignedId(fileId))
                {
                    var id = StripSignature(fileId);
                    return id;
                }

                text = CreateNewId();
                return text;
            }

            // When the copies differ, the file copy takes precedence; a valid file copy is written
            // back over the registry and re-signed by WriteIdToRegistry.
            if (IsValidSignedId(fileId))
            {
                var id2 = StripSignature(fileId);
                WriteIdToRegistry(id2);

                return id2;
            }


            // A valid registry copy restores the file only when the file copy failed its check.
            if (IsValidSignedId(registryId))
            {
                var id3 = StripSignature(registryId);
                WriteIdToFile(id3);

                return id3;
            }

            text = CreateNewId();
            return text;
        }

        private static string CreateNewId()
        {
            // The stores receive the plain GUID and each writer signs it; callers get the unsigned
            // form.
            var newId = Guid.NewGuid().ToString();
            WriteIdToFile(newId);
            WriteIdToRegistry(newId);

            return newId;
        }

        private static bool HasStoredId()
        {
            var filePath = GetIdFilePath();
            // Returns one of two pooled flags depending on whether the file exists or the registry
            // value reads as non-empty; ReadIdFromRegistry may create the registry key as a side
            // effect.
            return File.Exists(filePath) ||
                   !string.IsNullOrEmpty(ReadIdFromRegistry())
                ? ConstantPool.GetInt32(736) != 0
                : ConstantPool.GetInt32(740) != 0;
        }

        private static string ReadIdFromFile()
        {
            var text = string.Empty;
            var text2 = GetIdFilePath();
            try
            {
                var content = File.ReadAllBytes(text2);
                // A missing or unreadable file is logged and yields an empty string.
                text = IdEncoding.Get().GetString(content);
            }
            catch
            {
                DiagnosticLog.Write(StringLookup.GetString(1885));
            }

            return text;
        }

        private static string ReadIdFromRegistry()
        {
            var text = string.Empty;
            RegistryKey registryKey = null;
            try
            {
                registryKey =
                    Registry.CurrentUser.OpenSubKey(
                        RegistryPath.Combine(
        StringLookup.GetString(1922), productName),
                        ConstantPool.GetInt32(744) != 0);
                // Reading creates the subkey when it is absent, so even a lookup leaves an empty
                // key behind.
                if (registryKey == null) registryKey = Registry.CurrentUser.CreateSubKey(RegistryPath.Combine(StringLookup.GetString(1922), productName));
                if (registryKey != null)
                {
                    if (!registryKey.GetValueNames().Contains(StringLookup.GetString(1947)))
                        return string.Empty;
                    var value = registryKey.GetValue(StringLookup.GetString(1947));
                    if (value != null)
                        try
                        {
                            // A value stored with a non-binary kind fails this cast and is treated
                            // as empty.
                            var content = (byte[]) value;
                            text = IdEncoding.Get().GetString(content);
                        }
                        catch
                        {
                            text = string.Empty;
                        }
                }
            }
            catch
            {
                // ignored
            }
            finally
            {
                // The finally block also runs on the early return above, so the key is closed on
                // that path too.
                if (registryKey != null) registryKey.Close();
            }

            return text;
        }

        private static bool IsValidSignedId(string signedId)
        {
            if (string.IsNullOrEmpty(signedId))
                return ConstantPool.GetInt32(748) != 0;
            // Short values are answered here, before the Substring calls below cut a fixed-length
            // tail off the string.
            if (signedId.Length <=
                ConstantPool.GetInt32(752)) return ConstantPool.GetInt32(756) != 0;


            // The string is split into a leading id part and a trailing signature of pooled
            // lengths; these offsets must agree with StripSignature and with the length that
            // SignId appends.
            var id = signedId.Substring(ConstantPool.GetInt32(760),
                signedId.Length - ConstantPool.GetInt32(764));

            var signature = signedId.Substring(
                signedId.Length - ConstantPool.GetInt32(768));

            // The signature is recomputed the way SignId builds it: the id plus the same
            // string-table suffix is hashed, and the selected bytes are formatted the same way.
            // Any change to one side invalidates every stored id.
            var bytes = IdEncoding.Get().GetBytes(
                string.Concat(id, StringLookup.GetString(1954)));
            var hashAlgorithm = HashAlgorithmFactory.Create();

            var values = hashAlgorithm.ComputeHash(bytes);
            hashAlgorithm.Dispose();
            var stringBuilder = new StringBuilder();
            for (var i = ConstantPool.GetInt32(772);
                i < values.Length;
                i += ConstantPool.GetInt32(776))
                stringBuilder.Append(
                    values[i].ToString(
                        StringLookup.GetString(1354)));
            // string.Equals is ordinal and case-sensitive, so the byte format string must produce
            // exactly the same characters on both sides.
            return string.Equals(signature, stringBuilder.ToString()) ? ConstantPool.GetInt32(780) != 0 : ConstantPool.GetInt32(784) != 0;
        }

        private static string StripSignature(string signedId)
        {
            // Called only after IsValidSignedId succeeds, so the length has already been checked.
            var result = signedId.Substring(ConstantPool.GetInt32(788),
                signedId.Length - ConstantPool.GetInt32(792));
            return result;
        }

        private static string SignId(string id)
        {
            var text = string.Empty;
            var content = IdEncoding.Get().GetBytes(string.Concat(id,
                StringLookup.GetString(1954)));
            var hashAlgorithm = HashAlgorithmFactory.Create();
            var values = hashAlgorithm.ComputeHash(content);
            hashAlgorithm.Dispose();
            var stringBuilder = new StringBuilder();
            for (var i = ConstantPool.GetInt32(796);
                i < values.Length;
                i += ConstantPool.GetInt32(800))
                stringBuilder.Append(
                    values[i].ToString(
        StringLookup.GetString(1354)));
            // The signature is appended after the id, which is the layout that IsValidSignedId and
            // StripSignature expect.
            text = string.Concat(id, stringBuilder.ToString());

            return text;
        }

        private static void WriteIdToFile(string id)
        {
            try
            {
                var content = SignId(id);
                var text = GetIdFilePath();
                // The file and the registry use the same encoding, so a matching pair compares
                // equal in LoadOrCreateId.
                File.WriteAllBytes(text,
                    IdEncoding.Get().GetBytes(content));
            }
            catch
            {
                DiagnosticLog.Write(StringLookup.GetString(1995));
            }
        }

        private static void WriteIdToRegistry(string id)
        {
            var content = SignId(id);
            RegistryKey registryKey = null;
            try
            {
                registryKey =
                    Registry.CurrentUser.OpenSubKey(
                        RegistryPath.Combine(
                            StringLookup.GetString(1922), productName),
                        ConstantPool.GetInt32(804) != 0);
                if (registryKey == null) registryKey = Registry.CurrentUser.CreateSubKey(RegistryPath.Combine(StringLookup.GetString(1922), productName));
                // The value is written as bytes with a pooled value kind; ReadIdFromRegistry casts
                // it back to byte[], so the kind must remain a binary one.
                if (registryKey != null)
                    registryKey.SetValue(StringLookup.GetString(1947),
                        IdEncoding.Get().GetBytes(content), (RegistryValueKind)ConstantPool.GetInt32(808));
            }
            catch
            {
                // Registry failures are logged, not thrown, so LoadOrCreateId still returns an id
                // when one store could not be updated.
                DiagnosticLog.Write(StringLookup.GetString(2046));
            }
            finally
            {
                if (registryKey != null) registryKey.Close();
            }
        }
    }
}
