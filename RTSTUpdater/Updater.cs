using static FenviDex.Network.Distribution;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Serialization;
using MethodInvoker = System.Windows.Forms.MethodInvoker;

namespace FenviDex
{
    public class Updater : Application
    {
        private const string GUID = "7ED1199F-37F0-4C99-883D-222121CE0B33";
        protected MainWindow m_mainWindow;
        private readonly object m_runninglock = new object();
        private string[] m_args;
        private const string UPDATER_X64PATH = "RTSTUpdater_x64.exe";

        private bool m_isRunning;
        private Mutex m_instanceMutex;

        private const int exitWaitTime = 5000;
        private const string EXPECTED_EXE = "RTST.exe";
        private const string MODS_PATH = "Mods";

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            try
            {
                m_mainWindow = new MainWindow(this);

                if (e.Args == null || e.Args.Length < 7)
                {
                    Shutdown();
                }
                
                if (CommandLine.Parser.Default.ParseArguments<CommandLineOptions>(() => commandOptions, e.Args).Tag == CommandLine.ParserResultType.Parsed)
                {
                    // Kept for the life of the process: Retry returns at its first await, while the
                    // install goes on in the background.
                    m_instanceMutex = new Mutex(false, "Global\\" + GUID);
                    if (!m_instanceMutex.WaitOne(0, false))
                    {
                        // another instance is already running.
                        Shutdown();
                    }
                    GC.Collect();
                    m_args = e.Args;

                    if (commandOptions.showWindow)
                    {
                        m_mainWindow.Show();
                    }

                    Retry();
                }
                else
                {
                    Shutdown();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        public void CheckRelaunchAs64Bit(string[] args)
        {
            if (args == null)
            {
                return;
            }
            if (Environment.Is64BitOperatingSystem)
            {
                string path = ConvertToWorkingDirectoryPath(UPDATER_X64PATH);
                if (!string.IsNullOrEmpty(path))
                {
                    var argsStr = commandOptions.ToCommandLine();
                    ProcessStartInfo start = new ProcessStartInfo(path, argsStr);
                    try
                    {
                        try
                        {
                            File.SetAttributes(start.FileName, FileAttributes.Normal);
                        }
                        catch (Exception)
                        {

                        }

                        Process.Start(start);
                        Shutdown();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        public void Shutdown()
        {
            m_mainWindow?.Dispatcher.Invoke(new MethodInvoker(() =>
            {
                m_mainWindow.Close();
            }));
            Environment.Exit(0);
        }

        public async void Retry()
        {
            try
            {
                lock (m_runninglock)
                {
                    if (m_isRunning)
                    {
                        return;
                    }
                    m_isRunning = true;
                }
                await ExecuteAsync(m_args);
                m_mainWindow.ShowCompletedText();
                lock (m_runninglock)
                {
                    m_isRunning = false;
                }
            }
            catch (Exception ex)
            {
                m_isRunning = false;
                HandleException(ex);
            }
        }

        public void UpdateLog(string log, bool show = false)
        {
            if (show || commandOptions.showWindow)
            {
                m_mainWindow?.Dispatcher.Invoke(new MethodInvoker(() =>
                {
                    m_mainWindow.AddLog(log);
                }));
            }
        }

        public void HandleException(Exception ex)
        {
            m_mainWindow?.Dispatcher.Invoke(new MethodInvoker(() =>
            {
                m_mainWindow.Exception = ex;
                m_mainWindow.Show();
            }));
        }

        public static string ConvertToWorkingDirectoryPath(string path)
        {
            string ret = path;
            if (!File.Exists(path))
            {
                ret = AppDomain.CurrentDomain.BaseDirectory + "\\" + path;
                if (!File.Exists(ret))
                {
                    return null;
                }
            }

            return ret;
        }

        private static string Base64Decode(string encodedStr)
        {
            if (encodedStr != null)
            {
                byte[] retbytes = Convert.FromBase64String(encodedStr);
                return Encoding.UTF8.GetString(retbytes);
            }
            else
            {
                return encodedStr;
            }
        }

        public class CommandLineOptions
        {
            [CommandLine.Option('m', "client", Required = true)]
            public string mainClientName { get; set; }
            [CommandLine.Option('x', "dxclient", Required = false)]
            public string dxClientName { get; set; }
            [CommandLine.Option('s', "source", Required = true)]
            public string sourceLocation { get; set; }
            [CommandLine.Option('p', "clientpath", Required = true)]
            public string clientPath { get; set; }
            [CommandLine.Option('d', "pendingdata", Required = true)]
            public string pendingData { get; set; }
            [CommandLine.Option('k', "key", Required = true)]
            public string key { get; set; }
            [CommandLine.Option('e', "executable", Required = true)]
            public string executablepath { get; set; }
            [CommandLine.Option('r', "restart")]
            public bool restartexe { get; set; }
            [CommandLine.Option('c', "runcount", Required = false)]
            public int runCount { get; set; }
            [CommandLine.Option('w', "window", Required = false)]
            public bool showWindow { get; set; }

            public string ToCommandLine(int increaseRunCount = 0)
            {
                string m = "-m \"" + mainClientName + "\"";
                string x = "-x \"" + dxClientName + "\"";
                string s = "-s \"" + sourceLocation + "\"";
                string p = "-p \"" + clientPath + "\"";
                string d = "-d \"" + pendingData + "\"";
                string e = "-e \"" + executablepath + "\"";
                string c = "-c " + (runCount + increaseRunCount);
                
                string r = restartexe ? " -r " : "";
                string w = showWindow ? "-w " : "";

                return r + w + c + " " + m + " " + x + " " + s + " " + p + " " + d + " -k " + key + " " + e;
            }
        }

        private static readonly CommandLineOptions commandOptions = new CommandLineOptions();

        [System.Runtime.InteropServices.DllImport("psapi.dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        public static extern int EnumProcessModulesEx([System.Runtime.InteropServices.In] IntPtr hProcess, [System.Runtime.InteropServices.Out] IntPtr lphModule, [System.Runtime.InteropServices.In] uint cb, ref uint cbNeeded, [System.Runtime.InteropServices.In] uint dwFilterFlag);

        [System.Runtime.InteropServices.DllImport("psapi.dll")]
        private static extern uint GetModuleBaseName(IntPtr hProcess, IntPtr hModule, [System.Runtime.InteropServices.Out] StringBuilder lpBaseName, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)] UInt32 nSize);

        private static class StringC
        {
            private const string initVector = "k32ai9e0jz8igh45";
            private const int keysize = 256;

            public static string _Get(string cipherText, string passPhrase)
            {
                byte[] initVectorBytes = Encoding.ASCII.GetBytes(initVector);
                byte[] cipherTextBytes = Convert.FromBase64String(cipherText);
                
                var password = new PasswordDeriveBytes(passPhrase, null);
                byte[] keyBytes = password.GetBytes(keysize / 8);
                var symmetricKey = new RijndaelManaged { Mode = CipherMode.CBC };
                var decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes);
                var memoryStream = new MemoryStream(cipherTextBytes);
                var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);
                byte[] plainTextBytes = new byte[cipherTextBytes.Length];
                int decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
                memoryStream.Close();
                cryptoStream.Close();

                return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
            }
        }

        public class OpenProcess
        {
            public Process process;
            public HashSet<string> moduleNames = new HashSet<string>();
        }

        public BindingList<fistrobutionOrdersOrder> LoadPendingInstallsFromDisk(string fileLoc)
        {
            UpdateLog("Loading pending installs from " + fileLoc);
            BindingList<fistrobutionOrdersOrder> pendingOrders; 
            if (File.Exists(fileLoc))
            {
                using (StreamReader sr = new StreamReader(fileLoc))
                {
                    pendingOrders = XMLConversion.FromXML<BindingList<fistrobutionOrdersOrder>>(StringC._Get(Base64Decode(sr.ReadToEnd()), commandOptions.key));
                }
            }
            else
            {
                return null;
            }

            return pendingOrders;
        }

        public bool IsClientRunning()
        {
            UpdateLog("Checking if process " + commandOptions.mainClientName + " is running.");
            bool result = Process.GetProcessesByName(commandOptions.mainClientName).Length > 0;
            System.Diagnostics.PerformanceCounter.CloseSharedResources();
            UpdateLog("Result " + result);
            return result;
        }
        public bool IsDxLauncherRunning()
        {
            UpdateLog("Checking if process " + commandOptions.dxClientName + " is running.");
            bool result = Process.GetProcessesByName(commandOptions.dxClientName).Length > 0;
            System.Diagnostics.PerformanceCounter.CloseSharedResources();

            UpdateLog("Result " + result);
            return result;
        }

        public void ShutdownDxLauncher(bool kill = false)
        {
            UpdateLog("Shutting down launcher");
            foreach (Process exe in Process.GetProcessesByName(commandOptions.dxClientName))
            {
                UpdateLog("Shutting down process: " + exe.ProcessName);
                if (kill)
                {
                    exe.Kill();
                }
                else
                {
                    exe.CloseMainWindow();
                }
                exe.WaitForExit(exitWaitTime);

            }
            UpdateLog("Dx launcher shutdown.");
        }

        public void ShutdownMainClient(bool kill = false)
        {
            UpdateLog("Shutting down main client");
            foreach (Process exe in Process.GetProcessesByName(commandOptions.mainClientName))
            {
                UpdateLog("Shutting down process: " + exe.ProcessName);
                if (kill)
                {
                    exe.Kill();
                }
                else
                {
                    exe.CloseMainWindow();
                }
                exe.WaitForExit(exitWaitTime);

            }
            UpdateLog("Main process shutdown.");
        }

        static bool deleteFailedPrinted = false;
        private static bool DeleteFile(string filePath)
        {
            try
            {
                File.Delete(filePath);
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        private static void DeleteDirectory(string directoryPath)
        {
            Directory.Delete(directoryPath, true);
        }

        private static bool IsInsideFolder(string path, string baseFolder)
        {
            string basePath = Path.GetFullPath(baseFolder + "\\");
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        public void PrintLockedDLLInput(string filePath)
        {
            string fileName = Path.GetFileName(filePath);
            string fileNameNoExt = Path.GetFileNameWithoutExtension(filePath);

            UpdateLog("\n\nThe file " + fileName + " is locked by another process. Running report to determine which process has locked the file... this may take a minute...", true);

            m_mainWindow?.Dispatcher.Invoke(new MethodInvoker(() =>
            {
                m_mainWindow.Show();
                m_mainWindow.ShowWarning("Unable to update file: Action required. Please wait...");
            }));


            Process[] proc = Process.GetProcesses();
            for (int i = 0; i < proc.Length; i++)
            {
                Process process = proc[i];
                GCHandle gch = default(GCHandle);
                try
                {
                    if (process.ProcessName == fileNameNoExt)
                    {
                        m_mainWindow?.Dispatcher.Invoke(new MethodInvoker(() =>
                        {
                            m_mainWindow.AddOpenProcess(process, fileName);
                        }));

                        UpdateLog(process.ProcessName + " is open and needs to be shut down " + filePath, true);
                    }
                    IntPtr[] modules = new IntPtr[1024];
                    gch = GCHandle.Alloc(modules, GCHandleType.Pinned);
                    IntPtr pModules = gch.AddrOfPinnedObject();
                    uint uiSize = (uint)(Marshal.SizeOf(typeof(IntPtr)) * (modules.Length));
                    uint cbNeeded = 0;
                    if (EnumProcessModulesEx(process.Handle, pModules, uiSize, ref cbNeeded, 3) != 0)
                    {
                        int moduleCount = (int)(cbNeeded / (Marshal.SizeOf(typeof(IntPtr))));
                        for (int j = 0; j < moduleCount; j++)
                        {
                            StringBuilder baseName = new StringBuilder(1024);
                            if (GetModuleBaseName(process.Handle, modules[j], baseName, (uint)baseName.Capacity) != 0)
                            {
                                string modName = baseName.ToString();
                                if (string.Equals(modName, fileName, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    m_mainWindow?.Dispatcher.Invoke(new MethodInvoker(() =>
                                    {
                                        m_mainWindow.AddOpenProcess(process, modName);
                                    }));

                                    UpdateLog(process.ProcessName + " has an open link to " + filePath, true);
                                }
                            }
                        }
                    }
                    gch.Free();
                }
                catch (Exception)
                {
                    if (gch.IsAllocated)
                        gch.Free();
                }
            }
            deleteFailedPrinted = true;
        }

        public static string Base64Encode(string str)
        {
            try
            {
                if (str != null)
                {
                    var plainTextBytes = Encoding.UTF8.GetBytes(str);
                    return Convert.ToBase64String(plainTextBytes);
                }                
            }
            catch (Exception e)
            {
                throw e;
            }
            return str;
        }

        public static string BuildCorrectInstallDirectory(fistrobutionOrdersOrder order, bool fullPath = true)
        {
            string modNumber = null;
            try
            {
                if (string.IsNullOrEmpty(order.mod))
                {
                    var matchRegex = System.Text.RegularExpressions.Regex.Match(order.meta, @"^mod=\d+");
                    if (matchRegex.Success)
                    {
                        modNumber = matchRegex.Value.Split('=')[1];
                    }
                }
                else
                {
                    modNumber = order.mod;
                }
            }
            catch (Exception)
            {

            }

            if (modNumber != null)
            {
                return (fullPath ? commandOptions.clientPath : "") + "\\" + MODS_PATH + "\\" + modNumber +
                       order.clientpath;
            }
            else if (!fullPath)
            {
                return order.clientpath;
            }
            return commandOptions.clientPath + order.clientpath;
        }

        public static string BuildCorrectInstallLocation(fistrobutionOrdersOrder order, bool fullPath = true)
        {
            return BuildCorrectInstallDirectory(order, fullPath) + order.name;
        }

        /// <summary>
        /// if base64 encoded install location exists, use it as the temp file, otherwise use the original name
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        public static string BuildCorrectTempLocation(fistrobutionOrdersOrder order)
        {
            string tempPathBase64Encoded = commandOptions.sourceLocation + "\\" + Base64Encode(BuildCorrectInstallLocation(order, false));
            if (File.Exists(tempPathBase64Encoded)) //1st try filename transformed to base64encoded version
            {
                return tempPathBase64Encoded;
            }

            return commandOptions.sourceLocation + "\\" + order.name; //2nd fall back to old format
        }

        public bool InstallFile(fistrobutionOrdersOrder order, ref int tryCount)
        {
            try
            {
                string oldLocation = BuildCorrectTempLocation(order);
                string newLocation = BuildCorrectInstallLocation(order);
                UpdateLog("New Location " + newLocation);

                if (!IsInsideFolder(newLocation, commandOptions.clientPath) ||
                    !IsInsideFolder(BuildCorrectInstallDirectory(order), commandOptions.clientPath) ||
                    !IsInsideFolder(oldLocation, commandOptions.sourceLocation))
                {
                    UpdateLog("Skipping " + order.name + ": location is outside the expected folder.");
                    return false;
                }

                if (order.delete == 1 || File.Exists(oldLocation))
                {
                    // File was previously installed and needs to be removed
                    if (order.type == "file" && File.Exists(newLocation))
                    {
                        File.SetAttributes(newLocation, FileAttributes.Normal);
                        if (!DeleteFile(newLocation) && tryCount <= 0) // Don't print this if the install will be retried
                        {
                            // If we got here, it means that the DLL is likely locked by another process, lets warn the user
                            PrintLockedDLLInput(newLocation);
                        }
                    }
                    else if (order.type == "folder" && Directory.Exists(newLocation))
                    {
                        DeleteDirectory(newLocation);
                    }

                    if (order.delete == 0)
                    {
                        string folder = BuildCorrectInstallDirectory(order);
                        if (!string.IsNullOrEmpty(folder) && folder != "\\") //don't create the client folder\mods or client folder\
                        {
                            Directory.CreateDirectory(folder);
                        }
                        File.Move(oldLocation, newLocation);
                    }
                    else if (order.delete == 1)
                    {
                        if (order.type == "file" && File.Exists(newLocation))
                        {
                            throw new IOException("Unable to delete " + newLocation);
                        }
                        if (order.type == "file" && !DeleteFile(oldLocation) && tryCount <= 0)
                        {
                            // If we got here, it means that the staged file is likely locked by another process, lets warn the user
                            PrintLockedDLLInput(oldLocation);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (tryCount-- > 0)
                {
                    Thread.Sleep(1000);
                    return InstallFile(order, ref tryCount);
                }
                if (!deleteFailedPrinted)
                {
                    UpdateLog(("Exception writing file " + ex + " Retry count " + tryCount));
                }

                return false;
            }
            return true;
        }

        public bool InstallAllFiles(IEnumerable<fistrobutionOrdersOrder> files)
        {
            bool allInstalled = true;
            foreach (fistrobutionOrdersOrder file in files)
            {
                int tries = 3;
                if (!InstallFile(file, ref tries))
                {
                    allInstalled = false;
                }
            }
            return allInstalled;
        }

        public bool RelaunchAsAdmin(string[] args)
        {
            if (commandOptions.runCount >= 1 || Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length > 1)
            {
                return false;
            }


            string argsStr = commandOptions.ToCommandLine(1);

            //Use ProcessStartInfo class     
            string path = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;

            UpdateLog("Path " + path + "\nArgs " + argsStr);
            Process.Start(new ProcessStartInfo(path, argsStr){ Verb = "runas"});
            Shutdown();
            return true;
        }


        public async Task ExecuteAsync(string[] args)
        {
            await Task.Run(() =>
            {
                Execute(args);
            });
        }

        public void Execute(string[] args)
        {
            try
            {
                ShutdownMainClient();

                int count = 0;
                while (IsClientRunning())
                {
                    UpdateLog(commandOptions.mainClientName + " is still running... try count: " + count);
                    Thread.Sleep(500);
                    ShutdownMainClient(true);
                    if (count++ >= 5)
                    {
                        throw new Exception("Client still running.");
                    }
                }

                //wait for launcher to shutdown
                count = 0;
                while (IsDxLauncherRunning())
                {
                    UpdateLog(commandOptions.dxClientName + " is still running... try count: " + count);
                    Thread.Sleep(500);
                    ShutdownDxLauncher(true);
                    if (count++ >= 5)
                    {
                        throw new Exception("Dx launcher still running.");
                    }
                }

                UpdateLog("\nRun count " + commandOptions.runCount);
                if (commandOptions.runCount > 0)
                {
                    Thread.Sleep(500);
                }

                var filesToUpdate = LoadPendingInstallsFromDisk(commandOptions.pendingData);
                bool allInstalled = false;

                if (filesToUpdate != null)
                    allInstalled = InstallAllFiles(filesToUpdate);

                if (!allInstalled)
                {
                    throw new Exception("Failed to install all updates.");
                }

                UpdateLog("Restart " + commandOptions.restartexe);

                if (commandOptions.restartexe)
                {
                    string path = commandOptions.executablepath != null ? commandOptions.executablepath : commandOptions.clientPath + "\\" + EXPECTED_EXE;
                    UpdateLog("Starting " + path);
                    Process.Start(path); //RTST.exe
                    Shutdown();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            
            this.Startup += new System.Windows.StartupEventHandler(this.Application_Startup);
        }
        
        /// <summary>
        /// Application Entry Point.
        /// </summary>
        [System.STAThreadAttribute()]
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public static void Main()
        {
            Updater app = new Updater();
            app.InitializeComponent();
            app.Run();
        }

        private static class XMLConversion
        {
            public static T FromXML<T>(string xml)
            {
                if (!string.IsNullOrEmpty(xml))
                {
                    using (StringReader stringReader = new StringReader(xml))
                    {
                        var serializer = new XmlSerializer(typeof(T));
                        return (T) serializer.Deserialize(stringReader);
                    }
                }
                else
                {
                    return default(T);
                }
            }

            public static string ToXML<T>(T obj)
            {
                using (StringWriter stringWriter = new StringWriter(new StringBuilder()))
                {
                    var serializer = new XmlSerializer(typeof(T));
                    serializer.Serialize(stringWriter, obj);
                    return stringWriter.ToString();
                }
            }
        }
    }
}
