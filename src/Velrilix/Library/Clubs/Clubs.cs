/*
 * Request objects for the clubs web API. Each class extends WebRequest, builds its URL from the
 * base endpoint plus a clubs path, and fills m_parameters. Read requests set sendType to GET, and
 * the others keep whatever default WebRequest uses. Club and the two caches construct these and
 * pass them to the web interface callback, which delivers the response to the onComplete given
 * here.
 */
using System;
using System.Collections.Generic;
using Velrilix.Core;

namespace Velrilix.Library.Clubs
{
    /// <summary>
    /// Clubs API object definitions
    /// </summary>
    #region Clubs Request Objects
    public class ClubsRequest : WebRequest
    {
        /// <summary>
        /// Lists clubs for one user through GET endpoint/clubs with a userId parameter.
        /// </summary>
        public ClubsRequest(string userID, string endpoint, Action<WebResponse, WebRequest> onComplete)
        : base(endpoint, onComplete)
        {
            endpointUrl = string.Format("{0}/clubs", endpoint);
            sendType = VelrilixRequestType.GET;

            m_parameters.Add("userId", userID);
        }
    }

    public class ClubCreateRequest : WebRequest
    {
        /// <summary>
        /// Parameters nest as a club object with the settings and a creator object with the user's
        /// data, level and ID. The privacy flag goes out as isPrivate here, while
        /// ClubChangePropertyRequest receives it from Club under the key private.
        /// </summary>
        public ClubCreateRequest(string description, string icon, string lang, int maxMemberCount, string name,
            bool privateClub, string region, int minimumMemberLevel, string userID, int userLevel, string userData,
            string endpoint, Action<WebResponse, WebRequest> onComplete)
        : base(endpoint, onComplete)
        {
            endpointUrl = string.Format("{0}/clubs/create", endpoint);

            Dictionary<string, object> clubInfo = new Dictionary<string, object>();
            clubInfo.Add("description", description);
            clubInfo.Add("icon", icon);
            clubInfo.Add("lang", lang);
            clubInfo.Add("maxMemberCount", maxMemberCount);
            clubInfo.Add("name", name);
            clubInfo.Add("isPrivate", privateClub);
            clubInfo.Add("region", region);
            clubInfo.Add("minimumMemberLevel", minimumMemberLevel);
            m_parameters.Add("club", clubInfo);

            Dictionary<string, object> creatorInfo = new Dictionary<string, object>();
            creatorInfo.Add("userData", userData);
            creatorInfo.Add("level", userLevel);
            creatorInfo.Add("userId", userID);
            m_parameters.Add("creator", creatorInfo);
        }
    }

    public class ClubSearchRequest : WebRequest
    {
        /// <summary>
        /// Adds a filter only when it is set: numbers must be above zero and strings non-empty, so
        /// zero or empty means no filter. For example, minMembers 0 and maxMembers 20 send only
        /// maxMembers=20.
        /// </summary>
        public ClubSearchRequest(string nameMatch, int minClubLevel, int minMembers, int maxMembers, int minUserLevel,
            int clubLevelMatch, string lang, string region, string creator, int limit, string endpoint, Action<WebResponse,
            WebRequest> onComplete)
        : base(endpoint, onComplete)
        {
            endpointUrl = string.Format("{0}/clubs/search", endpoint);

            if (!String.IsNullOrEmpty(nameMatch))
            {
                m_parameters.Add("nameMatch", nameMatch);
            }
            if (minClubLevel > 0)
            {
                m_parameters.Add("minClubLevel", minClubLevel);
            }
            if (minMembers > 0)
            {
                m_parameters.Add("minMembers", minMembers);
            }
            if (maxMembers > 0)
            {
                m_parameters.Add("maxMembers", maxMembers);
            }
            if (minUserLevel > 0)
            {
                m_parameters.Add("minUserLevel", minUserLevel);
            }
            if (clubLevelMatch > 0)
            {
                m_parameters.Add("clubLevelMatch", clubLevelMatch);
            }
            if (!String.IsNullOrEmpty(lang))
            {
                m_parameters.Add("lang", lang);
            }
            if (!String.IsNullOrEmpty(region))
            {
                m_parameters.Add("region", region);
            }
            if (!String.IsNullOrEmpty(creator))
            {
                m_parameters.Add("creator", creator);
            }
            if (limit > 0)
            {
                m_parameters.Add("limit", limit);
            }
            sendType = VelrilixRequestType.GET;
        }
    }



    public class ClubRequest : WebRequest
    {
        /// <summary>
        /// Constructor for ClubRequest
        /// </summary>
        public ClubRequest(string clubId, string endpoint, Action<WebResponse, WebRequest> onComplete) : base(endpoint, onComplete)
        {
            // The club ID is sent both in the path and as a parameter.
            endpointUrl = string.Format("{0}/clubs/{1}", endpoint, clubId);
            sendType = VelrilixRequestType.GET;

            m_parameters.Add("clubId", clubId);
        }
    }

    public class ClubChangePropertyRequest : WebRequest
    {
        /// <summary>
        /// Constructor for ClubChangePropertyRequest
        /// </summary>
        public ClubChangePropertyRequest(Dictionary<string, object> properties, string clubId, string executorUserId, string endpoint,
            Action<WebResponse, WebRequest> onComplete)
            : base(endpoint, onComplete)
        {
            endpointUrl = string.Format("{0}/clubs/{1}/changeproperty", endpoint, clubId);
            if (properties != null)
            {
                // Each property key is copied to the top level of the parameters next to an
                // executor object holding the acting user's ID; a null dictionary sends only the
                // executor.
                foreach (var kvp in properties)
                {
                    m_parameters.Add(kvp.Key, kvp.Value);
                }
            }

            Dictionary<string, string> executor = new Dictionary<string, string>();
            executor.Add("userId", executorUserId);
            m_parameters.Add("executor", executor);
        }
    }

    public class ClubMembersRequest : WebRequest
    {
        /// <summary>
        /// Constructor for ClubMembersRequest
        /// </summary>
        public ClubMembersRequest(string clubId, string endpoint, Action<WebResponse, WebRequest> onComplete) : base(endpoint, onComplete)
        {
            // GET endpoint/clubs/{clubId}/members; ClubMembers sends this with no user ID.
            endpointUrl = string.Format("{0}/clubs/{1}/members", endpoint, clubId);
            sendType = VelrilixRequestType.GET;

            m_parameters.Add("clubId", clubId);
        }
    }

    public class ClubJoinRequest : WebRequest
    {
        /// <summary>
        /// Constructor for ClubJoinRequest
        /// </summary>
        public ClubJoinRequest(string clubId, string userId, string userData, string endpoint, Action<WebResponse, WebRequest> onComplete)
            : base(endpoint, onComplete)
        {
            endpointUrl = string.Format("{0}/clubs/{1}/join", endpoint, clubId);

            m_parameters.Add("clubId", clubId);

            // The joining user's ID and user data travel together in an executor object.
            Dictionary<string, string> executor = new Dictionary<string, string>();
            executor.Add("userId", userId);
            executor.Add("userData", userData);
            m_parameters.Add("executor", executor);
        }
    }

    public class ClubJoinsRequest : WebRequest
    {
        /// <summary>
        /// Constructor for ClubJoinsRequest
        /// </summary>
        public ClubJoinsRequest(string clubId, string userId, string endpoint, Action<WebResponse, WebRequest> onComplete) :
            base(endpoint, onComplete)
        {
            // GET endpoint/clubs/{clubId}/joins; the ID of the user asking is sent as adminUserId.
            endpointUrl = string.Format("{0}/clubs/{1}/joins", endpoint, clubId);
            sendType = VelrilixRequestType.GET;

            m_parameters.Add("clubId", clubId);
            m_parameters.Add("adminUserId", userId);
        }
    }

    public class ClubRespondJoinRequest : WebRequest
    {
        /// <summary>
        /// The join ID selects the request in the path, and replyAction is the enum name, such as
        /// ACCEPT, rather than its number; the responding user goes in executor.
        /// </summary>
        public ClubRespondJoinRequest(string clubId, string userId, string joinId, Club.ClubJoinAction replyAction, string endpoint,
            Action<WebResponse, WebRequest> onComplete)
        : base(endpoint, onComplete)
        {
            endpointUrl = string.Format("{0}/clubs/{1}/join/{2}", endpoint, clubId, joinId);

            m_parameters.Add("clubId", clubId);
            m_parameters.Add("replyAction", replyAction.ToString());

            Dictionary<string, string> executor = new Dictionary<string, string>();
            executor.Add("userId", userId);
            m_parameters.Add("executor", executor);
        }
    }
    #endregion
}
