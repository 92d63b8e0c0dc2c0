/*
 * Drives the client side of clubs. Each public operation builds a request, hands it to the
 * injected web interface callback, and in the request's completion lambda runs ParseResponse and
 * reports a ClubResponseCode to the caller. The user's own club is cached in m_userClub.
 * QueryUserClub and CreateClub set that cache. Every Club built here receives OnUserLeaveClub, so
 * leaving through any of them clears it. The user ID and level come from delegates read when each
 * request is built, not from stored values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Core;
using Velrilix.Library.VelrilixTime;

namespace Velrilix.Library.Clubs
{
    public class ClubsController : VelrilixController
    {
        public delegate string GetUserIDFunc();
        public delegate int GetUserLevelFunc();

        /// <summary>
        /// Base URL passed to every request and to every Club built here.
        /// </summary>
        private string m_endpoint;
        /// <summary>
        /// Sends a request; every operation ends by handing its request to this callback.
        /// </summary>
        private Action<WebRequest> m_webInterfaceCB;
        /// <summary>
        /// Called at request time, so a change of user is seen on the next call.
        /// </summary>
        private GetUserIDFunc m_GetUserID;
        private GetUserLevelFunc m_GetUserLevel;
        /// <summary>
        /// May be null; GetUserDataString then sends an empty string.
        /// </summary>
        private ClubUserDataFactory m_userDataFactory;
        /// <summary>
        /// Not used by this class itself; it is only passed into the Club instances it builds.
        /// </summary>
        VelrilixTimeController timeController;

        /// <summary>
        /// Null until QueryUserClub or CreateClub gets a club back; reset to null by
        /// OnUserLeaveClub.
        /// </summary>
        private Club m_userClub;

        public ClubsController(string endpoint, GetUserIDFunc getUserID, GetUserLevelFunc getUserLevel, ClubUserDataFactory clubUserDataFactory, VelrilixTimeController timeController, Action<WebRequest> webInterfaceCB)
        {
            m_endpoint = endpoint;
            m_GetUserID = getUserID;
            m_GetUserLevel = getUserLevel;
            m_userDataFactory = clubUserDataFactory;
            m_webInterfaceCB = webInterfaceCB;
            this.timeController = timeController;
        }

        /// <summary>
        /// Returns the cached club without a network call, so it is null before a successful query
        /// or create.
        /// </summary>
        public Club GetClub()
        {
            return m_userClub;
        }

        public string GetUserID()
        {
            return m_GetUserID();
        }

        public ClubUserDataFactory GetUserDataFactory()
        {
            return m_userDataFactory;
        }

        /// <summary>
        /// On a successful response, the body is parsed as T and the code is read from its
        /// errorCode. On a failed response, outObj stays null and a non-negative transport code is
        /// cast straight to ClubResponseCode without a definition check. For example, code 3
        /// becomes (ClubResponseCode)3, while -1 leaves Unknown.
        /// </summary>
        protected void ParseResponse<T>(WebResponse response, out ClubResponseCode outCode, out T outObj) where T: ClubResponseBase
        {
            outCode = ClubResponseCode.Unknown;
            outObj = null;

            if (response.Success)
            {
                outObj = JSONHelper.Parse<T>(response.ResponseText);
                outCode = outObj.GetResponseCode();
            }
            else if (response.GetVelrilixErrorCode() >= 0)
            {
                outCode = (ClubResponseCode)response.GetVelrilixErrorCode();
            }
        }


        #region Query User Club
        //--------------------------------------------------
        public void QueryUserClub(Action<ClubResponseCode, Club> onComplete)
        {
            ClubsRequest request = new ClubsRequest(m_GetUserID(), m_endpoint, (response, req) =>
            {
                // Cleared first, so a failed request or a bad club list leaves the user with no
                // cached club.
                m_userClub = null;

                ClubResponseCode responseCode = ClubResponseCode.Unknown;
                ClubsResponse parsedClubResponse = null;

                ParseResponse<ClubsResponse>(response, out responseCode, out parsedClubResponse);

                ClubData userClubData = null;
                if (parsedClubResponse != null)
                {
                    List<ClubData> clubDatas = parsedClubResponse.clubs;
                    // Exactly one club is expected. An empty list or more than one club is logged
                    // and treated as no club, while the parsed response code is still passed on.
                    if (clubDatas == null || clubDatas.Count == 0)
                    {
                        UnityEngine.Debug.LogError("Error invalid club list in query!");
                    }
                    else if (clubDatas.Count > 1)
                    {
                        UnityEngine.Debug.LogError("Error multiple clubs returned for a user!");
                    }
                    else
                    {
                        userClubData = clubDatas[0];
                    }
                }

                if (userClubData != null)
                {
                    // OnUserLeaveClub lets a leave made through this Club clear the controller's
                    // cache.
                    m_userClub = new Club(m_endpoint, userClubData, m_GetUserID, m_userDataFactory, OnUserLeaveClub, timeController, m_webInterfaceCB);
                }

                if (onComplete != null)
                {
                    onComplete(responseCode, m_userClub);
                }
            } );

            m_webInterfaceCB(request);
        }

        #endregion

        #region Create Club
        //--------------------------------------------------
        public void CreateClub(ClubData requestedClubData, Action<ClubResponseCode, Club> onComplete)
        {
            // No request is sent while a club is cached; the caller gets OK together with the
            // existing club.
            if (m_userClub != null)
            {
                UnityEngine.Debug.LogError("User is currently part of a club, they cannot create one until they leave it.");

                if (onComplete != null)
                {
                    onComplete(ClubResponseCode.OK, m_userClub);
                }

                return;
            }

            // The user ID, level and encoded user data are all read now, when the request is
            // built.
            ClubCreateRequest request = new ClubCreateRequest(requestedClubData.description, requestedClubData.icon, requestedClubData.lang,
                requestedClubData.maxMemberCount, requestedClubData.name, requestedClubData.isPrivate, requestedClubData.region, requestedClubData.minimumMemberLevel, m_GetUserID(), m_GetUserLevel(), GetUserDataString(), m_endpoint, (response, req) =>
            {
                ClubResponse parsedClubResponse = null;

                ClubResponseCode responseCode = ClubResponseCode.Unknown;
                ParseResponse<ClubResponse>(response, out responseCode, out parsedClubResponse);

                // The cache is set only when the body holds a club; otherwise it stays null, as
                // the guard above required.
                if (parsedClubResponse != null && parsedClubResponse.club != null)
                {
                    m_userClub = new Club(m_endpoint, parsedClubResponse.club, m_GetUserID, m_userDataFactory, OnUserLeaveClub, timeController, m_webInterfaceCB);
                }

                if (onComplete != null)
                {
                    onComplete(responseCode, m_userClub);
                }
            });

            m_webInterfaceCB(request);
        }

        #endregion

        #region Club Search
        //--------------------------------------------------
        public void ClubSearch(string nameMatch, int minClubLevel, int minMembers, int maxMembers, int minUserLevel, int clubLevelMatch, string lang, string region, string creator, int limit, Action<ClubResponseCode, ClubsResponse> onComplete)
        {
            // The search results go straight to the caller and leave the cached club untouched.
            ClubSearchRequest request = new ClubSearchRequest(nameMatch, minClubLevel, minMembers, maxMembers, minUserLevel,
                clubLevelMatch, lang, region, creator, limit, m_endpoint, (response, req) =>
            {
                ClubsResponse parsedClubResponse = null;

                ClubResponseCode responseCode = ClubResponseCode.Unknown;
                ParseResponse<ClubsResponse>(response, out responseCode, out parsedClubResponse);

                if (onComplete != null)
                {
                    onComplete(responseCode, parsedClubResponse);
                }

            });

            m_webInterfaceCB(request);
        }

        #endregion

        #region Query Club Applications
        //--------------------------------------------------
        public void QueryClubApplications(Action<ClubResponseCode, ClubJoinsResponse> onComplete)
        {
            // The reply is handed on as parsed, with no change to the cache.
            ClubApplicationsRequest request = new ClubApplicationsRequest(m_GetUserID(), m_endpoint, (response, req) =>
            {
                ClubJoinsResponse parsedResponse = null;

                ClubResponseCode responseCode = ClubResponseCode.Unknown;
                ParseResponse<ClubJoinsResponse>(response, out responseCode, out parsedResponse);

                if (onComplete != null)
                {
                    onComplete(responseCode, parsedResponse);
                }
            });

            m_webInterfaceCB(request);
        }

        #endregion

        #region Query invites
        //--------------------------------------------------
        public void QueryClubInvites(Action<ClubResponseCode, ClubInvitesResponse> onComplete)
        {
            // The openOnly argument is left at its default of true.
            ClubInvitesRequest request = new ClubInvitesRequest(m_GetUserID(), m_endpoint, (response, req) =>
            {
                ClubInvitesResponse parsedResponse = null;

                ClubResponseCode responseCode = ClubResponseCode.Unknown;
                ParseResponse<ClubInvitesResponse>(response, out responseCode, out parsedResponse);

                if (onComplete != null)
                {
                    onComplete(responseCode, parsedResponse);
                }
            });

            m_webInterfaceCB(request);
        }

        #endregion

        #region Respond To Invite
        //--------------------------------------------------
        public void RespondToClubInvite(string inviteId, bool accept, Action<ClubResponseCode, string> onComplete)
        {
            // Accepting an invite does not set m_userClub here; only QueryUserClub or CreateClub
            // fill the cache.
            ClubRespondInviteRequest request = new ClubRespondInviteRequest(inviteId, m_GetUserID(), GetUserDataString(), accept, m_endpoint, (response, req) =>
            {
                ClubResponseBase parsedResponse = null;

                ClubResponseCode responseCode = ClubResponseCode.Unknown;
                ParseResponse<ClubResponseBase>(response, out responseCode, out parsedResponse);

                if (onComplete != null)
                {
                    // The caller gets the raw response body; the parsed object is used only to
                    // derive the code.
                    onComplete(responseCode, response.ResponseText);
                }
            });

            m_webInterfaceCB(request);
        }

        #endregion

        #region Join Club
        //--------------------------------------------------
        public void JoinClub(string clubId, Action<ClubResponseCode, string> onComplete)
        {
            // As with invites, joining does not update the cached club.
            ClubJoinRequest request = new ClubJoinRequest(clubId, m_GetUserID(), GetUserDataString(), m_endpoint, (response, req) =>
            {
                ClubResponseBase parsedResponse = null;

                ClubResponseCode responseCode = ClubResponseCode.Unknown;
                ParseResponse<ClubResponseBase>(response, out responseCode, out parsedResponse);

                if (onComplete != null)
                {
                    onComplete(responseCode, response.ResponseText);
                }
            });

            m_webInterfaceCB(request);
        }

        #endregion

        #region Query Club
        //--------------------------------------------------
        public void QueryClub(string clubId, Action<ClubResponseCode, Club> onComplete)
        {
            ClubRequest request = new ClubRequest(clubId, m_endpoint, (response, req) =>
            {
                ClubResponseCode responseCode = ClubResponseCode.Unknown;
                ClubResponse parsedResponse = null;
                Club retrievedClub = null;

                ParseResponse<ClubResponse>(response, out responseCode, out parsedResponse);

                // A Club is built only when the body parsed and carries a club.
                if (parsedResponse != null && parsedResponse.club != null)
                {
                    // The queried club is returned but never cached. It still gets
                    // OnUserLeaveClub, so leaving through it clears the user's cache.
                    retrievedClub = new Club(m_endpoint, parsedResponse.club, m_GetUserID, m_userDataFactory, OnUserLeaveClub, timeController, m_webInterfaceCB);
                }

                if (onComplete != null)
                {
                    onComplete(responseCode, retrievedClub);
                }
            });

            m_webInterfaceCB(request);
        }

        #endregion

        /// <summary>
        /// Returns an empty string when the factory or its user data is null, and the encoded user
        /// data otherwise.
        /// </summary>
        private string GetUserDataString()
        {
            if (m_userDataFactory == null)
            {
                return string.Empty;
            }

            ClubUserData userData = m_userDataFactory.GetUserData();

            if (userData == null)
            {
                return string.Empty;
            }

            return userData.EncodeUserData();
        }

        /// <summary>
        /// Handed to every Club built here as its leave callback.
        /// </summary>
        private void OnUserLeaveClub()
        {
            m_userClub = null;
        }
    }
}
