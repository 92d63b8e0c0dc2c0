/*
 * Holds the reply types for club web calls. A shared base carries the server's error code and
 * message, and each subclass adds one payload, either a single club or a list. The controller
 * parses response JSON into these types and reads the result through GetResponseCode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Core;

namespace Velrilix.Library.Clubs
{
    public class ClubResponseBase
    {
        public int errorCode;
        public string errorMessage;

        public ClubResponseBase()
        {}

        public bool HasErrorCode()
        {
            // Only positive codes count as errors, so zero and negative values report no error.
            return errorCode > 0;
        }

        public ClubResponseCode GetResponseCode()
        {
            // A code with no matching ClubResponseCode member is reported as Unknown instead of
            // being cast to an undefined enum value.
            if (Enum.IsDefined(typeof(ClubResponseCode), errorCode))
            {
                return (ClubResponseCode)errorCode;
            }

            return ClubResponseCode.Unknown;
        }

    }

    public class ClubsResponse : ClubResponseBase
    {
        public List<ClubData> clubs;

        public ClubsResponse()
        {}
    }

    public class ClubResponse : ClubResponseBase
    {
        public ClubData club;

        public ClubResponse()
        { }
    }

    public class ClubMembersresponse : ClubResponseBase
    {
        public List<ClubMemberData> members;

        public ClubMembersresponse()
        { }
    }

    public class ClubInvitesResponse : ClubResponseBase
    {
        public List<ClubInviteData> invites;

        public ClubInvitesResponse()
        { }
    }

    public class ClubJoinsResponse : ClubResponseBase
    {
        public List<ClubJoinRequestData> requests;

        public ClubJoinsResponse()
        { }
    }
}
