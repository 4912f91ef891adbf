// Stand-in for the program's web server (PLAN D6): its data folder. See the top of Program.cs.
//
// data/users.json       accounts: name, password, acl numbers
// data/secret.txt       the handshake secret S, in clear (RTST holds StringC._Set(S, "Real Time Stat Tracker"))
// data/key.xml          the RSA key pair that signs the config, as RSA.ToXmlString(true); made at the
//                       first start when missing (2048 bits, e = 65537)
// data/modulus.txt      its modulus in decimal digits, for RTST's setting; written from key.xml
// data/program.json     the program's newest version with its installer and notes, and its distributed files
// data/catalogue.json   games and mods, each mod with its files
// data/files/           everything served by GET /files/...: program/, installer/, mods/<id>/, screens/
// data/state/           written while running: sessions.json, choices/<user>.json, settings/<user>.json

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace StandInServer
{
    /// <summary>
    /// Reads and writes the data folder. The JSON files are read again for every request, so
    /// they may be edited while the server runs.
    /// </summary>
    public sealed class ServerData
    {
        readonly string m_folder;
        readonly string m_baseAddress;
        readonly RSACryptoServiceProvider m_key;
        readonly Dictionary<string, Session> m_sessions;

        public ServerData(string folder, string baseAddress)
        {
            m_folder = folder;
            m_baseAddress = baseAddress;
            m_key = LoadOrMakeKey();
            m_sessions = ReadJson<Dictionary<string, Session>>(SessionsFile) ?? new Dictionary<string, Session>();
        }

        /// <summary>http://127.0.0.1:&lt;port&gt;/</summary>
        public string BaseAddress
        {
            get { return m_baseAddress; }
        }

        public string ModulusFile
        {
            get { return Path.Combine(m_folder, "modulus.txt"); }
        }

        string SessionsFile
        {
            get { return Path.Combine(m_folder, "state", "sessions.json"); }
        }

        public RSACryptoServiceProvider Key
        {
            get { return m_key; }
        }

        public string Secret
        {
            get { return File.ReadAllText(Path.Combine(m_folder, "secret.txt")).Trim(); }
        }

        public List<UserEntry> LoadUsers()
        {
            return ReadJson<List<UserEntry>>(Path.Combine(m_folder, "users.json"));
        }

        /// <summary>The account of that name, ignoring case; null if there is none.</summary>
        public UserEntry FindUser(string name)
        {
            return LoadUsers().FirstOrDefault(u => string.Equals(u.name, name, StringComparison.OrdinalIgnoreCase));
        }

        public ProgramEntry LoadProgram()
        {
            return ReadJson<ProgramEntry>(Path.Combine(m_folder, "program.json"));
        }

        public Catalogue LoadCatalogue()
        {
            return ReadJson<Catalogue>(Path.Combine(m_folder, "catalogue.json"));
        }

        #region Served files

        /// <summary>Served path (under files/) of a program file.</summary>
        public static string ProgramFilePath(FileEntry file)
        {
            return "program" + (file.clientpath ?? "\\").Replace('\\', '/') + file.name;
        }

        /// <summary>Served path (under files/) of a mod's file.</summary>
        public static string ModFilePath(ModEntry mod, FileEntry file)
        {
            return "mods/" + mod.id + (file.clientpath ?? "\\").Replace('\\', '/') + file.name;
        }

        /// <summary>Absolute address of a served path, each part escaped.</summary>
        public string FileUrl(string servedPath)
        {
            return m_baseAddress + "files/" + string.Join("/", servedPath.Split('/').Select(Uri.EscapeDataString));
        }

        /// <summary>The file on disk for a served path; null when it lies outside files/.</summary>
        public string LocalFile(string servedPath)
        {
            string root = Path.GetFullPath(Path.Combine(m_folder, "files")) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(Path.Combine(root, servedPath));
            return full.StartsWith(root, StringComparison.Ordinal) ? full : null;
        }

        #endregion

        #region Sessions

        public Session GetSession(string token)
        {
            Session session;
            return token != null && m_sessions.TryGetValue(token, out session) ? session : null;
        }

        /// <summary>Starts a session for the user under the given cookie value, or a new one, and returns it.</summary>
        public string StartSession(string user, bool remember, string q, string token)
        {
            token = token ?? Guid.NewGuid().ToString("N");
            m_sessions[token] = new Session { user = user, remember = remember, q = q };
            SaveSessions();
            return token;
        }

        public void EndSession(string token)
        {
            if (token != null && m_sessions.Remove(token))
            {
                SaveSessions();
            }
        }

        public void SaveSessions()
        {
            WriteJson(SessionsFile, m_sessions.Where(s => s.Value.remember).ToDictionary(s => s.Key, s => s.Value));
        }

        #endregion

        #region Per-user state

        /// <summary>The user's mod choices by mod id (empty for a new user).</summary>
        public Dictionary<string, ModChoice> LoadChoices(string user)
        {
            return ReadJson<Dictionary<string, ModChoice>>(Path.Combine(m_folder, "state", "choices", user + ".json"))
                ?? new Dictionary<string, ModChoice>();
        }

        public void SaveChoices(string user, Dictionary<string, ModChoice> choices)
        {
            WriteJson(Path.Combine(m_folder, "state", "choices", user + ".json"), choices);
        }

        /// <summary>Stores the user's settings and returns the text stored.</summary>
        public string SaveSettings(string user, object settings)
        {
            return WriteJson(Path.Combine(m_folder, "state", "settings", user + ".json"), settings);
        }

        #endregion

        /// <summary>
        /// The key pair of key.xml, made and saved first if the file is missing. modulus.txt is
        /// written again whenever it does not hold the key's modulus.
        /// </summary>
        RSACryptoServiceProvider LoadOrMakeKey()
        {
            string keyFile = Path.Combine(m_folder, "key.xml");
            RSACryptoServiceProvider key = new RSACryptoServiceProvider(2048) { PersistKeyInCsp = false };
            if (File.Exists(keyFile))
            {
                key.FromXmlString(File.ReadAllText(keyFile));
            }
            else
            {
                File.WriteAllText(keyFile, key.ToXmlString(true));
            }

            // The modulus is big-endian and unsigned; System.Numerics wants little-endian with a
            // zero sign byte.
            byte[] modulus = key.ExportParameters(false).Modulus;
            string digits = new System.Numerics.BigInteger(modulus.Reverse().Concat(new byte[] { 0 }).ToArray()).ToString();
            if (!File.Exists(ModulusFile) || File.ReadAllText(ModulusFile).Trim() != digits)
            {
                File.WriteAllText(ModulusFile, digits + "\n");
            }

            return key;
        }

        static T ReadJson<T>(string file) where T : class
        {
            return File.Exists(file) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(file, Encoding.UTF8)) : null;
        }

        static string WriteJson(string file, object value)
        {
            string text = JsonConvert.SerializeObject(value, Formatting.Indented);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, text + "\n");
            return text;
        }
    }
}
