// Stand-in for the Store catalog client library's services (StoreLib.Services), written from
// obviVex's calls. It answers from a local folder instead of the Store catalog: the folder named
// by the environment variable STORELIB_CATALOG_DIR holds one sub-folder per product id, and each
// file in <dir>/<productId>/ is one package (file name = PackageMoniker, file URI = PackageUri).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using StoreLib.Models;

namespace StoreLib.Services
{
    public enum Market
    {
        US
    }

    public enum Lang
    {
        en
    }

    // A local folder has one market and language, so the locale only keeps the call's shape.
    public class Locale
    {
        public Locale(Market market, Lang language, bool includeNeutral)
        {
        }
    }

    public class DisplayCatalogHandler
    {
        public const string CatalogDirVariable = "STORELIB_CATALOG_DIR";

        private string _productPath;

        public bool IsFound { get; private set; }
        public Exception Error { get; private set; }

        public DisplayCatalogHandler(DCatEndpoint endpoint, Locale locale)
        {
        }

        public Task QueryDCATAsync(string id, IdentiferType idType)
        {
            IsFound = false;
            Error = null;
            _productPath = null;

            var catalogDir = Environment.GetEnvironmentVariable(CatalogDirVariable);
            if (string.IsNullOrEmpty(catalogDir))
                Error = new Exception($"no catalog folder: set {CatalogDirVariable} to a folder holding <productId>/<package files>");
            else if (!Directory.Exists(catalogDir))
                Error = new Exception($"the catalog folder {catalogDir} named by {CatalogDirVariable} does not exist");
            else if (string.IsNullOrEmpty(id) || !Directory.Exists(Path.Combine(catalogDir, id)))
                Error = new Exception($"product {id} is not in the catalog folder {catalogDir}");
            else {
                _productPath = Path.Combine(catalogDir, id);
                IsFound = true;
            }

            return Task.FromResult(0);
        }

        public Task<IEnumerable<PackageInstance>> GetPackagesForProductAsync(string authToken)
        {
            if (!IsFound)
                throw new InvalidOperationException("no product found: call QueryDCATAsync first");

            IEnumerable<PackageInstance> packages = Directory.GetFiles(_productPath)
                .OrderBy(p => p, StringComparer.Ordinal)
                .Select(p => new PackageInstance(Path.GetFileName(p), new Uri(Path.GetFullPath(p))))
                .ToList();
            return Task.FromResult(packages);
        }
    }
}
