/*
 * Sends a batch of analytics events in a POST request. AnalyticsOptions carries the event list and
 * an optional flag, and writes them into the request arguments after the base arguments. Send
 * builds the request, applies those options and queues it with error and success callbacks only.
 */
using System;
using System.Collections;
using UnityEngine;
using Core.Utils;
using Evrario;
using LanneVik;

namespace SysaLia
{
    public static class EvrarioAnalytics
    {
        public class AnalyticsOptions : BaseOptions
        {
            ArrayList m_events = new ArrayList();
            bool m_forceRecordAnalytics;

            public AnalyticsOptions( ArrayList events, bool forceRecordAnalytics = false)
            {
                // Replaces the empty list from the field initializer; a null events argument is
                // stored as null and sent under "events".
                m_events = events;
                m_forceRecordAnalytics = forceRecordAnalytics;
            }

            public override void UpdateArgs( Hashtable args )
            {
                  base.UpdateArgs( args );

                args.Add("events", m_events);
                // The flag is only written when true, so a false value leaves the key out of the
                // request rather than sending false.
                if (m_forceRecordAnalytics)
                {
                    args.Add("force_record_analytics", m_forceRecordAnalytics);
                }
        }

        }

        public static void Send(AnalyticsOptions requestOptions, Action<Hashtable> errorCallback, Action<ResponseObjectHandler> successCallback)
        {
            Request requestObject = new Request()
            {
                method = "POST",
                endpoint = "analytics_events",
                retryRequestFromDisk = true,
                ignoreFrozenRequestsFlag = true
            };

            requestOptions.UpdateArgs(requestObject.requestData.args);

            MonoSingleton<Server>.Instance.QueueRequest(requestObject, requestOptions.requestGroupId, errorCallback, successCallback, null, requestOptions.cacheTimeOut, null, -1);
        }
    }
}
