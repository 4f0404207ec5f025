/*
 * Reads and submits high scores through one "/high-score" endpoint, with GET to read and PUT to
 * post. GetLeaderboard and PostLeaderboard carry the leaderboard codes, plus the score for a post,
 * and write them into the arguments after the base arguments. The two static methods build the
 * request, apply those options and queue it with the caller's three callbacks.
 */
using System;
using System.Collections;
using UnityEngine;
using Core.Utils;
using Evrario;
using LanneVik;

namespace SysaLia
{
    public static class Leaderboard
    {
        public class GetLeaderboard : BaseOptions
        {
               string[] m_codes;

           public GetLeaderboard(string[] codes)
            {
                   m_codes = codes;
            }

            /// <summary>
            /// With no codes, an empty array is still sent under "code" rather than the key being
            /// left out.
            /// </summary>
            public GetLeaderboard()
            {
                  m_codes = new string[0];
            }

            public override void UpdateArgs(Hashtable args)
            {
                base.UpdateArgs(args);

                args.Add("code", m_codes);
            }
        }

        public class PostLeaderboard : BaseOptions
        {
            int m_score;
            string[] m_codes;

            /// <summary>
            /// The codes array is held by reference, so changing it before UpdateArgs runs changes
            /// what is sent.
            /// </summary>
            public PostLeaderboard(int score, string[] codes)
            {
                m_score = score;
                m_codes = codes;
            }

            public override void UpdateArgs(Hashtable args)
            {
                base.UpdateArgs(args);

                args.Add("score", m_score);
                args.Add("code", m_codes);
            }
        }

        public static void RequestLeaderboardScore(GetLeaderboard options, Action<Hashtable> errorCallback, Action<ResponseObjectHandler> successCallback, Action<ResponseObjectHandler> cacheCallback)
        {
            // Unlike the other endpoints here, this path starts with a slash, and no disk caching
            // flag is set.
            Request requestObject = new Request()
            {
                method = "GET",
                endpoint = "/high-score"
            };

            options.UpdateArgs(requestObject.requestData.args);

            MonoSingleton<Server>.Instance.QueueRequest(requestObject, options.requestGroupId, errorCallback, successCallback, cacheCallback, options.cacheTimeOut);
        }

        public static void PostLeaderboardScore(PostLeaderboard options, Action<Hashtable> errorCallback, Action<ResponseObjectHandler> successCallback, Action<ResponseObjectHandler> cacheCallback)
        {
            Request requestObject = new Request()
            {
                method = "PUT",
                endpoint = "/high-score"
            };

            options.UpdateArgs(requestObject.requestData.args);

            MonoSingleton<Server>.Instance.QueueRequest(requestObject, options.requestGroupId, errorCallback, successCallback, cacheCallback, options.cacheTimeOut);
        }
    }
}
