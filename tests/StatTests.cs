using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xunit;

namespace FenviDex.Tests
{
    [Collection("RTST")]
    public class StatTests : IDisposable
    {
        /// <summary>
        /// The game plugin (stubs/GamePlugin) as the stand-in serves it, mod 105.
        /// </summary>
        readonly string m_plugin;

        public StatTests(StandInServerFixture server)
        {
            m_plugin = Path.Combine(server.DataFolder, "files", "mods", "105", "Plugins", "GamePlugin.dll");
        }

        string Events
        {
            get { return Path.Combine(Path.GetDirectoryName(m_plugin), "events.txt"); }
        }

        /// <summary>
        /// The plugin's Guid (stubs/GamePlugin/GamePlugin.cs).
        /// </summary>
        static readonly Guid s_pluginId = new Guid("8d3c1f52-6a0e-4b7e-9f21-3c5d7e9a1b40");

        /// <summary>
        /// A new process has neither the plugin nor the trackers it gave.
        /// </summary>
        public void Dispose()
        {
            Dictionary<Guid, PluginManager.PluginContainer> plugins = GlobalVariables.pluginManager.GetPlugins();
            PluginManager.PluginContainer container;
            if (plugins.TryGetValue(s_pluginId, out container))
            {
                GlobalVariables.pluginManager.ShutdownPlugin(container);
                plugins.Remove(s_pluginId);
            }
            foreach (string field in new[] { "m_statTracker", "m_guinan" })
                typeof(Core).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(RecursionMain.GetCore(), null);
            StaticCoreReference.statTracker = null;
            StaticCoreReference.guinan = null;
            File.Delete(Events);
            TestWorld.CleanUp();
        }

        /// <summary>
        /// The game plugin, loaded from the Mod Manager, gives its StatTracker and Guinan and feeds
        /// them the game's events each frame: the Kills group's streak and its per-weapon custom
        /// tracking count, the comparison rules mark a run of three and the end of a run, and the
        /// stat board's script reads all of it through GameState and SessionStats.
        /// </summary>
        [Fact]
        public async Task APluginsEventsReachTheScriptsThroughTheCounts()
        {
            Core core = await TestWorld.Start();
            Directory.CreateDirectory(GlobalVariables.MODS_PATH);
            Assert.True(GlobalVariables.pluginManager.LoadPlugin(m_plugin));
            MenuElement.MenuItem board = ((MenuComponents)GlobalVariables.componentManager.GetComponent(TestPackages.StatBoard)).GetElementByName("boardText").content.Single();

            File.WriteAllText(Events, "kill rifle\nkill rifle\nkill pistol\n");
            StandInGame.Frames(core, () => Board(core, board) == "streak 3 best 3 rifle 2 | kills 3 deaths 0 streaks 1\n");
            File.AppendAllText(Events, "death\nkill pistol\n");
            StandInGame.Frames(core, () => Board(core, board) == "streak 1 best 3 rifle 2 | kills 4 deaths 1 streaks 1\n");

            Assert.Equal(new[] { "streak of three", "streak ended" },
                core.GetStatTracker().GetEventLog().Select(e => e.GetType().GetProperty("what").GetValue(e)));
        }

        /// <summary>
        /// Negative targets are not tracked; with exact matching every tracked stat must match and
        /// an unchanged one gives MatchNoChange; otherwise the first match decides; a non-negative
        /// mod compares the remainder by the target.
        /// </summary>
        [Fact]
        public void StatsMatchAsTheRulesSay()
        {
            Assert.Equal(StatCompareResult.NotTracked, GlobalFunctions.IsMatch(new[] { -1, -1 }, new[] { 3, 4 }, new[] { 2, 4 }, true, -1));
            Assert.Equal(StatCompareResult.Match, GlobalFunctions.IsMatch(new[] { 3, -1 }, new[] { 3, 4 }, new[] { 2, 4 }, true, -1));
            Assert.Equal(StatCompareResult.MatchNoChange, GlobalFunctions.IsMatch(new[] { 3, 4 }, new[] { 3, 4 }, new[] { 2, 4 }, true, -1));
            Assert.Equal(StatCompareResult.NoMatch, GlobalFunctions.IsMatch(new[] { 3, 5 }, new[] { 3, 4 }, new[] { 2, 4 }, true, -1));
            Assert.Equal(StatCompareResult.Match, GlobalFunctions.IsMatch(new[] { 3, 5 }, new[] { 3, 4 }, new[] { 2, 4 }, false, -1));
            Assert.Equal(StatCompareResult.Match, GlobalFunctions.IsMatch(new[] { 5 }, new[] { 10 }, new[] { 9 }, false));
            Assert.Equal(StatCompareResult.Match, GlobalFunctions.IsMatch(new[] { 5 }, new[] { 7 }, new[] { 6 }, false, -1, Conditions.GreaterThan));

            var afterDeath = new StatTrackType { consecutive = 0, total = 4, best = 3 };
            var streakEnded = new StatTrackType { consecutive = 0, total = -1, best = -1 };
            Assert.Equal(StatCompareResult.Match, afterDeath.IsMatch(streakEnded, new StatTrackType { consecutive = 2, total = 4, best = 3 }, true));
            Assert.Equal(StatCompareResult.MatchNoChange, afterDeath.IsMatch(streakEnded, afterDeath, true));
        }

        /// <summary>
        /// A run validates once when it reaches the value, and at each multiple with ValidateMod.
        /// </summary>
        [Fact]
        public void StreaksValidateOncePerChange()
        {
            var group = new StreakTrackGroup();
            group.count.consecutive = 5;
            group.lastCount.consecutive = 4;
            Assert.True(group.Validate(5));
            Assert.True(group.ValidateMod(5));
            group.SaveLastStats();
            Assert.False(group.Validate(5));
            group.count.consecutive = 10;
            Assert.True(group.ValidateMod(5));
            Assert.False(group.ValidateMod(3));
        }

        static string Board(Core core, MenuElement.MenuItem board)
        {
            return (string)board.libraryItem.EvaluateExpression(core.GetStatTracker(), core.GetGuinan(), board).result[0];
        }
    }
}
