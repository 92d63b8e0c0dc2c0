/*
 * Runs a scripted pass over the club flow against a live ClubsController and logs each step and
 * result with no assertions. RunFullTest chains the steps through nested callbacks. It creates a
 * club, tries two more creates, queries the user's club, leaves it, creates a new club, joins that
 * club, lists its members, and invites the first member. Every step waits for the previous
 * callback.
 */
using System;
using UnityEngine;
using Velrilix.Core;

namespace Velrilix.Library.Clubs
{
    public class ClubsTests
    {
        /// <summary>
        /// Set by RunFullTest and used by both helpers, so they must not run before it.
        /// </summary>
        static ClubsController g_clubsController;

        public ClubsTests()
        {   
        }

        public static void RunFullTest(ClubsController clubsController)
        {
            g_clubsController = clubsController;
            UnityEngine.Debug.LogError("CreateClub");
            CreateClub("duplicateTest", (firstClub) =>
            {
                // These creates run while the first club is cached, so the controller may return
                // that club without sending a request.
                CreateClub("secondTest", (secondClub) =>
                {
                    // do nothing
                });
                CreateClub("duplicateTest", (secondClub) =>
                {
                    // do nothing
                });

                UnityEngine.Debug.LogError(JSONHelper.ToJson(firstClub));
                UnityEngine.Debug.LogError("Get Clubs");
                GetClubs((result, club) =>
                {
                    UnityEngine.Debug.LogError(result + " " + JSONHelper.ToJson(club));

                    UnityEngine.Debug.LogError("Leave club");
                    // Leaving through the Club clears the controller's cached club, which lets the
                    // next CreateClub send a request.
                    club.LeaveClub((leaveResult, txt) =>
                    {
                        UnityEngine.Debug.LogError(leaveResult + " " + JSONHelper.ToJson(result));

                        UnityEngine.Debug.LogError("CreateClub");
                        CreateClub("newClubTest", (newClub) =>
                        {
                            UnityEngine.Debug.LogError(JSONHelper.ToJson(newClub));

                            UnityEngine.Debug.LogError("JoinClub");
                            // The same user who just created this club asks to join it.
                            g_clubsController.JoinClub(newClub.ClubID, (joinResponse, joinTxt) =>
                            {
                                UnityEngine.Debug.LogError(joinResponse + " " + JSONHelper.ToJson(joinResponse));

                                UnityEngine.Debug.LogError("GetClubMembers");
                                newClub.GetClubMembers((getClubResult, members) =>
                                {
                                    UnityEngine.Debug.LogError(getClubResult + " " + JSONHelper.ToJson(members));

                                    // An invite is sent only when the member list is non-empty,
                                    // and only to the first member.
                                    if (members.Count > 0)
                                    {
                                        newClub.InviteUser(members[0].userId, (inviteResult, inviteTxt) =>
                                        {
                                            //do nothing
                                        });
                                    }
                                });
                            });
                        });
                    });
                });
            });
        }

        private static void GetClubs(Action<ClubResponseCode, Club> onComplete)
        {
            g_clubsController.QueryUserClub((result, club) =>
            {
                onComplete(result, club);
            });

        }

        private static void CreateClub(string clubName, Action<Club> onComplete)
        {
            ClubData data = new ClubData();
            // A null or empty name falls back to "TestClub".
            data.name = string.IsNullOrEmpty(clubName) ? "TestClub" : clubName;
            data.description = "motto";

            data.icon = string.Empty;
            data.region = "Americas";
            data.lang = "English";

            data.owner = "1";
            data.maxMemberCount = 10;
            data.minimumMemberLevel = 1;

            // Despite its name, success is a ClubResponseCode, not a bool.
            g_clubsController.CreateClub(data, (success, club) =>
            {
                UnityEngine.Debug.LogError("CreateClubResponse: " + success);
                onComplete(club);
            });
        }
    }
}
