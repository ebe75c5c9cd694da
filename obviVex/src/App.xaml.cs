/*
 * Registers the installer's localized string tables and ends the process at startup unless a fixed
 * token appears among the command-line arguments. The check sits in the application constructor,
 * which runs before any window is created, so a launch without the token never shows the main
 * window.
 */
using System;
using System.Linq;
using System.Windows;

namespace obviVex
{
    /// <summary>
    /// Interaktionslogik für "App.xaml"
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            var args = Environment.GetCommandLineArgs();
            // Contains compares whole arguments exactly and case-sensitively, so the token must be
            // passed as a separate argument. The first element of the array is the executable
            // path, so it never matches.
            var launchedFromcydaTra = args.Contains("3417074f-9c5a-4130-bd0e-2067c8769c25");
            var silent = args.Contains("silent");
			
			// Each resource is parsed into labels and added to the shared manager under a
			// two-letter language code. Twelve languages are registered. This all happens before
			// the token check, so it runs even on launches that exit at once.
			DevKit.L10N.LocalizationManager.Shared.AddLabels(DevKit.L10N.LocalizationManager.LoadXMLStrings(obviVex.Properties.Resources.MobileDeviceInstaller_ar), "ar");
			DevKit.L10N.LocalizationManager.Shared.AddLabels(DevKit.L10N.LocalizationManager.LoadXMLStrings(obviVex.Properties.Resources.MobileDeviceInstaller_de), "de");
			DevKit.L10N.LocalizationManager.Shared.AddLabels(DevKit.L10N.LocalizationManager.LoadXMLStrings(obviVex.Properties.Resources.MobileDeviceInstaller_en), "en");
			DevKit.L10N.LocalizationManager.Shared.AddLabels(DevKit.L10N.LocalizationManager.LoadXMLStrings(obviVex.Properties.Resources.MobileDeviceInstaller_es), "es");
			DevKit.L10N.LocalizationManager.Shared.AddLabels(DevKit.L10N.LocalizationManager.LoadXMLStrings(obviVex.Properties.Resources.MobileDeviceInstaller_fr), "fr");
			DevKit.L10N.LocalizationManager.Shared.AddLabels(DevKit.L10N.LocalizationManager.LoadXMLStrings(obviVex.Properties.Resources.MobileDeviceInstaller_it), "it");
			DevKit.L10N.LocalizationManager.Shared.AddLabels(DevKit.L10N.LocalizationManager.LoadXMLStrings(obviVex.Properties.Resources.MobileDeviceInstaller_ja), "ja");
			DevKit.L10N.LocalizationManager.Shared.AddLabels(DevKit.L10N.LocalizationManager.LoadXMLStrings(obviVex.Properties.Resources.MobileDeviceInstaller_ko), "ko");
			DevKit.L10N.LocalizationManager.Shared.AddLabels(DevKit.L10N.LocalizationManager.LoadXMLStrings(obviVex.Properties.Resources.MobileDeviceInstaller_pt), "pt");
			DevKit.L10N.LocalizationManager.Shared.AddLabels(DevKit.L10N.LocalizationManager.LoadXMLStrings(obviVex.Properties.Resources.MobileDeviceInstaller_ru), "ru");
			DevKit.L10N.LocalizationManager.Shared.AddLabels(DevKit.L10N.LocalizationManager.LoadXMLStrings(obviVex.Properties.Resources.MobileDeviceInstaller_zh), "zh");
			DevKit.L10N.LocalizationManager.Shared.AddLabels(DevKit.L10N.LocalizationManager.LoadXMLStrings(obviVex.Properties.Resources.MobileDeviceInstaller_uk), "uk");
			
            // Exit code 0 ends the process without an error status when the token is missing.
            if (!launchedFromcydaTra)
                Environment.Exit(0);
        }
    }
}
