using UnityEngine;

namespace Velrilix.Library.Clubs
{
    /// <summary>
    /// Values are explicit and not contiguous, so new codes must take an unused number rather than
    /// be inserted by position, or existing codes would shift meaning.
    /// </summary>
    public enum ClubResponseCode
    {
        OK = 0,
        // The names the club views compare against for success.
        SUCCESS = OK,
        SUCCESSFUL = OK,
        /// <summary>
        /// User error when creating a club 
        /// </summary>
        MaxClubNumberReached = 1,
        /// <summary>
        /// User error when executing accept request 
        /// </summary>
        UserNotInvited = 2,
        /// <summary>
        /// User error when executing accept request
        /// </summary>
        AlreadyExistingMember = 3,
        /// <summary>
        /// User error when executing accept request 
        /// </summary>
        MaxClubMemberReached = 4,
        /// <summary>
        /// Values 20 to 29 and 33 to 100 are unused; the gaps separate groups of related codes.
        /// </summary>
        CreatorLevelTooLow = 5,
        ExecutorNotOwner = 6,
        UserNotAMember = 7,
        /// <summary>
        /// Owner attempts to leave club therefore exposing a red flag that the owner needs to assign a new one 
        /// </summary>
        OwnerCannotLeaveClub = 8,
        ExecutorNotAdminOwner = 9,
        /// <summary>
        /// The misspelled name is part of the enum and is referenced as written.
        /// </summary>
        ExecurtorInvalid = 10,
        InvalidSelfOperation = 11,
        InvalidOwnerOperation = 12,
        /// <summary>
        /// A user can only invite each user once.  If the user accepts invitations/requests must be sent to differnt users
        /// </summary>
        DuplicateInvitation = 13,
        ClubNotFound = 14,
        /// <summary>
        /// executer does not meet creation requirements
        /// </summary>
        CreationCriteriaNotMet = 15,
        /// <summary>
        /// user has too many clubs
        /// </summary>
        MaxClubCountReached = 16,
        /// <summary>
        /// If a new club create request uses an existing club name with valid case
        /// </summary>
        ClubNameAlreadyExists = 17,
        /// <summary>
        /// Club name failed profanity check
        /// </summary>
        ProfanityCheckFailed = 18,
        /// <summary>
        /// User is banned
        /// </summary>
        UserBanned = 19,
        /// <summary>
        /// Open join request is in progress
        /// </summary>
        OpenRequestInProgress = 30,
        /// <summary>
        /// User is blocked by the club
        /// </summary>
        UserBlockedByClub = 31,
        /// <summary>
        /// User is not allowed to join directly as the club requires invitation join
        /// </summary>
        JoinRequestClosed = 32,
        /// <summary>
        /// Invitation id could not be found
        /// </summary>
        InvitationNotFound = 101,
        /// <summary>
        /// The invitation was closed previously (possibly by the other client)
        /// </summary>
        InvitationClosed = 102,
        /// <summary>
        /// The user in the request is not a member of the club
        /// </summary>
        InvalidExecutorForInvitation = 103,
        /// <summary>
        /// Inviter no longer member of the club
        /// </summary>
        InviterInvalidForClub = 104,
        /// <summary>
        /// Fallback for any failure that has no specific code above; kept well apart from the
        /// grouped ranges.
        /// </summary>
        Unknown = 500
    }
}
