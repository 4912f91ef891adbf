using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace FenviDex.Tests
{
    /// <summary>
    /// Mods > Mod Manager against the stand-in's catalogue, and its developer tabs.
    /// </summary>
    [Collection("RTST")]
    public class ModManagerTests : IDisposable
    {
        /// <summary>
        /// Where mod 103's installed package lies under Application.StartupPath; the last step of
        /// the first test checks that this file is gone after Uninstall.
        /// </summary>
        private const string Package = "Mods\\103\\Components\\SampleMenu.rtst_pak";
        private readonly StandInServerFixture m_server;

        public ModManagerTests(StandInServerFixture server)
        {
            m_server = server;
        }

        public void Dispose()
        {
            // xUnit builds a new instance for each test and disposes it afterwards, so
            // Served.CleanUp runs after every test in this class.
            Served.CleanUp();
        }

        /// <summary>
        /// The filters and the search list the stand-in's mods; selecting the component mod shows
        /// it with its screenshot; Install adds it at the stand-in and installs and loads its
        /// package; its component is previewed, and the preview's Enable button disables it;
        /// Configure opens its options; Disable unloads it; Uninstall deletes its file.
        /// </summary>
        [Fact]
        public void TheModManagerListsInstallsPreviewsDisablesAndUninstallsAMod()
        {
            Core core = Served.Ready(m_server);
            // Keyed by a label such as "all" or "lap", so the assertions can show what the browser
            // listed at each step even when a count check failed.
            var lists = new Dictionary<string, string[]>();
            string shown = null, preview = null, options = null;
            GUIModManager manager = null;
            GUIModFullView full = null;
            Button enable = null;

            // Counts traced: 5 mods in all; after Install, 1 installed and 4 available; typing
            // "la" then "lap" lists only Lap Colours, because the box ignores the first change;
            // typing "la" then "" brings back all 5 before Sample Menu is selected again.
            Served.Loop(
                () => Ui.Later(() => core.OpenModManager()),
                () => (manager = Ui.Open<GUIModManager>()) != null && List(manager, "all", lists, 5) && Select(manager, "Sample Menu"),
                () => (full = Full(manager)).avatarImage.Image != null && (shown = full.titleLabel.Text + ", " + full.installRemoveButton.Text) != null
                    && Click(full.installRemoveButton),
                () => Served.Frame() && Loaded() && Filter(manager, "showInstalledRadioButton"),
                () => List(manager, "installed", lists, 1) && Filter(manager, "showAvailableRadioButton"),
                () => List(manager, "available", lists, 4) && Filter(manager, "showAllRadioButton")
                    && Type(manager, "la", "lap"),
                () => List(manager, "lap", lists, 1) && Type(manager, "la", ""),
                () => Titles(manager).Length == 5 && Select(manager, "Sample Menu"),
                () => View(manager, "Sample Menu").availableComponentsListBox.Items.Count == 1
                    && Ui.Later(() => View(manager, "Sample Menu").availableComponentsListBox.SelectedIndex = 0),
                () => (preview = Label<GUIComponent>(full)) != null
                    && (enable = Ui.Find<Button>(full.Controls.OfType<GUIComponent>().First(w => w.Visible), "enableButton")).Visible && Click(enable),
                () => GlobalVariables.componentManager.components.Values.Any(c => c.Component.ToString() == "Sample Menu" && !c.Component.enabled)
                    && Click(full.modConfigureButton),
                () => (options = Label<GUIModOptions>(full)) != null && full.enableButton.Text == "Disable" && Click(full.enableButton),
                () => Served.Frame() && !Loaded() && (full.Visible || Select(manager, "Sample Menu")) && full.Visible
                    && full.installRemoveButton.Text == "Uninstall" && Click(full.installRemoveButton),
                () => Served.Frame() && !File.Exists(Path.Combine(Application.StartupPath, Package)) && Served.Close(manager));

            // The order is the order of the views in browserLayoutPanel, not alphabetical order.
            Assert.Equal(new[] { "Kill Streak Notes", "Lap Colours", "Sample Menu", "Sample Plugin", "Arena Stats" }, lists["all"]);
            Assert.Equal(new[] { "Sample Menu" }, lists["installed"]);
            Assert.Equal(new[] { "Kill Streak Notes", "Lap Colours", "Sample Plugin", "Arena Stats" }, lists["available"]);
            Assert.Equal(new[] { "Lap Colours" }, lists["lap"]);
            Assert.Equal("Sample Menu, Install", shown);
            Assert.Equal("Sample Menu", preview);
            Assert.Equal("Sample Menu Options", options);
            Assert.Contains("add 103 for devon", m_server.Output.ToString());
            Assert.Contains("disablemod 103 for devon", m_server.Output.ToString());
            Assert.Contains("del 103 for devon", m_server.Output.ToString());
        }

        /// <summary>
        /// With Show Available on, a refresh drops the views of two neighbouring mods that were added
        /// meanwhile; the search lists again at the first key typed after the box is left and entered
        /// again; each listing disposes every view it replaces.
        /// </summary>
        [Fact]
        public void ARefreshAndTheSearchKeepTheListInStepWithTheStandIn()
        {
            Core core = Served.Ready(m_server);
            var lists = new Dictionary<string, string[]>();
            GUIModManager manager = null;
            TextBox search = null;
            // Holds the views shown right after the refresh, so a later step can check that the
            // next listing disposed each one of them.
            GUIModCompactView[] replaced = null;

            // The search box gets focus before each typed text. Moving focus to the radio button
            // and back is what lets the "lap" typed afterwards narrow the list to a single mod.
            Served.Loop(
                () => Ui.Later(() => core.OpenModManager()),
                () => (manager = Ui.Open<GUIModManager>()) != null && List(manager, "all", lists, 5) && Filter(manager, "showAvailableRadioButton"),
                () => List(manager, "available", lists, 5) && Ui.Later(() =>
                {
                    // Marks mods 103 and 104 as added for the user. With Show Available on, the
                    // refreshed list should therefore hold 5 − 2 = 3 mods.
                    Served.SetChoices("{ \"103\": { \"added\": true, \"enabled\": 1 }, \"104\": { \"added\": true, \"enabled\": 1 } }");
                    // Runs in the same queued action as SetChoices, so the refresh already sees
                    // the new choices.
                    manager.RefreshMods();
                }),
                () => List(manager, "refreshed", lists, 3) && (replaced = Ui.Find<TableLayoutPanel>(manager, "browserLayoutPanel").Controls.OfType<GUIModCompactView>().ToArray()) != null
                    && Ui.Later(() => (search = Ui.Find<TextBox>(manager, "searchTextBox")).Focus()),
                () => search.Focused && Ui.Later(() => search.Text = "l"),
                () => replaced.All(v => v.IsDisposed) && List(manager, "l", lists, 3) && Ui.Later(() => Ui.Find<RadioButton>(manager, "showAvailableRadioButton").Focus()),
                () => !search.Focused && Ui.Later(() => search.Focus()),
                () => search.Focused && Ui.Later(() => search.Text = "lap"),
                () => List(manager, "lap", lists, 1) && Served.Close(manager));

            Assert.Equal(new[] { "Kill Streak Notes", "Lap Colours", "Arena Stats" }, lists["refreshed"]);
            Assert.Equal(new[] { "Lap Colours" }, lists["lap"]);
        }

        /// <summary>
        /// Manage Components shows the selected component; what is edited in the options its
        /// Configure opens is saved by the view's SaveOptions.
        /// </summary>
        [Fact]
        public async System.Threading.Tasks.Task TheComponentViewSavesTheOptionsItsConfigureOpened()
        {
            Core core = await TestWorld.Start();
            try
            {
                Ui.Run(() =>
                {
                    // The step is registered before OpenModManager is called. It returns false
                    // while no manager window is open yet.
                    Ui.Steps(() =>
                    {
                        GUIModManager manager = Ui.Open<GUIModManager>();
                        if (manager == null)
                            return false;
                        // Tab 1 is Manage Components, as the tab order asserted in the
                        // developer-tabs test shows.
                        Ui.Find<TabControl>(manager, "tabControl").SelectedIndex = 1;
                        ListBox components = Ui.Find<ListBox>(manager, "installedComponentListBox");
                        // The list items are Guid/container pairs. FindIndex gives -1 when
                        // TestMenu is missing, which leaves the list with nothing selected.
                        components.SelectedIndex = components.Items.Cast<KeyValuePair<Guid, ComponentManager.ComponentContainer>>().ToList().FindIndex(c => c.Key == TestPackages.TestMenu);
                        GUIComponent view = Ui.Descendants(manager).OfType<GUIComponent>().Single();
                        Ui.Find<Button>(view, "configureButton").PerformClick();
                        // Single throws unless exactly one text box holds "Sample", which pins the
                        // edit to that option.
                        Ui.Descendants(view).OfType<TextBox>().Single(t => t.Text == "Sample").Text = "Edited";
                        view.SaveOptions();
                        manager.Close();
                        return true;
                    });
                    core.OpenModManager();
                });

                // The saved option is read back through the global script variable named "title".
                Assert.Equal("Edited", GlobalScriptVariables.GetVariable("title").Value);
            }
            finally
            {
                // Cleans up the world that TestWorld.Start built; Dispose still runs
                // Served.CleanUp afterwards.
                TestWorld.CleanUp();
            }
        }

        /// <summary>
        /// The component editor's bindings differ when only their names differ, and its property
        /// tree lists every property, also a second one of the same type.
        /// </summary>
        [Fact]
        public void BindingsAndPropertyTreesTellEveryMemberApart()
        {
            var kills = new ExposedLibrary { scoping = VariableScope.Primitive, selectedType = "GameState", variableName = "kills" };
            var deaths = new ExposedLibrary { scoping = VariableScope.Primitive, selectedType = "GameState", variableName = "deaths" };

            // The two bindings differ only in variableName. A count of 2 shows that their equality
            // takes the name into account; otherwise the set would hold 1.
            Assert.Equal(2, new HashSet<ExposedLibrary> { kills, deaths }.Count);
            Assert.Contains("variableName", PropertyTrees.DisplayProperties(typeof(ExposedLibrary)).Nodes.Cast<TreeNode>().Select(n => n.Text));
        }

        /// <summary>
        /// Signed in as a developer: Load adds a package from disk, which Components.xml brings back
        /// after a restart; Disable and Remove act on it; Load Plugin loads a plugin DLL and lists
        /// it by name.
        /// </summary>
        [Fact]
        public void TheDeveloperTabsLoadComponentsAndPluginsFromDisk()
        {
            Core core = Served.Ready(m_server);
            // Copied into the scratch folder so that Load adds a file from outside the mods
            // folder; the test later checks that Components.xml records this path.
            string package = Path.Combine(Served.Scratch, "SampleMenu.rtst_pak");
            File.Copy(Path.Combine(m_server.DataFolder, "files", "mods", "103", "Components", "SampleMenu.rtst_pak"), package);
            string plugin = Path.Combine(m_server.DataFolder, "files", "mods", "104", "Plugins", "SamplePlugin.dll");
            Served.ForgetPluginAtTheEnd(new Guid("5a3c1e0e-6b1f-4c57-9d2a-0c9e6f5d1041"));
            string[] tabs = null, afterRestart = null, plugins = null;
            bool disabled = false, running = false;
            string kept = null;
            GUIModManager manager = null;
            ListBox components = null;

            // The first step fetches the signed config, and the second waits until it grants local
            // file access before opening the manager, so the developer tabs are present.
            Served.Loop(
                () => Ui.Later(async () => await Served.Distribution.RequestConfig(false, false, false)),
                () => Served.Distribution.GetUser().HasLocalFileAccess() && Ui.Later(() => core.OpenModManager()),
                () => (manager = Ui.Open<GUIModManager>()) != null && (tabs = Tabs(manager)) != null
                    && ClickOnTab(manager, 1, "loadComponentButton"),
                () => OpenFile(package),
                () => (components = Ui.Find<ListBox>(manager, "installedComponentListBox")).Items.Count == 1
                    && (kept = File.ReadAllText(Path.Combine(Application.StartupPath, "Settings", "Components.xml"))) != null,
                () =>
                {
                    // Emulates a restart: every component is dropped, then LoadComponents rebuilds
                    // the list from what was saved.
                    GlobalVariables.componentManager.RemoveAllComponents();
                    core.LoadComponents(true);
                    manager.RefreshPages();
                    afterRestart = GlobalVariables.componentManager.components.Values.Select(c => c.Component.ToString()).ToArray();
                    // Selects the reloaded component so that the context-menu items act on it.
                    components.SelectedIndex = 0;
                    return Click(Item(manager, "componentDisableToolStripMenuItem"));
                },
                () => (disabled = !GlobalVariables.componentManager.components.Values.Single().Component.enabled)
                    && Click(Item(manager, "componentRemoveToolStripMenuItem")),
                () => Ui.AnswerMessageBox("Yes"),
                () => components.Items.Count == 0 && ClickOnTab(manager, 2, "loadPluginButton"),
                () => OpenFile(plugin),
                () => (plugins = Ui.Find<ListBox>(manager, "pluginListBox").Items.Cast<KeyValuePair<Guid, PluginManager.PluginContainer>>()
                    .Select(p => p.Value.Plugin.GetInformation().name).ToArray()).Length > 0 && Served.Close(manager),
                () =>
                {
                    // The next check of the mods (after any update or mod change) keeps it running.
                    Served.Distribution.CheckForModsToEnable();
                    // Single throws unless exactly one plugin is loaded, so this also checks that
                    // no duplicate was added.
                    running = GlobalVariables.pluginManager.GetPlugins().Values.Single().Enabled;
                    return true;
                });

            // Index 0, 1 and 2 here are the tab indexes that ClickOnTab and the component test
            // use.
            Assert.Equal(new[] { "Available Mods", "Manage Components", "Manage Plugins" }, tabs);
            Assert.Contains(package, kept);
            Assert.Equal(new[] { "Sample Menu" }, afterRestart);
            Assert.True(disabled);
            Assert.Empty(GlobalVariables.componentManager.components);
            Assert.Equal(new[] { "Sample Plugin" }, plugins);
            Assert.True(running);
        }

        /// <summary>A user without developer permissions sees the mod browser only.</summary>
        [Fact]
        public void AUserWithoutPermissionsSeesNoDeveloperTabs()
        {
            Core core = Served.Ready(m_server);
            string[] tabs = null;
            bool checkedAlice = false;
            GUIModManager manager = null;

            // checkedAlice serves both sign-ins. It becomes true once alice's config succeeds, and
            // the devon sign-in sets it to the negation of its success. The last step therefore
            // waits for false, meaning devon is back.
            Served.Loop(
                () => Ui.Later(async () => checkedAlice = await SignIn("alice")),
                () => checkedAlice && Ui.Later(() => core.OpenModManager()),
                () => (manager = Ui.Open<GUIModManager>()) != null && (tabs = Tabs(manager)) != null && Served.Close(manager),
                () => Ui.Later(async () => checkedAlice = !await SignIn("devon")),
                () => !checkedAlice);

            Assert.Equal(new[] { "Available Mods" }, tabs);
            // Confirms that devon's developer access is restored, so tests that run later find it
            // in place.
            Assert.True(Served.Distribution.GetUser().HasLocalFileAccess());
        }

        /// <summary>Signs the program's session in as that user and fetches the user's signed config.</summary>
        private static async System.Threading.Tasks.Task<bool> SignIn(string user)
        {
            // Stops downloads started for the previous user before the session switches.
            Served.Distribution.CancelDownloads();
            await GlobalVariables.network.Authenticate(user, user + "-pass", false);
            Served.Distribution.SetUserName(user);
            // True only for a Success return code; any other code counts as a failed sign-in.
            return await Served.Distribution.RequestConfig(false, false, false) == Network.Distribution.DistributionConfigReturnCode.Success;
        }

        private static string[] Titles(GUIModManager manager)
        {
            // Reads the titles in the order of the layout panel's controls, which is the order the
            // browser shows.
            return Ui.Find<TableLayoutPanel>(manager, "browserLayoutPanel").Controls.OfType<GUIModCompactView>().Select(v => v.ModData.title).ToArray();
        }

        /// <summary>
        /// Stores the titles before comparing, so the dictionary keeps the last listing even when
        /// the count does not match yet.
        /// </summary>
        private static bool List(GUIModManager manager, string name, Dictionary<string, string[]> lists, int count)
        {
            string[] titles = Titles(manager);
            lists[name] = titles;
            return titles.Length == count;
        }

        /// <summary>
        /// Types into the search box, one text after the other: the box ignores its first change,
        /// as it ignores the one a user's first focus makes by taking its placeholder text out.
        /// </summary>
        private static bool Type(GUIModManager manager, params string[] texts)
        {
            // Sets all texts inside one queued action, one after another. With "la" and "lap", the
            // first change is swallowed and "lap" takes effect.
            return Ui.Later(() => Array.ForEach(texts, text => Ui.Find<TextBox>(manager, "searchTextBox").Text = text));
        }

        private static GUIModCompactView View(GUIModManager manager, string title)
        {
            // Single throws if the title is listed twice or not at all.
            return Ui.Find<TableLayoutPanel>(manager, "browserLayoutPanel").Controls.OfType<GUIModCompactView>().Single(v => v.ModData.title == title);
        }

        private static bool Select(GUIModManager manager, string title)
        {
            return Ui.Later(() => manager.SelectMod(View(manager, title).ModData));
        }

        private static GUIModFullView Full(GUIModManager manager)
        {
            return Ui.Find<TableLayoutPanel>(manager, "masterLayoutPanel").Controls.OfType<GUIModFullView>().Single();
        }

        private static bool Filter(GUIModManager manager, string radioButton)
        {
            // Checking a radio button unchecks its siblings in the same container, so this
            // switches the filter.
            return Ui.Later(() => Ui.Find<RadioButton>(manager, radioButton).Checked = true);
        }

        private static bool Loaded()
        {
            // Matches the component by its ToString text, which is the mod's title.
            return GlobalVariables.componentManager.components.Values.Any(c => c.Component.ToString() == "Sample Menu");
        }

        private static bool Click(Button button)
        {
            // Queues the click rather than running it now, and passes on the bool Ui.Later returns
            // so the click can end a && chain.
            return Ui.Later(button.PerformClick);
        }

        private static bool Click(ToolStripItem item)
        {
            return Ui.Later(item.PerformClick);
        }

        /// <summary>Shows the tab, then clicks the button on it (hidden buttons take no clicks).</summary>
        private static bool ClickOnTab(GUIModManager manager, int tab, string button)
        {
            // The tab is switched right away, before the click is queued.
            Ui.Find<TabControl>(manager, "tabControl").SelectedIndex = tab;
            return Click(Ui.Find<Button>(manager, button));
        }

        /// <summary>An item of the component list's context menu, which a right-click shows.</summary>
        private static ToolStripItem Item(GUIModManager manager, string name)
        {
            // The menu item is a private field, read by reflection. A wrong name makes GetField
            // return null, and GetValue then throws.
            return (ToolStripItem)typeof(GUIModManager).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(manager);
        }

        private static string[] Tabs(GUIModManager manager)
        {
            return Ui.Find<TabControl>(manager, "tabControl").TabPages.Cast<TabPage>().Select(p => p.Text).ToArray();
        }

        /// <summary>The title shown by the visible window of that type docked in the full view.</summary>
        private static string Label<T>(GUIModFullView full) where T : Form
        {
            T window = full.Controls.OfType<T>().FirstOrDefault(w => w.Visible);
            // Returns null when no visible window of that type is docked, or when none of its
            // labels starts with "Sample Menu".
            return window == null ? null : Ui.Descendants(window).OfType<Label>().Select(l => l.Text).FirstOrDefault(t => t.StartsWith("Sample Menu"));
        }

        /// <summary>Picks the file in the open file dialog, as a user types its path and presses Open.</summary>
        private static bool OpenFile(string path)
        {
            // The dialog is found by its Open button. The & is stripped because it marks a
            // mnemonic in a button's text.
            Form dialog = Application.OpenForms.Cast<Form>().ToList().FirstOrDefault(f => f.Visible && Ui.Descendants(f).OfType<Button>().Any(b => b.Text.Replace("&", "") == "Open"));
            if (dialog == null)
                return false;
            // The path goes into the editable combo box, the one with DropDown style, as typed
            // text.
            Ui.Descendants(dialog).OfType<ComboBox>().First(box => box.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
            // Open is clicked through Ui.Later, so the step returns before the dialog handles the
            // click.
            return Ui.Later(Ui.Descendants(dialog).OfType<Button>().First(b => b.Text.Replace("&", "") == "Open").PerformClick);
        }
    }
}
