using System;

namespace Evrario
{
    /// <summary>
    /// Which kept objects a request depends on; requests carry it, but none sets one.
    /// </summary>
    [Serializable]
    public class CacheSearchCriteria
    {
    }
}
