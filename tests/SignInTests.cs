using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using FenviDex.Properties;
using Xunit;

namespace FenviDex.Tests
{
    [Collection("RTST")]
    public class SignInTests : IDisposable
    {
        private readonly StandInServerFixture m_server;

        public SignInTests(StandInServerFixture server)
        {
            m_server = server;
        }

        public void Dispose()
        {
            TestCore.CleanUp();
        }

        [Fact]
        public async Task SignsInAndRefusesAWrongPassword()
        {
            Network network = new Network();

            responseJson accepted = await network.Authenticate("devon", "devon-pass", false);
            Assert.True(accepted.success);
            Assert.Equal("devon", accepted.user);
            Assert.Equal(ResponseState.SUCCESS, network.GetResponseState());

            // A login reply without the handshake answer never reaches the caller.
            responseJson refused = await network.Authenticate("devon", "wrong", false);
            Assert.Null(refused);
            Assert.NotEqual(ResponseState.SUCCESS, network.GetResponseState());
        }

        /// <summary>
        /// The login window as Program opens it: a wrong password and an empty name are each
        /// refused with a reason and keep the window; the right password with remember me signs in,
        /// and the stand-in then receives the user settings. With remember me set, the window of
        /// the next sign-in needs no input.
        /// </summary>
        [Fact]
        public void LoginWindowSaysWhyItRefusesAndSignsIn()
        {
            Core core = TestCore.Started();
            GlobalVariables.autoLogin = false;
            string wrongPassword = null, emptyName = null;
            bool signedIn = false, signedInAlone = false;

            Ui.Run(() =>
            {
                core.OpenTrayIcon();
                GUILogin login = null;
                Ui.Steps(
                    () => (login = Ui.Open<GUILogin>()) != null && Enter(login, "devon", "wrong", false),
                    () => (wrongPassword = Status(login)).StartsWith("Login failed") && Enter(login, "", "devon-pass", false),
                    () => (emptyName = Status(login)).StartsWith("Enter") && Enter(login, "devon", "devon-pass", true));
                signedIn = core.HandleLogin();
                signedInAlone = core.HandleLogin();
            });

            Assert.Equal("Login failed: wrong user name or password, or the server could not be reached.", wrongPassword);
            Assert.Equal("Enter your user name and password.", emptyName);
            Assert.True(signedIn);
            Assert.True(signedInAlone);
            Assert.Equal("devon", Settings.Default.Login);
            Assert.True(GlobalVariables.autoLogin);
            Assert.Equal("devon", GlobalVariables.network.distribution.GetUser().GetName());

            GlobalVariables.network.SendUserSettings().Wait();
            Assert.True(SpinWait.SpinUntil(() => m_server.Output.ToString().Contains("settings of devon stored"), 5000));
            GlobalVariables.autoLogin = false;
        }

        /// <summary>
        /// The session cookie outlives the program in ses.bin, so the next start signs in alone,
        /// also when an earlier session was logged out; a logged-out session does not.
        /// </summary>
        [Fact]
        public async Task RememberMeSignsInAloneAtTheNextStart()
        {
            try
            {
                Network earlier = new Network();
                await earlier.Authenticate("devon", "devon-pass", false);
                await earlier.Logout();

                Assert.NotNull(await new Network().Authenticate("devon", "devon-pass", true));

                Network nextStart = new Network();
                responseJson alone = await nextStart.AutoAuthenticate();
                Assert.Equal("devon", alone?.user);

                await nextStart.Logout();
                Assert.Null(await new Network().AutoAuthenticate());
            }
            finally
            {
                File.Delete(Path.Combine(Application.StartupPath, "ses.bin"));
            }
        }

        private static bool Enter(GUILogin login, string name, string password, bool remember)
        {
            Ui.Find<TextBox>(login, "userNameTextBox").Text = name;
            Ui.Find<TextBox>(login, "passwordTextBox").Text = password;
            Ui.Find<CheckBox>(login, "rememberMeCheckBox").Checked = remember;
            Ui.Find<Button>(login, "loginButton").PerformClick();
            return true;
        }

        private static string Status(GUILogin login)
        {
            return Ui.Find<Label>(login, "statusLabel").Text;
        }
    }

    /// <summary>
    /// The program's core as Program starts it, shared by the tests of the RTST collection. Its
    /// Initialize runs once, on a thread that runs no message loop, so the frame timer it starts
    /// does not tick on the UI thread (a frame would act on the tests' network replies).
    /// </summary>
    internal static class TestCore
    {
        private static readonly string s_settings = Path.Combine(Application.StartupPath, "Settings");
        private static bool s_started;
        private static bool s_settingsExisted;

        public static Core Started()
        {
            Core core = RecursionMain.GetCore();
            if (!s_started)
            {
                s_settingsExisted = Directory.Exists(s_settings);
                // Windows Forms starts on the shared UI thread before anything else uses it.
                Ui.Run(() => { });
                Thread thread = new Thread(core.Initialize);
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                thread.Join();
                s_started = true;
            }

            Directory.CreateDirectory(s_settings);
            return core;
        }

        /// <summary>Started, and signed in as devon through the login window.</summary>
        public static Core SignedIn()
        {
            Core core = Started();
            if (!core.IsUserLoggedIn())
            {
                Ui.Run(() =>
                {
                    core.OpenTrayIcon();
                    SignIn(core);
                });
            }

            return core;
        }

        /// <summary>Signs in as devon through the login window of HandleLogin, on the UI thread.</summary>
        public static void SignIn(Core core)
        {
            GlobalVariables.autoLogin = false;
            Ui.Steps(() =>
            {
                GUILogin login = Ui.Open<GUILogin>();
                if (login == null)
                {
                    return false;
                }

                Ui.Find<TextBox>(login, "userNameTextBox").Text = "devon";
                Ui.Find<TextBox>(login, "passwordTextBox").Text = "devon-pass";
                Ui.Find<Button>(login, "loginButton").PerformClick();
                return true;
            });
            Assert.True(core.HandleLogin());
        }

        /// <summary>Removes what RTST wrote beside the test host: its session, log and settings folder.</summary>
        public static void CleanUp()
        {
            foreach (string file in new[] { "ses.bin", "programLog.txt" })
            {
                File.Delete(Path.Combine(Application.StartupPath, file));
            }

            if (s_started && !s_settingsExisted && Directory.Exists(s_settings))
            {
                Directory.Delete(s_settings, true);
            }
        }
    }

    /// <summary>
    /// Runs window code as Program does, on one STA thread that all the tests share, and steps
    /// through the windows a user meets with a timer on that thread. One thread, and the first to
    /// use Windows Forms, because Mono posts every await's continuation (WindowsFormsSynchronizationContext)
    /// and every Application.ExitThread (its hidden parent window) to the thread that used them first.
    /// </summary>
    internal static class Ui
    {
        private static readonly BlockingCollection<Action> s_work = new BlockingCollection<Action>();
        private static readonly List<System.Windows.Forms.Timer> s_timers = new List<System.Windows.Forms.Timer>();
        private static readonly ManualResetEventSlim s_idle = new ManualResetEventSlim(true);
        private static Thread s_thread;
        private static Exception s_stepFailure;
        private static string s_step;

        public static void Run(Action body)
        {
            if (s_thread == null)
            {
                s_thread = new Thread(() =>
                {
                    foreach (Action work in s_work.GetConsumingEnumerable())
                    {
                        work();
                    }
                });
                s_thread.SetApartmentState(ApartmentState.STA);
                s_thread.IsBackground = true;
                s_thread.Start();
            }

            Assert.True(s_idle.IsSet, "The UI thread is still busy with an earlier test.");
            s_idle.Reset();
            Exception failure = null;
            s_stepFailure = null;
            var done = new ManualResetEventSlim();
            s_work.Add(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                // Mono's message loop notices that it should end only at its next message; the
                // program's frame timer always gives it one, this timer stands in for it.
                var heartbeat = new System.Windows.Forms.Timer { Interval = 50 };
                s_timers.Add(heartbeat);
                heartbeat.Start();
                try
                {
                    body();
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
                finally
                {
                    s_timers.ForEach(timer => timer.Dispose());
                    s_timers.Clear();
                    done.Set();
                    s_idle.Set();
                }
            });

            Assert.True(done.Wait(30000), "The window code did not finish within 30 s; at step " + s_step + ", open: "
                + string.Join(", ", Application.OpenForms.Cast<Form>().ToList().Select(f => f.GetType().Name)));
            if (failure != null || s_stepFailure != null)
            {
                ExceptionDispatchInfo.Capture(s_stepFailure ?? failure).Throw();
            }
        }

        /// <summary>
        /// Every 100 ms runs the current step until it returns true, then the next. A step that
        /// opens a modal window hands the click to Later, so the steps go on inside that window.
        /// A failing step closes the thread's windows, which ends their loops.
        /// </summary>
        public static void Steps(params Func<bool>[] steps)
        {
            int next = 0;
            s_step = "0/" + steps.Length;
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            s_timers.Add(timer);
            timer.Tick += (sender, e) =>
            {
                try
                {
                    if (next < steps.Length && steps[next]())
                    {
                        next++;
                        s_step = next + "/" + steps.Length;
                    }
                }
                catch (Exception ex)
                {
                    s_stepFailure = ex;
                    next = steps.Length;
                    Application.ExitThread();
                }

                if (next == steps.Length)
                {
                    timer.Stop();
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Runs action from the message loop, after the current step (by a timer: under Mono a
        /// posted call may wait behind a modal window that was opened from a posted call).
        /// </summary>
        public static bool Later(Action action)
        {
            var once = new System.Windows.Forms.Timer { Interval = 10 };
            s_timers.Add(once);
            once.Tick += (sender, e) =>
            {
                once.Stop();
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    s_stepFailure = ex;
                    Application.ExitThread();
                }
            };
            once.Start();
            return true;
        }

        public static T Open<T>() where T : Form
        {
            return Application.OpenForms.Cast<Form>().ToList().OfType<T>().FirstOrDefault(f => f.Visible);
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>Every control inside parent, at any depth.</summary>
        public static IEnumerable<Control> Descendants(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }

        /// <summary>Clicks the button of an open message box; false while none is open.</summary>
        public static bool AnswerMessageBox(string button, List<string> captions = null)
        {
            Form box = Application.OpenForms.Cast<Form>().ToList().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
            if (box == null)
            {
                return false;
            }

            captions?.Add(box.Text);
            box.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == button).PerformClick();
            return true;
        }
    }
}
