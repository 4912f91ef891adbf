using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace FenviDex.Tests
{
    /// <summary>
    /// Managed updates as Help > Update runs them against the stand-in: the signed config, the
    /// downloads with their progress rows, the installs, the hand-over to the updater and the
    /// program update check.
    /// </summary>
    [Collection("RTST")]
    public class UpdateTests : IDisposable
    {
        private readonly StandInServerFixture m_server;

        public UpdateTests(StandInServerFixture server)
        {
            m_server = server;
        }

        public void Dispose()
        {
            Served.CleanUp();
        }

        /// <summary>
        /// Only the file whose SHA differs is fetched, with a row of its own and the total; the
        /// frame installs it in place; Repair Install fetches every file again.
        /// </summary>
        [Fact]
        public void CheckForUpdateFetchesWhatDiffersAndRepairFetchesEverything()
        {
            Core core = Served.Ready(m_server);
            Served.InstallAsServed("changelog.txt", "an older changelog");
            Served.InstallAsServed("Data\\welcome.txt");
            int welcome = Served.Gets(m_server, "welcome.txt");
            var rows = new List<string>();
            var repaired = new List<string>();
            GUIDistribution window = null;

            Served.Loop(
                () => Ui.Later(core.OpenDistribution),
                () => (window = Ui.Open<GUIDistribution>()) != null && Served.Distribution.ReadyToInstall(),
                () => Served.Rows(window, rows) && Served.Frame(),
                () => Served.Frame() && Served.IsInstalledAsServed("changelog.txt"),
                () => Ui.Later(() => Ui.Find<Button>(window, "repairInstallButton").PerformClick()),
                () => Ui.AnswerMessageBox("Yes"),
                () => Served.Distribution.ReadyToInstall() && Served.Rows(window, repaired),
                () => Served.Frame() && !Served.Distribution.IsUpdateInProgress() && Served.Close(window));

            string size = new FileInfo(Path.Combine(m_server.DataFolder, "files", "program", "changelog.txt")).Length.ToString("N0");
            Assert.Equal(new[] { "Total Progress: " + size + " / " + size, "changelog.txt: " + size + " / " + size }, rows);
            Assert.Equal(new[] { "changelog.txt", "welcome.txt" }, repaired.Skip(1).Select(r => r.Split(':')[0]));
            Assert.Equal(welcome + 1, Served.Gets(m_server, "welcome.txt"));
        }

        /// <summary>
        /// With a program-restart order downloaded, installing asks to restart, keeps the order in
        /// pending.data and starts RTSTUpdater.exe with the arguments of LaunchInstaller; the
        /// console updater given those arguments installs the order and starts the client again.
        /// </summary>
        [Fact]
        public void ARestartOrderIsHandedToTheUpdater()
        {
            Core core = Served.Ready(m_server);
            Served.InstallAsServed("changelog.txt", "an older changelog");
            Served.AddProgramFile("restart.txt", "installed by the updater", 4);
            string argsFile = Served.StandIn("RTSTUpdater.exe");
            var captions = new List<string>();
            string[] pending = null;
            GUIDistribution window = null;

            Served.Loop(
                () => Ui.Later(core.OpenDistribution),
                () => (window = Ui.Open<GUIDistribution>()) != null && Served.Distribution.ReadyToInstall() && Served.Frame(),
                () =>
                {
                    pending = Ui.Find<ListBox>(window, "pendingListBox").Items.Cast<Network.Distribution.fistrobutionOrdersOrder>().Select(o => o.name).ToArray();
                    return Ui.AnswerMessageBox("Yes", captions);
                },
                () => File.Exists(argsFile));

            // The updater starts a new process of the program; this one stays for the other tests.
            typeof(RecursionMain).GetField("m_shuttingDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
            string startup = Application.StartupPath;
            string[] args = File.ReadAllLines(argsFile);
            Assert.Equal(new[] { "restart.txt" }, pending);
            Assert.Equal(new[] { "FenviDex" }, captions);
            Assert.Equal(new[] { "-r", "-m", Process.GetCurrentProcess().ProcessName, "-x", D3DXInterface.GetDXLauncherName(),
                "-s", startup + "\\temp", "-p", startup, "-d", startup + "\\temp\\pending.data", "-k", "YOUR_PENDING_KEY",
                "-e", Application.ExecutablePath }, args);
            // Orders installed in-process stay in the file (their staged copy is gone; the
            // updater passes them over).
            Assert.Contains("restart.txt", Served.Distribution.LoadOrdersFromDisk(args[10]).Select(o => o.name));
            Assert.True(Served.IsInstalledAsServed("changelog.txt"));

            // The test host is not the client: the updater closes and restarts stand-ins instead.
            string restarted = Served.StandIn("RTST.sh");
            args[2] = "NoClientRunning";
            args[args.Length - 1] = Path.Combine(startup, "RTST.sh");
            string output = Served.RunUpdater(args);
            Assert.True(Served.IsInstalledAsServed("Data\\restart.txt"), output);
            Assert.True(Served.WaitFor(() => File.Exists(restarted)), output);
        }

        /// <summary>The update dialog's legacy button asks the stand-in and finds no new version.</summary>
        [Fact]
        public void LegacyUpdateReportsThatTheLatestVersionIsInstalled()
        {
            Core core = Served.Ready(m_server);
            var captions = new List<string>();
            GUIDistribution window = null;

            Served.Loop(
                () => Ui.Later(core.OpenDistribution),
                () => (window = Ui.Open<GUIDistribution>()) != null && Ui.Later(() => Ui.Find<Button>(window, "msiUpdateButton").PerformClick()),
                () => Ui.AnswerMessageBox("OK", captions),
                () => Served.Close(window));

            Assert.Equal(new[] { "" }, captions);
            Assert.Contains("update check from 0.11.0.9: newest 0.11.0.9", m_server.Output.ToString());
        }

        /// <summary>
        /// A legacy check that fails (here at the installer's start, which Mono refuses) is
        /// reported, and the next click on the button checks again.
        /// </summary>
        [Fact]
        public void LegacyUpdateChecksAgainAfterAFailedCheck()
        {
            Core core = Served.Ready(m_server);
            Served.ChangeServed("program.json", text => text.Replace("0.11.0.9", "0.12.0.0"));
            var offers = new List<string>();
            var captions = new List<string>();
            GUIDistribution window = null;
            Action<GUIConfirm> look = confirm => offers.Add(Ui.Find<RichTextBox>(confirm, "textBox").Lines[0]);

            Served.Loop(
                () => Ui.Later(core.OpenDistribution),
                () => (window = Ui.Open<GUIDistribution>()) != null && Ui.Later(() => Ui.Find<Button>(window, "msiUpdateButton").PerformClick()),
                () => ConfirmUpdate(look),
                () => Ui.AnswerMessageBox("OK", captions),
                () => Ui.Later(() => Ui.Find<Button>(window, "msiUpdateButton").PerformClick()),
                () => ConfirmUpdate(look, "cancelButton"),
                () => Served.Close(window));

            Assert.Equal(new[] { "FenviDex" }, captions);
            Assert.Equal(new[] { "Version 0.12.0.0 was found!", "Version 0.12.0.0 was found!" }, offers);
        }

        /// <summary>
        /// With "New Version Only" off, a check that gets no reply (the stand-in fails on its
        /// missing installer) still offers a download; confirmed, it ends with the message that
        /// the update could not be verified.
        /// </summary>
        [Fact]
        public void ADownloadForcedAfterAFailedCheckEnds()
        {
            Served.Ready(m_server);
            Served.ChangeServed("program.json", text => text.Replace("installer/FenviDex.msi", "installer/missing.msi"));
            string offer = null;
            var captions = new List<string>();
            bool done = false;

            Served.Loop(
                () => Ui.Later(async () =>
                {
                    await new UpdateChecker().CheckAndDownloadNewVersion(true, null, null, null, null, true, false, UpdateChecker.UpdateType.Any, true);
                    done = true;
                }),
                () => ConfirmUpdate(confirm => offer = Ui.Find<RichTextBox>(confirm, "textBox").Text),
                () => Ui.AnswerMessageBox("OK", captions),
                () => done);

            Assert.StartsWith("Version 0.0.0.0 was found!", offer);
            Assert.Equal(new[] { "" }, captions);
        }

        /// <summary>
        /// A newer version at the stand-in is offered with its notes; confirmed, its installer is
        /// downloaded, matches the reply's MD5, is kept and started. Mono cannot start an .msi
        /// (README's limits), so the start fails here.
        /// </summary>
        [Fact]
        public void ANewerVersionIsOfferedAndItsInstallerDownloadedAndChecked()
        {
            Served.Ready(m_server);
            Served.ChangeServed("program.json", text => text.Replace("0.11.0.9", "0.12.0.0"));
            string offer = null;
            Exception start = null;
            bool done = false;

            Served.Loop(
                () => Ui.Later(async () =>
                {
                    try
                    {
                        await new UpdateChecker().CheckAndDownloadNewVersion(true, null, null, null, null, true);
                    }
                    catch (Exception ex)
                    {
                        start = ex;
                    }
                    done = true;
                }),
                () => ConfirmUpdate(confirm => offer = Ui.Find<RichTextBox>(confirm, "textBox").Text),
                () => done);

            Assert.StartsWith("Version 0.12.0.0 was found!", offer);
            Assert.Contains("Program update served by the stand-in server.", offer);
            Assert.Equal(File.ReadAllBytes(Served.DataFile("files/installer/FenviDex.msi")), File.ReadAllBytes(Path.Combine(Application.StartupPath, "rtstupdate.msi")));
            Assert.IsType<System.ComponentModel.Win32Exception>(start);
        }

        /// <summary>
        /// An installer that differs from the MD5 of the check (changed at the stand-in after the
        /// check) is refused with a message and removed.
        /// </summary>
        [Fact]
        public void AnInstallerWhoseMd5DiffersIsRefusedAndRemoved()
        {
            Served.Ready(m_server);
            Served.ChangeServed("program.json", text => text.Replace("0.11.0.9", "0.12.0.0"));
            int downloads = Served.Gets(m_server, "FenviDex.msi");
            var captions = new List<string>();
            bool done = false;

            Served.Loop(
                () => Ui.Later(async () =>
                {
                    await new UpdateChecker().CheckAndDownloadNewVersion(true, null, null, null, null, true);
                    done = true;
                }),
                () => ConfirmUpdate(confirm => Served.ChangeServed("files/installer/FenviDex.msi", text => text + "changed after the check")),
                () => Ui.AnswerMessageBox("OK", captions),
                () => done);

            Assert.Equal(downloads + 1, Served.Gets(m_server, "FenviDex.msi"));
            Assert.Equal(new[] { "" }, captions);
            Assert.False(File.Exists(Path.Combine(Application.StartupPath, "rtstupdate.msi")));
        }

        /// <summary>Once the update prompt shows, looks at it and confirms it (or presses that button); false while none shows.</summary>
        private static bool ConfirmUpdate(Action<GUIConfirm> look, string button = "confirmButton")
        {
            GUIConfirm confirm = Ui.Open<GUIConfirm>();
            if (confirm == null)
                return false;
            look(confirm);
            return Ui.Later(() => Ui.Find<Button>(confirm, button).PerformClick());
        }

        /// <summary>
        /// While the game runs, downloads wait; Cancel Update drops them, and the next check after
        /// the game ends fetches and installs the file.
        /// </summary>
        [Fact]
        public void DownloadsWaitWhileTheGameRunsAndCancelUpdateDropsThem()
        {
            Core core = Served.Ready(m_server);
            Served.InstallAsServed("changelog.txt", "an older changelog");
            string game = Path.Combine(Served.Scratch, "RecursionStage");
            File.Copy("/bin/sleep", game);
            Process running = Process.Start(game, "60");
            GlobalVariables.allowDownloadsWhileInGame = false;
            int before = Served.Gets(m_server, "changelog.txt"), whileRunning = -1, afterCancel = -1, frames = 0;
            GUIDistribution window = null;

            try
            {
                Served.Loop(
                    () => Ui.Later(core.OpenDistribution),
                    () => (window = Ui.Open<GUIDistribution>()) != null && Served.Distribution.totalOrderInfo.size > 0 && Served.Frame(),
                    () => (whileRunning = Served.Gets(m_server, "changelog.txt")) >= 0
                        && Ui.Later(() => Ui.Find<Button>(window, "cancelUpdateButton").PerformClick()),
                    () => Ui.AnswerMessageBox("Yes"),
                    () =>
                    {
                        running.Kill();
                        running.WaitForExit();
                        return Served.Frame();
                    },
                    () => Served.Frame() && ++frames > 10 && (afterCancel = Served.Gets(m_server, "changelog.txt")) >= 0
                        && Ui.Later(() => Ui.Find<Button>(window, "updateCheckButton").PerformClick()),
                    () => Served.Frame() && Served.IsInstalledAsServed("changelog.txt") && Served.Close(window));
            }
            finally
            {
                GlobalVariables.allowDownloadsWhileInGame = true;
                if (!running.HasExited)
                {
                    running.Kill();
                }
            }

            Assert.Equal(before, whileRunning);
            Assert.Equal(before, afterCancel);
            Assert.Equal(before + 1, Served.Gets(m_server, "changelog.txt"));
        }

        /// <summary>
        /// A downloaded file whose SHA-256 differs from its order is dropped at install time, and
        /// the file in place stays.
        /// </summary>
        [Fact]
        public void ADownloadWhoseShaDiffersIsNotInstalled()
        {
            Served.Ready(m_server);
            Served.InstallAsServed("changelog.txt", "an older changelog");
            Network.Distribution.DistributionConfigReturnCode code = 0;
            string staged = null;

            Served.Loop(
                () => Ui.Later(async () => code = await Served.Distribution.RequestConfig(false, false, false)),
                () => Served.Distribution.ReadyToInstall()
                    && Ui.Later(() => File.WriteAllText(staged = Network.Distribution.BuildCorrectTempLocation(Served.Distribution.GetPendingInstalls()[0]), "corrupted")),
                () => Ui.Later(() => Served.Distribution.BeginInstall(RecursionMain.GetCore().GetD3D())),
                () => Served.Frame() && !Served.Distribution.IsUpdateInProgress());

            Assert.Equal(Network.Distribution.DistributionConfigReturnCode.Success, code);
            Assert.Equal("an older changelog", File.ReadAllText(Path.Combine(Application.StartupPath, "changelog.txt")));
            Assert.Empty(Served.Distribution.GetPendingInstalls());
            Assert.False(File.Exists(staged));
        }

        /// <summary>
        /// RequestConfig takes the stand-in's signed config with its permissions; the saved config
        /// with an order changed after signing is refused by its signature, and a config for
        /// another user by its name.
        /// </summary>
        [Fact]
        public void TheSignedConfigIsAcceptedButNotOneChangedAfterSigningOrForAnotherUser()
        {
            Served.Ready(m_server);
            Network.Distribution.DistributionConfigReturnCode accepted = 0, tampered = 0, foreign = 0;
            bool developer = false, asked = false;

            Served.Loop(
                () => Ui.Later(async () => accepted = await Served.Distribution.RequestConfig(false, false, false)),
                () => Served.Frame() && !Served.Distribution.IsUpdateInProgress() && Served.Distribution.ReadyToVerify()
                    && Ui.Later(() => developer = Served.Distribution.GetUser().HasLocalFileAccess()),
                () => Ui.Later(() =>
                {
                    Served.RewriteSavedConfig(text => text.Replace("<acl>100</acl>", "<acl>1</acl>"));
                    tampered = Served.Distribution.LoadAndVerifyUserConfig();
                }),
                () => !Served.Distribution.IsUpdateRequired() && !Served.Distribution.IsUpdateInProgress() && Served.Frame(),
                () => Ui.Later(async () =>
                {
                    Served.Distribution.SetUserName("alice");
                    foreign = await Served.Distribution.RequestConfig(false, false, false);
                    Served.Distribution.SetUserName("devon");
                    asked = true;
                }),
                () => asked);

            Assert.Equal(Network.Distribution.DistributionConfigReturnCode.Success, accepted);
            Assert.True(developer);
            Assert.Equal(Network.Distribution.DistributionConfigReturnCode.FailureBadRSA, tampered);
            Assert.False(Served.Distribution.GetUser().HasPermission(Network.Distribution.User.Permission.Admin));
            Assert.Equal(Network.Distribution.DistributionConfigReturnCode.UserMismatch, foreign);
        }
    }

    /// <summary>
    /// What the update, mod manager and plugin tests share: the program's Distribution signed in
    /// as devon, the stand-in's served files and devon's mod choices there, and the frame's
    /// FinishDownloads. Removes the files it puts beside the test host and restores the stand-in's data.
    /// </summary>
    internal static class Served
    {
        private static readonly List<Action> s_undo = new List<Action>();
        private static StandInServerFixture s_server;

        public static Network.Distribution Distribution
        {
            get { return GlobalVariables.network.distribution; }
        }

        /// <summary>A folder of the test's own, removed at the end.</summary>
        public static string Scratch { get; private set; }

        /// <summary>
        /// Signed in as devon with no mods chosen, Distribution and the components started as
        /// RunStartupSequence does.
        /// </summary>
        public static Core Ready(StandInServerFixture server)
        {
            s_server = server;
            Core core = TestCore.SignedIn();
            Scratch = Path.Combine(Path.GetTempPath(), "rtst-served-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Scratch);
            s_undo.Add(() => Directory.Delete(Scratch, true));
            SetChoices("{}");
            // The stand-in's key as the tests' config gives it (a settings Reload elsewhere drops it).
            StandInServerFixture.ApplySettings();
            // The downloads start from nothing, whatever an earlier run left beside the test host.
            RemoveFromStartup("temp", "Mods", "Data", "changelog.txt");
            Distribution.CancelDownloads();
            Distribution.Initialize();
            Ui.Run(() => core.LoadComponents(true));
            return core;
        }

        /// <summary>Sets devon's mod choices at the stand-in; the old ones come back at the end.</summary>
        public static void SetChoices(string json)
        {
            string choices = Path.Combine(s_server.DataFolder, "state", "choices", "devon.json");
            string before = File.Exists(choices) ? File.ReadAllText(choices) : null;
            Directory.CreateDirectory(Path.GetDirectoryName(choices));
            File.WriteAllText(choices, json);
            s_undo.Add(() =>
            {
                if (before == null)
                    File.Delete(choices);
                else
                    File.WriteAllText(choices, before);
            });
        }

        /// <summary>Takes the plugin of that Guid out of the program's plugins at the end, if the test loaded it.</summary>
        public static void ForgetPluginAtTheEnd(Guid id)
        {
            Dictionary<Guid, PluginManager.PluginContainer> plugins = GlobalVariables.pluginManager.GetPlugins();
            if (!plugins.ContainsKey(id))
            {
                s_undo.Add(() =>
                {
                    PluginManager.PluginContainer container;
                    if (plugins.TryGetValue(id, out container) && container.Enabled)
                        GlobalVariables.pluginManager.ShutdownPlugin(container);
                    plugins.Remove(id);
                });
            }
        }

        /// <summary>Adds a program file to the stand-in's program.json for this test.</summary>
        public static void AddProgramFile(string name, string content, int restart)
        {
            string file = DataFile("files/program/Data/" + name);
            File.WriteAllText(file, content);
            s_undo.Add(() => File.Delete(file));
            ChangeServed("program.json", text => text.Replace("\"files\": [", "\"files\": [ { \"name\": \"" + name + "\", \"clientpath\": \"\\\\Data\\\\\", \"restart\": " + restart + " },"));
        }

        /// <summary>A file of the stand-in's data folder, by its path there.</summary>
        public static string DataFile(string relativePath)
        {
            return Path.Combine(s_server.DataFolder, relativePath.Replace('/', Path.DirectorySeparatorChar));
        }

        /// <summary>Changes a file of the stand-in's data folder for this test.</summary>
        public static void ChangeServed(string relativePath, Func<string, string> change)
        {
            string file = DataFile(relativePath);
            string before = File.ReadAllText(file);
            File.WriteAllText(file, change(before));
            s_undo.Add(() => File.WriteAllText(file, before));
        }

        /// <summary>Puts a program file beside the test host: as served, or with other content.</summary>
        public static void InstallAsServed(string relativePath, string otherContent = null)
        {
            string target = Startup(relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            if (otherContent != null)
                File.WriteAllText(target, otherContent);
            else
                File.Copy(ServedFile(relativePath), target, true);
        }

        public static bool IsInstalledAsServed(string relativePath)
        {
            return File.Exists(Startup(relativePath)) && File.ReadAllText(Startup(relativePath)) == File.ReadAllText(ServedFile(relativePath));
        }

        /// <summary>
        /// A script of that name beside the test host that notes its arguments and how it was
        /// started; returns the file it writes.
        /// </summary>
        public static string StandIn(string name)
        {
            string script = Startup(name);
            string notes = Path.Combine(Scratch, name + ".args");
            File.WriteAllText(script, "#!/bin/sh\nprintf '%s\\n' \"$@\" > '" + notes + "'\n");
            Process.Start("chmod", "+x \"" + script + "\"").WaitForExit();
            return notes;
        }

        /// <summary>Runs the console updater with these arguments; returns what it printed.</summary>
        public static string RunUpdater(string[] args)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RTUpdater.exe");
            var start = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", args.Select(a => a.StartsWith("-") ? a : "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(60000), output);
                return output;
            }
        }

        /// <summary>Writes the saved config of the signed-in user again, changed, as the program stores it.</summary>
        public static void RewriteSavedConfig(Func<string, string> change)
        {
            string path = Distribution.GetUserConfigFilePath();
            string text = StringC._Get(GlobalFunctions.Base64Decode(File.ReadAllText(path)), "YOUR_PENDING_KEY");
            File.WriteAllText(path, GlobalFunctions.Base64Encode(StringC._Set(change(text), "YOUR_PENDING_KEY")));
        }

        /// <summary>
        /// Runs the steps on the window thread, as Ui.Steps describes, pumping its messages until
        /// the last step is done. A step that fails, or still waits after 20 s, closes the windows
        /// (which ends their loops, modal ones too) and fails the test with what was showing.
        /// </summary>
        public static void Loop(params Func<bool>[] steps)
        {
            bool finished = false;
            Exception failure = null;
            DateTime deadline = DateTime.Now.AddSeconds(20);
            Func<bool>[] watched = steps.Select((step, index) => (Func<bool>)(() =>
            {
                if (finished)
                    return false;
                try
                {
                    if (DateTime.Now > deadline)
                        throw new TimeoutException("Step " + index + " still waits; " + Showing());
                    bool done = step();
                    finished = done && index == steps.Length - 1;
                    return done;
                }
                catch (Exception ex)
                {
                    failure = ex;
                    finished = true;
                    Application.OpenForms.Cast<Form>().Reverse().ToList().ForEach(form => form.Close());
                    return false;
                }
            })).ToArray();

            Ui.Run(() =>
            {
                Ui.Steps(watched);
                while (!finished)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(10);
                }
            });
            if (failure != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failure).Throw();
        }

        /// <summary>The updates' state, the open message boxes and the stand-in's last error report.</summary>
        private static string Showing()
        {
            var texts = Application.OpenForms.Cast<Form>().ToList().Where(f => f.GetType().Name == "MessageBoxForm")
                .Select(f => f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(f));
            string log = s_server.Output.ToString();
            int error = log.LastIndexOf("    error: ", StringComparison.Ordinal);
            return "pending [" + string.Join(", ", Distribution.GetPendingInstalls().Select(o => o.name)) + "], downloading "
                + Distribution.GetActiveDownloads().Count + ", in progress " + Distribution.IsUpdateInProgress() + "; message boxes ["
                + string.Join("; ", texts) + "]; last error report: " + (error < 0 ? "none" : log.Substring(error, Math.Min(600, log.Length - error)));
        }

        /// <summary>
        /// What the frame does for updates (Core.Frame once started), from the message loop, as it
        /// may ask something in a message box; true, to use in steps.
        /// </summary>
        public static bool Frame()
        {
            return Ui.Later(() => Distribution.FinishDownloads());
        }

        /// <summary>The progress rows of the update window, total first, as "name: position".</summary>
        public static bool Rows(GUIDistribution window, List<string> rows)
        {
            rows.AddRange(new[] { "totalProgressPanel", "tableLayoutPanel1" }
                .SelectMany(panel => Ui.Find<Panel>(window, panel).Controls.OfType<GUIProgress>())
                .Select(row => Ui.Find<Label>(row, "nameLabel").Text + ": " + Ui.Find<Label>(row, "positionLabel").Text));
            return true;
        }

        /// <summary>How often the stand-in has served a file of that name.</summary>
        public static int Gets(StandInServerFixture server, string name)
        {
            return Regex.Matches(server.Output.ToString(), "GET /files/\\S*/" + Regex.Escape(name) + " ").Count;
        }

        public static bool Close(Form window)
        {
            window.Close();
            return true;
        }

        public static bool WaitFor(Func<bool> condition)
        {
            return System.Threading.SpinWait.SpinUntil(condition, 10000);
        }

        public static void CleanUp()
        {
            foreach (Action undo in Enumerable.Reverse(s_undo))
            {
                undo();
            }
            s_undo.Clear();

            RemoveFromStartup("changelog.txt", "RTSTUpdater.exe", "RTST.sh", "Data", "Mods", "temp", "rtstupdate.msi");
            TestCore.CleanUp();
        }

        private static void RemoveFromStartup(params string[] names)
        {
            foreach (string path in names.Select(Startup))
            {
                if (Directory.Exists(path))
                    Directory.Delete(path, true);
                else
                    File.Delete(path);
            }
        }

        private static string Startup(string relativePath)
        {
            return Path.Combine(Application.StartupPath, relativePath.Replace('\\', Path.DirectorySeparatorChar));
        }

        private static string ServedFile(string relativePath)
        {
            return Path.Combine(s_server.DataFolder, "files", "program", relativePath.Replace('\\', Path.DirectorySeparatorChar));
        }
    }
}
