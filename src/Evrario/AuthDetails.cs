using System;

namespace Evrario
{
    /// <summary>
    /// Who the client talks to the server as: the player id the sign-in handed out and the game's id.
    /// </summary>
    [Serializable]
    public class AuthDetails
    {
        #region fields...

        public string authPlayerId;
        public string authGameId;
        #endregion
    }
}
