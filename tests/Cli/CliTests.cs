/*
 * Runs the cydatra executable in a fresh AppDomain and checks its configuration and output from
 * outside. Run saves three environment variables and points XDG_CONFIG_HOME at a new temp folder.
 * It then installs a StringWriter as the domain's Console.Out, executes the assembly, and copies
 * the output, two Config folders and TMP/TEMP into domain data before restoring the variables.
 * Each test reads that data, deletes the temp home and unloads the domain.
 */
using System;
using System.IO;
using NORSANEX;
using Xunit;

namespace Tests.Cli
{
    /// <summary>
    /// cydatra runs in its own AppDomain, so it is the entry assembly there and its Config and
    /// Console.Out stay apart; its AppData goes to a temp folder through XDG_CONFIG_HOME (Mono).
    /// It sets TMP and TEMP for the whole process, so these tests run apart from the others.
    /// </summary>
    [Collection("cydatra")]
    public class CliTests
    {
        static AppDomain Run(params string[] args)
        {
            var home = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // Environment variables are shared by every domain in the process, so these three are
            // restored in finally even if the program throws.
            var saved = new[] { "XDG_CONFIG_HOME", "TMP", "TEMP" };
            var values = Array.ConvertAll(saved, Environment.GetEnvironmentVariable);
            var domain = AppDomain.CreateDomain("cydatra", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            try
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
                // Must run before ExecuteAssembly so that whatever the program writes to
                // Console.Out lands in the writer.
                domain.DoCallBack(CaptureOutput);
                domain.ExecuteAssembly(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cydatra.exe"), args);
                // Runs inside the child domain after the program returns, because the Config
                // instance and the redirected writer it reads live in that domain.
                domain.DoCallBack(Report);
            }
            finally
            {
                for (var i = 0; i < saved.Length; i++) Environment.SetEnvironmentVariable(saved[i], values[i]);
            }
            // Stored so the test can find and delete the temp home afterwards.
            domain.SetData("home", home);
            return domain;
        }

        static void CaptureOutput()
        {
            var output = new StringWriter();
            Console.SetOut(output);
            // Kept in domain data because Report, a separate callback, needs the same writer.
            AppDomain.CurrentDomain.SetData("writer", output);
        }

        static void Report()
        {
            var domain = AppDomain.CurrentDomain;
            domain.SetData("output", domain.GetData("writer").ToString());
            domain.SetData("tempFolder", Config.Instance.tempFolder());
            domain.SetData("toolKitResourceFolder", Config.Instance.toolKitResourceFolder());
            domain.SetData("TMP", Environment.GetEnvironmentVariable("TMP"));
            domain.SetData("TEMP", Environment.GetEnvironmentVariable("TEMP"));
        }

        [Fact]
        public void CliConfigurationSetsItsFoldersAndTemp()
        {
            var cli = Run();
            var tempFolder = (string)cli.GetData("tempFolder");
            // The program must create a DotNet folder inside its temp folder and point both TMP
            // and TEMP at it.
            var dotNet = Path.Combine(tempFolder, "DotNet");
            Assert.Equal(Path.Combine((string)cli.GetData("home"), "cydaTra", "Temp.cli"), tempFolder);
            Assert.True(Directory.Exists(dotNet));
            Assert.Equal(dotNet, cli.GetData("TMP"));
            Assert.Equal(dotNet, cli.GetData("TEMP"));
            Assert.Equal(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources\\NORSANEXToolKit"), cli.GetData("toolKitResourceFolder"));
            Directory.Delete((string)cli.GetData("home"), true);
            AppDomain.Unload(cli);
        }

        [Fact]
        public void ProgramHandsCydatraAndItsArgumentsToTheToolkit()
        {
            var cli = Run("devices", "list");
            var output = (string)cli.GetData("output");
            // The output must begin with the program name followed by the arguments exactly as
            // given.
            Assert.StartsWith("cydatra devices list:", output);
            Assert.Contains("stand-in", output);
            Directory.Delete((string)cli.GetData("home"), true);
            AppDomain.Unload(cli);
        }
    }

    [CollectionDefinition("cydatra", DisableParallelization = true)]
    public class CydatraCollection { }
}
