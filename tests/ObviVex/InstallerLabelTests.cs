/*
 * Checks the installer's localization tables, which are read from embedded resources. The first
 * test parses each language's table and compares it against a fixed key list, brace counts and
 * named placeholders, and it requires a translated PleaseWait. The second test adds every table to
 * the shared LocalizationManager, switches the UI culture and reads the download label through
 * Localized.String, falling back to English for a language with no table. Because the second test
 * changes shared labels and the thread's culture, it restores the culture afterwards, and the
 * class sits in a named collection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DevKit.L10N;
using obviVex.Properties;
using Xunit;

namespace Tests.ObviVex
{
    /// <summary>
    /// xUnit runs the test classes of one collection one after another, so this class does not
    /// overlap others that use the same collection name.
    /// </summary>
    [Collection("LocalizationManager.Shared")]
    public class InstallerLabelTests
    {
        // Every key obviVex's App, MainWindow and MobileDeviceInstaller look up.
        static readonly string[] Keys = {
            "LookingForLatestAppleMobileDeviceComponents", "PleaseWait", "CloseButton",
            "DownloadedNumberOfBytesReceivedOnTotalBytes", "DownloadCompleted", "InternetConnectionIsNotAvailable",
            "MobileDeviceVersionInstalledIsAlreadyOK", "LatestMobileDeviceComponentsAlreadyInstalled",
            "DownloadingOtherDependencies", "DownloadingMobileDeviceComponents",
            "MobileDeviceComponentsInstallationFinished", "MobileDeviceComponentsInstallationSucceeded",
            "ExtractingMobileDeviceComponents", "DownloadingAppleDrivers", "InstallingAppleDrivers",
            "DownloadingAppleBonjourService", "InstallingAppleBonjourService", "LookingForLatestAppleiPodService",
            "AppleiPodServiceComponentsCannotBeInstalledOnOldWindowsVersions", "DownloadingAppleiPodService",
            "InstallingAppleiPodService",
        };

        // The twelve tables as App.xaml.cs registers them.
        static readonly Dictionary<string, Func<byte[]>> Tables = new Dictionary<string, Func<byte[]>> {
            { "ar", () => Resources.MobileDeviceInstaller_ar }, { "de", () => Resources.MobileDeviceInstaller_de },
            { "en", () => Resources.MobileDeviceInstaller_en }, { "es", () => Resources.MobileDeviceInstaller_es },
            { "fr", () => Resources.MobileDeviceInstaller_fr }, { "it", () => Resources.MobileDeviceInstaller_it },
            { "ja", () => Resources.MobileDeviceInstaller_ja }, { "ko", () => Resources.MobileDeviceInstaller_ko },
            { "pt", () => Resources.MobileDeviceInstaller_pt }, { "ru", () => Resources.MobileDeviceInstaller_ru },
            { "zh", () => Resources.MobileDeviceInstaller_zh }, { "uk", () => Resources.MobileDeviceInstaller_uk },
        };

        /// <summary>
        /// MemberData wants each row as an object array, so each language code becomes a
        /// one-element row, giving twelve cases.
        /// </summary>
        public static IEnumerable<object[]> Languages => Tables.Keys.Select(l => new object[] { l });

        [Theory]
        [MemberData(nameof(Languages))]
        public void EachTableHoldsEveryKeyTranslatedWithItsPlaceholders(string language)
        {
            var labels = LocalizationManager.LoadXMLStrings(Tables[language]());
            var english = LocalizationManager.LoadXMLStrings(Tables["en"]());

            Assert.Equal(Keys.OrderBy(k => k), labels.Keys.OrderBy(k => k));
            foreach (var key in Keys)
            {
                // Brace counts catch a stray or dropped brace in any translation: the download
                // label needs two of each and every other label needs none. The Contains checks
                // below pin the two placeholder names.
                var placeholders = key == "DownloadedNumberOfBytesReceivedOnTotalBytes" ? 2 : 0;
                Assert.Equal(placeholders, labels[key].Count(c => c == '{'));
                Assert.Equal(placeholders, labels[key].Count(c => c == '}'));
            }
            Assert.Contains("{bytes_received}", labels["DownloadedNumberOfBytesReceivedOnTotalBytes"]);
            Assert.Contains("{total_bytes}", labels["DownloadedNumberOfBytesReceivedOnTotalBytes"]);
            // English would only compare with itself; in every other table, a PleaseWait copied
            // untranslated from English fails.
            if (language != "en")
                Assert.NotEqual(english["PleaseWait"], labels["PleaseWait"]);
        }

        // The download label as MainWindow fills it (MobileDeviceInstaller holds a WPF window, so its
        // BytesToString values are written out), in a UI language with a table and in one without (English).
        [Theory]
        [InlineData("de", "512B von 2MB heruntergeladen")]
        [InlineData("sv", "Downloaded 512B of 2MB")]
        public void DownloadLabelFillsBothVariablesInTheUiLanguage(string uiLanguage, string expected)
        {
            foreach (var table in Tables)
                LocalizationManager.Shared.AddLabels(LocalizationManager.LoadXMLStrings(table.Value()), table.Key);
            var dict = new Dictionary<string, string>() {
                { "bytes_received", "512B" },
                { "total_bytes", "2MB" }
            };

            // The culture is restored in finally so that later tests on this thread do not run
            // under de or sv when the assertion fails.
            var previous = CultureInfo.CurrentUICulture;
            try
            {
                CultureInfo.CurrentUICulture = new CultureInfo(uiLanguage);
                // For de, the German label's {bytes_received} and {total_bytes} take 512B and 2MB;
                // sv has no table, so the English label is filled instead.
                Assert.Equal(expected, Localized.String("DownloadedNumberOfBytesReceivedOnTotalBytes", dict));
            }
            finally
            {
                CultureInfo.CurrentUICulture = previous;
            }
        }
    }
}
