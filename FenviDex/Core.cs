/*
 * Core runs the application's lifetime. Initialize builds the frame timer, updater, sound player
 * and D3DX interface, creates the Settings folder, loads stored settings into GlobalVariables and
 * starts the timer. HandleLogin runs a login message loop, and RunStartupSequence then loads
 * components and the distribution config. Each timer tick stops the timer, waits for earlier frame
 * tasks, runs Frame and restarts the timer, so a new frame starts only after the earlier ones have
 * finished. Frame polls the game pipe, checks the network response, picks the tick rate, finishes
 * downloads and runs key checks, timed triggers and plugin frames. Shutdown closes the forms,
 * saves settings and shuts down components, plugins, Lua, the overlay and the tray icon.
 */
using Newtonsoft.Json;
using static FenviDex.Network;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace FenviDex
{
    // ReSharper disable UnusedMember.Local
    // ReSharper disable MemberCanBePrivate.Local
    // ReSharper disable FieldCanBeMadeReadOnly.Local
    public sealed class Core
    {
        /// <summary>
        /// Set only by InitializeStatTracker and null until then. InitializeGuinan passes it to the
        /// new Guinan, so calling InitializeStatTracker first gives that instance a non-null value.
        /// </summary>
        private StatTracker            m_statTracker;

        /// <summary>
        /// Created in Initialize. UpdateCheck and UpdateToVersion forward to it together with
        /// whichever forms and tray icon exist at that moment.
        /// </summary>
        private UpdateChecker          m_updater;

        /// <summary>
        /// Set only by InitializeGuinan. IntegrateComponents skips LoadMethods while it is still
        /// null.
        /// </summary>
        private Guinan                 m_guinan;

        /// <summary>
        /// Created in Initialize and handed to Guinan, component activation and the installer. Its
        /// host pipe carries the game messages that HandleClientMessages reads.
        /// </summary>
        private D3DXInterface          m_d3d;

        /// <summary>
        /// Must exist before LoadConfig runs, because LoadConfig calls ChangeVolume and
        /// ListSoundDevices on it.
        /// </summary>
        private SoundPlayer            m_soundPlayer;

        /// <summary>
        /// Non-null only while HandleLogin runs. While it is set, Frame plays the login fade
        /// instead of component work and AdjustTickRate keeps the fast rate.
        /// </summary>
        private GUILogin               m_guiLogin;

        /// <summary>
        /// Created and cleared under m_guiMainLock. The form can be disposed while this field is
        /// still non-null, which is why callers test IsNotNullOrDisposed.
        /// </summary>
        private GUIMain                m_guiMain;

        /// <summary>
        /// Non-null only while OpenConfigurationMenu is running. IsConfigurationMenuOpen reads it
        /// to refuse a second menu.
        /// </summary>
        private GUIConfiguration       m_config;

        /// <summary>
        /// Holds the dialog only while ShowDialog in OpenModManager is running.
        /// </summary>
        private GUIModManager          m_modManager;

        /// <summary>
        /// Holds the dialog only while ShowDialog in OpenDistribution is running, so a call made
        /// during that time does nothing.
        /// </summary>
        private GUIDistribution        m_distribution;

        /// <summary>
        /// Created on demand by OpenTrayIcon and set back to null by Shutdown.
        /// </summary>
        private TrayIcon               m_trayIcon;

        /// <summary>
        /// Makes OpenGUIMain's create-and-show step and ClearGUIMain exclusive of each other.
        /// </summary>
        private readonly object        m_guiMainLock = new object();

        /// <summary>
        /// DateTime ticks at the previous frame. Zero marks the first frame, which then measures an
        /// elapsed time of 0.
        /// </summary>
        private long                   m_lastTime;

        /// <summary>
        /// The overlay switch as of the last call to EnableOrDisableD3DOverlay. A change from false
        /// to true triggers initialization there.
        /// </summary>
        private bool                   m_lastD3DEnabledValue;

        /// <summary>
        /// Set from the login form's result. It gates the main window, the configuration menu, the
        /// distribution dialog and managed updates.
        /// </summary>
        private bool                   m_loggedIn;

        /// <summary>
        /// Set by LogOut just before exiting, so HasLoggedOut reads true during shutdown.
        /// </summary>
        private bool                   m_loggedOut;

        /// <summary>
        /// One shared instance. Every "CoreClasses" lookup overwrites its statTracker and guinan,
        /// so all callers see the values from the latest call.
        /// </summary>
        private BindingCoreClasses     m_exposedCore = new BindingCoreClasses();

        /// <summary>
        /// Set in RunStartupSequence's finally block, even when start-up throws. Until then Frame
        /// does not call FinishDownloads.
        /// </summary>
        private bool                   m_startedUp;

        /// <summary>
        /// Captured from SynchronizationContext.Current on the first frame, which starts on the UI
        /// thread. SetAnimationInterval uses it to reach that thread.
        /// </summary>
        private SynchronizationContext m_syncContext;

        /// <summary>
        /// Interval in milliseconds used when no window is open and no game is connected. 5000
        /// gives one frame every 5 seconds.
        /// </summary>
        private int                    m_slowTickRate = 5000;

        /// <summary>
        /// A WinForms timer, so Tick is raised on the thread that runs the message loop.
        /// </summary>
        private System.Windows.Forms.Timer m_frameTimer;

        /// <summary>
        /// Frame tasks still running. Every add and remove takes a lock on the list.
        /// </summary>
        private readonly List<Task>    m_tasks = new List<Task>();

        /// <summary>
        /// Scratch map reused every frame. It is cleared before it is filled with the triggers that
        /// are due.
        /// </summary>
        private readonly Dictionary<TriggerConditionsManager, ComponentTriggerInformation>
            autoTriggersToUpdate =
                new Dictionary<TriggerConditionsManager, ComponentTriggerInformation>();

        /// <summary>
        /// Copies each stored setting into GlobalVariables. Every setting sits in its own try
        /// block, so one unreadable or invalid value is reported and skipped while the rest still
        /// load, and a skipped global keeps its earlier value. It needs m_soundPlayer, so it must
        /// run after Initialize has created it.
        /// </summary>
        public void LoadConfig()
        {
            try
            {
                GlobalVariables.retryCount = Properties.Settings.Default.RetryCount;
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex, "Load globals from disk error.", true);
            }

            try
            {
                GlobalVariables.betaParticipate = Properties.Settings.Default.BetaParticipate;
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex, "Load globals from disk error.", true);
            }

            try
            {
                GlobalVariables.animationInterval = Properties.Settings.Default.AnimationInterval;
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex, "Load globals from disk error.", true);
            }

            try
            {
                GlobalVariables.fullLogging = Properties.Settings.Default.FullLogging;
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex, "Load globals from disk error.", true);
            }

            try
            {
                GlobalVariables.startVisible = Properties.Settings.Default.StartProgramVisible;
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex, "Load globals from disk error.", true);
            }

            try
            {
                GlobalVariables.startWithWindows = Properties.Settings.Default.StartWithWindows;
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex, "Load globals from disk error.", true);
            }

            try
            {
                GlobalVariables.windowUserType = Properties.Settings.Default.WindowUserType;
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex, "Load globals from disk error.", true);
            }

            try
            {
                GlobalVariables.activeThreadCount = Properties.Settings.Default.ActiveThreadCount;
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex, "Load globals from disk error.", true);
            }

            try
            {
                GlobalVariables.hideTaskBar = Properties.Settings.Default.HideTaskBar;
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex, "Load globals from disk error.", true);
            }

            try
            {
                GlobalVariables.hideOnGameStart = Properties.Settings.Default.HideOnGameStart;
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex, "Load globals from disk error.", true);
            }

            try
            {
                GlobalVariables.mainFormPlacement = Properties.Settings.Default.MainFormPlacement;
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex, "Load globals from disk error.", true);
            }

            try
            {
                GlobalVariables.allowDownloadsWhileInGame =
                    Properties.Settings.Default.AllowDownloadWhileGameIsRunning;
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex, "Load globals from disk error.", true);
            }

            try
            {
                GlobalVariables.scriptConsole = Properties.Settings.Default.ScriptConsole;
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex, "Load globals from disk error.", true);
            }

            try
            {
                GlobalVariables.soundVolume = Properties.Settings.Default.Volume;
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex, "Load globals from disk error.", true);
            }

            try
            {
                // The volume is applied right after it is read, so the player starts at the stored
                // level.
                m_soundPlayer.ChangeVolume(GlobalVariables.soundVolume);
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex, "Load globals from disk error.", true);
            }

            try
            {
                GlobalVariables.waveOutSoundDevice = Properties.Settings.Default.SoundDevice;
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex, "Load globals from disk error.", true);
            }

            try
            {
                GlobalVariables.playSounds = Properties.Settings.Default.PlaySounds;
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex, "Load globals from disk error.", true);
            }

            try
            {
                // The stored int is cast to the enum without a range check.
                GlobalVariables.soundType = (SoundType)Properties.Settings.Default.SoundType;
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex, "Load globals from disk error.", true);
            }

            try
            {
                GlobalVariables.directSoundDeviceGuid = Properties.Settings.Default.DirectSoundDevice;
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex, "Load globals from disk error.", true);
            }

            try
            {
                GlobalVariables.hasHadSoundError = Properties.Settings.Default.HasHadSoundError;
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex, "Load globals from disk error.", true);
            }

            // The stored WaveOut device is checked against the WaveOut devices, whichever output
            // is selected. An index past the end of the list becomes -1; for example, a stored 3
            // with only 2 devices becomes -1.
            try
            {
                if (GlobalVariables.waveOutSoundDevice >= m_soundPlayer.ListSoundDevices(SoundType.WaveOut).Count)
                    GlobalVariables.waveOutSoundDevice = -1;
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex, "Load globals from disk error.", true);
            }

            try
            {
                GlobalVariables.enableD3D = Properties.Settings.Default.D3DOverlay;
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex, "Load globals from disk error.", true);
            }

            try
            {
                // Enum.Parse throws on a name that D3DDebugState does not define. The catch below
                // then leaves the earlier debug state in place.
                GlobalVariables.d3dDebugState =
                    (D3DDebugState)
                    Enum.Parse(typeof (D3DDebugState), Properties.Settings.Default.D3DDebugType);
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex, "Load globals from disk error.", true);
            }

            try
            {
                GlobalVariables.launcherConsole =
                    Properties.Settings.Default.DisplayLauncher;
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex, "Load globals from disk error.", true);
            }

            try
            {
                GlobalVariables.useLegacyHooks = Properties.Settings.Default.D3DUseLegacyHooks;
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex, "Load globals from disk error.", true);
            }

            try
            {
                GlobalVariables.midFunctionDelay = Properties.Settings.Default.D3DMidFunctionDelay;
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex, "Load globals from disk error.", true);
            }
        }

        /// <summary>
        /// Only assigns properties on Properties.Settings.Default; writing them to disk needs a
        /// separate Save on that object. It also writes GUID, AutoLogin, LastVersion and the two
        /// architecture values, which LoadConfig does not read back.
        /// </summary>
        public static void SaveConfig()
        {
            Properties.Settings.Default.BetaParticipate = GlobalVariables.betaParticipate;
            Properties.Settings.Default.GUID = GlobalVariables.guid;
            Properties.Settings.Default.FullLogging = GlobalVariables.fullLogging;
            Properties.Settings.Default.AutoLogin = GlobalVariables.autoLogin;
            Properties.Settings.Default.RetryCount = GlobalVariables.retryCount;
            Properties.Settings.Default.AnimationInterval = GlobalVariables.animationInterval;
            Properties.Settings.Default.StartProgramVisible = GlobalVariables.startVisible;
            Properties.Settings.Default.StartWithWindows = GlobalVariables.startWithWindows;
            Properties.Settings.Default.WindowUserType = GlobalVariables.windowUserType;
            Properties.Settings.Default.ActiveThreadCount = GlobalVariables.activeThreadCount;
            Properties.Settings.Default.HideTaskBar = GlobalVariables.hideTaskBar;
            Properties.Settings.Default.HideOnGameStart = GlobalVariables.hideOnGameStart;
            Properties.Settings.Default.MainFormPlacement = GlobalVariables.mainFormPlacement;
            Properties.Settings.Default.AllowDownloadWhileGameIsRunning = GlobalVariables.allowDownloadsWhileInGame;
            // The running version; OpenAboutPage shows the same number.
            Properties.Settings.Default.LastVersion = GlobalVariables.VERSION_NUM;
            Properties.Settings.Default.ScriptConsole = GlobalVariables.scriptConsole;
            Properties.Settings.Default.SoundDevice = GlobalVariables.waveOutSoundDevice;
            Properties.Settings.Default.PlaySounds = GlobalVariables.playSounds;
            Properties.Settings.Default.Volume = GlobalVariables.soundVolume;
            // Stored as an int; LoadConfig casts it back to SoundType.
            Properties.Settings.Default.SoundType = (int) GlobalVariables.soundType;
            Properties.Settings.Default.DirectSoundDevice = GlobalVariables.directSoundDeviceGuid;
            Properties.Settings.Default.HasHadSoundError = GlobalVariables.hasHadSoundError;
            Properties.Settings.Default.OverlayArchitecture = (int) GlobalVariables.overlayArchitecture;
            Properties.Settings.Default.AutoArchitecture = (int) GlobalVariables.selectedArchitecture;
            Properties.Settings.Default.D3DOverlay = GlobalVariables.enableD3D;
            // Stored by name so that LoadConfig's Enum.Parse can read it back.
            Properties.Settings.Default.D3DDebugType = GlobalVariables.d3dDebugState.ToString();
            Properties.Settings.Default.DisplayLauncher = GlobalVariables.launcherConsole;
            Properties.Settings.Default.D3DUseLegacyHooks = GlobalVariables.useLegacyHooks;
            Properties.Settings.Default.D3DMidFunctionDelay = GlobalVariables.midFunctionDelay;
        }

        /// <summary>
        /// Order matters here. The sound player must exist before LoadConfig uses it, and the
        /// interval is set before Start so the first tick already uses the stored animation
        /// interval.
        /// </summary>
        public void Initialize()
        {
            FileManager.InitializeFileManager();
            m_frameTimer = new System.Windows.Forms.Timer();
            m_updater = new UpdateChecker();
            m_soundPlayer = new SoundPlayer();
            m_d3d = new D3DXInterface();
            CreateDirectoryStructure();
            LoadConfig();
            SetAnimationInterval(GlobalVariables.animationInterval);
            m_frameTimer.Tick += frameUpdateTimer_Tick;
            m_frameTimer.Start();
        }

        /// <summary>
        /// Returns false and creates nothing when the type does not derive from Guinan. Otherwise
        /// it builds the instance from the stat tracker, sound player and D3DX interface, publishes
        /// it through StaticCoreReference and notifies the plugins, so it must run after
        /// Initialize.
        /// </summary>
        public bool InitializeGuinan(Type guinanType)
        {
            if (typeof (Guinan).IsAssignableFrom(guinanType))
            {
                StaticCoreReference.guinan = m_guinan =
                    (Guinan) GlobalFunctions.CreateInstance(guinanType, m_statTracker, m_soundPlayer, m_d3d);
                GlobalVariables.pluginManager.OnGuinanInitialize(m_guinan);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false when the type does not derive from StatTracker. Otherwise it creates the
        /// instance, publishes it and tells the plugins.
        /// </summary>
        public bool InitializeStatTracker(Type statTrackerType)
        {
            if (typeof (StatTracker).IsAssignableFrom(statTrackerType))
            {
                StaticCoreReference.statTracker =
                    m_statTracker = (StatTracker) GlobalFunctions.CreateInstance(statTrackerType);
                GlobalVariables.pluginManager.OnStatTrackerInitialize(m_statTracker);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Any exception is reported and ends start-up at the step that threw. m_startedUp is still
        /// set afterwards, so Frame begins finishing downloads either way.
        /// </summary>
        public void RunStartupSequence()
        {
            try
            {
                if (!IsUserLoggedIn())
                    LogOut();

                GlobalVariables.network.distribution.Initialize();
                GlobalLog.Log("Running application...", true, null);
                if (GlobalVariables.scriptConsole)
                {
                    ExpressionComponent.InitializeDebug();
                }

                OpenTrayIcon().Initialize();
                // The saved config is verified first: its permissions (local file access) decide
                // whether LoadComponents reads Settings\Components.xml.
                Distribution.DistributionConfigReturnCode configStatus = GlobalVariables.network.distribution.LoadAndVerifyUserConfig();
                LoadComponents(true);
                GlobalLog.Log("Loaded components.", false, null);

                // The server config is requested and mods are checked for enabling only when the
                // saved config verified successfully.
                if (configStatus == Distribution.DistributionConfigReturnCode.Success)
                {
                    GlobalVariables.network.distribution.RequestConfig(GlobalVariables.betaParticipate, false, true);
                    GlobalVariables.network.distribution.CheckForModsToEnable(false);
                }

                // The main window opens at start-up only when StartProgramVisible was stored as
                // true.
                if (GlobalVariables.startVisible)
                    OpenGUIMain();
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
            finally
            {
                m_startedUp = true;
            }
        }

        /// <summary>
        /// Returns whether a check was started. It is skipped while not logged in or while a game
        /// client process is running.
        /// </summary>
        public bool RunManagedAutoUpdates()
        {
            if (IsUserLoggedIn() && !IsGameClientRunning())
            {
                GlobalVariables.network.distribution.ManagedUpdateCheck();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Does nothing until the distribution reports it is ready to install.
        /// </summary>
        public void InstallManagedAutoUpdates(
            Distribution.UpdaterStartType restartType = Distribution.UpdaterStartType.DoNotRestart,
            bool promptOnRestart = false)
        {
            if (GlobalVariables.network.distribution.ReadyToInstall())
            {
                GlobalVariables.network.distribution.BeginInstall(GetD3D(), restartType, promptOnRestart);
                // Tells whether the install is restarting the program itself; when it is, nothing
                // further happens here.
                bool restartingProgram = GlobalVariables.network.distribution.RestartRequiredSystems();

                // If the program is not restarting but still needs a restart, only a note is
                // shown, and only when the main window is open. If no restart is needed at all,
                // mods are checked for enabling again.
                if (!restartingProgram && GlobalVariables.network.distribution.ProgramRestartRequired())
                {
                    if (m_guiMain.IsNotNullOrDisposed())
                    {
                        m_guiMain.ShowUpdateText("Restart required...");
                    }
                }
                else if (!restartingProgram)
                    GlobalVariables.network.distribution.CheckForModsToEnable(false);
            }
        }

        /// <summary>
        /// Shows the dialog modally, centred on the main window when that window is open and on the
        /// screen otherwise, then clears the field.
        /// </summary>
        public void OpenDistribution()
        {
            if (m_distribution == null && IsUserLoggedIn())
            {
                m_distribution = new GUIDistribution();
                if (m_guiMain.IsNotNullOrDisposed())
                {
                    m_distribution.StartPosition = FormStartPosition.CenterParent;
                    m_distribution.ShowDialog(m_guiMain);
                }
                else
                {
                    m_distribution.StartPosition = FormStartPosition.CenterScreen;
                    m_distribution.ShowDialog();
                }

                m_distribution = null;
            }
        }

        /// <summary>
        /// True when any process has one of the five names, given without extension. Performance
        /// counter shared resources are released before the result is returned.
        /// </summary>
        public static bool IsGameClientRunning()
        {
            bool result = Process.GetProcessesByName("PlanetSide2_x64").Length > 0 ||
                          Process.GetProcessesByName("PlanetSide2_x86").Length > 0 ||
                          Process.GetProcessesByName("PlanetSide2").Length > 0 ||
                          Process.GetProcessesByName("RecursionStage").Length > 0 ||
                          Process.GetProcessesByName("RecursionStage_x64").Length > 0;
            PerformanceCounter.CloseSharedResources();
            return result;
        }

        /// <summary>
        /// Guinan methods, when present, and game-state methods are loaded before AssembleAll, so
        /// assembly sees both.
        /// </summary>
        private void IntegrateComponents()
        {
            if (m_guinan != null)
                m_guinan.LoadMethods();
            GlobalVariables.componentManager.LoadGameStateMethods(GlobalVariables.gameState);
            GlobalVariables.componentManager.AssembleAll();
        }

        /// <summary>
        /// Always returns true.
        /// </summary>
        public bool LoadComponents(bool fromDisk = false)
        {
            try
            {
                // The cursor package is loaded first. Any failure below, including a cast error
                // when the package holds another type, is swallowed, so a missing cursor never
                // stops components from loading.
                byte[] data = (byte[]) FileManager.LoadObject("Cursor.rtst_PAK", null, false, true, typeof (byte[]));
                if (data != null)
                {
                    object cursorData = ComponentManager.CreateComponentFromPAK(data);
                    if (cursorData != null)
                    {
                        var cursor = (MenuComponents) cursorData;
                        // Marks the cursor so it cannot be removed.
                        cursor.disallowRemoval = true;
                        GlobalVariables.componentManager.AddCursor(cursor);
                    }
                }
            }
            catch (Exception)
            {
            }

            // Overlay menus are shut down before components are reloaded.
            m_d3d.ShutdownMenus();
            GlobalVariables.gameState.InitializeOnNull();
            if (fromDisk)
                GlobalVariables.componentManager.LoadComponentsFromFile();
            GlobalVariables.componentSettings.Assemble(GlobalVariables.COMPONENT_SETTINGS_PATH);
            // Components are activated only when loading from disk and the user has local file
            // access. Otherwise they are read but not refreshed.
            if (fromDisk && GlobalVariables.network.distribution.GetUser().HasLocalFileAccess())
            {
                RefreshAllComponents();
            }

            return true;
        }

        /// <summary>
        /// Plugins are notified, components integrated, input triggers loaded and menu components
        /// activated, in that order. The mod list in the open main window is redrawn last, through
        /// TSExecuteMethod.
        /// </summary>
        public void RefreshAllComponents()
        {
            GlobalVariables.pluginManager.OnAllComponentsLoaded();
            IntegrateComponents();
            LoadInputTriggers();
            GlobalVariables.componentManager.ActivateAllMenuComponents(m_d3d, m_statTracker, m_guinan, false);
            if (m_guiMain.IsNotNullOrDisposed())
            {
                var menu = m_guiMain.GetMainMenu();
                if (menu.IsNotNullOrDisposed())
                {
                    menu.TSExecuteMethod(new MethodInvoker(() => menu.VisualRefreshMods()));
                }
            }
        }

        /// <summary>
        /// Directory.CreateDirectory does nothing when the folder already exists.
        /// </summary>
        private void CreateDirectoryStructure()
        {
            Directory.CreateDirectory(Application.StartupPath + "\\Settings");
        }

        /// <summary>
        /// Component settings are applied before the input trigger references are resolved against
        /// them.
        /// </summary>
        public void LoadInputTriggers()
        {
            GlobalVariables.componentManager.LoadComponentSettings(GlobalVariables.componentSettings);
            GlobalVariables.componentSettings.LoadInputTriggerReferences();
        }

        public void OnGameStart()
        {
            GlobalVariables.gameConnected = true;
            // The window's visibility is recorded before it may be hidden, so that OnGameEnd can
            // restore it.
            GlobalVariables.wasVisibleBeforeGameStart = IsGUIMainOpen();
            if (GlobalVariables.hideOnGameStart)
                CloseGUIMain();
        }

        /// <summary>
        /// Runs when the game sends its Shutdown message.
        /// </summary>
        public void OnGameEnd()
        {
            GlobalVariables.gameConnected = false;
           // Restarts the host pipe so it is ready for the next game session.
           m_d3d.GetHost().Restart();
            if (GlobalVariables.wasVisibleBeforeGameStart)
                OpenGUIMain();
        }

        /// <summary>
        /// Normally sets the interval directly on the calling thread. While a second instance is
        /// flagged, the change is sent synchronously through the captured UI context, and it is
        /// dropped if no context has been captured yet. A zero or negative value makes the WinForms
        /// Timer setter throw.
        /// </summary>
        public void SetAnimationInterval(int value)
        {
            if (!GlobalVariables.secondInstanceOpen)
                m_frameTimer.Interval = value;
            else if (m_syncContext != null)
            {
                m_syncContext.Send(state => { m_frameTimer.Interval = value; }, null);
            }
        }

        /// <summary>
        /// Application.Run with no form blocks until the loop on this thread is ended. The frame
        /// timer keeps ticking during that time, and because m_guiLogin is set, each frame plays
        /// the login fade.
        /// </summary>
        public bool HandleLogin()
        {
            m_guiLogin = new GUILogin(this);
            m_guiLogin.Initialize();
            Application.Run();
            // Under Mono the ended loop leaves a plain context behind; the awaits of the start-up
            // must still come back to this UI thread.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            m_loggedIn = m_guiLogin.Succeeded();
            // Shown once the login loop has ended (under Mono its ExitThread closes the thread's
            // windows, the balloon too), and before anything saves the settings, because saving
            // overwrites LastVersion with this version.
            if (m_loggedIn)
                RecursionMain.HandleNewVersionChanges();
            // Clearing the form lets Frame switch to component work and lets AdjustTickRate drop
            // to the slow rate.
            m_guiLogin = null;
            return m_loggedIn;
        }

        public void UpdateFromPermissions()
        {
            // Checks only for null, not for disposal.
            if (m_guiMain != null)
                m_guiMain.DisplayModManager();
        }

        /// <summary>
        /// Forms are closed first, each followed by DoEvents so their close messages are handled.
        /// Settings are then saved, and only after that are components, plugins, Lua, the overlay
        /// and the tray icon shut down.
        /// </summary>
        public void Shutdown()
        {
            if (m_config.IsNotNullOrDisposed())
            {
                m_config.Close();
                Application.DoEvents();
            }

            if (m_guiMain.IsNotNullOrDisposed())
            {
                m_guiMain.TSExecuteMethod(new MethodInvoker(() => { m_guiMain.Close(); }));
                Application.DoEvents();
            }

            if (m_guiLogin.IsNotNullOrDisposed())
            {
                m_guiLogin.TSExecuteMethod(new MethodInvoker(() => { m_guiLogin.Close(); }));
                Application.DoEvents();
            }

            GlobalFunctions.SaveConfig();

            foreach (ComponentManager.ComponentContainer c in GlobalVariables.componentManager.components.Values)
                c.Component?.Deactivate(true);

            GlobalVariables.pluginManager.ShutdownAllPlugins();

            ExpressionComponent.ShutdownLua();

            if (m_d3d != null)
                m_d3d.Shutdown();

            if (m_trayIcon != null)
            {
                m_trayIcon.Shutdown();
                m_trayIcon = null;
            }
        }

        public void ClearGUIMain()
        {
            lock (m_guiMainLock)
                m_guiMain = null;
        }

        /// <summary>
        /// Lets CloseForm call itself again on the form's own thread.
        /// </summary>
        private delegate void CloseFormCallback(GUIForm form);

        /// <summary>
        /// Reuses the existing icon, but calls Initialize on every call.
        /// </summary>
        public TrayIcon OpenTrayIcon()
        {
            if (m_trayIcon == null)
            {
                m_trayIcon = new TrayIcon(this);
            }

            m_trayIcon.Initialize();
            return m_trayIcon;
        }

        public TrayIcon GetTrayIcon()
        {
            return m_trayIcon;
        }

        /// <summary>
        /// Returns null after the dialog closes, because the field is cleared first. A call made
        /// while the dialog is still open returns the open instance without showing it again.
        /// </summary>
        public GUIModManager OpenModManager()
        {
            if (m_modManager == null)
            {
                m_modManager = new GUIModManager("showAllRadioButton", null);
                m_modManager.ShowDialog(m_guiMain);
                m_modManager = null;
            }

            return m_modManager;
        }

        public bool IsGUIMainOpen()
        {
            return m_guiMain.IsNotNullOrDisposed();
        }

        public void CloseGUIMain()
        {
            if (IsGUIMainOpen())
                CloseForm(m_guiMain);
        }

        /// <summary>
        /// Invoke runs the callback synchronously on the form's thread. There the form is closed
        /// and m_guiMain is cleared, whichever form was passed in.
        /// </summary>
        public void CloseForm(GUIForm form)
        {
            if (form.InvokeRequired)
            {
                CloseFormCallback d = CloseForm;
                form.Invoke(d, new object[] {form});
            }
            else
            {
                form.Close();
                ClearGUIMain();
            }
        }

        /// <summary>
        /// Returns null when not logged in, or when the form is disposed or being disposed.
        /// Otherwise the existing form is reused, or a new one is created under the lock.
        /// </summary>
        public GUIMain OpenGUIMain()
        {
            if (!IsUserLoggedIn())
                return null;
            lock (m_guiMainLock)
            {
                if (m_guiMain == null)
                {
                    m_guiMain = new GUIMain(this);
                }

                if (m_guiMain.IsDisposed || m_guiMain.Disposing)
                    return null;
                m_guiMain.Visible = true;
                // Brings the window to the front by setting TopMost briefly, but only when no game
                // is connected.
                if (!GlobalVariables.gameConnected)
                {
                    m_guiMain.TopMost = true;
                    Application.DoEvents();
                    // Checked again because DoEvents may have processed a close of the form.
                    if (m_guiMain.IsNotNullOrDisposed())
                        m_guiMain.TopMost = false;
                }
            }

            return m_guiMain;
        }

        public StatTracker GetStatTracker()
        {
            return m_statTracker;
        }

        public Guinan GetGuinan()
        {
            return m_guinan;
        }

        public D3DXInterface GetD3D()
        {
            return m_d3d;
        }

        public SoundPlayer GetSoundPlayer()
        {
            return m_soundPlayer;
        }

        public GUIMain GetMainForm()
        {
            return m_guiMain;
        }

        public bool HasLoggedOut()
        {
            return m_loggedOut;
        }

        /// <summary>
        /// Runs every frame. A FAILED network response logs the user out, which exits the
        /// application.
        /// </summary>
        private void HandleResponseState()
        {
            if (GlobalVariables.network.GetResponseState() == ResponseState.FAILED)
                LogOut();
        }

        public void LogOut()
        {
            m_loggedOut = true;
            ExitApplication();
        }

        public void UpdateComponentsFromInputTrigger(ComponentTriggerInformation triggerInfo)
        {
            // Runs each listed component through the rules below, but only on a key state change.
            // A press on an inactive component activates it when its trigger expression succeeds.
            // A press on an active component evaluates the expression, ignores the result and
            // deactivates it. A release deactivates an active component only for PressHold keys.
            triggerInfo.SetOriginalComponentValues();
            foreach (Guid item in triggerInfo.guids)
            {
                BaseComponents component = GlobalVariables.componentManager.GetComponent(item);
                // GUIDs with no component are skipped.
                if (component == null)
                    continue;
                // The input reference is reparented to each component in turn, so after the loop
                // it points at the last one found.
                if (triggerInfo.registeredInputComponentInputRef != null)
                    triggerInfo.registeredInputComponentInputRef.parent = component;
                if (triggerInfo.registeredInputKeyRef != null && triggerInfo.registeredInputKeyRef.stateChange)
                {
                    if (triggerInfo.registeredInputKeyRef.isPressed)
                    {
                        if (!component.IsActive())
                        {
                            // Without a trigger condition, a press can never activate a component,
                            // though it can still deactivate one.
                            if (triggerInfo.registeredInputComponentInputRef != null &&
                                triggerInfo.registeredInputComponentInputRef.triggerConditionRef != null &&
                                triggerInfo.registeredInputComponentInputRef.triggerConditionRef.expressions
                                    .EvaluateExpression(m_statTracker, m_guinan,
                                        triggerInfo.registeredTriggersKeyRef).success)
                                component.Activate(m_d3d, m_statTracker, m_guinan);
                        }
                        else
                        {
                            if (triggerInfo.registeredInputComponentInputRef != null &&
                                triggerInfo.registeredInputComponentInputRef.triggerConditionRef != null)
                                triggerInfo.registeredInputComponentInputRef.triggerConditionRef.expressions
                                    .EvaluateExpression(m_statTracker, m_guinan, triggerInfo.registeredTriggersKeyRef);

                            component.Deactivate();
                        }
                    }
                    else if (triggerInfo.registeredInputKeyRef.pressType == InputPressType.PressHold &&
                             component.IsActive())
                    {
                        if (triggerInfo.registeredInputComponentInputRef != null &&
                            triggerInfo.registeredInputComponentInputRef.triggerConditionRef != null)
                            triggerInfo.registeredInputComponentInputRef.triggerConditionRef.expressions
                                .EvaluateExpression(m_statTracker, m_guinan, triggerInfo.registeredTriggersKeyRef);
                        component.Deactivate();
                    }
                }
            }
        }

        /// <summary>
        /// The fast animation interval applies while the main window is open, a game is connected,
        /// a second instance is flagged or the login form is open. Otherwise the 5000 ms slow rate
        /// applies. The interval is set only when it differs from the current one, for example 16
        /// to 5000 once every window has closed.
        /// </summary>
        public void AdjustTickRate()
        {
            if (IsGUIMainOpen()
                || GlobalVariables.gameConnected
                || GlobalVariables.secondInstanceOpen || m_guiLogin.IsNotNullOrDisposed())
            {
                if (GlobalVariables.animationInterval != m_frameTimer.Interval)
                    SetAnimationInterval(GlobalVariables.animationInterval);
            }
            else if (m_slowTickRate != m_frameTimer.Interval)
                SetAnimationInterval(m_slowTickRate);
        }

        public void UpdateNonComponentKeys(InputTriggers trigger, bool activate)
        {
            GlobalVariables.pluginManager.UpdateNonComponentKeys(trigger, activate);
        }

        /// <summary>
        /// Exceptions are reported here and not rethrown, so the tick handler's await completes
        /// normally.
        /// </summary>
        private async Task Frame()
        {
            try
            {
                // Captured once, on the first frame, while still on the UI thread.
                if (m_syncContext == null)
                    m_syncContext = SynchronizationContext.Current;
                HandleClientMessages();
                HandleResponseState();
                AdjustTickRate();
                // Opens the main window and then clears the flag, so this happens once for each
                // second instance.
                if (GlobalVariables.secondInstanceOpen)
                {
                    OpenGUIMain();
                    GlobalVariables.secondInstanceOpen = false;
                }

                if (m_startedUp)
                    GlobalVariables.network.distribution.FinishDownloads(false);
                // While an update is required, the frame ends here, before key checks, triggers
                // and plugins.
                if (GlobalVariables.network.distribution.IsUpdateRequired())
                    return;
                GlobalVariables.componentSettings.CheckKeyState(this);
                if (m_lastTime == 0)
                    m_lastTime = DateTime.Now.Ticks;
                // DateTime ticks are 100 ns, so 160,000 ticks between frames give a TimeSpan of 16
                // ms.
                long ticks = DateTime.Now.Ticks;
                var ts = new TimeSpan(ticks - m_lastTime);
                m_lastTime = ticks;
                if (m_guiLogin.IsNotNullOrDisposed())
                    m_guiLogin.PlayFadeAnimation((ulong) ts.TotalMilliseconds);
                else
                {
                    CheckComponentTriggerFrameTimings(ts.TotalMilliseconds);
                    await GlobalVariables.pluginManager.PluginsFrame(ts.TotalMilliseconds);
                }
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
        }

        /// <summary>
        /// Message types without a case are ignored.
        /// </summary>
        public void RunMessage(InMessage message)
        {
            switch ((MessageInType) message.type)
            {
                case MessageInType.ResetGraphics:
                    OnGameGraphicsReset();
                    break;
                case MessageInType.ResetPipe:
                    m_d3d?.GetHost()?.Restart();
                    break;
                case MessageInType.Shutdown:
                    OnGameEnd();
                    break;
                case MessageInType.OnAction:
                    OnGameAction(message);
                    break;
                case MessageInType.UpdatePanel:
                    UpdatePanelsFromGame(message);
                    break;
            }
        }

        private void HandleClientMessages()
        {
            // New game messages are read only while a game is connected. Messages already queued
            // are handled whether or not a game is connected.
            if (GlobalVariables.gameConnected && m_d3d != null)
            {
                NamedPipe host = m_d3d.GetHost();
                host?.ReceiveGameMessages();
            }

            if (m_d3d != null)
            {
                NamedPipe host = m_d3d.GetHost();

                // At most one message is handled per frame; three queued messages take three
                // frames.
                if (host != null && host.HasNewMessages())
                {
                    InMessage msg = default(InMessage);
                    if (host.GetFirstMessage(ref msg))
                        RunMessage(msg);
                }
            }
        }

        /// <summary>
        /// An unknown menu ID or control name passes null down the chain, and the action is
        /// silently skipped.
        /// </summary>
        private void OnGameAction(InMessage message)
        {
            MenuComponents component = GlobalVariables.componentManager.GetMenuComponentsByMenuID(message.menuID);
            var element = component?.GetElementByName(message.controlName);
            element?.RunActionsFromMessage(message, m_statTracker, m_guinan);
        }

        /// <summary>
        /// The reset flag stays true while components are deactivated and menus reactivated. After
        /// a 10 ms pause, every trigger is evaluated again before the flag is cleared.
        /// </summary>
        private void OnGameGraphicsReset()
        {
            GlobalVariables.gameDeviceReset = true;
            GlobalVariables.componentManager.DeactivateComponents();
            GlobalVariables.componentManager.ActivateAllMenuComponents(m_d3d, m_statTracker, m_guinan, false);
            Thread.Sleep(10);
            GlobalVariables.componentSettings.CheckComponentTriggers(m_statTracker, m_guinan, m_d3d,
                GlobalVariables.componentSettings.triggers);
            GlobalVariables.gameDeviceReset = false;
        }

        /// <summary>
        /// The position is written only when the component, its exposed options and the panel entry
        /// all exist; otherwise the message is ignored.
        /// </summary>
        private void UpdatePanelsFromGame(InMessage msg)
        {
            MenuComponents component = GlobalVariables.componentManager.GetMenuComponentsByMenuID(msg.menuID);
            ComponentExposedOptions options;
            if (component != null &&
                GlobalVariables.componentSettings.settingsManager.exposedOptions.
                    TryGetValue(component.GetGuid(), out options))
            {
                PositionComponents pc;
                if (options.positions.TryGetValue(msg.panelID, out pc))
                {
                    pc.x = msg.x;
                    pc.y = msg.y;
                }
            }
        }

        /// <summary>
        /// Each auto-update trigger is handed the elapsed milliseconds. The ones whose interval is
        /// hit are collected and evaluated together in a single call, and no call is made when none
        /// are due.
        /// </summary>
        private void CheckComponentTriggerFrameTimings(double frameTime)
        {
            if (GlobalVariables.componentSettings.autoUpdateTriggers != null &&
                GlobalVariables.componentSettings.autoUpdateTriggers.Count > 0)
            {
                autoTriggersToUpdate.Clear();
                foreach (
                    KeyValuePair<TriggerConditionsManager, ComponentTriggerInformation> item in
                        GlobalVariables.componentSettings.autoUpdateTriggers)
                {
                    if (item.Key.TimeIntervalHit(frameTime))
                        autoTriggersToUpdate.Add(item.Key, item.Value);
                }

                if (autoTriggersToUpdate.Count > 0)
                    GlobalVariables.componentSettings.CheckComponentTriggers(m_statTracker, m_guinan, m_d3d,
                        autoTriggersToUpdate);
            }
        }

        /// <summary>
        /// A value whose type is exactly InputTriggers is replaced by the trigger the component
        /// settings hold for it. Any other value is returned as it is, and a missing variable gives
        /// null.
        /// </summary>
        public object GetScriptLocalOrGlobalVariable(ExposedLibrary libraryItem)
        {
            if (libraryItem.scriptVariable != null)
            {
                if (libraryItem.scriptVariable.Value != null)
                {
                    if (libraryItem.scriptVariable.Value.GetType() == typeof (InputTriggers))
                        return GlobalVariables.componentSettings.GetInputTrigger(
                            (InputTriggers) libraryItem.scriptVariable.Value);
                }
            }

            return libraryItem.scriptVariable?.Value;
        }

        /// <summary>
        /// Non-Core scopes read a script variable. Core items are chosen by type name, and unknown
        /// names are passed to the plugins, whose result is returned without the number conversion
        /// below.
        /// </summary>
        public object GetLibraryItem(ExposedLibrary libraryItem, StatTracker statTracker, Guinan guinan)
        {
            if (libraryItem == null)
                return null;

            object obj = null;

            if (libraryItem.scoping != VariableScope.Core)
            {
                obj = GetScriptLocalOrGlobalVariable(libraryItem);
            }
            else
            {
                switch (libraryItem.selectedType)
                {
                    case "GameState":
                        // GameState gives null unless Guinan tracks the selected method group.
                        if (guinan != null && libraryItem.selectedMethodGroup != null &&
                            guinan.TrackedMethods.ContainsKey(libraryItem.selectedMethodGroup))
                            obj = new KeyValuePair<MethodGroup, MethodStreakGroupTracking>(libraryItem.selectedMethodGroup,
                                guinan.TrackedMethods[libraryItem.selectedMethodGroup]);

                        break;
                    case "TrackedPlayer":
                        if (statTracker != null)
                            obj = statTracker.GetPlayer();
                        break;
                    case "SessionStats":
                        if (statTracker != null)
                            obj = statTracker.GetSessionStats();
                        break;
                    case "EventLogs":
                        if (statTracker != null)
                            obj = statTracker.GetExposedEventLogs();
                        break;
                    case "CoreClasses":
                        m_exposedCore.statTracker = statTracker;
                        m_exposedCore.guinan = guinan;
                        obj = m_exposedCore;
                        break;
                    default:
                        return GlobalVariables.pluginManager.GetExternalLibraryItem(libraryItem.selectedType, statTracker,
                            guinan);
                }
            }

            // Numeric types accepted by IsNumeric become float, and bools become 1f or 0f. For
            // example, an int 3 gives 3.0f and true gives 1.0f.
            if (obj != null)
            {
                Type objType = obj.GetType();

                if (objType.IsNumeric())
                    obj = Convert.ToSingle(obj);
                else if (objType == typeof (bool))
                    obj = (bool) obj ? 1.0f : 0.0f;
            }

            return obj;
        }

        /// <summary>
        /// Forwards the current main window, login form and tray icon, any of which may be null.
        /// </summary>
        public async Task UpdateCheck(bool displayDialogue, bool showNoNewUpdates = false,
            bool useLegacy = false, UpdateChecker.UpdateType type = UpdateChecker.UpdateType.Any,
            bool allowAnyVersion = false)
        {
            await
                m_updater.CheckAndDownloadNewVersion(displayDialogue, m_guiMain, m_soundPlayer, m_guiLogin, m_trayIcon,
                    showNoNewUpdates, useLegacy, type, allowAnyVersion);
        }

        private async Task UpdateToVersion(VersionInfo version)
        {
            await m_updater.DownloadGivenVersion(version, m_guiMain, m_soundPlayer, m_guiLogin, m_trayIcon);
        }

        private void InitializeD3D()
        {
            if (m_d3d != null)
                m_d3d.Initialize();
        }

        public bool IsUserLoggedIn()
        {
            return m_loggedIn;
        }

        public System.Windows.Forms.Timer GetFrameTimer()
        {
            return m_frameTimer;
        }

        public int GetSlowTickRate()
        {
            return m_slowTickRate;
        }

        /// <summary>
        /// Example: going from off to on calls Initialize. Staying on re-initializes only when
        /// forced, and turning off calls Shutdown on every call.
        /// </summary>
        public void EnableOrDisableD3DOverlay(bool value, bool forceInitialize = false)
        {
            GlobalVariables.enableD3D = value;

            if (GlobalVariables.enableD3D)
            {
                if (m_lastD3DEnabledValue != value || forceInitialize)
                {
                    InitializeD3D();
                }
            }
            else
            {
                if (m_d3d != null)
                    m_d3d.Shutdown();
            }

            m_lastD3DEnabledValue = GlobalVariables.enableD3D;
        }

        public bool IsConfigurationMenuOpen()
        {
            return m_config != null;
        }

        /// <summary>
        /// This is async void, so every exception has to be caught here.
        /// </summary>
        private async void frameUpdateTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // The timer is stopped so no further tick fires while this one is awaiting.
                lock (m_frameTimer)
                    m_frameTimer.Stop();
                // Waits for any frame tasks that are still running before starting a new one.
                await Task.WhenAll(m_tasks);
                Task task;
                lock (m_tasks)
                    m_tasks.Add(task = Frame());
                await Task.Run(() => task);
                lock (m_tasks)
                    m_tasks.Remove(task);
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
            finally
            {
                // The timer is restarted even after an error, so frames keep running.
                try
                {
                    lock (m_frameTimer)
                        m_frameTimer.Start();
                }
                catch (Exception ex)
                {
                    ErrorHandling.HandleException(ex);
                }
            }
        }

        public void ExitApplication(bool prompt = false)
        {
            // Answering No leaves the application running.
            if (prompt)
            {
                if (MessageBox.Show("Exit Program?", "FenviDex", MessageBoxButtons.YesNo) ==
                    DialogResult.Yes)
                    RecursionMain.Shutdown();
            }
            else
                RecursionMain.Shutdown();
        }

        public void OpenAboutPage()
        {
            // Modal dialog, disposed by the using block once it closes.
            using (var about = new GUIAbout(m_soundPlayer))
            {
                about.SetTitle("FenviDex");
                about.SetVersion("Version 0.11.0.9");
                about.ShowDialog(m_guiMain);
            }
        }

        public void OpenChangeLog()
        {
            using (var log = new GUIChangelog())
            {
                log.ShowDialog(m_guiMain);
            }
        }

        public void OpenConfigurationMenu(string tabName = null)
        {
            // Returns early when a menu is already open or the user is not logged in. When the
            // dialog is cancelled, only the close at the end takes effect.
            if (IsConfigurationMenuOpen() || !IsUserLoggedIn())
                return;
            m_config = new GUIConfiguration(m_soundPlayer, this, tabName);
            if (m_guiMain.IsNotNullOrDisposed())
            {
                m_config.StartPosition = FormStartPosition.CenterParent;
                m_config.ShowDialog(m_guiMain);
            }
            else
            {
                m_config.StartPosition = FormStartPosition.CenterScreen;
                m_config.ShowDialog();
            }

            if (m_config.IsConfirmed())
            {
                if (m_guiMain != null)
                    m_guiMain.CheckInGameOverlay(m_config.enableIngameOverlayCheckBox.Checked);
                // A change of architecture shuts the overlay down and resets
                // m_lastD3DEnabledValue. If the overlay checkbox is ticked,
                // EnableOrDisableD3DOverlay below then initializes it again with the new
                // architecture.
                if ((int) GlobalVariables.overlayArchitecture != m_config.overlayVersionList.SelectedIndex)
                {
                    if (m_d3d != null)
                    {
                        m_d3d.Shutdown();
                        m_lastD3DEnabledValue = false;
                    }

                    GlobalVariables.overlayArchitecture = (OverlayArchitecture) m_config.overlayVersionList.SelectedIndex;
                }

                // The debug state and the legacy hooks setting are stored together, and
                // SetDebugState is called when either one changes.
                if ((int) GlobalVariables.d3dDebugState != m_config.d3dDebugComboBox.SelectedIndex
                    || GlobalVariables.useLegacyHooks != m_config.legacyHooksCheckBox.Checked)
                {
                    GlobalVariables.useLegacyHooks = m_config.legacyHooksCheckBox.Checked;
                    GlobalVariables.d3dDebugState = (D3DDebugState) m_config.d3dDebugComboBox.SelectedIndex;
                    m_d3d?.SetDebugState(GlobalVariables.d3dDebugState);
                }

                EnableOrDisableD3DOverlay(m_config.enableIngameOverlayCheckBox.Checked);
                SetAnimationInterval(GlobalVariables.animationInterval);
            }

            // Closed after ShowDialog returns, and the field is cleared so the menu can be opened
            // again.
            m_config.Close();
            m_config = null;
        }
    }
    // ReSharper restore FieldCanBeMadeReadOnly.Local
    // ReSharper restore MemberCanBePrivate.Local
    // ReSharper restore UnusedMember.Local
}
