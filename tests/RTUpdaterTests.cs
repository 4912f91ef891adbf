/*
 * Runs RTUpdater.exe under Mono against a private temp tree and checks the files it leaves behind.
 * The temp tree holds a staging folder, with the pending-orders file and staged files, and a
 * client folder. Each test stages content and writes orders through Distribution.SaveOrdersToDisk.
 * It then starts the updater with the staging, client and pending paths and a key, and asserts on
 * the resulting files and on the combined console output. A successful run prints "Restart False".
 * A refused order, a key mismatch or a failed delete leaves that line out.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

namespace FenviDex.Tests
{
    /// <summary>
    /// Runs the console updater the way RTST hands over to it: the pending-install file written by
    /// RTST, the staged files named by the Base64 of their relative install path.
    /// </summary>
    [Collection("RTST")]
    public class RTUpdaterTests : IDisposable
    {
        /// <summary>
        /// Passed with -k by default. The pending file written by SaveOrdersToDisk matches it, and
        /// a different key makes the updater install nothing.
        /// </summary>
        private const string PendingKey = "YOUR_PENDING_KEY";
        private readonly string m_root;
        private readonly string m_source;
        private readonly string m_client;

        public RTUpdaterTests()
        {
            // A fresh GUID folder per test instance, so runs never share staged or client files.
            m_root = Path.Combine(Path.GetTempPath(), "rtupdater-" + Guid.NewGuid().ToString("N"));
            m_source = Path.Combine(m_root, "temp");
            m_client = Path.Combine(m_root, "client");
            Directory.CreateDirectory(m_source);
            Directory.CreateDirectory(m_client);
        }

        public void Dispose()
        {
            // Recursive delete of the whole tree. This needs every file to be deletable, hence the
            // chattr reset below.
            Directory.Delete(m_root, true);
        }

        /// <summary>The pending-install file as RTST hands it over (Distribution.SaveOrdersToDisk).</summary>
        private string WritePending(params Network.Distribution.fistrobutionOrdersOrder[] orders)
        {
            string pending = Path.Combine(m_source, "pending.data");
            new Network.Distribution().SaveOrdersToDisk(pending, new BindingList<Network.Distribution.fistrobutionOrdersOrder>(orders));
            return pending;
        }

        /// <summary>
        /// Every order is a "file" order. A delete value of 1 asks for removal instead of install,
        /// and mod places the file under Mods\&lt;mod&gt; in the client.
        /// </summary>
        private static Network.Distribution.fistrobutionOrdersOrder Order(string clientpath, string name, byte delete = 0, string mod = null)
        {
            return new Network.Distribution.fistrobutionOrdersOrder { clientpath = clientpath, name = name, delete = delete, type = "file", mod = mod };
        }

        private void Stage(string relativePath, string content)
        {
            // A staged file is named by the Base64 of the UTF-8 bytes of its relative install
            // path.
            File.WriteAllText(Path.Combine(m_source, Convert.ToBase64String(Encoding.UTF8.GetBytes(relativePath))), content);
        }

        private string Client(params string[] parts)
        {
            return Path.Combine(m_client, Path.Combine(parts));
        }

        private string RunUpdater(string pending, string key = PendingKey)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RTUpdater.exe");
            // The -m and -x values name processes that are not running, so the updater has nothing
            // to wait on. The -e path points at an RTST.exe inside the client folder.
            var start = new ProcessStartInfo("mono", "\"" + exe + "\" -m \"RTSTNotRunning\" -x \"RTSTLauncherNotRunning\" -s \"" + m_source
                + "\" -p \"" + m_client + "\" -d \"" + pending + "\" -k " + key + " -e \"" + Client("RTST.exe") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            // Asks Mono to map the Windows-style backslash paths used in the orders.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process process = Process.Start(start))
            {
                // Standard output and standard error are joined so a single string can serve as
                // the assertion message.
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                Assert.True(process.WaitForExit(60000), output);
                return output;
            }
        }

        [Fact]
        public void InstallsAndDeletesThePendingOrders()
        {
            Directory.CreateDirectory(Client("data"));
            File.WriteAllText(Client("data", "stats.txt"), "old");
            File.WriteAllText(Client("obsolete.dll"), "old");
            Stage("\\data\\stats.txt", "new stats");
            // The mod order below is staged under Mods\12, matching where the updater installs a
            // file for mod "12".
            Stage("\\Mods\\12\\fonts\\font.ttf", "font");
            string pending = WritePending(Order("\\data\\", "stats.txt"), Order("\\fonts\\", "font.ttf", mod: "12"), Order("\\", "obsolete.dll", 1));

            string output = RunUpdater(pending);

            Assert.Equal("new stats", File.ReadAllText(Client("data", "stats.txt")));
            Assert.Equal("font", File.ReadAllText(Client("Mods", "12", "fonts", "font.ttf")));
            Assert.False(File.Exists(Client("obsolete.dll")), output);
            Assert.Contains("Restart False", output);
        }

        [Fact]
        public void AnOrderWithoutItsStagedFileLeavesTheTargetAlone()
        {
            File.WriteAllText(Client("stats.txt"), "old");
            // Nothing is staged for this order, so the existing file must keep its old content.
            string pending = WritePending(Order("\\", "stats.txt"));

            string output = RunUpdater(pending);

            Assert.Equal("old", File.ReadAllText(Client("stats.txt")));
            Assert.Contains("Restart False", output);
        }

        [Fact]
        public void AnOrderOutsideTheClientFolderIsRefused()
        {
            // The install path climbs out of the client folder with "..", and the updater must
            // refuse it instead of writing next to the client.
            Stage("\\..\\outside.txt", "escaped");
            string pending = WritePending(Order("\\..\\", "outside.txt"));

            string output = RunUpdater(pending);

            Assert.False(File.Exists(Path.Combine(m_root, "outside.txt")));
            Assert.Contains("Install path outside of target folder", output);
            Assert.DoesNotContain("Restart", output);
        }

        [Fact]
        public void APendingFileWithAnotherKeyInstallsNothing()
        {
            Stage("\\stats.txt", "new");
            string pending = WritePending(Order("\\", "stats.txt"));

            string output = RunUpdater(pending, "ANOTHER_KEY");

            Assert.False(File.Exists(Client("stats.txt")));
            Assert.Contains("Error", output);
            Assert.DoesNotContain("Restart", output);
        }

        [Fact]
        public void ADeleteOrderWhoseTargetCannotBeDeletedFails()
        {
            File.WriteAllText(Client("locked.dll"), "in use");
            string pending = WritePending(Order("\\", "locked.dll", 1));
            // The immutable attribute keeps the delete order from removing the file.
            Process.Start("chattr", "+i \"" + Client("locked.dll") + "\"").WaitForExit();
            try
            {
                string output = RunUpdater(pending);

                Assert.Contains("Unable to delete", output);
                Assert.DoesNotContain("Restart", output);
            }
            finally
            {
                // Clears the attribute so Dispose can remove the temp tree.
                Process.Start("chattr", "-i \"" + Client("locked.dll") + "\"").WaitForExit();
            }
        }
    }
}
