// Stand-in for the Store catalog client library's models (StoreLib.Models), written from
// obviVex's calls: the endpoint and identifier kinds it passes, and the package it reads.
using System;

namespace StoreLib.Models
{
    public enum DCatEndpoint
    {
        Production
    }

    public enum IdentiferType
    {
        ProductId
    }

    public class PackageInstance
    {
        public string PackageMoniker { get; }
        public Uri PackageUri { get; }

        public PackageInstance(string packageMoniker, Uri packageUri)
        {
            PackageMoniker = packageMoniker;
            PackageUri = packageUri;
        }
    }
}
