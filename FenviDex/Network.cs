/*
 * Keeps a client in step with a stats server and with a signed list of files to download. Network
 * posts JSON messages stamped with a handshake hash, checks the server's reply hash against the
 * nonce from the last login message, stores session cookies in a file between runs and keeps named
 * web sockets. The nested Distribution fetches an XML order list as plain text and checks its RSA
 * signature, then downloads each changed file into a temp folder and records it in a pending list
 * that is saved to disk. Later it moves pending files into place by restart category, or hands
 * whatever is left to an external updater process and shuts the program down. Download completion
 * and install readiness are passed between methods through shared flags, counters and locked
 * lists.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Xml;
using System.Reflection;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Ionic.Zlib;

namespace FenviDex
{
    /// <summary>
    /// Client for the stats service: JSON posts carrying a handshake, the session cookie store and
    /// named web sockets. Update and mod handling lives in the nested Distribution.
    /// </summary>
    public sealed class Network
    {
        /// <summary>
        /// Base of every request URL. ServerPostJSON appends one of the query strings below and
        /// then "&amp;jsin=1". SaveCookies also uses it as the URI whose cookies are written.
        /// </summary>
        static readonly string SERVER = FenviDex.Properties.Settings.Default.ServerAddress;
        const string LOGIN_ADDRESS = "?p=login";
        const string LOGOUT_ADDRESS = "?p=logout";
        public const string ERROR_ADDRESS = "?p=shit";
        public const string USERSETTINGS_ADDRESS = "?p=usettings";
        public const string RELEASE_UPDATE_ADDRESS = "?p=update";
        public const string BETA_UPDATE_ADDRESS = "?p=update&beta=true";

        /// <summary>
        /// Handshake key, read once from settings. CreateHandshake and VerifyResponse both pass it
        /// through StringC._Get with the same fixed text before hashing, so both sides of the check
        /// use the same derived value. GetS returns it unchanged.
        /// </summary>
        static readonly string m_s = FenviDex.Properties.Settings.Default.HandshakeKey;

        /// <summary>
        /// Nonce of the most recent login message. CreateUser stores a fresh 16-character random
        /// string here, and VerifyResponse expects the server's s value to be the MD5 of this nonce
        /// followed by the derived key. Before any CreateUser call it is null, which string
        /// concatenation treats as empty.
        /// </summary>
        private string m_q;

        #region Web Sockets

        /// <summary>
        /// Sockets keyed by a caller-chosen identifier, at most one per identifier. Entries are
        /// added only by AddWebSocket and removed only by RemoveWebSocket.
        /// </summary>
        private readonly Dictionary<string, RecursionWebSocket> m_webSockets = new Dictionary<string, RecursionWebSocket>();

        /// <summary>
        /// Returns null for an unknown identifier instead of throwing.
        /// </summary>
        public RecursionWebSocket GetWebSocket(string identifier)
        {
            RecursionWebSocket socket;
            if (m_webSockets.TryGetValue(identifier, out socket))
            {
                return socket;
            }

            return null;
        }

        /// <summary>
        /// Creates a socket only if socketType derives from RecursionWebSocket and the identifier
        /// is still free. Otherwise it returns whatever is already stored under the identifier. If
        /// the identifier is taken, args are ignored and the existing socket comes back. If
        /// GlobalFunctions.CreateInstance yields null, nothing is added and the final lookup
        /// returns null.
        /// </summary>
        public RecursionWebSocket AddWebSocket(string identifier, Type socketType, params object[] args)
        {
            if (!typeof(RecursionWebSocket).IsAssignableFrom(socketType))
            {
                return null;
            }

            if (!m_webSockets.ContainsKey(identifier))
            {
                RecursionWebSocket newSocket = (RecursionWebSocket)GlobalFunctions.CreateInstance(socketType, args);
                if (newSocket != null)
                {
                    m_webSockets.Add(identifier, newSocket);
                    return newSocket;
                }   
            }

            return GetWebSocket(identifier);
        }

        /// <summary>
        /// Closes the connection before dropping the entry, so a removed socket is never left open
        /// by this class. Returns false when the identifier is unknown.
        /// </summary>
        public bool RemoveWebSocket(string identifier)
        {
            if (m_webSockets.ContainsKey(identifier))
            {
                m_webSockets[identifier].CloseConnection();
                m_webSockets.Remove(identifier);
                return true;
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Every HttpClient that ServerPostJSON creates shares this handler. Cookies the server
        /// sets on login are therefore sent with every later post. LoadCookies replaces the
        /// handler's container with one rebuilt from disk.
        /// </summary>
        private readonly HttpClientHandler m_clientHandler = new HttpClientHandler() { UseCookies = true, CookieContainer = new CookieContainer() };

        private CookieContainer Cookies
        {
            get { return m_clientHandler.CookieContainer; }
            set { m_clientHandler.CookieContainer = value; }
        }

        /// <summary>
        /// The handshake is the MD5 of the global guid followed by the key derived from m_s.
        /// ServerPostJSON places it in the message's s field only for the time needed to serialize
        /// the message.
        /// </summary>
        private string CreateHandshake()
        {
            return CreateHandshake(FenviDex.Properties.Settings.Default.Login);
        }
        private string CreateHandshake(string username)
        {
            string hash = GlobalVariables.guid + StringC._Get(m_s, "Real Time Stat Tracker");
            return GlobalFunctions.GetMD5(hash);
        }

        /// <summary>
        /// Called for every outgoing post before serialization. It stamps the machine guid and
        /// program version, so callers never fill these fields themselves.
        /// </summary>
        private void SetCriticalInfo(ref NetworkMessage msg)
        {
            msg.gid = GlobalVariables.guid;
            // Same version that InstallFile compares order versions against.
            msg.version = GlobalVariables.VERSION_NUM;
        }

        /// <summary>
        /// Outcome of the last VerifyResponse call, read through GetResponseState. It starts as
        /// UNKNOWN and returns to UNKNOWN whenever a reply carries neither a login demand nor a
        /// hash.
        /// </summary>
        private ResponseState m_responseState = ResponseState.UNKNOWN;

        /// <summary>
        /// Session file in the program folder. It holds the server's cookies as a JSON list so a
        /// later AutoAuthenticate can reuse the session.
        /// </summary>
        private readonly string m_fileLocation = Application.StartupPath + "\\ses.bin";
        /// <summary>
        /// Extra properties in the server's JSON are skipped instead of failing deserialization, so
        /// the server can add fields without breaking older clients of these response types.
        /// </summary>
        private JsonSerializerSettings m_jsonSettings = new JsonSerializerSettings { MissingMemberHandling = MissingMemberHandling.Ignore };

        public string GetS()
        {
            return m_s;
        }

        /// <summary>
        /// Single Distribution object owned by this client. Distribution reaches back through
        /// GlobalVariables.network for posts and for its own other methods.
        /// </summary>
        public readonly Distribution distribution = new Distribution();

        public ResponseState GetResponseState()
        {
            return m_responseState;
        }

        /// <summary>
        /// Only cookies that match the SERVER URI are written. File.Create truncates the old file
        /// before the try block, so if writing then fails the file is left empty or partial.
        /// LoadCookies copes with a file that yields no list by building an empty container.
        /// </summary>
        public void SaveCookies()
        {
            using (Stream stream = File.Create(m_fileLocation))
            {
                try
                {
                    GlobalLog.Log("Saving Cookies...");
                    List<Cookie> cookieList = new List<Cookie>();
                    foreach (Cookie cookie in Cookies.GetCookies(new Uri(SERVER)))
                    {
                        cookieList.Add(cookie);
                    }
                    StreamWriter writer = new StreamWriter(stream);
                    writer.Write(JsonConvert.SerializeObject(cookieList));
                    writer.Flush();
                    GlobalLog.Log("...Cookies Saved");
                    stream.Close();
                }
                catch (Exception ex)
                {
                    GlobalLog.Log("Error saving cookies " + ex.GetType() + "\n" + ex.InnerException);
                }
            }
        }

        /// <summary>
        /// Builds a fresh container from the saved list and swaps it into the handler, so any
        /// cookies held in memory before the call are dropped. A missing or unreadable file is only
        /// logged. In that case the current container is kept, or an empty one is created if the
        /// handler has none.
        /// </summary>
        public void LoadCookies()
        {
            try
            {
                using (Stream stream = File.Open(m_fileLocation, FileMode.Open))
                {
                    GlobalLog.Log("Loading Cookies...");
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        List<Cookie> cookieList = JsonConvert.DeserializeObject<List<Cookie>>(reader.ReadToEnd());
                        CookieContainer container = new CookieContainer();
                        if (cookieList != null)
                        {
                            foreach (Cookie cookie in cookieList)
                            {
                                container.Add(cookie);
                            }
                        }
                        m_clientHandler.CookieContainer = container;
                    }
                    GlobalLog.Log("...Cookies Loaded");
                    stream.Close();
                }
            }
            catch (Exception e)
            {
                GlobalLog.Log("Error loading cookies " + e.GetType() + "\n" + e.InnerException);
                if (m_clientHandler.CookieContainer == null)
                {
                    m_clientHandler.CookieContainer = new CookieContainer();
                }
            }
        }

        /// <summary>
        /// Posts a message with no credentials and save 0 to the logout address. The reply is not
        /// examined, and m_q is left unchanged because no CreateUser call is made.
        /// </summary>
        public async Task Logout()
        {
            UserInfo userInfo = new UserInfo { login = null, password = null, save = 0 };
            await ServerPostJSON(userInfo, LOGOUT_ADDRESS);
        }

        /// <summary>
        /// A reply whose access equals the text of AccessResponse.login means the server is asking
        /// for a login and counts as FAILED. Otherwise a present s must equal MD5(m_q + derived
        /// key). For example, after CreateUser stored nonce N, the server must return exactly the
        /// hash of N followed by that key, or the result is FAILED. A null reply, or one without s,
        /// gives UNKNOWN. Each result is also stored in m_responseState.
        /// </summary>
        public ResponseState VerifyResponse(responseJson response)
        {
            if (response != null)
            {
                if (response.access == AccessResponse.login.ToString())
                {
                    m_responseState = ResponseState.FAILED;
                    return ResponseState.FAILED;
                }
                else if (response.s != null)
                {
                    string hash = m_q + StringC._Get(m_s, "Real Time Stat Tracker");
                    if (GlobalFunctions.GetMD5(hash) == response.s)
                    {
                        m_responseState = ResponseState.SUCCESS;
                        return ResponseState.SUCCESS;
                    }
                    else
                    {
                        m_responseState = ResponseState.FAILED;
                        return ResponseState.FAILED;
                    }
                }
            }


            m_responseState = ResponseState.UNKNOWN;
            return ResponseState.UNKNOWN;
        }

        /// <summary>
        /// Shorthand for the generic overload when the caller needs only the base responseJson
        /// fields.
        /// </summary>
        public async Task<responseJson> ServerPostJSON(NetworkMessage call, string address = LOGIN_ADDRESS, bool postingError = false, int timeoutMin = 0, int timeoutSec = 30, bool expectPlainText = false) 
        {
            return await ServerPostJSON<responseJson>(call, address, postingError, timeoutMin, timeoutSec, expectPlainText);
        }

        /// <summary>
        /// Posts call as UTF-8 JSON and returns the reply deserialized as T. With expectPlainText
        /// the body is not parsed: the caller gets a new T with success set and the raw body in
        /// plainText. RequestConfig uses this to receive XML. Network, serialization and parse
        /// failures are handed to ErrorHandling and end in a null result instead of an exception.
        /// For the login address, a reply that does not verify as SUCCESS also gives null.
        /// </summary>
        public async Task<T> ServerPostJSON<T>(NetworkMessage call, string address = LOGIN_ADDRESS, bool postingError = false, int timeoutMin = 0, int timeoutSec = 30, bool expectPlainText = false) 
            where T : responseJson, new()
        {
            // For example, "?p=usettings" becomes SERVER + "?p=usettings&jsin=1". The login test
            // near the end compares against this full form, so the login address must stay the
            // default LOGIN_ADDRESS for that check to match.
            address = SERVER + address + "&jsin=1";

            HttpClient httpClient = new HttpClient(m_clientHandler);
            
            T resultJson = null;

            string content = null;

            // Version, guid and handshake are written into the caller's message object just before
            // serialization.
            SetCriticalInfo(ref call);
            call.s = CreateHandshake();

            try
            {
                content = JsonConvert.SerializeObject(call);
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
            }
            finally
            {
                // The finally clears s whether or not serialization succeeded, so the handshake is
                // not left on a message object that the caller may keep or send again.
                call.s = null;
            }

            httpClient.BaseAddress = new Uri(address);

            // Minutes and seconds combine into one timeout. The defaults 0 and 30 give 30 seconds,
            // and RequestConfig passes the same values explicitly.
            httpClient.Timeout = new TimeSpan(0, timeoutMin, timeoutSec);

            httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            HttpResponseMessage httpResponse = null;
            try
            {
                // An empty relative URI posts to BaseAddress itself. Because of
                // ConfigureAwait(false), the rest of this method, including VerifyResponse and its
                // write to m_responseState, may run on a thread-pool thread rather than the
                // caller's thread.
                httpResponse = await httpClient.PostAsync(string.Empty, new StringContent(content, System.Text.Encoding.UTF8, "application/json")).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                httpClient.CancelPendingRequests();
                // SendErrorReport passes postingError as true. A failure to deliver an error
                // report is therefore not handed to ErrorHandling again.
                if (!postingError)
                {
                    ErrorHandling.HandleException(ex);
                }
            }

            // With no response object, or an empty body, parsing is skipped entirely. resultJson
            // stays null, and for JSON calls VerifyResponse then records UNKNOWN.
            string resultString = httpResponse == null ? null : await httpResponse.Content.ReadAsStringAsync();
            if (!string.IsNullOrEmpty(resultString))
            {
                try
                {
                    if (!expectPlainText)
                    {
                        JObject primaryObject = JObject.Parse(resultString);
                        // A reply of "{}" returns null at once. It skips VerifyResponse, so
                        // m_responseState keeps its previous value in this case.
                        if (primaryObject == null || !primaryObject.HasValues)
                        {
                            return null;
                        }

                        // The parsed object is turned back into text and deserialized into T with
                        // the lenient settings. A body that is valid JSON but not an object makes
                        // JObject.Parse throw, which the catch below reports, leaving null.
                        resultJson = JsonConvert.DeserializeObject<T>(primaryObject.ToString(), m_jsonSettings);
                    }
                    else
                    {
                        // In plain-text mode the body is used as it is. success is set so callers
                        // can tell a received body from a null result.
                        resultJson = new T { success = true };
                    }

                    // Both branches keep the untouched body, so callers such as RequestConfig can
                    // hash or re-parse the exact text the server sent.
                    resultJson.plainText = resultString;
                    
                }
                catch(Exception ex)
                {
                    ErrorHandling.HandleException(ex);
                }
            }

            // Plain-text replies are never verified and leave m_responseState unchanged. Only JSON
            // replies go through the handshake check.
            if (!expectPlainText)
            {
                ResponseState state = VerifyResponse(resultJson);
                // A rejected or unverifiable login comes back as null. Authenticate and
                // AutoAuthenticate therefore return null instead of a reply object that failed the
                // check.
                if (address == SERVER + LOGIN_ADDRESS + "&jsin=1" && state != ResponseState.SUCCESS)
                {
                    return null;
                }
            }

            return resultJson;
        }

        /// <summary>
        /// Creates an empty message. ServerPostJSON fills in the guid, version and handshake, so no
        /// fields need to be set for a bare request.
        /// </summary>
        public NetworkMessage CreateNetworkMessage()
        {
            return new NetworkMessage();
        }

        /// <summary>
        /// Creating the user object also replaces m_q with a new 16-character nonce. VerifyResponse
        /// checks every later reply hash against it, so each login message starts a new expected
        /// hash.
        /// </summary>
        private UserInfo CreateUser(string username, string password, bool saveInfo)
        {
            return new UserInfo
            {
                login = username,
                password = password,
                q = (m_q = GlobalFunctions.RandomString(16)),
                save = saveInfo ? 1 : 0,
            };
        }

        /// <summary>
        /// Sends no credentials with save set to 1, so the server can only recognise the user from
        /// the cookies just loaded from the session file. The cookies are written back afterwards
        /// so that any renewed session survives the next start.
        /// </summary>
        public async Task<responseJson> AutoAuthenticate()
        {
            LoadCookies();

            responseJson result = await ServerPostJSON(CreateUser(null, null, true));

            SaveCookies();

            return result;
        }

        /// <summary>
        /// Same sequence as AutoAuthenticate, but with the user's credentials and save flag. A null
        /// result means no reply came back or the reply did not verify.
        /// </summary>
        public async Task<responseJson> Authenticate(string username, string password, bool saveInfo)
        {
            LoadCookies();

            responseJson result = await ServerPostJSON(CreateUser(username, password, saveInfo));

            SaveCookies();

            return result;
        }

        /// <summary>
        /// Sends a snapshot of the locally saved options together with the OS version and whether
        /// it is 64-bit, and returns the server's reply to that post.
        /// </summary>
        public async Task<responseJson> SendUserSettings()
        {
            NetworkUserSettings userSettings = new NetworkUserSettings
            {
                AutoArchitecture = FenviDex.Properties.Settings.Default.AutoArchitecture,
                BetaParticipate = FenviDex.Properties.Settings.Default.BetaParticipate,
                D3DOverlay = FenviDex.Properties.Settings.Default.D3DOverlay,
                LastVersion = FenviDex.Properties.Settings.Default.LastVersion,
                OverlayArchitecture = FenviDex.Properties.Settings.Default.OverlayArchitecture,
                PlaySounds = FenviDex.Properties.Settings.Default.PlaySounds,
                RetryCount = FenviDex.Properties.Settings.Default.RetryCount,
                SoundDevice = FenviDex.Properties.Settings.Default.SoundDevice,
                OSVersion = Environment.OSVersion.ToString(),
                OSArchitecture = Environment.Is64BitOperatingSystem ? "x64" : "x86"
            };
            GlobalLog.Log(userSettings.OSVersion + " " + userSettings.OSArchitecture);

            return await ServerPostJSON(userSettings, USERSETTINGS_ADDRESS);
        }

        /// <summary>
        /// Each char is copied as its two UTF-16 code-unit bytes in the machine's memory order, so
        /// "ab" becomes a 4-byte buffer. That buffer is GZip-compressed with the Ionic library and
        /// returned as Base64 text.
        /// </summary>
        public static string DataToLore(string data)
        {
            byte[] uncompressed = new byte[data.Length * sizeof(char)];
            Buffer.BlockCopy(data.ToCharArray(), 0, uncompressed, 0, uncompressed.Length);
            byte[] compressed = GZipStream.CompressBuffer(uncompressed);

            return Convert.ToBase64String(compressed);
        }

        /// <summary>
        /// Builds an error message and posts it without waiting for the caller. The method is async
        /// void, so callers cannot await it or observe its completion. A null exception is reported
        /// with the error text "Unknown".
        /// </summary>
        public async void SendErrorReport(Exception e, StatTracker statTrackerPtr, string additionalData = null)
        {
            NetworkErrorMessage error = new NetworkErrorMessage();

            if (e != null)
            {
                error.error = e.Message;
                if (e.InnerException != null)
                {
                    error.innerexception = e.InnerException.ToString();
                }

                if (e.StackTrace != null)
                {
                    error.stacktrace = e.StackTrace;
                }
            }
            else
            {
                error.error = "Unknown";
            }

            if (additionalData != null)
            {
                // When the exception had no stack trace, concatenation with null leaves only the
                // appended additional-data text in stacktrace.
                error.stacktrace += "\nAdditional data: " + additionalData;
            }

            // The player id is sent only when a tracker is given and currently has a player.
            // Otherwise the field keeps its default.
            if(statTrackerPtr != null && statTrackerPtr.GetPlayer() != null)
            {
                error.playerID = statTrackerPtr.GetPlayer().id;
            }

            error.username = FenviDex.Properties.Settings.Default.Login;

            await ServerPostJSON(error, ERROR_ADDRESS, true);
        }

        /// <summary>
        /// Closes every socket but leaves the entries in the dictionary, so GetWebSocket still
        /// returns them after this call.
        /// </summary>
        public void Shutdown()
        {
            foreach (RecursionWebSocket socket in m_webSockets.Values)
            {
                socket.CloseConnection();
            }
        }

        /// <summary>
        /// Owns the update cycle. RequestConfig fetches and verifies the order list, then queues
        /// downloads. Completed moves finished files into the pending list, FinishDownloads decides
        /// when to install, and BeginInstall installs by restart category. Download lists are
        /// guarded by m_queuedLock and the pending list by m_pendingLock, and m_updateInProgress
        /// prevents two config requests from running at once.
        /// </summary>
        public sealed class Distribution
        {
            /// <summary>
            /// How BeginInstall treats files that could not be installed in-process. DoNotRun
            /// launches the external updater only when an update is required. RestartClient
            /// launches it with the restart switch, and DoNotRestart launches it without that
            /// switch.
            /// </summary>
            public enum UpdaterStartType
            {
                DoNotRun,
                RestartClient,
                DoNotRestart
            }

            /// <summary>
            /// ServerPostJSON still appends "&amp;jsin=1" after these query strings.
            /// </summary>
            const string MODS_ADDRESS = "?p=mods&json=1";
            /// <summary>
            /// ConfigureMod appends the action name, "&amp;id=" with the mod id, and "&amp;t=" with
            /// the token from the last mod list.
            /// </summary>
            const string MODS_ACTIONS = "?p=modify&json=1&do=";
            /// <summary>
            /// Key given to StringC when the stored config and the pending list are written or
            /// read. The same value is passed to the updater with -k so it can read the pending
            /// file.
            /// </summary>
            const string pendingStr = "YOUR_PENDING_KEY";

            /// <summary>
            /// Last mod list reply, stored even when it is null. It supplies the games table for
            /// GetGameInformationForMod and the token that ConfigureMod sends.
            /// </summary>
            private NetworkModResponse m_modResponse = null;
            private GUIModManager m_guiModManagerLink = null;
            /// <summary>
            /// Set by the first CheckForModsToEnable call. FinishDownloads uses it to run that
            /// check once after a successful config when nothing is left to install.
            /// </summary>
            private bool m_modsCheckedToEnableOnce = false;

            private GUIDistribution m_guiDistributionLink = null;

            /// <summary>
            /// Maps a mod id to "new" (added through ConfigureMod) or "updated" (GetFilesToUpdate
            /// found files to fetch). Entries are only added or overwritten in this class.
            /// </summary>
            private readonly Dictionary<string, string> m_recentlyUpdatedMods = new Dictionary<string, string>();
            /// <summary>
            /// Set when ConfigureMod's follow-up config request was aborted by one already running.
            /// FinishDownloads then requests the config again once downloads have been cancelled.
            /// </summary>
            private bool m_recheckDownloads = false;

            /// <summary>
            /// Set by HandleConfigFailure on an integrity failure. It makes BeginInstall launch the
            /// external updater with restart and no prompt. It is cleared after an install, or when
            /// a config brings nothing to download.
            /// </summary>
            bool m_updateRequired = false;

            /// <summary>
            /// FinishDownloads passes this and promptOnRestart to the core's
            /// InstallManagedAutoUpdates when an install becomes possible.
            /// </summary>
            public UpdaterStartType distributionUpdaterType = UpdaterStartType.DoNotRun;
            public bool promptOnRestart = false;

            public void ClearModUI()
            {
                m_guiModManagerLink = null;
            }

            public bool HasInstallsPendings()
            {
                return m_pendingInstall.Count > 0;
            }

            /// <summary>
            /// True only for "updated". A mod first marked "new" is overwritten with "updated" when
            /// GetFilesToUpdate finds one of its existing files changed.
            /// </summary>
            public bool HasModRecentlyUpdated(string modId)
            {
                string updateString;
                return m_recentlyUpdatedMods.TryGetValue(modId, out updateString) ? updateString == "updated" : false;
            }

            public bool IsModNewInstall(string modId)
            {
                string updateString;
                return m_recentlyUpdatedMods.TryGetValue(modId, out updateString) ? updateString == "new" : false;
            }

            /// <summary>
            /// Filters are joined with "&amp;" after the base query. For example, ["onlyadded=1"]
            /// gives "?p=mods&amp;json=1&amp;onlyadded=1&amp;listgames=1". The reply is cached
            /// whether or not it is null, so a failed request also clears the cached games and
            /// token.
            /// </summary>
            public async Task<Dictionary<string, modPropsJson>> GetModList(List<string> filters = null)
            {
                string message = (filters != null && filters.Count > 0) ? MODS_ADDRESS + "&" + string.Join("&", filters) : MODS_ADDRESS;

                message += "&listgames=1";
                NetworkModResponse response = await GlobalVariables.network.ServerPostJSON<NetworkModResponse>(GlobalVariables.network.CreateNetworkMessage(), message);
                m_modResponse = response;
                if (response == null)
                {
                    return null;
                }
                
                return response.mods;
            }

            public async Task<Dictionary<string, modPropsJson>> GetInstalledModList()
            {
                return await GetModList(new List<string>{ "onlyadded=1" });
            }

            /// <summary>
            /// Returns the games from the cached reply for each id the mod lists, skipping ids the
            /// table lacks. The list is empty when no mod list has been fetched.
            /// </summary>
            public List<gamePropsJson> GetGameInformationForMod(modPropsJson mod)
            {
                List<gamePropsJson> gameOutput = new List<gamePropsJson>();
                if(m_modResponse == null || m_modResponse.games == null)
                {
                    return gameOutput;
                }

                foreach(string gameId in mod.GetSupportedGameIds())
                {
                    gamePropsJson gameInfo = null;

                    if (m_modResponse.games.TryGetValue(gameId, out gameInfo))
                    {
                        gameOutput.Add(gameInfo);
                    }
                }

                return gameOutput;
            }

            /// <summary>
            /// Needs a cached mod list for its token, and returns false without one. Adding a mod
            /// that is already added, or deleting one that is not, is refused before any request is
            /// made. Other actions are sent as they are. true means the server reported success.
            /// </summary>
            public async Task<bool> ConfigureMod(modPropsJson modRequest, ModActions action)
            {
                if (m_modResponse != null)
                {
                    if (action == ModActions.add && modRequest.added)
                    {
                        return false;
                    }
                    else if (action == ModActions.del && !modRequest.added)
                    {
                        return false;
                    }

                    string message = MODS_ACTIONS + action.ToString() + "&id=" + modRequest.id + "&t=" + m_modResponse.token;

                    responseJson resp = await GlobalVariables.network.ServerPostJSON(GlobalVariables.network.CreateNetworkMessage(), message);

                    if (resp != null && resp.success)
                    {
                        if(action == ModActions.add && !string.IsNullOrEmpty(modRequest.id) && !m_recentlyUpdatedMods.ContainsKey(modRequest.id))
                        {
                            // Only the first successful add of an id is recorded as "new". A later
                            // GetFilesToUpdate may turn it into "updated".
                            m_recentlyUpdatedMods.Add(modRequest.id, "new");
                        }

                        // Fetches the order list again so the added or removed mod's files are
                        // queued. If another request is already running it returns Aborted, and
                        // the recheck flag makes FinishDownloads try again later.
                        if((await GlobalVariables.network.distribution.RequestConfig(GlobalVariables.betaParticipate, false, true)) == DistributionConfigReturnCode.Aborted)
                        {
                            m_recheckDownloads = true;
                        }
                        return true;
                    }
                }

                return false;
            }

            //Fonts must be installed at this process and not the background update process.
            public void CheckForFontsToInstall()
            {
                // Offers each non-deleted file order in the current list to
                // ImageProcessing.InstallFont, using the file's final install path rather than its
                // temp copy.
                foreach (fistrobutionOrdersOrder order in m_distributionOrders)
                {
                    if (order.delete == 0 && order.type == "file")
                    {
                        ImageProcessing.InstallFont(BuildCorrectInstallLocation(order));
                    }
                }
            }

            /// <summary>
            /// Brings running plugins, fonts, the D3D overlay and components in line with the
            /// current order list. It deactivates plugins whose mods are gone, installs fonts,
            /// re-enables the overlay, activates plugins, then deactivates and activates
            /// components. A linked mod manager is refreshed when anything changed or a program
            /// restart is still owed.
            /// </summary>
            public void CheckForModsToEnable(bool promptRestart = false)
            {
                m_modsCheckedToEnableOnce = true;

                GlobalVariables.pluginManager.RefreshPluginOrders();
                List<PluginManager.PluginContainer> offlineActivePlugins = GlobalVariables.pluginManager.DeactivateOfflinePlugins();
                // A non-empty list of deactivated plugins shows the restart hint, but only when
                // the caller asked for the prompt.
                if (promptRestart && offlineActivePlugins.Count > 0)
                {
                    MessageBox.Show("You may need to restart the client for all changes to take effect.");
                }

                CheckForFontsToInstall();

                if (GlobalVariables.enableD3D)
                {
                    RecursionMain.GetCore()?.EnableOrDisableD3DOverlay(GlobalVariables.enableD3D);
                }
                bool pluginsActivated = GlobalVariables.pluginManager.ActivateOfflinePlugins();

                bool componentsActivated = GlobalVariables.componentManager.DeactivateOfflineComponents();
                // Activation is written first in this expression so it always runs, even when
                // deactivation already returned true. The result is true if either step changed
                // anything.
                componentsActivated = GlobalVariables.componentManager.ActivateOfflineComponents() || componentsActivated;

                bool needsRestart = ProgramRestartRequired();
                if (pluginsActivated || componentsActivated)
                {
                    RecursionMain.GetCore().RefreshAllComponents();
                    needsRestart = true;
                }

                // The mod manager link may be null or disposed. The extension check covers both
                // cases before the UI is touched.
                if (needsRestart && m_guiModManagerLink.IsNotNullOrDisposed())
                {
                    m_guiModManagerLink.RefreshPages();
                    m_guiModManagerLink.VisualRefreshMods();
                }
            }

            /// <summary>
            /// A mod counts as installed once none of its orders is pending, downloading or queued.
            /// A mod with no orders at all also returns true.
            /// </summary>
            public bool AreAllModFilesInstalled(string modId)
            {
                return !m_pendingInstall.Any(o => o.mod == modId) && 
                    !m_activeDownloads.Any(o => o.mod == modId) && 
                    !m_queuedDownloads.Any(o => o.mod == modId);
            }

            #region User Info

            /// <summary>
            /// Name and permissions of the current user. The permissions are replaced only after a
            /// config passes its signature check.
            /// </summary>
            readonly User m_user = new User();

            /// <summary>
            /// Returns a copy so callers cannot change the held permissions. The enum values are
            /// cast back to ushort because SetPermissions takes raw numbers.
            /// </summary>
            public User GetUser()
            {
                User newUser = new User();
                newUser.SetName(m_user.GetName());
                newUser.SetPermissions(m_user.GetPermissions().Select(o => (ushort)o).ToArray());
                return newUser;
            }

            public void ClearUserInfo()
            {
                m_user.ClearInfo();
            }

            #endregion

            #region Getters

            public void SetUserName(string name)
            {
                m_user.SetName(name);
            }

            public bool IsUpdateRequired()
            {
                return m_updateRequired;
            }

            /// <summary>
            /// These getters return the live collections, not copies, so callers see and share the
            /// lists this class changes.
            /// </summary>
            public Dictionary<System.Net.WebClient, fistrobutionOrdersOrder> GetWebClients()
            {
                return m_webClients;
            }

            public BindingList<fistrobutionOrdersOrder> GetPendingInstalls()
            {
                return m_pendingInstall;
            }

            public List<fistrobutionOrdersOrder> GetActiveDownloads()
            {
                return m_activeDownloads;
            }

            public bool ProgramRestartRequired()
            {
                return m_restartRequired.Contains(RestartType.ProgramRestart);
            }

            /// <summary>
            /// Orders are matched by comparing the order's restart byte with the RestartType
            /// values. Each call returns a new list built from the current verified orders.
            /// </summary>
            public List<fistrobutionOrdersOrder> GetPlugins()
            {
                return new List<fistrobutionOrdersOrder> (m_distributionOrders.Where(o => o.restart == (byte)RestartType.PluginRestart));
            }

            public List<fistrobutionOrdersOrder> GetComponents()
            {
                return new List<fistrobutionOrdersOrder>(m_distributionOrders.Where(o => o.restart == (byte)RestartType.ComponentRestart));
            }

            public List<fistrobutionOrdersOrder> GetComponentsForMod(string modId)
            {
                return new List<fistrobutionOrdersOrder>(m_distributionOrders.Where(o => o.restart == (byte)RestartType.ComponentRestart && o.mod == modId));
            }

            public bool IsUpdateInProgress()
            {
                return m_updateInProgress;
            }

            #endregion

            #region total order data

            /// <summary>
            /// Combined progress across all downloads of one config request. It is not sent by the
            /// server. Clear and Set also use it as their lock object.
            /// </summary>
            public fistrobutionOrdersOrder totalOrderInfo = new fistrobutionOrdersOrder();
            public void ClearTotalOrderInfo()
            {
                lock(totalOrderInfo)
                {
                    totalOrderInfo.sizeDownloaded = 0;
                    totalOrderInfo.size = 0;
                    totalOrderInfo.progress = 0;
                }
            }

            /// <summary>
            /// For example, 250 of 1000 bytes gives 0.25 and progress 25. A total size of 0 gives 0
            /// instead of dividing by zero, and the progress setter keeps the result within 0 to
            /// 100.
            /// </summary>
            public void SetTotalOrderInfo(long totalDownloaded, long totalSize)
            {
                lock (totalOrderInfo)
                {
                    totalOrderInfo.size = totalSize;
                    totalOrderInfo.sizeDownloaded = totalDownloaded;

                    double percent = totalOrderInfo.size > 0 ? (double)totalOrderInfo.sizeDownloaded / (double)totalOrderInfo.size : 0;
                    if (percent < 0)
                    {
                        percent = 0;
                    }
                    else if (percent > 100)
                    {
                        percent = 1;
                    }

                    totalOrderInfo.progress = (int)(percent * 100);
                }
            }

            /// <summary>
            /// Adds a download delta to the running total and caps it at the total size. For
            /// example, size 1000, already 900, plus 300 gives 1200, which is capped to 1000 and
            /// shown as progress 100.
            /// </summary>
            public void UpdateTotalOrderInfo(long totalDownloaded)
            {
                long sizeDownloaded = totalOrderInfo.sizeDownloaded + totalDownloaded;
                if (sizeDownloaded > totalOrderInfo.size)
                {
                    sizeDownloaded = totalOrderInfo.size;
                }
                totalOrderInfo.sizeDownloaded = sizeDownloaded;

                double percent = totalOrderInfo.size > 0 ? (double)totalOrderInfo.sizeDownloaded / (double)totalOrderInfo.size : 0;
                if (percent < 0)
                {
                    percent = 0;
                }
                else if (percent > 100)
                {
                    percent = 1;
                }

                totalOrderInfo.progress = (int)(percent * 100);
            }

            #endregion

            public void LinkDistributionUI(GUIDistribution ui)
            {
                m_guiDistributionLink = ui;
            }

            public void ClearDistributionUI()
            {
                m_guiDistributionLink = null;
            }

            public void LinkModUI(GUIModManager ui)
            {
                m_guiModManagerLink = ui;
            }

            /// <summary>
            /// True when nothing is queued or downloading, at least one file is pending, and no
            /// install is running.
            /// </summary>
            public bool ReadyToInstall()
            {
                return m_queuedDownloads.Count == 0 && m_activeDownloads.Count == 0 && m_pendingInstall.Count > 0 && !m_installInProgress;
            }

            /// <summary>
            /// True when there is nothing left to fetch or install. An empty pending list therefore
            /// counts as ready to verify.
            /// </summary>
            public bool ReadyToVerify()
            {
                return m_queuedDownloads.Count == 0 && m_activeDownloads.Count == 0 && m_pendingInstall.Count == 0;
            }

            /// <summary>
            /// Maps the WebClient that raised the event back to its order. A percentage outside 0
            /// to 100 is ignored, but the byte count is always taken.
            /// </summary>
            private void ProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e)
            {
                try
                {
                    fistrobutionOrdersOrder order;
                    if (m_webClients.TryGetValue((WebClient)sender, out order))
                    {
                        if (e != null)
                        {
                            if (e.ProgressPercentage >= 0 && e.ProgressPercentage <= 100)
                            {
                                order.progress = e.ProgressPercentage;
                            }

                            order.sizeDownloaded = e.BytesReceived;
                        }

                        // Only the growth since the last event is added to the total. For example,
                        // 4000 bytes before and 6500 now adds 2500, and lastSizeDownloaded becomes
                        // 6500 for the next event.
                        UpdateTotalOrderInfo(order.sizeDownloaded - order.lastSizeDownloaded);
                        order.lastSizeDownloaded = order.sizeDownloaded;
                    }
                }
                catch (Exception ex)
                {
                    ErrorHandling.HandleException(ex);
                }
            }

            /// <summary>
            /// Runs when a WebClient finishes, fails or is cancelled. The order is always taken off
            /// the active list, but only a successful transfer becomes a pending install.
            /// </summary>
            private void Completed(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
            {
                try
                {
                    fistrobutionOrdersOrder order = null;
                    if (m_webClients.TryGetValue((WebClient)sender, out order))
                    {
                        order.complete = true;
                        lock (m_queuedLock)
                        {
                            m_activeDownloads.Remove(order);
                        }

                        // Shows the file as fully received. A failed or cancelled transfer is
                        // not pending; the next check fetches it again.
                        if (e.Error == null && !e.Cancelled)
                        {
                            order.sizeDownloaded = order.size;
                            AddPendingInstall(order);
                        }
                    }

                    // Starting the next queued download here keeps the single download slot busy
                    // without waiting for FinishDownloads.
                    if (m_queuedDownloads.Count > 0)
                    {
                        UpdateQueue();
                    }

                    // The counter lets HaveDownloadsFinished tell a finished batch from one that
                    // never started. The flag asks FinishDownloads to look for an install on its
                    // next run.
                    m_downloadsCompleted++;
                    m_checkForInstalls = true;
                }
                catch (Exception ex)
                {
                    ErrorHandling.HandleException(ex);
                }
            }

            #region Stage Files

            /// <summary>
            /// Downloads land here under encoded names. The pending list file sits in the same
            /// folder and is handed to the updater with -d.
            /// </summary>
            private readonly static string DISTRIBUTION_TEMP_CACHE = Application.StartupPath + "\\temp";
            public static string DISTRIBUTION_PENDING_FILES = DISTRIBUTION_TEMP_CACHE + "\\pending.data";

            /// <summary>
            /// Public key used by VerifyConfig. It is empty until Initialize has run.
            /// </summary>
            private System.Security.Cryptography.RSAParameters m_rsaKeyInfo;

            /// <summary>
            /// Must run before any config is verified, because VerifyConfig imports the key built
            /// here from the decimal modulus in settings and the exponent 65537. It then ends any
            /// running updater, makes sure the temp folder exists, and reloads the pending list
            /// from disk. Entries whose files no longer match are dropped.
            /// </summary>
            public void Initialize()
            {
                BigInteger modulus = new BigInteger(FenviDex.Properties.Settings.Default.RsaModulus, 10);
                m_rsaKeyInfo.Modulus = modulus.getBytes();
                BigInteger exponent = new BigInteger("65537", 10);
                m_rsaKeyInfo.Exponent = exponent.getBytes();

                CloseInstaller();
                Directory.CreateDirectory(DISTRIBUTION_TEMP_CACHE);

                m_pendingInstall = LoadOrdersFromDisk(DISTRIBUTION_PENDING_FILES);
                VerifyPendingInstalls();


            }

            int m_downloadsCompleted = 0;
            /// <summary>
            /// Called repeatedly to move the update cycle on. It may be invoked while installs run,
            /// so each path checks m_installInProgress or the readiness tests first. It is async
            /// void, so callers cannot wait for the recheck it may start.
            /// </summary>
            public async void FinishDownloads(bool installPending = false)
            {
                try
                {
                    // Enters the install path when a check was requested and the state is ready,
                    // when every download in the batch has ended, or when the caller forces
                    // installation of files already pending.
                    if((m_checkForInstalls && (GlobalVariables.network.distribution.ReadyToVerify() || GlobalVariables.network.distribution.ReadyToInstall())) || HaveDownloadsFinished() || (installPending && m_pendingInstall.Count > 0))
                    {
                        if (!m_installInProgress)
                        {
                            m_checkForInstalls = false;
                            // Cancelling downloads also clears m_updateInProgress. Without that,
                            // the recheck below would return Aborted straight away.
                            CancelDownloads();
                            if (m_recheckDownloads)
                            {
                                m_recheckDownloads = false;
                                await RequestConfig(GlobalVariables.betaParticipate, false, true);
                            }

                            // An in-process install is handed to the core together with the chosen
                            // updater behaviour.
                            if (GlobalVariables.network.distribution.ReadyToInstall())
                            {
                                //enable on start.
                                RecursionMain.GetCore().InstallManagedAutoUpdates(distributionUpdaterType, promptOnRestart);
                            }
                            else if(GlobalVariables.network.distribution.ReadyToVerify() && !m_reverifyingConfig)
                            {
                                CheckForModsToEnable();
                            }

                            if (GlobalVariables.network.distribution.ReadyToVerify() || GlobalVariables.network.distribution.ReadyToInstall())
                            {
                                // During a reverification after an integrity failure, the stored
                                // config is checked again once nothing is left to fetch or
                                // install. The flag is cleared whatever the result.
                                if (m_reverifyingConfig)
                                {
                                    if(LoadAndVerifyUserConfig() == DistributionConfigReturnCode.Success)
                                    {
                                        CheckForModsToEnable();
                                    }
                                    m_reverifyingConfig = false;
                                }
                            }

                            GlobalVariables.network.distribution.RefreshLinkedMenus();
                            return;
                        }
                    }

                    // Outside the install path, queued downloads are kept moving, for example
                    // after the game client has closed.
                    if (m_queuedDownloads.Count > 0)
                    {
                        UpdateQueue();
                    }

                    if (m_lastConfigReturnCode == DistributionConfigReturnCode.Success)
                    {
                        // Only an install that needs no program restart is deferred to the next
                        // run. One that does need a restart waits for ManagedUpdateCheck's tray
                        // notice.
                        if (GlobalVariables.network.distribution.ReadyToInstall() && !GlobalVariables.network.distribution.ProgramRestartRequired())
                        {
                            m_checkForInstalls = true; //check to install on the next tick.
                            return;
                        }
                        else if (!m_modsCheckedToEnableOnce && GlobalVariables.network.distribution.ReadyToVerify())
                        {
                            CheckForModsToEnable();
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorHandling.HandleException(ex);
                }
            }

            /// <summary>
            /// True once at least one download has ended since the last CancelDownloads and nothing
            /// is active or queued.
            /// </summary>
            public bool HaveDownloadsFinished()
            {
                return m_downloadsCompleted > 0 && m_activeDownloads.Count == 0 && m_queuedDownloads.Count == 0;
            }

            bool m_checkForInstalls = false;
            bool m_installInProgress = false;
            private readonly object m_installLock = new object();
            /// <summary>
            /// Only one install can run at a time. The lock makes the check-and-set of
            /// m_installInProgress atomic, and a second caller, or a call when ReadyToInstall is
            /// false, returns at once. General files go first, then DX, plugins and components.
            /// Whatever is still pending afterwards can only be installed by the external updater.
            /// </summary>
            public void BeginInstall(D3DXInterface d3d, UpdaterStartType restart = UpdaterStartType.DoNotRun, bool promptOnRestart = false)
            {
                lock (m_installLock)
                {
                    if(m_installInProgress || !ReadyToInstall())
                    { 
                        return;
                    }
                    m_installInProgress = true;
                }

                try
                {
                    GUIMain mainMenu = RecursionMain.GetCore().GetMainForm();
                    if (mainMenu.IsNotNullOrDisposed())
                    {
                        mainMenu.ShowUpdateText("Installing updates...");
                    }

                    // Re-checking before installing drops entries whose temp files have
                    // disappeared or no longer match their hash.
                    VerifyPendingInstalls();
                    InstallGeneral();
                    InstallDX(d3d);
                    InstallPlugins();
                    InstallComponents();

                    if (mainMenu.IsNotNullOrDisposed())
                    {
                        mainMenu.HideUpdateText();
                    }

                    // Orders left in the list are ones that could not be installed while running,
                    // such as ProgramRestart files, files for a newer program version, or files
                    // whose install failed.
                    if (m_pendingInstall.Count > 0)
                    {
                        if (restart != UpdaterStartType.DoNotRun || IsUpdateRequired())
                        {
                            // When the update is not required and prompting is on, answering No
                            // skips the updater and keeps m_updateRequired. The finally block
                            // still releases the install flag.
                            if(promptOnRestart && !IsUpdateRequired() && MessageBox.Show("A program restart is required to install the update. Restart now?", "FenviDex", MessageBoxButtons.YesNo) == DialogResult.No)
                            {
                                return;
                            }

                            // Launching the installer ends with RecursionMain.Shutdown, so code
                            // after this call runs only if the launch path returns.
                            LaunchInstaller(restart == UpdaterStartType.RestartClient || IsUpdateRequired());
                        }
                    }

                    m_updateRequired = false;
                }
                catch(Exception e)
                {
                    // Failures are reported and then passed to HandleConfigFailure as a general
                    // failure. Any error raised while reporting is swallowed so that the finally
                    // block still runs.
                    try
                    {
                        ErrorHandling.HandleException(e);
                        HandleConfigFailure(DistributionConfigReturnCode.FailureGeneral, "Failed to install updates.");
                    }
                    catch(Exception) { }
                }
                finally
                {
                    lock (m_installLock)
                    {
                        m_installInProgress = false;
                    }
                }
            }

            readonly static string DISTRIBUTION_INSTALLER = Application.StartupPath + "\\RTSTUpdater.exe";
            readonly static string DISTRIBUTION_INSTALLER_PROCESS = "RTSTUpdater";
            readonly static string DISTRIBUTION_INSTALLER_PROCESS_X64 = "RTSTUpdater_x64";
            /// <summary>
            /// Called from Initialize. It ends every running process with either updater name and
            /// passes a failure to ErrorHandling with its extra arguments.
            /// </summary>
            private void CloseInstaller()
            {
                try
                {
                    foreach (Process proc in Process.GetProcessesByName(DISTRIBUTION_INSTALLER_PROCESS))
                    {
                        proc.Kill();
                    }

                    foreach (Process proc in Process.GetProcessesByName(DISTRIBUTION_INSTALLER_PROCESS_X64))
                    {
                        proc.Kill();
                    }
                }
                catch (Exception e)
                {
                    ErrorHandling.HandleException(e, "Closing installer", true);
                }
            }

            private void LaunchInstaller(bool restart = true)
            {
                //-m = Main process to track (for shutdown)
                //-p = Recursion install folder
                //-s = Path to temp folder
                //-r = Launch client after done.

                string processName = "-m \"" + Process.GetCurrentProcess().ProcessName + "\"";
                // -x passes the DX launcher name from D3DXInterface, -d the pending list file, and
                // -e the path of the running program.
                string dxProcessName = "-x \"" + D3DXInterface.GetDXLauncherName() + "\"";
                string tempFolderLocation = "-s \"" + DISTRIBUTION_TEMP_CACHE + "\"";
                string startUpFolder = "-p \"" + Application.StartupPath + "\"";
                string pendingOrders = "-d \"" + DISTRIBUTION_PENDING_FILES + "\"";
                // Under Mono the process's main module is the runtime, which the
                // updater would start without the program; the program's own file is the same on
                // Windows.
                string trackerFileName = "-e \"" + Application.ExecutablePath + "\"";
                // -w is added only when the distribution UI is linked, not disposed, and its
                // console box is ticked.
                string consoleOutput = m_guiDistributionLink.IsNotNullOrDisposed() && m_guiDistributionLink.updateConsoleCheckBox.Checked ? "-w " : "";

                string restartSwitch = restart ? " -r " : "";

                // The result looks like ` -r -w -m "name" -x "launcher" -s "temp" -p "folder" -d
                // "temp\pending.data" -k key -e "exe"`. The -r and -w parts are present only when
                // chosen.
                restartSwitch = restartSwitch + consoleOutput + processName + " " + dxProcessName + " " + tempFolderLocation + " " + startUpFolder + " " + pendingOrders + " -k " + pendingStr + " " + trackerFileName;

                ProcessStartInfo Info = new ProcessStartInfo(DISTRIBUTION_INSTALLER, restartSwitch);

                try
                {
                    try
                    {
                        // File attributes are reset to Normal before starting the updater. A
                        // failure here is ignored so the start is still attempted.
                        File.SetAttributes(Info.FileName, FileAttributes.Normal);
                    }
                    catch(Exception) { }
                    
                    Process.Start(Info);
                }
                catch(Exception e)
                {
                    ErrorHandling.HandleException(e, "Failed to launch updater. Updates are still pending install.");
                }

                // The program shuts down whether or not the updater started. Pending orders stay
                // on disk, so the next start can pick them up again.
                RecursionMain.Shutdown(true);
            }

            /// <summary>
            /// Tries to apply owed restarts without restarting the program, and returns true only
            /// if none remain. An owed program restart returns false straight away. DX orders are
            /// installed with notifyOnly set to false. Components are reloaded only while the stat
            /// tracker is stopped or an update is required, and only a successful reload clears the
            /// ComponentRestart entry.
            /// </summary>
            public bool RestartRequiredSystems()
            {
                lock (m_pendingLock)
                {
                    if (ProgramRestartRequired())
                    {
                        return false;
                    }

                    List<RestartType> remove = new List<RestartType>();
                    // The loop runs over a copy because InstallDX can remove DxRestart from
                    // m_restartRequired during the iteration.
                    List<RestartType> foreachList = new List<RestartType>(m_restartRequired);

                    Core core = RecursionMain.GetCore();

                    foreach (RestartType type in foreachList)
                    {
                        if (type == RestartType.DxRestart)
                        {
                            InstallDX(core.GetD3D(), false);
                        }
                        else if (type == RestartType.ComponentRestart)
                        {
                            StatTracker statTrackPtr = core.GetStatTracker();
                            if (statTrackPtr == null || !statTrackPtr.IsRunning() || IsUpdateRequired())
                            {
                                if(core.LoadComponents(false))
                                {
                                    remove.Add(RestartType.ComponentRestart);
                                }
                            }
                        }
                    }

                    CheckForModsToEnable();

                    foreach (RestartType type in remove)
                    {
                        m_restartRequired.Remove(type);
                    }
                }

                // Read after the lock is released. Any PluginRestart entry, or one that failed
                // above, keeps the result false.
                return m_restartRequired.Count == 0;
            }

            /// <summary>
            /// Restart kinds still owed after installs. The Contains checks keep each kind in the
            /// list at most once.
            /// </summary>
            readonly List<RestartType> m_restartRequired = new List<RestartType>();
            /// <summary>
            /// In notify-only mode with the game running, DX files are only marked as owing a DX
            /// restart. Otherwise they are installed unless the overlay is enabled while the game
            /// runs, in which case they stay pending. The D3D interface is shut down before the
            /// files are replaced and the overlay is re-applied afterwards. A full success clears
            /// the DX restart, and any failure marks a program restart.
            /// </summary>
            private void InstallDX(D3DXInterface d3d, bool notifyOnly = true)
            {
                lock (m_pendingLock)
                {
                    IEnumerable<fistrobutionOrdersOrder> orders = m_pendingInstall.Where(o => o.restart == (byte)RestartType.DxRestart);

                    if (!orders.Any())
                        return;

                    // The lazy query is turned into an array once here because m_pendingInstall is
                    // changed inside the loop.
                    fistrobutionOrdersOrder[] orderList = orders as fistrobutionOrdersOrder[] ?? orders.ToArray();
                    if (orderList.Any())
                    {
                        List<fistrobutionOrdersOrder> ordersToRemove = new List<fistrobutionOrdersOrder>();
                        bool clientRunning = Core.IsGameClientRunning();
                        if (notifyOnly && clientRunning)
                        {
                            if (!m_restartRequired.Contains(RestartType.DxRestart))
                            {
                                m_restartRequired.Add(RestartType.DxRestart);
                            }
                        }
                        else
                        {
                            if (GlobalVariables.enableD3D && clientRunning)
                            {
                                return;
                            }

                            d3d.Shutdown();

                            bool allDxInstalled = true;
                            foreach (fistrobutionOrdersOrder order in orderList)
                            {
                                if (InstallFile(order))
                                {
                                    ordersToRemove.Add(order);
                                }
                                else
                                {
                                    allDxInstalled = false;
                                }
                            }

                            while (ordersToRemove.Count > 0)
                            {
                                m_pendingInstall.Remove(ordersToRemove.First());
                                ordersToRemove.RemoveAt(0);
                            }

                            // The message appears only when a failure coincides with a running
                            // game client.
                            if (!allDxInstalled && Core.IsGameClientRunning())
                            {
                                MessageBox.Show("Error updating Recursion DirectX component. Try shutting down the game client.");
                            }

                            RecursionMain.GetCore()?.EnableOrDisableD3DOverlay(GlobalVariables.enableD3D, true);

                            if (allDxInstalled)
                            {
                                if (m_restartRequired.Contains(RestartType.DxRestart))
                                {
                                    m_restartRequired.Remove(RestartType.DxRestart);
                                }
                            }
                            else
                            {
                                if (!m_restartRequired.Contains(RestartType.ProgramRestart))
                                {
                                    m_restartRequired.Add(RestartType.ProgramRestart);
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Installs every pending component order. Any success marks a component restart. If no
            /// component installs, a program restart is marked so the updater can finish the job.
            /// </summary>
            private void InstallComponents()
            {
                lock (m_pendingLock)
                {
                    List<fistrobutionOrdersOrder> orders = new List<fistrobutionOrdersOrder>(m_pendingInstall.Where(o => o.restart == (byte)RestartType.ComponentRestart));
                    if (!orders.Any())
                        return;

                    List<fistrobutionOrdersOrder> ordersToRemove = new List<fistrobutionOrdersOrder>();

                    bool componentInstalled = false;
                    foreach (fistrobutionOrdersOrder order in orders)
                    {
                        if(InstallFile(order))
                        {
                            ordersToRemove.Add(order);
                            componentInstalled = true;
                        }
                    }

                    while(ordersToRemove.Count > 0)
                    {
                        m_pendingInstall.Remove(ordersToRemove.First());
                        ordersToRemove.RemoveAt(0);
                    }

                    if (componentInstalled)
                    {
                        if (!m_restartRequired.Contains(RestartType.ComponentRestart))
                        {
                            m_restartRequired.Add(RestartType.ComponentRestart);
                        }
                    }
                    else
                    {
                        if (!m_restartRequired.Contains(RestartType.ProgramRestart))
                        {
                            m_restartRequired.Add(RestartType.ProgramRestart);
                        }
                    }
                }
            }

            /// <summary>
            /// Only enabled plugin orders are installed. Each installed order is flagged isNew. The
            /// outcome marks a plugin restart if any installed, or a program restart if none did.
            /// </summary>
            private void InstallPlugins()
            {
                lock (m_pendingLock)
                {
                    List<fistrobutionOrdersOrder> orders = new List<fistrobutionOrdersOrder>(m_pendingInstall.Where(o => o.restart == (byte)RestartType.PluginRestart && o.IsEnabled()));
                    List<fistrobutionOrdersOrder> ordersToRemove = new List<fistrobutionOrdersOrder>();
                    if (!orders.Any())
                        return;

                    bool pluginInstalled = false;
                    foreach (fistrobutionOrdersOrder order in orders)
                    {
                        if(order.IsEnabled() && InstallFile(order))
                        {
                            ordersToRemove.Add(order);
                            pluginInstalled = true;
                            order.isNew = true;
                        }
                    }

                    while(ordersToRemove.Count > 0)
                    {
                        m_pendingInstall.Remove(ordersToRemove.First());
                        ordersToRemove.RemoveAt(0);
                    }

                    if (pluginInstalled)
                    {
                        if (!m_restartRequired.Contains(RestartType.PluginRestart))
                        {
                            m_restartRequired.Add(RestartType.PluginRestart);
                        }
                    }
                    else
                    {
                        if (!m_restartRequired.Contains(RestartType.ProgramRestart))
                        {
                            m_restartRequired.Add(RestartType.ProgramRestart);
                        }
                    }
                }
            }

            /// <summary>
            /// Installs NoRestart orders straight away. ProgramRestart orders are left pending for
            /// the external updater. If no NoRestart order installed, for example when only
            /// ProgramRestart orders were pending, a program restart is marked.
            /// </summary>
            private void InstallGeneral()
            {
                lock(m_pendingLock)
                {
                    List<fistrobutionOrdersOrder> orders = new List<fistrobutionOrdersOrder>(m_pendingInstall.Where(o => o.restart == (byte)RestartType.NoRestart || o.restart == (byte)RestartType.ProgramRestart));
                    List<fistrobutionOrdersOrder> ordersToRemove = new List<fistrobutionOrdersOrder>();
                    if (!orders.Any())
                        return;

                    bool installedNonSpecial = false;
                    foreach (fistrobutionOrdersOrder order in orders)
                    {
                        if((RestartType)order.restart != RestartType.ProgramRestart)
                        {
                            if (InstallFile(order))
                            {
                                ordersToRemove.Add(order);
                                installedNonSpecial = true;
                            }
                        }
                    }

                    while (ordersToRemove.Count > 0)
                    {
                        m_pendingInstall.Remove(ordersToRemove.First());
                        ordersToRemove.RemoveAt(0);
                    }

                    if (!installedNonSpecial)
                    {
                        if (!m_restartRequired.Contains(RestartType.ProgramRestart))
                        {
                            m_restartRequired.Add(RestartType.ProgramRestart);
                        }
                    }
                }
            }

            /// <summary>
            /// Mod orders go under the mods folder. For example, mod "42" with clientpath
            /// "\plugins\" gives MODS_PATH + "\42\plugins\", or "\Mods\42\plugins\" when fullPath
            /// is false. Other orders use clientpath under the program folder. clientpath is joined
            /// without a separator, so it must start with one.
            /// </summary>
            public static string BuildCorrectInstallDirectory(fistrobutionOrdersOrder order, bool fullPath = true)
            {
                if (order == null)
                {
                    return null;
                }

                if (order.mod != null)
                {
                    return (fullPath ? GlobalVariables.MODS_PATH : "\\Mods") + "\\" + order.mod + order.clientpath;
                }
                else if (!fullPath)
                {
                    return order.clientpath;
                }
                else
                {
                    return Application.StartupPath + order.clientpath;
                }
            }

            /// <summary>
            /// Returns null for an empty id. Otherwise the path has the same form as
            /// BuildCorrectInstallDirectory for a mod, without clientpath.
            /// </summary>
            public static string BuildCorrectModInstallDirectory(string modId, bool fullPath = true)
            {
                if (string.IsNullOrEmpty(modId))
                {
                    return null;
                }

                return (fullPath ? GlobalVariables.MODS_PATH : "\\Mods") + "\\" + modId;
            }

            /// <summary>
            /// The name is appended directly, so clientpath must end with a separator. For example,
            /// "\data\" plus "a.dll" gives the startup path + "\data\a.dll".
            /// </summary>
            public static string BuildCorrectInstallLocation(fistrobutionOrdersOrder order, bool fullPath = true)
            {
                if (order == null) 
                {
                    return null;
                }

                return BuildCorrectInstallDirectory(order, fullPath) + order.name;
            }

            /// <summary>
            /// The temp file name is the Base64 form of the relative install location, so each
            /// destination gets its own flat file in the temp folder.
            /// </summary>
            public static string BuildCorrectTempLocation(fistrobutionOrdersOrder order)
            {
                if(order == null)
                {
                    return null;
                }

                return DISTRIBUTION_TEMP_CACHE + "\\" + GlobalFunctions.Base64Encode(BuildCorrectInstallLocation(order, false));
            }

            /// <summary>
            /// Moves a downloaded file into place, or carries out a deletion. It returns false when
            /// the order targets a newer program version or any step throws, which leaves the order
            /// pending. true is returned even when there was nothing to do.
            /// </summary>
            private bool InstallFile(fistrobutionOrdersOrder order)
            {
                string install = null;
                try
                {
                    string temp = BuildCorrectTempLocation(order);

                    install = BuildCorrectInstallLocation(order);
                    // Same version that SetCriticalInfo sends to the server.
                    Version currentProgramVersion = new Version(GlobalVariables.VERSION_NUM);

                    Version updateVersion;
                    if (!Version.TryParse(order.version, out updateVersion))
                    {
                        updateVersion = new Version(0, 0, 0, 0);
                    }

                    if (currentProgramVersion.CompareTo(updateVersion) < 0)
                    {
                        return false;
                    }

                    // With neither a deletion nor a temp file present, nothing is touched and the
                    // method still returns true.
                    if (order.delete == 1 || File.Exists(temp))
                    {
                        if (order.type == "file")
                        {
                            if (File.Exists(install))
                            {
                                // The attributes are cleared first so that a read-only file can be
                                // deleted.
                                File.SetAttributes(install, FileAttributes.Normal);
                                File.Delete(install);
                            }
                        }
                        else if (order.type == "folder")
                        {
                            if (Directory.Exists(install))
                            {
                                Directory.Delete(install, true);
                            }
                        }

                        if (order.delete == 0)
                        {
                            string dir = BuildCorrectInstallDirectory(order);
                            // The directory is created only if the built directory is usable,
                            // since File.Move needs the destination folder to exist.
                            if (!string.IsNullOrEmpty(dir) && dir != "\\")
                            {
                                Directory.CreateDirectory(dir);
                            }
                            File.Move(temp, install);
                            
                        }
                        else if (order.delete == 1 && order.type == "file")
                        {
                            // A file deletion also removes any temp copy with the same encoded
                            // name.
                            File.Delete(temp);
                        }
                    }
                }
                catch (Exception e)
                {
                    GlobalLog.Log("Could not install file " + order.name + " to new location " + (install ?? order.clientpath) + " due to exception: " + e.Message);
                    return false;
                }

                return true;
            }

            #endregion

            #region Files To Update

            /// <summary>
            /// Allows one download at a time. DownloadFile queues any further orders.
            /// </summary>
            int m_maxDownloads = 1;
            readonly List<fistrobutionOrdersOrder> m_activeDownloads = new List<fistrobutionOrdersOrder>();
            readonly List<fistrobutionOrdersOrder> m_queuedDownloads = new List<fistrobutionOrdersOrder>();

            readonly object m_queuedLock = new object();
            /// <summary>
            /// Works from a copy because DownloadFile removes orders from m_queuedDownloads while
            /// this loop runs.
            /// </summary>
            private void UpdateQueue()
            {
                List<fistrobutionOrdersOrder> queued = null;
                lock (m_queuedLock)
                {
                    queued = new List<fistrobutionOrdersOrder>(m_queuedDownloads);
                }

                foreach (var item in queued)
                {
                    DownloadFile(item);
                }
            }

            /// <summary>
            /// m_distributionOrders holds the orders from the last verified config.
            /// m_pendingInstall holds the downloaded or deletion orders awaiting install. It is a
            /// BindingList so that a bound UI sees changes, and it is saved to the pending file
            /// after each change made through AddPendingInstall or VerifyPendingInstalls.
            /// </summary>
            private List<fistrobutionOrdersOrder> m_distributionOrders = new List<fistrobutionOrdersOrder>();
            private BindingList<fistrobutionOrdersOrder> m_pendingInstall = new BindingList<fistrobutionOrdersOrder>();

            /// <summary>
            /// Scrambles the text with StringC._Set using pendingStr and then writes it as Base64.
            /// LoadConfigFromDisk reverses these steps in the opposite order.
            /// </summary>
            private void SaveConfigToDisk(string path, string config)
            {
                using (StreamWriter saveStream = new StreamWriter(path))
                {
                    saveStream.Write(GlobalFunctions.Base64Encode(StringC._Set(config, pendingStr)));
                }
            }

            /// <summary>
            /// A file that cannot be read or decoded is deleted and null is returned, so the next
            /// call reports the config as missing.
            /// </summary>
            private string LoadConfigFromDisk(string path)
            {
                if (File.Exists(path))
                {
                    try
                    {
                        using (StreamReader loadStream = new StreamReader(path))
                        {
                            return StringC._Get(GlobalFunctions.Base64Decode(loadStream.ReadToEnd()), pendingStr);
                        }
                    }
                    catch (Exception)
                    {
                        GlobalLog.Log("Error loading " + path + ", deleting file.");
                        File.Delete(path);
                    }
                }

                return null;
            }

            /// <summary>
            /// Stores the orders as XML through XMLConversion, scrambled and Base64-encoded the
            /// same way as the config.
            /// </summary>
            public void SaveOrdersToDisk(string path, BindingList<fistrobutionOrdersOrder> orders)
            {
                using (StreamWriter saveStream = new StreamWriter(path))
                {
                    saveStream.Write(GlobalFunctions.Base64Encode(StringC._Set(XMLConversion.ToOldXML(orders), pendingStr)));
                }
            }

            /// <summary>
            /// A corrupt file is deleted. A missing or deleted file gives an empty list rather than
            /// null.
            /// </summary>
            public BindingList<fistrobutionOrdersOrder> LoadOrdersFromDisk(string path)
            {
                if (File.Exists(path))
                {
                    try
                    {
                        using (StreamReader loadStream = new StreamReader(path))
                        {
                            return XMLConversion.FromOldXML<BindingList<fistrobutionOrdersOrder>>(StringC._Get(GlobalFunctions.Base64Decode(loadStream.ReadToEnd()), pendingStr));
                        }
                    }
                    catch (Exception)
                    {
                        GlobalLog.Log("Error loading " + path + ", deleting file.");
                        File.Delete(path);
                    }
                }

                return new BindingList<fistrobutionOrdersOrder>();
            }

            /// <summary>
            /// Built from the current user name. A null name gives ".config".
            /// </summary>
            public string GetUserConfigFileName()
            {
                return GlobalVariables.network.distribution.GetUser().GetName() + ".config";
            }

            public string GetUserConfigFilePath()
            {
                return Application.StartupPath + "\\Settings\\" + GetUserConfigFileName();
            }

            /// <summary>
            /// Keeps a deletion order only while its target still exists. A download order is kept
            /// only while its temp file exists with the expected SHA-256. Every other order is
            /// removed and its stale temp file deleted, and the list is saved only if it changed.
            /// </summary>
            public void VerifyPendingInstalls()
            {
                lock (m_pendingLock)
                {
                    int count = m_pendingInstall.Count;
                    int i = 0;
                    while (i < m_pendingInstall.Count)
                    {
                        string temp = BuildCorrectTempLocation(m_pendingInstall[i]);
                        string install = BuildCorrectInstallLocation(m_pendingInstall[i]);

                        bool tempExists = File.Exists(temp);
                        bool installExists = m_pendingInstall[i].type == "file" ? File.Exists(install) : Directory.Exists(install);

                        // The index advances only when an entry is kept, because RemoveAt shifts
                        // the next entry into the current slot.
                        if ((m_pendingInstall[i].delete == 1 && installExists) || (tempExists && (GlobalFunctions.GetSha256FromFile(temp) == m_pendingInstall[i].sha)))
                        {
                            ++i;
                        }
                        else
                        {
                            m_pendingInstall.RemoveAt(i);
                            if (tempExists)
                            {
                                File.Delete(temp);
                            }
                        }
                    }

                    if (count != m_pendingInstall.Count)
                    {
                        SaveOrdersToDisk(DISTRIBUTION_PENDING_FILES, m_pendingInstall);
                    }
                }
            }

            readonly object m_pendingLock = new object();
            /// <summary>
            /// An order is added only if no equal order is present, and the list is saved at once.
            /// The pending file then always matches memory, for the next start and for the updater.
            /// </summary>
            private void AddPendingInstall(fistrobutionOrdersOrder order)
            {
                lock (m_pendingLock)
                {
                    if (!m_pendingInstall.Contains(order))
                    {
                        List<fistrobutionOrdersOrder> ordersToRemove = new List<fistrobutionOrdersOrder>();
                        List<fistrobutionOrdersOrder> sameOrders = new List<fistrobutionOrdersOrder>(m_pendingInstall.Where(o => o != null && o.Equals(order)));
                        ordersToRemove.AddRange(sameOrders);

                        while (ordersToRemove.Count > 0)
                        {
                            m_pendingInstall.Remove(ordersToRemove.First());
                            ordersToRemove.RemoveAt(0);
                        }

                        m_pendingInstall.Add(order);
                        SaveOrdersToDisk(DISTRIBUTION_PENDING_FILES, m_pendingInstall);
                    }
                }
            }

            readonly object m_webClientsLock = new object();
            private readonly Dictionary<WebClient, fistrobutionOrdersOrder> m_webClients = new Dictionary<WebClient, fistrobutionOrdersOrder>();

            /// <summary>
            /// Starts one download or queues it. It returns false when the order is queued, is a
            /// deletion, is already pending or is already downloading. true means the order was
            /// handled, which also covers a folder order or a file order without remotepath where
            /// nothing was fetched.
            /// </summary>
            public bool DownloadFile(fistrobutionOrdersOrder order)
            {
                // Over the download limit, or while the game runs and in-game downloads are off,
                // the order is queued for UpdateQueue or Completed to retry.
                if (m_activeDownloads.Count >= m_maxDownloads || (!GlobalVariables.allowDownloadsWhileInGame && Core.IsGameClientRunning()))
                {
                    lock (m_queuedLock)
                    {
                        if (!m_queuedDownloads.Contains(order))
                        {
                            m_queuedDownloads.Add(order);
                        }
                    }

                    return false;
                }

                // Deletion orders have nothing to fetch. RequestConfig adds them to the pending
                // list directly.
                if (order.delete == 1)
                {
                    RemoveOrderFromQueue(order);
                    return false;
                }

                bool exists = false;

                lock(m_pendingLock)
                {
                    if (m_pendingInstall.Any(o => o.Equals(order)))
                    {
                        exists = true;
                    }
                }

                if (exists)
                {
                    RemoveOrderFromQueue(order);
                    return false;
                }

                lock (m_webClientsLock)
                {
                    // Dictionary.ContainsValue uses the overridden Equals, so an equal order
                    // already being downloaded blocks a duplicate.
                    exists = m_webClients.ContainsValue(order) || m_webClients.Any(o => o.Value.Equals(order));
                }

                if(exists)
                {
                    RemoveOrderFromQueue(order);
                    return false;
                }

                string install = BuildCorrectInstallDirectory(order); 

                // Deletions skip directory creation so that a folder about to be deleted is not
                // recreated.
                if (!string.IsNullOrEmpty(install) && install != "\\" && order.delete == 0)
                {
                    Directory.CreateDirectory(install);
                }

                if (order.remotepath != null && order.type == "file")
                {
                    WebClient client = new WebClient();

                    if (!client.IsBusy)
                    {
                        client.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(this.Completed);
                        client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(this.ProgressChanged);
                        // The file goes to its encoded temp path. Completed and ProgressChanged
                        // later find the order again through this WebClient, so it is registered
                        // right after the start.
                        client.DownloadFileAsync(new Uri(order.remotepath), BuildCorrectTempLocation(order));

                        lock (m_webClientsLock)
                        {
                            m_webClients.Add(client, order);
                        }

                        lock (m_queuedLock)
                        {
                            // Moving the order from queued to active under one lock keeps the two
                            // lists consistent for the readiness checks.
                            m_activeDownloads.Add(order);
                            m_queuedDownloads.Remove(order);
                        }
                    }
                    else
                    {
                        lock (m_queuedLock)
                        {
                            if (!m_queuedDownloads.Contains(order))
                            {
                                m_queuedDownloads.Add(order);
                            }
                        }
                    }
                }
                else if(order.type == "folder")
                {
                    RemoveOrderFromQueue(order);
                }

                if(m_guiDistributionLink.IsNotNullOrDisposed())
                {
                    m_guiDistributionLink.CheckForUIUpdates();
                }

                return true;
            }

            private void RemoveOrderFromQueue(fistrobutionOrdersOrder order)
            {
                lock (m_queuedLock)
                {
                    m_queuedDownloads.Remove(order);
                }
            }

            /// <summary>
            /// Stops every transfer and empties both download lists and the client table. It also
            /// resets the completion counter and m_updateInProgress, which lets the next
            /// RequestConfig run.
            /// </summary>
            public void CancelDownloads()
            {
                lock (m_queuedLock)
                {
                    m_activeDownloads.Clear();
                    m_queuedDownloads.Clear();
                }

                lock (m_webClientsLock)
                {
                    foreach (var kvp in m_webClients)
                    {
                        kvp.Key.CancelAsync();
                        kvp.Key.Dispose();
                    }

                    m_webClients.Clear();
                }

                GUIMain main = RecursionMain.GetCore().GetMainForm();
                if(main.IsNotNullOrDisposed())
                {
                    main.HideUpdateText();
                }

                m_downloadsCompleted = 0;
                m_updateInProgress = false;
            }

            /// <summary>
            /// Deletes the temp copy and drops the order from the pending list. The pending file on
            /// disk is left as it is.
            /// </summary>
            public void DeletePendingOrder(fistrobutionOrdersOrder order)
            {
                lock(m_pendingLock)
                {
                    if (m_pendingInstall.Contains(order))
                    {
                        string temp = BuildCorrectTempLocation(order);
                        if (File.Exists(temp))
                        {
                            File.Delete(temp);
                        }

                        m_pendingInstall.Remove(order);
                    }
                }
            }

            /// <summary>
            /// Picks the orders that need work. For an existing target, a hash differing from sha,
            /// or a deletion, selects the order. A missing target selects it unless it is a
            /// deletion. With acceptAll, every file is treated as missing, so every non-deleted
            /// file is fetched again. Mods with selected orders are marked "updated".
            /// </summary>
            private List<fistrobutionOrdersOrder> GetFilesToUpdate(fistrobution configData, bool acceptAll = false)
            {
                List<fistrobutionOrdersOrder> updateFiles = new List<fistrobutionOrdersOrder>();

                if (configData != null && configData.orders != null && configData.orders.order != null)
                {
                    foreach (fistrobutionOrdersOrder item in configData.orders.order)
                    {
                        if (item.clientpath != null)
                        {
                            string fileLocation = BuildCorrectInstallLocation(item, true);

                            // An existing file is hashed only when acceptAll is off. An existing
                            // folder is always checked here.
                            if ((!acceptAll && item.type == "file" && File.Exists(fileLocation)) ||
                                (item.type == "folder" && Directory.Exists(fileLocation)))
                            {
                                // For a folder, the text "disabled" is compared with sha instead
                                // of a file hash, so an existing folder order is selected unless
                                // its sha is exactly that text or it is a deletion.
                                string currentHash = item.type == "file" ? GlobalFunctions.GetSha256FromFile(fileLocation) : "disabled";
                                if (currentHash != item.sha || item.delete == 1)
                                {
                                    updateFiles.Add(item);
                                    if (!string.IsNullOrEmpty(item.mod))
                                    {
                                        if(m_recentlyUpdatedMods.ContainsKey(item.mod))
                                        {
                                            m_recentlyUpdatedMods[item.mod] = "updated";
                                        }
                                        else
                                        {
                                            m_recentlyUpdatedMods.Add(item.mod, "updated");
                                        }
                                    }
                                }
                            }
                            else if (item.delete == 0)
                            {
                                updateFiles.Add(item);
                                // Unlike the branch above, a mod already marked "new" keeps that
                                // mark here.
                                if (!string.IsNullOrEmpty(item.mod) && !m_recentlyUpdatedMods.ContainsKey(item.mod))
                                {
                                    m_recentlyUpdatedMods.Add(item.mod, "updated");
                                }
                            }
                        }
                    }
                }

                return updateFiles;
            }

            /// <summary>
            /// Lists plugin files that already exist with a matching hash and are not deletions.
            /// </summary>
            private List<fistrobutionOrdersOrder> GetPlugins(fistrobution configData)
            {
                List<fistrobutionOrdersOrder> plugins = new List<fistrobutionOrdersOrder>();

                if (configData != null && configData.orders != null && configData.orders.order != null)
                {
                    foreach (fistrobutionOrdersOrder item in configData.orders.order)
                    {
                        if (item.clientpath != null)
                        {
                            string fileLocation = BuildCorrectInstallLocation(item, true);

                            if (item.restart == (byte)RestartType.PluginRestart && item.type == "file" && File.Exists(fileLocation))
                            {
                                string currentHash = (item.type == "file" ? GlobalFunctions.GetSha256FromFile(fileLocation) : "disabled");
                                if (currentHash == item.sha && item.delete == 0)
                                {
                                    plugins.Add(item);
                                }
                            }
                        }
                    }
                }

                return plugins;
            }

            bool m_reverifyingConfig = false;

            /// <summary>
            /// Requests the config only when no program update, check or download cycle is running
            /// and more than minimumAutoUpdateTime milliseconds have passed since the last request.
            /// It also shows a tray notice when the install is waiting on a program restart.
            /// </summary>
            public async void ManagedUpdateCheck()
            {
                var timeDiff = DateTime.Now.Subtract(lastUpdateCheck);
                if (!GlobalVariables.isProgramUpdating && !GlobalVariables.isUpdateCheckInProgress && !m_updateInProgress && timeDiff.TotalMilliseconds > GlobalVariables.minimumAutoUpdateTime)
                {
                    await RequestConfig(GlobalVariables.betaParticipate);
                }

                TrayIcon tray = RecursionMain.GetCore()?.GetTrayIcon();
                if (tray != null)
                {
                    if(GlobalVariables.network.distribution.ProgramRestartRequired() && GlobalVariables.network.distribution.ReadyToInstall())
                    {
                        // 90000 ms limits the notice to once every 90 seconds.
                        if (DateTime.Now.Subtract(lastNotifyCheck).TotalMilliseconds > 90000)
                        {
                            lastNotifyCheck = DateTime.Now;
                            tray.DisplayUpdateNotification();
                        }
                    }
                }
            }

            /// <summary>
            /// Takes the first &lt;orders&gt;…&lt;/orders&gt; span, tags included, and returns its
            /// SHA-256. Without the Singleline option "." does not match newlines, so the orders
            /// element must be on one line of the text. null means no match was found.
            /// </summary>
            private static string GetOrdersHash(string rawXml)
            {
                System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex("<orders>(.*?)</orders>");
                System.Text.RegularExpressions.Match match = reg.Match(rawXml);
                if (match.Success)
                {
                    return GlobalFunctions.GetSha256(match.ToString());
                }
                return null;
            }

            /// <summary>
            /// A non-integrity failure first runs the core's update check. Every failure is then
            /// reported with the endianness and any extra data. After an integrity failure that is
            /// not already being reverified, an update is marked required and the config is
            /// requested again. The reverify flag is set only when no program restart is owed, and
            /// it is cleared again if that request fails.
            /// </summary>
            private async void HandleConfigFailure(DistributionConfigReturnCode code, string configXml, bool isConfigIntegrityFailure = false, string additionalData = null)
            {
                string baseMsg = "Config integrity failure";
                if (!isConfigIntegrityFailure)
                {
                    await RecursionMain.GetCore().UpdateCheck(false, false, false, UpdateChecker.UpdateType.Any, false);
                    baseMsg = "Fistrobution failure";
                }

                string error = code + " | Additional Info: " + (BitConverter.IsLittleEndian ? "Little Endian." : "Big Endian.");
                if (additionalData != null)
                {
                    error += "\n | " + additionalData;
                }

                Exception e = new Exception(error);
                ErrorHandling.HandleException(new Exception(baseMsg, e), configXml, true);

                if (isConfigIntegrityFailure && !m_reverifyingConfig)
                {
                    m_updateRequired = true;
                    if (!ProgramRestartRequired())
                    {
                        m_reverifyingConfig = true;
                    }

                    if (await RequestConfig(GlobalVariables.betaParticipate) != DistributionConfigReturnCode.Success)
                    {
                        m_reverifyingConfig = false;
                    }
                }
            }

            /// <summary>
            /// Starts as ConfigMissing so that FinishDownloads' post-success branch stays inactive
            /// until a RequestConfig has succeeded.
            /// </summary>
            DistributionConfigReturnCode m_lastConfigReturnCode = DistributionConfigReturnCode.ConfigMissing;

            /// <summary>
            /// Checks the parsed config in order: the success attribute, then that the meta user
            /// name matches the current user, then that the orders span can be found and hashed,
            /// then that the signature verifies. Each failure clears m_updateInProgress and returns
            /// its own code. Permissions are applied only after every check has passed.
            /// </summary>
            private DistributionConfigReturnCode VerifyConfig(fistrobution distributionXml, string plainText)
            {
                
                DistributionConfigReturnCode returnCode = DistributionConfigReturnCode.Success;


                if (!distributionXml.success)
                {
                    m_updateInProgress = false;
                    returnCode = DistributionConfigReturnCode.FailureGeneral;
                    return returnCode;
                }

                if (distributionXml.orders.meta.username != GlobalVariables.network.distribution.GetUser().GetName())
                {
                    m_updateInProgress = false;
                    returnCode = DistributionConfigReturnCode.UserMismatch;
                    return returnCode;
                }

                string orderHash = GetOrdersHash(plainText);
                if (orderHash == null)
                {
                    m_updateInProgress = false;
                    returnCode = DistributionConfigReturnCode.FailureNoHash;
                    return returnCode;
                }

                // This is a static setting, so it changes key storage for every
                // RSACryptoServiceProvider the process creates later.
                System.Security.Cryptography.RSACryptoServiceProvider.UseMachineKeyStore = true;
                System.Security.Cryptography.RSACryptoServiceProvider SignKey = new System.Security.Cryptography.RSACryptoServiceProvider();
                SignKey.ImportParameters(m_rsaKeyInfo);

                System.Security.Cryptography.RSAPKCS1SignatureDeformatter Deformatter = new System.Security.Cryptography.RSAPKCS1SignatureDeformatter(SignKey);

                // PKCS#1 verification over the SHA-256 of the orders span. The hex hash text is
                // turned into raw bytes before the check.
                Deformatter.SetHashAlgorithm("SHA256");

                byte[] byteHash = GlobalFunctions.HexStringToByteArray(orderHash);

                byte[] Signature = Convert.FromBase64String(distributionXml.worf);
                // On big-endian machines the signature bytes are reversed before verification.
                // HandleConfigFailure also records the endianness.
                if (!BitConverter.IsLittleEndian)
                {
                    Array.Reverse(Signature);
                }


                if (!Deformatter.VerifySignature(byteHash, Signature))
                {
                    m_updateInProgress = false;
                    returnCode = DistributionConfigReturnCode.FailureBadRSA;
                    return returnCode;
                }

                m_user.SetPermissions(distributionXml.orders.acl);
                RecursionMain.GetCore().UpdateFromPermissions();
                return returnCode;
            }

            /// <summary>
            /// Re-checks the config saved on disk by the last successful RequestConfig, without
            /// contacting the server. Any non-deleted file that GetFilesToUpdate still selects
            /// counts as an integrity failure. Every non-success result is passed to
            /// HandleConfigFailure as an integrity failure.
            /// </summary>
            public DistributionConfigReturnCode LoadAndVerifyUserConfig()
            {
                DistributionConfigReturnCode returnCode = DistributionConfigReturnCode.Success;
                
                string plainText = LoadConfigFromDisk(GetUserConfigFilePath());
                string errorFiles = "";
                if (plainText != null)
                {
                    
                    fistrobution distributionXml = XMLConversion.FromOldXML<fistrobution>(plainText);
                    returnCode = VerifyConfig(distributionXml, plainText);
                    if (returnCode == DistributionConfigReturnCode.Success)
                    {
                        // m_distributionOrders is replaced only from a config that passed verification.
                        m_distributionOrders = new List<fistrobutionOrdersOrder>(distributionXml.orders.order);

                        var filesToUpdate = GetFilesToUpdate(distributionXml);
                        var filesToVerify = filesToUpdate.Where(o => o.type == "file" && o.delete == 0);
                        if (filesToVerify.Any())
                        {
                            int index = 0;
                            foreach (var order in filesToVerify)
                            {
                                // The names are joined with ", " and the last one ends with a
                                // space. For example, "a.dll, b.dll ".
                                errorFiles += order.name + (++index < filesToVerify.Count() ? ", " : " ");
                            }

                            returnCode = DistributionConfigReturnCode.FileIntegrityFailed;
                        }
                    }
                }
                else if(!RecursionMain.LastVersionLessThan("0.10.1.0"))
                {
                    returnCode = DistributionConfigReturnCode.ConfigMissing;
                }

                if (returnCode != DistributionConfigReturnCode.Success)
                {
                   
                    HandleConfigFailure(returnCode, "Config not sent.", true, errorFiles);
                }

                return returnCode;
            }

            /// <summary>
            /// Initialized to the start time, so the first automatic check waits at least
            /// minimumAutoUpdateTime after the program starts.
            /// </summary>
            private DateTime lastUpdateCheck = DateTime.Now;

            private DateTime lastNotifyCheck = DateTime.Now;

            /// <summary>
            /// True from the start of RequestConfig until it fails, finds nothing to download, or
            /// CancelDownloads runs. While it is true, further config requests return Aborted.
            /// </summary>
            bool m_updateInProgress = false;

            /// <summary>
            /// Fetches the signed order list as plain text and verifies it. It then replaces the
            /// current orders, puts deletions straight into the pending list and starts downloads
            /// for changed files, and finally saves the raw text as the user's config.
            /// updateMsiOnFailure decides whether failures are passed to HandleConfigFailure.
            /// fullInstall makes every file be fetched again. The final code is always stored in
            /// m_lastConfigReturnCode.
            /// </summary>
            public async Task<DistributionConfigReturnCode> RequestConfig(bool beta = false, bool fullInstall = false, bool updateMsiOnFailure = true)
            {
                lock (m_queuedLock)
                {
                    if (m_updateInProgress)
                    {
                        m_checkForInstalls = true; //Have it check to see if an install can be initiated. The caller may call this first just to see where they should go from there.
                        return DistributionConfigReturnCode.Aborted;
                    }

                    m_updateInProgress = true;
                }

                DistributionConfigReturnCode returnCode = DistributionConfigReturnCode.Success;
                try
                {

                    const string DISTRIBUTION_CONFIG_REQUEST = "?p=fistrobution";

                    ClearTotalOrderInfo();
                    lastUpdateCheck = DateTime.Now;

                    NetworkMessage msg = GlobalVariables.network.CreateNetworkMessage();

                    string message = DISTRIBUTION_CONFIG_REQUEST;

                    if (beta)
                    {
                        message += "&v=beta";
                    }

                    // Plain-text mode is used because the reply is XML. plainText keeps the exact
                    // bytes that GetOrdersHash must hash.
                    responseJson resp = await GlobalVariables.network.ServerPostJSON(msg, message, false, 0, 30, true);
                    if (resp == null || resp.plainText == null)
                    {
                        m_updateInProgress = false;
                        returnCode = DistributionConfigReturnCode.FailureGeneral;

                        if (updateMsiOnFailure)
                        {
                            HandleConfigFailure(returnCode, (resp != null ? resp.plainText : null));
                        }

                        return returnCode;
                    }

                    fistrobution distributionXml = XMLConversion.FromOldXML<fistrobution>(resp.plainText);
                    returnCode = VerifyConfig(distributionXml, resp.plainText);
                    if (returnCode != DistributionConfigReturnCode.Success)
                    {
                        if (updateMsiOnFailure)
                        {
                            HandleConfigFailure(returnCode, resp.plainText);
                        }
                        return returnCode;
                    }

                    // The current orders are replaced only after verification, so a bad reply
                    // leaves the previous list in place.
                    m_distributionOrders = new List<fistrobutionOrdersOrder>(distributionXml.orders.order);

                    List<fistrobutionOrdersOrder> files = GetFilesToUpdate(distributionXml, fullInstall);
                    IEnumerable<fistrobutionOrdersOrder> filesToDownload = files.Where(o => o.type == "file");

                    fistrobutionOrdersOrder[] filesToDownloadArray = filesToDownload as fistrobutionOrdersOrder[] ?? filesToDownload.ToArray();
                    GUIMain mainMenu = RecursionMain.GetCore().GetMainForm();
                    if (filesToDownloadArray.Any())
                    {
                        if (mainMenu.IsNotNullOrDisposed())
                        {
                            mainMenu.ShowUpdateText(IsUpdateRequired() ? "Update required..." : "Downloading updates...");
                        }
                    }
                    else
                    {
                        // With nothing to download, the request cycle ends here. When files are
                        // downloaded, m_updateInProgress stays set until CancelDownloads.
                        m_updateInProgress = false;
                        m_updateRequired = false;
                    }

                    if (files.Count > 0)
                    {
                        // Example: files A (1000 bytes, already pending), B (3000 bytes) and a
                        // deletion C give a total of 4000 and 1000 downloaded, so progress starts
                        // at 25.
                        long totalSize = files.Where(order => order.delete == 0).Sum(order => order.size);
                        long totalDownloaded = 0;

                        lock (m_pendingLock)
                        {
                            totalDownloaded = m_pendingInstall.Where(order => files.Any(o => o.Equals(order) && order.delete == 0)).Sum(order => order.size);
                        }

                        // Deletions go to the pending list directly, because DownloadFile has
                        // nothing to fetch for them.
                        foreach (fistrobutionOrdersOrder item in files.Where(o => o.delete == 1))
                        {
                            AddPendingInstall(item);
                        }

                        SetTotalOrderInfo(totalDownloaded, totalSize);

                        foreach (fistrobutionOrdersOrder item in files.Where(o => o.delete == 0))
                        {
                            DownloadFile(item);
                        }
                    }

                    // The exact signed text is saved so that LoadAndVerifyUserConfig can check it
                    // again later.
                    SaveConfigToDisk(GetUserConfigFilePath(), resp.plainText);
                    if (ReadyToVerify() || ReadyToInstall())
                    {
                        m_checkForInstalls = true;
                    }
                    RefreshLinkedMenus(mainMenu);

                    return returnCode;
                }
                catch (Exception ex)
                {
                    try
                    {
                        ErrorHandling.HandleException(ex);
                        m_updateInProgress = false;
                        returnCode = DistributionConfigReturnCode.FailureException;

                        if (updateMsiOnFailure)
                        {
                            HandleConfigFailure(returnCode, "True exception, no config data.");
                        }

                        GUIMain main = RecursionMain.GetCore().GetMainForm();
                        if (main.IsNotNullOrDisposed())
                        {
                            main.HideUpdateText();
                        }
                    }
                    catch (Exception) { }
                }
                finally
                {
                    // Runs on every path, including the early returns and the exception path.
                    m_lastConfigReturnCode = returnCode;
                }

                return returnCode;
            }

            /// <summary>
            /// Refreshes whichever distribution and mod manager views are linked and alive. The
            /// main menu's mod view is refreshed through TSExecuteMethod, and the main form is
            /// looked up when none is given.
            /// </summary>
            public void RefreshLinkedMenus(GUIMain mainForm = null)
            {
                if (m_guiDistributionLink.IsNotNullOrDisposed())
                {
                    m_guiDistributionLink.CheckForUIUpdates();
                }

                if (m_guiModManagerLink.IsNotNullOrDisposed())
                {
                    m_guiModManagerLink.VisualRefreshMods();
                }

                GUIMain main = mainForm ?? RecursionMain.GetCore().GetMainForm();

                if (main.IsNotNullOrDisposed())
                {
                    GUIMainMenu mainMenu = main.GetMainMenu();
                    if (mainMenu.IsNotNullOrDisposed())
                    {
                        mainMenu.TSExecuteMethod(new MethodInvoker(() =>
                        {
                            mainMenu.VisualRefreshMods();
                        }));
                    }
                }
            }

            #endregion

            #region Planned For Removal

            /// <summary>
            /// Names are sent exactly as written, through ToString, in the modify URL. ConfigureMod
            /// checks only add and del against the mod's added state.
            /// </summary>
            public enum ModActions
            {
                add,
                del,
                addbeta,
                delbeta,
                enablemod,
                disablemod
            }

            public enum DistributionConfigReturnCode
            {
                Success = 0,
                FailureBadRSA,
                FailureGeneral,
                FailureNoHash,
                FailureException,
                UserMismatch,
                ConfigMissing,
                FileIntegrityFailed,
                Aborted,
            }

            /// <summary>
            /// Values start at 1 and match the restart byte of an order. An order whose restart is
            /// 0 matches no category, so no Install method picks it up and it stays pending.
            /// </summary>
            public enum RestartType
            {
                NoRestart = 1,
                ComponentRestart,
                DxRestart,
                ProgramRestart,
                PluginRestart
            }

            public sealed class User
            {
                /// <summary>
                /// Values match the numbers in the config's acl elements, which SetPermissions
                /// casts directly.
                /// </summary>
                public enum Permission
                {
                    Admin   = 1,
                    Moderator = 2,
                    Developer = 100,
                    PluginDeveloper = 200,
                    AlphaTester = 1000
                }

                private string m_name { get; set; }

                public void SetName(string name)
                {
                    m_name = name;
                }

                public string GetName()
                {
                    return m_name;
                }

                readonly List<Permission> m_permissions = new List<Permission>();

                /// <summary>
                /// Replaces the whole set and skips duplicates. A null array leaves the user with
                /// no permissions. Numbers with no named member are still stored as cast values.
                /// </summary>
                public void SetPermissions(params ushort[] values)
                {
                    m_permissions.Clear();
                    if (values != null)
                    {
                        foreach (ushort value in values)
                        {
                            if (!m_permissions.Contains((Permission)value))
                            {
                                m_permissions.Add((Permission)value);
                            }
                        }
                    }
                }

                public bool HasPermission(Permission p)
                {
                    return m_permissions.Contains(p);
                }

                public List<Permission> GetPermissions()
                {
                    return new List<Permission>(m_permissions);
                }

                public void ClearInfo()
                {
                    m_permissions.Clear();
                    m_name = null;
                }

                /// <summary>
                /// True for either developer permission.
                /// </summary>
                public bool HasLocalFileAccess()
                {
                    return HasPermission(Permission.Developer) || HasPermission(Permission.PluginDeveloper);
                }
            }

            /// <summary>
            /// Root of the order-list XML. success is checked first by VerifyConfig, and worf holds
            /// the Base64 signature over the hash of the orders span.
            /// </summary>
            [System.SerializableAttribute()]
            [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
            [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
            [System.ComponentModel.DesignerCategoryAttribute("code")]
            public class fistrobution
            {

                private fistrobutionOrders ordersField;

                private string picardField;

                private bool successField;

                private string worfField;

                public fistrobutionOrders orders
                {
                    get
                    {
                        return this.ordersField;
                    }
                    set
                    {
                        this.ordersField = value;
                    }
                }

                [System.Xml.Serialization.XmlAttributeAttribute()]
                public string picard
                {
                    get
                    {
                        return this.picardField;
                    }
                    set
                    {
                        this.picardField = value;
                    }
                }

                [System.Xml.Serialization.XmlAttributeAttribute()]
                public bool success
                {
                    get
                    {
                        return this.successField;
                    }
                    set
                    {
                        this.successField = value;
                    }
                }

                [System.Xml.Serialization.XmlAttributeAttribute()]
                public string worf
                {
                    get
                    {
                        return this.worfField;
                    }
                    set
                    {
                        this.worfField = value;
                    }
                }
            }

            /// <summary>
            /// acl carries the user's permission numbers, and each order element is one file or
            /// folder instruction.
            /// </summary>
            [System.SerializableAttribute()]
            [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
            [System.ComponentModel.DesignerCategoryAttribute("code")]
            public class fistrobutionOrders
            {

                private fistrobutionOrdersMeta metaField;

                private ushort[] aclField;

                private fistrobutionOrdersOrder[] orderField;

                public fistrobutionOrdersMeta meta
                {
                    get
                    {
                        return this.metaField;
                    }
                    set
                    {
                        this.metaField = value;
                    }
                }

                [System.Xml.Serialization.XmlElementAttribute("acl")]
                public ushort[] acl
                {
                    get
                    {
                        return this.aclField;
                    }
                    set
                    {
                        this.aclField = value;
                    }
                }

                [System.Xml.Serialization.XmlElementAttribute("order")]
                public fistrobutionOrdersOrder[] order
                {
                    get
                    {
                        return this.orderField;
                    }
                    set
                    {
                        this.orderField = value;
                    }
                }
            }

            /// <summary>
            /// username must equal the current user's name for the config to be accepted.
            /// </summary>
            [System.SerializableAttribute()]
            [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
            [System.ComponentModel.DesignerCategoryAttribute("code")]
            public class fistrobutionOrdersMeta
            {

                private string dateField;

                private string usernameField;

                [System.Xml.Serialization.XmlAttributeAttribute()]
                public string date
                {
                    get
                    {
                        return this.dateField;
                    }
                    set
                    {
                        this.dateField = value;
                    }
                }

                [System.Xml.Serialization.XmlAttributeAttribute()]
                public string username
                {
                    get
                    {
                        return this.usernameField;
                    }
                    set
                    {
                        this.usernameField = value;
                    }
                }
            }

            /// <summary>
            /// One file or folder instruction. The XML attributes come from the server. The ignored
            /// properties track download progress for the UI, and Equals identifies duplicate
            /// orders across lists.
            /// </summary>
            [System.SerializableAttribute()]
            [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
            [System.ComponentModel.DesignerCategoryAttribute("code")]
            public class fistrobutionOrdersOrder : System.ComponentModel.INotifyPropertyChanged
            {
                public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
                [System.Xml.Serialization.XmlIgnore()]
                public System.Threading.SynchronizationContext context = System.Threading.SynchronizationContext.Current;
                private int m_progress;
                private long m_sizeDownloaded;
                private string m_formattedSize;

                [System.Xml.Serialization.XmlAttributeAttribute()]
                public string sha
                {
                    get;
                    set;
                }

                [System.Xml.Serialization.XmlAttributeAttribute()]
                public string clientpath
                {
                    get;
                    set;
                }

                [System.Xml.Serialization.XmlAttributeAttribute()]
                public byte delete
                {
                    get;
                    set;
                }

                [System.Xml.Serialization.XmlAttributeAttribute()]
                public string meta
                {
                    get;
                    set;
                }

                [System.Xml.Serialization.XmlAttributeAttribute()]
                public string name
                {
                    get;
                    set;
                }

                [System.Xml.Serialization.XmlAttributeAttribute()]
                public string remotepath
                {
                    get;
                    set;
                }

                [System.Xml.Serialization.XmlAttributeAttribute()]
                public byte restart
                {
                    get;
                    set;
                }

                [System.Xml.Serialization.XmlIgnoreAttribute()]
                public bool restartSpecified
                {
                    get;
                    set;
                }

                [System.Xml.Serialization.XmlAttributeAttribute()]
                public long size
                {
                    get;
                    set;
                }

                [System.Xml.Serialization.XmlIgnoreAttribute()]
                public bool sizeSpecified
                {
                    get;
                    set;
                }

                [System.Xml.Serialization.XmlAttributeAttribute()]
                public string type
                {
                    get;
                    set;
                }

                [System.Xml.Serialization.XmlAttributeAttribute()]
                public string version
                {
                    get;
                    set;
                }

                [System.Xml.Serialization.XmlAttributeAttribute()]
                public string mod
                {
                    get;
                    set;
                }

                [System.Xml.Serialization.XmlAttributeAttribute()]
                public string enabled
                {
                    get;
                    set;
                }

                [System.Xml.Serialization.XmlAttributeAttribute()]
                public string autoload
                {
                    get;
                    set;
                }

                [System.Xml.Serialization.XmlAttributeAttribute()]
                public string manload
                {
                    get;
                    set;
                }

                [System.Xml.Serialization.XmlAttributeAttribute()]
                public string filedep
                {
                    get;
                    set;
                }

                [System.Xml.Serialization.XmlAttributeAttribute()]
                public string moddep
                {
                    get;
                    set;
                }

                /// <summary>
                /// Only the exact text "1" counts as enabled. The same rule applies to CanAutoLoad
                /// and CanManualLoad.
                /// </summary>
                public bool IsEnabled()
                {
                    return enabled == "1";
                }

                public bool CanAutoLoad()
                {
                    return autoload == "1";
                }

                public bool CanManualLoad()
                {
                    return manload == "1";
                }
                
                [System.Xml.Serialization.XmlIgnoreAttribute()]
                public bool isNew
                {
                    get;
                    set;
                }
                

                [System.Xml.Serialization.XmlIgnoreAttribute()]
                public long lastSizeDownloaded { get; set; }

                /// <summary>
                /// Clamps values to 0 to 100 and raises the change event through the captured
                /// context. Errors raised by handlers are passed to ErrorHandling rather than back
                /// to the download callback.
                /// </summary>
                [System.Xml.Serialization.XmlIgnoreAttribute()]
                public int progress
                {
                    get
                    {
                        return m_progress;
                    }

                    set
                    {
                        try
                        {
                            if (value < 0)
                            {
                                m_progress = 0;
                            }
                            else if (value > 100)
                            {
                                m_progress = 100;
                            }
                            else
                            {
                                m_progress = value;
                            }

                            if (PropertyChanged != null && context != null)
                            {
                                // Send blocks until the handler has run on the captured context,
                                // so download callbacks wait for the UI.
                                context.Send(delegate
                                {
                                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("progress"));
                                }, null);
                            }
                        }
                        catch(Exception e)
                        {
                            ErrorHandling.HandleException(e);
                        }
                    }
                }

                [System.Xml.Serialization.XmlIgnoreAttribute()]
                public long sizeDownloaded
                {
                    get
                    {
                        return m_sizeDownloaded;
                    }

                    set
                    {
                        try
                        {
                            m_sizeDownloaded = value;

                            // The text is rebuilt on every update using the current culture. For
                            // example, 1234567 of 2000000 becomes "1,234,567 / 2,000,000" with a
                            // comma group separator. The change event names formattedSize, not
                            // sizeDownloaded.
                            m_formattedSize = m_sizeDownloaded.ToString("N0") + " / " + this.size.ToString("N0");
                            if (PropertyChanged != null && context != null)
                            {
                                context.Send(delegate
                                {
                                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("formattedSize"));
                                }, null);
                            }
                        }
                        catch (Exception e)
                        {
                            ErrorHandling.HandleException(e);
                        }
                    }
                }

                [System.Xml.Serialization.XmlIgnoreAttribute()]
                public string formattedSize
                {
                    get
                    {
                        return m_formattedSize;
                    }
                    set
                    {
                        m_formattedSize = value;
                    }
                }

                public bool complete { get; set; }

                /// <summary>
                /// Two orders are equal when mod, sha, name, remotepath, delete and meta all match.
                /// Progress and size are ignored, so a fresh order from a new config matches one
                /// already pending or downloading.
                /// </summary>
                public override bool Equals(object obj)
                {
                    if (obj == null || this.GetType() != obj.GetType())
                    {
                        return false;
                    }

                    fistrobutionOrdersOrder b = (fistrobutionOrdersOrder)obj;
                    return (b.mod == this.mod && b.sha == this.sha && b.name == this.name && b.remotepath == this.remotepath && b.delete == this.delete && b.meta == this.meta);
                }
            }

            #endregion
        }
    }
}
