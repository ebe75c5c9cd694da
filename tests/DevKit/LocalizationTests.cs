/*
 * Checks the lookup order of the shared LocalizationManager. A custom Provider is asked first and
 * wins unless it returns null, echoes the key or throws. Otherwise labels added for the UI
 * language are used, then English ones, then the bundled table, and finally the key itself.
 * Placeholders in braces are replaced from variables, and LoadXMLStrings turns plist-style data
 * into a key-to-string table. Tests that change the Provider or the UI culture put the old value
 * back in finally.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using DevKit.L10N;
using Xunit;

namespace Tests.L10N
{
    // LocalizationManager.Shared is process-wide: every test class that sets its Provider or adds
    // labels joins this collection so that none of them run side by side.
    [Collection("LocalizationManager.Shared")]
    public class LocalizationTests
    {
        [Theory]
        [InlineData("Search_UserAction", "Search")]
        [InlineData("No_Such_Label_Key", "No_Such_Label_Key")]
        public void BundledLabelOrKeyItself(string key, string expected)
        {
            // A bundled label is found, and an unknown key comes back unchanged.
            Assert.Equal(expected, Localized.String(key));
        }

        [Theory]
        [InlineData("answer", "Chercher")]
        [InlineData("null", "Search")]
        [InlineData("key", "Search")]
        [InlineData("throw", "Search")]
        public void ProviderIsAskedFirstUnlessItGivesNothing(string mode, string expected)
        {
            var manager = LocalizationManager.Shared;
            var saved = manager.Provider;
            try
            {
                // Modes: "answer" supplies a translation, "key" echoes the key, "null" returns
                // null and "throw" raises; only "answer" overrides the bundled "Search".
                manager.Provider = (key, variables) =>
                    mode == "answer" ? "Chercher" : mode == "key" ? key : mode == "null" ? null : throw new InvalidOperationException();

                Assert.Equal(expected, Localized.String("Search_UserAction"));
            }
            finally
            {
                manager.Provider = saved;
            }
        }

        [Fact]
        public void VariablesReplacePlaceholdersThroughBothOverloads()
        {
            // Added labels are not removed afterwards and stay in the shared manager for later
            // tests.
            LocalizationManager.Shared.AddLabels(new Dictionary<string, string> { { "Test_Items", "{count} of {total} items" } }, "en");

            // The single-variable overload replaces only the named placeholder and leaves others
            // as written; a null name replaces nothing.
            Assert.Equal("3 of {total} items", Localized.String("Test_Items", "count", "3"));
            Assert.Equal("{count} of {total} items", Localized.String("Test_Items", null, "3"));
            Assert.Equal("3 of 5 items", Localized.String("Test_Items", new Dictionary<string, string> { { "count", "3" }, { "total", "5" } }));
        }

        /// <summary>
        /// de-DE finds the "de" table; fr-FR has none and falls back to English; a key missing from
        /// German falls back to English; a key in no added table comes from the bundled labels.
        /// </summary>
        [Theory]
        [InlineData("de-DE", "Test_Language", "Deutsch")]
        [InlineData("fr-FR", "Test_Language", "English")]
        [InlineData("de-DE", "Test_OnlyEnglish", "English only")]
        [InlineData("de-DE", "Search_UserAction", "Search")]
        public void TableOfUiLanguageThenEnglishThenBundled(string culture, string key, string expected)
        {
            var manager = LocalizationManager.Shared;
            manager.AddLabels(new Dictionary<string, string> { { "Test_Language", "Deutsch" } }, "de");
            manager.AddLabels(new Dictionary<string, string> { { "Test_Language", "English" }, { "Test_OnlyEnglish", "English only" } }, "en");
            var saved = CultureInfo.CurrentUICulture;
            try
            {
                CultureInfo.CurrentUICulture = new CultureInfo(culture);

                Assert.Equal(expected, manager.LocalizedString(key));
            }
            finally
            {
                CultureInfo.CurrentUICulture = saved;
            }
        }

        [Fact]
        public void LoadXMLStringsKeepsOnlyKeyStringPairs()
        {
            // Only a key followed directly by a string counts: b is skipped because its value is
            // an integer, the orphan string has no key, c is dropped for its empty string, and the
            // later a replaces the earlier one, leaving a = 3; the DOCTYPE's DTD must not need to
            // be fetched.
            string plist = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><!DOCTYPE plist SYSTEM \"none.dtd\"><plist><dict>"
                + "<key>a</key><string>1</string><key>b</key><integer>2</integer><string>orphan</string>"
                + "<key>c</key><string></string><key>a</key><string>3</string></dict></plist>";

            var labels = LocalizationManager.LoadXMLStrings(Encoding.UTF8.GetBytes(plist));

            Assert.Equal(new Dictionary<string, string> { { "a", "3" } }, labels);
        }

        [Theory]
        [InlineData(null)]
        [InlineData("<plist><dict><key>a</key>")]
        public void LoadXMLStringsGivesEmptyTableForUnreadableData(string text)
        {
            // Null data and truncated XML both give an empty table instead of throwing.
            var data = text == null ? null : Encoding.UTF8.GetBytes(text);

            Assert.Empty(LocalizationManager.LoadXMLStrings(data));
        }
    }
}
