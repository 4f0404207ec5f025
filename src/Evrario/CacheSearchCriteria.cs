using System;

namespace Evrario
{
    /// <summary>
    /// Which kept objects a request depends on; requests carry it but the first commit's requests
    /// set none.
    /// </summary>
    [Serializable]
    public class CacheSearchCriteria
    {
    }
}
