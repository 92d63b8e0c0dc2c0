/*
 * Time-limited list cache for subclasses: CacheData stores a list and stamps the current time, and
 * IsExpired tells the subclass when to refetch.
 */
using System.Collections.Generic;
using Velrilix.Library.VelrilixTime;
using UnityEngine;

namespace Velrilix.Library.Clubs
{
    public class Cache<T>
    {
        protected List<T> Data { get; private set; }
        protected VelrilixTimeController m_timeController;
        protected int m_lifetimeInSeconds;

        protected double lastCacheTime;
        private bool isDirty = false;

        public Cache(VelrilixTimeController timeController, int lifetimeInSeconds)
        {
            Data = new List<T>();
            m_timeController = timeController;
            m_lifetimeInSeconds = lifetimeInSeconds;
        }

        protected bool IsExpired()
        {
            // Expired once the lifetime in seconds has passed or after SetDirty. For example, with
            // lifetime 5 and a cache time of 100, data stays fresh until 105, while lifetime 0 is
            // expired on every check.
            return isDirty || m_timeController.UnixSecondsSinceEpoch() - lastCacheTime >= m_lifetimeInSeconds;
        }

        protected void CacheData(List<T> data)
        {
            lastCacheTime = m_timeController.UnixSecondsSinceEpoch();
            Data = data;
        } 

        public void SetDirty()
        {
            isDirty = true;
        }
    }
}
