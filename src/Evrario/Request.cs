/*
 * Describes one server call: an endpoint, a method defaulting to GET, a RequestData payload and
 * cache options. Fields marked NonSerialized are cache and control settings kept out of
 * serialization. The constructor fills the UTC offset and the cache-only flag from the Server
 * singleton. RequestData converts its args, time and uri to a Hashtable and back, and GetJson
 * encodes that table.
 */
using System;
using System.Collections;
using Core.Utils;

namespace Evrario
{
    [Serializable]
    public class Request
    {
        #region fields...

        public string endpoint;
        public string method = "GET";
        public RequestData requestData = new RequestData();
        public string uriObject;
        public string action;

        public string requestHash;

        public long utcOffset;

        [NonSerialized]
        public bool requireCacheDependencies = true;

        //for un auth requests, eg forgot pw
        [NonSerialized]
        public Hashtable unAuthPayload;

        //these are object ids we want to upload or download
        [NonSerialized]
        public string[] cacheObjectIDs;

        [NonSerialized]
        public CacheSearchCriteria hitCacheSearch;

        [NonSerialized]
        public CacheSearchCriteria[] helperCacheSearch;

        [NonSerialized]
        public bool cacheToDisk;

        [NonSerialized]
        public bool doHeadRequest;

        [NonSerialized]
        public long cachedTimestamp;

        [NonSerialized]
        public bool retryRequestFromDisk;

        [NonSerialized]
        public bool onlyUseCache;

        [NonSerialized]
        public bool ignoreFrozenRequestsFlag;

        #endregion

        public Request()
        {
            utcOffset = MonoSingleton<Server>.Instance.GetUTCOffset();
            // With a null or empty player id, the request is limited to the cache.
            onlyUseCache = string.IsNullOrEmpty(MonoSingleton<Server>.Instance.AuthDetails.authPlayerId);
        }
    }

    [Serializable]
    public class RequestData
    {
        #region fields...

        public Hashtable args = new Hashtable();
        /// <summary>
        /// Stamped with the current epoch milliseconds when the object is created.
        /// </summary>
        public long time = Date.GetEpochTimeMills();
        public string uri;
        #endregion

        public Hashtable GenerateHashTable()
        {
            Hashtable ht = new Hashtable();
            ht.Add("args", args);
            ht.Add("time", time);
            ht.Add("uri", uri);
            return ht;
        }

        public void FromHashtable(Hashtable table)
        {
            // Expects the keys GenerateHashTable writes; args becomes null if the value is not a
            // Hashtable, and the time cast throws unless the value is a boxed long.
            args = table["args"] as Hashtable;
            time = (long)table["time"];
            uri = (string)table["uri"];
        }

        public string GetJson()
        {
            return JSON.JsonEncode(GenerateHashTable());
        }
    }
}
