/*
 * Exposes the program's stored options as typed properties over ApplicationSettingsBase. Every
 * property reads the base indexer under its own name, and the user-scoped ones also write it. A
 * read returns the saved value or, when none exists, the DefaultSettingValue text converted to the
 * property's type. User-scoped changes stay in memory until Save writes them for the current user,
 * while application-scoped properties are getters only, and all code reaches the values through
 * the single Default instance.
 */
namespace FenviDex.Properties
{
    /// <summary>
    /// The program's settings, in the form of a designer-generated Settings class. User settings
    /// are saved per user by Save(); the application settings (server address, handshake key and
    /// config signature key) are read from RTST.exe.config, with the defaults below.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized marks the new instance as synchronized and returns that same object, which
        /// is why the cast back to Settings holds. From then on the base class locks around each
        /// indexer read and write, but a read followed by a write from one thread is still two
        /// separate locked steps.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        /// <summary>
        /// The static field is initialised once, on first use of the class, so every caller shares
        /// one instance: a value set anywhere is seen everywhere and is written by a single Save
        /// call.
        /// </summary>
        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        /// <summary>
        /// The default text "8" becomes the int 8 through the int type converter when no saved
        /// value exists; the getter's cast then unboxes it, so the stored value must stay an int or
        /// the cast throws.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("8")]
        public int ActiveThreadCount
        {
            get
            {
                // The key must match the property name exactly, since the base indexer looks
                // settings up by that name: a misspelled key throws
                // SettingsPropertyNotFoundException, and renaming a property leaves values saved
                // under the old name unread.
                return ((int)(this["ActiveThreadCount"]));
            }
            set
            {
                // Assigning raises SettingChanging, which a handler can cancel, and then
                // PropertyChanged; the new value lives only in memory and is lost at exit unless
                // Save runs.
                this["ActiveThreadCount"] = value;
            }
        }

        /// <summary>
        /// The bool converter reads "True" and "False" without regard to case, so a hand-edited
        /// config file may use either spelling.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool AllowDownloadWhileGameIsRunning
        {
            get
            {
                return ((bool)(this["AllowDownloadWhileGameIsRunning"]));
            }
            set
            {
                this["AllowDownloadWhileGameIsRunning"] = value;
            }
        }

        /// <summary>
        /// Default 5. This class puts no range on any int setting, so zero, negative or very large
        /// values are stored and returned unchanged.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public int AnimationInterval
        {
            get
            {
                return ((int)(this["AnimationInterval"]));
            }
            set
            {
                this["AnimationInterval"] = value;
            }
        }

        /// <summary>
        /// A plain int with default 0; neither this setting nor OverlayArchitecture is typed as an
        /// enum here, so their numbers pass through without any mapping.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int AutoArchitecture
        {
            get
            {
                return ((int)(this["AutoArchitecture"]));
            }
            set
            {
                this["AutoArchitecture"] = value;
            }
        }

        /// <summary>
        /// User scope means each Windows user has their own value in a per-user config file; a user
        /// who has never saved starts from the attribute default, here False.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AutoLogin
        {
            get
            {
                return ((bool)(this["AutoLogin"]));
            }
            set
            {
                this["AutoLogin"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool BetaParticipate
        {
            get
            {
                return ((bool)(this["BetaParticipate"]));
            }
            set
            {
                this["BetaParticipate"] = value;
            }
        }

        /// <summary>
        /// A string rather than an enum, so any text is accepted and saved exactly as written; the
        /// default is the text Off.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Off")]
        public string D3DDebugType
        {
            get
            {
                return ((string)(this["D3DDebugType"]));
            }
            set
            {
                this["D3DDebugType"] = value;
            }
        }

        /// <summary>
        /// The default text "15000" converts to the int 15000; no unit is recorded in this class.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("15000")]
        public int D3DMidFunctionDelay
        {
            get
            {
                return ((int)(this["D3DMidFunctionDelay"]));
            }
            set
            {
                this["D3DMidFunctionDelay"] = value;
            }
        }

        /// <summary>
        /// Like every user-scoped flag, the getter returns the attribute default (True here) until
        /// a value is set or a saved value is loaded for the user.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool D3DOverlay
        {
            get
            {
                return ((bool)(this["D3DOverlay"]));
            }
            set
            {
                this["D3DOverlay"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool D3DUseLegacyHooks
        {
            get
            {
                return ((bool)(this["D3DUseLegacyHooks"]));
            }
            set
            {
                this["D3DUseLegacyHooks"] = value;
            }
        }

        /// <summary>
        /// The Guid type converter turns the default text into a Guid, and the cast unboxes it; a
        /// Guid is saved to the config file in its string form and read back the same way.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("00000000-0000-0000-0000-000000000000")]
        public global::System.Guid DirectSoundDevice
        {
            get
            {
                return ((global::System.Guid)(this["DirectSoundDevice"]));
            }
            set
            {
                this["DirectSoundDevice"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DisplayLauncher
        {
            get
            {
                return ((bool)(this["DisplayLauncher"]));
            }
            set
            {
                this["DisplayLauncher"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool FullLogging
        {
            get
            {
                return ((bool)(this["FullLogging"]));
            }
            set
            {
                this["FullLogging"] = value;
            }
        }

        /// <summary>
        /// Same conversion path as DirectSoundDevice: text to Guid through the type converter, then
        /// an unboxing cast in the getter.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("00000000-0000-0000-0000-000000000000")]
        public global::System.Guid GUID
        {
            get
            {
                return ((global::System.Guid)(this["GUID"]));
            }
            set
            {
                this["GUID"] = value;
            }
        }

        /// <summary>
        /// A flag the program can set at run time; it persists across restarts only if Save is
        /// called after it changes, since assignment alone touches memory.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool HasHadSoundError
        {
            get
            {
                return ((bool)(this["HasHadSoundError"]));
            }
            set
            {
                this["HasHadSoundError"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool HideOnGameStart
        {
            get
            {
                return ((bool)(this["HideOnGameStart"]));
            }
            set
            {
                this["HideOnGameStart"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool HideTaskBar
        {
            get
            {
                return ((bool)(this["HideTaskBar"]));
            }
            set
            {
                this["HideTaskBar"] = value;
            }
        }

        /// <summary>
        /// Held as a string in four-part dotted form. This class neither parses nor checks it, so
        /// any text assigned is saved unchanged, and comparing versions needs a parse first.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.0.0.0")]
        public string LastVersion
        {
            get
            {
                return ((string)(this["LastVersion"]));
            }
            set
            {
                this["LastVersion"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Login
        {
            get
            {
                return ((string)(this["Login"]));
            }
            set
            {
                this["Login"] = value;
            }
        }

        /// <summary>
        /// Free text whose format is set by the code that writes it; this class stores and returns
        /// it without interpreting it.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string MainFormPlacement
        {
            get
            {
                return ((string)(this["MainFormPlacement"]));
            }
            set
            {
                this["MainFormPlacement"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int OverlayArchitecture
        {
            get
            {
                return ((int)(this["OverlayArchitecture"]));
            }
            set
            {
                this["OverlayArchitecture"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool PlaySounds
        {
            get
            {
                return ((bool)(this["PlaySounds"]));
            }
            set
            {
                this["PlaySounds"] = value;
            }
        }

        /// <summary>
        /// Default 4; as a plain int it accepts zero or negative values without complaint.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("4")]
        public int RetryCount
        {
            get
            {
                return ((int)(this["RetryCount"]));
            }
            set
            {
                this["RetryCount"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ScriptConsole
        {
            get
            {
                return ((bool)(this["ScriptConsole"]));
            }
            set
            {
                this["ScriptConsole"] = value;
            }
        }

        /// <summary>
        /// The default is -1, so code reading this setting must accept negative numbers; the cast
        /// to int keeps the sign, and no range is checked here.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1")]
        public int SoundDevice
        {
            get
            {
                return ((int)(this["SoundDevice"]));
            }
            set
            {
                this["SoundDevice"] = value;
            }
        }

        /// <summary>
        /// Stored as an int, not as the SoundType enum: the default 0 equals SoundType.WaveOut and
        /// 1 equals DirectSound. Converting between the two needs a cast, and changing the enum's
        /// numbers would change how saved values are read.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int SoundType
        {
            get
            {
                return ((int)(this["SoundType"]));
            }
            set
            {
                this["SoundType"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool StartProgramVisible
        {
            get
            {
                return ((bool)(this["StartProgramVisible"]));
            }
            set
            {
                this["StartProgramVisible"] = value;
            }
        }

        /// <summary>
        /// Only a stored flag; this class does nothing to register or unregister the program at
        /// Windows start.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool StartWithWindows
        {
            get
            {
                return ((bool)(this["StartWithWindows"]));
            }
            set
            {
                this["StartWithWindows"] = value;
            }
        }

        /// <summary>
        /// Default 5, an int with no range check here, so values outside whatever scale the reader
        /// uses are still stored.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public int Volume
        {
            get
            {
                return ((int)(this["Volume"]));
            }
            set
            {
                this["Volume"] = value;
            }
        }

        /// <summary>
        /// Default 0, kept as a plain int; its numbers are not mapped to any enum in this class.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int WindowUserType
        {
            get
            {
                return ((int)(this["WindowUserType"]));
            }
            set
            {
                this["WindowUserType"] = value;
            }
        }

        /// <summary>
        /// Base address of the stats service; requests append their query to it, so it ends with a slash.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://stats.example/")]
        public string ServerAddress
        {
            // Application scope gives no setter, and Save does not write application-scoped
            // values, so this address changes only by editing the applicationSettings section of
            // the config file next to the executable.
            get
            {
                return ((string)(this["ServerAddress"]));
            }
        }

        /// <summary>
        /// Handshake secret, encrypted with StringC._Set under the program's long title.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("YOUR_HANDSHAKE_KEY")]
        public string HandshakeKey
        {
            // Returns the stored text unchanged; it stays encrypted here, and turning it back into
            // the secret is up to the caller.
            get
            {
                return ((string)(this["HandshakeKey"]));
            }
        }

        /// <summary>
        /// Decimal modulus of the public RSA key (exponent 65537) that signs the update config.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("27072575313012655803824108736063369580820887349044541598529846157736928618495057438046057641327159153938004722299899396651189647943627846837657481472459233257067912031271244785131760368181329632112139594541313207400587099060948899357339654008719765269459965220858552199294873540352485801072795954122416062830939321006030828886964560977815424325511420316073490784385061234148130986333509083593853723539771838063972262142434423374569887979566664192780851815482804570788444922345455930859119187820688941437772025536659902042517517881439359219290811141455735184149748824742747148042228955602077634444080905193153782667213")]
        public string RsaModulus
        {
            // Returns the decimal text as stored, which must be parsed into a big integer before
            // use. A value set in the config file replaces the default wholesale, so a truncated
            // number yields a different key.
            get
            {
                return ((string)(this["RsaModulus"]));
            }
        }
    }
}
