using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using FenviDex.Properties;
using Xunit;

namespace FenviDex.Tests
{
    /// <summary>
    /// Starts the stand-in server (stubs/StandInServer) on the port of the address that the tests'
    /// config gives RTST, working from a copy of its data folder, and stops it after the tests.
    /// </summary>
    public sealed class StandInServerFixture : IDisposable
    {
        private readonly Process m_server;

        public StandInServerFixture()
        {
            ApplySettings();
            DataFolder = Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N"));
            CopyFolder(Path.Combine(RepositoryFolder, "stubs", "StandInServer", "data"), DataFolder);
            Port = new Uri(Settings.Default.ServerAddress).Port;

            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StandInServer.exe") + "\" " + Port + " \"" + DataFolder + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            m_server = Process.Start(start);
            m_server.OutputDataReceived += (sender, e) => Output.WriteLine(e.Data);
            m_server.BeginOutputReadLine();
            WaitUntilListening();
        }

        public int Port { get; private set; }

        /// <summary>
        /// Mono's settings provider finds no config inside the test host's domain, so the
        /// application settings of the tests' config (stubs/RTST.exe.config) are applied by hand,
        /// before Network reads them.
        /// </summary>
        public static void ApplySettings()
        {
            var section = (ClientSettingsSection)ConfigurationManager.GetSection("applicationSettings/FenviDex.Properties.Settings");
            foreach (SettingElement setting in section.Settings)
            {
                Settings.Default[setting.Name] = setting.Value.ValueXml.InnerText;
            }
        }

        /// <summary>The server's own data folder: users, secret, key, catalogue, files, state.</summary>
        public string DataFolder { get; private set; }

        /// <summary>What the server printed, one line per request.</summary>
        public StringWriter Output { get; } = new StringWriter();

        public static string RepositoryFolder
        {
            get
            {
                DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                while (!File.Exists(Path.Combine(dir.FullName, "FenviDex.sln")))
                {
                    dir = dir.Parent;
                }
                return dir.FullName;
            }
        }

        public void Dispose()
        {
            m_server.Kill();
            m_server.WaitForExit();
            Directory.Delete(DataFolder, true);
        }

        private void WaitUntilListening()
        {
            for (int tries = 0; ; tries++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", Port))
                    {
                        return;
                    }
                }
                catch (SocketException) when (tries < 100)
                {
                    Thread.Sleep(100);
                }
            }
        }

        private static void CopyFolder(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
            {
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            }
            foreach (string dir in Directory.GetDirectories(from))
            {
                if (Path.GetFileName(dir) != "state")
                {
                    CopyFolder(dir, Path.Combine(to, Path.GetFileName(dir)));
                }
            }
        }
    }

    /// <summary>
    /// RTST keeps its state in statics (GlobalVariables, RecursionMain), so every test of RTST runs in
    /// this one collection, one at a time, beside one stand-in server.
    /// </summary>
    [CollectionDefinition("RTST")]
    public class RTSTCollection : ICollectionFixture<StandInServerFixture>
    {
    }
}
