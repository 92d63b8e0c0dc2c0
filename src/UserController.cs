/*
 * Holds the signed-in player's account state and the purchase, reward and ad-view logic tied to
 * it, with most data read from and written to the game inventory through BingoPop.Get().
 * ParseUserJSON fills endpoints, announcements and flags from the server's user node, and
 * RefreshUserID forces a logout when the authenticated ID changes. Purchases are locked by
 * appending the transaction ID to the "claimed_purchases" trait before items are granted. That
 * lock is trimmed only after a forced inventory send succeeds. Video ad views are counted in an
 * inventory item whose count resets one day after the first view.
 */
using System;
using System.Collections.Generic;
using Bingo.ReferenceData;
using fastJSON;
using Velrilix.Core;
using Velrilix.Core.Extensions;
using Velrilix.Framework.Casual;
using Velrilix.Library.Animation;
using Velrilix.Library.IAP;
using Velrilix.Library.Web;
using UnityEngine;

public class UserController : VelrilixController
{
    public enum GameSceneState
    {
        SplashScreen,
        LoadingScreen,
        AnnouncementScreen,
        LobbyView,
        GameIntro,
        GameView,
        GameSummary,
        ScratcherView,
        PetAdventureView,
        CollectionScene
    };

    public const string OfflineUserId = "OfflineUser"; // Just a constant to use when the player is not authenticated
    public AnnouncementController announcements;
    public BPImageCacher announcementsCache;
    public string facebookAccessToken;
    public string CultureFunnelURL = string.Empty;
    public bool shouldShowInterstitial;

    public bool usesAchievements = false;
    public bool usesLeaderboards = true;
    public bool usesWhispersync = false;
    public bool ForceContentUpdate = false;

    public FacebookUserData facebookUserData = FacebookUserData.UnknownId;

    public string UserID { get; private set; }

    /// <summary>
    /// Holds the cached result of GetActiveDauberName, which keeps the last name found when no
    /// owned dauber is active.
    /// </summary>
    public string ActiveDauberName = string.Empty;

    public UserEndpoints Endpoints = new UserEndpoints();

    public DailyBonusData dailyBonusData = new DailyBonusData();

    public string CreatedAt { get; set; }

    //delegate fired when data download is completed
    private System.Action OnDataUpdateCompleteCB;

    public string facebookId
    {
        get
        {
            return Authenticator.facebookId;
        }
    }

    public string GetUserID()
    {
        return UserID;
    }

    public int Xp
    {
        get
        {
            return BingoPop.Get().Inventory.Xp;
        }
    }

    public int Level
    {
        get
        {
            return BingoPop.Get().Inventory.Level;
        }
    }

    /// <summary>
    /// Starts at the splash screen and changes only through SetScene.
    /// </summary>
    private GameSceneState currentScene = GameSceneState.SplashScreen;

    public GameSceneState CurrentScene
    {
        get { return currentScene; }
    }

    public void SetScene(GameSceneState scene)
    {
        // Returning early means the prefs write and the network timer reset happen only on a real
        // change of scene.
        if (currentScene == scene)
            return;

        currentScene = scene;
        // Saves the enum name, such as "LobbyView", to PlayerPrefs under "CurrentScene".
        PlayerPrefs.SetString("CurrentScene", currentScene.ToString());

        BingoPop.Get().m_networkStatus.ResetTimer();
    }

    public override void Initialize()
    {
        base.Initialize();
        // Starts with a fresh, empty set of announcements, which ParseUserJSON replaces with
        // server data.
        announcements = new AnnouncementController();
    }

    public override bool LoadContent()
    {
        if (!base.LoadContent())
        {
            return false;
        }

        string tag = GetTag();

        return true;
    }

    public Stage StageUnlockedAtLevel(int level)
    {
        // Returns the first stage in AllStages order whose unlock is by level at exactly this
        // level, or null if there is none. A stage unlocked at level 5 is found for 5 but not for
        // 6.
        foreach (Stage stage in BingoPop.Get().stages.AllStages(RDStage.LobbyKey.All))
        {
            if (stage.unlockType == RDStage.UnlockType.Level && stage.m_unlockValue == level)
            {
                return stage;
            }
        }
        return null;
    }

    public void InitializeGameCenter(System.Action completion = null)
    {
        // Calls the completion right away, and no game-center work happens here.
        if (completion != null) completion();
    }

    public void DoAutoLoginToGoogleGameServices()
    {
        BingoPop.Get().googlePlayController.InitializeGoogleGameServices(true);
    }

    private void serviceNotReadyHandler(string error)
    {
        Debug.Log("AGSClient: Service is not ready. Error: " + error);
    }

    private void serviceReadyHandler()
    {
        Debug.Log("AGSClient: Service is ready");
    }

    public bool RefreshUserID()
    {
        // If the actual ID is set, but not whats in the BP, hard reset OR first login
        bool hardReset = false;
        // A mismatch covers both the first login, while UserID is still empty, and an ID swap on
        // an existing install.
        if (UserID != BingoPop.Get().authenticator.credential.UserId)
        {
            bool firstTime = false;
            if (string.IsNullOrEmpty(UserID))
            {
                // Player doesn't have an ID yet
                firstTime = true;
            }

            // Log this out to analytics
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("old_id", UserID);
            // The flag is logged as "True" or "False" through bool.ToString().
            parameters.Add("new_install", firstTime.ToString());

            string cachedOldUserId = UserID;

            // Only a change from an existing ID is a hard reset, so a null or empty old ID counts
            // as a first install with no logout.
            hardReset = firstTime == false;

            // The new ID is stored before logging, and the old one is kept aside so the change log
            // can still name it.
            UserID = BingoPop.Get().authenticator.credential.UserId;
            BingoPop.Get().m_analogController.LogUserIDChange(cachedOldUserId);
            BingoPop.Get().analytics.SendLegacyLog("application", "user_id_update", parameters);
            
            if (hardReset)
            {
                // The forced logout comes after the analytics are sent, so the ID change is
                // recorded first.
                BingoPop.Get().updatesController.ShowForcedLogout("UpdateCheckGameFlowStep", UpdatesController.userIdChangedMessage);
            }
        }

        return hardReset;
    }

    public void ParseUserJSON(Dictionary<string, object> node)
    {
        string nodeID = Convert.ToString(node["id"]);
        string authID = BingoPop.Get().authenticator.credential.UserId;
        // A mismatched ID is only logged, and parsing goes on to store the node's data anyway.
        if (nodeID != authID)
        {
            Debug.Log("Invalid User data returned, authenticated ID [" + authID + "] does not match UserJSON Id [" + nodeID + "]");
        }

        if (node.ContainsKey("created_at"))
        {
            // This is going to be a string
            CreatedAt = (string)node["created_at"];
        }
        // The "endpoints" key is required, because the dictionary indexer throws
        // KeyNotFoundException when a key is absent, unlike the optional keys checked below.
        Endpoints.ParseEndpoints((Dictionary<string, object>)node["endpoints"]);

        dailyBonusData.ParseUserJSON(node);

        // The set is rebuilt on every parse, so announcements that are missing from the new node
        // are dropped.
        announcements = new AnnouncementController();
        if (node.ContainsKeyAndValueNotNull("announcements"))
        {
            announcements.ParseServerAnnouncements((List<object>)node["announcements"]);
        }
        if (node.ContainsKeyAndValueNotNull("show_interstitials"))
        {
            shouldShowInterstitial = Convert.ToBoolean(node["show_interstitials"]);
        }
        if (node.ContainsKeyAndValueNotNull("facebook_access_token"))
        {
            facebookAccessToken = node["facebook_access_token"].ToString();
        }
        //we want to respect the tutorial state returned by the server
        //which may have occurred if they've already completed the tutorial
        if (node.ContainsKeyAndValueNotNull("tutorial_state"))
        {
            // Any of these three server states marks the main tutorial complete, and other values
            // leave the local tutorial state untouched.
            if (node["tutorial_state"].ToString() == "complete" || node["tutorial_state"].ToString() == "unity_complete" || node["tutorial_state"].ToString() == "clicked_lobby_switch")
            {
                BingoPop.Get().tutorialController.SetMainTutorialComplete();
            }
        }
        if (node.ContainsKeyAndValueNotNull("culture_funnel"))
        {
            CultureFunnelURL = node.AsString("culture_funnel", string.Empty);
        }

        if (node.ContainsKey("inventory_version"))
        {
            // The inventory's current server version is passed to AsInt as its default value.
            BingoPop.Get().Inventory.SetServerVersion(node.AsInt("inventory_version", BingoPop.Get().Inventory.ServerInventoryVersion));
        }
    }

    /// <summary>
    /// Recomputes the daily bonus's maximum, and so its interval, from the bonus items now held.
    /// </summary>
    public void RefreshDailyBonus()
    {
        dailyBonusData.MaximumBonus();
    }

    public string GetTag()
    {
        // Only null maps to OfflineUserId, so an empty UserID is returned as it is.
        string result = UserID ?? OfflineUserId;
        return result;
    }

    public override void OnDataUpdated()
    {
        base.OnDataUpdated();

        LogUserInventoryState();
    }

    public bool OnFetchInventoryCompleted(bool success)
    {
        // The result depends only on whether the local inventory token matches the server's, not
        // on the success argument, and false signals a mismatch.
        if (BingoPop.Get().Inventory.InventoryToken != BingoPop.Get().Inventory.ServerToken)
        {
            //we want to trigger a logout flow based on an inventory mismatch
            return false;
        }
        return true;
    }

    public Dictionary<string, object> GetUserData()
    {
        // The platform and screen_type entries are fixed strings, and the rest is read live from
        // settings, inventory and localization.
        Dictionary<string, object> data = new Dictionary<string, object>
        {
            {"id", UserID},
            {"platform", "android"},
            {"app_version", VelrilixSettings.BuildVersion},
            {"level", BingoPop.Get().Inventory.Level},
            {"unity_version", Application.unityVersion},
            {"culture_code", BingoPop.Get().m_localization.GetCultureCode()},
            {"screen_type", "medium"}
        };

        return data;
    }


    public void ReportCensusInfo()
    {
        Dictionary<string, object> censusInfo = new Dictionary<string, object>
        {
            {"game_locale", BingoPop.Get().m_localization.GetCultureCode()}
        };

        // Nothing is sent when the census endpoint is empty, and the payload nests the locale
        // under "info".
        if (!string.IsNullOrEmpty(BingoPop.Get().userController.Endpoints.CensusInfo))
        {
            VelrilixWebController.Get().Send(BingoPop.Get().userController.Endpoints.CensusInfo, VelrilixRequestType.POST, new Dictionary<string, object> { { "info", censusInfo } });            
        }
    }

    public DauberStyle GetActiveDauber()
    {
        // Resolves the style through GetActiveDauberName, so the call also refreshes
        // ActiveDauberName.
        return BingoPop.Get().dauberController.GetStyleByName(GetActiveDauberName());
    }

    public string GetActiveDauberName()
    {
        // Scans the catalog daubers in catalog order, and the first owned one that is marked
        // active wins and is cached in ActiveDauberName.
        BPInventoryController inventory = BingoPop.Get().Inventory;
        List<RDDauberItem> dauberData = BingoPop.Get().Catalogs.GetAllDauberItems();

        foreach (RDDauberItem item in dauberData)
        {
            if (inventory.QuantityOfItem(item.reference) > 0)
            {
                DauberItem dauberItem = inventory.GetItem<DauberItem>(item.reference);

                if (dauberItem.IsActiveDauber())
                {
                    ActiveDauberName = dauberItem.m_reference;
                    break;
                }
            }
        }
        
        // If no dauber is active, the name from an earlier call, or the empty starting value, is
        // returned.
        return ActiveDauberName;
    }

    public string GetDaubSoundPath()
    {
        DauberStyle style = GetActiveDauber();
        return style.GetRandomSound();
    }

    public bool ArePurchasesClaimed(Dictionary<string, VelrilixPaymentProduct> purchases)
    {
        // Returns true only when every key is claimed, so one unclaimed key gives false and an
        // empty dictionary gives true.
        bool anyClaimed = true;
        foreach (string key in purchases.Keys)
        {
            if(!IsPurchaseClaimed(key))
            {
                anyClaimed = false;
                break;
            }
        }
        return anyClaimed;
    }

    public bool IsPurchaseClaimed(string transactionID)
    {
        if (string.IsNullOrEmpty(transactionID))
        {
            return false;
        }
        Velrilix.Framework.Casual.MetadataItem metaData = BingoPop.Get().Inventory.GetItem<Velrilix.Framework.Casual.MetadataItem>("purchase_meta_data");
        string claimedTransactions = metaData.GetTraitString("claimed_purchases", string.Empty);
        // Claimed IDs are kept in one comma-separated trait such as "t1,t2,", and this test is a
        // plain substring search over that text.
        if (claimedTransactions.Contains(transactionID))
        {
            return true;
        }
        return false;
    }

    public void IAPGrantTransaction(VelrilixPaymentTransaction transaction)
    {
        if (transaction == null)
        {
            // A null transaction or a missing payload is logged and nothing is granted.
            Debug.LogError("Cant grant a null transaction!");
            return;
        }

        if (transaction.m_customPayload == null)
        {
            Debug.LogError("Cant grant a null customPayload transaction!");
            return;
        }

        // Logs the whole transaction as JSON on the error channel before granting it.
        Debug.LogError( "IAPGrantTransaciton: " + JSONHelper.ToJson(transaction, Newtonsoft.Json.Formatting.None));
        //process transaction
        GiveUserPurchaseProducts(transaction.m_customPayload, transaction.m_eventName, transaction.m_sourceSink, transaction.m_price, transaction.m_currency, transaction.m_transactionID);

        //display dialog if transaction is queued
        if (transaction.m_bIsRetry)
        {
            GenericWindowView.ShowTransactionResult(VelrilixPurchaseResult.Claimed);
        }
    }

    public bool GiveUserPurchaseProducts(VelrilixPurchasePayload payload, string event_name, string source_sink, float price, string currency, string transactionID = null, bool bAllowPurchaseScaling = true)
    {
        try
        {
            //lock check
            if (IsPurchaseClaimed(transactionID))
            {
                // The method returns false only here, when the purchase is already claimed, and
                // every other path, including a caught exception, ends in true.
                return false;
            }

            Velrilix.Framework.Casual.MetadataItem metaData = BingoPop.Get().Inventory.GetItem<Velrilix.Framework.Casual.MetadataItem>("purchase_meta_data");
            //store transaction right away
            string claimedTransactions = metaData.GetTraitString("claimed_purchases", string.Empty);


            // The ID and a trailing comma are written before any item is granted, so a repeat call
            // with the same ID stops at the check above. For example, "t1," becomes "t1,t2,".
            claimedTransactions = claimedTransactions + transactionID + (",");
            BingoPop.Get().Inventory.SetItemTrait("purchase_meta_data", "claimed_purchases", claimedTransactions);

            //send analysytics event
            if (!string.IsNullOrEmpty(transactionID))
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("transaction_id", transactionID);
                BingoPop.Get().analytics.SendLegacyLog("currency_transaction", event_name + "_transaction_id", parameters);
            }

            // Grants all payload items in one inventory transaction, then activates any dauber
            // among them and activates and collects any drip items.
            BingoPop.Get().Inventory.Transaction(payload.items, event_name, source_sink);
            ActivateDauberFromPurchase(payload.items);
            ActivateDripItemsFromPurchase(payload.items);

            //record iap
            if (transactionID != null && BingoPop.Get().m_userProfiler.m_bInitialized)
            {
                // The currency stays null when the payload has neither tokens nor cash, and tokens
                // are chosen when both are present.
                string inventoryCurrency = null;

                // There is a convention rule that says a purchase will either award tokens or tokens AND cash but not cash by itself
                // This pass is done to extract the currency type for recording the right amount in the analytics (rather than the entire payment amount)
                if (payload.items.ContainsKey("tokens"))
                {
                    inventoryCurrency = "tokens";
                }
                else if (payload.items.ContainsKey("cash"))
                {
                    inventoryCurrency = "cash";
                }

                BingoPop.Get().m_userProfiler.RecordIAP(payload.reference, inventoryCurrency, price);
            }

             //important! Force a send of the transaction!
            BingoPop.Get().Inventory.ForceSendInventory((success) =>
            {
                // Only a successful send trims the lock entries, so on failure the claimed IDs
                // stay in the trait.
                if (success) 
                {
                    //clear lock!
                    ClearPurchaseMetaData(claimedTransactions);
                }
            });
        }
        catch (Exception e)
        {
            // Exceptions are logged here and are not rethrown.
            Debug.LogError("GiveUserPurchaseProducts threw an exception!");
            Debug.LogException(e);
        }

        return true;
    }

    public bool GiveUserRewardGroup(string rewardGroupName, string event_name, string source_sink, bool bAllowPurchaseScaling)
    {
        Dictionary<string, int> products = new Dictionary<string, int>();

        RewardGroup rewardGroup = BingoPop.Get().m_rewardGroups.GetRewardGroup(rewardGroupName);

        foreach (Reward reward in rewardGroup.Rewards)
        {
            int rewardQty = reward.GetQuantity();

            if (bAllowPurchaseScaling)
            {
                // Each reward is scaled by the purchase scale for its item at the player's level
                // and rounded to an int, so 10 × 1.5 gives 15.
                rewardQty = Mathf.RoundToInt(rewardQty * BingoPop.Get().purchaseScales.GetPurchaseScaleForItem(reward.ItemName, BingoPop.Get().Inventory.Level));
            }
            if (!products.ContainsKey(reward.ItemName))
            {
                products.Add(reward.ItemName, 0);
            }
            // Rewards that share an item name add up into one entry, so two rewards of 10 for the
            // same item give 20.
            products[reward.ItemName] += rewardQty;
        }
        BingoPop.Get().Inventory.Transaction(products, event_name, source_sink);

        // Only daubers are activated here, and drip items are not processed for reward groups.
        ActivateDauberFromPurchase(products);

        return true;
    }

    private void ActivateDauberFromPurchase(Dictionary<string, int> items)
    {
        foreach (string itemStr in items.Keys)
        {
            RDDauberItem dauberItem = null;
            if (BingoPop.Get() != null)
            {
                dauberItem = BingoPop.Get().Catalogs.GetDauberItem(itemStr);
            }
            if (dauberItem != null)
            {
                int quantity = BingoPop.Get().Inventory.QuantityOfItem(itemStr);

                if (quantity > 0)
                {
                    DauberItem item = BingoPop.Get().Inventory.GetItem<DauberItem>(dauberItem.reference);
                    item.ActivateDauber();
                    // Stops after the first owned dauber found in key order, so at most one dauber
                    // is activated per grant.
                    return;
                }
            }
        }
    }

    private void ActivateDripItemsFromPurchase(Dictionary<string, int> items)
    {
        foreach (string itemStr in items.Keys)
        {
            RDDripItem dripItem = null;
            if (BingoPop.Get() != null)
            {
                dripItem = BingoPop.Get().dripItems.GetDripItem(itemStr);
            }
            if (dripItem != null)
            {
                // Each drip item in the grant is activated and its rewards are collected straight
                // away.
                DripItem item = BingoPop.Get().Inventory.GetItem<DripItem>(itemStr);
                item.Activate(BingoPop.Get());
                item.CollectRewards(BingoPop.Get());
            }
        }
    }

    public bool PurchaseItemWithVirtualCurrency(string item, int quantity, string currency, int cost, string event_name, string source_sink)
    {
        int currentCurrency = BingoPop.Get().Inventory.QuantityOfItem(currency);
        bool success = true;
        
        // Debits the currency first and then credits the item, and the method reports true in
        // every case.
        BingoPop.Get().Inventory.Transaction(currency, -cost, event_name, source_sink);

        BingoPop.Get().Inventory.Transaction(item, quantity, event_name, source_sink);

        return success;
    }

    private void ClearPurchaseMetaData(string oldTransactions)
    {
        Velrilix.Framework.Casual.MetadataItem metaData = BingoPop.Get().Inventory.GetItem<Velrilix.Framework.Casual.MetadataItem>("purchase_meta_data");
        string transactions = metaData.GetTraitString("claimed_purchases", string.Empty);
        // Keeps only the IDs that are not in the snapshot. With the current value "a,b,c," and the
        // snapshot "a,b,", both splits end in an empty entry, so a, b and the empty entry are
        // dropped and "c," is written back.
        string[] stArray = transactions.Split(',');
        string[] oldStArray = oldTransactions.Split(',');
        string newTransactions = string.Empty;
        foreach (string s in stArray)
        {
            int index = Array.IndexOf(oldStArray, s);
            if (index < 0)
            {
                newTransactions = newTransactions + s + (",");
            }
        }
        BingoPop.Get().Inventory.SetItemTrait("purchase_meta_data", "claimed_purchases", newTransactions);
    }

    // Game Announcemnet Related logic
    public void DestroyAnnouncementCache()
    {
        if (announcementsCache != null)
        {
            // Destroying the holder object removes the cache, and the next download creates a new
            // one.
            GameObject.Destroy(announcementsCache.gameObject);
            announcementsCache = null;
        }
    }

    public void CacheAnnouncementImages()
    {
        List<Announcement> announcementList = announcements.ActiveAnnouncements();
        if (announcementList.Count == 0)
        {
            return;
        }
        foreach (Announcement announcement in announcementList)
        {
            // The downloads start with no callback, so the results are only cached.
            DownloadAnnouncementImage(announcement, null);
        }
    }

    public void DownloadAnnouncementImage(Announcement announcement, System.Action<bool> onComplete)
    {
        if (announcementsCache == null)
        {
            // The cache is built on the first download and kept across scene loads through
            // PersistThroughScenes.
            GameObject imageCache = new GameObject();
            imageCache.AddComponent<PersistThroughScenes>();
            announcementsCache = imageCache.AddComponent<BPImageCacher>();
        }

        announcementsCache.DownloadImage(announcement.ImageUrl, onComplete);
    }

    public int MaxVideoAdCherryViews()
    {
        // With segmented ads on, the cap comes from the available ad config, or is 0 when there is
        // none. Otherwise it is a default of 5, which the "VideoAdCherryCap" setting overrides
        // when it is non-empty.
        if (BingoPop.Get().features.GetValue("segmented_ads"))
        {
            RDAdConfig config = BingoPop.Get().adConfigs.GetAvailableAdConfig();
            return config == null ? 0 : config.maxAdViews;
        }

        int cap = 5;
        string capString = BingoPop.Get().gameSettings.GetString("VideoAdCherryCap");
        if (!string.IsNullOrEmpty(capString))
        {
            cap = Convert.ToInt32(capString);
        }

        return cap;
    }

    public int VideoAdCherryViewsRemaining()
    {
        // The cap is read first and the counter is reset next. For example, a cap of 5 with 3
        // views counted gives 2, a stale counter cleared by the reset gives 5, and a count above
        // the cap gives a negative result.
        int cap = MaxVideoAdCherryViews();
        TryResetAdViewCounter();
        return cap - BingoPop.Get().Inventory.QuantityOfItem("video_add_rewards_counter");
    }

    public void RecordVideoAdView()
    {
        // Resetting before counting means a view after the window has expired starts a new window
        // instead of adding to the old count.
        TryResetAdViewCounter();
        Velrilix.Framework.Casual.MetadataItem typedVideoCounter = BingoPop.Get().Inventory.GetItem<Velrilix.Framework.Casual.MetadataItem>("video_add_rewards_counter");
        if (typedVideoCounter == null)
        {
            Debug.Log("Expected the ad rewards item to be meta, but it was not");
            return;
        }
        BingoPop.Get().Inventory.Transaction(typedVideoCounter.m_reference, 1, "record_video_ad_view", "video_ad");

        double initialActivation = typedVideoCounter.ActivatedAt() ?? ItemConstants.DateUnset;

        // Only the first view of a window stamps the activation time, so the window runs from that
        // view.
        if (initialActivation == ItemConstants.DateUnset)
        {
            typedVideoCounter.SetActivatedAt(BingoPop.Get().m_time.UnixSecondsSinceEpoch());
        }
    }

    public void LogUserInventoryState()
    {
        Dictionary<string, int> inventoryStateParameters = BingoPop.Get().Inventory.GetInventoryState();
        try
        {
            foreach (RDStage.LobbyKey key in BingoPop.Get().stages.GetAllLobbyKeys(RDStage.LobbyKey.None))
            {
                foreach (Stage stage in BingoPop.Get().stages.AllStages(key))
                {
                    // Star counts are logged only for SpecialObject stages, while completed-puzzle
                    // counts are logged for every stage, under keys such as "stage1_star_count".
                    if (stage.ruleSet == RDMode.GameMode.SpecialObject)
                    {
                        int starCount = stage.GetStarCount();
                        inventoryStateParameters[string.Format("{0}_star_count", stage.stageRef)] = starCount;
                    }

                    int completedPuzzleCount = BingoPop.Get().Inventory.QuantityOfItem(stage.CompletedPuzzleName());
                    inventoryStateParameters[string.Format("{0}_completed_puzzles", stage.stageRef)] = completedPuzzleCount;
                }
            }
            inventoryStateParameters["daily_bonus_amount"] = BingoPop.Get().m_userProfiler.DailyBonusAmount();
            BingoPop.Get().analytics.SendLegacyLog("app_launch", "inventory_state", inventoryStateParameters);
        }
        catch (Exception e)
        {
            // Any exception while building the stage data drops the whole event, which is logged
            // here instead.
            Debug.LogError(e);
        }
    }

    // internal
    private void TryResetAdViewCounter()
    {
        // There is nothing to reset when the counter is empty or no activation time has been
        // stored.
        if (BingoPop.Get().Inventory.QuantityOfItem("video_add_rewards_counter") <= 0)
        {
            return;
        }

        Velrilix.Framework.Casual.MetadataItem typedVideoCounter = BingoPop.Get().Inventory.GetItem<Velrilix.Framework.Casual.MetadataItem>("video_add_rewards_counter");
        if (typedVideoCounter == null)
        {
            return;
        }

        double initialActivation = typedVideoCounter.ActivatedAt() ?? ItemConstants.DateUnset;
        if (initialActivation == ItemConstants.DateUnset)
        {
            return;
        }

        DateTime activatedAt = BingoPop.Get().m_time.UnixSecondsSinceEpochToDateTime(initialActivation);
        // The window lasts one day from the first view: a first view at 10:00 UTC is cleared at or
        // after 10:00 the next day. The activation time is then unset, so the next view starts a
        // new window.
        activatedAt = activatedAt.AddDays(1);
        if (activatedAt <= BingoPop.Get().m_time.UtcNow())
        {
            BingoPop.Get().Inventory.ClearItem(typedVideoCounter.m_reference, "reset_ad_view_item", "n/a");
            typedVideoCounter.SetActivatedAt(ItemConstants.DateUnset);
        }
    }
}
