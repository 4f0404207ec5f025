using System;
using System.Collections;
using System.Collections.Generic;

namespace Evrario
{
    /// <summary>
    /// The server's answer to one request: its hits (the objects asked for, in order), the helper
    /// objects sent along with them, and the order of the hits' ids. Each object arrives as a table
    /// tagged with its class name under "_type"; the typed getters build it through the class's
    /// AddMapping mappings and answer null for an object of another type.
    /// </summary>
    public class ResponseObjectHandler
    {
        #region constants...

        public const string HITS_KEY = "hits";
        public const string HELPERS_KEY = "helpers";
        public const string ORDER_KEY = "order";
        public const string TYPE_KEY = "_type";
        public const string OBJECT_ID_KEY = "object_id";
        #endregion

        #region fields...

        private ArrayList m_hits;
        private ArrayList m_helpers;
        private string[] m_order;

        // Built objects are kept, so repeated lookups answer the same instance.
        private Dictionary<Hashtable, ServerObjectBase> m_built = new Dictionary<Hashtable, ServerObjectBase>();
        #endregion

        public ResponseObjectHandler(Hashtable answer)
        {
            m_hits = (answer != null ? answer[HITS_KEY] as ArrayList : null) ?? new ArrayList();
            m_helpers = (answer != null ? answer[HELPERS_KEY] as ArrayList : null) ?? new ArrayList();

            ArrayList order = answer != null ? answer[ORDER_KEY] as ArrayList : null;

            if (order != null)
            {
                m_order = new string[order.Count];
                for (int i = 0; i < order.Count; i++)
                {
                    m_order[i] = order[i] as string;
                }
            }
            else
            {
                // Without an explicit order the hits come in the order they were sent.
                m_order = new string[m_hits.Count];
                for (int i = 0; i < m_hits.Count; i++)
                {
                    Hashtable hit = m_hits[i] as Hashtable;
                    m_order[i] = hit != null ? hit[OBJECT_ID_KEY] as string : null;
                }
            }
        }

        public int GetNumHits()
        {
            return m_hits.Count;
        }

        public T GetHitFromIndex<T>(int index) where T : ServerObjectBase, new()
        {
            if (index < 0 || index >= m_hits.Count)
            {
                return null;
            }

            return Build<T>(m_hits[index] as Hashtable);
        }

        public T GetHit<T>(string objectID) where T : ServerObjectBase, new()
        {
            foreach (object hit in m_hits)
            {
                Hashtable table = hit as Hashtable;

                if (table != null && (table[OBJECT_ID_KEY] as string) == objectID)
                {
                    return Build<T>(table);
                }
            }

            return null;
        }

        public string[] GetOrder()
        {
            return m_order;
        }

        public T GetHelperObject<T>() where T : ServerObjectBase, new()
        {
            foreach (object helper in m_helpers)
            {
                T obj = Build<T>(helper as Hashtable);

                if (obj != null)
                {
                    return obj;
                }
            }

            return null;
        }

        public List<T> GetHelperObjects<T>() where T : ServerObjectBase, new()
        {
            List<T> results = new List<T>();

            foreach (object helper in m_helpers)
            {
                T obj = Build<T>(helper as Hashtable);

                if (obj != null)
                {
                    results.Add(obj);
                }
            }

            return results;
        }

        private T Build<T>(Hashtable table) where T : ServerObjectBase, new()
        {
            if (table == null || (table[TYPE_KEY] as string) != typeof(T).Name)
            {
                return null;
            }

            ServerObjectBase built;
            if (!m_built.TryGetValue(table, out built))
            {
                built = ServerObjectBase.Create<T>(table);
                m_built[table] = built;
            }

            return built as T;
        }
    }
}
