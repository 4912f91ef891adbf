/*
 * Holds the program's shared state as static members: fixed names and paths, the current game
 * state, the component and plugin managers, a player cache, and runtime options for sound,
 * logging, overlay and threading. Other code reads and writes these directly, such as GlobalLog
 * checking fullLogging and GlobalFunctions.SaveConfig saving componentSettings, componentManager
 * and pluginManager. The game state is swapped only through InitializeNewGameState or
 * SetGameState, and both gameState and GetCurrentGameState return that same field.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows.Forms;
using Polenter.Serialization;
using FenviDex.Properties;

namespace FenviDex
{
	public sealed class GlobalVariables
	{
		public const string VERSION_NUM = "0.11.0.9";
		public const string PROGRAM_TITLE = "FenviDex";
		public const string PROGRAM_TITLE_LONG = "Real Time Stat Tracker";
		public const string COMPONENT_CONFIG_FILE_EXT = ".rtst_cmp";
		public const string COMPONENT_PACK_FILE_EXT = ".rtst_pak";
		public const string COMPONENT_DIR = "Components";
		public const string SETTINGS_DIR = "Settings";
		public const string MOD_DIR = "Mods";
		/// <summary>
		/// These paths depend on Application.StartupPath, which is only known at run time, so they
		/// are static fields rather than constants.
		/// </summary>
		public static string COMPONENT_SETTINGS_PATH = Application.StartupPath + @"\" + SETTINGS_DIR + @"\ComponentSettings.xml";
		public static string LOADED_COMPONENT_PATH = Application.StartupPath + @"\" + SETTINGS_DIR + @"\Components.xml";
		public static string MODS_PATH = Application.StartupPath + @"\" + MOD_DIR;

		public static Guid guid;
		public static string mainFormPlacement;
		public static GameStateComponents gameState { get { return m_gameState; } }

		/// <summary>
		/// GlobalFunctions.CreateInstance is called with no arguments, so the type needs a public
		/// parameterless constructor. It must also be GameStateComponents or a subclass, or the
		/// cast throws InvalidCastException.
		/// </summary>
		public static void InitializeNewGameState(Type type)
		{
			m_gameState = (GameStateComponents)GlobalFunctions.CreateInstance(type);
		}
		public static void SetGameState(GameStateComponents gs)
		{
			m_gameState = gs;
		}

		public static GameStateComponents GetCurrentGameState()
		{
			return m_gameState;
		}

		/// <summary>
		/// Starting with a default instance keeps gameState non-null before either setter runs.
		/// </summary>
		private static GameStateComponents m_gameState = new GameStateComponents();

		public static ComponentManager componentManager = new ComponentManager();

		public static Dictionary<Int64, Player> playerCache = new Dictionary<Int64, Player>();

		public static int minimumAutoUpdateTime = 3600000;
		public static bool autoLogin = false;
		public static bool betaParticipate = false;
		public static SoundType soundType = SoundType.WaveOut;
		public static Guid directSoundDeviceGuid = Guid.Empty;
		public static int waveOutSoundDevice = -1;
		public static int soundVolume = 5;
		public static bool playSounds = true;
		/// <summary>
		/// When false, GlobalLog.Log drops messages for its default log file, but still writes to
		/// any other path it is given.
		/// </summary>
		public static bool fullLogging = false;
		public static bool updateConfirmationVisible = false;
		public static bool isUpdateCheckInProgress = false;
		public static bool isProgramUpdating = false;
		public static int retryCount = 4;
		public static int animationInterval = 5;
		public static int threadWaitTimeout = 1000;
		/// <summary>
		/// UpdateProgramRegistryStartup passes this value and windowUserType to RTSTElevated.exe as
		/// command-line text.
		/// </summary>
		public static bool startWithWindows = false;
		public static bool startVisible = true;
		public static int windowUserType = 0;
		public static int activeThreadCount = 8;
		public static bool advancedMultithreading = false;
		public static bool hideTaskBar = false;
		public static bool hideOnGameStart = true;
		public static bool wasVisibleBeforeGameStart = false;
		public static bool allowDownloadsWhileInGame = true;
		public static Theme theme = new Theme();
		public static OverlayArchitecture overlayArchitecture = OverlayArchitecture.AUTO;
		public static OverlayArchitecture selectedArchitecture = OverlayArchitecture.AUTO;
		public static D3DDebugState d3dDebugState = D3DDebugState.Off;
		public static bool enableD3D = true;
		public static bool hasHadSoundError = false;
		public static bool scriptConsole = false;
		public static bool gameConnected = false;
		public static bool launcherConsole = false;
		public static bool gameDeviceReset = false;
		public static bool secondInstanceOpen = false;
		public static bool useLegacyHooks = false;
		public static int midFunctionDelay = 15000;

		public static SettingsComponents componentSettings = new SettingsComponents();
		public static readonly PluginManager pluginManager = new PluginManager();
		public static readonly Network network = new Network();
	}
}
