using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FenviDex.Properties;
using Xunit;

namespace FenviDex.Tests
{
    /// <summary>
    /// The main window, its side menu, the tray menu, log out and exit, About, the patch notes and
    /// the news page, each reached through the menu item or button a user clicks.
    /// </summary>
    [Collection("RTST")]
    public class MainWindowTests : IDisposable
    {
        private readonly StandInServerFixture m_server;

        public MainWindowTests(StandInServerFixture server)
        {
            m_server = server;
        }

        public void Dispose()
        {
            TestCore.CleanUp();
        }

        /// <summary>
        /// The tray's Open brings up the main window. With mod 101 added and enabled for devon at
        /// the stand-in, the side menu lists it; its arrow closes and opens it; the window comes
        /// back where it was left, and the place is saved with the settings.
        /// </summary>
        [Fact]
        public void MainWindowListsTheEnabledModsAndKeepsItsPlace()
        {
            Core core = TestCore.SignedIn();
            string choices = Path.Combine(m_server.DataFolder, "state", "choices", "devon.json");
            string before = File.Exists(choices) ? File.ReadAllText(choices) : null;
            Directory.CreateDirectory(Path.GetDirectoryName(choices));
            File.WriteAllText(choices, "{ \"101\": { \"added\": true, \"enabled\": 1 } }");
            Rectangle placed = new Rectangle(130, 90, 820, 460);
            Rectangle reopened = Rectangle.Empty;

            try
            {
                Ui.Run(() =>
                {
                    TrayMenu(core.OpenTrayIcon()).Items["OpenMenuItem"].PerformClick();
                    GUIMain main = core.GetMainForm();
                    GUIMainMenu menu = main.GetMainMenu();
                    Button arrow = Ui.Find<Button>(menu, "openCloseButton");
                    Ui.Steps(
                        () => Ui.Descendants(menu).OfType<GUIModCompactView>().Any(v => v.ModData?.title == "Kill Streak Notes"),
                        () => arrow.Visible && menu.Width > 200 && Click(arrow),
                        () => arrow.Visible && menu.Width <= menu.ClosedWidth && Click(arrow),
                        () => arrow.Visible && menu.Width > 200,
                        () =>
                        {
                            main.Bounds = placed;
                            main.Close();
                            main = core.OpenGUIMain();
                            return true;
                        },
                        () =>
                        {
                            reopened = main.Bounds;
                            main.Close();
                            Application.ExitThread();
                            return true;
                        });
                    Application.Run();
                });
            }
            finally
            {
                if (before == null)
                    File.Delete(choices);
                else
                    File.WriteAllText(choices, before);
            }

            Assert.Equal(placed, reopened);
            Core.SaveConfig();
            Assert.Equal("Normal,130,90,820,460", Properties.Settings.Default.MainFormPlacement);
        }

        /// <summary>
        /// The update status shows in the bottom-right corner of a window that opened at the size
        /// it was left at.
        /// </summary>
        [Fact]
        public void StatusTextShowsInTheCornerOfARestoredWindow()
        {
            Core core = TestCore.SignedIn();
            GlobalVariables.mainFormPlacement = "Normal,100,80,900,500";
            Rectangle label = Rectangle.Empty;
            Size client = Size.Empty;

            Ui.Run(() =>
            {
                GUIMain main = core.OpenGUIMain();
                Ui.Steps(
                    () =>
                    {
                        main.ShowUpdateText("Downloading updates...");
                        label = Ui.Find<Label>(main, "updatingLabel").Bounds;
                        client = main.ClientSize;
                        main.Close();
                        Application.ExitThread();
                        return true;
                    });
                Application.Run();
            });

            Assert.InRange(client.Width - label.Right, 0, 20);
            Assert.InRange(client.Height - label.Bottom, 0, 5);
        }

        /// <summary>The X button asks "Exit Program?"; No keeps the program running.</summary>
        [Fact]
        public void XButtonAsksBeforeExiting()
        {
            Core core = TestCore.SignedIn();
            var captions = new List<string>();

            Ui.Run(() =>
            {
                GUIMain main = core.OpenGUIMain();
                Ui.Steps(
                    () => Ui.Later(() => Ui.Find<Button>(main, "exitButton").PerformClick()),
                    () => Ui.AnswerMessageBox("No", captions),
                    () =>
                    {
                        main.Close();
                        Application.ExitThread();
                        return true;
                    });
                Application.Run();
            });

            Assert.Equal(new[] { "FenviDex" }, captions);
            Assert.False(RecursionMain.IsShuttingDown());
        }

        /// <summary>
        /// After File > Logout ends the message loop, Program ends the session from the UI thread
        /// with RunSync; the awaits inside come back to that thread, so it must not block it.
        /// </summary>
        [Fact]
        public void LogoutEndsTheSessionAtTheStandIn()
        {
            TestCore.SignedIn();
            try
            {
                Ui.Run(() => AsyncHelpers.RunSync(() => GlobalVariables.network.Logout()));

                Assert.Contains("logout devon", m_server.Output.ToString());
                Assert.Null(GlobalVariables.network.AutoAuthenticate().Result);
            }
            finally
            {
                GlobalVariables.network.Authenticate("devon", "devon-pass", false).Wait();
            }
        }

        /// <summary>Help > About shows the title and version.</summary>
        [Fact]
        public void AboutOpensFromItsMenu()
        {
            Core core = TestCore.SignedIn();
            string title = null, version = null;

            Ui.Run(() =>
            {
                GUIMain main = core.OpenGUIMain();
                Ui.Steps(
                    () => Ui.Later(() => MenuItem(main, "aboutToolStripMenuItem").PerformClick()),
                    () => Close(Ui.Open<GUIAbout>(), about =>
                    {
                        title = Ui.Find<Label>(about, "titleLabel").Text;
                        version = Ui.Find<Label>(about, "versionLabel").Text;
                    }),
                    () =>
                    {
                        main.Close();
                        Application.ExitThread();
                        return true;
                    });
                Application.Run();
            });

            Assert.Equal("FenviDex", title);
            Assert.Equal("Version 0.11.0.9", version);
        }

        /// <summary>
        /// Signed in after an update (LastVersion older than this version), the "Updated to
        /// version" balloon is still up once the login loop has ended, and a click on it opens the
        /// patch notes; signed in at this version, no balloon shows.
        /// </summary>
        [Fact]
        public void SigningInAfterAnUpdateShowsTheBalloonThatOpensThePatchNotes()
        {
            Core core = TestCore.Started();
            string lastVersion = Settings.Default.LastVersion;
            string notes = null;

            try
            {
                Ui.Run(() =>
                {
                    core.OpenTrayIcon();
                    Settings.Default.LastVersion = "0.11.0.9";
                    TestCore.SignIn(core);
                    Assert.Null(Balloon());
                    Settings.Default.LastVersion = "0.10.0.0";
                    TestCore.SignIn(core);
                    Form updated = Balloon();
                    Assert.NotNull(updated);
                    Ui.Steps(
                        () =>
                        {
                            Rectangle bounds = updated.Bounds;
                            using (var xdotool = System.Diagnostics.Process.Start("xdotool", "mousemove " + (bounds.X + bounds.Width / 2) + " " + (bounds.Y + bounds.Height / 2) + " click 1"))
                                xdotool.WaitForExit();
                            return true;
                        },
                        () => Close(Ui.Open<GUIChangelog>(), log => notes = Ui.Find<RichTextBox>(log, "notesRichTextBox").Text),
                        () =>
                        {
                            Application.ExitThread();
                            return true;
                        });
                    Application.Run();
                });
            }
            finally
            {
                Settings.Default.LastVersion = lastVersion;
            }

            Assert.Contains("0.11.0.9", notes);
        }

        /// <summary>
        /// The side menu's News page shows the news text. Its button is hidden in the designer, so
        /// the test checks it as the button's click would.
        /// </summary>
        [Fact]
        public void NewsPageShowsItsText()
        {
            Core core = TestCore.SignedIn();
            string news = null;

            Ui.Run(() =>
            {
                GUIMain main = core.OpenGUIMain();
                GUIMainMenu menu = main.GetMainMenu();
                Ui.Steps(
                    () => Ui.Find<RadioButton>(menu, "newsRadioButton").Checked = true,
                    () =>
                    {
                        news = Ui.Descendants(menu).OfType<GUINews>().Select(n => Ui.Find<RichTextBox>(n, "newsRichTextBox").Text).FirstOrDefault();
                        main.Close();
                        Application.ExitThread();
                        return true;
                    });
                Application.Run();
            });

            Assert.False(string.IsNullOrWhiteSpace(news));
        }

        /// <summary>
        /// The side menu's Add Mod moves every control of the mod manager into the menu; Back
        /// disposes each of them and shows Add Mod again.
        /// </summary>
        [Fact]
        public void SideMenuDocksTheModManagerAndBackDisposesIt()
        {
            Core core = TestCore.SignedIn();
            Control[] docked = null;

            Ui.Run(() =>
            {
                GUIMain main = core.OpenGUIMain();
                GUIMainMenu menu = main.GetMainMenu();
                Button button = Ui.Find<Button>(menu, "modManagerButton");
                Panel mods = Ui.Find<Panel>(menu, "modsPanel");
                Ui.Steps(
                    () => Click(button),
                    () => button.Text == "Back" && (docked = mods.Controls.Cast<Control>().Where(c => c != button && c.Name != "activeModsLabel" && c.Name != "modDisplayLayoutPanel").ToArray()) != null
                        && Click(button),
                    () =>
                    {
                        if (button.Text != "Add Mod")
                            return false;
                        main.Close();
                        Application.ExitThread();
                        return true;
                    });
                Application.Run();
            });

            Assert.Equal(new[] { "CancelButton", "accessLevelLabel", "browserTabPagePanel", "distributionLabel", "exitButton", "maximizeButton", "minimizeButton" }, docked.Select(c => c.Name).OrderBy(n => n, StringComparer.Ordinal));
            Assert.All(docked, c => Assert.True(c.IsDisposed));
        }

        /// <summary>
        /// The tray menu, shown, gets its rounded region and background through the native
        /// stand-in's gdi32 calls, and lists Open, Options, Update and Exit.
        /// </summary>
        [Fact]
        public void TrayMenuOpensWithItsRoundedBackground()
        {
            Core core = TestCore.Started();
            string errors = m_server.Output.ToString();
            bool rounded = false;
            string[] items = null;

            Ui.Run(() =>
            {
                ContextMenuStrip menu = TrayMenu(core.OpenTrayIcon());
                menu.Show(new Point(40, 40));
                rounded = menu.Region != null && !menu.Region.IsInfinite(Graphics.FromHwnd(menu.Handle));
                items = menu.Items.Cast<ToolStripItem>().Select(i => i.Text).ToArray();
                menu.Close();
            });

            Assert.True(rounded);
            Assert.Equal(new[] { "Open", "Options", "Update", "Exit" }, items);
            Assert.Equal(errors, m_server.Output.ToString());
        }

        /// <summary>
        /// The tray menu, shown, keeps the background image it is given (and so does a custom
        /// drop-down); a custom menu that has none paints without it.
        /// </summary>
        [Fact]
        public void TrayMenuKeepsItsBackgroundAndAMenuWithoutOnePaints()
        {
            Core core = TestCore.Started();
            Image background = null, dropDownBackground = null;

            Ui.Run(() =>
            {
                ContextMenuStrip menu = TrayMenu(core.OpenTrayIcon());
                menu.Show(new Point(40, 40));
                background = menu.BackgroundImage;
                menu.Close();
                using (var image = new Bitmap(8, 8))
                using (var dropDown = new CustomToolStripDropDown { BackgroundImage = image })
                    dropDownBackground = dropDown.BackgroundImage;
                using (var bare = new CustomContextMenuStrip())
                using (var bitmap = new Bitmap(100, 50))
                {
                    bare.Items.Add("Open");
                    bare.DrawToBitmap(bitmap, new Rectangle(0, 0, 100, 50));
                }
            });

            Assert.NotNull(background);
            Assert.NotNull(dropDownBackground);
        }

        /// <summary>
        /// A mouse handler added over a tree of controls (as the side menu adds its click to each
        /// mod view) is kept off the ignored controls at any depth.
        /// </summary>
        [Fact]
        public void MouseHandlersSkipIgnoredControlsAtAnyDepth()
        {
            int clicks = 0;

            Ui.Run(() =>
            {
                var ignored = new Button();
                var inner = new Panel();
                var outer = new Panel();
                inner.Controls.Add(ignored);
                outer.Controls.Add(inner);
                outer.AddMouseClickAllControls((sender, e) => clicks++, new List<Control> { ignored });
                typeof(Control).GetMethod("OnMouseClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(ignored, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
                outer.Dispose();
            });

            Assert.Equal(0, clicks);
        }

        /// <summary>The tray icon's menu strip, reached as a plugin reaches it: through an item it adds.</summary>
        internal static ContextMenuStrip TrayMenu(TrayIcon tray)
        {
            var probe = new ToolStripMenuItem("probe");
            tray.AddItemToContextMenu(probe);
            var menu = (ContextMenuStrip)probe.Owner;
            tray.RemoveItemFromContextMenu(probe);
            return menu;
        }

        /// <summary>An item of the main window's menu, with its menu opened as a user opens it.</summary>
        internal static ToolStripMenuItem MenuItem(GUIMain main, string name)
        {
            // Mono's Items.Find does not look into the drop-downs.
            foreach (ToolStripMenuItem menu in Ui.Find<MenuStrip>(main, "mainMenuStrip").Items.OfType<ToolStripMenuItem>())
            {
                ToolStripMenuItem item = menu.DropDownItems.OfType<ToolStripMenuItem>().FirstOrDefault(i => i.Name == name);
                if (item != null)
                {
                    menu.ShowDropDown();
                    return item;
                }
            }

            throw new ArgumentException("No menu item " + name);
        }

        private static bool Click(Button button)
        {
            button.PerformClick();
            return true;
        }

        /// <summary>The tray icon's balloon, if one shows (Mono shows it as a window of its own).</summary>
        private static Form Balloon()
        {
            return Application.OpenForms.Cast<Form>().ToList().FirstOrDefault(f => f.GetType().Name == "BalloonWindow" && f.Visible);
        }

        private static bool Close<T>(T form, Action<T> read) where T : Form
        {
            if (form == null)
            {
                return false;
            }

            read(form);
            Ui.Find<Button>(form, "closeButton").PerformClick();
            return true;
        }
    }
}
