// Stand-in for the program's web server (PLAN D6): sign-in, the mod catalogue and the user's mod
// choices, the signed update config and the file downloads, as gaps/net.md §6 describes them.
// It is no part of RTST; RTST is pointed at it by the settings of PLAN D7.
//
// Start:  mono StandInServer.exe <port> [data folder]
// It listens on http://127.0.0.1:<port>/ and works from the data folder, by default the data/
// folder beside StandInServer.csproj (found by going up from the program's own folder).

using System;
using System.IO;
using System.Net;
using System.Threading;

namespace StandInServer
{
    /// <summary>
    /// Reads the start arguments, opens the listener and hands every request to the endpoints.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: mono StandInServer.exe <port> [data folder]");
                return 2;
            }

            string dataFolder = Path.GetFullPath(args.Length > 1 ? args[1] : FindDefaultDataFolder());
            ServerData data = new ServerData(dataFolder, "http://127.0.0.1:" + port + "/");
            Endpoints endpoints = new Endpoints(data);

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(data.BaseAddress);
            listener.Start();

            Console.WriteLine("Stand-in server on " + data.BaseAddress + ", data folder " + dataFolder);
            Console.WriteLine("RSA modulus (decimal) in " + data.ModulusFile);
            Console.WriteLine("Users: " + string.Join(", ", data.LoadUsers().ConvertAll(u => u.name + " (acl " + (u.acl.Count > 0 ? string.Join(",", u.acl) : "none") + ")")));

            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => endpoints.Handle(context));
            }
        }

        /// <summary>
        /// The data/ folder beside StandInServer.csproj, looked for from the program's folder
        /// upwards (the program runs from bin/Debug/net48); data/ beside the program otherwise.
        /// </summary>
        static string FindDefaultDataFolder()
        {
            string start = AppDomain.CurrentDomain.BaseDirectory;
            for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                if (File.Exists(Path.Combine(dir.FullName, "StandInServer.csproj")))
                {
                    return Path.Combine(dir.FullName, "data");
                }
            }

            return Path.Combine(start, "data");
        }
    }
}
