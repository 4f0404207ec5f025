namespace Evrario.Market
{
    using System.Collections.Generic;
    using UnityEngine;
    using FenvaDex;
    using LanneVik;
    using Evrario.Utils;
    using Core.Events;
    using Core.Utils;

    /// <summary>
    /// Bank manager.
    /// 
    /// Takes care of server requests for Bank, and puts this player's Bank into cache, etc.
    /// </summary>
    public class BankManager : MonoSingleton<BankManager>, BankServer.IDelegate 
    {
        #region Private Variables

        // Server interface reference
        private BankServer m_bankServer;

        // EvrarioPlay's request object holder
        private ResponseObjectHandler m_responseObjectHandler;

        #endregion

        #region Implementation

        /// <summary>
        /// Init this singleton's entity.
        /// </summary>
        protected override void Init()
        {
            //Construct server object
            m_bankServer = new BankServer(this);

            //Do initial Bank fetch from server
            m_bankServer.GetBank(0);

            //Do initial Currency fetch from server
            m_bankServer.GetCurrencies();
        }

        /// <summary>
        /// Awake this instance.
        /// </summary>
        protected override void Awake()
        {
            //Parent Awake
            base.Awake();

            //Register to Evrario events
            EvrarioEvents.PlayerSwappedAccount += HandleSwappedAccount;

            //When initial new player registers
            EvrarioEvents.NewPlayer += HandleNewPlayer;
        }

        /// <summary>
        /// New Player Callback. Called when a new player is registered.
        /// </summary>
        /// <param name="player">New Player.</param>
        private void HandleNewPlayer(Player player) 
        {
            //Do Bank fetch from server
            m_bankServer.GetBank(0);

            //Do Currency fetch from server
            m_bankServer.GetCurrencies();
        }

        /// <summary>
        /// Handles the event when a player has swapped accounts. Since banks are associated with individual accounts,
        /// retrieves the new account's banks in order to match it to the player's account.
        /// </summary>
        /// <param name="player">Player.</param>
        private void HandleSwappedAccount(Player player)
        {
            //Do Bank fetch from server
            m_bankServer.GetBank(0);

            //Do Currency fetch from server
            m_bankServer.GetCurrencies();
        }

        /// <summary>
        /// Get's the bank object from the response handler cache.
        /// </summary>
        /// <returns>The bank object from cache.</returns>
        private Bank GetBankObjectFromCache()
        {
            // Stays null until a bank response handler has been delivered by one of the delegate
            // callbacks, so every caller must treat null as "no bank yet".
            Bank bank = null;

            if (m_responseObjectHandler != null)
            {
                // The first indexed hit is preferred; the helper object is only a fallback when
                // index 0 yields nothing.
                bank = m_responseObjectHandler.GetHitFromIndex<Bank>(0);

                if (bank == null)
                {
                    bank = m_responseObjectHandler.GetHelperObject<Bank>();
                }
            }

            return bank;
        }

        /// <summary>
        /// Determines if this player's currency can afford a product.
        /// </summary>
        /// <returns><c>true</c>, if the product can be afforded, <c>false</c> otherwise.</returns>
        /// <param name="product">Product.</param>
        public bool CanAffordProduct(Product product)
        {
            // A null product throws here; callers must pass a product.
            Bank bankObject         = GetBankObjectFromCache();
            string productCurrency  = product.GetCostCurrency();
            int cost                = product.GetCost();

            //Pull out bank currency mutation history if there's any.
            int currencyBankMutationHistory = MutationHistoryManager.Instance.GetBankMutation(productCurrency);

            //Get balance from bank object
            int bankObjectBalance = 0;
            // A missing bank or a currency absent from its balances counts as a zero server
            // balance, so affordability then rests on local mutation history alone.
            if (bankObject != null && bankObject.balances.ContainsKey(productCurrency))
            {
                bankObjectBalance = bankObject.balances[productCurrency];
            }

            //Spend down
            if ((bankObjectBalance + currencyBankMutationHistory) >= cost)
            {
                // The mutation history is added unclamped, so spending recorded locally lowers the
                // effective balance before the server reflects it. Example: server balance 100,
                // recorded mutation -30, cost 80 gives 70, which is below 80, so the product
                // cannot be afforded.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the currency balance from the player's currency.
        /// </summary>
        /// <returns>The currency balance.</returns>
        /// <param name="currencyCode">Currency code.</param>
        public int GetCurrencyBalance(string currencyCode)
        {
            // Same server-balance-plus-mutation sum as CanAffordProduct, but this result is
            // clamped at zero while CanAffordProduct compares the raw sum.
            Bank bankObject = GetBankObjectFromCache();
            int playerBankBalanceForCurrency = 0;
            if (bankObject != null && bankObject.balances.ContainsKey(currencyCode))
            {
                playerBankBalanceForCurrency = bankObject.balances[currencyCode];
            }

            int playerBankMutationHistoryForCurrency = MutationHistoryManager.Instance.GetBankMutation(currencyCode);

            playerBankBalanceForCurrency += playerBankMutationHistoryForCurrency;

            // Example: balance 20 with mutation -50 reports 0 rather than -30.
            return Mathf.Max(0, playerBankBalanceForCurrency);
        }

        #endregion

        #region Delegate methods

        /// <summary>
        /// Success getting player's bank from cache.
        /// </summary>
        public void GetBankCacheSuccess(ResponseObjectHandler responseObjectHandler) 
        {
            // The cached handler replaces the current one without raising the fetched event; only
            // a live server response raises it.
            m_responseObjectHandler = responseObjectHandler;
        }

        /// <summary>
        /// Success getting player's banks.
        /// </summary>
        /// <param name="responseObjectHandler">Response object handler.</param>
        public void GetBankSuccess(ResponseObjectHandler responseObjectHandler) 
        {
            // Stored before the event is sent so listeners reading balances during the event see
            // the new bank.
            m_responseObjectHandler = responseObjectHandler;

            //Dispatch "Bank Fetched" event
            EvrarioEvents.SendBankFetchedEvent();
        }

        /// <summary>
        /// Failure to get bank.
        /// </summary>
        public void GetBankFail()
        {
            
        }

        /// <summary>
        /// Get player currencies callback.
        /// </summary>
        /// <param name="currencies">Currencies.</param>
        public void GetCurrenciesSuccess(List<Currency> currencies) 
        {
            int balance = 0;

            foreach (Currency currency in currencies) 
            {
                // The balance comes from the cached bank plus mutation history, not from the
                // currency list itself; the list only supplies which codes to report.
                balance = BankManager.Instance.GetCurrencyBalance(currency.code);

                // The event carries only the number, not the currency code, so listeners cannot
                // tell currencies apart when several are reported.
                CurrencyEvents.SendEventCurrencyUpdate(balance);
            }
        }

        /// <summary>
        /// Failure to get currencies.
        /// </summary>
        public void GetCurrenciesFail() 
        {
            
        }

        #endregion
    }
}
