using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace FenviDex.Tests
{
    [Collection("RTST")]
    public class ComponentTests : IDisposable
    {
        public void Dispose()
        {
            TestWorld.CleanUp();
        }

        /// <summary>
        /// Packages listed in Settings\Components.xml load as at start; their keys, options and
        /// triggers are built, saved at exit and read again at the next start.
        /// </summary>
        [Fact]
        public async Task ListedPackagesLoadAtStartAndTheirSettingsAreSavedAtExit()
        {
            Core core = await TestWorld.Start();

            Assert.Equal(new[] { "Kill Stats", "Stat Board", "Test Menu", "Timed Note" },
                GlobalVariables.componentManager.components.Values.Select(c => c.Component.componentInformation.name).OrderBy(n => n));
            Assert.Equal(TestPackages.KillStats, GlobalVariables.gameState.GetGuid());
            SettingsComponents.SettingsManager settings = GlobalVariables.componentSettings.settingsManager;
            Assert.Contains(settings.keyMap, k => k.Key.key == Keys.F6 && k.Key.pressType == InputPressType.Toggle && k.Value.guids.Contains(TestPackages.TestMenu));
            Assert.Contains(settings.keyMap, k => k.Key.key == Keys.F7 && k.Key.pressType == InputPressType.PressHold);
            Assert.Equal(2, GlobalVariables.componentSettings.autoUpdateTriggers.Values.Count(t => t.guids.Contains(TestPackages.TimedNote)));
            Assert.Equal(7, settings.exposedOptions[TestPackages.TestMenu].variables.Count(v => v.exposeToUser));

            // The user's changes: an option and the panel's place; then the program exits.
            settings.exposedOptions[TestPackages.TestMenu].variables.Single(v => v.variableName == "title").Value = "Edited";
            settings.exposedOptions[TestPackages.TestMenu].positions[1].x = 333;
            GlobalFunctions.SaveConfig();

            TestWorld.Restart();
            core.LoadComponents(true);

            settings = GlobalVariables.componentSettings.settingsManager;
            Assert.Equal(4, GlobalVariables.componentManager.components.Count);
            Assert.Equal("Edited", settings.exposedOptions[TestPackages.TestMenu].variables.Single(v => v.variableName == "title").Value);
            Assert.Equal("Edited", GlobalScriptVariables.GetVariable("title").Value);
            Assert.Equal(333, settings.exposedOptions[TestPackages.TestMenu].positions[1].x);
            Assert.Equal(2, settings.keyMap.Count);
        }

        /// <summary>
        /// Selecting the component shows its package's name, author, description and picture;
        /// Configure edits the exposed values; Restore Defaults takes the package's value back;
        /// Save keeps the values, also after a restart.
        /// </summary>
        [Fact]
        public async Task OptionsShowThePackageAndSaveEditedValues()
        {
            Core core = await TestWorld.Start();
            BaseComponents menu = GlobalVariables.componentManager.GetComponent(TestPackages.TestMenu);
            string logo = Path.Combine(TestWorld.ComponentsFolder, "button.png");
            string sound = Path.Combine(TestWorld.ComponentsFolder, "click.ogg");

            Ui.Run(() =>
            {
                var form = new GUIComponent(menu);
                GUIComponentOptions options = null;
                CheckBox showTitle = null;
                Ui.Steps(() =>
                {
                    Assert.Equal("Test Menu", Ui.Find<Label>(form, "nameLabel").Text);
                    Assert.Equal("devon", Ui.Find<Label>(form, "authorLabel").Text);
                    Assert.Equal("Test Menu, built by the tests.", Ui.Find<Control>(form, "componentDescriptionTextBox").Text);
                    Assert.Equal(Color.SteelBlue.ToArgb(), ((Bitmap)Ui.Find<PictureBox>(form, "samplePictureBox").BackgroundImage).GetPixel(1, 1).ToArgb());
                    ((IButtonControl)Ui.Find<Control>(form, "configureButton")).PerformClick();
                    options = form.Controls.OfType<GUIComponentOptions>().Single();
                    return true;
                }, () =>
                {
                    List<Control> edits = Ui.Descendants(options).ToList();
                    showTitle = edits.OfType<CheckBox>().Single(c => c.Text == "Show title");
                    showTitle.Checked = false;
                    edits.OfType<TextBox>().Single(t => t.Text == "Sample").Text = "Edited";
                    edits.OfType<NumericUpDown>().Single().Value = 7;
                    edits.OfType<TextBox>().Single(t => t.Text.EndsWith("logo.png")).Text = logo;
                    edits.OfType<TextBox>().Single(t => t.Text == "" && t.DataBindings[0].BindingMemberInfo.BindingMember == "Value.path").Text = sound;
                    options.ValidateChildren();
                    options.SaveSettings();
                    Assert.Equal(false, GlobalScriptVariables.GetVariable("showTitle").Value);
                    // Restore Defaults from the check box's menu, opened with the right button.
                    Point point = showTitle.PointToScreen(new Point(4, 4));
                    using (var xdotool = System.Diagnostics.Process.Start("xdotool", "mousemove " + point.X + " " + point.Y + " click 3"))
                        xdotool.WaitForExit();
                    return true;
                }, () =>
                {
                    if (!showTitle.ContextMenuStrip.Visible)
                        return false;
                    showTitle.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Name == "restoreDefaultsToolStripMenuItem").PerformClick();
                    showTitle.ContextMenuStrip.Close();
                    ((IButtonControl)Ui.Find<Control>(options, "saveButton")).PerformClick();
                    form.Close();
                    return true;
                });
                Application.Run(form);
            });

            AssertSaved();
            GlobalFunctions.SaveConfig();
            TestWorld.Restart();
            core.LoadComponents(true);
            AssertSaved();

            void AssertSaved()
            {
                List<ScriptVariable> saved = GlobalVariables.componentSettings.settingsManager.exposedOptions[TestPackages.TestMenu].variables;
                Assert.Equal(true, saved.Single(v => v.variableName == "showTitle").Value);
                Assert.Equal("Edited", saved.Single(v => v.variableName == "title").Value);
                Assert.Equal(7, saved.Single(v => v.variableName == "count").Value);
                Assert.Equal(logo, ((ImagePath)saved.Single(v => v.variableName == "logo").Value).path);
                Assert.Equal(sound, ((SoundPath)saved.Single(v => v.variableName == "clickSound").Value).path);
                Assert.Equal(7, GlobalScriptVariables.GetVariable("count").Value);
            }
        }

        /// <summary>
        /// A mod's menu (a store order) loads again at the next start after its settings are
        /// saved: the install path its options keep is the form loading compares.
        /// </summary>
        [Fact]
        public void AModsMenuLoadsAgainAfterItsSettingsAreSaved()
        {
            TestCore.Started();
            File.Delete(GlobalVariables.COMPONENT_SETTINGS_PATH);
            var order = new Network.Distribution.fistrobutionOrdersOrder { mod = "199", clientpath = "\\Components\\", name = "testmenu.rtst_pak", enabled = "1", autoload = "1", manload = "0" };
            for (int start = 0; start < 2; start++)
            {
                TestWorld.Restart();
                GlobalVariables.componentSettings.Assemble(GlobalVariables.COMPONENT_SETTINGS_PATH);
                MenuComponents menu = TestPackages.BuildTestMenu(Directory.CreateDirectory(TestWorld.ComponentsFolder).FullName);
                menu.componentInformation.order = order;
                Assert.Equal(ComponentManager.LoadComponentResult.Success, GlobalVariables.componentManager.AddComponents(menu, true, order));
                GlobalVariables.componentManager.LoadComponentSettings(GlobalVariables.componentSettings);
                GlobalVariables.componentSettings.SaveToFile(GlobalVariables.COMPONENT_SETTINGS_PATH);
            }
        }

        /// <summary>
        /// A component's order is the next after the highest loaded (the count while all are 0), it
        /// is kept when the same component is added again, and it is the menu id the overlay gets;
        /// a menu with a cursor panel gets 1000 more.
        /// </summary>
        [Fact]
        public void MenuIdsFollowTheLoadOrder()
        {
            TestWorld.Restart();
            MenuComponents first = TestPackages.BuildTimedNote();
            MenuComponents second = TestPackages.BuildStatBoard();
            MenuComponents cursor = TestPackages.BuildTestMenu(Directory.CreateDirectory(TestWorld.ComponentsFolder).FullName);
            cursor.menuManager.menuElementList.OfType<MenuPanel>().Single().isCursor = true;

            foreach (MenuComponents menu in new[] { first, second, cursor, first })
                GlobalVariables.componentManager.AddComponents(menu, true, null, true);

            Assert.Equal(new short[] { 0, 1, 1002 }, new[] { first.menuID, second.menuID, cursor.menuID });
            Assert.Same(second, GlobalVariables.componentManager.GetMenuComponentsByMenuID(1));
            Assert.Equal(3, GlobalVariables.componentManager.GetHighestOrderLoaded());
            TestWorld.Restart();
        }

        /// <summary>
        /// A window picture that changed only in its last row counts as changed, also when its
        /// rows are padded (24-bit pixels, width 5).
        /// </summary>
        [Fact]
        public void APictureChangedInItsLastRowIsNotTakenForTheSame()
        {
            using (var before = new Bitmap(5, 10, System.Drawing.Imaging.PixelFormat.Format24bppRgb))
            using (var after = new Bitmap(5, 10, System.Drawing.Imaging.PixelFormat.Format24bppRgb))
            {
                after.SetPixel(4, 9, Color.Red);

                Assert.False(GlobalFunctions.CompareBitmaps(before, after));
            }
        }

        /// <summary>
        /// A menu's callback runs the scripts of its own elements, not those of the other menus.
        /// </summary>
        [Fact]
        public void AMenusCallbackRunsOnlyItsOwnScripts()
        {
            TestCore.Started();
            TestWorld.Restart();
            MenuComponents[] menus = { TestPackages.BuildTimedNote(), TestPackages.BuildStatBoard() };
            foreach (MenuComponents menu in menus)
            {
                menu.menuManager.menuElementList.Last().programCallbacks.onActivate = new ExpressionComponent { expression = "return true" };
                GlobalVariables.componentManager.AddComponents(menu, true, null, true);
            }

            menus[0].RunCallback("onActivate");
            Assert.Equal(new[] { true, false }, menus.Select(m => m.menuManager.menuElementList.Last().programCallbacks.onActivate.finishedEvaluation.isValid));
        }

        /// <summary>
        /// A package of a component class from another assembly (as a plugin has) is created from
        /// its bytes as from its file.
        /// </summary>
        [Fact]
        public void AComponentOfAnotherAssemblyIsCreatedFromItsBytes()
        {
            TestCore.Started();
            TestWorld.Restart();
            var menu = new PluginMenu();
            menu.InitializeOnNull();
            string path = TestPackages.Pack(menu, Directory.CreateDirectory(TestWorld.ComponentsFolder).FullName, "plugin.rtst_pak");
            Assert.IsType<PluginMenu>(ComponentManager.CreateComponentFromPAK(File.ReadAllBytes(path)));
        }

        public class PluginMenu : MenuComponents { }
    }

    /// <summary>
    /// The program as the user has it for the component tests: signed in as devon with the
    /// verified config (local file access), the test packages loaded through the Mod Manager's
    /// Load (which lists them in Settings\Components.xml), then started again and loaded as at
    /// start. Restart stands for a new process: fresh component manager, settings, globals and
    /// script engine.
    /// </summary>
    internal static class TestWorld
    {
        public static string ComponentsFolder
        {
            get { return Path.Combine(Application.StartupPath, "Components"); }
        }

        public static async Task<Core> Start()
        {
            Core core = TestCore.Started();
            Network.Distribution distribution = GlobalVariables.network.distribution;
            if (!distribution.GetUser().HasLocalFileAccess())
            {
                // As the login window signs in, then the signed config gives devon's permissions.
                responseJson login = await GlobalVariables.network.Authenticate("devon", "devon-pass", false);
                distribution.SetUserName(login.user);
                distribution.Initialize();
                Assert.Equal(Network.Distribution.DistributionConfigReturnCode.Success, await distribution.RequestConfig());
            }

            Restart();
            File.Delete(GlobalVariables.COMPONENT_SETTINGS_PATH);
            foreach (string package in TestPackages.Write(ComponentsFolder))
                GlobalVariables.componentManager.AddComponents((BaseComponents)ComponentManager.CreateComponentFromPAK(package), true, null, true);
            File.Copy(Path.Combine(StandInServerFixture.RepositoryFolder, "FenviDex", "Resources", "ui_online.ogg"), Path.Combine(ComponentsFolder, "click.ogg"), true);
            GlobalVariables.componentManager.SaveComponentsToDisk();

            Restart();
            core.LoadComponents(true);
            return core;
        }

        public static void Restart()
        {
            // A new process has its script engine; a test that ran the program's shutdown (which
            // disposes the engine every script shares) has left none.
            FieldInfo lua = typeof(ExpressionComponent).GetField("m_lua", BindingFlags.NonPublic | BindingFlags.Static);
            if (lua.GetValue(null) == null)
                lua.SetValue(null, Activator.CreateInstance(lua.FieldType));
            GlobalVariables.componentManager = new ComponentManager();
            GlobalVariables.componentSettings = new SettingsComponents();
            GlobalVariables.SetGameState(new GameStateComponents());
            foreach (string name in GlobalScriptVariables.variables.Select(v => v.Key).ToList())
                GlobalScriptVariables.RemoveVariable(name);
        }

        public static void CleanUp()
        {
            Restart();
            if (Directory.Exists(ComponentsFolder))
                Directory.Delete(ComponentsFolder, true);
            TestCore.CleanUp();
        }
    }

    /// <summary>
    /// Builds the component packages of the component, overlay, trigger, expression and stat tests
    /// through the program's own CreatePAKFile (no package ships with the product). A manual run can
    /// call Write too.
    /// </summary>
    public static class TestPackages
    {
        public static readonly Guid TestMenu = NameGuid("Test Menu");
        public static readonly Guid TimedNote = NameGuid("Timed Note");
        public static readonly Guid StatBoard = NameGuid("Stat Board");
        public static readonly Guid KillStats = NameGuid("Kill Stats");
        public static readonly Guid KillsGroup = NameGuid("Kills");

        /// <summary>
        /// Writes the four packages and their pictures into folder; returns their paths in the order
        /// test menu, timed note, stat board, kill stats (the game state).
        /// </summary>
        public static string[] Write(string folder)
        {
            Directory.CreateDirectory(folder);
            return new[]
            {
                Pack(BuildTestMenu(folder), folder, "testmenu.rtst_pak"),
                Pack(BuildTimedNote(), folder, "timed.rtst_pak"),
                Pack(BuildStatBoard(), folder, "stats.rtst_pak"),
                Pack(BuildKillStats(), folder, "killstats.rtst_pak"),
            };
        }

        /// <summary>
        /// A panel that F6 toggles and F7 shows while held, with a text whose words, colour and font
        /// come from scripts over the exposed options, a logo picked by an image script, and a
        /// button whose callback flips the global timedOn (and plays the exposed sound), beside a
        /// callback with no script.
        /// </summary>
        public static MenuComponents BuildTestMenu(string folder)
        {
            MenuComponents menu = NewMenu(TestMenu, "Test Menu");
            menu.componentInformation.sampleImage = Picture(folder, "testmenu.png", Color.SteelBlue, 64, 32);

            MenuPanel panel = Panel("main", 100, 80, 512, 256,
                Trigger(TriggerType.Activate, 0, "return menuKey.isPressed", Key("menuKey", Keys.F6, InputPressType.Toggle)),
                Trigger(TriggerType.Activate, 0, "return holdKey.isPressed", Key("holdKey", Keys.F7, InputPressType.PressHold)));
            panel.enableDragDrop = true;
            panel.takeControl = true;

            var title = new MenuWindow { name = "title", panelID = 1, x = 16, y = 16, bitmap = Picture(folder, "title.png", Color.DimGray, 256, 64) };
            var item = new MenuElement.MenuItem
            {
                libraryItem = Script("if showTitle then return title .. ' #' .. count else return '' end",
                    Variable("showTitle", true, "Show title"), Variable("title", "Sample", "Title"), Variable("count", 3, "Count")),
            };
            item.dynamicColor.enable = true;
            item.dynamicColor.expressions = Script("return textColour", Variable("textColour", new XmlColor(Color.Gold), "Text colour"));
            item.dynamicFont.enable = true;
            item.dynamicFont.expressions = Script("return textFont", Variable("textFont", new XmlFont(new Font(FontFamily.GenericSansSerif, 12f)), "Text font"));
            title.content = new[] { item };

            var logo = new MenuWindow { name = "logo", panelID = 1, x = 300, y = 16, bitmap = Picture(folder, "nologo.png", Color.Black, 32, 32) };
            logo.dynamicImages.enable = true;
            logo.dynamicImages.useIndexes = false;
            logo.dynamicImages.expressions = Script("return logo.LoadedBitmap",
                Variable("logo", new ImagePath { path = Picture(folder, "logo.png", Color.OrangeRed, 64, 64) }, "Logo"));

            var button = new MenuButton
            {
                name = "toggle", panelID = 1, x = 16, y = 120,
                bitmap = Picture(folder, "button.png", Color.SeaGreen, 128, 32),
                pressedBitmap = Picture(folder, "pressed.png", Color.DarkGreen, 128, 32),
            };
            button.actionHandler.callbacks = new[]
            {
                new ActionCallback { triggers = new[] { PanelTriggers.NO_TRIGGER } },
                new ActionCallback
                {
                    triggers = new[] { PanelTriggers.NO_TRIGGER },
                    expressions = Script("timedOn = not timedOn\nif clickSound.path ~= nil then RecursionMain.GetCore():GetSoundPlayer():PlayCustomSound(clickSound.path) end\ndebug.print('timedOn', timedOn)\nreturn timedOn",
                        Variable("timedOn", false, null), Variable("clickSound", new SoundPath(), "Click sound")),
                },
            };

            menu.menuManager.menuElementList.Add(panel);
            menu.menuManager.menuElementList.Add(title);
            menu.menuManager.menuElementList.Add(logo);
            menu.menuManager.menuElementList.Add(button);
            return menu;
        }

        /// <summary>
        /// A note that timed triggers show while the global timedOn is true and hide while it is
        /// false, each checked every 200 ms.
        /// </summary>
        public static MenuComponents BuildTimedNote()
        {
            MenuComponents menu = NewMenu(TimedNote, "Timed Note");
            menu.menuManager.menuElementList.Add(Panel("note", 700, 80, 256, 64,
                Trigger(TriggerType.Activate, 200, "return timedOn", Variable("timedOn", false, null)),
                Trigger(TriggerType.Deactivate, 200, "return not timedOn", Variable("timedOn", false, null))));
            menu.menuManager.menuElementList.Add(new MenuWindow
            {
                name = "noteText", panelID = 1,
                content = new[] { new MenuElement.MenuItem { libraryItem = Script("return 'timed note'") } },
            });
            return menu;
        }

        /// <summary>
        /// A board whose text reads the Kills group's streak counts (GameState) and the session
        /// stats a game plugin gives.
        /// </summary>
        public static MenuComponents BuildStatBoard()
        {
            MenuComponents menu = NewMenu(StatBoard, "Stat Board");
            menu.menuManager.menuElementList.Add(Panel("board", 100, 400, 512, 64));
            menu.menuManager.menuElementList.Add(new MenuWindow
            {
                name = "boardText", panelID = 1,
                content = new[]
                {
                    new MenuElement.MenuItem
                    {
                        libraryItem = Script("local count = kills.Value.primaryCount.count\nlocal rifle = kills.Value.customTracking:GetAttributeValue('weapon', 'rifle')\n"
                            + "return 'streak ' .. count.consecutive .. ' best ' .. count.best .. ' rifle ' .. (rifle and rifle.count.total or 0) .. ' | ' .. tostring(session)",
                            new ExposedLibrary { scoping = VariableScope.Core, selectedType = StatLibrary.GameState, methodGuid = KillsGroup, variableName = "kills" },
                            new ExposedLibrary { scoping = VariableScope.Core, selectedType = StatLibrary.SessionStats, variableName = "session" }),
                    },
                },
            });
            return menu;
        }

        /// <summary>
        /// The game state: one method group, Kills, with a custom tracking of the weapon used.
        /// </summary>
        public static GameStateComponents BuildKillStats()
        {
            var state = new GameStateComponents();
            state.InitializeOnNull();
            state.componentInformation.name = "Kill Stats";
            state.componentInformation.author = "devon";
            state.groupManager.guid = KillStats;
            state.groupManager.componentInfo = state.componentInformation;
            state.groupManager.methodGroups = new System.Collections.Generic.List<MethodGroup>
            {
                new MethodGroup
                {
                    guid = KillsGroup, name = "Kills",
                    customTracking = new[] { new CustomTrackingExpressions { attributeName = "weapon" } },
                },
            };
            return state;
        }

        public static string Pack(BaseComponents component, string folder, string file)
        {
            string path = Path.Combine(folder, file);
            component.CreatePAKFile(path);
            return path;
        }

        static MenuComponents NewMenu(Guid guid, string name)
        {
            var menu = new MenuComponents();
            menu.InitializeOnNull();
            menu.componentInformation.name = name;
            menu.componentInformation.author = "devon";
            menu.componentInformation.description = name + ", built by the tests.";
            menu.menuManager.guid = guid;
            menu.menuManager.componentInfo = menu.componentInformation;
            return menu;
        }

        static MenuPanel Panel(string name, float x, float y, float width, float height, params TriggerConditionsManager[] triggers)
        {
            return new MenuPanel { name = name, panelID = 1, x = x, y = y, width = width, height = height, triggerConditions = triggers };
        }

        static TriggerConditionsManager Trigger(TriggerType type, int refreshTimeMs, string expression, params ExposedLibrary[] items)
        {
            var manager = new TriggerConditionsManager { triggerType = type, refreshTimeMs = refreshTimeMs };
            manager.triggerConditions.expressions = Script(expression, items);
            return manager;
        }

        static ExpressionComponent Script(string expression, params ExposedLibrary[] items)
        {
            var script = new ExpressionComponent { expression = expression };
            script.libraryItems.AddRange(items);
            return script;
        }

        /// <summary>
        /// A global script variable; with a display name it is exposed to the user's options.
        /// </summary>
        static ExposedLibrary Variable(string name, object value, string displayName)
        {
            var variable = new ScriptVariable { variableName = name, displayName = displayName, exposeToUser = displayName != null, guid = NameGuid(name) };
            variable.Value = value;
            return new ExposedLibrary { scoping = VariableScope.Global, scriptVariable = variable };
        }

        static ExposedLibrary Key(string name, Keys key, InputPressType pressType)
        {
            return Variable(name, new InputTriggers { key = key, pressType = pressType, name = name, guid = NameGuid(name) }, null);
        }

        static string Picture(string folder, string file, Color color, int width, int height)
        {
            string path = Path.Combine(folder, file);
            using (var bitmap = new Bitmap(width, height))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                    graphics.Clear(color);
                bitmap.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            }
            return path;
        }

        /// <summary>
        /// The same guid for the same name in every build, so saved options match a rebuilt package.
        /// </summary>
        static Guid NameGuid(string name)
        {
            using (MD5 md5 = MD5.Create())
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(name)));
        }
    }
}
