using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace FenviDex
{
    /// <summary>
    /// The program's side of the in-game overlay: the game pipe (NamedPipe) and the launcher that
    /// puts the overlay into the game. Until Initialize nothing runs and GetHost is null.
    /// </summary>
    public class D3DXInterface
    {
        private NamedPipe m_host;
        private Process m_launcher;

        /// <summary>
        /// Opens the game pipe, and starts the launcher when its executable stands beside the
        /// program.
        /// </summary>
        public void Initialize()
        {
            m_host = new NamedPipe();
            m_host.Start();
            StartLauncher(GlobalVariables.d3dDebugState);
        }

        /// <summary>
        /// Stops the launcher and closes the pipe, which ends a game session that was running.
        /// Does nothing when nothing runs.
        /// </summary>
        public void Shutdown()
        {
            StopLauncher();
            if (m_host != null)
            {
                m_host.Close();
                m_host = null;
                GlobalVariables.gameConnected = false;
            }
        }

        /// <summary>
        /// Tells the overlay to drop the panels of every menu.
        /// </summary>
        public void ShutdownMenus()
        {
            if (m_host == null)
                return;
            PanelMessage message = new PanelMessage();
            NamedPipe.InitializePanelMessage(ref message);
            message.type = (int)OutMessageType.PANEL_RESET;
            message.menuID = -1;
            message.panelID = -1;
            m_host.SendPanelMessage(message);
        }

        public NamedPipe GetHost()
        {
            return m_host;
        }

        /// <summary>
        /// Sends the menu's panel messages; false when they cannot all be sent.
        /// </summary>
        public bool ShowMenu(MenuComponents menu)
        {
            if (m_host == null)
                return false;
            foreach (PanelMessage message in menu.pipeMessages)
            {
                if (!m_host.SendPanelMessage(message))
                    return false;
            }
            return true;
        }

        public void ShowPanel(PanelMessage message)
        {
            if (m_host != null)
                m_host.SendPanelMessage(message);
        }

        /// <summary>
        /// The launcher reads its settings from its command line, so a running launcher is started
        /// again with the new level.
        /// </summary>
        public void SetDebugState(D3DDebugState state)
        {
            if (m_launcher != null && !m_launcher.HasExited)
            {
                StopLauncher();
                StartLauncher(state);
            }
        }

        /// <summary>
        /// The launcher's process name, without extension, for the chosen overlay architecture.
        /// </summary>
        public static string GetDXLauncherName()
        {
            bool is64 = Environment.Is64BitOperatingSystem
                && (GlobalVariables.overlayArchitecture == OverlayArchitecture.X64
                    || GlobalVariables.overlayArchitecture == OverlayArchitecture.AUTO && GlobalVariables.selectedArchitecture == OverlayArchitecture.X64);
            return is64 ? "RecursionStage_x64" : "RecursionStage";
        }

        private void StartLauncher(D3DDebugState debugState)
        {
            string path = Path.Combine(Application.StartupPath, GetDXLauncherName() + ".exe");
            if (!File.Exists(path))
                return;
            string arguments = "-console " + GlobalVariables.launcherConsole + " -legacyhooks " + GlobalVariables.useLegacyHooks
                + " -midfunctiondelay " + GlobalVariables.midFunctionDelay + " -debug " + debugState;
            try
            {
                m_launcher = Process.Start(new ProcessStartInfo(path, arguments)
                {
                    UseShellExecute = false,
                    CreateNoWindow = !GlobalVariables.launcherConsole
                });
            }
            catch (Exception ex)
            {
                GlobalLog.Log("Overlay launcher did not start: " + ex.Message);
            }
        }

        private void StopLauncher()
        {
            if (m_launcher != null && !m_launcher.HasExited)
                m_launcher.Kill();
            m_launcher = null;
        }
    }

    /// <summary>
    /// The overlay build to start; the options list shows them in this order.
    /// </summary>
    public enum OverlayArchitecture
    {
        AUTO,
        X86,
        X64
    }

    /// <summary>
    /// The overlay's debug output, saved by name; the options combo shows them in this order.
    /// </summary>
    public enum D3DDebugState
    {
        Off,
        Basic,
        Verbose
    }

    /// <summary>
    /// Overlay presets (MenuComponents.RestoreDefaults); none is defined yet.
    /// </summary>
    public enum D3DX_CONST
    {
    }
}
