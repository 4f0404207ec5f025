using System.Collections;

namespace Evrario
{
    /// <summary>
    /// Options every request class takes: the group the request is queued under, how long a kept
    /// answer stays good, and the args it adds to the request.
    /// </summary>
    public class BaseOptions
    {
        #region fields...

        public string requestGroupId = string.Empty;

        /// <summary>
        /// Milliseconds a kept answer is used instead of asking the server again; 0 always asks.
        /// </summary>
        public long cacheTimeOut;
        #endregion

        public virtual void UpdateArgs(Hashtable args)
        {
        }
    }
}
