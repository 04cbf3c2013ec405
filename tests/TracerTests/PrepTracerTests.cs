/*
 * Drives PrepTracer's database and plug-in setup against a throwaway data folder. The constructor
 * points XDG_DATA_HOME at a new temporary directory, so LocalApplicationData, and with it the
 * DordaLor folder and the database path, resolves there and each test starts with nothing
 * installed. Run shows MainForm in one mode, answers its question and the closing OK box, and
 * returns the log text.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PrepTracer;
using Xunit;

namespace TracerTests
{
    public class PrepTracerTests
    {
        private readonly string root, dordaLor, database;

        public PrepTracerTests()
        {
            root = Path.Combine(Path.GetTempPath(), "preptracer-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", root);
            dordaLor = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DordaLor");
            database = Path.Combine(dordaLor, "Tracer", "1.4.0.0", "DordaLorDbCe.sdf");
        }

        /// <summary>
        /// The answer goes to the form's question and "OK" to the box that follows; the result is
        /// the text of the form's only text box.
        /// </summary>
        private static string Run(ExecutionOptions option, string answer = "Yes")
        {
            using (MainForm form = new MainForm { Options = option })
            {
                Helpers.Answer(() => { form.Show(); Application.DoEvents(); }, answer, "OK");
                return Helpers.Controls(form).OfType<TextBox>().Single().Text;
            }
        }

        [Fact]
        public void AddCreatesTheDatabaseAndFindsItUpToDate()
        {
            Assert.EndsWith("version is up to date", Run(ExecutionOptions.ADD));
            Assert.True(File.Exists(database));
            Assert.EndsWith("version is up to date", Run(ExecutionOptions.ADD));
            // Overwriting the file with plain text makes it unusable as a database, so the next
            // ADD installs a new one and the one after finds it current.
            File.WriteAllText(database, "damaged");
            Assert.EndsWith("Installing new database...done", Run(ExecutionOptions.ADD));
            Assert.EndsWith("version is up to date", Run(ExecutionOptions.ADD));
        }

        [Fact]
        public void AddCopiesAnOldDatabaseFromTheDordaLorFolder()
        {
            Run(ExecutionOptions.ADD);
            // With the database moved into the DordaLor folder, ADD must copy it back to the
            // Tracer path; a damaged copy there leads to a fresh install instead.
            File.Move(database, Path.Combine(dordaLor, "DordaLorDbCe.sdf"));
            Assert.EndsWith("version is up to date", Run(ExecutionOptions.ADD));
            Assert.True(File.Exists(database));
            File.Delete(database);
            File.WriteAllText(Path.Combine(dordaLor, "DordaLorDbCe.sdf"), "damaged");
            Assert.EndsWith("Installing new database...done", Run(ExecutionOptions.ADD));
        }

        [Fact]
        public void RemoveDeletesTheDatabaseOnlyWhenConfirmed()
        {
            Run(ExecutionOptions.ADD);
            // Answering "No" leaves the file in place and reports that nothing was done.
            Assert.Equal("No action performed", Run(ExecutionOptions.REMOVE, "No"));
            Assert.True(File.Exists(database));
            Assert.EndsWith("done", Run(ExecutionOptions.REMOVE, "Yes"));
            Assert.False(File.Exists(database));
        }

        [Fact]
        public void InstallExtensionCopiesTheThreePlugIns()
        {
            // The installer runs as a separate mono process from the PrepTracer build five folders
            // above the test output, with this test's XDG_DATA_HOME, and must exit within 60
            // seconds.
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "PrepTracer", "bin", "Debug", "net48", "PrepTracer.exe");
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + exe + "\" INSTALLEXTENSION") { UseShellExecute = false };
            start.EnvironmentVariables["XDG_DATA_HOME"] = root;
            using (Process process = Process.Start(start))
                Assert.True(process.WaitForExit(60000));
            // Names are sorted so the check does not depend on the order of the directory listing.
            string[] installed = Directory.GetFiles(Path.Combine(dordaLor, "Tracer", "Addins")).Select(Path.GetFileName).OrderBy(f => f).ToArray();
            Assert.Equal(new[] { "IvCurveFitting.DLL", "MultiCurve.DLL", "Rs_IEC60891.DLL" }, installed);
        }
    }
}
