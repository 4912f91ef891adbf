using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;

namespace FenviDex
{
	///<summary>
	///Prints values to log file, if GlobalVariables.fullLogging is set to true or another path is given.<para/>
	///The log file is cleared once it exceeds 1mb when eraseOldBlock is set
	///</summary>
    public class GlobalLog
    {
		public static int failedHttpRequests = 0;
        public static string defaultPath = Application.StartupPath + @"\programLog.txt";
        // Pool threads log at the same time (script errors); one writer at a time, or a line is lost.
        private static readonly object m_writeLock = new object();
        public static void Log(string text, bool eraseOldBlock = false, string path = null)
        {
            // Every exception in here is caught and discarded, so a failed log write never reaches
            // the caller.
            try
            {
				if(path == null)
				{
					path = defaultPath;
				}
				DateTime rightNow = DateTime.Now;
				text = rightNow.ToString() + "\t" + text;
				// The timestamp is added first. The default log file is written only when
				// fullLogging is on, but any other path is always written.
				if (!GlobalVariables.fullLogging && path == defaultPath)
                {
                    return;
                }
				lock (m_writeLock)
				{
				if (eraseOldBlock && File.Exists(path) && new FileInfo(path).Length > 1048576)
		        {
			        // Files over 1048576 bytes (1 MB) are emptied before the append, and only when
			        // eraseOldBlock is set.
			        File.WriteAllText(path, String.Empty);
		        }
		        using (StreamWriter logWriter = File.AppendText(path))
		        {
			        logWriter.WriteLine(text + "\n"); // extra space is desired
		        }
				}
            }
			catch(Exception)
			{ }
        }

		public static void Log(StackFrame frame)
		{
			string method = frame.GetMethod().ToString();
			int lineNum = frame.GetFileLineNumber();
			// This overload ignores fullLogging and catches nothing. It writes to defaultPath, one
			// writer at a time with the other overload.
			lock (m_writeLock)
			using(StreamWriter sw = File.AppendText(defaultPath))
			{
				sw.WriteLine(method + "\nline: " + lineNum + "\n\n");
			}
		}
    }
}
