namespace FenviDex
{
    using System;
    using System.IO;
    using System.IO.Pipes;
    using System.Security.AccessControl;
    using System.Security.Principal;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// Class containing the main entry point and various supporting methods.
    /// </summary>
    internal static class Program
    {
        /* main variables */
        private const string Guid = "92BF4543-380A-41FB-8F1A-79E5F19BC5AB"; // GUID for application
        private static Thread m_thread;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            try
            {
                // The "Global\" prefix makes the mutex visible across all sessions, so only one
                // copy runs per machine, not per user session.
                using (var mutex = new Mutex(false, "Global\\" + Guid))
                {
                    // check if the mutex is already created
                    if (!mutex.WaitOne(0, false))
                    {
                        // Another copy already holds the mutex, so this launch only pings the
                        // running copy's pipe and exits without showing any UI.
                        ConnectToMainPipe();
                        return;
                    }

                    // first time running, startup normally
                    GC.Collect();

                    RecursionMain.LoadProgramVariables(); // load all variables

                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);

                    RecursionMain.Initialize(); // initialize main core

                    var core = RecursionMain.GetCore(); // get core instance
                    core.OpenTrayIcon(); // show traybar icon

                    if (core.HandleLogin())
                    {
                        // Login can succeed while a shutdown was requested meanwhile; returning
                        // here skips settings upload and the message loop.
                        if (RecursionMain.IsShuttingDown())
                        {
                            return;
                        }

                        try
                        {
                            // A failure sending settings is reported but must not stop startup.
                            GlobalVariables.network.SendUserSettings();
                        }
                        catch (Exception exception)
                        {
                            ErrorHandling.HandleException(exception, null, true);
                        }

                        core.RunStartupSequence();

                        // start connection thread for when another instance connects
                        StartConnectionThread();

                        Application.ApplicationExit += new EventHandler(Application_ApplicationExit);
                        // Exit called inside a modal window's loop (the update window's
                        // Install Files) ends only that loop under Mono; the main loop ends here once idle.
                        // Mono raises Idle on every thread with a loop (the pipe thread's error box), so
                        // only this thread's counts.
                        Thread mainThread = Thread.CurrentThread;
                        Application.Idle += (sender, e) => { if (RecursionMain.IsShuttingDown() && Thread.CurrentThread == mainThread) Application.Exit(); };
                        // Blocks until the application exits; the logout handling below runs only
                        // after the message loop ends.
                        Application.Run(); // run main application loop

                        // Application.Run() ended, check for logging out
                        var loggingOut = core.HasLoggedOut();
                        
                        // Without automatic sign-in the session is closed on every exit, not just
                        // on explicit logout.
                        if (loggingOut || !GlobalVariables.autoLogin)
                        {
                            // logout
                            AsyncHelpers.RunSync(() => GlobalVariables.network.Logout());
                            // Cleared and saved before restarting so the new process shows the
                            // sign-in prompt instead of logging back in.
                            RecursionMain.ClearAutoLogin();
                            GlobalFunctions.SaveConfig(); // save all settings to mark login as stopped

                            if (loggingOut)
                            {
                                // The mutex is released before Restart so the new process is not
                                // treated as a second instance and sent to the pipe.
                                mutex.Close();
                                Application.Restart();
                                Application.ExitThread();
                            }
                        }
                    }
                    else
                    {
                        // login canceled
                        ShutdownNamedPipe();
                        // Login was cancelled, so the pipe is torn down first and the core shuts
                        // down without the normal exit path.
                        RecursionMain.Shutdown(false);
                    }
                }
            }
            catch (Exception exception)
            {
                ErrorHandling.HandleException(exception, null, false);
            }
        }

        // shutdown the named pipe upon application exit
        private static void Application_ApplicationExit(object sender, EventArgs e)
        {
            // Guards against shutting the pipe down twice if the exit event fires more than once.
            if (!finalShutdown)
            {
                ShutdownNamedPipe();
                finalShutdown = true;
            }
        }

        /* named pipe server state */
        private static NamedPipeServerStream m_pipeServer = null;
        private static readonly ManualResetEvent m_connectThreadCallback = new ManualResetEvent(false);
        private static bool m_threadRunning = false;
        private static bool finalShutdown = false;
        private static void ShutdownNamedPipe()
        {
            ShutdownConnectionThread();
            ShutdownPipe();
        }
        /// <summary>
        /// Safe to call repeatedly; the null check makes a second call do nothing.
        /// </summary>
        private static void ShutdownPipe()
        {
            if (m_pipeServer != null)
            {
                if (m_pipeServer.IsConnected)
                {
                    m_pipeServer.Disconnect();
                }

                m_pipeServer.Dispose();
                m_pipeServer = null;
            }
        }
        private static void ShutdownConnectionThread()
        {
            // Releases the accept loop if it is blocked waiting for a client.
            m_connectThreadCallback.Set();
            
            if (m_thread != null)
            {
                // only close when thread exists, aborting it will just throw an exception
                m_thread.Join(100);
                // Join allows up to 100 ms for a clean exit before the thread is forced down.
                m_thread.Abort();
            }

            m_threadRunning = false;
        }
        public static void StartConnectionThread()
        {
            if (m_threadRunning)
            {
                return;
            }

            m_thread = new Thread(AcceptConnection) { IsBackground = true };
            m_thread.Start();
        }
        private static void AcceptConnection()
        {
            try
            {
                do
                {
                    // The flag keeps a second loop from creating another pipe while one is already
                    // waiting; a thread started while it is set returns at once.
                    if (m_threadRunning)
                    {
                        return;
                    }

                    m_threadRunning = true;

                    // set the security for named pipe to give all users access to it
                    var security = new PipeSecurity();
                    security.SetAccessRule(new PipeAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), PipeAccessRights.ReadWrite, AccessControlType.Allow));

                    // create new named pipe and connect
                    m_pipeServer = new NamedPipeServerStream("rtstmainpipe", PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous, 1024, 1024, security, HandleInheritability.None);

                    // begin to wait for connection instead of using a blocking wait function
                    m_connectThreadCallback.Reset();
                    // The callback only signals the event; ShutdownConnectionThread also sets it,
                    // so an unfinished wait here means shutdown rather than a client, and the loop
                    // ends.
                    var wait = m_pipeServer.BeginWaitForConnection(_ => m_connectThreadCallback.Set(), null);
                    m_connectThreadCallback.WaitOne();

                    // completed if not disconnected
                    if (!wait.IsCompleted)
                    {
                        break;
                    }

                    // end the wait
                    m_pipeServer.EndWaitForConnection(wait);

                    // connected; set secondInstance variable to true
                    GlobalVariables.secondInstanceOpen = true;

                    // adjust tick rate
                    RecursionMain.GetCore()?.AdjustTickRate();

                    // closed, wait for new connection
                    ShutdownPipe();
                    // Cleared before the loop test so the next pass can create a fresh
                    // single-instance pipe for the next launch.
                    m_threadRunning = false;
                }
                while (!RecursionMain.IsShuttingDown());

                m_threadRunning = false;
            }
            catch (Exception exception)
            {
                m_threadRunning = false;
                ErrorHandling.HandleException(exception, null, false);
            }
        }
        private static void ConnectToMainPipe()
        {
            try
            {
                // create a new instance that connects to the mutex
                var pipeClient = new NamedPipeClientStream(".", "rtstmainpipe", PipeDirection.InOut, PipeOptions.None);
                // Waits at most 10 ms; if the running copy is not listening, the timeout is
                // reported as a non-fatal error and this launch still exits.
                pipeClient.Connect(10);

                // wait for server acceptance and just exit the function
                Thread.Sleep(10);
                pipeClient.Dispose();
            }
            catch (Exception exception)
            {
                ErrorHandling.HandleException(exception, "Error during mutex check and pipe connect.", true);
            }
        }
    }
}
