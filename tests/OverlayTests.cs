using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace FenviDex.Tests
{
    [Collection("RTST")]
    public class OverlayTests : IDisposable
    {
        public void Dispose()
        {
            TestWorld.CleanUp();
        }

        /// <summary>
        /// With the overlay on, the game's stand-in connects; a graphics reset brings every active
        /// menu as panels with windows, buttons and textures; an action on a button runs its
        /// callback script; a panel move is kept in the user's options; a shutdown ends the game.
        /// </summary>
        [Fact]
        public async Task TheGameGetsTheMenusAndItsMessagesReachThem()
        {
            Core core = await TestWorld.Start();
            using (StandInGame game = StandInGame.Start(core))
            {
                short menu = ((MenuComponents)GlobalVariables.componentManager.GetComponent(TestPackages.TestMenu)).menuID;
                short note = ((MenuComponents)GlobalVariables.componentManager.GetComponent(TestPackages.TimedNote)).menuID;

                game.Send("reset");
                string panels = game.WaitFor("panel 1 of menu " + menu + ": show");
                Assert.Contains("windows 3, buttons 1, textures 256x64 64x64 128x32 128x32", panels);
                Assert.Contains("DEFAULT_HIDDEN", panels);
                Assert.Contains("windows 1, buttons 0, textures 128x32", game.WaitFor("panel 1 of menu " + note + ": show"));

                game.Send("action " + menu + " 1 toggle");
                game.Frames(() => true.Equals(GlobalScriptVariables.GetVariable("timedOn")?.Value));

                game.Send("move " + menu + " 1 333 222");
                PositionComponents position = GlobalVariables.componentSettings.settingsManager.exposedOptions[TestPackages.TestMenu].positions[1];
                game.Frames(() => position.x == 333);
                Assert.Equal(222, position.y);

                game.Send("shutdown");
                game.Frames(() => !GlobalVariables.gameConnected);
            }
        }

        /// <summary>
        /// A 4x4 animated GIF of two frames, red then blue.
        /// </summary>
        const string AnimatedGif = "R0lGODlhBAAEAPAAAP8AAAAAACH5BAAKAAAAIf8LTkVUU0NBUEUyLjADAQAAACwAAAAABAAEAAACBISPCQUAIfkEAAoAAAAsAAAAAAQABACAAAD/AAAAAgSEjwkFADs=";

        /// <summary>
        /// A window over an animated background gets a picture per frame at each build, also when
        /// only its item is new.
        /// </summary>
        [Fact]
        public void AnAnimatedBackgroundKeepsItsFrames()
        {
            TestCore.Started();
            TestWorld.Restart();
            string gif = Path.Combine(Directory.CreateDirectory(TestWorld.ComponentsFolder).FullName, "animated.gif");
            File.WriteAllBytes(gif, Convert.FromBase64String(AnimatedGif));
            var window = new MenuWindow { bitmap = gif, content = new[] { new MenuElement.MenuItem { libraryItem = new ExpressionComponent { expression = "return 'a'" } } } };
            bool newContent = false;
            Assert.Equal(2, window.CreateMenuComponentSync(null, null, null, false, ref newContent).Length);
            Assert.Equal(2, window.CreateMenuComponentSync(null, null, null, false, ref newContent).Length);
        }

        /// <summary>
        /// Layers given without fonts, sizes, scaling or outlines are each drawn at their place.
        /// </summary>
        [Fact]
        public void LayersWithoutFontsOrSizesAreAllDrawn()
        {
            using (var gif = new Bitmap(new MemoryStream(Convert.FromBase64String(AnimatedGif))))
            {
                List<object> layers = ImageProcessing.BitmapsFromGIF(gif, FrameDimension.Time).ToList<object>();
                Bitmap group = ImageProcessing.BuildBitmapGroup(null, layers, new List<int> { 0, 4 }, null, null, null, null, null, null, null, null);
                Assert.Equal(new[] { Color.Red.ToArgb(), Color.Blue.ToArgb() }, new[] { group.GetPixel(1, 1).ToArgb(), group.GetPixel(5, 1).ToArgb() });
            }
        }

        /// <summary>
        /// Turning the overlay off closes the game's pipe, which ends the game session.
        /// </summary>
        [Fact]
        public async Task TurningTheOverlayOffEndsTheLink()
        {
            Core core = await TestWorld.Start();
            using (StandInGame game = StandInGame.Start(core))
            {
                core.EnableOrDisableD3DOverlay(false);
                Assert.False(GlobalVariables.gameConnected);
                game.WaitFor("RTST closed the pipe");
            }
        }
    }

    /// <summary>
    /// The game with its overlay: the stand-in of stubs/StandInOverlay, connected to the program's
    /// game pipe after the overlay is turned on, with its console lines collected. The program's
    /// frames (Core.Frame, what its timer runs) are run by Frames.
    /// </summary>
    internal sealed class StandInGame : IDisposable
    {
        private static readonly MethodInfo s_frame = typeof(Core).GetMethod("Frame", BindingFlags.NonPublic | BindingFlags.Instance);

        private readonly Core m_core;
        private readonly Process m_process;
        private readonly List<string> m_lines = new List<string>();
        private int m_seen;

        private StandInGame(Core core)
        {
            m_core = core;
            m_process = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StandInOverlay.exe") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            });
            m_process.OutputDataReceived += (sender, e) =>
            {
                if (e.Data != null)
                {
                    lock (m_lines)
                        m_lines.Add(e.Data);
                }
            };
            m_process.BeginOutputReadLine();
        }

        public static StandInGame Start(Core core)
        {
            // Turned on from off, as in Options: the overlay may still count as on while its link
            // is closed (on by default, then the program's shutdown in an earlier test).
            core.EnableOrDisableD3DOverlay(false);
            core.EnableOrDisableD3DOverlay(true);
            var game = new StandInGame(core);
            try
            {
                game.WaitFor("connected to RTST");
                game.Frames(() => GlobalVariables.gameConnected);
            }
            catch
            {
                game.Dispose();
                throw;
            }
            return game;
        }

        public void Send(string command)
        {
            m_process.StandardInput.WriteLine(command);
            m_process.StandardInput.Flush();
        }

        /// <summary>
        /// Runs frames until the game prints a line that starts so, after the lines already seen.
        /// </summary>
        public string WaitFor(string start)
        {
            string found = null;
            Frames(() =>
            {
                lock (m_lines)
                {
                    while (found == null && m_seen < m_lines.Count)
                    {
                        if (m_lines[m_seen].StartsWith(start))
                            found = m_lines[m_seen];
                        m_seen++;
                    }
                }
                return found != null;
            });
            return found;
        }

        public void Frames(Func<bool> done)
        {
            Frames(m_core, done);
        }

        /// <summary>
        /// Runs the program's frame every 20 ms until done, for at most 15 s. A frame that shows a
        /// message (an error) does not finish.
        /// </summary>
        public static void Frames(Core core, Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done())
            {
                // A failed reply makes the frame log out, which would end the test host.
                Assert.NotEqual(ResponseState.FAILED, GlobalVariables.network.GetResponseState());
                Assert.True(Task.Run(() => (Task)s_frame.Invoke(core, null)).Wait(15000), "A frame did not finish.");
                Assert.True(watch.ElapsedMilliseconds < 15000, "Not reached within 15 s.");
                Thread.Sleep(20);
            }
        }

        public void Dispose()
        {
            if (!m_process.HasExited)
            {
                Send("quit");
                if (!m_process.WaitForExit(3000))
                    m_process.Kill();
            }
            m_core.EnableOrDisableD3DOverlay(false);
        }
    }
}
