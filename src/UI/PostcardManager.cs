/*
 * Downloads and shows server-configured postcards at named points in the game. Init asks a
 * PostcardServer for the list. The success callback turns each hit into a request with a full
 * bundle URL, a location and a time window, then restores which URLs were already shown from saved
 * data. TryToShowMessage displays the first matching request inside its window and prefetches the
 * rest. Download callbacks clear the pending flag, and a displayed postcard is marked shown and
 * saved. Closing a postcard deletes its bundle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Evrario;
using LanneVik;
using UnityEngine;
using Core.Utils;
using Core.AssetDownload;

namespace UI
{
    public class PostcardManager : MonoSingleton<PostcardManager>, PostcardServer.IDelegate
    {
        /// <summary>
        /// Server location strings are matched against these names through ToString, so renaming a
        /// member changes which server values map to it.
        /// </summary>
        public enum Location
        {
            NONE        = 0, 
            BOOT        = 1,
            RESET       = 2,
            AFTER_PLAY  = 3,
            BEFORE_PLAY = 4,
            ANY         = 5     // Fired on any of the above events
        }

        /// <summary>
        /// One postcard entry keyed by its bundle URL. alreadyShown persists through SaveState and
        /// LoadState, while fetchPending only blocks a second download while one is in flight.
        /// </summary>
        class PostcardRequest
        {
            private String m_assetBundleURL;
            private long   m_showTime;
            private long   m_expiryTime;
            private bool   m_alreadyShown;
            private Location m_location;
            private bool   m_fetchPending;
            private Transform m_requestedParent;

            public String assetBundleURL { get { return m_assetBundleURL; } }
            public long showTime { get { return m_showTime; } }
            public long expiryTime { get { return m_expiryTime; } }
            public Location location { get { return m_location; } }
            public bool alreadyShown { get { return m_alreadyShown; } set { m_alreadyShown = value; } }
            public Transform requestedParent { get { return m_requestedParent; } set { m_requestedParent = value; } }
            public bool fetchPending { get { return m_fetchPending; } set { m_fetchPending = value; } }

            public PostcardRequest(String url, long showTime, long expiryTime, Location location)
            {
                m_assetBundleURL = url;
                m_showTime = showTime;
                m_expiryTime = expiryTime;
                m_location = location;
                m_alreadyShown = false;
                m_fetchPending = false;
            }
        }

        const String POSTCARD_ASSET_NAME = "Main";
        const String POSTCARD_ASSET_TYPE = "DEFAULT";
        const float  FETCH_TIMEOUT = 0.5f;

        private const string S3_URL = "https://s3-eu-west-1.amazonaws.com/ellavio-dev/";

        List<PostcardRequest> m_requestList = new List<PostcardRequest>();

        protected override void Init()
        {
            FetchPostcardsData();
        }

        /// <summary>
        /// Linear search with exact string comparison. URLs are unique because AddPostcardRequest
        /// skips duplicates, so the first match is the only one.
        /// </summary>
        private PostcardRequest GetRequestByURL(String url)
        {
            for (int i=0; i<m_requestList.Count; i++)
            {
                PostcardRequest postcard = m_requestList[i];
                if (String.Compare(postcard.assetBundleURL, url) == 0)
                {
                    return postcard;
                }
            }

            return null;
        }

        public void TryToShowMessage(Location location, Transform parent)
        {
            // Counts only requests whose fetch starts in this call, so the first eligible one gets
            // the display callback and parent even if earlier entries were skipped as shown or
            // pending.
            int showCount = 0;

            for (int i=0; i<m_requestList.Count; i++)
            {
                PostcardRequest postcard = m_requestList[i];

                if (!postcard.alreadyShown && !postcard.fetchPending)
                {
                    // Only continue if this post card hasn't already been shown
                    if (postcard.location == Location.ANY || postcard.location == location)
                    {
                        long now = Date.GetEpochTimeMills();
                        // Both bounds are strict: with showTime 1000 and expiryTime 2000, a now of
                        // 1000 or 2000 shows nothing.
                        if (now > postcard.showTime && now < postcard.expiryTime)
                        {
                            // We have a request waiting, and it's in the correct time window, go for it
                            // The first postcard will be shown, all other postcards will be pre-fetched if not already done
                            postcard.fetchPending = true;
                            if (showCount == 0)
                            {
                                // Only need parent for the postcard to display, no need to supply for a prefetch
                                postcard.requestedParent = parent;
                                // fetchPending, set just above, keeps later calls from requesting
                                // the same bundle until a success or failure callback clears it.
                                AssetDownloadManager.Instance.FetchAsset(postcard.assetBundleURL, POSTCARD_ASSET_TYPE, FETCH_TIMEOUT, POSTCARD_ASSET_NAME, LoadAssetSuccessDisplay, LoadFailure, 1);
                            }
                            else
                            {
                                // Prefetched postcards are not marked shown, so they stay eligible
                                // for display on a later matching call.
                                AssetDownloadManager.Instance.FetchAsset(postcard.assetBundleURL, POSTCARD_ASSET_TYPE, FETCH_TIMEOUT, POSTCARD_ASSET_NAME, LoadAssetSuccessDoNothing, LoadFailure, 1);
                            }
                            showCount++;
                        }
                    }
                }
            }
        }

        private void LoadAssetSuccessDisplay(String url, UnityEngine.Object asset)
        {
            GameObject postcardObject = (GameObject)asset;

            // only use this file once, so mark it off here
            ClearRequestPending(url);

            // The pending flag is already cleared, so a null asset leaves the request unshown and
            // eligible on the next call.
            if (postcardObject != null)
            {
                // Send a request to show this post card
                PostcardRequest request = GetRequestByURL(url);
                if (request != null)
                {
                    // requestedParent is the parent given to the TryToShowMessage call that
                    // started this download.
                    ShowPostcard(url, postcardObject, request.requestedParent);
                    request.alreadyShown = true;

                    // Saving right after marking keeps the shown flag even if the game closes
                    // before the postcard is dismissed.
                    SaveState();
                }
            }

        }

        private void LoadAssetSuccessDoNothing(String url, UnityEngine.Object asset)
        {
            ClearRequestPending(url);
        }

        private void LoadFailure(String url)
        {
            // A failed download only clears the pending flag, so the postcard is tried again on
            // the next matching call while its window lasts.
            ClearRequestPending(url);
        }

        private void ClearRequestPending(String url)
        {
            PostcardRequest postcardRequest = GetRequestByURL(url);
            if (postcardRequest != null)
            {
                postcardRequest.fetchPending = false;
            }
        }

        private void ShowPostcard(String url, GameObject postcardObject, Transform parent)
        {
            GameObject postcardInstance = Instantiate(postcardObject, parent: parent);

            // The prefab must carry a Postcard component. Its close callback is wired here so that
            // closing it deletes the bundle.
            Postcard postcard = postcardInstance.GetComponent<Postcard>();
            postcard.Init(url, PostcardClosed);
        }

        private void PostcardClosed(String url, String buttonID)
        {
            AssetDownloadManager.Instance.DeleteAssetBundle(url, 1);
        }

        private void SaveState()
        {
            Hashtable hashTable = new Hashtable();

            // Create a hash log of the already seen postcards and their values
            for (int i=0; i<m_requestList.Count; i++)
            {
                // Writes every current request, shown or not, so saved URLs that are no longer
                // served drop out on the next save. Add would throw on a repeated key, which the
                // duplicate check in AddPostcardRequest prevents.
                hashTable.Add(m_requestList[i].assetBundleURL, m_requestList[i].alreadyShown);
            }

            string json = JSON.JsonEncode(hashTable);
            SaveDataManager.SetString("already_seen", json);
        }

        private void LoadState()
        {
            String json = SaveDataManager.GetString("already_seen", null);
            // A missing key yields null and leaves all flags false.
            if (json != null)
            {
                Hashtable hashTable = JSON.JsonDecode(json) as Hashtable;

                // Go through our values stored and set the already seen flag
                foreach (System.Collections.DictionaryEntry entry in hashTable)
                {
                    // Saved URLs with no current request are ignored, so this must run after the
                    // list is filled, as GetPostcardsSuccess does.
                    PostcardRequest request = GetRequestByURL((String)entry.Key);
                    if (request != null)
                    {
                        request.alreadyShown = (bool)entry.Value;
                    }
                }
            }
        }

        public void FetchPostcardsData()
        {
            // Results arrive later through the delegate methods below, not as a return value.
            PostcardServer pcServer = new PostcardServer(this);
            pcServer.GetPostcards();
        }

        private void AddPostcardRequest(LanneVik.PostcardData data)
        {
            // Duplicates are checked on the full URL, after the base URL is prefixed.
            String url = FullPath(data.unityAssetBundleURL);

            // Make sure we haven't got a double up
            for (int i=0; i<m_requestList.Count; i++)
            {
                if (String.Compare(m_requestList[i].assetBundleURL, url) == 0)
                {
                    // Already exists
                    return;
                }
            }

            // Comparison is exact and case-sensitive. Any other value, including NONE, ANY or a
            // null location, falls through to ANY.
            Location locationConverted = Location.NONE;
            if (String.Compare(data.location, Location.BEFORE_PLAY.ToString()) == 0)
            {
                locationConverted = Location.BEFORE_PLAY;
            }
            else if (String.Compare(data.location, Location.AFTER_PLAY.ToString()) == 0)
            {
                locationConverted = Location.AFTER_PLAY;
            }
            else if (String.Compare(data.location, Location.BOOT.ToString()) == 0)
            {
                locationConverted = Location.BOOT;
            }
            else if (String.Compare(data.location, Location.RESET.ToString()) == 0)
            {
                locationConverted = Location.RESET;
            }
            else
            {
                locationConverted = Location.ANY;
            }

            // Stored unchanged and compared with Date.GetEpochTimeMills in TryToShowMessage, so
            // the server values must use the same clock units.
            long startTime = data.periodStart;
            long endTime = data.periodEnd;
            PostcardRequest newRequest = new PostcardRequest( url, startTime, endTime, locationConverted);

            m_requestList.Add(newRequest);
        }

        private String FullPath(String fileName)
        {
            // S3_URL names an outside host: a setting points the bundles at this machine instead.
            return PostcardServer.GetBundleBaseURL() + fileName;
        }

        #region IPostcardServer DELEGATE

        public void GetPostcardsSuccess(ResponseObjectHandler objHandler)
        {
            // Requests are added in the server's hit order, which decides which eligible postcard
            // TryToShowMessage displays first.
            String[] hitOrder = objHandler.GetOrder();

            for (int i = 0; i < hitOrder.Length; i++)
            {
                PostcardData data = objHandler.GetHit<PostcardData>(hitOrder[i]);

                AddPostcardRequest(data);
            }

            LoadState();
        }

        public void GetPostcardsFail(Hashtable error)
        {
        }

        #endregion
    }
}
