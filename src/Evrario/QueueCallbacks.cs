/*
 * Plain data holders: ProgressDetail reports a status, completion fraction and partial data, and
 * QueueCallbacks bundles the delegates a caller supplies for progress, finish, error and cache
 * results, plus a group name.
 */
using System;
using System.Collections;

namespace Evrario
{
    public class ProgressDetail
    {
        #region fields...

        public string status;
        public float completion; //0.0 - 1.0
        public Hashtable partialData;
        #endregion
    }

    public class QueueCallbacks
    {
        #region fields...

        public Action<ProgressDetail> progress;
        public Action<ResponseObjectHandler> finished;
        public Action<Hashtable> error;
        public Action<ResponseObjectHandler> cache;
        public string group;
        #endregion
    }
}
