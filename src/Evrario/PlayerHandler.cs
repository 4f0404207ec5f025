using System.Collections;
using Core.Utils;
using LanneVik;

namespace Evrario
{
    /// <summary>
    /// Signs the player in. A player id handed out on an earlier run is kept by the Server; without
    /// one, the first start asks the server for a new player and keeps its id as the Server's
    /// AuthDetails, then tells the game through EvrarioEvents.NewPlayer.
    /// </summary>
    public class PlayerHandler : MonoSingleton<PlayerHandler>
    {
        #region constants...

        public const string PLAYER_ENDPOINT = "player";
        public const string SIGN_IN_ACTION = "sign-in";
        #endregion

        protected override void Init()
        {
            if (!HasAuthPlayer())
            {
                SignIn();
            }
        }

        public bool HasAuthPlayer()
        {
            return !string.IsNullOrEmpty(MonoSingleton<Server>.Instance.AuthDetails.authPlayerId);
        }

        private void SignIn()
        {
            Request requestObject = new Request()
            {
                method = "POST",
                endpoint = PLAYER_ENDPOINT,
                action = SIGN_IN_ACTION,
                // There is no player yet, so this one request must not be limited to the cache.
                onlyUseCache = false,
                ignoreFrozenRequestsFlag = true
            };

            requestObject.requestData.args.Add("game_id", MonoSingleton<Server>.Instance.AuthDetails.authGameId);
            requestObject.requestData.args.Add("player_type", Player.GUEST_PLAYER);

            MonoSingleton<Server>.Instance.QueueRequest(requestObject, string.Empty, HandleSignInFailed, HandleSignedIn, null);
        }

        private void HandleSignedIn(ResponseObjectHandler objHandler)
        {
            Player player = objHandler.GetHitFromIndex<Player>(0);

            if (player == null || string.IsNullOrEmpty(player.objectID))
            {
                return;
            }

            MonoSingleton<Server>.Instance.SetAuthDetails(player.objectID);

            EvrarioEvents.SendNewPlayerEvent(player);
        }

        private void HandleSignInFailed(Hashtable error)
        {
            // The next start tries again; until then requests only use the cache.
        }
    }
}
