using Bingo;
using Bingo.Analytics;
using Bingo.ReferenceData;
using BingoPopGame;
using Facebook.Unity;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Velrilix.Core;
using Velrilix.Legacy;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Events;
using Velrilix.Framework.Casual.Goals;
using Velrilix.Framework.Casual.Leaderboards;
using Velrilix.Framework.Casual.Sales;
using Velrilix.Framework.Casual.UserProfilers;
using Velrilix.Library;
using Velrilix.Library.Analog;
using Velrilix.Library.Authentication;
using Velrilix.Library.Casual.GooglePlay;
using Velrilix.Library.Clubs;
using Velrilix.Library.Inventory;
using Velrilix.Library.IAP;
using Velrilix.Library.Notifications;
using Velrilix.Library.Profiling;
using Velrilix.Library.ReferenceData;
using Velrilix.Library.Web;

public class BingoPop : CasualGame
{
    public bool bLoadingFailure;
    public bool hasCheckedCrashInfo;

    private static float MaxApplicationPauseTime = 600; // 10 minutes

    private static string[] loadingStrings = new string[]
    {
        "Watering Cherry trees",
        "Polishing Power Ups",
        "Counting cards",
        "Crunching numbers",
        "Planting veggies",
        "Picking flowers",
        "Making smiles",
        "Getting ready to Bingo!",
        "Herding cats",
        "Loading assets",
    };

    // Persistent controllers
    public BPGifting gifting;
    public DialogManager dialogManager;
    public OverlayManager overlayManager;
    public DauberController dauberController;
    public BPSound audioManager;
    public Authenticator authenticator;
    public FacebookGraph facebookGraph;
    public OfflineWarningHelper offlineWarningHelper;
    public ServerVersionMonitor serverVersionMonitor;
    public Debugging debugging;
    public GooglePlayFileController googlePlayFileController;

    public BPGameSummaryData m_GameSummaryData;
    public long session_id;

    private float memStampTest;
    private VelrilixProfiler profiler = new VelrilixProfiler();
    private long lastMemory = long.MaxValue;

    public VelrilixDevice velrilixDevice;
    public bool isNewUser;

    public BPGameLogicConfig m_CurrentGameConfig = new BPGameLogicConfig();
    public new static BingoPop Get()
    {
        return CasualGame.Get() as BingoPop;
    }

    public Dictionary<int, VelrilixController> globalControllers;
    public UserController userController
    {
        get
        {
            return (globalControllers[7] as UserController);
        }
    }

    public AdsController adController
    {
        get
        {
            return (globalControllers[11] as AdsController);
        }
    }
    public LobbyController lobbyController
    {
        get
        {
            return (globalControllers[8] as LobbyController);
        }
    }
    
    public DeviceMutexController deviceMutexController
    {
        get
        {
            return (globalControllers[2] as DeviceMutexController);
        }
    }
    
    public ViewStackController viewStackController
    {
        get
        {
            return (m_sceneManager as ViewStackController);
        }
    }
    
    public UpdatesController updatesController
    {
        get
        {
            return (globalControllers[1] as UpdatesController);
        }
    }
    
    public TutorialController tutorialController
    {
        get
        {
            return (globalControllers[0] as TutorialController);
        }
    }
    
    public BPTimerController timerController
    {
        get
        {
            return (globalControllers[5] as BPTimerController);
        }
    }
    
    public SplashScreenController splashScreenController
    {
        get
        {
            return (globalControllers[3] as SplashScreenController);
        }
    }
    
    public RewardWalletController rewardWalletController
    {
        get
        {
            return (globalControllers[13] as RewardWalletController);
        }
    }
    
    public GameFlowController gameFlowController
    {
        get
        {
            return (globalControllers[9] as GameFlowController);
        }
    }
    
    public CommandQueueController commandQueueController
    {
        get
        {
            return (globalControllers[14] as CommandQueueController);
        }
    }
    
    public AtomicRouteController atomicRouteController
    {
        get
        {
            return (globalControllers[10] as AtomicRouteController);
        }
    }
    
    public HudItemController hudItemController
    {
        get
        {
            return (globalControllers[15] as HudItemController);
        }
    }
    
    public VelrilixObjectPoolController velrilixObjectPoolController
    {
        get
        {
            return (globalControllers[4] as VelrilixObjectPoolController);
        }
    }
    
    public ResumeGameController resumeGameController
    {
        get
        {
            return (globalControllers[17] as ResumeGameController);
        }
    }
    
    public LegacyCollectionsController collectionsController
    {
        get
        {
            return (globalControllers[16] as LegacyCollectionsController);
        }
    }

    public BPAnalytics analytics
    {
        get
        {
            return (globalControllers[22] as BPAnalytics);
        }
    }

    public BPDataStoreController dataStoreController
    {
        get
        {
            return (m_dataStoreController as BPDataStoreController);
        }
    }

    public UserSegments userSegments
    {
        get
        {
            return m_userSegments;
        }
    }

    public Products products
    {
        get
        {
            return (globalControllers[18] as Products);
        }
    }

    public SaleItems saleItems
    {
        get
        {
            return (globalControllers[19] as SaleItems);
        }
    }

    public DynamicSaleItems dynamicSaleItems
    {
        get
        {
            return (globalControllers[20] as DynamicSaleItems);
        }
    }

    public HudIcons hudIcons
    {
        get
        {
            return (globalControllers[21] as HudIcons);
        }
    }

    public GameSettings gameSettings
    {
        get
        {
            return (globalControllers[23] as GameSettings);
        }
    }

    public Velrilix.Framework.Casual.Features features
    {
        get
        {
            return m_features;
        }
    }

    public LevelRequirements levelRequirements
    {
        get
        {
            return (globalControllers[24] as LevelRequirements);
        }
    }

    public PetDataController petDataController
    {
        get
        {
            return (globalControllers[25] as PetDataController);
        }
    }

    public PurchaseScales purchaseScales
    {
        get
        {
            return (globalControllers[26] as PurchaseScales);
        }
    }

    public PowerupCardSlotMachines powerupSlots
    {
        get
        {
            return (globalControllers[27] as PowerupCardSlotMachines);
        }
    }

    public CultureFunnel cultureFunnels
    {
        get
        {
            return (globalControllers[28] as CultureFunnel);
        }
    }

    public Bingo.ReferenceData.LevelBonuses levelBonuses
    {
        get
        {
            return (globalControllers[29] as Bingo.ReferenceData.LevelBonuses);
        }
    }

    public FacebookShareImages facebookShareImages
    {
        get
        {
            return (globalControllers[30] as FacebookShareImages);
        }
    }

    public SimpleBotTimings simpleBotTimings
    {
        get
        {
            return (globalControllers[31] as SimpleBotTimings);
        }
    }

    public CherryConverter cherryConverter
    {
        get
        {
            return (globalControllers[32] as CherryConverter);
        }
    }

    public RewardDistributors rewardDistributors
    {
        get
        {
            return (globalControllers[33] as RewardDistributors);
        }
    }

    public RiggedGames riggedGames
    {
        get
        {
            return (globalControllers[34] as RiggedGames);
        }
    }

    public Stores stores
    {
        get
        {
            return (globalControllers[35] as Stores);
        }
    }

    public StoreItems storeItems
    {
        get
        {
            return (globalControllers[36] as StoreItems);
        }
    }

    public Catalogs Catalogs
    {
        get
        {
            return (globalControllers[37] as Catalogs);
        }
    }

    public Stages stages
    {
        get
        {
            return (globalControllers[38] as Stages);
        }
    }

    public FarmCollectionEvents farmCollectionEvents
    {
        get
        {
            return (globalControllers[39] as FarmCollectionEvents);
        }
    }

    public ExtraCallsPriceTiers extraCallsPriceTiers
    {
        get
        {
            return (globalControllers[40] as ExtraCallsPriceTiers);
        }
    }

    public TileBoosterEvents tileBoosterEvents
    {
        get
        {
            return (globalControllers[41] as TileBoosterEvents);
        }
    }

    public MiniEvents miniEvents
    {
        get
        {
            return (globalControllers[43] as MiniEvents);
        }
    }

    public BPScoreboardEventBusController scoreboardEventBusController
    {
        get
        {
            return m_scoreboardEventController as BPScoreboardEventBusController;
        }
    }
    
    public BPGoalsController goalsController
    {
        get
        {
            return m_goals as BPGoalsController;
        }
    }
    
    public BPEventTickets eventTickets
    {
        get
        {
            return m_eventTickets as BPEventTickets;
        }
    }

    public BPGachaBoxes m_gachaCntrl
    {
        get
        {
            return (globalControllers[44] as BPGachaBoxes);
        }
    }

    public StageEvents stageEvents
    {
        get
        {
            return (globalControllers[45] as StageEvents);
        }
    }

    public DailyGamePlayedController dailyGamePlayedController
    {
        get
        {
            return (globalControllers[46] as DailyGamePlayedController);
        }
    }

    public AdConfigs adConfigs
    {
        get
        {
            return (globalControllers[47] as AdConfigs);
        }
    }
    
    public FeatureEvents featureEvents
    {
        get
        {
            return (globalControllers[48] as FeatureEvents);
        }
    }

    public ClubConfigurations clubConfigurations
    {
        get
        {
            return (globalControllers[50] as ClubConfigurations);
        }
    }
    
    public DripItems dripItems
    {
        get
        {
            return (globalControllers[52] as DripItems);
        }
    }

    public LTOSets m_LTOSets
    {
        get
        {
            return (globalControllers[53] as Velrilix.Framework.Casual.Sales.LTOSets);
        }
    }

    public BPClubsDailyBonusController clubsDailyBonusController
    {
        get
        {
            return (globalControllers[51] as BPClubsDailyBonusController);
        }
    }

    public GooglePlayController googlePlayController
    {
        get
        {
            return (globalControllers[54] as GooglePlayController);
        }
    }

    /// <summary>
    /// The game's local notification manager, which BingoPop creates for its notifications controller.
    /// </summary>
    public BingoPopNotifications BPNotifications
    {
        get
        {
            return (m_notificationsController.LocalNotificationManager as BingoPopNotifications);
        }
    }
    
    public BingoEnvironment BingoEnvironment
    {
        get
        {
            return this.m_environment as BingoEnvironment;
        }
    }
    
    public BPInventoryController Inventory
    {
        get
        {
            return m_inventory as BPInventoryController;
        }
    }

    public override Velrilix.Framework.Casual.Leaderboards.LeaderboardController CreateLeaderboards()
    {
        return new BPLeaderboards(m_scoreboards, m_leaderboardConfigs, m_time, m_userProfiler);
    } 
    
    public override VelrilixPaymentProvider CreatePaymentProvider()
    {
        return new UnityIAP_PaymentProvider(
            VelrilixPayloadProvider.payloadsFromServer,
            userController.IAPGrantTransaction,
            WebSend,
            analytics.LogPurchaseRequest,
            analytics.LogPurchaseFailure,
            analytics.LogPurchaseComplete,
            analytics.LogIAPProviderPurchaseRequest,
            analytics.LogIAPProviderPurchaseComplete,
            IsGameReady,
            false
      );
    }

    public override bool IsGameReady()
    {
		if (!base.IsGameReady())
		{
			return false;
		}
		if (this.bLoadingFailure)
		{
			return false;
		}
		return true;
	}

    public override bool IsNewUser()
    {
        return false;
    }

    public override VelrilixPaymentValidator CreatePaymentValidator()
    {
        BPPaymentValidator validator = new BPPaymentValidator();
        validator.Initialize(
            analytics.LogPaymentValidationStart,
            analytics.LogPaymentValidationCompleted
        );
        return validator;
    }

    protected override CasualSceneManager CreateSceneManager()
    {
        return new ViewStackController();
    }

    public override ClubUserDataFactory CreateClubDataFactory()
    {
        return new BPClubUserDataFactory(userController);
    }

    public override ScoreboardEventBusController CreateScoreboardEventBusController()
    {
         return new BPScoreboardEventBusController();
    }

    public override PurchaseProfiler CreatePurchaseProfiler()
    {
        return new BPPurchaseProfiler();
    }

    public override BaseUserProfiler CreateUserProfiler()
    {
        return new BPUserProfiler(
            this.Inventory,
            this.features,
            m_userAnalyticsController,
            key => m_adjust != null ? m_adjust.GetAttributionString(key) : string.Empty,
            GetCurrentTime
        );
    }
    
    public override InventoryController CreateInventory()
    {
        BPInventoryController inventory = new BPInventoryController(
            SoftCurrencyName(),
            HardCurrencyName(),
            GetUserID,
            WebSend);

        inventory.RegisterCriticalItems(new List<string> { "tokens", "tokens", "xp"});
        return inventory;
    }

    public override GoalsController CreateGoalsController()
    {
        return new BPGoalsController(
            m_userSegments,
            m_rewardGroups,
            scoreboardEventBusController,
            m_userProfiler,
            Inventory,
            m_time,
            m_scaleSets,
            m_scoreboards, 
            m_schedules,
            m_dataStoreController);
    }
    
    public override EventTickets CreateEventTicketsController()
    {
        return new BPEventTickets(m_dataStoreController);
    }

    public override string GetUserID()
    {
        return userController.GetUserID();
    }

    public int GetUserLevel()
    {
        return m_userProfiler.Level();
    }
    
    public override CasualDataStoreController CreateDataStoreController()
    {
        VersionPlatform platform = VersionPlatform.ios;
        if (VelrilixSettings.BuildPlatformAmazon)
        {
            platform = VersionPlatform.amazon;
        }
        else
        {
            platform = VersionPlatform.android;
        }
        
        return new BPDataStoreController(
            "/ref_data_depots",
            WebSend,
            platform,
            new Version(VelrilixSettings.BuildVersion)
        );
    }

    public override bool IsCatalogReady()
    {
        if (!m_casualNetworkLoader.HasLoadingStarted())
        {
            return Catalogs.IsValid();
        }
        
        if (!m_casualNetworkLoader.IsGameReady())
        {
            return false;
        }

        if (m_casualNetworkLoader.LoadSequenceFailures > 0
            && m_networkStatus.IsOnlineAndTimeValid())
        {
            //Loading real data from network failed, could be ..1..2..timeout - don't continue
            return false;
        }
        
        return Catalogs.IsValid();
    }
    
    public override RuntimeContext CreateAnalogContext()
    {
        Device device = new Device();
        var env = Velrilix.Library.Analog.Events.Base.App.EnvironmentName.staging;
#if VELRILIX_PROD
        env = Velrilix.Library.Analog.Events.Base.App.EnvironmentName.production;
#endif
        
        BPAnalogContext context = new BPAnalogContext(
            Get().userController,
            Get().Inventory,
            Get().m_networkStatus,
            Velrilix.Library.Analog.Events.Base.App.GameName.bazingo,
            env,
            "default",
            VelrilixSettings.BuildVersion,
            0,
            0,
            0,
            0,
            device.UserAgent,
            device.Native.LocaleIdentifier,
            null, null, null, null
        );

        return context;
    }

    public override bool IsOnlineAndTimeValid()
    {
        return m_networkStatus.IsOnlineAndTimeValid();
    }

    public override CasualEnvironment CreateEnvironment()
    {
        return VelrilixEnvironment.LoadCurrent() as BingoEnvironment;
    }
    
    protected override void Create()
    {
        globalControllers = new Dictionary<int, VelrilixController>();
        
        globalControllers.Add(7, new UserController());
        globalControllers.Add(22, new BPAnalytics(this.m_analogController));
        
        base.Create();
        analytics.SetCasualAnalog(this.m_analogController);

        globalControllers.Add(23, new GameSettings(dataStoreController));
        globalControllers.Add(24, new Bingo.ReferenceData.LevelRequirements(dataStoreController));
        
        globalControllers.Add(25, new PetDataController(dataStoreController, m_inventory, m_rewardGroups));
        globalControllers.Add(26, new PurchaseScales(dataStoreController));
        globalControllers.Add(27, new PowerupCardSlotMachines(dataStoreController));
        globalControllers.Add(28, new CultureFunnel(dataStoreController));
        globalControllers.Add(29, new LevelBonuses(dataStoreController));
        globalControllers.Add(30, new FacebookShareImages(dataStoreController));
        globalControllers.Add(31, new SimpleBotTimings(dataStoreController));
        globalControllers.Add(32, new CherryConverter(dataStoreController));
        globalControllers.Add(33, new RewardDistributors(dataStoreController));
        globalControllers.Add(34, new RiggedGames(dataStoreController));
        globalControllers.Add(35, new Stores(dataStoreController));
        globalControllers.Add(36, new StoreItems(dataStoreController));
        globalControllers.Add(37, new Catalogs(dataStoreController));
        globalControllers.Add(38, new Stages(dataStoreController));
        globalControllers.Add(39, new FarmCollectionEvents(dataStoreController, m_schedules));
        globalControllers.Add(40, new ExtraCallsPriceTiers(dataStoreController));
        
        
        globalControllers.Add(1, new UpdatesController());
        globalControllers.Add(2, new DeviceMutexController());
        globalControllers.Add(3, new SplashScreenController());
        globalControllers.Add(4, new VelrilixObjectPoolController());
        globalControllers.Add(5, new BPTimerController());
        globalControllers.Add(8, new LobbyController());
        globalControllers.Add(9, new GameFlowController());
        globalControllers.Add(13, new RewardWalletController());
        globalControllers.Add(14, new CommandQueueController());
        globalControllers.Add(10, new AtomicRouteController());
        globalControllers.Add(0, new TutorialController(m_inventory as BPInventoryController));
        globalControllers.Add(11, new AdsController());
        globalControllers.Add(15, new HudItemController());

        globalControllers.Add(17, new ResumeGameController());
        globalControllers.Add(16, new LegacyCollectionsController());
        globalControllers.Add(18, new Products(dataStoreController));
        globalControllers.Add(19, new SaleItems(dataStoreController));
        globalControllers.Add(20, new DynamicSaleItems(dataStoreController));
        globalControllers.Add(21, new HudIcons(dataStoreController));
        globalControllers.Add(41, new TileBoosterEvents(dataStoreController, m_schedules));
        globalControllers.Add(43, new MiniEvents(dataStoreController));
        globalControllers.Add(44, new BPGachaBoxes(this, dataStoreController, m_schedules));
        globalControllers.Add(45, new StageEvents(dataStoreController, m_schedules));
        globalControllers.Add(46, new DailyGamePlayedController());
        globalControllers.Add(47, new AdConfigs(dataStoreController));
        globalControllers.Add(50, new ClubConfigurations(dataStoreController));
        globalControllers.Add(51, new BPClubsDailyBonusController());
        globalControllers.Add(48, new FeatureEvents(dataStoreController, m_schedules));
        globalControllers.Add(52, new DripItems(dataStoreController));
        globalControllers.Add(53, new LTOSets(this, dynamicSaleItems, dataStoreController));
        globalControllers.Add(54, new GooglePlayController());

        //Override default ads controller with unity ads
        globalControllers[11] = new UnityAdsController();

        foreach (var controller in globalControllers.Values)
        {
            RegisterController(controller);
        }

        overlayManager = new OverlayManager();
        dauberController = new DauberController();
        audioManager = new BPSound();
        authenticator = new Authenticator();
        facebookGraph = new FacebookGraph();
        offlineWarningHelper = new OfflineWarningHelper();
        dialogManager = new DialogManager();
        serverVersionMonitor = new ServerVersionMonitor();
        debugging = new Debugging();
        googlePlayFileController = new GooglePlayFileController();
        // The legacy event logger (BPAnalyticsLogger.Get() returns the last one made).
        new BPAnalyticsLogger();
    }

    public override string SoftCurrencyName()
    {
        return "cash";
    }

    public override string HardCurrencyName()
    {
        return "tokens";
    }

    protected override VelrilixWebConfig GetWebConfig()
    {
        return new VelrilixWebConfig(
                        BingoEnvironment.serverBaseUrl,
                        BingoEnvironment.networkStatusUrl,
                        10,
                        "Bingo Pop! This isn't your grandfathers bingo.",
                        Guid.NewGuid().ToString(),
                        delegate(VelrilixRequest request)
                        {
                            this.m_networkStatus.ReportSuccessfulRequest();
                            this.serverVersionMonitor.CheckResponseHeaders(request);
                        }
                    );
    }

    public override void SaveScoreboardData(ScoreboardSaveData data)
    {
        PlayerPrefs.SetString("SBDATA", JSONHelper.ToJson(data));
        MetadataItem mdata = Inventory.GetItem<MetadataItem>("scoreboard_results");
        if (mdata != null)
        {
            mdata.SetLastClaimedAt(data.m_lastResultTime);
        }
        else
        {
            Debug.LogError("Cannot create scoreboard result item");
        }
    }

    public override ScoreboardSaveData LoadScoreboardData()
    {
        ScoreboardSaveData saveData = new ScoreboardSaveData();

        if (PlayerPrefs.HasKey("SBDATA"))
        {
            saveData = JSONHelper.Parse<ScoreboardSaveData>(PlayerPrefs.GetString("SBDATA"));
        }

        var mdata = Inventory.GetItem<MetadataItem>("scoreboard_results");
        if (mdata != null)
        {
            saveData.m_lastResultTime = mdata.LastClaimTime().HasValue ? mdata.LastClaimTime().Value : saveData.m_lastResultTime;
        }

        return saveData;
    }

    public override string GetScoreboardUserData()
    {
        string res = string.Empty;
        res += Get().userController.facebookId;
        res += "," + Get().userController.ActiveDauberName;
        res += "," + Get().userController.Xp;
        return res;
    }

    public override bool Initialize()
    {
        VelrilixRequest.bUseLegacyAuthentication = true;
        this.bLoadingFailure = false;
        SetScreenOrientationLandscape();
        VelrilixSettings.LoadFromDisk();

        //init unity logging based on the default platform until settings come down from the server overriding it
        var logLevel = LogType.Log;
#if UNITY_EDITOR || UNITY_STANDALONE || UNITY_IOS
        logLevel = LogType.Log;
#else
        logLevel = LogType.Error;
#endif

        if (null != BingoPop.Get().BingoEnvironment)
        {
            logLevel = BingoPop.Get().BingoEnvironment.logLevel;
        }

        Debug.unityLogger.filterLogType = logLevel;

        if (m_bDebugStartup)
        {
            Debug.Log("Initializing BingoPop...");
        }

        bool result = base.Initialize();
        if (false == result)
        {
            BPLog.LogError("Fatal error initializing CasualGame!");
            return false;
        }

        this.dauberController.Initialize();
        this.audioManager.Initialize(this.Resources);
        this.authenticator.Initialize();
        this.facebookGraph.Initialize();
        this.offlineWarningHelper.Initialize();
        this.dialogManager.Initialize();
        this.velrilixDevice = new VelrilixDevice();
        this.serverVersionMonitor.Initialize();
        this.debugging.Initialize();
        BPAnalyticsLogger.Get().Initialize();
        BPAnalyticsLoggerConfig.Setup();
        this.hudIcons.Initialize(m_time);
        products.Initialize(
                Inventory, purchaseScales,
                features
        );
        saleItems.Initialize(
                m_paymentProvider,
                products,
                userSegments,
                m_purchaseProfiler,
                features,
                storeItems,
                m_networkStatus.IsOnlineAndTimeValid
        );
        dynamicSaleItems.Initialize(
                m_purchaseProfiler,
                m_userProfiler,
                m_schedules,
                m_LTOSets,
                m_time,
                products,
                saleItems,
                features,
                m_paymentProvider,
                gameSettings,
                m_networkStatus.IsOnlineAndTimeValid
        );

        this.session_id = Get().m_time.UnixMillisecondsSinceEpoch();
        BPCursor.CheckPlatform();

        Screen.sleepTimeout = 30;


        return true;
    }

    public override bool LoadContent(System.Action onLoadComplete = null)
    {
        if (m_bDebugStartup)
        {
            Debug.Log("Loading BingoPop Content...");
        }
        bool result = base.LoadContent(onLoadComplete);
        if (false == result)
        {
            return false;
        }

        this.dauberController.LoadContent();
        this.audioManager.LoadContent();
        this.authenticator.LoadContent();
        this.facebookGraph.LoadContent();
        this.offlineWarningHelper.LoadContent();
        this.audioManager.LoadContent();
        this.dialogManager.LoadContent();
        this.serverVersionMonitor.LoadContent();
        this.debugging.LoadContent();

        var path1 = UnityEngine.Application.persistentDataPath;
        var path2 = FileEncryption.PrivatePersistentPath();
        var dictionary = new Dictionary<string, object>
        {
            {"persistent_path", path1},
            {"private_persistent_path", path2},
        };
        this.analytics.SendLegacyLog("debug", "file_paths", dictionary);

        return true;
    }

    public void SwitchAdProvider(string newProvider)
    {
        if (this.adController != null && this.adController.GetProviderName() == newProvider)
        {
            //Provider is already correct
            return;
        }

        if (newProvider == "unity_ads")
        {
            globalControllers[11] = new UnityAdsController();
        }
        else if (newProvider == "hypr_ads")
        {
            globalControllers[11] = new UnityAdsController();
        }
        else
        {
            Debug.Log("Unsupported ad provider:" + newProvider);
            globalControllers[11] = new AdsController();
        }

        this.adController.Initialize();
        this.adController.InitializeWithUser(userController.UserID);
        this.adController.LoadContent();
    }

    protected override bool IsOnline()
    {
        return m_networkStatus.GetNetworkReachability();
    }

    public override void Cleanup()
    {
        DialogController.ClearAllQueues();
        base.Cleanup();
    }

    public override void Login(Action onLoginComplete)
    {
        if (BingoPop.Get().m_bDebugStartup)
        {
            Debug.Log("BingoPop:Login");
        }

        googlePlayController.InitializeGoogleGameServices(true, null);
        if (m_bDebugStartup)
        {
            Debug.Log("BingoPop::Login");
        }

        this.authenticator.Login(delegate(bool loginSuccessful)
                                  {
            try
            {
                m_authenticator.LoadContent();
                var sessionToken = String.Empty;
                if (this.authenticator.credential != null)
                {
                    sessionToken = this.authenticator.credential.Token;
                }

                m_authenticator.ForceLegacyAuthCredentials(
                          this.authenticator.IsFacebookConnected(),
                          sessionToken
                    );

                m_authenticator.Authenticate(
                    (status) =>
                    {
                        var dictionary = new Dictionary<string, object>
                        {
                            {"status", m_authenticator.m_authenticationStatus.ToString()},
                            {"legacyUserID", this.authenticator.credential?.UserId},
                            {"hothUserID", m_authenticator.GetUserID()},
                        };

                        this.m_analogController.LogGenericEvent(
                            "hoth",
                            "login",
                            dictionary
                        );
                    },
                    false
                );

            }
            // Catches all errors and prints it to the console, gets around 
            // any exception halting in the same process
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError("Hoth: " + ex.Message);
            }
            
            if (null != onLoginComplete)
            {
                onLoginComplete();
            }
        });
    }

    public override void QueryIAPData(System.Action<bool> onComplete)
    {
        this.m_paymentProvider.SetupURLs(
            userController.Endpoints.RegisterPurchase,
            userController.Endpoints.CancelPurchases,
            userController.Endpoints.UnclaimedPurchases,
            userController.Endpoints.IAPs
        );
        this.m_paymentProvider.bingoRewardGroupConverter = ConvertRewardToPurchase;

        base.QueryIAPData(onComplete);
    }

    public override void RefreshAssetBundleData(Action<bool> onComplete)
    {
        base.RefreshAssetBundleData(onComplete);

        BPLocalization.DownloadCulture(this.m_localization.GetCultureCode());
    }

    public VelrilixPurchasePayload ConvertRewardToPurchase(string rewardGroup)
    {
        Dictionary<string, int> contents = new Dictionary<string, int>();
        int level = this.Inventory.Level;
        Bingo.ReferenceData.RDPurchaseScale scale = purchaseScales.GetCurrentPurchaseScale(level);
        Velrilix.Framework.Casual.RewardGroup reward_group = this.m_rewardGroups.GetRewardGroup(rewardGroup);
        if (null == reward_group)
        {
            return null;
        }
        
        foreach (Velrilix.Framework.Casual.Reward reward in reward_group.GetRewards(this.Inventory))
        {
            if (false == contents.ContainsKey(reward.ItemName))
            {
                contents.Add(reward.ItemName, 0);
            }
            contents[reward.ItemName] += Mathf.RoundToInt(reward.GetQuantity() * scale.GetMultiplier(reward.ItemName));
        }

        return new VelrilixPurchasePayload(contents, rewardGroup, 1);
    }

    public override Dictionary<int, Action<Action<bool>>> GetLoadingEvents()
    {
        base.GetLoadingEvents();
        var dict = base.GetLoadingEvents();

        dict.Add(1999, QueryNetworkController);
        dict.Add(1998, QueryMiniEvents);
        return dict;
    }

    protected override bool UpdateGame(float deltaTime)
    {
      if (false == base.UpdateGame(deltaTime))
      {
        return false;
      }

      if (null != this.authenticator)
      {
        this.authenticator.Update(deltaTime);
      }

      if (null != this.audioManager)
      {
        this.audioManager.Update(deltaTime);
      }

      BPAnalyticsLogger.Get().Update(deltaTime);

      return true;
    }

    public void GoToLogoutScreen()
    {
        if (m_bDebugStartup)
        {
            Debug.Log("BingoPop:ReloadUserData");
        }
      
        this.Cleanup();
        var objs = FindObjectsOfType<GameObject>();
        foreach (var o in objs)
        {
            if (o.name.ToLower().Contains("facebook") || o.name.ToLower().Contains("iaputil") || o.name.ToLower().Contains("playgames"))
            {
                continue;
            }
            Destroy(o);
        }

        PlayerPrefs.SetInt("GracefulQuit", 1);
        SceneManager.LoadScene("StartUp", LoadSceneMode.Single);

    }

    public void ReloadUserData()
    {
        this.GoToLogoutScreen();
    }

    public override string GetInventoryItemName (string reference, int quantity)
    {
        return InventoryHelper.GetInventoryItemName(reference, quantity);
    }

    public override string GetImageForItem (string inventoryItem)
    {
        return InventoryHelper.GetInventoryItemSpritePath(inventoryItem, false);
    }

    public string GetLoadingString()
    {
        return loadingStrings[m_casualNetworkLoader.StepsRemaining() % loadingStrings.Length];
    }

    private void QueryMiniEvents(Action<bool> onComplete)
    {
        if (!this.m_environment.DebugUseLocalRefData)
        {
            List<string> depots = new List<string>();
            string miniEventsDepot = this.m_dataStoreController.GetBaseStoreData().
                GetDepotName(dataStoreController.Data.MiniEvents);
            depots.Add(miniEventsDepot);
            this.m_dataStoreController.GetBaseStoreData().
                SetOverrideQueryDepots(depots);

            this.m_dataStoreController.QueryNetworkProvider(delegate(bool success)
            {
                    if (null != onComplete)
                    {
                        onComplete(success);
                    }
                }
            );
        }
        else
        {
            if (null != onComplete)
            {
                onComplete(true);
            }
        }
    }

    private void QueryNetworkController(Action<bool> onComplete)
    {
        if (userController.Endpoints.ValidateReceipt != null)
        {
            var validator = Get().m_paymentProvider.GetPaymentValidator() as BPPaymentValidator;
            validator.SetPaymentValidationURL(userController.Endpoints.ValidateReceipt); 
        }

        gifting = new BPGifting(
                userController.Endpoints.Gifting.Received,
                userController.Endpoints.Gifting.Sent,
                userController.Endpoints.Gifting.Reward
        );

        // This gifting query is for messaging toasts only, not displaying any unclaimed gifts
        gifting.QueryReceivedGifts();

        if (null != onComplete)
        {
            onComplete(true);
        }
    }

    public override void QueryReferenceData(Action<bool> onComplete)
    {
        dataStoreController.QueryNetworkProvider(
                delegate(bool success)
        {
                VelrilixProfiler.Stop("ReferenceDataQuery");
                if (null != onComplete)
                {
                    onComplete(success);
                }
            });
    }

    public override void QueryInventory(Action<bool> onComplete)
    {
        this.m_inventory.SetBaseURL(userController.Endpoints.Inventory);
        this.m_inventory.QueryInventory(
                delegate(bool success)
                {
                    Get().userController.OnFetchInventoryCompleted(success);

                    if (null != onComplete)
                    {
                        onComplete(success);
                    }
                }
        );
    }

    public override void OnLoadComplete(bool success)
    {
        var dictionary = new Dictionary<string, string>
        {
            {"persistentDataPath", UnityEngine.Application.persistentDataPath},
        };
        m_analogController.LogGenericEvent("debug", "client_settings", dictionary);

        base.OnLoadComplete(success);
        LoadScoreboardSaveData(null);
        resumeGameController.LoadSavedDataFromDisk(Get());

        string ad_provider = BingoPop.Get().gameSettings.GetString("ad_provider");
        if (!string.IsNullOrEmpty(BingoPop.Get().gameSettings.GetString("ad_provider_android")))
        {
            ad_provider = BingoPop.Get().gameSettings.GetString("ad_provider_android");
        }

        SwitchAdProvider(ad_provider);
    }

    public override NotificationManager CreateLocalNotificationManager()
    {
        return NotificationManager.Create<BingoPopNotifications>();
    }

    private void ServerVersionChanged(object sender, object key)
    {
        if (m_bDebugStartup)
        {
            Debug.Log("BingoPop::ServerVersionChanged");
        }
    }

    public void RefreshReferenceData(System.Action<bool> onComplete)
    {
        if (m_bDebugStartup)
        {
            Debug.Log("BingoPop::RefreshReferenceData");
        }
    }

    public void RefreshUserData()
    {     
        if (m_bDebugStartup)
        {
            Debug.Log("BingoPop::RefreshUserData");
        }
    }

    protected override void OnGamePaused(bool paused)
    {
        HandlePauseForCrashDetection(paused);
        System.DateTime now = System.DateTime.UtcNow;
        if (paused)
        {
            this.analytics.SendLegacyLog("application", "app_pause");
            m_time.lastPauseDate = now;
        }
        else
        {
            this.analytics.SendLegacyLog("application", "app_resume");
            System.DateTime utcNowAfterPause = System.DateTime.UtcNow;
            System.TimeSpan pauseTimeSpan = utcNowAfterPause - BingoPop.Get().m_time.lastPauseDate;
            if (pauseTimeSpan.TotalSeconds >= BingoPop.Get().m_time.minPauseTimeToQuery)
            {
                m_time.PingServerForTime("users/server_time");
            }

            var maxAppTime = BingoPop.MaxApplicationPauseTime;
            if (null != this.userController && null != this.gameSettings)
            {
                var settingsString = BingoPop.Get().gameSettings.GetString("MaxApplicationTime");
                if (settingsString != null)
                {
                    var settingsMaxTime = 0f;
                    if (Single.TryParse(settingsString, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out settingsMaxTime))
                    {
                        maxAppTime = settingsMaxTime;
                    }
                }
            }

            if (pauseTimeSpan.TotalSeconds > maxAppTime)
            {
                if (m_CurrentGameConfig.bGameIsActive && null != this.userController)
                {
                    this.userController.ForceContentUpdate = true;
                }
                else
                {
                    BingoPop.Get().updatesController.ShowForcedLogout("OnGamePaused", UpdatesController.contentUpdateMessage);
                }
            }
        }
    }

    protected override void OnGameFocus(bool focus)
    {
        HandlePauseForCrashDetection(!focus);
    }

    protected override void OnGameQuit()
    {
        PlayerPrefs.SetInt("GracefulQuit", 1);
        BingoPop.Get().analytics.SendLegacyLog("application", "app_quit");
        BingoPop.Get().analytics.OnGameQuit();
    }

    public static void LogFBEvent(string name)
    {
        if (FB.IsInitialized)
        {
            FB.LogAppEvent(name);
        }
    }

    #region crash detection methods

    public void ResetCrashPlayerPrefs()
    {
        if (!hasCheckedCrashInfo)
        {
            return;
        }

        PlayerPrefs.SetInt("did_finish_round", 1);
        PlayerPrefs.SetInt("did_trigger_pause", 0);
        PlayerPrefs.SetInt("last_spent_tokens", 0);
        PlayerPrefs.SetInt("last_spent_coins", 0);
        PlayerPrefs.Save();
    }

    public bool WasPauseTriggered()
    {
        var didPause = PlayerPrefs.GetInt("did_trigger_pause", 0);
        return didPause == 1;
    }

    public void SetDidTriggerPause(int didPause)
    {
        if (!hasCheckedCrashInfo)
        {
            return;
        }

        PlayerPrefs.SetInt("did_trigger_pause", didPause);
    }

    private void HandlePauseForCrashDetection(bool pauseState)
    {
        if (pauseState)
        {
            this.SetDidTriggerPause(1);
            PlayerPrefs.SetInt("GracefulQuit", 1);
        }
        else
        {
            PlayerPrefs.SetInt("GracefulQuit", 0);
            this.SetDidTriggerPause(0);
        }

        PlayerPrefs.Save();
    }

    #endregion

    public override Dictionary<string, string> GetAltValueDrivers()
    {
        var drivers = base.GetAltValueDrivers();

        var miniEventDrivers = miniEvents.GetAltValueDrivers(m_time.UtcNow());

        foreach (var key in miniEventDrivers.Keys)
        {
            if (!drivers.ContainsKey(key))
            {
                drivers.Add(key, miniEventDrivers[key]);
            }
        }

        return drivers;
    }

    void SetScreenOrientationLandscape()
    {
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
        Screen.orientation = ScreenOrientation.AutoRotation;
    }
}
