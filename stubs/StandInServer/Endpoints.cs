// Stand-in for the program's web server (PLAN D6): the endpoints of gaps/net.md §6.2-6.5. See
// the top of Program.cs.
//
// POST /?p=<name>&...&jsin=1 with a JSON body carrying gid, version and s = md5hex(gid + S):
//   login, logout, usettings, shit (error report), update, mods, modify, fistrobution
// GET /files/<path>: the files of data/files/.

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandInServer
{
    /// <summary>
    /// Answers each request from the data folder and prints one line per request (more for the
    /// user settings, the error report and the config).
    /// </summary>
    public sealed class Endpoints
    {
        const string COOKIE_NAME = "sid";
        const int REMEMBER_DAYS = 30;

        readonly ServerData m_data;
        readonly object m_lock = new object();
        readonly object m_logLock = new object();

        /// <summary>Token of each user's last mods reply, which modify must carry.</summary>
        readonly Dictionary<string, string> m_modTokens = new Dictionary<string, string>();

        public Endpoints(ServerData data)
        {
            m_data = data;
        }

        /// <summary>One reply: status, body, cookie to set, and what the console shows of it.</summary>
        sealed class Reply
        {
            public int status = 200;
            public string contentType = "application/json; charset=utf-8";
            public byte[] body = new byte[0];
            public string setCookie;
            public string log;
            public string detail;

            public static Reply Json(JObject json, string log, string detail = null)
            {
                return new Reply { body = Encoding.UTF8.GetBytes(json.ToString(Formatting.None)), log = log, detail = detail };
            }

            public static Reply Failure(string error, string log, bool endSession = false)
            {
                JObject json = new JObject { ["success"] = false, ["error"] = error };
                if (endSession)
                {
                    // The client's VerifyResponse takes this as an ended session and logs out.
                    json["access"] = "login";
                }

                return Json(json, log);
            }

            public static Reply Success(string log, string detail = null)
            {
                return Json(new JObject { ["success"] = true }, log, detail);
            }

            public static Reply Xml(string xml, string log, string detail = null)
            {
                return new Reply { contentType = "text/xml; charset=utf-8", body = Encoding.UTF8.GetBytes(xml), log = log, detail = detail };
            }
        }

        public void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            Reply reply;
            try
            {
                string path = request.Url.AbsolutePath;
                if (request.HttpMethod == "GET" && path.StartsWith("/files/", StringComparison.Ordinal))
                {
                    reply = ServeFile(Uri.UnescapeDataString(path.Substring("/files/".Length)));
                }
                else if (request.HttpMethod == "POST" && path == "/")
                {
                    string body;
                    using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    {
                        body = reader.ReadToEnd();
                    }

                    lock (m_lock)
                    {
                        reply = Call(request, body);
                    }
                }
                else
                {
                    reply = new Reply { status = 404, contentType = "text/plain", log = "no such address" };
                }
            }
            catch (Exception ex)
            {
                reply = new Reply { status = 500, contentType = "text/plain", log = "failed: " + ex.Message, detail = ex.ToString() };
            }

            HttpListenerResponse response = context.Response;
            try
            {
                response.StatusCode = reply.status;
                response.ContentType = reply.contentType;
                if (reply.setCookie != null)
                {
                    response.AppendHeader("Set-Cookie", reply.setCookie);
                }

                response.ContentLength64 = reply.body.Length;
                response.OutputStream.Write(reply.body, 0, reply.body.Length);
                response.Close();
            }
            catch (Exception ex)
            {
                reply.log += " (reply not sent: " + ex.Message + ")";
            }

            lock (m_logLock)
            {
                Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + request.HttpMethod + " " + request.RawUrl + " -> " + reply.status + " " + reply.log);
                if (reply.detail != null)
                {
                    Console.WriteLine("    " + reply.detail.Replace("\n", "\n    "));
                }
            }
        }

        Reply ServeFile(string servedPath)
        {
            string file = m_data.LocalFile(servedPath);
            if (file == null || !File.Exists(file))
            {
                return new Reply { status = 404, contentType = "text/plain", log = "no such file" };
            }

            byte[] bytes = File.ReadAllBytes(file);
            return new Reply { contentType = "application/octet-stream", body = bytes, log = "file, " + bytes.Length + " bytes" };
        }

        /// <summary>A JSON call, routed by the query parameter p.</summary>
        Reply Call(HttpListenerRequest request, string body)
        {
            string p = request.QueryString["p"];
            JObject message = null;
            try
            {
                message = JObject.Parse(body);
            }
            catch (JsonException)
            {
            }

            // Every body carries s = md5hex(gid + S) (gaps/net.md §6.2). A mismatch is refused
            // without s, so the client takes nothing of it as verified.
            string secret = m_data.Secret;
            if (message == null || (string)message["s"] != Md5Hex((string)message["gid"] + secret))
            {
                string log = "refused: " + (message == null ? "body is not JSON" : "handshake mismatch (gid " + message["gid"] + ")");
                return p == "fistrobution"
                    ? Reply.Xml("<fistrobution success=\"false\"/>", log)
                    : Reply.Failure("Handshake mismatch.", log);
            }

            string cookie = CookieValue(request);
            Session session = m_data.GetSession(cookie);
            switch (p)
            {
                case "login":
                    return Login(message, cookie, session, secret);
                case "logout":
                    return Logout(cookie, session);
                case "shit":
                    return ErrorReport(message);
                case "update":
                    return Update(request);
                case "fistrobution":
                    return Config(request, session);
                case "usettings":
                case "mods":
                case "modify":
                    if (session == null)
                    {
                        return Reply.Failure("You are not signed in.", p + " refused: not signed in", true);
                    }

                    return p == "usettings" ? Settings(message, session.user)
                        : p == "mods" ? Mods(request, session.user)
                        : Modify(request, session.user);
                default:
                    return new Reply { status = 404, contentType = "text/plain", log = "unknown call p=" + p };
            }
        }

        /// <summary>
        /// L1 (name and password) or, with both null, L2 (the session of the cookie). Success
        /// starts or renews the session and proves the handshake with s = md5hex(q + S).
        /// </summary>
        Reply Login(JObject message, string cookie, Session session, string secret)
        {
            string login = (string)message["login"];
            string password = (string)message["password"];
            string q = (string)message["q"] ?? "";
            bool remember = (int?)message["save"] == 1;

            string token;
            string how;
            if (login == null && password == null)
            {
                if (session == null)
                {
                    return Reply.Failure("Your session has ended. Please sign in.", "auto-login refused: no session");
                }

                token = cookie;
                session.q = q;
                session.remember = session.remember || remember;
                m_data.SaveSessions();
                how = "auto-login ";
            }
            else
            {
                if (string.IsNullOrEmpty(login))
                {
                    return Reply.Failure("Please enter your user name.", "login refused: no name");
                }

                UserEntry user = m_data.FindUser(login);
                if (user == null || user.password != password)
                {
                    return Reply.Failure("Wrong user name or password.", "login refused: " + (user == null ? "unknown user " : "wrong password for ") + login);
                }

                // The session keeps the cookie value the client already holds. The client saves its
                // cookies to ses.bin and reads them back with an explicit domain; Mono's container
                // then keeps a reloaded cookie beside a newly set one of the same name and, on the
                // next load, the one read last wins. With one value, that is always the live one.
                m_data.EndSession(cookie);
                token = m_data.StartSession(user.name, remember, q, cookie);
                session = m_data.GetSession(token);
                how = "login ";
            }

            Reply reply = Reply.Json(new JObject { ["success"] = true, ["user"] = session.user, ["s"] = Md5Hex(q + secret) },
                how + session.user + (session.remember ? " (remembered)" : ""));
            reply.setCookie = COOKIE_NAME + "=" + token + "; Path=/" + CookiePort()
                + (session.remember ? "; Expires=" + DateTime.UtcNow.AddDays(REMEMBER_DAYS).ToString("R") : "");
            return reply;
        }

        /// <summary>L3: ends the session of the cookie and expires the cookie.</summary>
        Reply Logout(string cookie, Session session)
        {
            m_data.EndSession(cookie);
            Reply reply = Reply.Success("logout " + (session != null ? session.user : "(no session)"));
            reply.setCookie = COOKIE_NAME + "=; Path=/" + CookiePort() + "; Expires=Thu, 01 Jan 1970 00:00:00 GMT";
            return reply;
        }

        /// <summary>L4: stores the settings (all but the handshake) and prints what was stored.</summary>
        Reply Settings(JObject message, string user)
        {
            message.Remove("s");
            string stored = m_data.SaveSettings(user, message);
            return Reply.Success("settings of " + user + " stored", stored);
        }

        /// <summary>L5: prints the error report.</summary>
        static Reply ErrorReport(JObject message)
        {
            return Reply.Success("error report from " + ((string)message["username"] ?? "(no name)"),
                "error: " + message["error"] + "\ninnerexception: " + message["innerexception"]
                + "\nstacktrace: " + message["stacktrace"] + "\nplayerID: " + message["playerID"]);
        }

        /// <summary>L7: the signed config of the signed-in user, or success="false".</summary>
        Reply Config(HttpListenerRequest request, Session session)
        {
            UserEntry user = session != null ? m_data.FindUser(session.user) : null;
            if (user == null)
            {
                return Reply.Xml("<fistrobution success=\"false\"/>", "config refused: not signed in");
            }

            string config = ConfigBuilder.Build(m_data, user, m_data.LoadChoices(user.name));
            return Reply.Xml(config, "config for " + user.name + (request.QueryString["v"] == "beta" ? " (beta)" : ""), config);
        }

        /// <summary>
        /// L6: plain text for the client to compare: program.json's version, the address of its
        /// installer, the installer's MD5 (hex, from the file) and the notes, one per line.
        /// </summary>
        Reply Update(HttpListenerRequest request)
        {
            ProgramEntry program = m_data.LoadProgram();
            string md5 = Md5Hex(File.ReadAllBytes(m_data.LocalFile(program.installer)));
            string text = string.Join("\n", new[] { program.version, m_data.FileUrl(program.installer), md5 }.Concat(program.notes));
            return new Reply
            {
                contentType = "text/plain; charset=utf-8",
                body = Encoding.UTF8.GetBytes(text),
                log = "update check from " + request.QueryString["ver"] + (request.QueryString["beta"] == "true" ? " (beta)" : "") + ": newest " + program.version + ", installer MD5 " + md5,
            };
        }

        /// <summary>
        /// L8: onlyadded=1 the user's mods, added=1 all, neither the ones not added; search= in
        /// title, author and description. A fresh token each time.
        /// </summary>
        Reply Mods(HttpListenerRequest request, string user)
        {
            Catalogue catalogue = m_data.LoadCatalogue();
            Dictionary<string, ModChoice> choices = m_data.LoadChoices(user);
            bool all = request.QueryString["added"] == "1";
            bool onlyAdded = request.QueryString["onlyadded"] == "1";
            string search = request.QueryString["search"];

            JObject mods = new JObject();
            foreach (ModEntry mod in catalogue.mods)
            {
                ModChoice choice;
                bool added = choices.TryGetValue(mod.id, out choice) && choice.added;
                if ((onlyAdded && !added) || (!onlyAdded && !all && added))
                {
                    continue;
                }

                if (!string.IsNullOrEmpty(search) && !new[] { mod.title, mod.author, mod.description }
                        .Any(t => t != null && t.IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0))
                {
                    continue;
                }

                JObject games = new JObject();
                foreach (string game in mod.games)
                {
                    games[game] = true;
                }

                mods[mod.id] = new JObject
                {
                    ["id"] = mod.id,
                    ["title"] = mod.title,
                    ["author"] = mod.author,
                    ["description"] = mod.description,
                    ["gameid"] = games,
                    ["beta"] = mod.beta,
                    ["screenshot"] = mod.screenshot != null ? m_data.FileUrl(mod.screenshot) : null,
                    ["created"] = mod.created,
                    ["updated"] = mod.updated,
                    ["added"] = added,
                    ["enabled"] = added ? choice.enabled : 0,
                };
            }

            JObject gameList = new JObject();
            if (request.QueryString["listgames"] == "1")
            {
                foreach (KeyValuePair<string, GameEntry> game in catalogue.games)
                {
                    gameList[game.Key] = new JObject { ["name"] = game.Value.name, ["description"] = game.Value.description };
                }
            }

            string token = Guid.NewGuid().ToString("N");
            m_modTokens[user] = token;
            return Reply.Json(new JObject { ["success"] = true, ["mods"] = mods, ["games"] = gameList, ["token"] = token },
                "mods for " + user + ": [" + string.Join(", ", mods.Properties().Select(m => m.Name)) + "], token " + token);
        }

        /// <summary>L9: changes the user's choice for one mod, if t is the token of the user's last mods reply.</summary>
        Reply Modify(HttpListenerRequest request, string user)
        {
            string action = request.QueryString["do"];
            string id = request.QueryString["id"];
            string what = action + " " + id + " for " + user;

            string token;
            if (!m_modTokens.TryGetValue(user, out token) || request.QueryString["t"] != token)
            {
                return Reply.Failure("The mod list is out of date. Please refresh it.", what + " refused: wrong token");
            }

            ModEntry mod = m_data.LoadCatalogue().mods.FirstOrDefault(m => m.id == id);
            if (mod == null)
            {
                return Reply.Failure("There is no such mod.", what + " refused: no such mod");
            }

            Dictionary<string, ModChoice> choices = m_data.LoadChoices(user);
            ModChoice choice;
            if (!choices.TryGetValue(id, out choice))
            {
                choice = new ModChoice();
            }

            string error = null;
            switch (action)
            {
                case "addbeta":
                case "delbeta":
                    if (mod.beta != "1")
                    {
                        error = "This mod has no beta.";
                    }
                    else
                    {
                        error = AddOrRemove(choice, action == "addbeta");
                    }
                    break;
                case "add":
                case "del":
                    error = AddOrRemove(choice, action == "add");
                    break;
                case "enablemod":
                case "disablemod":
                    if (!choice.added)
                    {
                        error = "This mod is not added.";
                    }
                    else
                    {
                        choice.enabled = action == "enablemod" ? 1 : 0;
                    }
                    break;
                default:
                    error = "Unknown action.";
                    break;
            }

            if (error != null)
            {
                return Reply.Failure(error, what + " refused: " + error);
            }

            choices[id] = choice;
            m_data.SaveChoices(user, choices);
            return Reply.Success(what + ": added " + choice.added + ", enabled " + choice.enabled);
        }

        /// <summary>Adds (enabled) or removes a mod; the error, or null.</summary>
        static string AddOrRemove(ModChoice choice, bool add)
        {
            if (choice.added == add)
            {
                return add ? "This mod is already added." : "This mod is not added.";
            }

            choice.added = add;
            choice.enabled = add ? 1 : 0;
            return null;
        }

        /// <summary>
        /// The cookie's Port attribute. The client keeps its cookies in ses.bin as JSON; a cookie
        /// read back from there has Port "" when it had none, and Mono's CookieContainer then never
        /// sends it, so auto-login would fail after a restart. With the port named it is sent.
        /// </summary>
        string CookiePort()
        {
            return "; Port=\"" + new Uri(m_data.BaseAddress).Port + "\"";
        }

        static string CookieValue(HttpListenerRequest request)
        {
            string header = request.Headers["Cookie"];
            if (header == null)
            {
                return null;
            }

            foreach (string part in header.Split(';'))
            {
                string[] pair = part.Trim().Split(new[] { '=' }, 2);
                if (pair.Length == 2 && pair[0] == COOKIE_NAME)
                {
                    return pair[1];
                }
            }

            return null;
        }

        /// <summary>Lowercase hex MD5 of the ASCII bytes, as the client's GlobalFunctions.GetMD5.</summary>
        static string Md5Hex(string text)
        {
            return Md5Hex(Encoding.ASCII.GetBytes(text));
        }

        static string Md5Hex(byte[] bytes)
        {
            using (MD5 md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(bytes)).Replace("-", string.Empty).ToLowerInvariant();
            }
        }
    }
}
