/*
 * Holds one static Core and a shutting-down flag, and offers startup and shutdown helpers.
 * LoadProgramVariables copies saved settings into GlobalVariables, creating a persistent Guid on
 * first use. CheckVCRuntime and LaunchVCRedist pick x86 or x64 from those architecture values,
 * then detect the Visual C++ 2013 runtime through registry keys or run its installer. Version
 * helpers compare the running or a given version with the saved LastVersion.
 */
using System;
using System.Diagnostics;
using Microsoft.Win32;
using static FenviDex.Network.Distribution;

namespace FenviDex
{
    public class RecursionMain
    {
        /// <summary>
        /// Created when the type is first used. GetCore always returns this same instance;
        /// PluginManager passes it to each plugin through LinkHost.
        /// </summary>
        private static Core m_core = new Core();
        private static bool m_shuttingDown;

        public static Core GetCore()
        {
            return m_core;
        }

        public static void Initialize()
        {
            m_core.Initialize();
        }

        public static bool IsShuttingDown()
        {
            return m_shuttingDown;
        }

        public static void Shutdown(bool skipUpdateInstall = false)
        {
            // The flag is set first, so IsShuttingDown already reports true while the update
            // install and the Core shutdown run.
            m_shuttingDown = true;

            // Begin program upgrade if any
            if (!skipUpdateInstall && GlobalVariables.network.distribution.ReadyToInstall())
            {
                // A ready update is started before the Core shuts down, unless the caller skips
                // it.
                GlobalVariables.network.distribution.BeginInstall(m_core.GetD3D(), UpdaterStartType.DoNotRestart, false);
            }

            m_core.Shutdown();
            System.Windows.Forms.Application.Exit();
        }

        public static void ClearAutoLogin()
        {
            GlobalVariables.autoLogin = Properties.Settings.Default.AutoLogin = false;
        }

        public static void HandleNewVersionChanges()
        {
            if (IsThisVersionNew())
            {
                m_core.GetTrayIcon().DisplayNewInstalledVersion();
            }
        }

        /// <summary>
        /// System.Version compares part by part as numbers, so a LastVersion of "1.2" is less than
        /// "1.10". Either string must parse as a version, or the constructor throws.
        /// </summary>
        public static bool LastVersionLessThan(string compareVersion)
        {
            var v1 = new Version(Properties.Settings.Default.LastVersion);
            var v2 = new Version(compareVersion);
            return v1 < v2;
        }

        public static void LoadProgramVariables()
        {
            // AutoArchitecture decides the selected architecture. When it is AUTO, the OS bitness
            // picks X64 or X86 and overlayArchitecture stays AUTO; otherwise overlayArchitecture
            // comes from its own setting.
            GlobalVariables.selectedArchitecture = (OverlayArchitecture)Properties.Settings.Default.AutoArchitecture;
            if (GlobalVariables.selectedArchitecture == OverlayArchitecture.AUTO)
            {
                GlobalVariables.selectedArchitecture = (Environment.Is64BitOperatingSystem ? OverlayArchitecture.X64 : OverlayArchitecture.X86);
                GlobalVariables.overlayArchitecture = OverlayArchitecture.AUTO;
            }
            else
            {
                GlobalVariables.overlayArchitecture = (OverlayArchitecture)Properties.Settings.Default.OverlayArchitecture;
            }
            GlobalVariables.autoLogin = Properties.Settings.Default.AutoLogin;
            GlobalVariables.guid = Properties.Settings.Default.GUID;
            // An empty saved Guid is replaced with a new one and saved, so later runs reuse the
            // same value.
            if (GlobalVariables.guid == Guid.Empty)
            {
                GlobalVariables.guid = Guid.NewGuid();
                Properties.Settings.Default.GUID = GlobalVariables.guid;
                GlobalFunctions.SaveConfig();
            }
        }

        public static bool IsThisVersionNew()
        {
            var thisVersion = new Version(GlobalVariables.VERSION_NUM);
            var lastVersion = new Version(Properties.Settings.Default.LastVersion);
            // Strictly greater, so an unchanged version returns false and no new-version notice is
            // shown.
            return thisVersion.CompareTo(lastVersion) > 0;
        }

        /// <summary>
        /// Only the key's existence is checked. When it is missing, the optional prompt shows,
        /// enableD3D is cleared and the form's overlay option is turned off. Returns whether the
        /// key was found.
        /// </summary>
        public static bool CheckDXVersion(GUIMain form, bool displayPrompt = true)
        {
            RegistryKey check = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\DirectX", false);
            if (check == null)
            {
                if (displayPrompt)
                    System.Windows.Forms.MessageBox.Show("DirectX 9 appears to be missing. The In-Game overlay will be disabled.");
                GlobalVariables.enableD3D = false;
                form.CheckInGameOverlay(false);
            }
            check?.Close();
            return (check != null);
        }

        private static bool CheckVC86RunTime()
        {
            RegistryKey check = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\DevDiv\VC\Servicing\12.0", false);
            check?.Close();
            return (check != null);
        }

        private static bool CheckVC64RunTime()
        {
            // No runtime required for non-64bit
            if (!Environment.Is64BitOperatingSystem)
                return true;

            RegistryKey check = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\VisualStudio\12.0\VC\Runtimes\x64", false);
            check?.Close();
            return (check != null);
        }

        /// <summary>
        /// A forced X86 always checks the x86 runtime. For X64 and every other value, the x64
        /// runtime is checked only when the selected architecture is X64 on a 64-bit OS. Example:
        /// X64 on a 32-bit OS checks x86.
        /// </summary>
        public static bool CheckVCRuntime()
        {
            switch (GlobalVariables.overlayArchitecture)
            {
                case OverlayArchitecture.X86: // User forced an architecture
                    return CheckVC86RunTime();

                case OverlayArchitecture.X64:
                    if (GlobalVariables.selectedArchitecture == OverlayArchitecture.X64 && Environment.Is64BitOperatingSystem)
                        return CheckVC64RunTime();
                    return CheckVC86RunTime();

                default:
                    if (GlobalVariables.selectedArchitecture == OverlayArchitecture.X64 && Environment.Is64BitOperatingSystem)
                        return CheckVC64RunTime();
                    return CheckVC86RunTime();
            }
        }

        public static bool LaunchVCRedist()
        {
            bool is64;
            switch (GlobalVariables.overlayArchitecture)
            {
                case OverlayArchitecture.X86:
                    is64 = false;
                    break;

                case OverlayArchitecture.X64:
                    // Here a forced X64 depends only on OS bitness, not on selectedArchitecture.
                    is64 = Environment.Is64BitOperatingSystem;
                    break;

                default:
                    is64 = GlobalVariables.selectedArchitecture == OverlayArchitecture.X64 && Environment.Is64BitOperatingSystem;
                    break;
            }
            string architecture = is64 ? "x64" : "x86";
            if (System.Windows.Forms.MessageBox.Show("Visual C++ 2013 " + architecture + " Runtime is required for the in-game overlay. Do you wish to install it?", "FenviDex", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                // The installer is run from the program's startup folder and waited on. The method
                // returns true whenever the user answered Yes, whatever the installer's result.
                Process p = Process.Start(is64 ? System.Windows.Forms.Application.StartupPath + "\\vcredist_x64.exe" : System.Windows.Forms.Application.StartupPath + "\\vcredist_x86.exe");
                if (p != null) p.WaitForExit();
                p?.Dispose();
                return true;
            }
            return false;
        }
    }
}
