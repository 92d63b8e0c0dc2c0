using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// Analytics as the started game sends them: BPAnalytics hands events to the CasualAnalog queue, which
// posts them to the user-analytics service of the server stand-in.
[Collection("Start")]
public class AnalyticsTests
{
    private static JObject Received(Server.GameServer server, string type, string name)
    {
        return server.AnalyticsEvents.Find(e => (string)e["event_info"]["type"] == type && (string)e["event_info"]["name"] == name);
    }

    [Fact]
    public void LoggedEventIsPostedToServer()
    {
        TestGame.WithGame((server, game) =>
        {
            game.analytics.SendLegacyLog("lobby", "opened", new Dictionary<string, object> { { "stage", "stage1" } });
            game.m_analogController.Flush();
            Assert.True(EngineLoop.RunUntil(() => Received(server, "lobby", "opened") != null, 300));

            JObject data = (JObject)Received(server, "lobby", "opened")["event_info"]["data"];
            Assert.Equal("stage1", (string)data["stage"]);
            Assert.True((bool)data["legacy"]);
            Assert.Equal(game.GetUserID(), (string)data["context_user_id"]);
            Assert.NotNull(Received(server, "application", "open"));
        });
    }

    [Fact]
    public void QueueIsSentOnceAMinute()
    {
        TestGame.WithGame((server, game) =>
        {
            game.m_analogController.Flush();
            float flushedAt = Time.time;
            game.analytics.SendLegacyLog("lobby", "opened");

            Assert.False(EngineLoop.RunUntil(() => Received(server, "lobby", "opened") != null, (int)(50 / EngineLoop.FixedDeltaTime)));
            Assert.True(EngineLoop.RunUntil(() => Received(server, "lobby", "opened") != null, (int)(15 / EngineLoop.FixedDeltaTime)));
            Assert.InRange(Time.time - flushedAt, 60f, 62f);
        });
    }

    // The next start is against a server that does not know the saved account (another player is
    // its user 1): the login gives a new user id, and the change is logged with the old one.
    [Fact]
    public void UserIdChangeAtLoginLogsTheOldId()
    {
        TestGame.WithGame(game =>
        {
            string oldId = game.GetUserID();
            Server.GameServer other = new Server.GameServer(TestGame.FreePort());
            other.Start();
            try
            {
                TestGame.Post(other, "users/login_with_credential", new JObject());
                System.Environment.SetEnvironmentVariable("BINGO_SERVER_PORT", other.Port.ToString());
                EngineLoop.Reset();
                game = TestGame.LoadContent();
                Assert.NotEqual(oldId, game.GetUserID());

                game.m_analogController.Flush();
                Assert.True(EngineLoop.RunUntil(() => other.AnalyticsEvents.Exists(e => (string)e["event_info"]["name"] == "update_user_id" && (string)e["event_info"]["data"]["old_user_id"] == oldId && !(bool)e["event_info"]["data"]["new_user"]), 300));
            }
            finally
            {
                other.Stop();
            }
        });
    }

    // The in-round card swap is logged through the legacy event logger (BPAnalyticsLogger), which
    // posts its queue to the user's logs every 20 seconds.
    [Fact]
    public void CardSwapInARoundIsPostedToTheUsersLogs()
    {
        TestGame.WithGame((server, game) =>
        {
            TestGame.StartRound(TestGame.RoundConfig(game, "stage1", 2), 1234);
            BDSwapButton swap = new GameObject("SwapButton").AddComponent<BDSwapButton>();
            swap.mScroll = swap.gameObject.AddComponent<UnityEngine.UI.ScrollRect>();

            swap.OnClick();

            Assert.True(EngineLoop.RunUntil(() => server.EventLogs.Exists(l => (string)l["event_name"] == "card_swap"), (int)(21 / EngineLoop.FixedDeltaTime)));
            JObject log = server.EventLogs.Find(l => (string)l["event_name"] == "card_swap");
            Assert.Equal("game", (string)log["event_type"]);
            Assert.Equal(1, (int)log["event_data"]["button_click"]);
            Assert.Equal(game.GetUserID(), (string)log["user_id"]);
        });
    }
}
