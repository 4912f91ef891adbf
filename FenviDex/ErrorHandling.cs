using System;
using System.Threading;
using System.Windows.Forms;

namespace FenviDex
{
    /// <summary>
    /// Reports caught exceptions: writes them to the log, sends an error report to the server
    /// (the text given goes with it as additional data) and, unless silent, shows a message.
    /// Callable from any thread.
    /// </summary>
    public static class ErrorHandling
    {
        /// <summary>
        /// Set while an exception is handled, in the flow that handles it. It is carried into the
        /// awaits of the error report and into the message box's own message loop, so an
        /// exception raised there (for example a reply to the report that is not JSON) is only
        /// logged instead of being reported again and again.
        /// </summary>
        private static readonly AsyncLocal<bool> m_handling = new AsyncLocal<bool>();

        public static void HandleException(Exception ex)
        {
            Handle(null, ex, null, false);
        }

        /// <param name="additionalData">Sent with the report and shown above the error.</param>
        public static void HandleException(Exception ex, string additionalData)
        {
            Handle(null, ex, additionalData, false);
        }

        /// <param name="additionalData">Sent with the report and shown above the error; may be null.</param>
        /// <param name="silent">True for non-fatal errors: logged and reported, no message shown.</param>
        public static void HandleException(Exception ex, string additionalData, bool silent)
        {
            Handle(null, ex, additionalData, silent);
        }

        /// <param name="owner">The window the message belongs to.</param>
        public static void HandleException(Control owner, Exception ex)
        {
            Handle(owner, ex, null, false);
        }

        private static void Handle(Control owner, Exception ex, string additionalData, bool silent)
        {
            GlobalLog.Log("Exception: " + (additionalData != null ? additionalData + " " : "") + (ex != null ? ex.ToString() : "Unknown"), true);

            if (m_handling.Value)
            {
                return;
            }

            m_handling.Value = true;
            try
            {
                GlobalVariables.network.SendErrorReport(ex, RecursionMain.GetCore()?.GetStatTracker(), additionalData);

                if (!silent)
                {
                    string text = (additionalData != null ? additionalData + "\n" : "") + (ex != null ? ex.Message : "Unknown error.");
                    // A window can own the message only on its own thread.
                    if (owner.IsNotNullOrDisposed() && !owner.InvokeRequired)
                        MessageBox.Show(owner, text, GlobalVariables.PROGRAM_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    else
                        MessageBox.Show(text, GlobalVariables.PROGRAM_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            finally
            {
                m_handling.Value = false;
            }
        }
    }
}
