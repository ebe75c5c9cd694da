/*
 * Downloads, unpacks and stages the mobile device components used by the cydaTra apps, then makes
 * sure USB drivers and two helper services are present. InstallAppleComponents drives the whole
 * run. It reads a remote version plist, falling back to built-in constants, and compares it with
 * the version.xml saved by the last install. It then queries the store catalog for package URLs
 * and calls the download, extract and install helpers in sequence. Work happens in a Temp folder
 * under a fixed common application data path, verified files end in Staged, and every step reports
 * through MainWindow and appends to log.txt via WriteLog.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Reflection;
using System.Diagnostics;
using System.Threading;
using System.Xml;
using System.Security.Principal;
using System.Security.AccessControl;
using System.ComponentModel;
using Microsoft.Win32;
using System.Windows;
using ViewKit;
using StoreLib;
using StoreLib.Services;
using System.Threading.Tasks;

namespace obviVex
{
    /// <summary>
    /// Holds the per-run options and the package naming found during a run. msPackageFullName and
    /// the sub-package prefix and suffix are filled in InstallAppleComponents and read later by
    /// ExtractMobileDevicePackages and SaveMobileDevicePackageInfo, so those methods must run after
    /// the catalog lookup on the same instance.
    /// </summary>
    class MobileDeviceInstaller
    {
        /// <summary>
        /// Built-in package description, used only when the remote plist yields no store ID or no
        /// name prefix; GetLatestMobileDeviceVersionInfo then copies all of these fallback values
        /// over whatever it did read.
        /// </summary>
        const string PackageStoreID = "9PB2MZ1ZMB1S";
        const string PackageNamePrefix = "AppleInc.iTunes_";
        const string PackageNameSuffix = "";
        const string PackageVersion = "12128.2.57059.0";
        const string SubPackageNamePrefix = "AppleInc.iTunes_";
        /// <summary>
        /// These are instance fields rather than constants because they depend on process bitness:
        /// a 64-bit process gets 'x64.appx' and '_x64', and a 32-bit process gets 'x86.appx' and
        /// '_x86', even on a 64-bit OS.
        /// </summary>
        string SubPackageNameSuffix = (Environment.Is64BitProcess) ? "x64.appx" : "x86.appx";
        const string DepPackageNamePrefix = "Microsoft.VCLibs.";
        string DepPackageNameInfix = (Environment.Is64BitProcess) ? "_x64" : "_x86";

        /// <summary>
        /// These two URIs follow the operating system's bitness instead, so the drivers and the
        /// service installer match the OS while the mobile device files match the process.
        /// </summary>
        string BonjourPackageUri = (Environment.Is64BitOperatingSystem) ? "https://downloads.vendor.example/windows/apple/bonjour/Bonjour64.msi" : "https://downloads.vendor.example/windows/apple/bonjour/Bonjour.msi";
        string AppleDriversPackageUri = (Environment.Is64BitOperatingSystem) ? "https://downloads.vendor.example/windows/apple/drivers/AppleDrivers64.zip" : "https://downloads.vendor.example/windows/apple/drivers/AppleDrivers32.zip";

        private MainWindow _mainWindow;
        string msPackageFullName;
        /// <summary>
        /// Filename pattern pieces for the inner package, taken from the plist or the fallback and
        /// joined as prefix*suffix when ExtractMobileDevicePackages searches the unpacked bundle.
        /// </summary>
        string msSubPackagePrefix;
        string msSubPackageSuffix;

        /// <summary>
        /// _forceInstall skips both 'already up to date' checks and, unless _silent is set, keeps
        /// the app open at the end; _forceUpdate skips only the first version check against the
        /// plist.
        /// </summary>
        bool _forceInstall;
        bool _forceUpdate;
        bool _silent;
        /// <summary>
        /// Set when KillProcessesLinkingMobileDevice killed the matching app process; LaunchcydaTra
        /// and LaunchcydaTraMini can start those apps again.
        /// </summary>
        public bool relaunchcydaTra;
        public bool relaunchcydaTraMini;

        /// <summary>
        /// Package description read from the plist's mobiledevice_windows entry. Any field may be
        /// null if its key is absent, which is why callers fall back with ?? "".
        /// </summary>
        struct MSPackage
        {
            public string packageStoreID;
            public string packageNamePrefix;
            public string packageNameSuffix;
            public string packageVersion;
            public string subPackageNamePrefix;
            public string subPackageNameSuffix;

            public string depPackageNamePrefix;
            public string depPackageNameInfix;
        };

        /// <summary>
        /// Only stores the window and the flags; no work starts until InstallAppleComponents is
        /// called.
        /// </summary>
        public MobileDeviceInstaller(MainWindow mainWindow, bool forceInstall, bool forceUpdate, bool silent)
        {
            _mainWindow = mainWindow;
            _forceInstall = forceInstall;
            _forceUpdate = forceUpdate;
            _silent = silent;
        }

        /// <summary>
        /// Declared async void, so callers cannot await it or observe its failures; the outer try
        /// turns any exception, including one thrown after an await, into a window message and a
        /// log line.
        /// </summary>
        public async void InstallAppleComponents()
        {
            // Starts a fresh log for each run. The delete is best effort, and WriteLog recreates
            // the file.
            try { System.IO.File.Delete(CydaTraMobileDeviceLogPath()); } catch { }
            WriteLog($"cydaTra Mobile Device Installer:");
            WriteLog($"- ForceInstall={((_forceInstall) ? "true" : "false")}");
            WriteLog($"- ForceUpdate={((_forceUpdate) ? "true" : "false")}");
            WriteLog($"- Silent={((_silent) ? "true" : "false")}");
            WriteLog($"--------------------------------");

            try {

                // CheckInternetConnection handles only WebException internally, so any other
                // failure from it lands in the outer catch.
                if (!CheckInternetConnection()) {

                    _mainWindow.SetMessage(DevKit.L10N.Localized.String("InternetConnectionIsNotAvailable", null));
                    _mainWindow.SetProgressBarIndeterminate(false);

                    WriteLog($"Internet connection not available");
                }
                else {

                    _mainWindow.SetTitleAndMessage(DevKit.L10N.Localized.String("LookingForLatestAppleMobileDeviceComponents", null), DevKit.L10N.Localized.String("PleaseWait", null));
                    _mainWindow.SetProgressBarIndeterminate(true);

                    WriteLog($"Looking for latest mobile device components");

                    // Never returns empty identifiers: if the plist is unreachable or incomplete,
                    // the constants above are used.
                    var mobileDeviceVersionInfo = GetLatestMobileDeviceVersionInfo();

                    msSubPackagePrefix = mobileDeviceVersionInfo.subPackageNamePrefix;
                    msSubPackageSuffix = mobileDeviceVersionInfo.subPackageNameSuffix;

                    if (!_forceInstall && !_forceUpdate && CheckIfMobileDeviceInstalledIsEqualOrAboveTheOneRecommended(mobileDeviceVersionInfo.packageNamePrefix ?? "", mobileDeviceVersionInfo.packageVersion ?? "")) {

                        _mainWindow.SetMessage(DevKit.L10N.Localized.String("MobileDeviceVersionInstalledIsAlreadyOK", null));
                        _mainWindow.SetProgressBarIndeterminate(false);

                        WriteLog($"The version of Apple Mobile Device components installed is equal or above the one recommended.");
                    }
                    else {

                        // Queries the production store catalog for the US market in English, by
                        // product ID; IsFound and Error reflect the outcome of that query.
                        StoreLib.Services.DisplayCatalogHandler dCatHandler = new StoreLib.Services.DisplayCatalogHandler(StoreLib.Models.DCatEndpoint.Production, new StoreLib.Services.Locale(StoreLib.Services.Market.US, StoreLib.Services.Lang.en, true));
                        await dCatHandler.QueryDCATAsync(mobileDeviceVersionInfo.packageStoreID, StoreLib.Models.IdentiferType.ProductId);

                        if (!dCatHandler.IsFound) {

                            var msg = "Apple Mobile Device components not found:" + dCatHandler.Error.Message;
                            _mainWindow.SetMessage(msg);
                            _mainWindow.SetProgressBarIndeterminate(false);

                            WriteLog(msg);
                        }
                        else {

                            // Both URIs start empty. An empty main URI after the scan means no
                            // catalog package matched.
                            string msPackageUri = "";
                            string msDepPackageUri = "";

                            // Scans every package of the product. The main package must start with
                            // the name prefix and end with the suffix. A dependency must start
                            // with the dependency prefix and contain the infix, such as '_x64'.
                            // When several packages match, the last one seen wins, and a package
                            // that matches the main rule is never taken as a dependency.
                            foreach (var package in await dCatHandler.GetPackagesForProductAsync(null)) {
                                var pkgFullName = package.PackageMoniker;
                                if (pkgFullName.StartsWith(mobileDeviceVersionInfo.packageNamePrefix) && pkgFullName.EndsWith(mobileDeviceVersionInfo.packageNameSuffix ?? "")) {
                                    msPackageUri = package.PackageUri.ToString();
                                    msPackageFullName = pkgFullName;

                                    WriteLog($"Found main package: {pkgFullName}");
                                }
                                else if (mobileDeviceVersionInfo.depPackageNamePrefix != null && pkgFullName.StartsWith(mobileDeviceVersionInfo.depPackageNamePrefix) && pkgFullName.Contains(mobileDeviceVersionInfo.depPackageNameInfix ?? "")) {
                                    msDepPackageUri = package.PackageUri.ToString();
                                    WriteLog($"Found dependency package: {pkgFullName}");
                                }
                            }

                            if (string.IsNullOrEmpty(msPackageUri)) {

                                var msg = $"Apple Mobile Device components not found: package url was not found.";
                                _mainWindow.SetMessage(msg);
                                _mainWindow.SetProgressBarIndeterminate(false);

                                WriteLog(msg);
                            }
                            else if (!_forceInstall && CheckMobileDeviceIntegrity(CydaTraMobileDeviceDriversCurrentPath()) && CheckIfMobileDeviceInstalledIsLatestAvailable(msPackageFullName ?? "")) {

                                // Reached, unless _forceInstall is set, when Current is intact and
                                // version.xml names the same package at a version at least equal
                                // to the one in the catalog moniker; nothing is downloaded.
                                _mainWindow.SetMessage(DevKit.L10N.Localized.String("LatestMobileDeviceComponentsAlreadyInstalled", null));
                                _mainWindow.SetProgressBarIndeterminate(false);

                                WriteLog($"The latest Apple Mobile Device components are already installed.");
                            }
                            else if (PrepareFolders()) {

                                // PrepareFolders, called in the condition above, has cleared Temp
                                // and recreated the working folders. Processes holding the mobile
                                // device files are stopped, when elevated, before anything is
                                // replaced.
                                KillProcessesLinkingMobileDevice();

                                var dependenciesReady = true;

                                // The dependency package is optional. With no URL this step counts
                                // as ready, and ExtractMobileDevicePackages skips the merge
                                // because Dependencies.zip will not exist.
                                if (!string.IsNullOrEmpty(msDepPackageUri)) {
                                    _mainWindow.SetTitleAndMessage(DevKit.L10N.Localized.String("DownloadingOtherDependencies", null), DevKit.L10N.Localized.String("PleaseWait", null));
                                    _mainWindow.SetProgressBarIndeterminate(false);
                                    // A failed dependency download stops the install before the
                                    // main package is fetched.
                                    dependenciesReady = await DownloadPackage(msDepPackageUri, CydaTraMobileDeviceDepPackagePath());
                                }

                                if (dependenciesReady) {

                                    _mainWindow.SetTitleAndMessage(DevKit.L10N.Localized.String("DownloadingMobileDeviceComponents", null), DevKit.L10N.Localized.String("PleaseWait", null));
                                    _mainWindow.SetProgressBarIndeterminate(false);

                                    // Extraction writes Staged and version.xml, then deletes Temp;
                                    // each of the three follow-up steps recreates Temp when it
                                    // needs it. The finish message follows whatever those three
                                    // steps return.
                                    if (await DownloadPackage(msPackageUri, CydaTraMobileDevicePackagePath()) && ExtractMobileDevicePackages()) {

                                        await DownloadAndInstallAppleDriversPackage();
                                        await DownloadAndInstallBonjourServicePackage();
                                        await DownloadAndInstalliPodServicePackage();

                                        _mainWindow.SetTitleAndMessage(DevKit.L10N.Localized.String("MobileDeviceComponentsInstallationFinished", null), DevKit.L10N.Localized.String("MobileDeviceComponentsInstallationSucceeded", null));
                                        _mainWindow.SetProgressBarIndeterminate(false);

                                        WriteLog($"Apple components have been successfully installed.");
                                    }
                                }
                            }
                        }
                    }
                }

                // Only forced runs notify the window here; non-forced runs instead reach
                // Environment.Exit below when components are present.
                if (_forceInstall) _mainWindow.InstallationFinished();

                try {
                    WriteLog($"Delete temp folder");
                    if (Directory.Exists(CydaTraMobileDeviceTempPath())) {
                        // Pauses three seconds before removing Temp, which held the installers
                        // that just ran; any deletion error is logged and ignored.
                        Thread.Sleep(3000);
                        DeleteDirectory(CydaTraMobileDeviceTempPath());
                    }
                } catch (Exception ex) {
                    WriteLog($"Error while deleting temp folder: {ex.Message}");
                }

                // Success path: a valid Current folder, a valid Staged folder or a system-wide
                // installation each count. The older AppleDrivers folder is then removed when
                // elevated, and the process exits with code 0 unless this was a forced, non-silent
                // run.
                if (CheckMobileDeviceIntegrity(CydaTraMobileDeviceDriversCurrentPath()) || CheckMobileDeviceIntegrity(CydaTraMobileDeviceDriversStagedPath()) || CheckAppleMobileDeviceIntegrity()) {

                    if (Directory.Exists(CydaTraOldAppleDriversPath()) && IsRunningAsAdministrator()) {
                        WriteLog($"Delete old extracted AppleDrivers");
                        try {
                            DeleteDirectory(CydaTraOldAppleDriversPath());
                        } catch (Exception ex) {
                            WriteLog($"Error while deleting old extracted AppleDrivers: {ex.Message}");
                        }
                    }

                    if (!_forceInstall || _silent) {
                        WriteLog($"Application will exit");
                        Environment.Exit(0);
                    }

                    return;
                }

                // Migration step. When elevated, and nothing else passes but the older
                // AppleDrivers folder holds a complete file set, its contents are copied into
                // Staged and the old folder is deleted, so the next check sees Staged as valid.
                if (IsRunningAsAdministrator() &&
                    !CheckMobileDeviceIntegrity(CydaTraMobileDeviceDriversStagedPath()) &&
                    !CheckMobileDeviceIntegrity(CydaTraMobileDeviceDriversCurrentPath()) &&
                    !CheckAppleMobileDeviceIntegrity() &&
                    CheckMobileDeviceIntegrity(CydaTraOldAppleDriversPath())) {
                    try {
                        WriteLog($"Copy old extracted AppleDrivers");
                        CopyDirectory(CydaTraOldAppleDriversPath(), CydaTraMobileDeviceDriversStagedPath());
                        DeleteDirectory(CydaTraOldAppleDriversPath());
                    } catch (Exception ex) {
                        WriteLog($"Error while copying old extracted AppleDrivers: {ex.Message}");
                    }
                }

                // Repeats the presence check after a possible migration, with the same exit rule
                // as above.
                if (CheckMobileDeviceIntegrity(CydaTraMobileDeviceDriversCurrentPath()) || CheckMobileDeviceIntegrity(CydaTraMobileDeviceDriversStagedPath()) || CheckAppleMobileDeviceIntegrity()) {
                    if (!_forceInstall || _silent) {
                        WriteLog($"Application will exit");
                        Environment.Exit(0);
                        return;
                    }
                }

                // Reached when no valid component set was found, or during a forced non-silent
                // run; reports missing USB drivers separately.
                if (!CheckIfAppleDriversAreInstalled()) {
                    var msg = $"Apple USB drivers are not installed.";
                    _mainWindow.SetMessage(msg);
                    _mainWindow.SetProgressBarIndeterminate(false);

                    WriteLog(msg);
                }

            } catch (Exception ex) {

                var msg = $"Something went wrong during installation: {ex.Message}";
                _mainWindow.SetMessage(msg);
                _mainWindow.SetProgressBarIndeterminate(false);

                WriteLog(msg);
            }
        }

        /// <summary>
        /// Stops the two app processes and two device helper processes, by name, so their files can
        /// be replaced. Does nothing without admin rights, and swallows any error, such as a
        /// process that already exited or a denied kill.
        /// </summary>
        void KillProcessesLinkingMobileDevice()
        {
            try {

                var killed = false;

                if (!IsRunningAsAdministrator()) return;

                foreach (var process in Process.GetProcessesByName("cydaTra")) {
                    killed = true;
                    relaunchcydaTra = true;
                    process.Kill();
                }
                foreach (var process in Process.GetProcessesByName("cydaTra Mini")) {
                    killed = true;
                    relaunchcydaTraMini = true;
                    process.Kill();
                }
                foreach (var process in Process.GetProcessesByName("AppleMobileDeviceProcess")) {
                    killed = true;
                    process.Kill();
                }
                foreach (var process in Process.GetProcessesByName("MobileDeviceProcess")) {
                    killed = true;
                    process.Kill();
                }
                // Pauses three seconds, only if at least one process was killed, before the caller
                // overwrites files.
                if (killed) Thread.Sleep(3000);

            } catch (Exception) { }
        }

        /// <summary>
        /// Turns the downloaded bundle into a verified file set in Staged. It unpacks
        /// MobileDevice.zip into Temp and unpacks the first matching inner package into
        /// Temp\Extracted. It then merges the dependency DLLs, copies the needed files into
        /// Temp\MobileDevice, checks them and swaps them into Staged. Returns false with a message
        /// at the first failure, and Staged is replaced only after the integrity check passes.
        /// </summary>
        bool ExtractMobileDevicePackages()
        {
            _mainWindow.SetTitleAndMessage(DevKit.L10N.Localized.String("ExtractingMobileDeviceComponents", null), DevKit.L10N.Localized.String("PleaseWait", null));
            _mainWindow.SetProgressBarIndeterminate(true);

            WriteLog($"Extracting mobile device packages");

            try {

                // The store package is a zip archive and unpacks beside MobileDevice.zip;
                // ExtractToDirectory throws if an entry would overwrite an existing file.
                ZipFile.ExtractToDirectory(CydaTraMobileDevicePackagePath(), CydaTraMobileDeviceTempPath());

                var subPackagePath = "";

                // Searches the top level only, and the first match wins. With prefix 'P_' and
                // suffix 'x64.appx', a file named 'P_1.0_x64.appx' matches.
                foreach (var filePath in Directory.EnumerateFiles(CydaTraMobileDeviceTempPath(), msSubPackagePrefix + "*" + msSubPackageSuffix, SearchOption.TopDirectoryOnly)) {
                    subPackagePath = filePath;
                    break;
                }
                if (string.IsNullOrEmpty(subPackagePath)) {

                    var msg = $"Apple Mobile Device components extraction failed: sub package not found.";
                    _mainWindow.SetMessage(msg);

                    WriteLog(msg);

                    return false;
                }

                // The inner package is also a zip archive, and its contents become Temp\Extracted.
                ZipFile.ExtractToDirectory(subPackagePath, CydaTraMobileDeviceTempExtractionPath());

                //Dependencies
                if (File.Exists(CydaTraMobileDeviceDepPackagePath())) {
                    // Dependency DLLs are unpacked into a subfolder and then copied up into
                    // Extracted, so CopyMobileDevice picks them up with the other top-level DLLs.
                    Directory.CreateDirectory(CydaTraMobileDeviceTempExtractionPath() + "\\dependencies");
                    ZipFile.ExtractToDirectory(CydaTraMobileDeviceDepPackagePath(), CydaTraMobileDeviceTempExtractionPath() + "\\dependencies");
                    foreach (string dllFileName in Directory.GetFiles(CydaTraMobileDeviceTempExtractionPath() + "\\dependencies", "*.dll", SearchOption.TopDirectoryOnly)) {
                        string dest = dllFileName.Replace(CydaTraMobileDeviceTempExtractionPath() + "\\dependencies", CydaTraMobileDeviceTempExtractionPath());
                        File.Copy(dllFileName, dest, true);
                        SetDefaultAccessControlForPath(dest);
                    }
                }

                // CopyMobileDevice reports its own error, so no message is set here.
                if (!CopyMobileDevice(CydaTraMobileDeviceTempExtractionPath(), CydaTraMobileDeviceTempMobileDevicePath())) return false;

                if (!CheckMobileDeviceIntegrity(CydaTraMobileDeviceTempMobileDevicePath())) {

                    _mainWindow.SetMessage($"Apple Mobile Device components extraction failed: integrity check failed.");

                    return false;
                }

                // Staged must exist here because DeleteDirectory throws on a missing path;
                // PrepareFolders created it. The move replaces Staged with the freshly checked
                // set.
                DeleteDirectory(CydaTraMobileDeviceDriversStagedPath());
                Directory.Move(CydaTraMobileDeviceTempMobileDevicePath(), CydaTraMobileDeviceDriversStagedPath());

                // This also removes the downloaded archives, so later steps that need Temp
                // recreate it.
                DeleteDirectory(CydaTraMobileDeviceTempPath());

                // Uses msPackageFullName from the catalog loop, so version.xml records a version
                // only after its files are in Staged.
                SaveMobileDevicePackageInfo();

                return true;

            } catch (Exception ex) {

                var msg = $"Apple Mobile Device components extraction failed: {ex.Message}";
                _mainWindow.SetMessage(msg);
                _mainWindow.SetProgressBarIndeterminate(false);

                WriteLog(msg);

                return false;
            }
        }

        /// <summary>
        /// Builds the final file set. It starts from an empty target and copies the AMDS64 or
        /// AMDS32 tree that matches process bitness. It then copies the top-level DLLs with
        /// overwrite, the helper process executable and three resource folders. Returns false after
        /// reporting if any copy throws; a missing resource folder, for example, makes
        /// Directory.GetDirectories throw.
        /// </summary>
        public bool CopyMobileDevice(string extractionPath, string mobiledevicePath)
        {
            try {

                if (Directory.Exists(mobiledevicePath)) DeleteDirectory(mobiledevicePath);
                if (!Directory.Exists(mobiledevicePath)) {
                    Directory.CreateDirectory(mobiledevicePath);
                    SetDefaultAccessControlForPath(mobiledevicePath);
                }

                if (Environment.Is64BitProcess) {
                    // The architecture folder is chosen by process bitness. If it is absent,
                    // nothing is copied from it, and the later integrity check decides.
                    if (Directory.Exists(extractionPath + "\\AMDS64")) CopyDirectory(extractionPath + "\\AMDS64", mobiledevicePath);
                } else {
                    if (Directory.Exists(extractionPath + "\\AMDS32")) CopyDirectory(extractionPath + "\\AMDS32", mobiledevicePath);
                }

                foreach (string dllFileName in Directory.GetFiles(extractionPath, "*.dll", SearchOption.TopDirectoryOnly)) {
                    string dest = dllFileName.Replace(extractionPath, mobiledevicePath);
                    File.Copy(dllFileName, dest, true);
                    SetDefaultAccessControlForPath(dest);
                }
                if (File.Exists(extractionPath + "\\AppleMobileDeviceProcess.exe")) {
                    string dest = mobiledevicePath + "\\AppleMobileDeviceProcess.exe";
                    File.Copy(extractionPath + "\\AppleMobileDeviceProcess.exe", dest);
                    SetDefaultAccessControlForPath(dest);
                }

                CopyDirectory(extractionPath + "\\CoreFoundation.resources", mobiledevicePath + "\\CoreFoundation.resources");
                CopyDirectory(extractionPath + "\\Foundation.resources", mobiledevicePath + "\\Foundation.resources");
                CopyDirectory(extractionPath + "\\CFNetwork.resources", mobiledevicePath + "\\CFNetwork.resources");

                return true;

            } catch (Exception ex) {

                var msg = $"Apple Mobile Device components extraction failed: copy files failed: {ex.Message}";
                _mainWindow.SetMessage(msg);
                _mainWindow.SetProgressBarIndeterminate(false);

                WriteLog(msg);

                return false;
            }
        }

        /// <summary>
        /// Presence-only test: all five files must exist in the folder, and their sizes and
        /// versions are not checked. A missing folder simply fails. Logs the outcome either way.
        /// </summary>
        static bool CheckMobileDeviceIntegrity(string path)
        {
            if (
                File.Exists(path + "\\CoreFoundation.dll") &&
                File.Exists(path + "\\MobileDevice.dll") &&
                File.Exists(path + "\\AppleMobileDeviceProcess.exe") &&
                File.Exists(path + "\\vcruntime140.dll") &&
                File.Exists(path + "\\msvcp140.dll")) {

                WriteLog($"Mobile device integrity check succeeded: {path}");

                return true;
            }

            WriteLog($"Mobile device integrity check failed: {path}");

            return false;
        }

        /// <summary>
        /// Detects a system-wide installation. It first requires the USB drivers. It then accepts
        /// either the core and device DLLs in the mobile device support folder, or the core DLL in
        /// the application support folder together with the device DLL.
        /// </summary>
        static bool CheckAppleMobileDeviceIntegrity()
        {
            if (!CheckIfAppleDriversAreInstalled()) return false;

            if (
                File.Exists(AppleMobileDeviceSupportPath() + "\\CoreFoundation.dll") &&
                File.Exists(AppleMobileDeviceSupportPath() + "\\MobileDevice.dll")) {

                WriteLog($"Apple Mobile Device Support is installed.");

                return true;
            }

            if (
                File.Exists(AppleApplicationSupportPath() + "\\CoreFoundation.dll") &&
                File.Exists(AppleMobileDeviceSupportPath() + "\\MobileDevice.dll")) {

                WriteLog($"Apple Mobile Device Support and Apple Application Support are installed.");

                return true;
            }

            WriteLog($"Apple Mobile device integrity check failed.");

            return false;
        }

        static bool CheckIfMobileDeviceInstalledIsLatestAvailable(string msPackageFullName)
        {
            try {
                if (msPackageFullName == "") return false;
                var arr = msPackageFullName.Split('_');
                // A moniker without an underscore leaves arr with one element, and the method
                // returns false.
                if (arr.Length > 1) {
                    var packageName = arr[0];
                    var packageVersion = Version.Parse(arr[1]);

                    var info = GetCurrentMobileDevicePackageInfo();
                    if (info?.Item1 != null && info?.Item2 != null) {
                        var recommendedPackageName = info.Item1;
                        var recommendedPackageVersion = info.Item2;
                        if (recommendedPackageName == packageName && recommendedPackageVersion >= packageVersion) {
                            return true;
                        }
                    }
                }
            } catch (Exception) { }
            return false;
        }

        /// <summary>
        /// Compares the plist entry against version.xml, and also requires an intact Current
        /// folder. The plist prefix only has to start with the saved name, e.g. 'Name_' against
        /// 'Name'. An empty prefix skips the version test and relies on Current alone.
        /// </summary>
        static bool CheckIfMobileDeviceInstalledIsEqualOrAboveTheOneRecommended(string recommendedPackageNamePrefix, string recommendedPackageVersion)
        {
            try {
                if (recommendedPackageNamePrefix == "" && CheckMobileDeviceIntegrity(CydaTraMobileDeviceDriversCurrentPath())) {
                    return true;
                }

                var info = GetCurrentMobileDevicePackageInfo();
                if (info?.Item1 != null && info?.Item2 != null) {
                    var currentPackageName = info.Item1;
                    var currentPackageVersion = info.Item2;
                    // Version.Parse throws on an empty or malformed plist version, which ends in
                    // the catch with false.
                    if (recommendedPackageNamePrefix.StartsWith(currentPackageName) && currentPackageVersion >= Version.Parse(recommendedPackageVersion) &&
                        CheckMobileDeviceIntegrity(CydaTraMobileDeviceDriversCurrentPath())) {
                        return true;
                    }
                }
            } catch (Exception) { }
            return false;
        }

        /// <summary>
        /// Runs pnputil first without arguments and looks for '/enum-classes' in its help text to
        /// tell which command syntax is available. It then lists drivers in that syntax and
        /// searches the output for the USB driver. Returns true only on a text match; otherwise it
        /// logs stderr if there was any.
        /// </summary>
        public static bool CheckIfAppleDriversAreInstalled()
        {
            WriteLog($"Checking Apple Drivers");

            Process p = Process.Start(new ProcessStartInfo {
                FileName = Environment.SystemDirectory + "\\pnputil.exe",
                WindowStyle = ProcessWindowStyle.Hidden, UseShellExecute = false,
                RedirectStandardOutput = true, RedirectStandardError = true, CreateNoWindow = true
            });
            var output = p.StandardOutput.ReadToEnd();
            var error = p.StandardError.ReadToEnd();
            p.WaitForExit();

            // Non-empty stderr from the probe also sends control to the legacy branch.
            if (string.IsNullOrEmpty(error) && output.Contains("/enum-classes")) {

                // Windows 8 or newer
                p = Process.Start(new ProcessStartInfo {
                    FileName = Environment.SystemDirectory + "\\pnputil.exe",
                    Arguments = "/enum-drivers /class USB",
                    WindowStyle = ProcessWindowStyle.Hidden, UseShellExecute = false,
                    RedirectStandardOutput = true, RedirectStandardError = true, CreateNoWindow = true
                });
                output = p.StandardOutput.ReadToEnd();
                error = p.StandardError.ReadToEnd();
                p.WaitForExit();
                if (output.Contains("usbaapl")) {
                    WriteLog($"Apple Drivers installed.");
                    return true;
                }
            }
            else {

                // Below of Windows 8
                p = Process.Start(new ProcessStartInfo {
                    FileName = Environment.SystemDirectory + "\\pnputil.exe",
                    Arguments = "-e",
                    WindowStyle = ProcessWindowStyle.Hidden, UseShellExecute = false,
                    RedirectStandardOutput = true, RedirectStandardError = true, CreateNoWindow = true
                });
                output = p.StandardOutput.ReadToEnd();
                error = p.StandardError.ReadToEnd();
                p.WaitForExit();
                // Legacy output must contain both the vendor string and the USB controller class
                // name.
                if (output.Contains("Apple, Inc.") && output.Contains("Universal Serial Bus controllers")) {
                    WriteLog($"Apple Drivers installed.");
                    return true;
                }
            }

            if (!string.IsNullOrEmpty(error)) {
                WriteLog($"Apple Drivers check failed: {error}");
            } else {
                WriteLog($"Apple Drivers are not installed.");
            }

            return false;
        }

        /// <summary>
        /// Skips everything when the drivers are already reported as installed. Temp may have been
        /// deleted by ExtractMobileDevicePackages, so it is recreated before the download.
        /// </summary>
        public async Task<bool> DownloadAndInstallAppleDriversPackage()
        {
            if (CheckIfAppleDriversAreInstalled()) return true;

            if (!Directory.Exists(CydaTraMobileDeviceTempPath())) {
                Directory.CreateDirectory(CydaTraMobileDeviceTempPath());
                SetDefaultAccessControlForPath(CydaTraMobileDeviceTempPath());
            }

            _mainWindow.SetTitleAndMessage(DevKit.L10N.Localized.String("DownloadingAppleDrivers", null), DevKit.L10N.Localized.String("PleaseWait", null));
            _mainWindow.SetProgressBarIndeterminate(true);

            if (!await DownloadPackage(AppleDriversPackageUri, CydaTraAppleDriversPackagePath())) return false;

            return InstallAppleDrivers();
        }

        /// <summary>
        /// Installs from AppleDrivers.zip in Temp, if that file is present. It unzips into
        /// Temp\Extracted and runs pnputil -i -a on the USB driver INF, then on the network driver
        /// INF. Success is decided by re-running CheckIfAppleDriversAreInstalled, not by exit
        /// codes.
        /// </summary>
        public bool InstallAppleDrivers()
        {
            _mainWindow.SetTitleAndMessage(DevKit.L10N.Localized.String("InstallingAppleDrivers", null), DevKit.L10N.Localized.String("PleaseWait", null));
            _mainWindow.SetProgressBarIndeterminate(true);

            WriteLog($"Installing Apple Drivers");

            try {
                if (File.Exists(CydaTraAppleDriversPackagePath())) {

                    Directory.CreateDirectory(CydaTraMobileDeviceTempExtractionPath());
                    ZipFile.ExtractToDirectory(CydaTraAppleDriversPackagePath(), CydaTraMobileDeviceTempExtractionPath());
                    // Redirection needs UseShellExecute off, and "runas" elevates only through the shell.
                    var elevated = IsRunningAsAdministrator();

                    var p = Process.Start(new ProcessStartInfo {
                        FileName = Environment.SystemDirectory + "\\pnputil.exe",
                        Arguments = "-i -a \"" + (CydaTraMobileDeviceTempExtractionPath() + "\\AppleDrivers" + ((Environment.Is64BitOperatingSystem) ? "64" : "32") + "\\Drivers\\usbaapl" + ((Environment.Is64BitOperatingSystem) ? "64" : "") + ".inf") + "\"",
                        WindowStyle = ProcessWindowStyle.Hidden, UseShellExecute = !elevated,
                        RedirectStandardOutput = elevated, RedirectStandardError = elevated, CreateNoWindow = true,
                        Verb = "runas"
                    });
                    // Without elevation nothing is redirected, so error stays empty and only the
                    // final driver check can report a failure.
                    var output = elevated ? p.StandardOutput.ReadToEnd() : "";
                    var error = elevated ? p.StandardError.ReadToEnd() : "";
                    p.WaitForExit();

                    // A USB driver error stops the install here; a network driver error at the
                    // next step is only logged.
                    if (!string.IsNullOrEmpty(error)) {
                        WriteLog($"Apple Drivers installation failed: {error}");
                        return false;
                    }

                    p = Process.Start(new ProcessStartInfo {
                        FileName = Environment.SystemDirectory + "\\pnputil.exe",
                        Arguments = "-i -a \"" + (CydaTraMobileDeviceTempExtractionPath() + "\\AppleDrivers" + ((Environment.Is64BitOperatingSystem) ? "64" : "32") + "\\NetDrivers\\netaapl" + ((Environment.Is64BitOperatingSystem) ? "64" : "") + ".inf") + "\"",
                        WindowStyle = ProcessWindowStyle.Hidden, UseShellExecute = !elevated,
                        RedirectStandardOutput = elevated, RedirectStandardError = elevated, CreateNoWindow = true,
                        Verb = "runas"
                    });
                    output = elevated ? p.StandardOutput.ReadToEnd() : "";
                    error = elevated ? p.StandardError.ReadToEnd() : "";
                    p.WaitForExit();

                    if (!string.IsNullOrEmpty(error)) {
                        WriteLog($"Apple NetDrivers installation failed: {error}");
                    }

                    // Deletes all of Temp, including the archives of other steps; the Bonjour and
                    // iPod steps recreate it.
                    DeleteDirectory(CydaTraMobileDeviceTempPath());
                }

                if (CheckIfAppleDriversAreInstalled()) {

                    WriteLog($"Apple Drivers have been installed successfuly.");

                    return true;
                }
            }
            catch (Exception ex) {
                var msg = $"Installing Apple Drivers failed: {ex.Message}";
                _mainWindow.SetMessage(msg);
                _mainWindow.SetProgressBarIndeterminate(false);

                WriteLog(msg);
            }

            return false;
        }

        /// <summary>
        /// Counts as installed only when both checked files exist under Program Files.
        /// </summary>
        public bool CheckIfBonjourServiceIsInstalled()
        {
            var bonjourPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "\\Bonjour" + "\\mDNSResponder.exe";
            var isInstalled = File.Exists(IPodServicePath()) && File.Exists(bonjourPath);
            if (isInstalled) WriteLog($"Bonjour Service is installed.");
            return isInstalled;
        }

        /// <summary>
        /// Same shape as the driver step: skip if already present, ensure Temp exists, download the
        /// installer chosen by OS bitness, then run it.
        /// </summary>
        public async Task<bool> DownloadAndInstallBonjourServicePackage()
        {
            if (CheckIfBonjourServiceIsInstalled()) return true;

            if (!Directory.Exists(CydaTraMobileDeviceTempPath())) {
                Directory.CreateDirectory(CydaTraMobileDeviceTempPath());
                SetDefaultAccessControlForPath(CydaTraMobileDeviceTempPath());
            }

            _mainWindow.SetTitleAndMessage(DevKit.L10N.Localized.String("DownloadingAppleBonjourService", null), DevKit.L10N.Localized.String("PleaseWait", null));
            _mainWindow.SetProgressBarIndeterminate(true);

            WriteLog($"Downloading Bonjour Service");

            if (!await DownloadPackage(BonjourPackageUri, CydaTraBonjourPackagePath())) return false;

            return InstallBonjourPackage();
        }

        /// <summary>
        /// Runs msiexec quietly with elevation through the shell and waits for it to finish.
        /// Success is judged afterwards by CheckIfBonjourServiceIsInstalled, so a missing MSI file
        /// simply leads to that check.
        /// </summary>
        public bool InstallBonjourPackage()
        {
            _mainWindow.SetTitleAndMessage(DevKit.L10N.Localized.String("InstallingAppleBonjourService", null), DevKit.L10N.Localized.String("PleaseWait", null));
            _mainWindow.SetProgressBarIndeterminate(true);

            WriteLog($"Installing Bonjour Service");

            try {
                if (File.Exists(CydaTraBonjourPackagePath())) {

                    Process p = Process.Start(new ProcessStartInfo {
                        FileName = Environment.SystemDirectory + "\\msiexec.exe",
                        Arguments = "/i " + CydaTraBonjourPackagePath() + " /quiet /qn /norestart",
                        WindowStyle = ProcessWindowStyle.Hidden, UseShellExecute = true,
                        Verb = "runas"
                    });
                    p.WaitForExit();
                }

                if (CheckIfBonjourServiceIsInstalled()) {

                    return true;
                }

            } catch (Exception ex) {

                var msg = $"Installing Apple Bonjour Service components failed: {ex.Message}";
                _mainWindow.SetMessage(msg);
                _mainWindow.SetProgressBarIndeterminate(false);

                WriteLog(msg);
            }

            return false;
        }

        /// <summary>
        /// Shared by both service checks.
        /// </summary>
        public static string IPodServicePath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "\\iPod" + "\\bin" + "\\iPodService.exe";
        }

        /// <summary>
        /// Requires both the service executable and its extension DLL.
        /// </summary>
        public static bool CheckIfIPodServiceIsInstalled()
        {
            var iPodExtPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "\\iPod" + "\\bin" + "\\iPodUpdaterExt.dll";
            var isInstalled = File.Exists(IPodServicePath()) && File.Exists(iPodExtPath);
            if (isInstalled) WriteLog($"iPod Service is installed.");
            return isInstalled;
        }

        /// <summary>
        /// Finds the installer URL in a remote plist: the value after the iPodSupportV2 key, then
        /// the dict after 'Windows' (32-bit OS) or 'Windows-x64' (64-bit OS), then the string after
        /// ExecutableURL. Each missing piece ends with a message and false. Returns true at once if
        /// already installed, and false without downloading when IsLowerThanWindows10 says so.
        /// </summary>
        public async Task<bool> DownloadAndInstalliPodServicePackage()
        {
            _mainWindow.SetTitleAndMessage(DevKit.L10N.Localized.String("LookingForLatestAppleiPodService", null), DevKit.L10N.Localized.String("PleaseWait", null));
            _mainWindow.SetProgressBarIndeterminate(true);

            WriteLog($"Downloading îPod Service");

            string uri = "";

            try {

                if (CheckIfIPodServiceIsInstalled()) return true;
                if (IsLowerThanWindows10()) {
                    _mainWindow.SetMessage(DevKit.L10N.Localized.String("AppleiPodServiceComponentsCannotBeInstalledOnOldWindowsVersions", null));
                    WriteLog($"Apple iPod services cannot be installed on old Windows versions.");
                    return false;
                }

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load("https://s.mzstatic.com/version"); //Plist on Apple Servers

                // Get the root element.
                var root = xmlDoc.DocumentElement;
                if (root == null) {

                    var msg = $"Apple iPod Service components not found: root element was not found.";
                    _mainWindow.SetMessage(msg);

                    WriteLog(msg);

                    return false;
                }

                // NextSibling reaches the value element because XmlDocument drops insignificant
                // whitespace by default, so in a plist each key's value is its next sibling.
                var iPodSupportV2Key = root.SelectSingleNode("//key[.='iPodSupportV2']");
                var iPodSupportV2Element = iPodSupportV2Key?.NextSibling;
                if (iPodSupportV2Element == null) {

                    var msg = $"Apple iPod Service components not found: iPodSupportV2 dictionary was not found.";
                    _mainWindow.SetMessage(msg);

                    WriteLog(msg);

                    return false;
                }
                XmlNode sysInfoKey = null;
                // Only direct key children are searched, and the first key that matches the OS
                // bitness wins.
                foreach (XmlNode childNode in iPodSupportV2Element.SelectNodes("key")) {
                    if (!Environment.Is64BitOperatingSystem && childNode.InnerText == "Windows") {
                        sysInfoKey = childNode.NextSibling;
                        break;
                    }
                    if (Environment.Is64BitOperatingSystem && childNode.InnerText == "Windows-x64") {
                        sysInfoKey = childNode.NextSibling;
                        break;
                    }
                }

                if (sysInfoKey == null) {

                    var msg = $"Apple iPod Service components not found: version dictionary was not found.";
                    _mainWindow.SetMessage(msg);

                    WriteLog(msg);

                    return false;
                }
                XmlNode urlElement = null;
                foreach (XmlNode childNode in sysInfoKey.SelectNodes("key")) {
                    if (childNode.InnerText == "ExecutableURL") {
                        urlElement = childNode.NextSibling;
                        break;
                    }
                }
                // urlElement stays null when no ExecutableURL key exists, which leaves uri empty
                // for the check below.
                if (urlElement != null) uri = urlElement.InnerText;

                if (string.IsNullOrEmpty(uri)) {

                    var msg = $"Apple iPod Service components not found: package url was not found.";
                    _mainWindow.SetMessage(msg);

                    WriteLog(msg);

                    return false;
                }

            } catch (Exception ex) {

                var msg = $"Apple iPod Service components not found:" + ex.Message;
                _mainWindow.SetMessage(msg);
                _mainWindow.SetProgressBarIndeterminate(false);

                WriteLog(msg);

                return false;
            }

            if (!Directory.Exists(CydaTraMobileDeviceTempPath())) {
                Directory.CreateDirectory(CydaTraMobileDeviceTempPath());
                SetDefaultAccessControlForPath(CydaTraMobileDeviceTempPath());
            }

            _mainWindow.SetTitleAndMessage(DevKit.L10N.Localized.String("DownloadingAppleiPodService", null), DevKit.L10N.Localized.String("PleaseWait", null));
            _mainWindow.SetProgressBarIndeterminate(false);

            if (!await DownloadPackage(uri, CydaTraiPodServicePackagePath())) return false;

            return InstalliPodPackage();
        }

        public bool InstalliPodPackage()
        {
            _mainWindow.SetTitleAndMessage(DevKit.L10N.Localized.String("InstallingAppleiPodService", null), DevKit.L10N.Localized.String("PleaseWait", null));
            _mainWindow.SetProgressBarIndeterminate(true);

            WriteLog($"Installing iPod Service");

            try {
                if (File.Exists(CydaTraiPodServicePackagePath())) {

                    // Runs the downloaded setup with quiet switches and waits for it; the outcome
                    // is judged by CheckIfIPodServiceIsInstalled.
                    Process p = Process.Start(new ProcessStartInfo {
                        FileName = CydaTraiPodServicePackagePath(),
                        Arguments = "/quiet /qn /norestart",
                        WindowStyle = ProcessWindowStyle.Hidden,
                        Verb = "runas"
                    });
                    p.WaitForExit();
                }

                if (CheckIfIPodServiceIsInstalled()) {

                    return true;
                }

            } catch (Exception ex) {

                var msg = $"Installing Apple iPod Service components failed: {ex.Message}";
                _mainWindow.SetMessage(msg);
                _mainWindow.SetProgressBarIndeterminate(false);

                WriteLog(msg);
            }

            return false;
        }

        /// <summary>
        /// Reads the remote versions plist: the mobiledevice_windows key, then the '64-bit' or
        /// '32-bit' key by process bitness, then the dict after it, whose key/value pairs fill the
        /// struct. Unknown keys are ignored. A missing level or an exception is reported to the
        /// window but not thrown.
        /// </summary>
        MSPackage GetLatestMobileDeviceVersionInfo()
        {
            MSPackage msPackage = new MSPackage();

            WriteLog($"Get latest Mobile Device Info");

            try {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load("https://downloads.vendor.example/versions.plist");

                // Get the root element.
                var root = xmlDoc.DocumentElement;
                if (root == null) {

                    var msg = $"cydaTra versions.plist: root element was not found.";
                    _mainWindow.SetMessage(msg);

                    WriteLog(msg);
                }
                else {

                    var mobiledeviceWindowsKey = root.SelectSingleNode("//key[.='mobiledevice_windows']");
                    if (mobiledeviceWindowsKey == null) {
                        var msg = $"cydaTra versions.plist: mobiledevice_window key is missing.";
                        _mainWindow.SetMessage(msg);
                        WriteLog(msg);
                    }
                    else {

                        // following-sibling::*[1] selects the element right after the
                        // mobiledevice_windows key, which is its value dict, and then the arch key
                        // inside it.
                        var platformKey = mobiledeviceWindowsKey.SelectSingleNode("following-sibling::*[1]/key[.='" + ((Environment.Is64BitProcess) ? "64-bit" : "32-bit") + "']");
                        if (platformKey == null) {
                            var msg = $"cydaTra versions.plist: platfrom arch is missing.";
                            _mainWindow.SetMessage(msg);
                            WriteLog(msg);
                        }
                        else {

                            var properties = platformKey.NextSibling;
                            if (properties == null) {
                                var msg = $"cydaTra versions.plist: platform arch properties are missing.";
                                _mainWindow.SetMessage(msg);
                                WriteLog(msg);
                            }
                            else {

                                // Each key's value is read from its next sibling; a key with no
                                // sibling leaves the field null.
                                foreach (XmlNode childNode in properties.SelectNodes("key")) {
                                    if (childNode.InnerText == "store_id") {
                                        msPackage.packageStoreID = childNode.NextSibling?.InnerText;
                                    }
                                    else if (childNode.InnerText == "package_name_prefix") {
                                        msPackage.packageNamePrefix = childNode.NextSibling?.InnerText;
                                    }
                                    else if (childNode.InnerText == "package_name_suffix") {
                                        msPackage.packageNameSuffix = childNode.NextSibling?.InnerText;
                                    }
                                    else if (childNode.InnerText == "version") {
                                        msPackage.packageVersion = childNode.NextSibling?.InnerText;
                                    }
                                    else if (childNode.InnerText == "sub_package_name_prefix") {
                                        msPackage.subPackageNamePrefix = childNode.NextSibling?.InnerText;
                                    }
                                    else if (childNode.InnerText == "sub_package_name_suffix") {
                                        msPackage.subPackageNameSuffix = childNode.NextSibling?.InnerText;
                                    }
                                    else if (childNode.InnerText == "dep_package_name_prefix") {
                                        msPackage.depPackageNamePrefix = childNode.NextSibling?.InnerText;
                                    }
                                    else if (childNode.InnerText == "dep_package_name_infix") {
                                        msPackage.depPackageNameInfix = childNode.NextSibling?.InnerText;
                                    }
                                }

                                // Reported here, but the fallback below still replaces these
                                // values.
                                if (string.IsNullOrEmpty(msPackage.packageStoreID) || string.IsNullOrEmpty(msPackage.packageNamePrefix)) {
                                    var msg = $"cydaTra versions.plist: missing properties";
                                    _mainWindow.SetMessage(msg);
                                    WriteLog(msg);
                                }
                            }
                        }
                    }
                }

            } catch (Exception ex) {

                var msg = $"cydaTra versions.plist: error {ex.Message}";
                _mainWindow.SetMessage(msg);
                _mainWindow.SetProgressBarIndeterminate(false);

                WriteLog(msg);
            }

            // All fields are replaced together, so values from a partly read plist are never mixed
            // with constants.
            if (string.IsNullOrEmpty(msPackage.packageStoreID) || string.IsNullOrEmpty(msPackage.packageNamePrefix)) {
                msPackage.packageStoreID = PackageStoreID;
                msPackage.packageNamePrefix = PackageNamePrefix;
                msPackage.packageNameSuffix = PackageNameSuffix;
                msPackage.packageVersion = PackageVersion;
                msPackage.subPackageNamePrefix = SubPackageNamePrefix;
                msPackage.subPackageNameSuffix = SubPackageNameSuffix;

                msPackage.depPackageNamePrefix = DepPackageNamePrefix;
                msPackage.depPackageNameInfix = DepPackageNameInfix;
            }

            return msPackage;
        }

        /// <summary>
        /// Reads the version.xml written by SaveMobileDevicePackageInfo. Returns null when the file
        /// is missing, has no Package element, or has absent or unparsable Name or Version (caught
        /// as exceptions); callers treat null as nothing installed.
        /// </summary>
        static Tuple<string, Version> GetCurrentMobileDevicePackageInfo()
        {
            try {
                if (!File.Exists(CydaTraMobileDeviceVersionPath())) {
                    WriteLog($"No existing mobile device package version.");
                    return null;
                }

                var xmlDoc = new XmlDocument();
                xmlDoc.Load(CydaTraMobileDeviceVersionPath());
                XmlNodeList xmlnode = xmlDoc.GetElementsByTagName("Package");
                // Only the first Package element is read.
                if (xmlnode.Count > 0) {
                    XmlNode xmlPackage = xmlnode.Item(0);
                    XmlNode xmlName = xmlPackage.SelectSingleNode("Name");
                    XmlNode xmlVersion = xmlPackage.SelectSingleNode("Version");
                    var name = xmlName.InnerText;
                    var version = Version.Parse(xmlVersion.InnerText);

                    WriteLog($"Current version:" + name + " - " + version);

                    return new Tuple<string, Version>(name, version);
                }

            } catch (Exception ex) {
                WriteLog($"Get current mobile device version failed: {ex.Message}");
            }

            return null;
        }

        /// <summary>
        /// Writes Package/Name/Version from msPackageFullName. When that name is null or has fewer
        /// than two underscore parts, nothing is written and the previous file stays. Errors are
        /// only logged.
        /// </summary>
        void SaveMobileDevicePackageInfo()
        {
            try {

                var fullPackageName = msPackageFullName?.Split('_') ?? Array.Empty<string>();
                if (fullPackageName.Length > 1) {
                    var packageName = fullPackageName[0];
                    var packageVersion = fullPackageName[1];

                    var xmlDoc = new XmlDocument();
                    XmlNode Package = xmlDoc.AppendChild(xmlDoc.CreateElement("Package"));
                    Package.AppendChild(xmlDoc.CreateElement("Name")).InnerText = packageName;
                    Package.AppendChild(xmlDoc.CreateElement("Version")).InnerText = packageVersion;

                    xmlDoc.Save(CydaTraMobileDeviceVersionPath());
                }

            } catch (Exception ex) {
                WriteLog($"Saving mobile device package info failed: {ex.Message}");
            }
        }

        /// <summary>
        /// Returns true if either of two well-known sites can be opened. The second is tried only
        /// after a WebException from the first; other exception types propagate to the caller.
        /// </summary>
        bool CheckInternetConnection()
        {
            try {
                using (var client = new WebClient()) {
                    using (client.OpenRead("https://www.google.com")) {
                        return true;
                    }
                }
            }
            catch (WebException) {
                try {
                    using (var client = new WebClient()) {
                        using (client.OpenRead("https://www.microsoft.com")) {
                            return true;
                        }
                    }
                }
                catch (WebException) {
                    return false;
                }
            }
        }

        /// <summary>
        /// Downloads to filePath, wiring the window's progress and completion handlers to this
        /// client only. Returns false and reports the URL, the target and the error on any failure,
        /// including an invalid URL passed to new Uri.
        /// </summary>
        async Task<bool> DownloadPackage(string url, string filePath)
        {
            try {

                WriteLog("Download package: " + url + " to " + filePath);

                using (var client = new WebClient()) {
                    client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(_mainWindow.WebClientDownloadProgressChanged);
                    client.DownloadFileCompleted += new AsyncCompletedEventHandler(_mainWindow.WebClientDownloadFileCompleted);
                    await client.DownloadFileTaskAsync(new Uri(url), filePath);
                };

                return true;

            } catch (Exception ex) {

                var msg = "Download failed:" + "\n" + "URL: " + url + "\n" + "Local file: " + filePath + "\n" + "Error: " + ex.Message;
                _mainWindow.SetMessage(msg);
                _mainWindow.SetProgressBarIndeterminate(false);

                WriteLog(msg);

                return false;
            }
        }

        /// <summary>
        /// Recursive copy: first creates every source subfolder under the target, then copies all
        /// files with overwrite. Destination paths come from replacing sourcePath with targetPath,
        /// e.g. Src\a\b.dll becomes Dst\a\b.dll. Each created item gets the access rule from
        /// SetDefaultAccessControlForPath.
        /// </summary>
        static void CopyDirectory(string sourcePath, string targetPath)
        {
            if (!Directory.Exists(targetPath)) {
                Directory.CreateDirectory(targetPath);
                SetDefaultAccessControlForPath(targetPath);
            }

            //Now Create all of the directories
            foreach (string dirPath in Directory.GetDirectories(sourcePath, "*", SearchOption.AllDirectories)) {
                // Subfolders are created, even empty ones, before any file copy needs them.
                string dest = dirPath.Replace(sourcePath, targetPath);
                Directory.CreateDirectory(dest);
                SetDefaultAccessControlForPath(dest);
            }

            //Copy all the files & Replaces any files with the same name
            foreach (string newPath in Directory.GetFiles(sourcePath, "*.*", SearchOption.AllDirectories)) {
                string dest = newPath.Replace(sourcePath, targetPath);
                File.Copy(newPath, dest, true);
                SetDefaultAccessControlForPath(dest);
            }
        }

        /// <summary>
        /// Recursive delete. When elevated, it first resets attributes and access on each file so
        /// read-only entries can be removed. It then deletes subfolders depth first and finally the
        /// now empty folder. Throws if path does not exist, so callers check Directory.Exists or
        /// guarantee the folder is there.
        /// </summary>
        static void DeleteDirectory(string path)
        {
            string[] files = Directory.GetFiles(path);
            string[] dirs = Directory.GetDirectories(path);

            foreach (string file in files) {
                SetDefaultAccessControlForPath(file) ;
                File.Delete(file);
            }

            foreach (string dir in dirs) {
                DeleteDirectory(dir);
            }

            SetDefaultAccessControlForPath(path);
            // A non-recursive delete is enough because the contents were removed above.
            Directory.Delete(path, false);
        }

        /// <summary>
        /// Does nothing unless elevated, and grants the current user full control. For a folder,
        /// SetAccessRule replaces that user's existing allow rules. For a file, attributes are
        /// first reset to Normal, clearing read-only, and AddAccessRule adds to the existing rules.
        /// Failures are logged, never thrown.
        /// </summary>
        static void SetDefaultAccessControlForPath(string path)
        {
            if (!IsRunningAsAdministrator()) return;
            try {
                if (Directory.Exists(path)) {
                    var dSecurity = Directory.GetAccessControl(path);

                    FileSystemAccessRule fsAccessRule = new FileSystemAccessRule(
                        WindowsIdentity.GetCurrent().User,
                        FileSystemRights.FullControl,
                        AccessControlType.Allow);

                    dSecurity.SetAccessRule(fsAccessRule);
                    Directory.SetAccessControl(path, dSecurity);
                }
                else if (File.Exists(path)) {
                    File.SetAttributes(path, FileAttributes.Normal);
                    var fSecurity = File.GetAccessControl(path);

                    FileSystemAccessRule fsAccessRule = new FileSystemAccessRule(
                        WindowsIdentity.GetCurrent().User,
                        FileSystemRights.FullControl,
                        AccessControlType.Allow);

                    fSecurity.AddAccessRule(fsAccessRule);
                    File.SetAccessControl(path, fSecurity);
                }
            } catch (Exception) {
                WriteLog($"Set default access control for path failed: {path}");
            }
        }

        /// <summary>
        /// Formats a byte count with one decimal and a binary unit. Example: 1536 has a base-1024
        /// log of about 1.06, so place is 1 and the value 1.5, giving '1.5KB'; -2048 gives '-2KB'.
        /// Zero is handled first because Math.Log(0) is negative infinity.
        /// </summary>
        public static string BytesToString(long byteCount)
        {
            string[] suf = { "B", "KB", "MB", "GB", "TB", "PB", "EB" }; //Longs run out around EB
            if (byteCount == 0)
                return "0" + suf[0];
            long bytes = Math.Abs(byteCount);
            // Example: 5,000,000 bytes gives place 2 and 4.768, rounded to '4.8MB'.
            int place = Convert.ToInt32(Math.Floor(Math.Log(bytes, 1024)));
            double num = Math.Round(bytes / Math.Pow(1024, place), 1);
            return (Math.Sign(byteCount) * num).ToString() + suf[place];
        }

        /// <summary>
        /// Only product names beginning with 'Windows 8' or 'Windows 7' count as lower; anything
        /// else, including a missing registry key, returns false.
        /// </summary>
        static bool IsLowerThanWindows10()
        {
            try {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion")) {
                    string productName = key.GetValue("ProductName") as string ?? "";
                    return (productName.StartsWith("Windows 8") || productName.StartsWith("Windows 7"));
                }
            }
            catch (Exception) { }
            return false;
        }

        /// <summary>
        /// Clears any previous Temp, then ensures that the root folder, Temp, Staged,
        /// Temp\Extracted and Temp\MobileDevice exist. Returns false with a message if any step
        /// throws, and InstallAppleComponents then does nothing further in that branch.
        /// </summary>
        private bool PrepareFolders()
        {
            try {
                if (Directory.Exists(CydaTraMobileDeviceTempPath())) {
                    DeleteDirectory(CydaTraMobileDeviceTempPath());
                }
                if (!Directory.Exists(CydaTraMobileDevicePath())) {
                    Directory.CreateDirectory(CydaTraMobileDevicePath());
                    SetDefaultAccessControlForPath(CydaTraMobileDevicePath());
                }
                if (!Directory.Exists(CydaTraMobileDeviceTempPath())) {
                    Directory.CreateDirectory(CydaTraMobileDeviceTempPath());
                    SetDefaultAccessControlForPath(CydaTraMobileDeviceTempPath());
                }
                if (!Directory.Exists(CydaTraMobileDeviceDriversStagedPath())) {
                    Directory.CreateDirectory(CydaTraMobileDeviceDriversStagedPath());
                    SetDefaultAccessControlForPath(CydaTraMobileDeviceDriversStagedPath());
                }
                if (!Directory.Exists(CydaTraMobileDeviceTempExtractionPath())) {
                    Directory.CreateDirectory(CydaTraMobileDeviceTempExtractionPath());
                    SetDefaultAccessControlForPath(CydaTraMobileDeviceTempExtractionPath());
                }
                if (!Directory.Exists(CydaTraMobileDeviceTempMobileDevicePath())) {
                    Directory.CreateDirectory(CydaTraMobileDeviceTempMobileDevicePath());
                    SetDefaultAccessControlForPath(CydaTraMobileDeviceTempMobileDevicePath());
                }

                return true;

            } catch (Exception ex) {
                var msg = $"Preparing folders for Apple Drivers failed: {ex.Message}";
                _mainWindow.SetMessage(msg);
                _mainWindow.SetProgressBarIndeterminate(false);

                WriteLog(msg);

                return false;
            }
        }

        /// <summary>
        /// Tests whether the current token is in the Administrators role; under UAC, an unelevated
        /// admin reports false. Any error counts as not elevated.
        /// </summary>
        public static bool IsRunningAsAdministrator()
        {
            try {
                WindowsIdentity currentIdentity = WindowsIdentity.GetCurrent();
                WindowsPrincipal principal = new WindowsPrincipal(currentIdentity);
                return principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch (Exception ex) {
                WriteLog($"Check to know if app is runnign as administrator failed:{ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Root of all working files, in the common application data folder; Temp, Staged, Current,
        /// log.txt and version.xml sit beneath it.
        /// </summary>
        static string CydaTraMobileDevicePath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + $"\\PrivaZa{Path.DirectorySeparatorChar}cydaTra{Path.DirectorySeparatorChar}MobileDevice";
        }

        /// <summary>
        /// Scratch area for downloads and extraction, deleted at several points and recreated on
        /// demand.
        /// </summary>
        static string CydaTraMobileDeviceTempPath()
        {
            return CydaTraMobileDevicePath() + "\\Temp";
        }

        static string CydaTraMobileDeviceLogPath()
        {
            return CydaTraMobileDevicePath() + "\\log.txt";
        }

        static string CydaTraMobileDeviceTempExtractionPath()
        {
            return CydaTraMobileDeviceTempPath() + "\\Extracted";
        }

        static string CydaTraMobileDeviceTempMobileDevicePath()
        {
            return CydaTraMobileDeviceTempPath() + "\\MobileDevice";
        }

        /// <summary>
        /// Staged receives new files from ExtractMobileDevicePackages, while Current is only read
        /// in this class.
        /// </summary>
        static string CydaTraMobileDeviceDriversStagedPath()
        {
            return CydaTraMobileDevicePath() + "\\Staged";
        }

        static string CydaTraMobileDeviceDriversCurrentPath()
        {
            return CydaTraMobileDevicePath() + "\\Current";
        }

        static string CydaTraMobileDevicePackagePath()
        {
            return CydaTraMobileDeviceTempPath() + "\\MobileDevice.zip";
        }

        static string CydaTraAppleDriversPackagePath()
        {
            return CydaTraMobileDeviceTempPath() + "\\AppleDrivers.zip";
        }

        static string CydaTraiPodServicePackagePath()
        {
            return CydaTraMobileDeviceTempPath() + "\\iPodSupportSetup.exe";
        }

        static string CydaTraBonjourPackagePath()
        {
            return CydaTraMobileDeviceTempPath() + "\\Bonjour.msi";
        }

        static string CydaTraMobileDeviceDepPackagePath()
        {
            return CydaTraMobileDeviceTempPath() + "\\Dependencies.zip";
        }

        static string CydaTraMobileDeviceVersionPath()
        {
            return CydaTraMobileDevicePath() + "\\version.xml";
        }

        /// <summary>
        /// Older location checked for a reusable file set; InstallAppleComponents either migrates
        /// it into Staged or removes it.
        /// </summary>
        static string CydaTraOldAppleDriversPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + $"\\PrivaZa{Path.DirectorySeparatorChar}cydaTra{Path.DirectorySeparatorChar}AppleDrivers";
        }

        /// <summary>
        /// System-wide installation folder under Common Program Files, used by
        /// CheckAppleMobileDeviceIntegrity.
        /// </summary>
        static string AppleMobileDeviceSupportPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles) + $"\\Apple{Path.DirectorySeparatorChar}Mobile Device Support";
        }

        static string AppleApplicationSupportPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles) + $"\\Apple{Path.DirectorySeparatorChar}Apple Application Support";
        }

        /// <summary>
        /// Resolves the folder of the running assembly from its unescaped CodeBase URI and appends
        /// the app's executable name.
        /// </summary>
        private static string CydaTraPath()
        {
            UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
            string path = Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
            return path + Path.DirectorySeparatorChar + "cydaTra.exe";
        }

        private static string CydaTraMiniPath()
        {
            UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
            string path = Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
            return path + Path.DirectorySeparatorChar + "cydaTra Mini.exe";
        }

        /// <summary>
        /// Starts the app from the folder beside this assembly.
        /// </summary>
        public static void LaunchcydaTra()
        {
            Process.Start(CydaTraPath());
        }

        public static void LaunchcydaTraMini()
        {
            Process.Start(CydaTraMiniPath());
        }

        /// <summary>
        /// Static so that the static checks can log. Ensures the root folder exists, echoes the
        /// text to the console and appends one line to log.txt, opening and closing the file on
        /// each call. Any error is swallowed, so logging never interrupts the install.
        /// </summary>
        public static void WriteLog(string text)
        {
            try {
                if (!Directory.Exists(CydaTraMobileDevicePath())) Directory.CreateDirectory(CydaTraMobileDevicePath());

                Console.WriteLine(text);
                FileInfo logFile = new FileInfo(CydaTraMobileDeviceLogPath());
                FileStream fileStream;
                if (!logFile.Exists) {
                    fileStream = logFile.Create();
                }
                else {
                    fileStream = new FileStream(CydaTraMobileDeviceLogPath(), FileMode.Append);
                }
                StreamWriter log = new StreamWriter(fileStream);
                log.WriteLine(text);
                log.Close();
            }
            catch {}
        }
    }
}
