using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Leaderboards;
using Velrilix.Library.Clubs;
using Xunit;

// The social jobs and restore purchases, run through the started game against the server stand-in:
// clubs, gifting, leaderboards, feedback.
[Collection("Start")]
public class SocialTests
{
    // A component whose Awake and Start need scene fields, on an inactive object so they never run.
    private static T Unstarted<T>() where T : Component
    {
        GameObject gameObject = new GameObject(typeof(T).Name);
        gameObject.SetActive(false);
        return gameObject.AddComponent<T>();
    }

    // A component as its prefab gives it: each GameObject, Transform and component field it declares
    // filled with one of its own (built the same way, a few levels down), each list empty.
    private static Component Built(Type type, int depth = 3)
    {
        Component component = new GameObject(type.Name).AddComponent(type);
        foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
        {
            if (field.FieldType == typeof(GameObject))
            {
                field.SetValue(component, new GameObject(field.Name));
            }
            else if (field.FieldType == typeof(Transform))
            {
                field.SetValue(component, new GameObject(field.Name).transform);
            }
            else if (typeof(Component).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract && depth > 0)
            {
                field.SetValue(component, Built(field.FieldType, depth - 1));
            }
            else if (field.FieldType == typeof(List<GameObject>))
            {
                field.SetValue(component, new List<GameObject>());
            }
        }
        return component;
    }

    private static T Wait<T>(Action<Action<T>> start) where T : class
    {
        T result = null;
        start(value => result = value);
        Assert.True(EngineLoop.RunUntil(() => result != null, 300));
        return result;
    }

    private static ClubData NewClub(string name, bool isPrivate)
    {
        return new ClubData { name = name, description = "motto", icon = "icon_1", region = "Americas", lang = "en", isPrivate = isPrivate };
    }

    // The answer to a club request the player's game sends.
    private static ClubResponseCode Answer(Action<Action<ClubResponseCode, string>> send)
    {
        return Wait<Tuple<ClubResponseCode, string>>(done => send((code, text) => done(Tuple.Create(code, text)))).Item1;
    }

    private static JObject Executor(string userId)
    {
        return new JObject { ["executor"] = new JObject { ["userId"] = userId, ["userData"] = "" } };
    }

    private static JArray ServerMembers(Server.GameServer server, string clubId)
    {
        return (JArray)TestGame.Get(server, "clubs/clubs/" + clubId + "/members")["members"];
    }

    private static List<ClubMemberData> Members(Club club)
    {
        return Wait<List<ClubMemberData>>(done => club.GetClubMembers((code, list) => done(list)));
    }

    // Job 16: restore purchases from the options window; the billing store holds no paid purchase.
    [Fact]
    public void RestorePurchasesWithNothingPaidGrantsNothing()
    {
        TestGame.WithGame(game =>
        {
            int coins = game.Inventory.Coins;

            Unstarted<BDRestorePurchases>().OnClick();
            EngineLoop.RunFrames(30);

            Assert.Equal(coins, game.Inventory.Coins);
            Assert.Empty(game.m_paymentProvider.GetUnclaimedPurchases());
            bool newReceipts = false;
            game.m_paymentProvider.ProcessNewReceipts(any => newReceipts = any);
            Assert.False(newReceipts);
        });
    }

    // Job 31: the player makes a club, owns it, and it is the club the game finds for the player.
    [Fact]
    public void CreatedClubIsTheUsersClubWithTheUserAsOwner()
    {
        TestGame.WithGame(game =>
        {
            ClubsController clubs = game.m_clubs;

            Tuple<ClubResponseCode, Club> created = Wait<Tuple<ClubResponseCode, Club>>(done => clubs.CreateClub(NewClub("Foxes", false), (code, club) => done(Tuple.Create(code, club))));
            Assert.Equal(ClubResponseCode.OK, created.Item1);
            Assert.Equal(game.GetUserID(), created.Item2.OwnerID);

            Tuple<ClubResponseCode, Club> queried = Wait<Tuple<ClubResponseCode, Club>>(done => clubs.QueryUserClub((code, club) => done(Tuple.Create(code, club))));
            Assert.Equal(created.Item2.ClubID, queried.Item2.ClubID);
            List<ClubMemberData> members = Wait<List<ClubMemberData>>(done => queried.Item2.GetClubMembers((code, list) => done(list)));
            ClubMemberData owner = Assert.Single(members);
            Assert.Equal("OWNER", owner.role);
            Assert.Equal(game.GetUserID(), ((BPClubUserData)owner.clubUserData).id);

            // A member of a club makes no other: the game answers with the club it has, and asks nothing.
            Tuple<ClubResponseCode, Club> second = Wait<Tuple<ClubResponseCode, Club>>(done => clubs.CreateClub(NewClub("Owls", false), (code, club) => done(Tuple.Create(code, club))));
            Assert.Equal(created.Item2.ClubID, second.Item2.ClubID);
            ClubsResponse owls = Wait<Tuple<ClubResponseCode, ClubsResponse>>(done => clubs.ClubSearch("Owls", 0, 0, 100, 0, 1, "", "", "", 20, (code, response) => done(Tuple.Create(code, response)))).Item2;
            Assert.Empty(owls.clubs);
        });
    }

    // Job 31: the player finds another player's open club by name, joins it and is listed as a member.
    [Fact]
    public void SearchFindsAnotherPlayersClubAndJoiningMakesItTheUsersClub()
    {
        TestGame.WithGame((server, game) =>
        {
            ClubsController clubs = game.m_clubs;
            TestGame.Post(server, "clubs/clubs/create", new JObject
            {
                ["club"] = new JObject { ["name"] = "Night Foxes", ["description"] = "", ["icon"] = "icon_2", ["lang"] = "en", ["region"] = "Americas", ["isPrivate"] = false, ["maxMemberCount"] = 10, ["minimumMemberLevel"] = 1 },
                ["creator"] = new JObject { ["userId"] = "other-player", ["userData"] = "null,dauber,3,other-player,Sam", ["level"] = 3 },
            });

            Tuple<ClubResponseCode, ClubsResponse> found = Wait<Tuple<ClubResponseCode, ClubsResponse>>(done => clubs.ClubSearch("foxes", 0, 0, 100, 0, 1, "", "", "", 20, (code, response) => done(Tuple.Create(code, response))));
            Assert.Equal(ClubResponseCode.SUCCESSFUL, found.Item1);
            ClubData club = Assert.Single(found.Item2.clubs);

            Tuple<ClubResponseCode, string> joined = Wait<Tuple<ClubResponseCode, string>>(done => clubs.JoinClub(club.id, (code, text) => done(Tuple.Create(code, text))));
            Assert.Equal(ClubResponseCode.OK, joined.Item1);

            Club userClub = Wait<Tuple<ClubResponseCode, Club>>(done => clubs.QueryUserClub((code, result) => done(Tuple.Create(code, result)))).Item2;
            Assert.Equal(club.id, userClub.ClubID);
            Assert.Equal(2, userClub.CurrentMemberCount);
            List<ClubMemberData> members = Wait<List<ClubMemberData>>(done => userClub.GetClubMembers((code, list) => done(list)));
            Assert.Contains(members, member => member.userId == game.GetUserID() && member.role == "MEMBER");
            Assert.Contains(members, member => member.userId == "other-player" && member.role == "OWNER");
        });
    }

    // Joining a private club is an application: the player is not a member until it is answered.
    [Fact]
    public void JoiningPrivateClubLeavesAnOpenApplication()
    {
        TestGame.WithGame((server, game) =>
        {
            ClubsController clubs = game.m_clubs;
            string clubId = (string)TestGame.Post(server, "clubs/clubs/create", new JObject
            {
                ["club"] = new JObject { ["name"] = "Closed Owls", ["isPrivate"] = true, ["maxMemberCount"] = 10 },
                ["creator"] = new JObject { ["userId"] = "other-player", ["userData"] = "", ["level"] = 3 },
            })["club"]["id"];

            Tuple<ClubResponseCode, string> applied = Wait<Tuple<ClubResponseCode, string>>(done => clubs.JoinClub(clubId, (code, text) => done(Tuple.Create(code, text))));
            Assert.Equal(ClubResponseCode.OK, applied.Item1);

            ClubJoinsResponse applications = Wait<Tuple<ClubResponseCode, ClubJoinsResponse>>(done => clubs.QueryClubApplications((code, response) => done(Tuple.Create(code, response)))).Item2;
            Assert.Equal(game.GetUserID(), Assert.Single(applications.requests).userId);
            Tuple<ClubResponseCode, Club> userClub = Wait<Tuple<ClubResponseCode, Club>>(done => clubs.QueryUserClub((code, result) => done(Tuple.Create(code, result))));
            Assert.Null(userClub.Item2);
        });
    }

    // Job 31 in the club scene: the player makes a club (ClubViewController.CreateClub, paying the
    // default configuration's cost), makes a player who joined an admin, removes them and leaves
    // (ClubUpdateMemberWindowView's calls, ClubViewController.LeaveClub); the server and the player's
    // club agree at each step.
    [Fact]
    public void ClubSceneCreatesClubAndOwnerManagesMemberAndLeaves()
    {
        TestGame.WithGame((server, game) =>
        {
            ClubSceneController scene = Unstarted<ClubSceneController>();
            scene.m_ActiveGame = game;
            ClubViewController controller = (ClubViewController)Built(typeof(ClubViewController));
            controller.Initialize(scene);
            Assert.True(EngineLoop.RunUntil(() => controller.m_activeView == controller.introView, 300));

            TestGame.Hold(game.Inventory, "cash", 600);
            controller.CreateClub(NewClub("Foxes", false));
            Assert.True(EngineLoop.RunUntil(() => controller.m_activeView == controller.homeView, 300));
            Assert.Equal(100, game.Inventory.Coins);
            Club club = game.m_clubs.GetClub();
            Assert.Equal(club.ClubID, (string)TestGame.Get(server, "clubs/clubs?userId=" + game.GetUserID())["clubs"][0]["id"]);
            Assert.Equal(game.GetUserID(), club.OwnerID);

            TestGame.Post(server, "clubs/clubs/" + club.ClubID + "/join", Executor("sam"));
            Assert.Equal(ClubResponseCode.OK, Answer(done => club.ChangeRole("sam", Club.ClubRole.ADMIN, done)));
            Assert.Contains(ServerMembers(server, club.ClubID), member => (string)member["userId"] == "sam" && (string)member["role"] == "ADMIN");
            Assert.Contains(Members(club), member => member.userId == "sam" && member.role == "ADMIN");

            Assert.Equal(ClubResponseCode.OK, Answer(done => club.KickUser("sam", done)));
            Assert.Equal(game.GetUserID(), (string)Assert.Single(ServerMembers(server, club.ClubID))["userId"]);
            Assert.Equal(game.GetUserID(), Assert.Single(Members(club)).userId);

            controller.LeaveClub();
            Assert.True(EngineLoop.RunUntil(() => game.m_clubs.GetClub() == null, 300));
            Assert.Equal(controller.introView, controller.m_activeView);
            Assert.Empty(TestGame.Get(server, "clubs/clubs?userId=" + game.GetUserID())["clubs"]);
            Assert.Equal(14, (int)TestGame.Get(server, "clubs/clubs/" + club.ClubID)["errorCode"]);
        });
    }

    // A member is refused what only an owner or admin may do, the owner can't leave a club that has
    // members, and a club that has closed answers "not found"; the club stays as it was.
    [Fact]
    public void ClubRefusesMemberWithoutTheRoleOwnerLeavingAndClosedClub()
    {
        TestGame.WithGame((server, game) =>
        {
            ClubsController clubs = game.m_clubs;
            string clubId = (string)TestGame.Post(server, "clubs/clubs/create", new JObject
            {
                ["club"] = new JObject { ["name"] = "Night Foxes", ["description"] = "motto", ["isPrivate"] = false, ["maxMemberCount"] = 10 },
                ["creator"] = new JObject { ["userId"] = "sam", ["userData"] = "", ["level"] = 3 },
            })["club"]["id"];
            Assert.Equal(ClubResponseCode.OK, Answer(done => clubs.JoinClub(clubId, done)));
            Club club = Wait<Tuple<ClubResponseCode, Club>>(done => clubs.QueryUserClub((code, result) => done(Tuple.Create(code, result)))).Item2;

            Assert.Equal(ClubResponseCode.ExecutorNotAdminOwner, Answer(done => club.KickUser("sam", done)));
            Assert.Equal(ClubResponseCode.ExecutorNotOwner, Answer(done => club.ChangeRole("sam", Club.ClubRole.OWNER, done)));
            Assert.Equal(ClubResponseCode.ExecutorNotAdminOwner, Answer(done => club.UpdateClubProperty(new ClubData { description = "ours now", isPrivate = false }, done)));
            Assert.Equal(ClubResponseCode.OwnerCannotLeaveClub, (ClubResponseCode)(int)TestGame.Post(server, "clubs/clubs/" + clubId + "/leave", Executor("sam"))["errorCode"]);
            Assert.Equal(2, ServerMembers(server, clubId).Count);
            JToken unchanged = TestGame.Get(server, "clubs/clubs/" + clubId)["club"];
            Assert.Equal("sam", (string)unchanged["owner"]);
            Assert.Equal("motto", (string)unchanged["description"]);

            Assert.Equal(ClubResponseCode.OK, Answer(done => club.LeaveClub(done)));
            Assert.Null(clubs.GetClub());
            TestGame.Post(server, "clubs/clubs/" + clubId + "/leave", Executor("sam"));
            Assert.Equal(ClubResponseCode.ClubNotFound, Answer(done => club.ChangeRole("sam", Club.ClubRole.MEMBER, done)));
            Assert.Empty(Members(club));
        });
    }

    // The owner of a private club answers applications (ClubMemberView's requests tab): an accepted
    // player joins, a blocked one can't apply again. A player the owner invites joins on accepting.
    [Fact]
    public void OwnerAnswersApplicationsAndInvitedPlayerJoins()
    {
        TestGame.WithGame((server, game) =>
        {
            Club club = Wait<Tuple<ClubResponseCode, Club>>(done => game.m_clubs.CreateClub(NewClub("Closed Owls", true), (code, result) => done(Tuple.Create(code, result)))).Item2;
            TestGame.Post(server, "clubs/clubs/" + club.ClubID + "/join", Executor("sam"));
            TestGame.Post(server, "clubs/clubs/" + club.ClubID + "/join", Executor("kim"));
            List<ClubJoinRequestData> requests = Wait<Tuple<ClubResponseCode, ClubJoinsResponse>>(done => club.GetJoinRequests((code, response) => done(Tuple.Create(code, response)))).Item2.requests;
            Assert.Equal(new[] { "sam", "kim" }, requests.ConvertAll(request => request.userId));

            Assert.Equal(ClubResponseCode.OK, Answer(done => club.RespondToJoinRequest(requests[0].id, Club.ClubJoinAction.ACCEPT, done)));
            Assert.Equal(ClubResponseCode.OK, Answer(done => club.RespondToJoinRequest(requests[1].id, Club.ClubJoinAction.BLOCK, done)));
            Assert.Contains(Members(club), member => member.userId == "sam" && member.role == "MEMBER");
            Assert.Equal(2, club.CurrentMemberCount);
            Assert.Equal(ClubResponseCode.UserBlockedByClub, (ClubResponseCode)(int)TestGame.Post(server, "clubs/clubs/" + club.ClubID + "/join", Executor("kim"))["errorCode"]);
            Assert.Empty(Wait<Tuple<ClubResponseCode, ClubJoinsResponse>>(done => club.GetJoinRequests((code, response) => done(Tuple.Create(code, response)))).Item2.requests);

            Assert.Equal(ClubResponseCode.OK, Answer(done => club.InviteUser("lee", done)));
            Assert.Equal(ClubResponseCode.DuplicateInvitation, Answer(done => club.InviteUser("lee", done)));
            JToken invite = Assert.Single(TestGame.Get(server, "clubs/invites?user=lee&openOnly=true")["invites"]);
            Assert.Equal(club.ClubID, (string)invite["club"]["id"]);
            JObject accept = Executor("lee");
            accept["inviteId"] = invite["id"];
            Assert.Equal(0, (int)TestGame.Post(server, "clubs/invites/accept", accept)["errorCode"]);
            Assert.Contains(Members(club), member => member.userId == "lee");
        });
    }

    // Job 32: gifting without Facebook sign-in: no gifts come in, none were sent, and sending asks
    // nothing of Facebook or the server.
    [Fact]
    public void GiftingWithoutFacebookHasNothingToReceiveOrSend()
    {
        TestGame.WithGame(game =>
        {
            BPGifting gifting = game.gifting;

            bool sentQueried = false;
            gifting.QueryRecentlySentGifts(() => sentQueried = true);
            Assert.True(EngineLoop.RunUntil(() => sentQueried, 300));
            Assert.Empty(gifting.recentlySentGifts);
            Assert.Empty(gifting.receivedGifts);

            bool answered = false;
            gifting.SendGiftsWithFacebook(new[] { "1000001" }, ids => answered = true, () => answered = true);
            EngineLoop.RunFrames(30);
            Assert.False(answered);
            Assert.Empty(gifting.attemptingToSendToFacebookIDs);
            Assert.False(gifting.RecentlySentGiftTo("1000001"));
        });
    }

    // Job 30: another player's xp is on the global xp board the lobby's button (BDLeaderboardGlobalXp)
    // reads; the player, who posted nothing, is unranked.
    [Fact]
    public void GlobalXpBoardShowsPostedScoresRankedAndUserUnranked()
    {
        TestGame.WithGame((server, game) =>
        {
            LeaderboardConfig config = game.m_leaderboardConfigs.Get("global:xp");
            double start = (config.GetCurrentStartTime() - new DateTime(1970, 1, 1)).TotalSeconds;
            double end = (config.GetCurrentEndTime() - new DateTime(1970, 1, 1)).TotalSeconds;
            JObject board = new JObject { ["name"] = config.GetLeaderboardName(), ["startTime"] = start, ["endTime"] = end, ["expireTime"] = end + 86400 };
            TestGame.Post(server, "scoreboard/api/post", new JObject { ["leaderboards"] = new JArray(board), ["entity"] = new JObject { ["entityId"] = "other-player", ["data"] = "1000001,dauber_red,500" }, ["score"] = 40, ["absolute"] = false });
            TestGame.Post(server, "scoreboard/api/post", new JObject { ["leaderboards"] = new JArray(board), ["entity"] = new JObject { ["entityId"] = "other-player", ["data"] = "1000001,dauber_red,500" }, ["score"] = 2, ["absolute"] = false });

            Leaderboard leaderboard = Wait<Leaderboard>(done => game.m_leaderboards.GetLeaderboardData(config, game.GetUserID(), true, done));

            LeaderboardEntity top = Assert.Single(leaderboard.top);
            Assert.Equal("other-player", top.userID);
            Assert.Equal(42, top.score);
            Assert.Equal(1, top.rank);
            Assert.Equal(0, leaderboard.self.rank);
        });
    }

    // A round's score goes to its stage's weekly board (Stage.PostLeaderboardEvent, as the summary
    // posts it) only with a Facebook connection, which sign-in never makes: the card select's board
    // (Stage.GetLeaderboardViewData) stays empty.
    [Fact]
    public void StageBoardPostWithoutFacebookSendsNothing()
    {
        TestGame.WithGame(game =>
        {
            Stage stage = game.stages.GetStage("stage1");

            stage.PostLeaderboardEvent(game.GetUserID(), 25);
            EngineLoop.RunFrames(30);

            Leaderboard leaderboard = Assert.Single(Wait<List<Leaderboard>>(done => stage.GetLeaderboardViewData(done)));
            Assert.Equal("Weekly", leaderboard.Title);
            Assert.Empty(leaderboard.top);
            Assert.Equal(0, leaderboard.self.rank);
        });
    }

    // The prize of a stage board that ended (LeaderboardCommandProcessor): the reward scale set's
    // group, scaled for the rank, waits among the received gifts.
    [Fact]
    public void StageBoardPrizeCommandGivesRankScaledGift()
    {
        TestGame.WithGame((server, game) =>
        {
            int gifts = game.gifting.receivedGifts.Count;
            server.QueueCommand(game.GetUserID(), "leaderboard", new JObject { ["leaderboard"] = "stage1_weekly", ["rank"] = 1, ["stage"] = "stage1" });
            server.QueueCommand(game.GetUserID(), "leaderboard", new JObject { ["leaderboard"] = "stage1_weekly", ["rank"] = 4, ["stage"] = "stage1" });

            game.commandQueueController.QueryCommands();
            Assert.True(EngineLoop.RunUntil(() => game.gifting.receivedGifts.Count == gifts + 2, 300));
            ReceivedGiftData first = game.gifting.receivedGifts[gifts];
            ReceivedGiftData fourth = game.gifting.receivedGifts[gifts + 1];
            Assert.Equal(("tokens", 30, "tokens", 10), (first.currency, first.amount, fourth.currency, fourth.amount));
            Assert.Equal("stage1", first.GetSourceSink());
        });
    }

    // A score for a board whose period ends before it starts is refused before anything is sent.
    [Fact]
    public void ScorePostToInvalidBoardIsRefusedUnsent()
    {
        TestGame.WithGame((server, game) =>
        {
            double now = (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            Velrilix.Library.Scoreboards.ScoreboardDefinition backwards = new Velrilix.Library.Scoreboards.ScoreboardDefinition("weekly_xp_backwards", now, now - 60, now + 86400);

            bool? posted = null;
            game.m_scoreboards.PostEvent(backwards, game.GetUserID(), "", 10, (success, response) => posted = success, false);
            Assert.False(posted);

            // The same board queried shows no score: nothing reached the server.
            Velrilix.Library.Scoreboards.ScoreboardScoreQueryResponse result = null;
            game.m_scoreboards.QueryScoreboard(new Velrilix.Library.Scoreboards.ScoreboardDefinition("weekly_xp_backwards", now - 60, now + 60, now + 86400), game.GetUserID(), 10, 0, 0, (success, response) => result = response);
            Assert.True(EngineLoop.RunUntil(() => result != null, 300));
            Assert.Empty(result.entityResults[game.GetUserID()][0].topEntities);
        });
    }

    // The lobby's query for ended leaderboards: a valid answer moves the saved result time on.
    [Fact]
    public void LeaderboardResultQuerySavesResultTime()
    {
        TestGame.WithGame((server, game) =>
        {
            double before = game.LoadScoreboardData().m_lastResultTime;

            bool? queried = null;
            game.m_leaderboards.QueryResults(game.GetUserID(), success => queried = success);
            Assert.True(EngineLoop.RunUntil(() => queried != null, 300));

            Assert.True(queried);
            Assert.True(game.LoadScoreboardData().m_lastResultTime > before);
        });
    }

    // Job 40: feedback from the lobby's feedback window reaches the server with the player's id.
    [Fact]
    public void SendFeedbackPostsQuestionWithUserId()
    {
        TestGame.WithGame((server, game) =>
        {
            FeedbackWindowView window = Unstarted<FeedbackWindowView>();

            window.SendFeedback("Sam", "sam@example.com", "The daubers are lovely", "8");
            Assert.True(window.sendingFeedback);
            Assert.True(EngineLoop.RunUntil(() => !window.sendingFeedback, 300));

            JObject question = Assert.Single(server.Questions);
            Assert.Equal(game.GetUserID(), (string)question["user_id"]);
            Assert.Equal("The daubers are lovely", (string)question["question"]["text"]);
            Assert.Equal("8", (string)question["question"]["category"]);
        });
    }

    // Feedback that fails the checks is not sent, and the window can send again. (The prompt that
    // lists the failures is a window prefab, which loads nothing here, so opening it throws.)
    [Fact]
    public void FeedbackWithInvalidEmailIsNotSent()
    {
        TestGame.WithGame((server, game) =>
        {
            FeedbackWindowView window = Unstarted<FeedbackWindowView>();

            Assert.Throws<ArgumentException>(() => window.SendFeedback("Sam", "sam-at-example", "The daubers are lovely", "8"));
            EngineLoop.RunFrames(10);

            Assert.False(window.sendingFeedback);
            Assert.Empty(server.Questions);
        });
    }

    // Asking for a club that does not exist answers "not found" and no club.
    [Fact]
    public void QueryingMissingClubAnswersNoClub()
    {
        TestGame.WithGame(game =>
        {
            Tuple<ClubResponseCode, Club> queried = Wait<Tuple<ClubResponseCode, Club>>(done => game.m_clubs.QueryClub("999", (code, club) => done(Tuple.Create(code, club))));
            Assert.Equal(ClubResponseCode.ClubNotFound, queried.Item1);
            Assert.Null(queried.Item2);
        });
    }

    // A members query that nobody waits for still answers later ones.
    [Fact]
    public void ClubMembersWithoutCallbackLeaveLaterQueriesAnswered()
    {
        TestGame.WithGame(game =>
        {
            Club club = Wait<Tuple<ClubResponseCode, Club>>(done => game.m_clubs.CreateClub(NewClub("Foxes", false), (code, result) => done(Tuple.Create(code, result)))).Item2;
            club.GetClubMembers(null);
            EngineLoop.RunFrames(30);
            Assert.Equal(game.GetUserID(), Assert.Single(Members(club)).userId);
        });
    }

    // A join requests query that nobody waits for still answers later ones.
    [Fact]
    public void JoinRequestsWithoutCallbackLeaveLaterQueriesAnswered()
    {
        TestGame.WithGame((server, game) =>
        {
            Club club = Wait<Tuple<ClubResponseCode, Club>>(done => game.m_clubs.CreateClub(NewClub("Closed Owls", true), (code, result) => done(Tuple.Create(code, result)))).Item2;
            TestGame.Post(server, "clubs/clubs/" + club.ClubID + "/join", Executor("sam"));
            club.GetJoinRequests(null);
            EngineLoop.RunFrames(30);
            List<ClubJoinRequestData> requests = Wait<Tuple<ClubResponseCode, ClubJoinsResponse>>(done => club.GetJoinRequests((code, response) => done(Tuple.Create(code, response)))).Item2.requests;
            Assert.Equal("sam", Assert.Single(requests).userId);
        });
    }

    // The gifting window closed before its opened gifts are shown: the gifts are credited at once.
    [Fact]
    public void GiftsOpenedAfterTheWindowClosedAreCredited()
    {
        TestGame.WithGame(game =>
        {
            GiftingWindowOpeningState state = (GiftingWindowOpeningState)Built(typeof(GiftingWindowOpeningState));
            int tokens = game.Inventory.Tokens;
            state.AddGiftData(new List<ReceivedGiftData> { new ReceivedGiftData { currency = "tokens", amount = 5 }, new ReceivedGiftData { currency = "tokens", amount = 3 } });
            UnityEngine.Object.Destroy(state.openedGiftContainer);

            EngineLoop.RunFrames(60);

            Assert.Equal(tokens + 8, game.Inventory.Tokens);
        });
    }
}
