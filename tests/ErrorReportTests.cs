using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace FenviDex.Tests
{
    [Collection("RTST")]
    public class ErrorReportTests : IDisposable
    {
        private readonly StandInServerFixture m_server;

        public ErrorReportTests(StandInServerFixture server)
        {
            m_server = server;
        }

        public void Dispose()
        {
            TestCore.CleanUp();
        }

        /// <summary>
        /// Errors the program hands to ErrorHandling reach the stand-in's error log with their
        /// message, stack and additional data; only the one that is not silent shows a dialog.
        /// </summary>
        [Fact]
        public void ErrorsReachTheStandInAndOnlyALoudOneShowsADialog()
        {
            TestCore.Started();
            var captions = new List<string>();

            Ui.Run(() =>
            {
                Ui.Steps(() => Ui.AnswerMessageBox("OK", captions), () => Ui.AnswerMessageBox("OK", captions));
                ErrorHandling.HandleException(Failure("silent failure 7"), "while testing", true);
                ErrorHandling.HandleException(Failure("loud failure 8"));
            });

            Assert.Equal(new[] { "FenviDex" }, captions);
            Assert.True(SpinWait.SpinUntil(() => m_server.Output.ToString().Contains("error: loud failure 8"), 5000));
            string log = m_server.Output.ToString();
            int silent = log.IndexOf("error: silent failure 7", StringComparison.Ordinal);
            Assert.True(silent >= 0);
            Assert.Contains("at FenviDex.Tests.ErrorReportTests.Failure", log.Substring(silent));
            Assert.Contains("Additional data: while testing", log.Substring(silent));
        }

        /// <summary>Lines logged from many threads at once (script errors do) are all kept.</summary>
        [Fact]
        public void LinesLoggedFromManyThreadsAtOnceAreAllKept()
        {
            string path = Path.Combine(Path.GetTempPath(), "rtst-log-" + Guid.NewGuid().ToString("N") + ".txt");
            try
            {
                Parallel.For(0, 200, i => GlobalLog.Log("line " + i, false, path));

                Assert.Equal(200, File.ReadAllLines(path).Count(line => line.Contains("\tline ")));
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// A stack frame is logged to the program's log also while the working directory is
        /// another folder (as after a start with Windows).
        /// </summary>
        [Fact]
        public void AStackFrameIsLoggedToTheProgramsLogFromAnyWorkingDirectory()
        {
            string current = Environment.CurrentDirectory;
            DirectoryInfo elsewhere = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "rtst-cwd-" + Guid.NewGuid().ToString("N")));
            try
            {
                Environment.CurrentDirectory = elsewhere.FullName;
                GlobalLog.Log(new System.Diagnostics.StackFrame());
            }
            finally
            {
                Environment.CurrentDirectory = current;
                elsewhere.Delete(true);
            }

            Assert.Contains("AStackFrameIsLoggedToTheProgramsLogFromAnyWorkingDirectory", File.ReadAllText(GlobalLog.defaultPath));
        }

        private static Exception Failure(string message)
        {
            try
            {
                throw new InvalidOperationException(message);
            }
            catch (Exception ex)
            {
                return ex;
            }
        }
    }
}
