/*
 * Defines one request type per club server action. Each constructor passes the endpoint and
 * callback to WebRequest, then replaces endpointUrl with a path built from the endpoint and IDs,
 * and fills m_parameters with the body. Actions performed by a user send an "executor" dictionary
 * holding that user's ID. Actions aimed at another user also send a "target" dictionary. The two
 * listing requests switch sendType to GET, and the rest keep the base class's send type.
 */
using Velrilix.Core;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Velrilix.Library.Clubs
{
    public class ClubChangeRoleRequest : WebRequest
    {
        public ClubChangeRoleRequest(string clubId, string executorUserId, string targetUserId, Club.ClubRole role, string endpoint, Action<WebResponse, WebRequest> onComplete)
            : base(endpoint, onComplete)
        {
            // Assigned after the base constructor, so it replaces whatever URL the base set; for
            // example, endpoint "api" and clubId "c1" give "api/clubs/c1/changerole".
            endpointUrl = string.Format("{0}/clubs/{1}/changerole", endpoint, clubId);

            // The club ID travels both in the path and in the body.
            m_parameters.Add("clubId", clubId);

            Dictionary<string, string> executor = new Dictionary<string, string>();
            executor.Add("userId", executorUserId);
            m_parameters.Add("executor", executor);

            Dictionary<string, string> target = new Dictionary<string, string>();
            target.Add("userId", targetUserId);
            // The role is sent as its enum member name, not its numeric value.
            target.Add("role", role.ToString());

            m_parameters.Add("target", target);
        }
    }

    public class ClubDeleteRequest : WebRequest
    {
        public ClubDeleteRequest(string clubId, string userId, string endpoint, Action<WebResponse, WebRequest> onComplete)
            :base(endpoint, onComplete)
        {
            // Only the acting user is sent; no target dictionary is built for a delete.
            endpointUrl = string.Format("{0}/clubs/{1}/delete", endpoint, clubId);

            m_parameters.Add("clubId", clubId);

            Dictionary<string, string> executor = new Dictionary<string, string>();
            executor.Add("userId", userId);
            m_parameters.Add("executor", executor);
        }
    }

    public class ClubLeaveRequest : WebRequest
    {
        public ClubLeaveRequest(string clubId, string userId, string endpoint, Action<WebResponse, WebRequest> onComplete)
            :base(endpoint, onComplete)
        {
            // Only the acting user is sent, as "executor", for a leave.
            endpointUrl = string.Format("{0}/clubs/{1}/leave", endpoint, clubId);

            m_parameters.Add("clubId", clubId);

            Dictionary<string, string> executor = new Dictionary<string, string>();
            executor.Add("userId", userId);
            m_parameters.Add("executor", executor);
        }
    }

    public class ClubKickRequest : WebRequest
    {
        public ClubKickRequest(string clubId, string executorUserId, string targetUserId, string endpoint, Action<WebResponse, WebRequest> onComplete)
            :base(endpoint, onComplete)
        {
            // The removed user goes in "target", and the acting user in "executor".
            endpointUrl = string.Format("{0}/clubs/{1}/kick", endpoint, clubId);

            m_parameters.Add("clubId", clubId);

            Dictionary<string, string> executor = new Dictionary<string, string>();
            executor.Add("userId", executorUserId);
            m_parameters.Add("executor", executor);

            Dictionary<string, string> target = new Dictionary<string, string>();
            target.Add("userId", targetUserId);

            m_parameters.Add("target", target);
        }
    }

    public class ClubInviteRequest : WebRequest
    {
        public ClubInviteRequest(string clubId, string executorUserId, string targetUserId, string endpoint, Action<WebResponse, WebRequest> onComplete)
            : base(endpoint, onComplete)
        {
            // The body has the same shape as a kick; only the path differs.
            endpointUrl = string.Format("{0}/clubs/{1}/invite", endpoint, clubId);

            m_parameters.Add("clubId", clubId);

            Dictionary<string, string> executor = new Dictionary<string, string>();
            executor.Add("userId", executorUserId);
            m_parameters.Add("executor", executor);

            Dictionary<string, string> target = new Dictionary<string, string>();
            target.Add("userId", targetUserId);

            m_parameters.Add("target", target);
        }
    }

    public class ClubInvitesRequest : WebRequest
    {
        public ClubInvitesRequest (string userId, string endpoint, Action<WebResponse, WebRequest> onComplete, bool openOnly = true)
            : base(endpoint, onComplete)
        {
            // The user ID is not in this path; it goes in the "user" parameter.
            endpointUrl = string.Format("{0}/invites", endpoint);

            sendType = VelrilixRequestType.GET;

            m_parameters.Add("user", userId);
            // Stored as a bool, not a string, so this request's parameters mix value types; it
            // defaults to true.
            m_parameters.Add("openOnly", openOnly);
        }
    }

    public class ClubApplicationsRequest : WebRequest
    {
        public ClubApplicationsRequest(string userID, string endpoint, Action<WebResponse, WebRequest> onComplete)
            : base(endpoint, onComplete)
        {
            // The user ID appears both in the path and as the "userId" parameter.
            endpointUrl = string.Format("{0}/users/{1}/joinrequests", endpoint, userID);

            sendType = VelrilixRequestType.GET;

            m_parameters.Add("userId", userID);
        }
    }

    public class ClubRespondInviteRequest : WebRequest
    {
        public ClubRespondInviteRequest(string inviteId, string userId, string userData, bool accept, string endpoint, Action<WebResponse, WebRequest> onComplete)
            : base(endpoint, onComplete)
        {
            // The accept flag only chooses the path; the body is identical for accept and refuse.
            if (accept)
            {
                endpointUrl = string.Format("{0}/invites/accept", endpoint);
            }
            else
            {
                endpointUrl = string.Format("{0}/invites/refuse", endpoint);
            }

            m_parameters.Add("inviteId", inviteId);

            Dictionary<string, string> executor = new Dictionary<string, string>();
            executor.Add("userId", userId);
            // This is the encoded text from the club user data factory, which is empty when the
            // factory gives no data.
            executor.Add("userData", userData);
            m_parameters.Add("executor", executor);
        }
    }
}
