/*
 * Provides default hooks for per-user club data. The base class encodes to an empty string and the
 * factory builds base instances, so real data needs subclasses that override both.
 */
using UnityEngine;

namespace Velrilix.Library.Clubs
{
    public class ClubUserData
    {
        public ClubUserData ()
        {}

        public virtual string EncodeUserData()
        {
            return string.Empty;
        }
    }

    public class ClubUserDataFactory
    {
        public ClubUserDataFactory()
        {}

        public virtual ClubUserData GetUserData()
        {
            return new ClubUserData();
        }

        /// <summary>
        /// The text is ignored here, so every decode gives an empty base instance.
        /// </summary>
        public virtual ClubUserData DecodeUserData(string userDataText)
        {
            return new ClubUserData();
        }
    }
}
