/*
 * Drives the options dialog through the tray menu and then the main window's Tools menu, and
 * checks the four values it edits. The first pass clicks Cancel and records whether the globals
 * stayed unchanged. The second pass clicks OK. The applied values are then saved, the in-memory
 * copies are reset, and the settings are reloaded, which proves they come back from storage. The
 * finally block restores and saves the starting values.
 */
using System;
using System.Windows.Forms;
using Xunit;

namespace FenviDex.Tests
{
    [Collection("RTST")]
    public class OptionsTests : IDisposable
    {
        public void Dispose()
        {
            TestCore.CleanUp();
        }

        /// <summary>
        /// The tray's Options and Tools > Options open the options dialog: Cancel drops the changed
        /// volume, frame interval, overlay and start-visible values; OK applies them, and what the
        /// exit saves is what the next start loads.
        /// </summary>
        [Fact]
        public void OptionsApplyOnOkStayAfterARestartAndAreDroppedOnCancel()
        {
            Core core = TestCore.SignedIn();
            // The overlay starts on, so unticking it in Change is a real edit: after Cancel it
            // must still be true, and after OK it must be false.
            GlobalVariables.enableD3D = true;
            int volume = GlobalVariables.soundVolume, interval = GlobalVariables.animationInterval;
            bool visible = GlobalVariables.startVisible;
            // Both new values differ from the current ones. A volume of 5 becomes 8 and a volume
            // of 8 becomes 3; an interval of 20 becomes 27.
            int newVolume = volume == 8 ? 3 : 8, newInterval = interval + 7;
            bool droppedOnCancel = false;
            int appliedInterval = 0;

            try
            {
                Ui.Run(() =>
                {
                    GUIMain main = core.OpenGUIMain();
                    ContextMenuStrip tray = MainWindowTests.TrayMenu(core.OpenTrayIcon());
                    Ui.Steps(
                        () => Ui.Later(() => tray.Items["OptionsMenuItem"].PerformClick()),
                        () => Change(Ui.Open<GUIConfiguration>(), newVolume, newInterval, !visible, "cancelButton"),
                        () =>
                        {
                            // This step returns false until Cancel has closed the dialog, so the
                            // check below never sees it still open.
                            if (Ui.Open<GUIConfiguration>() != null)
                                return false;
                            droppedOnCancel = GlobalVariables.soundVolume == volume && GlobalVariables.animationInterval == interval
                                && GlobalVariables.enableD3D && GlobalVariables.startVisible == visible;
                            return Ui.Later(() => MainWindowTests.MenuItem(main, "optionsToolStripMenuItem").PerformClick());
                        },
                        () => Change(Ui.Open<GUIConfiguration>(), newVolume, newInterval, !visible, "okButton"),
                        () =>
                        {
                            if (Ui.Open<GUIConfiguration>() != null)
                                return false;
                            // Reads the running frame timer as well as the global, to show that OK
                            // reached the timer itself.
                            appliedInterval = core.GetFrameTimer().Interval;
                            main.Close();
                            // Ends the message loop started below, so Ui.Run can return and the
                            // asserts can run.
                            Application.ExitThread();
                            return true;
                        });
                    Application.Run();
                });

                Assert.True(droppedOnCancel);
                Assert.Equal(newVolume, GlobalVariables.soundVolume);
                Assert.Equal(newInterval, appliedInterval);
                Assert.False(GlobalVariables.enableD3D);

                // The values are reset to the originals after saving, so the asserts below only
                // pass if Reload and LoadConfig bring the saved values back.
                GlobalFunctions.SaveConfig();
                GlobalVariables.soundVolume = volume;
                GlobalVariables.animationInterval = interval;
                GlobalVariables.enableD3D = true;
                GlobalVariables.startVisible = visible;
                Properties.Settings.Default.Reload();
                core.LoadConfig();

                Assert.Equal(newVolume, GlobalVariables.soundVolume);
                Assert.Equal(newInterval, GlobalVariables.animationInterval);
                Assert.False(GlobalVariables.enableD3D);
                Assert.Equal(!visible, GlobalVariables.startVisible);
            }
            finally
            {
                // Put back the original values, the timer interval and the stored config, so later
                // tests in the collection start from them.
                GlobalVariables.soundVolume = volume;
                GlobalVariables.animationInterval = interval;
                GlobalVariables.enableD3D = true;
                GlobalVariables.startVisible = visible;
                core.SetAnimationInterval(interval);
                GlobalFunctions.SaveConfig();
            }
        }

        /// <summary>
        /// Returns false while the dialog is not open yet, which keeps its step waiting. The
        /// overlay box is always unticked.
        /// </summary>
        private static bool Change(GUIConfiguration options, int volume, int interval, bool visible, string button)
        {
            if (options == null)
            {
                return false;
            }

            // TrackBar throws ArgumentOutOfRangeException outside Minimum..Maximum, so 3 and 8
            // must lie in the bar's range.
            Ui.Find<TrackBar>(options, "volumeTrackBar").Value = volume;
            // The int widens to decimal. Like the volume, the interval plus 7 must lie within the
            // control's range or the setter throws.
            Ui.Find<NumericUpDown>(options, "animationIntervalNumericUpDown").Value = interval;
            Ui.Find<CheckBox>(options, "enableIngameOverlayCheckBox").Checked = false;
            Ui.Find<CheckBox>(options, "startVisibleCheckBox").Checked = visible;
            Ui.Find<Button>(options, button).PerformClick();
            return true;
        }
    }
}
