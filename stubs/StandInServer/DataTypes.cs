// Stand-in for the program's web server (PLAN D6): the shapes of the JSON files in its data
// folder. See the top of Program.cs.

using System.Collections.Generic;

namespace StandInServer
{
    /// <summary>One account of users.json.</summary>
    public class UserEntry
    {
        public string name;
        public string password;
        /// <summary>Permissions as the client's acl numbers: Admin 1, Moderator 2, Developer 100,
        /// PluginDeveloper 200, AlphaTester 1000.</summary>
        public List<ushort> acl = new List<ushort>();
    }

    /// <summary>
    /// One distributed file, of the program or of a mod. It is served from files/program/ or
    /// files/mods/&lt;id&gt;/, followed by clientpath and name with '/' for '\'.
    /// </summary>
    public class FileEntry
    {
        public string name;
        /// <summary>Folder under the install root (or the mod's folder), starting and ending with '\'.</summary>
        public string clientpath = "\\";
        /// <summary>The client's RestartType: 1 NoRestart, 2 ComponentRestart, 3 DxRestart,
        /// 4 ProgramRestart, 5 PluginRestart.</summary>
        public byte restart = 1;
        /// <summary>Lowest client version that installs it in-process.</summary>
        public string version = "0.0.0.0";
        public string autoload = "1";
        public string manload = "1";
    }

    /// <summary>program.json: the program's newest version with its installer and notes, and its distributed files.</summary>
    public class ProgramEntry
    {
        public string version;
        /// <summary>Served path (under files/) of the newest version's installer.</summary>
        public string installer;
        /// <summary>What the newest version brings, one line each.</summary>
        public List<string> notes = new List<string>();
        public List<FileEntry> files = new List<FileEntry>();
    }

    /// <summary>A game of catalogue.json, listed with the mods.</summary>
    public class GameEntry
    {
        public string name;
        public string description;
    }

    /// <summary>One mod of catalogue.json.</summary>
    public class ModEntry
    {
        public string id;
        public string title;
        public string author;
        public string description;
        /// <summary>Ids of the games the mod supports (keys of the catalogue's games).</summary>
        public List<string> games = new List<string>();
        /// <summary>"1" for a beta mod.</summary>
        public string beta = "0";
        /// <summary>Served path of the screenshot under files/.</summary>
        public string screenshot;
        public string created;
        public string updated;
        public List<FileEntry> files = new List<FileEntry>();
    }

    /// <summary>catalogue.json: games and mods.</summary>
    public class Catalogue
    {
        public Dictionary<string, GameEntry> games = new Dictionary<string, GameEntry>();
        public List<ModEntry> mods = new List<ModEntry>();
    }

    /// <summary>
    /// A user's choice for one mod, kept in state/choices/&lt;user&gt;.json. A mod once added and
    /// then removed keeps its entry with added false, so its files are sent as deletions.
    /// </summary>
    public class ModChoice
    {
        public bool added;
        /// <summary>1 on, 0 off.</summary>
        public int enabled;
    }

    /// <summary>A signed-in session, known by its cookie. Remembered ones are kept in state/sessions.json.</summary>
    public class Session
    {
        public string user;
        public bool remember;
        /// <summary>Nonce of the session's latest login request; not kept on disk.</summary>
        [Newtonsoft.Json.JsonIgnore]
        public string q;
    }
}
