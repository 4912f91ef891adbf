using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace FenviDex.Tests
{
    [Collection("RTST")]
    public class TriggerTests : IDisposable
    {
        public void Dispose()
        {
            TestWorld.CleanUp();
        }

        /// <summary>
        /// Keys held on the X display (xdotool): F6 toggles the test menu, F7 shows it only while
        /// held, and Escape with no cursor menu leaves the frame's key check without an error.
        /// </summary>
        [Fact]
        public async Task KeysOfTheInputTriggersShowTheMenu()
        {
            Core core = await TestWorld.Start();
            BaseComponents menu = GlobalVariables.componentManager.GetComponent(TestPackages.TestMenu);
            // Started without a game: nothing was sent, so nothing counts as shown.
            Assert.False(menu.IsActive());
            using (StandInGame game = StandInGame.Start(core))
            {
                string panel = "panel 1 of menu " + ((MenuComponents)menu).menuID + ": ";
                game.Send("reset");
                game.WaitFor(panel + "show");

                Key("keydown F6");
                Assert.DoesNotContain("DEFAULT_HIDDEN", game.WaitFor(panel + "show"));
                Key("keyup F6");
                game.Frames(() => !GlobalVariables.componentSettings.settingsManager.keyMap.Keys.Single(k => k.key == Keys.F6).isPressed);
                Assert.True(menu.IsActive());
                Key("keydown F6");
                game.WaitFor(panel + "reset");
                Key("keyup F6");
                Assert.False(menu.IsActive());

                Key("keydown F7");
                game.WaitFor(panel + "show");
                Assert.True(menu.IsActive());
                Key("keyup F7");
                game.WaitFor(panel + "reset");
                Assert.False(menu.IsActive());

                Key("keydown Escape");
                int frames = 0;
                game.Frames(() => frames++ == 3);
                Key("keyup Escape");
            }
        }

        /// <summary>
        /// The timed note's triggers are checked every 200 ms: it shows while the global timedOn is
        /// true and goes while it is false.
        /// </summary>
        [Fact]
        public async Task TimedTriggersFollowTheirScriptsValue()
        {
            Core core = await TestWorld.Start();
            using (StandInGame game = StandInGame.Start(core))
            {
                BaseComponents note = GlobalVariables.componentManager.GetComponent(TestPackages.TimedNote);
                game.Send("reset");
                game.WaitFor("panel 1 of menu " + ((MenuComponents)note).menuID + ": show");

                GlobalScriptVariables.GetVariable("timedOn").Value = true;
                game.Frames(() => note.IsActive());
                GlobalScriptVariables.GetVariable("timedOn").Value = false;
                game.Frames(() => !note.IsActive());
            }
        }

        /// <summary>
        /// A trigger with a refresh time fires on the frame that reaches it and starts counting
        /// again from 0; without one it never fires.
        /// </summary>
        [Fact]
        public void IntervalsFireWhenReachedAndRestartFromZero()
        {
            var every100 = new TriggerConditionsManager { refreshTimeMs = 100 };
            Assert.Equal(new[] { false, false, true, false, false, true },
                new[] { 40.0, 40, 40, 40, 40, 40 }.Select(t => every100.TimeIntervalHit(t)));
            Assert.False(new TriggerConditionsManager().TimeIntervalHit(1000));
        }

        /// <summary>
        /// A condition holds only when its script's first value is true: false, a number or a
        /// script error do not hold, nor does a manager without conditions.
        /// </summary>
        [Fact]
        public void ConditionsHoldOnlyForTrue()
        {
            TestCore.Started();
            TestWorld.Restart();
            Assert.Equal(new[] { true, false, false, false, false },
                new[] { "return true", "return false", "return 1", "return nil + 1", null }.Select(Holds));
        }

        /// <summary>
        /// A timed trigger registered again, for a second component, is still checked at its
        /// interval, for both.
        /// </summary>
        [Fact]
        public void ATimedTriggerRegisteredAgainStaysTimed()
        {
            var settings = new SettingsComponents();
            settings.InitializeOnNull();
            var every200 = new TriggerConditionsManager { refreshTimeMs = 200 };
            settings.AddTriggerConditions(every200, TestPackages.TimedNote);
            settings.AddTriggerConditions(every200, TestPackages.TestMenu);
            Assert.Equal(new[] { TestPackages.TimedNote, TestPackages.TestMenu }, settings.autoUpdateTriggers[every200].guids);
        }

        static bool Holds(string script)
        {
            var manager = new TriggerConditionsManager();
            if (script == null)
                manager.triggerConditions = null;
            else
                manager.triggerConditions.expressions.expression = script;
            return new TriggerConditionAnalysis(manager, null, null, null).CheckTriggerConditions();
        }

        static void Key(string action)
        {
            using (Process xdotool = Process.Start("xdotool", action))
                xdotool.WaitForExit();
        }
    }
}
