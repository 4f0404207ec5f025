/*
 * Saves and loads per-player game data, either in named buckets or in a single legacy store.
 * Saving and loading a bucket use the "player-game-multi-storage" endpoint with the bucket name as
 * the request action; the legacy load and clear use "player-game_storage" with no action. Each
 * public method builds a Request, lets its options write the arguments, and queues it on the
 * shared Server without a cache callback.
 */
using System;
using System.Collections;
using UnityEngine;
using Core.Utils;
using Evrario;
using LanneVik;

namespace SysaLia
{
    public class GameStorage
    {
        /// <summary>
        /// Key of the single entry ClearLegacyPlayerGameStorage sends, with the value true, as its
        /// stored data.
        /// </summary>
        public const string LECACY_DATA_CLEARED = "LECACY_DATA_CLEARED";

        public class StorageSaveOptions : BaseOptions
        {
            private Hashtable m_storeData;
            private string m_bucketName;

            /// <summary>
            /// The data table is held by reference and sent under "stored_data"; the bucket name is
            /// not an argument but becomes the request action.
            /// </summary>
            public StorageSaveOptions(Hashtable data, string bucketName)
            {
                m_storeData = data;
                m_bucketName = bucketName;
            }

            public string GetBucketName()
            {
                return m_bucketName;
            }

            public override void UpdateArgs(Hashtable args)
            {
                base.UpdateArgs(args);
                // Hashtable.Add throws on a duplicate key, so the same args table must not be
                // filled twice.
                args.Add("stored_data", m_storeData);
            }

        }

        /// <summary>
        /// A null or empty bucket name is passed through as the action without any check.
        /// </summary>
        public static void SavePlayerGameStorage(StorageSaveOptions requestOptions, Action<Hashtable> errorCallback, Action<ResponseObjectHandler> successCallback)
        {
            Request requestObject = new Request()
            {
                method = "PUT",
                endpoint = "player-game-multi-storage",
                action = requestOptions.GetBucketName(),
                ignoreFrozenRequestsFlag = true
            };

            requestOptions.UpdateArgs(requestObject.requestData.args);

            MonoSingleton<Server>.Instance.QueueRequest(requestObject, requestOptions.requestGroupId, errorCallback, successCallback, null, requestOptions.cacheTimeOut, null, -1);
        }

        public static void ClearLegacyPlayerGameStorage(Action<Hashtable> errorCallback, Action<ResponseObjectHandler> successCallback)
        {
            var storedData = new Hashtable();
            storedData.Add(LECACY_DATA_CLEARED, true);

            // The bucket name is null because this request sets no action, so the name is never
            // read.
            StorageSaveOptions requestOptions = new StorageSaveOptions(storedData, null);

            Request requestObject = new Request()
            {
                method = "PUT",
                endpoint = "player-game_storage",
                ignoreFrozenRequestsFlag = true
            };

            requestOptions.UpdateArgs(requestObject.requestData.args);

            MonoSingleton<Server>.Instance.QueueRequest(requestObject, requestOptions.requestGroupId, errorCallback, successCallback, null, requestOptions.cacheTimeOut, null, -1);
        }

        public class StorageLoadOptions : BaseOptions
        {
            private string m_bucketName;

            public StorageLoadOptions(string bucketName)
            {
                m_bucketName = bucketName;
            }

            public string GetBucketName()
            {
                return m_bucketName;
            }

            /// <summary>
            /// Adds nothing beyond the base arguments; the bucket only selects the action.
            /// </summary>
            public override void UpdateArgs(Hashtable args)
            {
                base.UpdateArgs(args);
            }
        }

        /// <summary>
        /// Same endpoint and action as the save, but with GET and no stored data in the arguments.
        /// </summary>
        public static void LoadPlayerGameStorage(StorageLoadOptions requestOptions, Action<Hashtable> errorCallback, Action<ResponseObjectHandler> successCallback)
        {
            Request requestObject = new Request()
            {
                method = "GET",
                endpoint = "player-game-multi-storage",
                action = requestOptions.GetBucketName(),
                ignoreFrozenRequestsFlag = true
            };

            requestOptions.UpdateArgs(requestObject.requestData.args);

            MonoSingleton<Server>.Instance.QueueRequest(requestObject, requestOptions.requestGroupId, errorCallback, successCallback, null, requestOptions.cacheTimeOut, null, -1);
        }

        /// <summary>
        /// Takes plain BaseOptions because no bucket name is needed: this request sets no action.
        /// </summary>
        public static void LoadLegacyPlayerGameStorage(BaseOptions requestOptions, Action<Hashtable> errorCallback, Action<ResponseObjectHandler> successCallback)
        {
            Request requestObject = new Request()
            {
                method = "GET",
                endpoint = "player-game_storage",
                ignoreFrozenRequestsFlag = true
            };

            requestOptions.UpdateArgs(requestObject.requestData.args);

            MonoSingleton<Server>.Instance.QueueRequest(requestObject, requestOptions.requestGroupId, errorCallback, successCallback, null, requestOptions.cacheTimeOut, null, -1);
        }
    }
}
