/*
 * Wraps one club on the client. Read-only properties come from a ClubData snapshot, and member and
 * join-request lists come through two Cache subclasses. Each change is built as a WebRequest and
 * handed to the web interface callback. Every response handler derives a ClubResponseCode from the
 * transport error code, replaces it with the body's code when the request succeeded, and passes
 * the code and raw text to the caller. Some handlers also patch the local snapshot or mark a cache
 * dirty so later reads reflect the change. The bottom of the file holds the serializable response
 * data classes.
 */
using Velrilix.Core;
using System;
using Facebook.Unity;
using System.Collections.Generic;
using Velrilix.Library.VelrilixTime;

namespace Velrilix.Library.Clubs
{
    public class Club
    {
        /// <summary>
        /// Called when each request is built to get the acting user's ID, so a change of signed-in
        /// user takes effect on the next request.
        /// </summary>
        private ClubsController.GetUserIDFunc m_GetUserID;
        /// <summary>
        /// Run by LeaveClub after the server confirms the leave.
        /// </summary>
        private Action m_onUserLeaveClub;
        /// <summary>
        /// Sends every request built by this class and by its two caches.
        /// </summary>
        private Action<WebRequest> m_webInterfaceCB;
        private string m_endpoint;

        /// <summary>
        /// QueryUserRole maps member role strings to these names with Enum.Parse, which is
        /// case-sensitive, so the server's strings must match exactly or the parse throws.
        /// </summary>
        public enum ClubRole
        {
            OWNER,
            ADMIN,
            MEMBER,
            GUEST
        }

        /// <summary>
        /// RespondToJoinRequest sends the member name, such as ACCEPT, not the number.
        /// </summary>
        public enum ClubJoinAction
        {
            ACCEPT = 1,
            REJECT = 2,
            BLOCK = 3
        }

        private ClubData m_clubData;
        private ClubMembers membersCache;
        private ClubJoinRequests requestsCache;

        public Club(string endpoint, ClubData clubData, ClubsController.GetUserIDFunc getUserID, ClubUserDataFactory clubUserDataFactory,
            System.Action onUserLeaveClub, VelrilixTimeController timeController, Action<WebRequest> webInterfaceCB)
        {
            m_endpoint = endpoint;
            m_clubData = clubData;
            m_GetUserID = getUserID;
            m_onUserLeaveClub = onUserLeaveClub;
            m_webInterfaceCB = webInterfaceCB;

            // Lifetime 0 means both caches are always expired, so every read goes to the server;
            // overlapping reads still share one request through each cache's callback queue.
            membersCache = new ClubMembers(endpoint, clubData.id, clubUserDataFactory, webInterfaceCB, timeController, 0);
            requestsCache = new ClubJoinRequests(endpoint, clubData.id, getUserID, clubUserDataFactory, webInterfaceCB, timeController, 0);
        }

        public string ClubID
        {
            get { return m_clubData.id; }
        }

        public string OwnerID
        {
            get { return m_clubData.owner; }
        }

        public string Name
        {
            get { return m_clubData.name; }
        }

        public string Description
        {
            get { return m_clubData.description; }
        }

        public string Icon
        {
            get { return m_clubData.icon; }
        }

        public bool IsPrivate
        {
            get { return m_clubData.isPrivate; }
        }

        public string Region
        {
            get { return m_clubData.region; }
        }

        public string Lang
        {
            get { return m_clubData.lang; }
        }

        public int MaxMemberCount
        {
            get { return m_clubData.maxMemberCount; }
        }

        public int CurrentMemberCount
        {
            get { return m_clubData.currentMemberCount; }
        }

        public void GetClubMembers(Action<ClubResponseCode, List<ClubMemberData>> onComplete)
        {
            membersCache.GetMemberData(onComplete);
        }

        public void GetJoinRequests(Action<ClubResponseCode, ClubJoinsResponse> onComplete)
        {
            requestsCache.GetJoinRequests(onComplete);
        }

        /// <summary>
        /// Sends only fields that differ from the snapshot. Empty strings mean leave as is, so this
        /// cannot clear a field, while isPrivate is always compared. For example, snapshot
        /// description "a" and update "b" with an empty icon sends just description.
        /// </summary>
        public void UpdateClubProperty(ClubData updatedClubData, Action<ClubResponseCode, string> onComplete)
        {
            Dictionary<string, object> propertyUpdates = new Dictionary<string, object>();
            if (!String.IsNullOrEmpty(updatedClubData.description) && m_clubData.description != updatedClubData.description)
            {
                propertyUpdates.Add("description", updatedClubData.description);
            }

            if (!String.IsNullOrEmpty(updatedClubData.icon) && m_clubData.icon != updatedClubData.icon)
            {
                propertyUpdates.Add("icon", updatedClubData.icon);
            }

            if (!String.IsNullOrEmpty(updatedClubData.lang) && m_clubData.lang != updatedClubData.lang)
            {
                propertyUpdates.Add("lang", updatedClubData.lang);
            }

            if (!String.IsNullOrEmpty(updatedClubData.region) && m_clubData.region != updatedClubData.region)
            {
                propertyUpdates.Add("region", updatedClubData.region);
            }

            if (m_clubData.isPrivate != updatedClubData.isPrivate)
            {
                propertyUpdates.Add("private", updatedClubData.isPrivate);
            }

            // Nothing changed: answers OK without a network call.
            if (propertyUpdates.Count <= 0)
            {
                if (onComplete != null)
                {
                    onComplete(ClubResponseCode.OK, "No change");
                }
                return;
            }

            ClubChangePropertyRequest request = new ClubChangePropertyRequest(propertyUpdates, ClubID, m_GetUserID(), m_endpoint,
                delegate (WebResponse response, WebRequest originalRequest)
                {
                    // Starts from the transport error code; a successful response replaces it with
                    // the code from the body.
                    ClubResponseCode respCode = GetClubResponseCode(response);
                    if (response.Success)
                    {
                        ClubResponseBase resp = JSONHelper.Parse<ClubResponseBase>(response.ResponseText);
                        respCode = resp.GetResponseCode();
                        if (!resp.HasErrorCode())
                        {
                            // The snapshot is patched only after the server reports no error;
                            // non-empty fields are copied even when equal, which leaves them
                            // unchanged.
                            if (!String.IsNullOrEmpty(updatedClubData.description))
                            {
                                m_clubData.description = updatedClubData.description;
                            }
                            if (!String.IsNullOrEmpty(updatedClubData.icon))
                            {
                                m_clubData.icon = updatedClubData.icon;
                            }
                            if (!String.IsNullOrEmpty(updatedClubData.lang))
                            {
                                m_clubData.lang = updatedClubData.lang;
                            }
                            if (!String.IsNullOrEmpty(updatedClubData.region))
                            {
                                m_clubData.region = updatedClubData.region;
                            }
                            if (m_clubData.isPrivate != updatedClubData.isPrivate)
                            {
                                m_clubData.isPrivate = updatedClubData.isPrivate;
                            }
                        }
                    }

                    if (onComplete != null)
                    {
                        onComplete(respCode, response.ResponseText);
                    }
                });

            m_webInterfaceCB(request);
        }

        /// <summary>
        /// The leave callback runs only when the request succeeded and the body has no error code;
        /// a missing callback is logged, and the caller is still answered.
        /// </summary>
        public void LeaveClub(Action<ClubResponseCode, string> onComplete)
        {
            ClubLeaveRequest request = new ClubLeaveRequest(ClubID, m_GetUserID(), m_endpoint,
                delegate (WebResponse response, WebRequest originalRequest)
                {
                    ClubResponseCode respCode = GetClubResponseCode(response);
                    if (response.Success)
                    {
                        ClubResponseBase resp = JSONHelper.Parse<ClubResponseBase>(response.ResponseText);
                        respCode = resp.GetResponseCode();
                        if (!resp.HasErrorCode())
                        {
                            if (m_onUserLeaveClub != null)
                            {
                                m_onUserLeaveClub();
                            }
                            else
                            {
                                UnityEngine.Debug.LogError("Error in LeaveClub: OnUserLeaveClub callback is not defined");
                            }
                        }
                    }

                    if (onComplete != null)
                    {
                        onComplete(respCode, response.ResponseText);
                    }
                });

            m_webInterfaceCB(request);
        }

        /// <summary>
        /// Fetches members through the cache and returns GUEST when the user is absent, including
        /// when the fetch fails and the list comes back empty. If several entries match, the last
        /// one wins.
        /// </summary>
        public void QueryUserRole(string userID, Action<ClubResponseCode, ClubRole> onComplete)
        {
            membersCache.GetMemberData(delegate (ClubResponseCode code, List<ClubMemberData> members)
            {
                ClubRole result = ClubRole.GUEST;

                foreach (ClubMemberData member in members)
                {
                    if (member.userId == userID)
                    {
                        result = (ClubRole) Enum.Parse(typeof(ClubRole), member.role);
                    }
                }

                onComplete(code, result);
            });
        }

        /// <summary>
        /// Any successful transport response marks the members cache dirty, whatever the body's
        /// code, so the next read refetches.
        /// </summary>
        public void ChangeRole(string targetUserID, ClubRole newRole, Action<ClubResponseCode, string> onComplete)
        {
            string userId = m_GetUserID();
            ClubChangeRoleRequest request = new ClubChangeRoleRequest(ClubID, userId, targetUserID, newRole, m_endpoint,
                delegate (WebResponse response, WebRequest originalRequest)
                {
                    ClubResponseCode respCode = GetClubResponseCode(response);
                    if (response.Success)
                    {
                        ClubResponseBase resp = JSONHelper.Parse<ClubResponseBase>(response.ResponseText);
                        respCode = resp.GetResponseCode();
                        membersCache.SetDirty();
                    }

                    if (onComplete != null)
                    {
                        onComplete(respCode, response.ResponseText);
                    }
                });

            m_webInterfaceCB(request);
        }

        /// <summary>
        /// Changes no local state; only forwards the server's result.
        /// </summary>
        public void InviteUser(string inviteeUserID, Action<ClubResponseCode, string> onComplete)
        {
            string userId = m_GetUserID();
            ClubInviteRequest request = new ClubInviteRequest(ClubID, userId, inviteeUserID, m_endpoint,
                delegate (WebResponse response, WebRequest originalRequest)
                {
                    ClubResponseCode respCode = GetClubResponseCode(response);
                    if (response.Success)
                    {
                        ClubResponseBase resp = JSONHelper.Parse<ClubResponseBase>(response.ResponseText);
                        respCode = resp.GetResponseCode();
                    }

                    if (onComplete != null)
                    {
                        onComplete(respCode, response.ResponseText);
                    }
                });

            m_webInterfaceCB(request);
        }

        /// <summary>
        /// The local member count drops on transport success, before the body's code is read.
        /// </summary>
        public void KickUser(string userId, Action<ClubResponseCode, string> onComplete)
        {
            string ownerID = m_GetUserID();
            ClubKickRequest request = new ClubKickRequest(ClubID, ownerID, userId, m_endpoint,
                delegate (WebResponse response, WebRequest originalRequest)
                {
                    ClubResponseCode respCode = GetClubResponseCode(response);
                    if (response.Success)
                    {
                        m_clubData.currentMemberCount--;

                        ClubResponseBase resp = JSONHelper.Parse<ClubResponseBase>(response.ResponseText);
                        respCode = resp.GetResponseCode();
                        membersCache.SetDirty();
                    }

                    if (onComplete != null)
                    {
                        onComplete(respCode, response.ResponseText);
                    }
                });

            m_webInterfaceCB(request);
        }

        /// <summary>
        /// On transport success an ACCEPT adds one to the local member count, and the join-request
        /// cache is marked dirty so the next GetJoinRequests refetches.
        /// </summary>
        public void RespondToJoinRequest(string joinId, ClubJoinAction joinAction, System.Action<ClubResponseCode, string> onComplete)
        {
            ClubRespondJoinRequest request = new ClubRespondJoinRequest(ClubID, m_GetUserID(), joinId, joinAction, m_endpoint,
                delegate (WebResponse response, WebRequest originalRequest)
                {
                    ClubResponseCode respCode = GetClubResponseCode(response);
                    if (response.Success)
                    {
                        if (joinAction == ClubJoinAction.ACCEPT)
                        {
                            m_clubData.currentMemberCount++;
                        }

                        ClubResponseBase resp = JSONHelper.Parse<ClubResponseBase>(response.ResponseText);
                        respCode = resp.GetResponseCode();
                        requestsCache.SetDirty();
                    }

                    if (onComplete != null)
                    {
                        onComplete(respCode, response.ResponseText);
                    }
                });

            m_webInterfaceCB(request);
        }

        /// <summary>
        /// Negative codes map to Unknown; others are cast straight to the enum, so server numbers
        /// must line up with ClubResponseCode values.
        /// </summary>
        private ClubResponseCode GetClubResponseCode(WebResponse response)
        {
            ClubResponseCode result = ClubResponseCode.Unknown;
            int respCode = response.GetVelrilixErrorCode();
            if (respCode > -1)
            {
                result = (ClubResponseCode) respCode;
            }
            return result;
        }
    }

    /// <summary>
    /// Clubs API object definitions
    /// </summary>
    #region Clubs Response Objects
    [System.Serializable]
    public class ClubData
    {
        public string description;
        public int maxMemberCount;
        public int currentMemberCount;
        public int minimumMemberLevel;
        public string name;
        public string region;
        public string id;
        public string icon;
        public string owner;
        public bool isPrivate;
        public string lang;

        /// <summary>
        /// Defaults for a new club: 10 max members, minimum level 1, language en, zero current
        /// members.
        /// </summary>
        public ClubData()
        {
            currentMemberCount = 0;
            maxMemberCount = 10;
            minimumMemberLevel = 1;
            lang = "en";
        }

        /// <summary>
        /// Field-by-field copy, so a field added to ClubData must also be added here or clones drop
        /// it.
        /// </summary>
        public ClubData Clone()
        {
            return new ClubData {
                name = name,
                description = description,
                region = region,
                icon = icon,
                currentMemberCount = currentMemberCount,
                maxMemberCount = maxMemberCount,
                id = id,
                owner = owner,
                isPrivate = isPrivate,
                lang = lang,
                minimumMemberLevel = minimumMemberLevel
            };
        }
    }

    [System.Serializable]
    public class ClubJoinRequestData
    {
        public double closeAt;
        public double createAt;
        public string id;
        public string status;
        /// <summary>
        /// Raw user data string; ClubJoinRequests decodes it into clubUserData when it has a
        /// factory.
        /// </summary>
        public string userData;
        public string userId;

        //Populated from userData with userdatafactory in controller
        public ClubUserData clubUserData;
    }

    /// <summary>
    /// role holds a ClubRole name as text, parsed by Club.QueryUserRole.
    /// </summary>
    [System.Serializable]
    public class ClubMemberData
    {
        public string userId;
        /// <summary>
        /// Decoded into clubUserData by ClubMembers when a factory is set.
        /// </summary>
        public string userData;
        public string role;
        public string clubId;

        //Populated from userData with userdatafactory in controller
        public ClubUserData clubUserData;
    }

    [System.Serializable]
    public class ClubInviteData
    {
        public ClubData club;
        public DateTime createAt;
        public string id;
        public string inviterId;
        public string status;
        public string userId;
    }
    #endregion
}
