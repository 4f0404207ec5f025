/*
 * Each method builds a GET Request marked for disk caching and queues it on the Server singleton
 * with error, success and cache callbacks. The private handlers forward those answers to the
 * single delegate. Bank answers reach the delegate raw, with fresh and cached answers kept apart.
 * Currency answers are first turned into a list, and a cached currency answer takes the same path
 * as a fresh one, so the delegate cannot tell them apart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Core.Utils;
using Evrario;
using LanneVik;

namespace Evrario.Utils
{
    /// <summary>
    /// Bank requests: the player's bank and the game's currencies. Answers go to the delegate.
    /// </summary>
    public class BankServer
    {
        public interface IDelegate
        {
            void GetBankSuccess(ResponseObjectHandler responseObjectHandler);
            void GetBankCacheSuccess(ResponseObjectHandler responseObjectHandler);
            void GetBankFail();
            void GetCurrenciesSuccess(List<Currency> currencies);
            void GetCurrenciesFail();
        }

        /// <summary>
        /// Must not be null: every handler calls it without a check.
        /// </summary>
        private IDelegate m_delegate;

        public BankServer(IDelegate bankDelegate)
        {
            m_delegate = bankDelegate;
        }

        /// <summary>
        /// Requests the player's bank; a kept answer younger than cacheTime (ms) is used instead.
        /// </summary>
        public void GetBank(int cacheTime)
        {
            Request requestObject = new Request()
            {
                method = "GET",
                endpoint = "bank",
                cacheToDisk = true
            };

            MonoSingleton<Server>.Instance.QueueRequest(requestObject, string.Empty, HandleGetBankError, HandleGetBankSuccess, HandleGetBankCache, cacheTime);
        }

        /// <summary>
        /// Requests the game's currencies.
        /// </summary>
        public void GetCurrencies()
        {
            Request requestObject = new Request()
            {
                method = "GET",
                endpoint = "currencies",
                cacheToDisk = true
            };

            // Unlike GetBank, no cacheTime is passed, and the success handler is passed again as
            // the cache callback.
            MonoSingleton<Server>.Instance.QueueRequest(requestObject, string.Empty, HandleGetCurrenciesError, HandleGetCurrenciesSuccess, HandleGetCurrenciesSuccess);
        }

        private void HandleGetBankSuccess(ResponseObjectHandler responseObjectHandler)
        {
            m_delegate.GetBankSuccess(responseObjectHandler);
        }

        private void HandleGetBankCache(ResponseObjectHandler responseObjectHandler)
        {
            m_delegate.GetBankCacheSuccess(responseObjectHandler);
        }

        /// <summary>
        /// The error table is dropped; the delegate learns only that the request failed.
        /// </summary>
        private void HandleGetBankError(Hashtable error)
        {
            m_delegate.GetBankFail();
        }

        private void HandleGetCurrenciesSuccess(ResponseObjectHandler responseObjectHandler)
        {
            List<Currency> currencies = new List<Currency>();

            int numHits = responseObjectHandler.GetNumHits();
            // Hits for which GetHitFromIndex gives null are skipped. The list can therefore be
            // shorter than GetNumHits, and it is empty, never null, when nothing matches.
            for (int i = 0; i < numHits; i++)
            {
                Currency currency = responseObjectHandler.GetHitFromIndex<Currency>(i);
                if (currency != null)
                {
                    currencies.Add(currency);
                }
            }

            m_delegate.GetCurrenciesSuccess(currencies);
        }

        private void HandleGetCurrenciesError(Hashtable error)
        {
            m_delegate.GetCurrenciesFail();
        }
    }
}
