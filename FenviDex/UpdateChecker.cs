/*
 * Checks a server for release and beta versions, asks the user to confirm, downloads the chosen
 * installer, verifies its MD5 and launches it before shutting the application down.
 * RunManagedAutoUpdates throttles calls into CheckAndDownloadNewVersion. That method queries each
 * channel through CheckForNewVersion, shows a GUIConfirm dialog and hands the choice to
 * DownloadGivenVersion. DownloadGivenVersion starts DownloadFile and polls progressPercent and
 * downloadFinished, which the WebClient event handlers set. The GlobalVariables flags
 * isUpdateCheckInProgress, isProgramUpdating and updateConfirmationVisible are shared with the
 * rest of the program, and the confirm field blocks overlapping checks.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace FenviDex
{
    /// <summary>
    /// Result of parsing one server reply; isNew is set only when the server version is greater
    /// than the running one, and the caller assigns type.
    /// </summary>
    public class VersionInfo
    {
        public string version, md5, file, updateInfo;
        public bool isNew;
        public VersioningType type;

        public VersionInfo()
        {
        }

        /// <summary>
        /// Sets only version; the other fields stay null and isNew stays false, which
        /// CheckAndDownloadNewVersion uses as a placeholder for a channel it skips.
        /// </summary>
        public VersionInfo(string v) => version = v;
    }

    public class UpdateChecker
    {
        public enum UpdateType
        {
            Any,
            ReleaseOnly,
            BetaOnly
        }

        private const string
            fileInfoAddress = "https://updates.example/?p=update",
            betaFileInfoAddress = "https://updates.example/?p=update&beta=true";

        /// <summary>
        /// Release and beta installers are saved to separate files next to the executable;
        /// DownloadGivenVersion chooses the same path again when it verifies the file.
        /// </summary>
        private readonly string fileSave = Application.StartupPath + "\\rtstupdate.msi";

        private readonly string betaFileSave = Application.StartupPath + "\\betaupdate.msi";
        private readonly WebClient webClient = new WebClient();
        /// <summary>
        /// progressPercent and downloadFinished are written by the WebClient event handlers and
        /// polled by DownloadGivenVersion.
        /// </summary>
        public int progressPercent = 0;
        public bool downloadFinished = false;
        public DateTime lastUpdateCheck;

        /// <summary>
        /// Indices of the reply's lines: version, file address, MD5; any lines after these are
        /// update notes.
        /// </summary>
        private const int
            versionField = 0,
            fileField = 1,
            md5Field = 2;

        /// <summary>
        /// Non-null while the confirmation dialog or its download is running;
        /// CheckAndDownloadNewVersion returns at once when it is set.
        /// </summary>
        private GUIConfirm confirm;

        public async Task RunManagedAutoUpdates(
            GUIMain guiMain,
            SoundPlayer soundPlayer,
            GUILogin login,
            TrayIcon icon)
        {
            // lastUpdateCheck starts as DateTime.MinValue, so the first call sees a very large
            // elapsed time and always passes the time threshold.
            TimeSpan elapsedTime = DateTime.Now.Subtract(lastUpdateCheck);
            if (!GlobalVariables.isProgramUpdating &&
                !GlobalVariables.isUpdateCheckInProgress &&
                elapsedTime.TotalMilliseconds > GlobalVariables.minimumAutoUpdateTime)
            {
                await CheckAndDownloadNewVersion(false, guiMain, soundPlayer, login, icon);
            }
        }

        /// <summary>
        /// Marks the program as updating, starts the download, and refreshes progress text every
        /// 500 ms until Completed fires. It then verifies the MD5; on a mismatch it deletes the
        /// file and clears the flags, and on a match it runs the installer and shuts down.
        /// </summary>
        public async Task DownloadGivenVersion(
            VersionInfo version,
            GUIMain guiMain,
            SoundPlayer soundPlayer,
            GUILogin login,
            TrayIcon trayIcon)
        {
            GlobalVariables.isProgramUpdating = true;
            if(FormExtensions.IsNotNullOrDisposed(guiMain)) guiMain.ShowUpdateText("Downloading update...");
            if(FormExtensions.IsNotNullOrDisposed(login)) login.ShowUpdateNotice("Downloading update...");
            // Any type other than Release downloads to the beta path.
            DownloadFile(version.type != VersioningType.Release, version.file);
            while (!downloadFinished)
            {
                string text = "Downloading update " + progressPercent.ToString() + "%";
                if(FormExtensions.IsNotNullOrDisposed(guiMain)) guiMain.ShowUpdateText(text);
                if(FormExtensions.IsNotNullOrDisposed(login)) login.ShowUpdateNotice(text);
                if(trayIcon != null) trayIcon.SetHoverText(text);
                await Task.Delay(500); //.5 second delay
            }
            string installerPath = version.type != VersioningType.Release ? betaFileSave : fileSave;
            if (!FileMatchesMd5(installerPath, version.md5))
            {
                // The reset lets a later download poll again instead of falling straight through
                // the loop.
                downloadFinished = false;
                GlobalVariables.isProgramUpdating = false;
                // Deletion failures are ignored so the message below is still shown.
                try
                {
                    if (File.Exists(installerPath))
                        File.Delete(installerPath);
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
                if(FormExtensions.IsNotNullOrDisposed(guiMain)) guiMain.HideUpdateText();
                MessageBox.Show("The downloaded update could not be verified and was not installed.");
                return;
            }
            Process.Start(installerPath);
            if(FormExtensions.IsNotNullOrDisposed(guiMain))
            {
                guiMain.HideUpdateText();
                guiMain.Close();
            }
            if(FormExtensions.IsNotNullOrDisposed(login)) login.Close();
            if(trayIcon != null) trayIcon.Shutdown();
            // Called only after the installer process has started and the windows and tray icon
            // are closed.
            RecursionMain.Shutdown(false);
        }

        /// <summary>
        /// Queries the chosen channels, picks a beta only when it is strictly newer, asks for
        /// confirmation, then downloads. alwaysAllowDownload shows the dialog even when neither
        /// channel reports a newer version.
        /// </summary>
        public async Task CheckAndDownloadNewVersion(
            bool displayDialogue,
            GUIMain guiMain,
            SoundPlayer soundPlayer,
            GUILogin login,
            TrayIcon trayIcon,
            bool displayLatestVersionInstalled = false,
            bool useLegacyMethod = false,
            UpdateType type = UpdateType.Any,
            bool alwaysAllowDownload = false)
        {
            // Only one check can show a dialog at a time.
            if (confirm != null)
                return;
            try
            {
                GlobalVariables.isUpdateCheckInProgress = true;
                lastUpdateCheck = DateTime.Now;

                // The placeholder keeps the Version comparison below valid when a channel is
                // skipped.
                VersionInfo infoRelease =
                    type == UpdateType.BetaOnly ? new VersionInfo("0.0.0.0") : await CheckForNewVersion(false, useLegacyMethod);
                infoRelease.type = VersioningType.Release;

                VersionInfo infoBeta =
                    type == UpdateType.ReleaseOnly ? new VersionInfo("0.0.0.0") : await CheckForNewVersion(true, useLegacyMethod);
                infoBeta.type = VersioningType.Beta;

                if (infoRelease.isNew || infoBeta.isNew || alwaysAllowDownload)
                {
                    var versionReleaseValue = new Version(infoRelease.version);
                    var versionBetaValue = new Version(infoBeta.version);
                    bool betaSelected = false;
                    if (versionBetaValue.CompareTo(versionReleaseValue) > 0)
                    {
                        if(displayDialogue)
                        {
                            if (MessageBox.Show("A new beta version is available!", "Beta Participation", MessageBoxButtons.YesNo) ==
                                DialogResult.Yes)
                            {
                                infoRelease = infoBeta;
                                betaSelected = true;
                            }
                            else if (!infoRelease.isNew)
                                return;
                        }
                        else
                        {
                            infoRelease = infoBeta;
                            betaSelected = true;
                        }
                    }

                    var info = $"Version {infoRelease.version} was found!\n\n";
                    info += infoRelease.updateInfo;

                    confirm = new GUIConfirm(false, false, false)
                    {
                        TopMost = true,
                        infoLabel = { Text = "FenviDex Updater" },
                        textBox = { Text = info },
                        infoLabel2 = { Text = "Do you wish to update?" }
                    };
                    GlobalVariables.updateConfirmationVisible = true;
                    // ShowDialog blocks until the user closes the dialog, so
                    // updateConfirmationVisible is true only while it is open.
                    confirm.ShowDialog();
                    GlobalVariables.updateConfirmationVisible = false;
                    try
                    {
                        if (confirm.confirmed)
                            await DownloadGivenVersion(betaSelected ? infoBeta : infoRelease, guiMain, soundPlayer, login, trayIcon);
                    }
                    finally
                    {
                        // Disposing and clearing confirm in finally keeps a failed download from
                        // blocking every later check.
                        confirm.Dispose();
                        confirm = null;
                    }
                }
                else
                {
                    if (displayLatestVersionInstalled)
                        MessageBox.Show("The latest version is installed.");
                }
            }
            finally
            {
                GlobalVariables.updateConfirmationVisible = false;
                GlobalVariables.isUpdateCheckInProgress = false;
            }
        }

        public async Task<VersionInfo> CheckForNewVersion(bool checkBeta = false, bool useLegacy = false)
        {
            VersionInfo versionInfo = new VersionInfo();
            HttpClient client = new HttpClient();
            versionInfo.version = "0.0.0.0";
            versionInfo.md5 = "0";
            versionInfo.file = "";
            versionInfo.updateInfo = "";

            if (!GlobalVariables.betaParticipate && checkBeta)
                return versionInfo;

            string address;
            if(useLegacy)
                address = checkBeta ? betaFileInfoAddress : fileInfoAddress;
            else address = checkBeta ? Network.BETA_UPDATE_ADDRESS : Network.RELEASE_UPDATE_ADDRESS;

            if (GlobalVariables.guid != Guid.Empty)
                address += $"&gid={GlobalVariables.guid}";

            // The running version and, when one is set, the guid are sent as query parameters.
            address += "&ver=" + GlobalVariables.VERSION_NUM;

            string fileInfo = "";
            bool success = false;
            // The legacy path uses a plain GET; otherwise the request goes through
            // GlobalVariables.network, and only a non-null reply with success set is used.
            if (useLegacy)
            {
                using (client)
                using (HttpResponseMessage response = await client.GetAsync(address))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        fileInfo = await response.Content.ReadAsStringAsync();
                        success = true;
                    }
                }
            }
            else
            {
                var networkMessage = GlobalVariables.network.CreateNetworkMessage();
                var data = await GlobalVariables.network.ServerPostJSON(networkMessage, address, false, 0, 30, true);
                if (data != null && data.success)
                {
                    fileInfo = data.plainText;
                    success = true;
                }
            }

            if(success)
            {
                // A reply with fewer than three lines throws IndexOutOfRangeException, and a
                // malformed version string throws from the Version constructor; both propagate to
                // the caller. A four-line reply gives one line of notes with a trailing newline.
                string[] serverVersionInfo = fileInfo.Split('\n');
                var versionCurrent = new Version(GlobalVariables.VERSION_NUM);
                var serverVersion = new Version(serverVersionInfo[versionField]);
                int result = serverVersion.CompareTo(versionCurrent);
                // The check is strictly greater, so a server version equal to the running one is
                // not new.
                if (result > 0)
                    versionInfo.isNew = true;

                versionInfo.file = serverVersionInfo[fileField];
                versionInfo.version = serverVersionInfo[versionField];
                versionInfo.md5 = serverVersionInfo[md5Field];
                for (int i = 3; i < serverVersionInfo.Length; ++i)
                    versionInfo.updateInfo += serverVersionInfo[i] + "\n";
            }

            return versionInfo;
        }

        /// <summary>
        /// Starts an asynchronous download to the release or beta path. While the client is busy,
        /// no new download starts and downloadFinished is left unchanged. The handlers are attached
        /// each time a download starts.
        /// </summary>
        public void DownloadFile(bool beta = false, string file = "")
        {
            if (file == "")
            {
                // Nothing to fetch: the download counts as finished, and the installer check fails.
                downloadFinished = true;
                return;
            }
            if (!webClient.IsBusy)
            {
                webClient.DownloadFileCompleted += Completed;
                webClient.DownloadProgressChanged += ProgressChanged;
                webClient.DownloadFileAsync(new Uri(file), beta ? betaFileSave : fileSave);
            }
        }

        /// <summary>
        /// BitConverter gives uppercase hex pairs joined by dashes, for example bytes 0A FF become
        /// "0A-FF" and then "0AFF". This is compared without regard to case against the trimmed
        /// expected value. An empty expected value or a missing file returns false.
        /// </summary>
        private static bool FileMatchesMd5(string path, string expected)
        {
            if (string.IsNullOrWhiteSpace(expected) || !File.Exists(path))
                return false;
            using (var md5 = MD5.Create())
            using (var stream = File.OpenRead(path))
            {
                string actual = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
                return string.Equals(actual, expected.Trim(), StringComparison.OrdinalIgnoreCase);
            }
        }

        //track the progress of the download
        private void ProgressChanged(object sender, DownloadProgressChangedEventArgs e) =>
            progressPercent = e.ProgressPercentage;

        /// <summary>
        /// DownloadFileCompleted fires on success, error or cancellation alike, so a failed
        /// download also ends the polling loop and is rejected by the MD5 check.
        /// </summary>
        private void Completed(object sender, AsyncCompletedEventArgs e) => downloadFinished = true;
    }
}
