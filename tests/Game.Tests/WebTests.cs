/*
 * Exercises the client's web layer against the in-process game server. Each test runs inside
 * TestGame.WithServer, which resets the engine, uses a fresh persistent data folder and starts a
 * new server, then runs engine frames until a callback or flag shows the result.
 * CreateWebController points a web controller at that server's port, with legacy authentication
 * and request parameter configuration turned off. The tests cover login through the game's
 * authenticator, a failing request, an update header and a server time ping.
 */
using System;
using UnityEngine;
using Velrilix.Legacy;
using Velrilix.Library.VelrilixTime;
using Velrilix.Library.Web;
using Xunit;

// Web requests, login and server time against the game server stand-in.
[Collection("Start")]
public class WebTests
{
    private static VelrilixWebController CreateWebController(int port)
    {
        // Both settings are static, so they are set on every creation instead of keeping whatever
        // an earlier test left.
        VelrilixRequest.bUseLegacyAuthentication = false;
        VelrilixRequest.CONFIGURE_REQUEST_PARAMETERS = null;
        string host = "http://127.0.0.1:" + port + "/";
        return new VelrilixWebController(new VelrilixWebConfig(host, host + "status", 10, null, Guid.NewGuid().ToString()), () => true);
    }

    [Fact]
    public void LoginThroughAuthenticatorGetsUserIdSavesCredentialAndSetsServerTime()
    {
        TestGame.WithServer(server =>
        {
            GameObject gameObject = new GameObject("BingoPop");
            // The object stays inactive while BingoPop is added, so m_adjust is in place before
            // activation, as in TestGame.CreateStartUpScene.
            gameObject.SetActive(false);
            BingoPop game = gameObject.AddComponent<BingoPop>();
            game.m_adjust = new GameObject("Adjust").AddComponent<BPAdjust>();
            gameObject.SetActive(true);
            Assert.True(EngineLoop.RunUntil(() => game.IsInitialized(), 300));

            // Null means the callback has not run yet, which is kept apart from a false result.
            bool? loggedIn = null;
            game.authenticator.Login(success => loggedIn = success);
            Assert.True(EngineLoop.RunUntil(() => loggedIn.HasValue, 900));

            Assert.True(loggedIn);
            Assert.False(string.IsNullOrEmpty(game.authenticator.credential.UserId));
            // The saved credential is read back from the test's own persistent data folder, so it
            // can only come from this login.
            Assert.Equal(game.authenticator.credential.UserId, VelrilixCredential.Load().UserId);
            Assert.Equal(game.authenticator.credential.UserId, game.userController.UserID);
            Assert.True(game.m_time.IsTimeAccurate());
        });
    }

    [Fact]
    public void FailedRequestReportsFailureToItsCaller()
    {
        TestGame.WithServer(server =>
        {
            VelrilixWebController web = CreateWebController(server.Port);
            bool? result = null;
            VelrilixRequest answered = null;
            // The inventory of an unknown user, so the request fails; the callback keeps both the
            // flag and the request.
            web.Send("users/nobody/inventory", Velrilix.Core.VelrilixRequestType.GET, null, (success, request) => { result = success; answered = request; }, null, true);

            Assert.True(EngineLoop.RunUntil(() => result.HasValue, 300));
            Assert.False(result);
            Assert.True(answered.HasError());
            Assert.Null(answered.json);
        });
    }

    [Fact]
    public void UpdateHeaderReachesUpdatesController()
    {
        TestGame.WithServer(server =>
        {
            VelrilixWebController web = CreateWebController(server.Port);
            UpdatesController updates = new UpdatesController();
            updates.Initialize();
            // The test expects the first field, 99.0.0, to become toVersion once the status
            // response comes back.
            server.UpdateAvailable = "99.0.0;forced;http://store.example/bingo;New levels";
            bool done = false;

            web.Send("status", Velrilix.Core.VelrilixRequestType.GET, null, (success, request) => done = true);
            Assert.True(EngineLoop.RunUntil(() => done, 300));

            Assert.True(updates.AreForceUpdatesAvailable());
            Assert.Equal("99.0.0", updates.update.toVersion);
        });
    }

    [Fact]
    public void ServerTimePingSetsTheClock()
    {
        TestGame.WithServer(server =>
        {
            // The controller is not kept; the test relies only on its construction before the time
            // controller pings.
            CreateWebController(server.Port);
            VelrilixTimeController time = new VelrilixTimeController();
            Assert.False(time.IsTimeAccurate());

            time.PingServerForTime("users/server_time");

            Assert.True(EngineLoop.RunUntil(() => time.IsTimeAccurate(), 300));
            // Five seconds either side of the machine's clock.
            Assert.InRange(time.UnixSecondsSinceEpoch(), DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 5, DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 5);
        });
    }
}
