namespace Evrario.Market
{
    using System.Collections.Generic;
    using UnityEngine;
    using Core.Transaction;
    using Core.Utils;

    /// <summary>
    /// Mutation history manager.
    /// 
    /// Keeps the changes the client made to the player's bank and inventory (purchases with
    /// currency, rewards) on top of what the server last answered. The history is saved through
    /// SaveDataManager, so it is kept across a restart.
    /// </summary>
    public class MutationHistoryManager : MonoSingleton<MutationHistoryManager>
    {
        #region Private Variables

        private const string MUTATION_HISTORY_KEY = "mutation_history";

        private MutationHistory m_history;

        #endregion

        #region Implementation

        /// <summary>
        /// Init this singleton's entity.
        /// </summary>
        protected override void Init()
        {
            LoadHistory();
        }

        /// <summary>
        /// Sum of the bank mutations of a currency.
        /// </summary>
        /// <returns>The bank mutation.</returns>
        /// <param name="currencyCode">Currency code.</param>
        public int GetBankMutation(string currencyCode)
        {
            return SumMutations(m_history.bankMutations, currencyCode);
        }

        /// <summary>
        /// Sum of the inventory mutations of an inventory item.
        /// </summary>
        /// <returns>The inventory mutation.</returns>
        /// <param name="code">Inventory item code.</param>
        public int GetInventoryMutation(string code)
        {
            return SumMutations(m_history.inventoryMutations, code);
        }

        /// <summary>
        /// The quantity of an inventory item the mutation history gives the player.
        /// </summary>
        /// <returns>The inventory item balance.</returns>
        /// <param name="code">Inventory item code.</param>
        public int GetInventoryItemBalance(string code)
        {
            return GetInventoryMutation(code);
        }

        /// <summary>
        /// Records a change of the player's currency (negative to spend) and saves the history.
        /// </summary>
        public void DoBankTransaction(string currencyCode, int amount, string reason)
        {
            AddMutation(m_history.bankMutations, currencyCode, amount, reason);
        }

        /// <summary>
        /// Records a change of the quantity of an inventory item and saves the history.
        /// </summary>
        public void DoInventoryTransaction(string code, int quantity)
        {
            AddMutation(m_history.inventoryMutations, code, quantity, string.Empty);
        }

        private void LoadHistory()
        {
            string json = SaveDataManager.GetString(MUTATION_HISTORY_KEY, string.Empty);

            m_history = null;
            if (!string.IsNullOrEmpty(json))
            {
                m_history = JsonUtility.FromJson<MutationHistory>(json);
            }

            if (m_history == null)
            {
                m_history = new MutationHistory();
            }
        }

        private void AddMutation(List<Mutation> mutations, string code, int amount, string reason)
        {
            Mutation mutation = new Mutation();
            mutation.code = code;
            mutation.amount = amount;
            mutation.reason = reason;
            mutations.Add(mutation);

            SaveDataManager.SetString(MUTATION_HISTORY_KEY, JsonUtility.ToJson(m_history));
        }

        private int SumMutations(List<Mutation> mutations, string code)
        {
            int sum = 0;

            for (int i = 0; i < mutations.Count; i++)
            {
                if (mutations[i] != null && mutations[i].code == code)
                {
                    sum += mutations[i].amount;
                }
            }

            return sum;
        }

        #endregion
    }
}
