using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace FenviDex
{
    
    /// <summary>
    /// Common reply fields. Any JSON property with no matching member lands in fields through
    /// JsonExtensionData, so subclasses such as NetworkModResponse keep unknown data.
    /// </summary>
    public class responseJson
    {
        public bool success;

        public string error;

        public string title;
        public string s;
        public string access;
        public string md5;
        public string clientid;
        public string user;
        public string plainText;
        public string url;

        /// <summary>
        /// Catch-All for any unkown fields and contains their data for processing
        /// </summary>
        [JsonExtensionData]
        public IDictionary<string, JToken> fields;
    }
    
}
