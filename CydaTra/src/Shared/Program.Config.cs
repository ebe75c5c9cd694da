/*
 * Builds the toolkit's global configuration for one of three run modes from saved user settings,
 * the current culture and per-user application-data folders. It registers a directory-size
 * callback and an image-resize callback. It fills folder paths, identity, export and quit options
 * on the shared Config instance, points the process temp variables at a mode-specific folder, and
 * finally loads the emoji list. Program.Main calls it first, before handing its arguments to the
 * toolkit. Order matters inside: the temp folder is read back after the switch sets it, and the
 * emoji paths read folders set earlier.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using NORSANEX;
using NORSANEX.CSharp.Windows;
using NORSANEX.Helpers;
using CydaTra.Properties;

namespace CydaTra.Shared
{
    public static class Configuration
    {
        /// <summary>
        /// Both delegates sit in static fields, so they stay referenced for the whole process after
        /// being handed to the toolkit.
        /// </summary>
        private static readonly DirectorySizeDelegate directorySizeDelegate =
            new DirectorySizeDelegate(FS.GetDirectorySize);

        private static readonly ImageResizeDelegate imageResizeDelegate =
            new ImageResizeDelegate(ImageHelper.GenerateThumbnail);

        public enum Type
        {
            App = 0,
            Agent = 1,
            CLI = 2
        }

        public static void SetConfigurationForType(Type type)
        {
            var defaultLanguage = Settings.Default.interfaceLanguage;
            // An empty saved language falls back to the UI culture's two-letter code; for example,
            // an English UI gives en.
            if (defaultLanguage == "")
                defaultLanguage = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;

            var defaultLocale = CultureInfo.CurrentCulture.Name;

            // Used to locate resources folder
            var localApplicationPath = Path.GetDirectoryName(Assembly.GetEntryAssembly()?.Location ?? "") ?? "";

            var appDataPath  = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "cydaTra");

            NORSANEXToolKit.setDirectorySizeCallBack(directorySizeDelegate);

            Config.Instance.isAgent(type == Type.Agent);
            Config.Instance.lang(defaultLanguage);
            Config.Instance.langForDateTime(defaultLocale);

            Config.Instance.cacheFolder(Path.Combine(appDataPath, "Caches"));
            // Each mode gets its own temp folder, so the three modes keep separate temp files; an
            // undefined enum value leaves the temp folder unset.
            switch (type)
            {
                case Type.Agent:
                    Config.Instance.tempFolder(Path.Combine(appDataPath, "Temp.mini"));
                    break;
                case Type.CLI:
                    Config.Instance.tempFolder(Path.Combine(appDataPath, "Temp.cli"));
                    break;
                case Type.App:
                    Config.Instance.tempFolder(Path.Combine(appDataPath, "Temp"));
                    break;
            }

            // Failures here are ignored. TMP and TEMP change only for this process, and only once
            // the folder exists, so .NET temp files then go into it.
            try
            {
                var path = Path.Combine(Config.Instance.tempFolder(), "DotNet");
                Directory.CreateDirectory(path);
                if (Directory.Exists(path))
                {
                    Environment.SetEnvironmentVariable("TMP", path);
                    Environment.SetEnvironmentVariable("TEMP", path);
                }
            }
            catch
            {
            }

            Config.Instance.prefFolder(Path.Combine(appDataPath, "Prefs"));
            // For the CLI, or when no Resources folder exists, the resources and images folders
            // are not set here, yet the emoji cache path below still reads imagesFolder.
            if (type != Type.CLI && Directory.Exists(Path.Combine(localApplicationPath, "Resources")))
            {
                Config.Instance.resourcesFolder(Path.Combine(localApplicationPath, "Resources"));
                Config.Instance.imagesFolder(Path.Combine(localApplicationPath, "Resources"));
            }
            Config.Instance.toolKitResourceFolder(Path.Combine(localApplicationPath, "Resources\\NORSANEXToolKit"));

            Config.Instance.appID("com.PrivaZa.cydaTra");
            Config.Instance.appName("cydaTra");
            Config.Instance.appVersion(Application.ApplicationVersionString());
            Config.Instance.trackingID("UA-00000000-0");

            // Additional UI preferences and misc
            Config.Instance.displayAlliOSApps(Settings.Default.showAllApps);
            // The stored integer is treated as a character code and turned into a one-character
            // delimiter string.
            Config.Instance.dataExportDelimiter(new string((char) Settings.Default.dataExportDelimiter, 1));
            Config.Instance.contactExportAsSingleVCard(Settings.Default.contactExportAsSingleVCard);
            Config.Instance.iTunesLibraryMatchingMode(Settings.Default.mediaiTunesMatchingMode);

            // Video & photo export and settings
            Config.Instance.photoExportFormat((Config.PhotoExportFormat) Settings.Default.photoExportFormat);
            Config.Instance.videoExportFormat((Config.PhotoExportFormat) Settings.Default.videoExportFormat);
            Config.Instance.photoExportQuality(Settings.Default.photoExportQuality);
            Config.Instance.videoExportQuality(Settings.Default.videoExportQuality);

            // Clear cache folder and pairing records on exit?
            Config.Instance.clearCacheFolderOnQuit(Settings.Default.clearCacheFolderOnQuit);
            Config.Instance.forgetDevicesAndPairingRecordsOnQuit(Settings.Default.forgetDevicesAndPairingRecordsOnQuit);

            Config.Instance.iTunesVersion("n/a");

            NORSANEXToolKit.setResizeCallback(imageResizeDelegate);

            var emojiHelper = new EmojiHelper();

            // Both paths must be set before loadEmojis, and they depend on the folders configured
            // above.
            emojiHelper.setEmojisFilePath(Path.Combine(Config.Instance.toolKitResourceFolder(), "emojis.txt"));
            emojiHelper.setEmojisCachePath(Path.Combine(Config.Instance.imagesFolder(), "emojis"));
            emojiHelper.loadEmojis();
        }
    }
}
