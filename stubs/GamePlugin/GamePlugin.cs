// Stand-in for a game's plugin, the outside code that gives the program a game's StatTracker and
// Guinan types and feeds them the game's events (PLAN D10). It is no part of RTST. The events are the
// lines a game would log, "kill <weapon>" or "death", read each frame from events.txt beside this
// DLL. The stand-in server's catalogue serves it as mod 105 (installed to Mods\105\Plugins\);
// tests/StatTests.cs loads it from there.
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using FenviDex;
using FenviDex.Plugins;

namespace GamePlugin
{
    public class ArenaPlugin : IPlugin
    {
        public static readonly Guid Id = new Guid("8d3c1f52-6a0e-4b7e-9f21-3c5d7e9a1b40");

        private Core m_core;
        private long m_read;

        public static string EventsPath
        {
            get { return Path.Combine(Path.GetDirectoryName(typeof(ArenaPlugin).Assembly.Location), "events.txt"); }
        }

        public Guid GetGuid()
        {
            return Id;
        }

        public PluginInformation GetInformation()
        {
            return new PluginInformation { name = "Arena Stats" };
        }

        public void LinkHost(Core core)
        {
            m_core = core;
        }

        /// <summary>
        /// The stat tracker goes first: Guinan is built with it. The method groups of the loaded
        /// game state are tracked at once.
        /// </summary>
        public void Load()
        {
            m_core.InitializeStatTracker(typeof(ArenaStatTracker));
            m_core.InitializeGuinan(typeof(ArenaGuinan));
            m_core.GetGuinan().LoadMethods();
        }

        /// <summary>
        /// Feeds the whole lines the game has added to events.txt since the last frame.
        /// </summary>
        public Task Frame(double frameTime)
        {
            if (File.Exists(EventsPath))
            {
                using (var stream = new FileStream(EventsPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    stream.Position = m_read;
                    string text = new StreamReader(stream, Encoding.UTF8).ReadToEnd();
                    int end = text.LastIndexOf('\n') + 1;
                    m_read += Encoding.UTF8.GetByteCount(text.Substring(0, end));
                    var guinan = (ArenaGuinan)m_core.GetGuinan();
                    foreach (string line in text.Substring(0, end).Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        string[] words = line.Split(' ');
                        if (words[0] == "kill" && words.Length > 1)
                            guinan.OnKill(words[1]);
                        else if (words[0] == "death")
                            guinan.OnDeath();
                    }
                }
            }
            return Task.CompletedTask;
        }

        public void Run() { }
        public void Shutdown() { }
        public void OnMainFormLoad() { }
        public void UpdateNonComponentKeys(InputTriggers trigger, bool activate) { }
        public void TrayContextMenuVisibilityChanged(object sender, EventArgs e) { }
        public void SaveConfig() { }
        public void OnConfigOpen(GUIConfiguration config) { }
        public object GetExternalLibraryItem(string type, StatTracker statTracker, Guinan guinan) { return null; }
        public ScriptVariable ChooseDynamicScriptVariableFromType(Type dynamicTypeCheck, ScriptVariable scriptVariable) { return scriptVariable; }
        public void OnComponentLoaded(BaseComponents component) { }
        public void OnStatTrackerInitialize(StatTracker statTracker) { }
        public void OnGuinanInitialize(Guinan guinan) { }
        public void OnAllComponentsLoaded() { }
        public void BuildComponents(BaseComponents components, bool skipLoaded, bool resetDefaults) { }
    }

    /// <summary>
    /// What scripts read as SessionStats.
    /// </summary>
    public class ArenaSessionStats : StatTracker.SessionStats
    {
        public int kills { get; set; }
        public int deaths { get; set; }
        public int streaks { get; set; }

        public override string ToString()
        {
            return "kills " + kills + " deaths " + deaths + " streaks " + streaks;
        }
    }

    public class ArenaEvent : GameEvent
    {
        public string what { get; set; }
    }

    public class ArenaStatTracker : StatTracker
    {
        public ArenaStatTracker()
        {
            m_sessionStats = new ArenaSessionStats();
        }

        public ArenaSessionStats Session
        {
            get { return (ArenaSessionStats)m_sessionStats; }
        }

        public void Log(string what)
        {
            m_eventLog.Add(new ArenaEvent { what = what });
        }

        public override bool IsRunning()
        {
            return true;
        }
    }

    /// <summary>
    /// Counts each kill in every tracked method group and, per weapon, in its "weapon" custom
    /// tracking; a death ends the runs. The comparison rules (StatTrackType.IsMatch) tell when a run
    /// reaches three and when a run has ended.
    /// </summary>
    public class ArenaGuinan : Guinan
    {
        private static readonly StatTrackType StreakOfThree = new StatTrackType { consecutive = 3, total = -1, best = -1 };
        private static readonly StatTrackType StreakEnded = new StatTrackType { consecutive = 0, total = -1, best = -1 };

        public ArenaGuinan(StatTracker statTracker, SoundPlayer soundPlayer, D3DXInterface d3d)
            : base(statTracker, soundPlayer, d3d)
        {
        }

        private ArenaStatTracker Stats
        {
            get { return (ArenaStatTracker)m_statTracker; }
        }

        public void OnKill(string weapon)
        {
            Stats.Session.kills++;
            foreach (MethodStreakGroupTracking tracking in TrackedMethods.Values)
            {
                Count(tracking.primaryCount);
                CustomTracking weapons = tracking.customTracking.GetAttribute("weapon");
                if (weapons != null)
                {
                    StreakTrackGroup group = weapons.GetTrackedValue(weapon);
                    if (group == null)
                        weapons.trackedValues[weapon] = group = new StreakTrackGroup();
                    Count(group);
                }

                if (tracking.primaryCount.count.IsMatch(StreakOfThree, tracking.primaryCount.lastCount, true) == StatCompareResult.Match)
                {
                    Stats.Session.streaks++;
                    Stats.Log("streak of three");
                }
            }
        }

        public void OnDeath()
        {
            Stats.Session.deaths++;
            foreach (var pair in TrackedMethods)
            {
                StreakTrackGroup primary = pair.Value.primaryCount;
                primary.SaveLastStats();
                primary.ResetStandard(pair.Key.resetConditions.countDefault);
                foreach (CustomTracking tracked in pair.Value.customTracking.trackedAttributes.Values)
                {
                    foreach (StreakTrackGroup group in tracked.trackedValues.Values)
                    {
                        group.SaveLastStats();
                        group.ResetStandard(pair.Key.resetConditions.countDefault);
                    }
                }

                if (primary.count.IsMatch(StreakEnded, primary.lastCount, true) == StatCompareResult.Match)
                    Stats.Log("streak ended");
            }
        }

        private static void Count(StreakTrackGroup group)
        {
            group.SaveLastStats();
            group.count.consecutive++;
            group.count.total++;
            if (group.count.consecutive > group.count.best)
                group.count.best = group.count.consecutive;
        }
    }
}
