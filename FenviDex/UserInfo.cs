/*
 * Message classes that share NetworkMessage's s, gid and version fields. UserInfo adds login
 * fields, and NetworkErrorMessage adds exception text, a username and a player id.
 */
using System;

namespace FenviDex
{
    #region NetworkMessages
    public class UserInfo : NetworkMessage
    {
        public string login;
        public string password;
        public string q;
        public int save;
    }

    public class NetworkErrorMessage : NetworkMessage
    {
        public string error;
        public string innerexception;
        public string stacktrace;
        public string username;
        public long playerID;
    }

    public class NetworkMessage
    {
        public string s;
        public Guid gid;
        public string version;
    }
    #endregion
}
