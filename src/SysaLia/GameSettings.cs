/*
 * Fetches game settings with a GET request: the options fill the arguments and the request is
 * queued on the shared Server with the caller's error, success and cache callbacks.
 */
using System;
using System.Collections;
using UnityEngine;
using Core.Utils;
using Evrario;
using LanneVik;

namespace SysaLia
{
    public static class GameSettings
    {
        public static void RequestGameSettings(BaseOptions options, Action<Hashtable> errorCallback, Action<ResponseObjectHandler> successCallback, Action<ResponseObjectHandler> cacheCallback)
        {
            // Like the cross-promotion request it sets cacheToDisk, and it also lists "settings"
            // in cacheObjectIDs.
            Request requestObject = new Request()
            {
                method = "GET",
                endpoint = "games-settings",
                cacheToDisk = true,
                cacheObjectIDs = new string[] { "settings" } 
            };

            options.UpdateArgs(requestObject.requestData.args);

            MonoSingleton<Server>.Instance.QueueRequest(requestObject, options.requestGroupId, errorCallback, successCallback, cacheCallback, options.cacheTimeOut);
        }
    }
}
