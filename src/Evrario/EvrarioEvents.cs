/*
 * Each Send method raises its event only when there are subscribers, so sending with none does
 * nothing. Handlers run synchronously on the caller's thread, in subscription order, and an
 * exception in one stops the rest and reaches the sender.
 */
using System;
using LanneVik;

namespace Evrario
{
    /// <summary>
    /// Events of the server client: sign-in results and market data arriving.
    /// </summary>
    public static class EvrarioEvents
    {
        #region events...

        public static event Action<Player> NewPlayer;
        public static event Action<Player> PlayerSwappedAccount;
        public static event Action BankFetched;
        public static event Action InventoryItemsFetched;
        #endregion

        public static void SendNewPlayerEvent(Player player)
        {
            if (NewPlayer != null)
            {
                NewPlayer(player);
            }
        }

        public static void SendBankFetchedEvent()
        {
            if (BankFetched != null)
            {
                BankFetched();
            }
        }

        public static void SendInventoryItemsFetchedEvent()
        {
            if (InventoryItemsFetched != null)
            {
                InventoryItemsFetched();
            }
        }
    }
}
