/*
 * A one-shot updater. It parses the command line into a shared static options object, asks and
 * then forces the main client and the launcher to close, and decrypts a queue of install orders
 * from disk. It then moves staged files into the client tree, or deletes targets there, retrying
 * each order. Every helper reads the static commandOptions, so parsing in Main must come before
 * any of them run. When a step fails on a first run, the program relaunches itself elevated with
 * the run count raised by one. On later runs it prints the error and waits for Escape.
 */
using CommandLine;
using CommandLine.Text;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Collections.Generic;
using RTUpdater;

namespace RTUpdater
{
    /// <summary>
    /// Numbered from 1, so NoRestart is 1 and PluginRestart is 5.
    /// </summary>
    public enum RestartType {
        NoRestart = 1,
        ComponentRestart,
        DxRestart,
        ProgramRestart,
        PluginRestart
    }

    internal class Program
    {
        /// <summary>
        /// Main's CommandLine parser fills these options. The short letters must match the ones
        /// ToCommandLine writes, so that a relaunch parses back to the same values.
        /// </summary>
        public class CommandLineOptions
        {
            [Option('m', "client", Required = true)]
            public string mainClientName { get; set; }
            
            [Option('x', "dxclient", Required = false)]
            public string dxClientName { get; set; }

            [Option('s', "source", Required = true)]
            public string sourceLocation { get; set; }

            [Option('p', "clientpath", Required = true)]
            public string clientPath { get; set; }

            [Option('d', "pendingdata", Required = true)]
            public string pendingData { get; set; }

            [Option('k', "key", Required = true)]
            public string key { get; set; }

            [Option('e', "executable", Required = true)]
            public string executablepath { get; set; }

            [Option('r', "restart")]
            public bool restartexe { get; set; }

            /// <summary>
            /// Defaults to 0 on a first launch. Elevation, the locked-file report and the error
            /// pause all branch on whether this is at least 1.
            /// </summary>
            [Option('c', "runcount", Required = false)]
            public int runCount { get; set; }

            /// <summary>
            /// Rebuilds the arguments from the current values so a relaunch keeps the same
            /// settings. increaseRunCount is added to runCount, so runCount 0 with 1 gives "-c 1".
            /// Paths are wrapped in double quotes so spaces survive, the key is written without
            /// quotes, and -r appears only when restartexe is true.
            /// </summary>
            public string ToCommandLine(int increaseRunCount = 0)
            {
                string mcn = "-m \"" + mainClientName + "\"";
                // When no launcher name was given, concatenating null gives -x followed by an
                // empty quoted value.
                string dxcn = "-x \"" + dxClientName + "\"";
                string src = "-s \"" + sourceLocation + "\"";
                string cpath = "-p \"" + clientPath + "\"";
                string pdata = "-d \"" + pendingData + "\"";
                string execpath = "-e \"" + executablepath + "\"";
                string cc = "-c " + (this.runCount + increaseRunCount);
                string restart = (this.restartexe == true) ? " -r " : "";

                return restart + cc + " " + mcn + " " + dxcn + " " + src + " " + cpath + " " + pdata + " -k " + key + " " + execpath;
            }
        }

        /// <summary>
        /// Milliseconds that each shutdown waits for each matching process to exit.
        /// </summary>
        private const int exitWaitTime = 5000;
        /// <summary>
        /// Names the global mutex in Main.
        /// </summary>
        private const string GUID = "7ED1199F-37F0-4C99-883D-222121CE0B33";
        private const string EXPECTED_EXE = "RTST.exe";
        /// <summary>
        /// Folder under the client path that holds per-mod subfolders.
        /// </summary>
        private const string MODS_PATH = "Mods";
        /// <summary>
        /// Set once the locked-file report has printed. After that, InstallFile stops printing its
        /// own exception text.
        /// </summary>
        static bool deleteFailedPrinted = false;

        /// <summary>
        /// The one instance the parser fills through the factory lambda in Main, which is how every
        /// static helper sees the parsed values.
        /// </summary>
        static private readonly CommandLineOptions commandOptions = new CommandLineOptions();

        static class XMLConversion
        {
            public static T FromXML<T>(string xml)
            {
                // Null or empty input yields default(T), which is null for the list type
                // LoadPendingInstallsFromDisk asks for.
                if (string.IsNullOrEmpty(xml))
                    return default(T);

                using (StringReader stringReader = new StringReader(xml))
                {
                    var serializer = new XmlSerializer(typeof(T));
                    return (T)serializer.Deserialize(stringReader);
                }
            }

            /// <summary>
            /// StringWriter reports UTF-16, so the XML declaration in the returned string names
            /// that encoding.
            /// </summary>
            public static string ToXML<T>(T obj)
            {
                using (StringWriter textWriter = new StringWriter(new StringBuilder()))
                {
                    var serializer = new XmlSerializer(typeof(T));
                    serializer.Serialize(textWriter, obj);
                    return textWriter.ToString();
                }
            }
        }

        private static class StringC
        {
            private const String initVector = "k32ai9e0jz8igh45";
            private const int keysize = 256;

            /// <summary>
            /// Decrypts base64 text with Rijndael in CBC mode. The 32-byte key (256 / 8) comes from
            /// PasswordDeriveBytes over passPhrase with no salt, and the IV is the ASCII bytes of
            /// the 16-character constant, which matches the 128-bit default block size.
            /// </summary>
            public static string _Get(string cipherText, string passPhrase)
            {
                var initVectorBytes = Encoding.ASCII.GetBytes(initVector);
                var cipherTextBytes = System.Convert.FromBase64String(cipherText);
                var pkeyPass = new PasswordDeriveBytes(passPhrase, null);
                var keyBytes = pkeyPass.GetBytes((keysize / 8));
                RijndaelManaged symmetricKey = new RijndaelManaged();
                symmetricKey.Mode = CipherMode.CBC;
                ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes);
                MemoryStream memoryStream = new MemoryStream(cipherTextBytes);
                CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);
                // Once padding is removed, the plaintext is never longer than the ciphertext, so
                // this buffer is large enough. The byte count from the single Read then trims it.
                var plainTextBytes = new byte[cipherTextBytes.Length];
                var decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
                memoryStream.Close();
                cryptoStream.Close();
                return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
            }
        }

        /// <summary>
        /// Null passes through unchanged. Otherwise the decoded bytes are read as UTF-8 text.
        /// </summary>
        static string Base64Decode(string encodedStr)
        {
            if (encodedStr != null)
            {
                byte[] decodedBytes = Convert.FromBase64String(encodedStr);
                return Encoding.UTF8.GetString(decodedBytes);
            }

            return encodedStr;
        }

        /// <summary>
        /// The pending file holds base64 of a base64 string. This method strips the outer layer,
        /// _Get strips the inner layer and decrypts with the key option, and the result is parsed
        /// as XML. A missing file returns null, which Main treats as a failed install.
        /// </summary>
        static BindingList<Network.Distribution.fistrobutionOrdersOrder> LoadPendingInstallsFromDisk(string fileLoc)
        {
            Console.WriteLine("Loading pending installs from " + fileLoc);
            if (File.Exists(fileLoc))
            {
                using (StreamReader streamReader = new StreamReader(fileLoc))
                {
                    string fileText = streamReader.ReadToEnd();
                    string base64Dec = Base64Decode(fileText);
                    string decrypted = StringC._Get(base64Dec, commandOptions.key);

                    return XMLConversion.FromXML<BindingList<Network.Distribution.fistrobutionOrdersOrder>>(decrypted);
                }
            }
            else
            {
                return null;
            }
        }

        static bool IsClientRunning()
        {
            Console.WriteLine("Checking if process " + commandOptions.mainClientName + " is running.");
            // GetProcessesByName matches the bare process name, without the .exe extension.
            bool running = Process.GetProcessesByName(commandOptions.mainClientName).Length != 0;
            PerformanceCounter.CloseSharedResources();
            Console.WriteLine("Result " + running.ToString());
            return running;
        }

        static bool IsDxLauncherRunning()
        {
            Console.WriteLine("Checking if process " + commandOptions.dxClientName + " is running.");
            bool running = Process.GetProcessesByName(commandOptions.dxClientName).Length != 0;
            PerformanceCounter.CloseSharedResources();
            Console.WriteLine("Result " + running.ToString());
            return running;
        }

        /// <summary>
        /// Without kill, this only asks each process to close its main window. Either way it waits
        /// up to exitWaitTime (5000 ms) for each process, and does not check whether the process
        /// actually exited.
        /// </summary>
        static void ShutdownDxLauncher(bool kill = false)
        {
            Console.WriteLine("Shutting down launcher");
            foreach (Process proc in Process.GetProcessesByName(commandOptions.dxClientName))
            {
                Console.WriteLine("Shutting down process: " + proc.ProcessName);
                if (kill == true)
                {
                    proc.Kill();
                }
                else
                {
                    proc.CloseMainWindow();
                }
                proc.WaitForExit(exitWaitTime);
            }
            Console.WriteLine("Dx launcher shutdown.");
        }

        static void ShutdownMainClient(bool kill = false)
        {
            Console.WriteLine("Shutting down main client");
            // Main calls this once without kill and then, while the client is still found, with
            // kill.
            foreach (Process proc in Process.GetProcessesByName(commandOptions.mainClientName))
            {
                Console.WriteLine("Shutting down process: " + proc.ProcessName);
                if (kill == true)
                {
                    proc.Kill();
                }
                else
                {
                    proc.CloseMainWindow();
                }
                proc.WaitForExit(exitWaitTime);
            }
            Console.WriteLine("Main process shutdown.");
        }

        /// <summary>
        /// Any exception becomes false. File.Delete does not throw for a file that is absent, so
        /// true also covers a missing file.
        /// </summary>
        static bool DeleteFile(string filePath)
        {
            try
            {
                File.Delete(filePath);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Recursive delete. Its exceptions propagate into InstallFile's retry handling.
        /// </summary>
        static void DeleteDirectory(string directoryPath)
        {
            Directory.Delete(directoryPath, true);
        }

        /// <summary>
        /// Adding the trailing separator to the base stops C:\Game from matching C:\GameOther\x.
        /// Both sides go through GetFullPath, so ".." segments collapse before the case-insensitive
        /// prefix test.
        /// </summary>
        private static bool IsInsideFolder(string path, string baseFolder)
        {
            string basePath = Path.GetFullPath((baseFolder ?? "").TrimEnd('\\', '/') + "\\");
            return Path.GetFullPath(path).StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        static void PrintLockedDLLInput(string filePath) {
            // Runs only on a relaunch and only for a .dll. The extension test is case-sensitive,
            // so ".DLL" does not trigger it.
            if (commandOptions.runCount >= 1 && Path.GetExtension(filePath) == ".dll") {
                string fileName = Path.GetFileName(filePath);

                Console.WriteLine("\n\nThe file " + fileName + " is locked by another process. Running report to determine which process has locked the file... this may take a minute...");
                Process p = new Process();
                p.StartInfo.FileName = "tasklist.exe";
                // tasklist /m with a module name lists the processes that have that module loaded.
                // Its output is printed in full.
                p.StartInfo.Arguments = "/m \"" + fileName + "\"";
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.UseShellExecute = false;
                p.Start();

                Console.WriteLine(p.StandardOutput.ReadToEnd());
                Console.WriteLine("\nThe above process(es) should be shutdown and the FenviDex restarted.\n");
                deleteFailedPrinted = true;
            }
        }

        /// <summary>
        /// Null is returned unchanged. Used to build the names of staged files.
        /// </summary>
        public static string Base64Encode(string str)
        {
            try
            {
                if(str != null) {
                    byte[] encodedBytes = System.Text.Encoding.UTF8.GetBytes(str);
                    return Convert.ToBase64String(encodedBytes);
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return str;
        }

        /// <summary>
        /// Picks the target folder for an order. The mod comes from order.mod, or from a leading
        /// "mod=&lt;digits&gt;" in meta: meta "mod=42;x" gives "42". With mod 42 and clientpath
        /// "\bin\" the result is clientPath + "\Mods\42\bin\". Without a mod it is clientPath +
        /// "\bin\". When fullPath is false the clientPath prefix is dropped. A null meta makes
        /// Regex.Match throw, and the empty catch then leaves the order outside Mods.
        /// </summary>
        public static string BuildCorrectInstallDirectory(Network.Distribution.fistrobutionOrdersOrder order, bool fullPath = true)
        {
            // either this file exists in the mod directory or the /Mods folder
            string modDirectory = null;
            try
            {
                if (string.IsNullOrEmpty(order.mod))
                {
                    // get mod number out
                    var regex = Regex.Match(order.meta, "^mod=\\d+");
                    if (regex.Success)
                    {
                        modDirectory = regex.Value.Split('=')[1];
                    }
                }
                else
                {
                    modDirectory = order.mod;
                }
            }
            catch (Exception)
            {

            }

            if (modDirectory != null)
            {
                return (fullPath == true ? commandOptions.clientPath : "") + "\\" + MODS_PATH + "\\" + modDirectory + order.clientpath;
            }
            else
            {
                if (fullPath == false)
                {
                    return order.clientpath;
                }
                else
                {
                    return commandOptions.clientPath + order.clientpath;
                }
            }
        }

        /// <summary>
        /// order.name is appended directly, so continuing the example above, "a.dll" gives
        /// clientPath + "\Mods\42\bin\a.dll".
        /// </summary>
        public static string BuildCorrectInstallLocation(Network.Distribution.fistrobutionOrdersOrder order, bool fullPath = true)
        {
            string installDir = BuildCorrectInstallDirectory(order, fullPath);
            return installDir + order.name;
        }

        /// <summary>
        /// A staged file may be named by the base64 of its relative install location, which keeps
        /// same-named files bound for different folders apart in sourceLocation. When no such file
        /// exists, this falls back to the plain order.name.
        /// </summary>
        public static string BuildCorrectTempLocation(Network.Distribution.fistrobutionOrdersOrder order)
        {
            string newLocation = commandOptions.sourceLocation + "\\" + Base64Encode(BuildCorrectInstallLocation(order, false));

            if (File.Exists(newLocation))
            {
                return newLocation;
            }

            return commandOptions.sourceLocation + "\\" + order.name;
        }

        /// <summary>
        /// Retries by recursion, with tryCount shared by ref. Starting from 3, an order gets up to
        /// four attempts one second apart, and the last attempt runs with tryCount 0. That is why
        /// the locked-file report is tied to tryCount &lt;= 0.
        /// </summary>
        static bool InstallFile(Network.Distribution.fistrobutionOrdersOrder order, ref int tryCount)
        {
            try
            {
                string tempLocation = BuildCorrectTempLocation(order);
                string newInstallLocation = BuildCorrectInstallLocation(order);

                // Both paths are checked against their roots before anything on disk changes. A
                // violation is handled like any other error, so it is retried before failing.
                if (!IsInsideFolder(newInstallLocation, commandOptions.clientPath) || !IsInsideFolder(tempLocation, commandOptions.sourceLocation))
                {
                    throw new InvalidOperationException("Install path outside of target folder: " + newInstallLocation);
                }

                Console.WriteLine("New Location " + newInstallLocation);
                // When an order is not a delete and has no staged file, this returns true without
                // touching the client tree.
                if (order.delete == 1 || File.Exists(tempLocation))
                {
                    // something to delete
                    if (order.type == "file" && File.Exists(newInstallLocation))
                    {
                        // Clears attributes such as read-only that would make the delete fail.
                        File.SetAttributes(newInstallLocation, FileAttributes.Normal);
                        // A failed delete is not raised here. The following File.Move, or for a
                        // delete order the check below, then throws because the target still
                        // exists, which drives the retry. The locked-file report runs only on the
                        // final attempt.
                        if (!DeleteFile(newInstallLocation) && tryCount <= 0) {
                            PrintLockedDLLInput(newInstallLocation);
                        }
                    }
                    else if (order.type == "folder" && Directory.Exists(newInstallLocation))
                    {
                        DeleteDirectory(newInstallLocation);
                    }

                    if (order.delete == 0)
                    {
                        string dir = BuildCorrectInstallDirectory(order);
                        if (!string.IsNullOrEmpty(dir) && dir != "\\")
                        {
                            // Appending a separator lets dir equal clientPath itself. Without it,
                            // "C:\G" would fail the "C:\G\" prefix test.
                            if (!IsInsideFolder(dir + "\\", commandOptions.clientPath))
                            {
                                throw new InvalidOperationException("Install directory outside of target folder: " + dir);
                            }
                            Directory.CreateDirectory(dir); // ignore if exists
                        }
                        // The move consumes the staged file, so replaying the same order later
                        // finds nothing staged and changes nothing.
                        File.Move(tempLocation, newInstallLocation);
                    }
                    else if (order.delete == 1)
                    {
                        // Folder deletes are already complete above. For a file, the code confirms
                        // the target is gone, then removes any staged copy.
                        if (order.type == "file")
                        {
                            if (File.Exists(newInstallLocation))
                            {
                                throw new IOException("Unable to delete " + newInstallLocation);
                            }
                            if (!DeleteFile(tempLocation) && tryCount <= 0) {
                                PrintLockedDLLInput(newInstallLocation);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Post-decrement compares the old value, so 1 retries with 0 and 0 fails with -1.
                if (tryCount-- > 0)
                {
                    Thread.Sleep(1000);
                    return InstallFile(order, ref tryCount);
                }
                else
                {
                    // After the locked-file report, the stack trace is left out so the report
                    // stays readable.
                    if(deleteFailedPrinted == false)
                    {
                        Console.WriteLine("Exception writing file " + e.ToString() + " Retry count " + tryCount.ToString());
                    }
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Each order gets its own budget of three retries, and a failure does not stop the orders
        /// after it. An empty queue returns true.
        /// </summary>
        static bool InstallAllFiles(IEnumerable<Network.Distribution.fistrobutionOrdersOrder> files)
        {
            bool success = true;
            foreach (var order in files)
            {
                int tries = 3;
                if (!InstallFile(order, ref tries))
                {
                    success = false;
                }
            }

            return success;
        }

        private static bool RelaunchAsAdmin(string[] args)
        {
            // Refuses when this is already a relaunch, or when another process with this program's
            // name is running.
            if (commandOptions.runCount >= 1 || Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length > 1)
            {
                return false;
            }

            // Combine to exe path and previous args
            string argsToRelaunch = commandOptions.ToCommandLine(1);
            string appPath = Assembly.GetExecutingAssembly().CodeBase;
            Console.WriteLine("Path " + appPath + "\nArgs " + argsToRelaunch);
            // The "runas" verb requests elevation. The new process gets the same options with
            // runCount raised by one, and this process then exits, so the return below is not
            // reached.
            Process.Start(new ProcessStartInfo(appPath, argsToRelaunch) { Verb = "runas" });

            Environment.Exit(0);
            return true;
        }

        static void Main(string[] args)
        {
            try
            {
                // WaitOne(0) tries the named mutex without waiting. Failing throws into the catch,
                // which on a first run attempts an elevated relaunch.
                using (Mutex mutex = new Mutex(false, "Global\\" + GUID))
                {
                    if (!mutex.WaitOne(0, false)) {
                        throw new Exception("Mutex fail.");
                    }
                        
                    GC.Collect();
                    if (args == null || args.Length < 7) {
                        throw new Exception("Args null or less than required.");
                    }

                    // The factory lambda hands the parser the shared static instance, so parsed
                    // values land in commandOptions. On a parse failure the parser reports on its
                    // own, and Main ends without throwing.
                    if (Parser.Default.ParseArguments<CommandLineOptions>(() => commandOptions, args).Tag == ParserResultType.Parsed)
                    {
                        // Shutdown main client if running.
                        ShutdownMainClient(false);
                        // Each pass sleeps 500 ms and kills again. The tries check comes after the
                        // kill, so six kill passes run before the exception.
                        int tries = 0;
                        while (IsClientRunning() == true)
                        {
                            Console.WriteLine(commandOptions.mainClientName + " is still running... try count: " + tries );
                            Thread.Sleep(500);
                            ShutdownMainClient(true);
                            if (tries++ >= 5) {
                                throw new Exception("Client still running.");
                            }
                        }

                        tries = 0;
                        // Same pattern for the launcher, which is only asked to close by a kill
                        // here.
                        while (IsDxLauncherRunning())
                        {
                            Console.WriteLine(commandOptions.dxClientName + " is still running... try count: " + tries);
                            Thread.Sleep(500);
                            ShutdownDxLauncher(true);
                            if (tries++ >= 5) {
                                throw new Exception("Dx launcher still running.");
                            }
                        }

                        // if we are a continue run, wait a small bit.
                        Console.WriteLine("\nRun count " + commandOptions.runCount);
                        // A relaunch waits briefly before touching files.
                        if (commandOptions.runCount > 0)
                        {
                            Thread.Sleep(500);
                        }

                        // Load pending installs
                        BindingList<Network.Distribution.fistrobutionOrdersOrder> installQueue = LoadPendingInstallsFromDisk(commandOptions.pendingData);
                        bool success = false;
                        // A missing pending file leaves the queue null, and that counts as failure
                        // just like a failed order.
                        if (installQueue != null) {
                            success = InstallAllFiles(installQueue);
                        }
                        if(success == false)
                        {
                            throw new Exception("Failed to install all updates.");
                        }

                        // Restart client
                        Console.WriteLine("Restart " + commandOptions.restartexe.ToString());
                        if (commandOptions.restartexe)
                        {
                            // find executable.
                            string exe = commandOptions.executablepath ?? commandOptions.clientPath + '\\' + EXPECTED_EXE;
                            Console.WriteLine("Starting " + exe);
                            Process.Start(exe);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // On a first run, a failure leads to an elevated relaunch. On a later run it
                // prints the message and blocks until Escape so the console stays readable. Errors
                // inside this handler are printed, not rethrown.
                try
                {
                    // check run count.
                    if (commandOptions.runCount >= 1)
                    {
                        // print exception
                        Console.WriteLine(e.Message);

                        // Wait for escape
                        ConsoleKeyInfo cki;
                        do {
                            cki = Console.ReadKey(true);
                        } while (cki.Key != ConsoleKey.Escape);
                    }
                    else
                    {
                        // retry as admin
                        RelaunchAsAdmin(args);
                    }
                }
                catch (Exception e2)
                {
                    Console.WriteLine("Error " + e2.ToString());
                }
            }
        }
    }
}
