/*
 * Fetches cross-promotion data: builds a GET Request, lets the options fill its arguments, then
 * queues it on the shared Server with the error, success and cache callbacks.
 */
using System;
using System.Collections;
using UnityEngine;
using Core.Utils;
using Evrario;
using LanneVik;

namespace SysaLia
{
    public static class CrossPromotion
    {
        public static void RequestCrossPromotion(BaseOptions options, Action<Hashtable> errorCallback, Action<ResponseObjectHandler> successCallback, Action<ResponseObjectHandler> cacheCallback)
        {
            // cacheToDisk is set here, unlike the analytics and storage requests.
            Request requestObject = new Request()
            {
                method = "GET",
                endpoint = "cross-promotion",
                cacheToDisk = true
            };

            options.UpdateArgs(requestObject.requestData.args);

            MonoSingleton<Server>.Instance.QueueRequest(requestObject, options.requestGroupId, errorCallback, successCallback, cacheCallback, options.cacheTimeOut);
        }
    }
}
