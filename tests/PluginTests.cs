using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FenviDex.Plugins;
using Xunit;

namespace FenviDex.Tests
{
    /// <summary>
    /// The stand-in's plugin mod (104, stubs/StandInServer/SamplePlugin) delivered as an enabled,
    /// auto-load order and then disabled.
    /// </summary>
    [Collection("RTST")]
    public class PluginTests : IDisposable
    {
        private static readonly Guid SamplePlugin = new Guid("5a3c1e0e-6b1f-4c57-9d2a-0c9e6f5d1041");
        private readonly StandInServerFixture m_server;

        public PluginTests(StandInServerFixture server)
        {
            m_server = server;
        }

        public void Dispose()
        {
            Served.CleanUp();
        }

        /// <summary>
        /// Installed, the plugin is loaded and linked, runs, gets frames and adds a Tools menu item
        /// to the main window; disabling its mod shuts it down and the item goes.
        /// </summary>
        [Fact]
        public void AnEnabledPluginOrderIsLoadedAndItsDisabledModShutsItDown()
        {
            Core core = Served.Ready(m_server);
            Served.SetChoices("{ \"104\": { \"added\": true, \"enabled\": 1 } }");
            Served.ForgetPluginAtTheEnd(SamplePlugin);
            GUIMain main = null;
            List<string> calls = null;
            string[] toolsWhileRunning = null, toolsAfterDisabling = null;

            Served.Loop(
                () => Ui.Later(() => main = core.OpenGUIMain()),
                () => main != null && Ui.Later(async () => await Served.Distribution.RequestConfig(false, false, false)),
                () => Served.Frame() && (calls = Calls()) != null && calls.Contains("Run"),
                () => Ui.Later(async () => await GlobalVariables.pluginManager.PluginsFrame(16)),
                () => calls.Contains("Frame") && (toolsWhileRunning = Tools(main)) != null,
                () => Ui.Later(async () =>
                {
                    Dictionary<string, modPropsJson> mods = await Served.Distribution.GetInstalledModList();
                    await Served.Distribution.ConfigureMod(mods["104"], Network.Distribution.ModActions.disablemod);
                }),
                () => Served.Frame() && calls.Last() == "Shutdown" && (toolsAfterDisabling = Tools(main)) != null,
                () => Served.Close(main));

            Assert.Equal(new[] { "LinkHost", "Load", "OnMainFormLoad", "Run", "Frame", "Shutdown" }, calls);
            Assert.Contains("Sample Plugin", toolsWhileRunning);
            Assert.DoesNotContain("Sample Plugin", toolsAfterDisabling);
        }

        /// <summary>
        /// Loaded from its file (Manage Plugins, Load Plugin), the plugin has no order, and the
        /// mods check after a config leaves it running.
        /// </summary>
        [Fact]
        public void APluginLoadedFromItsFileKeepsRunningThroughTheModsCheck()
        {
            Served.Ready(m_server);
            Served.InstallAsServed("changelog.txt");
            Served.InstallAsServed("Data\\welcome.txt");
            Served.ForgetPluginAtTheEnd(SamplePlugin);
            Network.Distribution.DistributionConfigReturnCode? code = null;
            bool loaded = false;

            Served.Loop(
                () => Ui.Later(async () => code = await Served.Distribution.RequestConfig(false, false, false)),
                () => code == Network.Distribution.DistributionConfigReturnCode.Success
                    && (loaded = GlobalVariables.pluginManager.LoadPlugin(Served.DataFile("files/mods/104/Plugins/SamplePlugin.dll"))) && Served.Frame(),
                () => true);

            Assert.True(loaded);
            Assert.Equal("Run", Calls().Last());
            Assert.True(GlobalVariables.pluginManager.GetPlugins()[SamplePlugin].Enabled);
        }

        /// <summary>The calls the loaded sample plugin noted, or null while it is not loaded.</summary>
        private static List<string> Calls()
        {
            PluginManager.PluginContainer container;
            if (!GlobalVariables.pluginManager.GetPlugins().TryGetValue(SamplePlugin, out container))
                return null;
            return (List<string>)container.Plugin.GetType().GetField("Calls").GetValue(container.Plugin);
        }

        private static string[] Tools(GUIMain main)
        {
            var tools = (ToolStripMenuItem)Ui.Find<MenuStrip>(main, "mainMenuStrip").Items.Find("toolsToolStripMenuItem", false).Single();
            return tools.DropDownItems.Cast<ToolStripItem>().Select(item => item.Text).ToArray();
        }
    }
}
