/*
 * Sends the player's consent choices to the server in a PUT request. GDPROptions turns each
 * consent record into a Hashtable and adds the array under "consent_list"; Update builds the
 * request, applies those arguments and queues it.
 */
using System;
using System.Collections;
using UnityEngine;
using Core.Utils;
using Evrario;
using LanneVik;

namespace SysaLia
{
    public class GDPR
    {
        public class GDPROptions : BaseOptions
        {
            private GDPRConsentRecord.Element[] m_consentList;

            public GDPROptions(GDPRConsentRecord.Element[] consentList)
            {
                m_consentList = consentList;
            }

            public override void UpdateArgs(Hashtable args)
            {
                base.UpdateArgs(args);

                // One Hashtable per record, in the same order; an empty list sends an empty array,
                // while a null list throws here on Length.
                Hashtable[] consents = new Hashtable[m_consentList.Length];

                for (int i = 0; i < m_consentList.Length; i++)
                {
                    consents[i] = m_consentList[i].GenerateHashTable(true);
                }

                args.Add("consent_list", consents);
            }
        }

        public static void Update(GDPROptions options, Action<Hashtable> errorCallback, Action<ResponseObjectHandler> successCallback, Action<ResponseObjectHandler> cacheCallback = null)
        {
            Request requestObject = new Request()
            {
                method = "PUT",
                endpoint = "gdpr",
                action = "consent",
                onlyUseCache = false,
                retryRequestFromDisk = true,
                ignoreFrozenRequestsFlag = true
            };

            options.UpdateArgs(requestObject.requestData.args);

            // Queued with an empty group id in place of options.requestGroupId, and without the
            // timeout argument the other requests pass.
            MonoSingleton<Server>.Instance.QueueRequest(requestObject, string.Empty, errorCallback, successCallback, cacheCallback);
        }
    }
}
