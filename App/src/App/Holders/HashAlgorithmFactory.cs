/*
 * Returns a new SHA-256 instance on each call, which the caller then owns.
 */
using System.Security.Cryptography;

namespace App.Holders
{
    internal static class HashAlgorithmFactory
    {
        public static HashAlgorithm Create()
        {
            return SHA256.Create();
        }
    }
}
