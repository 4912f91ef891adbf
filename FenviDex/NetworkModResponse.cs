/*
 * Data shapes for a server reply listing mods and games by string key, plus a token.
 * modPropsJson's helpers turn its raw flags into state checks. In those checks, added means
 * installed, and enabled is tested against 1 and 0.
 */
using System.Collections.Generic;
namespace FenviDex
{

    public class gamePropsJson
    {
        public string name { get; set; }
        public string description { get; set; }
    }

    public class modPropsJson
    {

        public Dictionary<string, bool> gameid { get; set; }
        public string description { get; set; }
        public string avatar { get; set; }
        public string screenshot { get; set; }
        public string id { get; set; }
        public bool added { get; set; }
        /// <summary>
        /// Only 0 and 1 are tested. Any other value, such as 2, makes ModIsEnabled, CanModBeEnabled
        /// and CanModBeDisabled all return false.
        /// </summary>
        public int enabled { get; set; }
        public string delurl { get; set; }
        public string type { get; set; }
        public string created { get; set; }
        public string title { get; set; }
        public string author { get; set; }
        public dynamic acl { get; set; }
        public string addurl { get; set; }
        public string active { get; set; }
        public string updated { get; set; }
        /// <summary>
        /// Beta is a string, and ModIsBeta matches only the exact text "1", so "true" or "01"
        /// counts as not beta.
        /// </summary>
        public string beta { get; set; }

	    public bool ModIsEnabled()
	    {
            return added && enabled == 1;
	    }

		public bool ModIsInstalled()
		{
			return added;
		}

	    public bool CanModBeEnabled()
	    {
            if (!added)
                return false;
	        return enabled == 0;
	    }

		public bool ModIsBeta()
		{
			return beta == "1";
		}

	    public bool CanModBeDisabled()
	    {
            if (!added)
                return false;
            return enabled == 1;
	    }

		/// <summary>
		/// Only keys mapped to true are returned, so {"a":true,"b":false} yields ["a"]. A null
		/// gameid yields an empty list rather than null.
		/// </summary>
		public List<string> GetSupportedGameIds()
		{
			var ids = new List<string>();
			if (gameid != null)
			{
				foreach (var kv in gameid)
					if (kv.Value) ids.Add(kv.Key);
			}
			return ids;
		}
    }

    public class NetworkModResponse : responseJson
    {
        public Dictionary<string, modPropsJson> mods { get; set; }
        public Dictionary<string, gamePropsJson> games { get; set; }
        public string token { get; set; }
    }
}
