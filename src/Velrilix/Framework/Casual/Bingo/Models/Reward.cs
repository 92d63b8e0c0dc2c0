/*
 * Abstract base for an obsolete reward type: an item reference string plus a quantity that each
 * subclass computes.
 */
using UnityEngine;

namespace Velrilix.Framework.Casual.Bingo.Models
{
    [System.Obsolete]
    public abstract class Reward
    {
        public string m_itemReference = string.Empty;

        #region Constructors

        protected Reward()
        {
        }

        #endregion

        #region Public Methods

        public abstract int GetQuantity();

        #endregion
    }
}
