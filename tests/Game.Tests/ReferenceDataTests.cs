/*
 * Tests the reference data store outside a started game: each test resets EngineLoop and builds a
 * data store controller with Android as its platform and game version 1.0. BPDataStoreController
 * loads the shipped resource. CasualDataStoreController answers every web request at once with a
 * fixed response text. Readers such as Stages, GameSettings, Features and Catalogs then show which
 * documents the store kept: a missing reference, a disabled document, platform and version limits,
 * depot-limited network queries and a failed query.
 */
using System;
using System.Collections.Generic;
using Bingo.ReferenceData;
using UnityEngine;
using Velrilix.Core;
using Velrilix.Framework.Casual;
using Velrilix.Library.ReferenceData;
using Xunit;

// The reference data store: the shipped data (src/Resources/ReferenceData.json) read through the
// controllers the game creates, and the server's data taken over depot by depot.
[Collection("Start")]
public class ReferenceDataTests
{
    /// <summary>
    /// Every controller gets version 1.0. Against it, from_1_1 (minimum 1.1) and until_0_9 (maximum
    /// 0.9) fall outside, while android_1_0 (1.0 to 1.0) matches.
    /// </summary>
    private static readonly Version GameVersion = new Version(1, 0);

    // As BingoPop.CreateDataStoreController and CasualGame.Create make it: constructed, registered
    // (Initialize), then its content loaded (the default provider: the shipped resource).
    private static BPDataStoreController LoadShippedData(Action<WebRequest> webSend)
    {
        // The endpoint path given here is the one the sent request must carry (asserted in
        // ANetworkQueryTakesOverTheDepotsItAskedFor).
        BPDataStoreController controller = new BPDataStoreController("/ref_data_depots", webSend, VersionPlatform.android, GameVersion);
        controller.Initialize();
        // The tests below read shipped values, so a failed load must stop the test here.
        Assert.True(controller.LoadContent());
        return controller;
    }

    [Fact]
    public void ShippedDataLoadsThroughTheGamesDataStoreController()
    {
        // Resets the engine loop so no game from an earlier test in the collection is still
        // running.
        EngineLoop.Reset();
        BPDataStoreController controller = LoadShippedData(request => { });

        Stage stage = new Stages(controller).GetStage("stage1");
        Assert.NotNull(stage);
        Assert.Equal(RDMode.GameMode.MultiBingo, stage.ruleSet);
        Assert.Equal(5, stage.numberOfColumns);
        // 1 comes from the shipped settings; the default 0 would mean the setting was not found.
        Assert.Equal(1, new GameSettings(controller).GetInt("level_up_rewards_set_id", 0));
        Assert.True(new Catalogs(controller).IsValid());
    }

    [Fact]
    public void AReferenceThatIsNotThereGivesNothing()
    {
        EngineLoop.Reset();
        BPDataStoreController controller = LoadShippedData(request => { });

        Assert.Null(new Stages(controller).GetStage("no_such_stage"));
        Assert.Null(controller.Data.M27_Modes.Get("no_such_mode"));
        // A missing setting returns the caller's default, here 7.
        Assert.Equal(7, new GameSettings(controller).GetInt("no_such_setting", 7));
    }

    [Fact]
    public void ADocumentThatIsNotEnabledIsLeftOut()
    {
        EngineLoop.Reset();
        BPDataStoreController controller = LoadShippedData(request => { });
        Features features = new Features(controller);

        // Shipped with value false: RDFeature.PostProcessData turns it off, so the store drops it.
        Assert.False(features.GetValue("quick_daub"));
        // A shipped feature with value true stays, as a contrast to quick_daub.
        Assert.True(features.GetValue("resume_game"));
        Assert.DoesNotContain(controller.Data.M25_Features.GetDocuments(), feature => feature.reference == "quick_daub");
    }

    private static CasualDataStoreController CasualControllerAnswering(string responseText, Action<WebRequest> onSend)
    {
        // The send callback completes the request before returning, so query callbacks have
        // already run when the test asserts right after the call.
        CasualDataStoreController controller = new CasualDataStoreController("/ref_data_depots", request =>
        {
            onSend(request);
            // Every request gets the same successful response with the given text, after onSend
            // has seen the request.
            request.OnComplete(new WebResponse(true, responseText), request);
        }, VersionPlatform.android, GameVersion);
        controller.Initialize();
        return controller;
    }

    [Fact]
    public void ADocumentForAnotherPlatformOrVersionIsLeftOut()
    {
        EngineLoop.Reset();
        CasualDataStoreController controller = CasualControllerAnswering("{\"Features\":["
            + "{\"reference\":\"amazon_only\",\"value\":true,\"platform\":\"amazon\"},"
            + "{\"reference\":\"from_1_1\",\"value\":true,\"minimum_version\":\"1.1\"},"
            + "{\"reference\":\"until_0_9\",\"value\":true,\"maximum_version\":\"0.9\"},"
            + "{\"reference\":\"android_1_0\",\"value\":true,\"platform\":\"android\",\"minimum_version\":\"1.0\",\"maximum_version\":\"1.0\"}]}", request => { });
        Features features = new Features(controller);

        // The query must succeed; the filtering is checked on the features it stored.
        controller.QueryNetworkProvider(success => Assert.True(success));

        Assert.False(features.GetValue("amazon_only"));
        Assert.False(features.GetValue("from_1_1"));
        Assert.False(features.GetValue("until_0_9"));
        Assert.True(features.GetValue("android_1_0"));
    }

    // The server's answer replaces only the depots that were asked for and came back; the rest keep
    // the shipped data.
    [Fact]
    public void ANetworkQueryTakesOverTheDepotsItAskedFor()
    {
        EngineLoop.Reset();
        WebRequest sent = null;
        CasualDataStoreController controller = CasualControllerAnswering(
            "{\"Features\":[{\"reference\":\"clubs\",\"value\":true}],\"RewardGroups\":[]}", request => sent = request);
        // The test groups are sent as JSON in the test_groups parameter, as asserted at 502.
        controller.GetBaseDataStore().SetTestGroupCallback(() => new Dictionary<string, string> { { "lobby_test", "b" } });
        Features features = new Features(controller);
        StoreModel model = controller.GetBaseStoreData();
        // Limits the query to the Features depot, whose depot name is sent as the depots
        // parameter.
        model.SetOverrideQueryDepots(new List<string> { model.GetDepotName(((CasualDataStoreModel)model).Features) });

        // Starts as null, so a callback that never runs fails Assert.True.
        bool? result = null;
        controller.QueryNetworkProvider(success => result = success);

        Assert.True(result);
        Assert.Equal("/ref_data_depots", sent.endpointUrl);
        Assert.Equal(VelrilixRequestType.GET, sent.sendType);
        Assert.Equal("Features", sent.m_parameters["depots"]);
        Assert.Equal("{\"lobby_test\":\"b\"}", sent.m_parameters["test_groups"]);
        Assert.True(features.GetValue("clubs"));
        // RewardGroups came back but was not asked for: it stays unread.
        Assert.False(((CasualDataStoreModel)controller.GetBaseStoreData()).RewardGroups.IsValid());
    }

    [Fact]
    public void AFailedNetworkQueryKeepsTheData()
    {
        EngineLoop.Reset();
        // Every request fails with "timeout", so the query cannot replace anything.
        BPDataStoreController controller = LoadShippedData(request => request.OnComplete(new WebResponse(false, "timeout"), request));

        bool? result = null;
        // Queries through the base data store directly.
        controller.GetBaseDataStore().QueryNetwork(success => result = success);

        Assert.False(result);
        // The shipped value 1 is still read after the failed query.
        Assert.Equal(1, new GameSettings(controller).GetInt("level_up_rewards_set_id", 0));
    }
}
