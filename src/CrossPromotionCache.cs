/*
 * Keeps downloaded promotion videos in the app's persistent data folder with a JSON index of URL,
 * timestamp and extension. Init loads the index and deletes entries older than the expiry.
 * CacheVideo either refreshes an existing entry or starts a download coroutine hosted on the
 * manager singleton. GetCachedVideo returns a local path only when both the index entry and the
 * file exist. Files are named from the MD5 of the URL plus the stored extension, so the index is
 * needed to rebuild a path.
 */
using Core;
using Core.Utils;
using Evrario;
using LanneVik;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Used to keep a history of videos on disk.
/// This allows the app to avoid downloading them each time
/// </summary>
public class CrossPromotionCache
{
    /// <summary>
    /// Serialized with JsonUtility; the timestamp is in epoch seconds, set on download and
    /// refreshed by CacheVideo.
    /// </summary>
    [Serializable]
    struct CPCacheData
    {
        public string URL;
        public long timeStamp;
        public string format;
    }

    [Serializable]
    class CPCacheList
    {
        public List<CPCacheData> items = new List<CPCacheData>();
    }

    /// <summary>
    /// Lower bound on expiry: 3 days is 259200 seconds.
    /// </summary>
    const long MIN_EXPIRE_TIME_SECONDS = 259200L; //3 day expire
    const string LIST_PATH = "/crossPromoCachedList";
    const string VIDEO_PATH = "/crossPromoCachedVideo";

    long m_expireTimeSeconds;
    /// <summary>
    /// In-memory index, written to LIST_PATH after each change.
    /// </summary>
    List<CPCacheData> m_knowUrls = new List<CPCacheData>();
    /// <summary>
    /// URLs with a download in progress, so the same URL is not fetched twice at once.
    /// </summary>
    List<string> m_downloadingVideos = new List<string>();

    /// <summary>
    /// CleanOutDates reads game settings, so the settings manager must be available before Init.
    /// </summary>
    public void Init()
    {
        LoadListFromDisk();
        CleanOutDates();
    }

    void CleanOutDates()
    {
        CalculateExpireTime();
        bool save = false;
        // Runs backwards so a removal does not shift entries still to be visited.
        for (int i = m_knowUrls.Count - 1; i >= 0; i--)
        {
            CPCacheData data = m_knowUrls[i];
            long currentTime = Core.Utils.Date.GetEpochTimeSeconds();
            double timeDelta = currentTime - data.timeStamp;
            // Example: a setting of 86400000 ms gives 86400 s, raised to 259200; a file cached
            // four days ago (345600 s) is removed.
            if (timeDelta > m_expireTimeSeconds)
            {
                // The file is deleted before the entry is removed, because DeleteFromDisk finds
                // the path through the index.
                DeleteFromDisk(data.URL);
                m_knowUrls.Remove(data);
                save = true;
            }
        }

        if (save)
        {
            SaveListToDisk();
        }
    }

    void CalculateExpireTime()
    {
        GameSettings gameSettings = MonoSingleton<GameSettingsManager>.Instance.GetGameSettings();
        GameSettings.CrossPromotionSettings cpSettings = gameSettings.crossPromotionSettings;
        // The setting is in milliseconds.
        m_expireTimeSeconds = cpSettings.videoCacheExpireTime / 1000L;

        if (m_expireTimeSeconds < MIN_EXPIRE_TIME_SECONDS)
        {
            m_expireTimeSeconds = MIN_EXPIRE_TIME_SECONDS;
        }
    }

    public void CacheVideo(string url)
    {
        if (string.IsNullOrEmpty(url) == false
            && IsVideoCached(url, true) == false)
        {
            // The extension is the text after the last dot, e.g. "clip.mp4" gives "mp4".
            string[] splitArray = url.Split(char.Parse("."));
            string extension = splitArray[splitArray.Length - 1];
     
            // This class is not a component, so the download runs on the manager's coroutine.
            MonoSingleton<CrossPromotionManager>.Instance.StartCoroutine(DownloadVideo(url, extension));
        }
    }

    IEnumerator DownloadVideo(string url, string format)
    {
        if (m_downloadingVideos.Contains(url) == false)
        {
            m_downloadingVideos.Add(url);

            WWW www = new WWW(url);
            while (www.isDone == false)
            {
                yield return null;
            }

            // Only successful downloads are written; a failed write is swallowed and leaves the
            // URL unindexed, so a later CacheVideo tries again.
            if (string.IsNullOrEmpty(www.error))
            {
                string path = ComposeVideoPath(url, format);

                try
                {
                    File.WriteAllBytes(path, www.bytes);

                    CPCacheData data;
                    data.timeStamp = Core.Utils.Date.GetEpochTimeSeconds();
                    data.URL = url;
                    data.format = format;

                    m_knowUrls.Add(data);
                    SaveListToDisk();
                }
                catch (Exception)
                {
                }
            }
            // Runs after both success and error, so a failed URL can be requested again.
            www.Dispose();
            m_downloadingVideos.Remove(url);
        }
    }

    public string GetCachedVideo(string url)
    {
        // Returns null for an unknown URL or a missing file.
        if (IsVideoCached(url))
        {
            string path = GetVideoPath(url);
            if (File.Exists(path))
            {
                return path;
            }
        }
        return null;
    }

    bool IsVideoCached(string url, bool updateTimeStamp = false)
    {
        //iterate over list to find url
        for (int i = 0; i < m_knowUrls.Count; i++)
        {
            CPCacheData data = m_knowUrls[i];
            if (data.URL == url)
            {
                //check video exists
                string path = GetVideoPath(url);
                if (File.Exists(path))
                {
                    //update timestamp
                    if (updateTimeStamp)
                    {
                        data.timeStamp = Core.Utils.Date.GetEpochTimeSeconds();
                        m_knowUrls[i] = data;
                        SaveListToDisk();
                    }
                    return true;
                }
                else
                {
                    // An entry whose file is missing is dropped from the index and the index is
                    // saved.
                    RemoveUrlFromCachedList(url);
                }
            }
        }

        return false;
    }

    string GetVideoPath(string url)
    {
        for (int i = 0; i < m_knowUrls.Count; i++)
        {
            CPCacheData data = m_knowUrls[i];
            if (data.URL == url)
            {
                return ComposeVideoPath(data.URL, data.format);
            }
        }
        return null;
    }

    string ComposeVideoPath(string url, string format)
    {
        string md5 = url.CalculateMD5Hash();
        // Example: persistentDataPath + "/crossPromoCachedVideo" + hash + ".mp4"; the prefix and
        // the hash join without a separator, so the file sits directly in the persistent data
        // folder.
        string path = Application.persistentDataPath + VIDEO_PATH + md5 + "."+format;
        return path;
    }

    void RemoveUrlFromCachedList(string url)
    {
        for (int i = 0; i < m_knowUrls.Count; i++)
        {
            CPCacheData data = m_knowUrls[i];
            if (data.URL == url)
            {
                m_knowUrls.Remove(data);
            }
        }
        SaveListToDisk();
    }
    #region SERIALIZATION
    void DeleteFromDisk(string url)
    {
        //check url cached
        if (IsVideoCached(url))
        {
            //get path
            string path = GetVideoPath(url);
            //check file exists
            if (File.Exists(path))
            {
                //delete file
                File.Delete(path);
            }
        }
    }

    void LoadListFromDisk()
    {
        string destination = Application.persistentDataPath + LIST_PATH;
        // A missing or unparsable file leaves the index empty.
        if (File.Exists(destination))
        {
            try
            {
                CPCacheList list = JsonUtility.FromJson<CPCacheList>(File.ReadAllText(destination));
                if (list != null && list.items != null)
                {
                    m_knowUrls = list.items;
                }
            }
            catch (Exception)
            {
            }
        }
    }

    void SaveListToDisk()
    {
        CPCacheList list = new CPCacheList();
        list.items = m_knowUrls;
        // Rewrites the whole index on every call.
        File.WriteAllText(Application.persistentDataPath + LIST_PATH, JsonUtility.ToJson(list));
    }
    #endregion
}
