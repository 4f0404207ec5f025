using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Core.Utils;
using UnityEngine;

namespace Evrario
{
    /// <summary>
    /// The Evrario server client. Request classes queue their requests here; each is sent over HTTP
    /// through the engine's WWW to the base URL of the server setting, and its answer handed to the
    /// success callback as a ResponseObjectHandler. Answers of GET requests are kept (on disk when the
    /// request asks for it) and handed to the cache callback the next time the same request is queued.
    /// Failed requests marked for retry are kept on disk and sent again once a player is signed in.
    /// </summary>
    public class Server : MonoSingleton<Server>
    {
        #region constants...

        /// <summary>
        /// The setting that points the client at the game server; it must point at this machine.
        /// </summary>
        public const string SERVER_URL_SETTING = "GAME_SERVER_URL";
        public const string GAME_ID_SETTING = "GAME_ID";
        public const string ENVIRONMENT_SETTING = "GAME_SERVER_ENVIRONMENT";

        private const string DEFAULT_SERVER_URL = "http://127.0.0.1:5081/";
        private const string DEFAULT_GAME_ID = "sample-game";
        private const string ENVIRONMENT_LIVE = "live";

        private const string AUTH_PLAYER_PREFS_KEY = "evrario_auth_player_id";
        private const string CACHE_FOLDER = "EvrarioCache";
        private const string RETRY_FILE = "retry_requests.json";

        public const int ERROR_NO_CONNECTION = 0;
        public const int ERROR_TIMEOUT = 408;
        public const int ERROR_BAD_ANSWER = 500;
        #endregion

        #region private classes...

        private class QueuedRequest
        {
            public Request request;
            public QueueCallbacks callbacks;
            public long cacheTimeOut;
            public int timeOut;
            public string cacheKey;
            public CacheEntry kept;
        }

        private class CacheEntry
        {
            public long time;
            public Hashtable answer;
            public bool toDisk;
            public bool changed;
        }
        #endregion

        #region fields...

        private AuthDetails m_authDetails = new AuthDetails();
        private string m_baseURL;
        private string m_environment;

        private List<QueuedRequest> m_queue = new List<QueuedRequest>();
        // Requests on the wire, in the order they were sent.
        private List<QueuedRequest> m_onTheWire = new List<QueuedRequest>();
        private Dictionary<string, CacheEntry> m_cache = new Dictionary<string, CacheEntry>();
        private List<Hashtable> m_retryRequests = new List<Hashtable>();
        #endregion

        #region properties...

        public AuthDetails AuthDetails
        {
            get { return m_authDetails; }
        }

        public string BaseURL
        {
            get { return m_baseURL; }
        }
        #endregion

        #region MonoBehaviour...

        protected override void Init()
        {
            m_baseURL = Environment.GetEnvironmentVariable(SERVER_URL_SETTING);
            if (string.IsNullOrEmpty(m_baseURL))
            {
                m_baseURL = DEFAULT_SERVER_URL;
            }
            if (!m_baseURL.EndsWith("/"))
            {
                m_baseURL += "/";
            }

            m_environment = Environment.GetEnvironmentVariable(ENVIRONMENT_SETTING);

            // The player id is the one the sign-in handed out on an earlier run, if any.
            m_authDetails.authPlayerId = PlayerPrefs.GetString(AUTH_PLAYER_PREFS_KEY, string.Empty);
            m_authDetails.authGameId = Environment.GetEnvironmentVariable(GAME_ID_SETTING);
            if (string.IsNullOrEmpty(m_authDetails.authGameId))
            {
                m_authDetails.authGameId = DEFAULT_GAME_ID;
            }

            LoadRetryRequests();
            QueueRetryRequests();
        }

        protected override void Update()
        {
            base.Update();

            if (m_queue.Count > 0)
            {
                SendQueued();
            }
        }

        private void OnApplicationQuit()
        {
            WriteOutCache(true);
            SaveRetryRequests();
        }
        #endregion

        #region public methods...

        /// <summary>
        /// Milliseconds this device's clock is ahead of UTC.
        /// </summary>
        public long GetUTCOffset()
        {
            return (long)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMilliseconds;
        }

        public bool IsCurrentEnvironmentLive()
        {
            return m_environment == ENVIRONMENT_LIVE;
        }

        /// <summary>
        /// Keeps the player id the sign-in handed out; requests made from now on go to the server.
        /// </summary>
        public void SetAuthDetails(string authPlayerId)
        {
            m_authDetails.authPlayerId = authPlayerId;

            PlayerPrefs.SetString(AUTH_PLAYER_PREFS_KEY, m_authDetails.authPlayerId);
            PlayerPrefs.Save();

            QueueRetryRequests();
        }

        public void QueueRequest(Request request, string groupId, Action<Hashtable> errorCallback, Action<ResponseObjectHandler> successCallback, Action<ResponseObjectHandler> cacheCallback, long cacheTimeOut = 0, Action<ProgressDetail> progressCallback = null, int timeOut = -1)
        {
            QueueCallbacks callbacks = new QueueCallbacks()
            {
                error = errorCallback,
                finished = successCallback,
                cache = cacheCallback,
                progress = progressCallback,
                group = groupId
            };

            QueuedRequest queuedRequest = new QueuedRequest()
            {
                request = request,
                callbacks = callbacks,
                cacheTimeOut = cacheTimeOut,
                timeOut = timeOut
            };

            request.requestHash = CalculateRequestHash(request);
            queuedRequest.cacheKey = GetCacheKey(request);
            queuedRequest.kept = GetCacheEntry(queuedRequest.cacheKey, request.cacheToDisk);

            // A kept answer is handed over at once, so a caller has it before the server answers.
            if (queuedRequest.kept != null && callbacks.cache != null)
            {
                callbacks.cache(new ResponseObjectHandler(queuedRequest.kept.answer));
            }

            m_queue.Add(queuedRequest);
        }

        /// <summary>
        /// Sends every queued request now instead of at the next frame, keeps the requests waiting
        /// for a retry and writes the changed answers of the cache to disk. Called as the app goes to
        /// the background.
        /// </summary>
        public void FlushQueue()
        {
            SendQueued();
            SaveRetryRequests();
            WriteOutCache(true);
        }

        /// <summary>
        /// Writes the kept answers of requests marked cacheToDisk; with onlyChanged, only those that
        /// changed since the last write.
        /// </summary>
        public void WriteOutCache(bool onlyChanged)
        {
            foreach (KeyValuePair<string, CacheEntry> pair in m_cache)
            {
                CacheEntry entry = pair.Value;

                if (!entry.toDisk || (onlyChanged && !entry.changed))
                {
                    continue;
                }

                Hashtable table = new Hashtable();
                table.Add("time", entry.time);
                table.Add("answer", entry.answer);

                string path = GetCachePath(pair.Key);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, JSON.JsonEncode(table));
                entry.changed = false;
            }
        }
        #endregion

        #region sending...

        private void SendQueued()
        {
            List<QueuedRequest> queued = new List<QueuedRequest>(m_queue);
            m_queue.Clear();

            foreach (QueuedRequest queuedRequest in queued)
            {
                StartCoroutine(ProcessRequest(queuedRequest));
            }
        }

        private IEnumerator ProcessRequest(QueuedRequest queuedRequest)
        {
            Request request = queuedRequest.request;
            QueueCallbacks callbacks = queuedRequest.callbacks;
            CacheEntry kept = queuedRequest.kept;

            if (request.onlyUseCache)
            {
                // Without a signed-in player nothing reaches the server; a request marked for retry
                // waits on disk until one signs in.
                if (request.retryRequestFromDisk)
                {
                    AddRetryRequest(request);
                }
                else if (kept == null)
                {
                    Finish(queuedRequest, QueueStatus.ERROR);
                    CallError(callbacks, ERROR_NO_CONNECTION, "No signed-in player and no cached answer for " + request.endpoint);
                }
                yield break;
            }

            if (kept != null && queuedRequest.cacheTimeOut > 0 && Date.GetEpochTimeMills() - kept.time < queuedRequest.cacheTimeOut)
            {
                Finish(queuedRequest, QueueStatus.FINISHED);
                yield break;
            }

            byte[] body = Encoding.UTF8.GetBytes(JSON.JsonEncode(RequestToHashtable(request)));
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("Content-Type", "application/json");
            headers.Add("X-HTTP-Method-Override", request.method);
            headers.Add("X-Player-Id", m_authDetails.authPlayerId ?? string.Empty);

            // A write goes on the wire only once an earlier request to the same URL has come back, so
            // writes reach the server in the order they were made.
            string url = GetRequestURL(request);
            while (request.method != "GET" && m_onTheWire.Exists(q => GetRequestURL(q.request) == url))
            {
                yield return null;
            }

            WWW www = new WWW(url, body, headers);
            m_onTheWire.Add(queuedRequest);

            float startTime = Time.realtimeSinceStartup;
            while (!www.isDone)
            {
                if (queuedRequest.timeOut > 0 && (Time.realtimeSinceStartup - startTime) * 1000f > queuedRequest.timeOut)
                {
                    Finish(queuedRequest, QueueStatus.TIMEOUT);
                    HandleFailure(request, callbacks, ERROR_TIMEOUT, "Request timed out: " + request.endpoint, true);
                    yield break;
                }

                yield return null;
            }

            // Answers are handed on in the order the requests were sent (the bank before the
            // currencies that read it).
            while (m_onTheWire[0] != queuedRequest)
            {
                yield return null;
            }

            string text = null;
            try
            {
                text = www.text;
            }
            catch (Exception)
            {
                text = null;
            }

            Hashtable answer = string.IsNullOrEmpty(text) ? null : JSON.JsonDecode(text) as Hashtable;
            Hashtable answerError = answer != null ? answer["error"] as Hashtable : null;

            if (!string.IsNullOrEmpty(www.error) || answerError != null)
            {
                int code = GetErrorCode(www, answerError);
                string message = answerError != null && answerError["message"] != null ? answerError["message"].ToString() : www.error;

                Finish(queuedRequest, QueueStatus.ERROR);
                // Only a request that never got an answer is tried again; the server's refusal stands.
                HandleFailure(request, callbacks, code, message, code == ERROR_NO_CONNECTION);
                yield break;
            }

            if (answer == null)
            {
                Finish(queuedRequest, QueueStatus.ERROR);
                HandleFailure(request, callbacks, ERROR_BAD_ANSWER, "The server's answer is not JSON: " + request.endpoint, false);
                yield break;
            }

            if (request.method == "GET")
            {
                KeepAnswer(queuedRequest.cacheKey, answer, request.cacheToDisk);
            }

            Finish(queuedRequest, QueueStatus.FINISHED);

            if (callbacks.finished != null)
            {
                callbacks.finished(new ResponseObjectHandler(answer));
            }
        }

        private void Finish(QueuedRequest queuedRequest, QueueStatus status)
        {
            m_onTheWire.Remove(queuedRequest);

            if (queuedRequest.callbacks.progress != null)
            {
                queuedRequest.callbacks.progress(new ProgressDetail() { status = status.ToString(), completion = 1f });
            }
        }

        private void HandleFailure(Request request, QueueCallbacks callbacks, int code, string message, bool canRetry)
        {
            if (canRetry && request.retryRequestFromDisk)
            {
                AddRetryRequest(request);
            }

            CallError(callbacks, code, message);
        }

        private void CallError(QueueCallbacks callbacks, int code, string message)
        {
            if (callbacks.error != null)
            {
                Hashtable error = new Hashtable();
                error.Add("code", code);
                error.Add("message", message);
                callbacks.error(error);
            }
        }

        private int GetErrorCode(WWW www, Hashtable answerError)
        {
            if (answerError != null && answerError["code"] != null)
            {
                return Convert.ToInt32(answerError["code"]);
            }

            // "HTTP/1.1 404 Not Found" in the status header, or "404 Not Found" as the error.
            string status = null;
            if (www.responseHeaders != null && www.responseHeaders.ContainsKey("STATUS"))
            {
                status = www.responseHeaders["STATUS"];
            }

            int code;
            if (TryReadStatusCode(status, out code) || TryReadStatusCode(www.error, out code))
            {
                return code;
            }

            return ERROR_NO_CONNECTION;
        }

        private static bool TryReadStatusCode(string text, out int code)
        {
            code = 0;
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }

            foreach (string part in text.Split(' '))
            {
                if (part.Length == 3 && int.TryParse(part, out code) && code >= 100)
                {
                    return true;
                }
            }

            code = 0;
            return false;
        }

        private string GetRequestURL(Request request)
        {
            string url = m_baseURL + (request.endpoint ?? string.Empty).TrimStart('/');

            if (!string.IsNullOrEmpty(request.action))
            {
                url += "/" + Uri.EscapeDataString(request.action);
            }

            return url;
        }
        #endregion

        #region request (de)serialising...

        private static Hashtable RequestToHashtable(Request request)
        {
            Hashtable table = new Hashtable();
            table.Add("endpoint", request.endpoint);
            table.Add("method", request.method);
            table.Add("action", request.action);
            table.Add("uriObject", request.uriObject);
            table.Add("requestHash", request.requestHash);
            table.Add("utcOffset", request.utcOffset);
            table.Add("requestData", request.requestData.GenerateHashTable());
            return table;
        }

        private static Request RequestFromHashtable(Hashtable table)
        {
            // Only the serialised fields come back; the other options take their defaults.
            Request request = new Request();
            request.endpoint = table["endpoint"] as string;
            request.method = table["method"] as string;
            request.action = table["action"] as string;
            request.uriObject = table["uriObject"] as string;
            request.utcOffset = Convert.ToInt64(table["utcOffset"]);
            request.requestData.FromHashtable(table["requestData"] as Hashtable);
            // It came from the retry list, so it stays there until the server has it.
            request.retryRequestFromDisk = true;
            return request;
        }

        private static string CalculateRequestHash(Request request)
        {
            // The time a request was made does not make it another request. Keys are sorted, since a
            // Hashtable's order differs from one run to the next.
            string key = request.endpoint + "|" + request.method + "|" + request.action + "|" + JSON.JsonEncode(Sorted(request.requestData.args));
            return key.CalculateMD5Hash();
        }

        private static object Sorted(object value)
        {
            if (value is IDictionary)
            {
                SortedDictionary<string, object> sorted = new SortedDictionary<string, object>(StringComparer.Ordinal);
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    sorted[entry.Key.ToString()] = Sorted(entry.Value);
                }
                return sorted;
            }

            if (value is IList)
            {
                ArrayList list = new ArrayList();
                foreach (object item in (IList)value)
                {
                    list.Add(Sorted(item));
                }
                return list;
            }

            return value;
        }
        #endregion

        #region cache...

        private static string GetCacheKey(Request request)
        {
            // A request naming the objects it fetches is kept under those ids.
            if (request.cacheObjectIDs != null && request.cacheObjectIDs.Length > 0)
            {
                return (request.endpoint ?? string.Empty).Trim('/') + "_" + string.Join("_", request.cacheObjectIDs);
            }

            return request.requestHash;
        }

        private string GetCachePath(string cacheKey)
        {
            string fileName = cacheKey;
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                fileName = fileName.Replace(c, '_');
            }
            return Path.Combine(Application.persistentDataPath, CACHE_FOLDER, fileName + ".json");
        }

        private CacheEntry GetCacheEntry(string cacheKey, bool fromDisk)
        {
            CacheEntry entry;
            if (m_cache.TryGetValue(cacheKey, out entry))
            {
                return entry;
            }

            if (!fromDisk)
            {
                return null;
            }

            string path = GetCachePath(cacheKey);
            if (!File.Exists(path))
            {
                return null;
            }

            Hashtable table = JSON.JsonDecode(File.ReadAllText(path)) as Hashtable;
            if (table == null || !(table["answer"] is Hashtable))
            {
                return null;
            }

            entry = new CacheEntry()
            {
                time = Convert.ToInt64(table["time"]),
                answer = (Hashtable)table["answer"],
                toDisk = true
            };
            m_cache[cacheKey] = entry;
            return entry;
        }

        private void KeepAnswer(string cacheKey, Hashtable answer, bool toDisk)
        {
            m_cache[cacheKey] = new CacheEntry()
            {
                time = Date.GetEpochTimeMills(),
                answer = answer,
                toDisk = toDisk,
                changed = toDisk
            };
        }
        #endregion

        #region retry from disk...

        private void AddRetryRequest(Request request)
        {
            m_retryRequests.Add(RequestToHashtable(request));
            SaveRetryRequests();
        }

        private string GetRetryPath()
        {
            return Path.Combine(Application.persistentDataPath, CACHE_FOLDER, RETRY_FILE);
        }

        private void SaveRetryRequests()
        {
            string path = GetRetryPath();

            if (m_retryRequests.Count == 0)
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                return;
            }

            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JSON.JsonEncode(m_retryRequests));
        }

        private void LoadRetryRequests()
        {
            m_retryRequests.Clear();

            string path = GetRetryPath();
            if (!File.Exists(path))
            {
                return;
            }

            ArrayList list = JSON.JsonDecode(File.ReadAllText(path)) as ArrayList;
            if (list == null)
            {
                return;
            }

            foreach (object item in list)
            {
                if (item is Hashtable)
                {
                    m_retryRequests.Add((Hashtable)item);
                }
            }
        }

        /// <summary>
        /// Queues the requests kept for a retry again, once a player is signed in.
        /// </summary>
        private void QueueRetryRequests()
        {
            if (string.IsNullOrEmpty(m_authDetails.authPlayerId) || m_retryRequests.Count == 0)
            {
                return;
            }

            List<Hashtable> retries = new List<Hashtable>(m_retryRequests);
            m_retryRequests.Clear();
            SaveRetryRequests();

            foreach (Hashtable table in retries)
            {
                Request request = RequestFromHashtable(table);
                QueueRequest(request, string.Empty, null, null, null);
            }
        }
        #endregion
    }
}
