/*
 * Builds and wires up every service controller a casual game needs, then drives two staged loading
 * passes over them. Create constructs the controllers in a fixed order, and RegisterController
 * queues each one's LoadContent on m_casualContentLoader so that LoadContent can run them in turn.
 * UpdateRemoteData then fills m_casualNetworkLoader from GetLoadingEvents, keyed by
 * LoadingPriority values, and OnLoadComplete reports attribution and signals that data changed.
 * Outgoing HTTP traffic from most controllers passes through WebSend, which adds the bearer token
 * once the authenticator is authenticated. Subclasses must supply the payment, notification,
 * currency-name, new-user and scoreboard save/load members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velrilix.Core;
using Velrilix.Library;
using Velrilix.Library.AID;
using Velrilix.Library.Adjust;
using Velrilix.Library.Analog;
using Velrilix.Library.Analog.Events.Base;
using Velrilix.Library.Animation;
using Velrilix.Library.Authentication;
using Velrilix.Library.AssetBundles;
using Velrilix.Library.Clubs;
using Velrilix.Library.Inventory;
using Velrilix.Library.IAP;
using Velrilix.Library.Jingot;
using Velrilix.Library.Notifications;
using Velrilix.Library.ReferenceData;
using Velrilix.Library.Scoreboards;
using Velrilix.Library.VelrilixTime;
using Velrilix.Library.UserAnalytics;
using Velrilix.Library.Web;
using UnityEngine;

namespace Velrilix.Framework.Casual
{
	public abstract class CasualGame : VelrilixCore
	{
		/// <summary>
		/// Integer keys for the remote loading steps in GetLoadingEvents; UpdateRemoteData passes
		/// each key to RegisterLoadingEvent as its third argument. The values are spaced apart, so
		/// an override of GetLoadingEvents can slot extra steps between them, for example a step
		/// keyed 2100 between ReferenceData and QueryUserAnalytics.
		/// </summary>
		public enum LoadingPriority
		{
			/// <summary>
            /// AB Test groups from Jingot.
            /// </summary>
			Jingot = 1500,			
			/// <summary>
            /// Reference data from Cortex.
            /// </summary>
            ReferenceData = 2000,
			/// <summary>
            /// Additional data about a user, such as tags.
            /// </summary>
            QueryUserAnalytics = 2250,
			/// <summary>
            /// Asset bundle Catalog.
            /// </summary>
            AssetBundles = 2500,
			/// <summary>
            /// Balances of different game currencies.
            /// </summary>
            Inventory = 3000,
			/// <summary>
            /// IAP catalog.
            /// </summary>
            IAP = 4000,
			/// <summary>
            /// Available scoreboards.
            /// </summary>
            Scoreboards = 4500,
			/// <summary>
            /// Available leaderboards.
            /// </summary>
            Leaderboards = 5000,
			/// <summary>
            /// Hoard information (if playing in a club).
            /// </summary>
            Clubs = 5500,
			/// <summary>
            /// Game configuration that is independent of the rest of the game data.
            /// </summary>
            PostLoad = 6000
		};
		
		/// <summary>
		/// May be left unset; Create then only logs an error, and ReportAttribution and the user
		/// profiler check it for null before using it.
		/// </summary>
		public Velrilix.Library.Adjust.VelrilixAdjust m_adjust;

		/// <summary>
		/// Receives one loading event per registered controller, each wrapping that controller's
		/// LoadContent; LoadContent starts it.
		/// </summary>
		public CasualGameLoader m_casualContentLoader = new CasualGameLoader();
		/// <summary>
		/// Receives the remote query steps from GetLoadingEvents each time UpdateRemoteData runs,
		/// and IsGameReady and Cleanup act on it.
		/// </summary>
		public CasualGameLoader m_casualNetworkLoader = new CasualGameLoader();

		protected CasualGame() : base() { }
		
		/// <summary>
		/// Hides the base accessor and returns the shared instance cast to CasualGame, so the
		/// result is null both before creation and when _self is some other VelrilixCore type.
		/// </summary>
		public static new CasualGame Get()
		{
			// The missing-instance message is logged only once, because m_errorShown stays true
			// after the first miss.
			if (_self == null && !m_errorShown)
			{
				UnityEngine.Debug.Log("Error CasualGame has not been created yet!");
				m_errorShown = true;
			}
			
			return _self as CasualGame;
		}
		
		#region Casual Game start up variables
		
        public CasualEnvironment m_environment { get; protected set; }
        public VelrilixTimeController m_time { get; private set; }
        public VelrilixPaymentProvider m_paymentProvider { get; private set; }
        /// <summary>
        /// Reads through m_assetController, so it throws NullReferenceException until Create has
        /// assigned that controller.
        /// </summary>
        public VelrilixResourceManager Resources { get { return this.m_assetController.resourceManager; } }
        public AssetBundleController m_assetController { get; private set; }


		public CasualAnalog m_analogController { get; private set; }
		public abstract VelrilixPaymentProvider CreatePaymentProvider();
		public abstract VelrilixPaymentValidator CreatePaymentValidator();
		public abstract bool IsNewUser();
		
		public CasualSceneManager m_sceneManager { get; private set; }
		public VelrilixAnim m_velrilixAnim { get; private set; }
		public VelrilixWebController m_velrilixWebController { get; private set; }
		public NotificationsController m_notificationsController { get; private set; }
		public abstract NotificationManager CreateLocalNotificationManager();
		
		public VelrilixAuth m_authenticator { get; private set; }
		public JingotController m_jingot { get; private set; }
		public InventoryController m_inventory { get; private set; }
		public CasualDataStoreController m_dataStoreController { get; private set; }
		public Alerts m_alerts { get; private set; }
		public EventSchedules m_schedules { get; private set; }
		public Features m_features { get; protected set; }
		
		public UserAnalyticsController m_userAnalyticsController { get; protected set; }
		public UserProfilers.UserSegments m_userSegments { get; protected set; }
		public ScoreboardController m_scoreboards { get; protected set; }
		public ScaleSets m_scaleSets { get; protected set; }
		public Goals.GoalsController m_goals { get; protected set; }
		public abstract void SaveScoreboardData(ScoreboardSaveData dataToSave);
		public abstract ScoreboardSaveData LoadScoreboardData();
		
		public LeaderboardLayers m_leaderboardLayers { get; private set; }
		public LeaderboardConfigs m_leaderboardConfigs { get; private set; }
		public Leaderboards.LeaderboardController m_leaderboards { get; private set; }
		public ScoreboardEventBusController m_scoreboardEventController { get; private set; }

		public Velrilix.Framework.Casual.AssetBundles.RemoteBundles m_remoteBundles { get; private set; }
		public RewardGroups m_rewardGroups { get; private set; }
		public RewardScaleSets m_rewardScaleSets { get; private set; }
		public Events.Collections.CollectionEvents m_collectionEvents { get; private set; }
		public Events.EventTickets m_eventTickets { get; private set; }
		public IAPs.IAPProducts m_IAPProducts { get; private set; }
		public abstract string SoftCurrencyName();
		public abstract string HardCurrencyName();
		
		public LocalNotificationEvents m_localNotificationEvents { get; private set; }
		public LocalNotifications m_localNotifications { get; private set; }
		
		public NetworkStatusCentre m_networkStatus { get; private set; }
		
		public Localizations m_localization { get; private set; }
		public AIDController m_aid { get; private set; }
		public ClubsController m_clubs { get; private set; }
		public UserProfilers.BaseUserProfiler m_userProfiler { get; private set; }
		public Velrilix.Framework.Casual.Sales.PurchaseProfiler m_purchaseProfiler { get; private set; }

        #endregion
		
		#region Casual Game override functions 
		
		public CasualDataStoreModel CasualData()
		{
			// The as-cast yields null rather than throwing when the base store data is not a
			// CasualDataStoreModel.
			return m_dataStoreController.GetBaseStoreData() as CasualDataStoreModel;
		}
		
		/// <summary>
		/// After the base registration, wraps the controller's synchronous LoadContent in the
		/// callback form the loader expects, reporting its bool result as success.
		/// </summary>
		protected override void RegisterController(VelrilixController controller)
		{
			base.RegisterController(controller);
			Action<Action<bool>> pLoadEvent = (Action<bool> onComplete) =>
			{
				bool loadSuccess = controller.LoadContent();
				onComplete(loadSuccess);
			};
			
			string loadTag = string.Empty;
			// The current size of m_baseControllers is passed as the ordering key, so each
			// controller gets a larger key than the one registered before it.
			m_casualContentLoader.RegisterLoadingEvent(loadTag, pLoadEvent, this.m_baseControllers.Count);
		}
		
		/// <summary>
		/// Starts the queued controller loads and returns true at once; the success flag the loader
		/// reports is dropped, and onLoadComplete is called whether or not every controller loaded.
		/// </summary>
		public override bool LoadContent(Action onLoadComplete = null)
		{
			this.m_casualContentLoader.RegisterOnLoadComplete( (bool success) =>
			{
				if ( onLoadComplete != null )
				{
					onLoadComplete();
				}
			});
			
			this.m_casualContentLoader.LoadNext();
			
			return true;
		}
		
		public virtual string GameName()
		{
			return "CasualCore";
		}
		
		/// <summary>
		/// Construction order matters: m_environment must be set first because GetWebConfig and
		/// most constructors read its URLs, and the data store controller must exist before the
		/// many controllers that take it as an argument.
		/// </summary>
		protected override void Create()
		{
			base.Create();

			this.m_environment = CreateEnvironment();
			
			// Initialize the webcontroller.
			this.m_velrilixWebController = new VelrilixWebController(this.GetWebConfig(), new Func<bool>(IsOnline));
			
			// Create the authentication controller.
			this.m_authenticator = new VelrilixAuth(this.m_environment.authServiceURL, WebSend, this.GetHothCredentialPath());
			// Registering the authenticator first gives it the smallest ordering key in the
			// content loader.
			RegisterController(this.m_authenticator);
			
			this.m_time = new VelrilixTimeController();
			RegisterController(this.m_time);
			
            // Takes the time controller, so m_time has to be created first.
            this.m_networkStatus = new NetworkStatusCentre(this.m_time);
            RegisterController(this.m_networkStatus);
							
			// Set the overrides for the adjust controller.
			if (this.m_adjust == null)
			{
				Debug.LogError("Error Adjust gameobject not connected to CasualGame instance");
			}
			else
			{
				// Lets Adjust pull the user ID from the authenticator on demand.
				this.m_adjust.SetUserIDCallback(this.GetUserID);
			}
			
			// Initialize AID controller
			this.m_aid = new AIDController(m_environment.aidURL, this.GameName(), this.GetVersion(), this.GetUserID, this.WebSend);
			
			// Set up the Data Store (should be after the MetaData Store)
            this.m_dataStoreController = this.CreateDataStoreController();
			// The callback reads m_jingot, which is only assigned further down in Create, so the
			// data store must not invoke it until Create has finished.
			this.m_dataStoreController.GetBaseDataStore().SetTestGroupCallback(GetAltValueDrivers);
            this.RegisterController(this.m_dataStoreController);
			
			this.m_purchaseProfiler = this.CreatePurchaseProfiler();
			this.RegisterController(this.m_purchaseProfiler);

			// Create the resource manager and point it towards our AB manager.
			// At this time Content Package Manager connects itself to the AB manager.
			this.m_remoteBundles = new Velrilix.Framework.Casual.AssetBundles.RemoteBundles(m_dataStoreController);
			this.RegisterController(this.m_remoteBundles);
			
			// Receives the remote bundle list built just above, along with the remote URL, the
			// local path and the local-loading flag from the environment.
			this.m_assetController = new AssetBundleController(this.m_environment.assetRemoteURL, this.m_remoteBundles, this.m_environment.assetLocalPath, this.m_environment.LoadBundlesLocally);
			this.RegisterController(this.m_assetController);
			
			// Create the scene manager
			this.m_sceneManager = this.CreateSceneManager();
			// Gives the scene manager a reference back to this game before it is registered.
			this.m_sceneManager.SetParentGame(this);
			this.RegisterController(this.m_sceneManager);
			
			// Animation controller to be ready when we need it.
			this.m_velrilixAnim = new VelrilixAnim();
			this.RegisterController(m_velrilixAnim);
			
			// Localization controller
			this.m_localization = new Localizations(m_dataStoreController);
			this.RegisterController(m_localization);
			
			this.m_paymentProvider = CreatePaymentProvider();
			// The validator from the subclass is attached before registration, so it is in place
			// when the provider's content load runs.
			this.m_paymentProvider.SetPaymentValidator(CreatePaymentValidator());
			this.RegisterController(m_paymentProvider);
			
			// create and register the inventory server
            this.m_inventory = CreateInventory();
			this.RegisterController(m_inventory);

			
			// Calls the subclass currency-name methods, so those must already work at this point
			// in Create.
			this.m_analogController = new CasualAnalog(this, CreateAnalogContext(), SoftCurrencyName(), HardCurrencyName());
			this.RegisterController(m_analogController);
			
			this.m_jingot = CreateJingot();
			this.RegisterController(this.m_jingot);
			
			this.m_schedules = new EventSchedules(m_dataStoreController);
			this.RegisterController(m_schedules);
			
			// Depends on m_schedules, which is created just before.
			this.m_alerts = new Alerts(m_dataStoreController, m_schedules);
			this.RegisterController(m_alerts);
			
			m_collectionEvents = new Events.Collections.CollectionEvents(this, m_dataStoreController, m_schedules);
			this.RegisterController(m_collectionEvents);
			
			m_eventTickets = CreateEventTicketsController();
			this.RegisterController(m_eventTickets);
			
			this.m_localNotifications = new LocalNotifications(m_dataStoreController);
			this.RegisterController(m_localNotifications);
			
			this.m_localNotificationEvents = new LocalNotificationEvents(m_dataStoreController);
			this.RegisterController(m_localNotificationEvents);

            this.m_notificationsController = new CasualNotificationsController(this, CreateLocalNotificationManager());
			
			this.RegisterController(m_notificationsController);
			// Local notifications are switched on or off from the environment flag right after
			// registration.
			this.m_notificationsController.EnableLocalNotifications(m_environment.EnableLocalNotifications);
			
			this.m_IAPProducts = new IAPs.IAPProducts(this, m_dataStoreController);
			this.RegisterController(m_IAPProducts);
			
			this.m_rewardGroups = new RewardGroups(m_dataStoreController);
			this.RegisterController(m_rewardGroups);
			
			this.m_features = new Features(m_dataStoreController);
			this.RegisterController(m_features);

			// Shares the GetUserID and WebSend delegates, so its requests go through the same
			// authorization path as the other services.
			this.m_userAnalyticsController = new UserAnalyticsController(this.m_environment.userAnalyticsURL, this.GetUserID, this.WebSend);
			this.RegisterController(this.m_userAnalyticsController);
			
			// Must stay after m_inventory, m_features and m_userAnalyticsController, because
			// CreateUserProfiler passes all three in.
			this.m_userProfiler = CreateUserProfiler();
			this.RegisterController(m_userProfiler);
			
			this.m_userSegments = new UserProfilers.UserSegments(m_dataStoreController);
			this.RegisterController(m_userSegments);
			
			// The scoreboard controller persists its data through the subclass's
			// SaveScoreboardData and LoadScoreboardData.
			this.m_scoreboards = new ScoreboardController(WebSend, m_environment.scoreboardURL, SaveScoreboardData, LoadScoreboardData);
			this.RegisterController(m_scoreboards);
			
			this.m_scaleSets = new ScaleSets(m_dataStoreController);
			this.RegisterController(m_scaleSets);
			
			// Combines m_rewardGroups and m_scaleSets, so both must be created before this line.
			m_rewardScaleSets = new RewardScaleSets(m_dataStoreController, m_rewardGroups, m_scaleSets);
			RegisterController(m_rewardScaleSets);
			
			this.m_leaderboardConfigs = new LeaderboardConfigs(m_dataStoreController, m_rewardScaleSets, m_rewardGroups, m_userSegments, m_schedules);
			this.RegisterController(m_leaderboardConfigs);
			
			// CreateLeaderboards reads m_scoreboards, m_leaderboardConfigs, m_time and
			// m_userProfiler, all of which are set above this call.
			this.m_leaderboards = CreateLeaderboards();
			this.RegisterController(m_leaderboards);
			
			
			m_scoreboardEventController = CreateScoreboardEventBusController();
			this.RegisterController(m_scoreboardEventController);
			
			// CreateGoalsController reads ten earlier fields, including
			// m_scoreboardEventController from the line above, so it must stay after all of them.
			m_goals = CreateGoalsController();
			this.RegisterController(m_goals);
			
			// create and register the club server after inventory since it will use the user inventory
			this.m_clubs = new ClubsController(this.m_environment.clubsURL, GetUserID, m_inventory.GetUserLevel, CreateClubDataFactory(), m_time, this.WebSend);
			this.RegisterController(m_clubs);
			
			// Built last, since it takes both the leaderboard controller and the leaderboard
			// configs.
			this.m_leaderboardLayers = new LeaderboardLayers(m_dataStoreController, this.m_leaderboards, this.m_leaderboardConfigs);
			this.RegisterController(m_leaderboardLayers);
		}

		public virtual Leaderboards.LeaderboardController CreateLeaderboards()
		{
			return new Leaderboards.LeaderboardController(m_scoreboards, m_leaderboardConfigs, m_time, m_userProfiler);
		}
		
		public virtual CasualEnvironment CreateEnvironment()
		{
			// The as-cast returns null when the loaded environment is not a CasualEnvironment, and
			// Create would then fail on its first use of m_environment.
			return VelrilixEnvironment.LoadCurrent() as CasualEnvironment;
		}
		
		public virtual ClubUserDataFactory CreateClubDataFactory()
		{
			return new ClubUserDataFactory();
		}
		
		// Creates the authentication credential file path.
		public virtual string GetHothCredentialPath()
		{	
			// The credential file sits under the private persistent path returned by
			// FileEncryption.
			return FileEncryption.PrivatePersistentPath () + "/VelrilixAuthCredential.bp2";
		}
		
		public virtual string GetScoreboardUserData()
		{
			return string.Empty;
		}
		
		public virtual RuntimeContext CreateAnalogContext()
		{
			Velrilix.Library.Analog.Events.Base.App.EnvironmentName environment = Velrilix.Library.Analog.Events.Base.App.EnvironmentName.staging;
			environment = Velrilix.Library.Analog.Events.Base.App.EnvironmentName.production;
			
			// Supplies the user agent and the locale identifier for the analytics runtime context.
			Device device = new Device();
			RuntimeContext analogContext = new RuntimeContext(Velrilix.Library.Analog.Events.Base.App.GameName.solitaire_wild, environment, "fake_user", VelrilixSettings.BuildVersion, 0, 0, 0, 0, device.UserAgent, device.Native.LocaleIdentifier);
			return analogContext;
		}
		
		/// <summary>
		/// Delegates to the authenticator, so it throws NullReferenceException if called before
		/// Create assigns m_authenticator.
		/// </summary>
		public virtual string GetUserID()
		{
			return m_authenticator.GetUserID();
		}
		
		public virtual string GetVersion()
		{
			return VelrilixSettings.BuildVersion;
		}
		
		/// <summary>
		/// Returns "amazon" only when the Amazon build flag is set and "android" otherwise;
		/// CreateJingot passes this method as a delegate.
		/// </summary>
		public virtual string GetPlatform()
		{
			if (VelrilixSettings.BuildPlatformAmazon)
			{
				return "amazon";
			}
			else
			{
				return "android";
			}
		}
		
		public virtual string GetImageForItem(string inventoryItem)
		{
			return string.Empty;
		}
		
		public virtual CasualDataStoreController CreateDataStoreController()
		{
			VersionPlatform platform = VersionPlatform.amazon; // Default.
			platform = VersionPlatform.android;
			
			// System.Version parses the Unity application version string, so "1.4.2" gives major
			// 1, minor 4 and build 2, while a string that is not dotted numbers throws and stops
			// Create.
			var version = new Version(Application.version);
			
			CasualDataStoreController dataStoreController = new CasualDataStoreController(string.Empty, WebSend, platform, version);

			return dataStoreController;
		}
		
		public virtual InventoryController CreateInventory()
		{
			// Uses the subclass currency names and the shared user-ID and web-send delegates.
			return new InventoryController(SoftCurrencyName(), HardCurrencyName(), GetUserID, WebSend);
		}
		
		public virtual Goals.GoalsController CreateGoalsController()
		{
			return new Goals.GoalsController(m_userSegments, m_rewardGroups, m_scoreboardEventController, m_userProfiler, m_inventory, m_time, m_scaleSets, m_scoreboards, m_schedules, m_dataStoreController);
		}
		
		public virtual Events.EventTickets CreateEventTicketsController()
		{
			return new Events.EventTickets(m_dataStoreController);
		}
		
		public JingotController CreateJingot()
		{
			return new JingotController(m_environment.jingotURL, GetUserID, GetVersion, GetPlatform, WebSend);
		}

        #endregion

        #region Casual Game functions
		
		/// <summary>
		/// Shared request path. When the authenticator reports Authenticated and the caller set no
		/// Authorization header, the header becomes "Bearer " plus the access token; a header the
		/// caller already set is left untouched.
		/// </summary>
		public void WebSend(WebRequest request)
		{
			if ((m_authenticator.m_authenticationStatus == VelrilixAuth.AuthenticationStatus.Authenticated) && (!request.m_headers.ContainsKey("Authorization")))
			{
				request.m_headers["Authorization"] = ("Bearer " + m_authenticator.GetAccessToken());
			}
			
			// Header values are copied into a new string dictionary through ToString before they
			// are handed to the web controller.
			Dictionary<string, string> requestHeaders = new Dictionary<string, string>();
			foreach (string key in request.m_headers.Keys)
			{
				requestHeaders.Add(key, request.m_headers[key].ToString());
			}
			
			m_velrilixWebController.Send(request.endpointUrl, request.sendType, request.m_parameters, 
				(bool success, VelrilixRequest velrilixRequest) => 
				{
					// When the request has no OnComplete, the result is dropped without building a
					// response.
					if (request.OnComplete != null)
					{
						string responseText = string.Empty;
						// A null request object is turned into a failure-text response instead of
						// being dereferenced; otherwise the response text is the request's Text,
						// whether the call succeeded or failed.
						if (velrilixRequest == null)
						{
							responseText = "Null request object returned";
						}
						else if (success)
						{
							responseText = velrilixRequest.Text;
						}
						else
						{
							responseText = velrilixRequest.Text;
						}
						
						WebResponse returnResponse = new WebResponse(success, responseText);
					
						request.OnComplete(returnResponse, request);
					}
				}
			, requestHeaders);
		}
		
		public virtual UserProfilers.BaseUserProfiler CreateUserProfiler()
		{
			// m_adjust may be unset, since Create only logs the missing Adjust object and carries
			// on. In that case the attribution string is empty.
			return new UserProfilers.BaseUserProfiler(m_inventory, m_features, m_userAnalyticsController, key => m_adjust != null ? m_adjust.GetAttributionString(key) : string.Empty, GetCurrentTime);
		}

		public virtual Velrilix.Framework.Casual.Sales.PurchaseProfiler CreatePurchaseProfiler()
		{
			return new Velrilix.Framework.Casual.Sales.PurchaseProfiler();
		}
		
		public virtual ScoreboardEventBusController CreateScoreboardEventBusController()
		{
			return new ScoreboardEventBusController();
		}
		
		public virtual DateTime GetCurrentTime()
		{
			// Time comes from the time controller rather than the device clock.
			return m_time.UtcNow();
		}
		
		public virtual bool IsOnlineAndTimeValid()
		{
			return m_networkStatus.IsOnlineAndTimeValid();
		}
		
		/// <summary>
		/// Availability comes from the network status controller, which Create builds and registers
		/// after the authenticator.
		/// </summary>
		protected override bool IsOnline()
		{
			return m_networkStatus.IsNetworkAvailable();
		}
		
		protected virtual VelrilixWebConfig GetWebConfig()
		{
            // A new GUID is generated on every call, and the network status URL comes from the
            // environment.
            return new VelrilixWebConfig("casual", this.m_environment.networkStatusURL, 0, null, Guid.NewGuid().ToString());
		}
		
		protected virtual CasualSceneManager CreateSceneManager()
		{
			return new CasualSceneManager();
		}
		
		/// <summary>
		/// Loads the authenticator's stored content before authenticating; the resulting status is
		/// not passed on, so onLoginComplete runs on any outcome.
		/// </summary>
		public virtual void Login(Action onLoginComplete)
		{
			this.m_authenticator.LoadContent();
			this.m_authenticator.Authenticate((VelrilixAuth.AuthenticationStatus status) =>
				{
					if ( onLoginComplete != null )
					{
						onLoginComplete();
					}
				});
		}
		
		/// <summary>
		/// Maps each remote loading step to its LoadingPriority key; an override can add, remove or
		/// reorder steps by changing the keys.
		/// </summary>
		public virtual Dictionary<int, Action<Action<bool>>> GetLoadingEvents()
		{
			Dictionary<int, Action<Action<bool>>> loadEvents = new Dictionary<int, Action<Action<bool>>>()
			{
				{(int)LoadingPriority.Jingot, QueryJingot},
				{(int)LoadingPriority.ReferenceData, QueryReferenceData},
				{(int)LoadingPriority.QueryUserAnalytics, QueryUserAnalytics},
				{(int)LoadingPriority.AssetBundles, RefreshAssetBundleData},				
				{(int)LoadingPriority.Inventory, QueryInventory},
				{(int)LoadingPriority.IAP, QueryIAPData},
				{(int)LoadingPriority.Clubs, QueryClubData},
			};
			return loadEvents;
		}
		
		public virtual void UpdateRemoteData()
		{
			// Cancels any pass already in progress before the steps are registered again, so
			// repeated refreshes start from a fresh queue.
			this.m_casualNetworkLoader.Cancel();
			var loadEvents = this.GetLoadingEvents();
			foreach(int key in loadEvents.Keys)
			{
				var val = loadEvents[key];
				string loadTag = string.Empty;
				// Each step is registered with its dictionary key as the ordering argument,
				// independent of the order in which the keys are enumerated.
				this.m_casualNetworkLoader.RegisterLoadingEvent(loadTag, val, key);
			}
			this.m_casualNetworkLoader.RegisterOnLoadComplete(this.OnLoadComplete);
			this.m_casualNetworkLoader.LoadNext();
		}

		/// <summary>
		/// Starts the bundle refresh, marks the controller ready to load packages and reports
		/// success at once, without waiting for the refresh to finish.
		/// </summary>
		public virtual void RefreshAssetBundleData(Action<bool> onComplete)
		{
			this.m_assetController.RefreshAssetBundles(false);
            m_assetController.bReadyToLoadPackages = true;

            if (onComplete != null)
			{
				onComplete(true);
			}
		}

		public virtual void QueryJingot(Action<bool> onComplete)
		{
			// Completion is reported before the A/B assignments are logged. This step calls
			// onComplete without a null check, so it needs a non-null callback.
			m_jingot.QueryJingotTests(() =>
			{
				onComplete(true);
				m_analogController.LogABAssignments(m_jingot.GetABTestGroups());
			});
		}

		public void QueryUserAnalytics(Action<bool> onComplete)
		{
			// Always reports true once the query returns, so a failed user-data query does not
			// mark this step as failed.
			m_userAnalyticsController.QueryUserData(GetUserID(), (bool success) =>
			{
				if ( onComplete != null )
				{
					onComplete(true);
				}
			});
		}

		public virtual void QueryReferenceData(Action<bool> onComplete)
		{
			// Reference data success is forwarded unchanged.
			this.m_dataStoreController.QueryNetworkProvider( (bool success) =>
			{
				onComplete(success);
			});
		}
		
		/// <summary>
		/// Loads saved scoreboard data when the scoreboard controller exists, then always reports
		/// success.
		/// </summary>
		public virtual void LoadScoreboardSaveData(Action<bool> onComplete)
		{
			if ( this.m_scoreboards != null )
			{
				this.m_scoreboards.LoadSaveData();
			}
			
			if ( onComplete != null )
			{
				onComplete(true);
			}
		}

		public virtual void QueryInventory(Action<bool> onComplete)
		{
			// Points the inventory controller at the environment's inventory URL before any query.
			string inventoryServiceURL = m_environment.inventoryServiceURL;
			this.m_inventory.SetBaseURL(inventoryServiceURL);
			
			// Two calls run in sequence: the inventory query runs only after a token is obtained,
			// and a failed token request reports false without querying the inventory.
			this.m_inventory.QueryInventoryToken((bool tokenSuccess) =>
			{
				if (tokenSuccess)
				{
					this.m_inventory.QueryInventory((bool inventorySuccess) => 
					{
						onComplete(inventorySuccess);
					});
				}
				else if ( onComplete != null )
				{
					onComplete(false);
				}
			});
		}
		
		public virtual void QueryIAPData(Action<bool> onComplete)
		{
			// A failed payment query is logged and then forwarded as failure.
			this.m_paymentProvider.QueryServer((bool success) => 
			{
				if (!success)
				{
					UnityEngine.Debug.LogError("Error in payment query");
				}
				
				if ( onComplete != null )
				{
					onComplete(success);
				}
			});
		}
		
		public virtual void QueryClubData(Action<bool> onComplete)
		{
			// With no clubs URL configured, the step is skipped and reported as successful.
			if (string.IsNullOrEmpty(m_environment.clubsURL))
			{
				onComplete(true);
				return;
			}

			// get the user club
			this.m_clubs.QueryUserClub((ClubResponseCode result, Club club) =>
			{
				if (club == null)
				{
					Debug.LogError("No club for user: " + GetUserID());
				}
				else
				{
					Debug.LogError("Club Found: " + JSONHelper.ToJson(club));
				}
					
				// Success means the response code was OK; the club may still be null, for example
				// when the user has no club.
				onComplete(result == ClubResponseCode.OK);
			});
		}
		
		/// <summary>
		/// Does nothing without an Adjust object. An empty attribution dictionary is logged as a
		/// separate missing event with a null payload, and the cast picks the dictionary-of-objects
		/// overload.
		/// </summary>
		public void ReportAttribution()
		{
			if (m_adjust != null)
			{
				Dictionary<string, string> attributionDictionary = m_adjust.GetAttributionDictionary();
				
				if (attributionDictionary.Count > 0)
				{
					m_analogController.LogGenericEvent("adjust", "attribution_data", attributionDictionary);
				}
				else
				{
					m_analogController.LogGenericEvent("adjust", "attribution_data_missing", (Dictionary<string, object>)null);
				}
			}
		}
		
		/// <summary>
		/// Runs when the network loading pass completes. The success flag is not checked, so
		/// attribution is reported and OnDataUpdated is called on every outcome.
		/// </summary>
		public virtual void OnLoadComplete(bool success)
		{
			this.ReportAttribution();
			this.OnDataUpdated();
		}

		/// <summary>
		/// Runs every frame from UpdateGame; the null checks cover the time before the scene
		/// manager exists and frames with no active scene controller.
		/// </summary>
		private void CheckForEscapeKey()
		{
			var escapeKeyDown = Input.GetKeyDown(KeyCode.Escape);
			if(escapeKeyDown && m_sceneManager != null && m_sceneManager.m_ActiveSceneController != null)
			{
				m_sceneManager.m_ActiveSceneController.HandleBackButtonPress();
			}
		}
		
		/// <summary>
		/// Each reward resolved against the inventory becomes a separate inventory transaction, all
		/// with the same event name and source/sink label.
		/// </summary>
		public void Transaction(RewardGroup rewards, string event_name, string source_sink)
		{
			List<Reward> rewardsToReceive = rewards.GetRewards(this.m_inventory);
			foreach ( Reward reward in rewardsToReceive )
			{
				m_inventory.Transaction(reward.ItemName, reward.GetQuantity(), event_name, source_sink);
			}
		}
		
		/// <summary>
		/// Readiness is whatever the network loader reports.
		/// </summary>
		public virtual bool IsGameReady()
		{
			return this.m_casualNetworkLoader.IsGameReady();
		}
		
		public virtual bool IsCatalogReady()
		{
			return true;
		}
		
		// Implemented by the sub class to report any progress being made.
		protected override bool UpdateGame(float fDeltaTime)
		{
			// The Escape key is polled before the base update runs.
			CheckForEscapeKey();
			
			return base.UpdateGame(fDeltaTime);
		}
		
		public override void Cleanup()
		{
			base.Cleanup();
			// Stops any network loading pass still in progress after the base cleanup.
			this.m_casualNetworkLoader.Cancel();
		}
		
		/// <summary>
		/// By default returns the reference unchanged and ignores the quantity.
		/// </summary>
		public virtual string GetInventoryItemName(string reference, int quantity)
		{
			return reference;
		}
		
		public virtual Dictionary<string, string> GetAltValueDrivers()
		{
			// Supplies the Jingot test groups to the data store through the callback set in
			// Create.
			return m_jingot.GetTestGroups();
		}
		
		public virtual bool IsSignedIn()
		{
			// Returns false before Create has built the authenticator and time controller.
			if (m_authenticator == null || m_time == null)
			{
				return false;
			}

			// When online, signed-in state is checked against the current Unix time in seconds
			// from the time controller; when offline, the authenticator's stored signed-in flag is
			// used instead.
			if (IsOnline())
			{
				return m_authenticator.IsAuthenticated(Convert.ToInt32(m_time.UnixSecondsSinceEpoch()));
			}

			return m_authenticator.IsSignedIn ();
		}
		
		protected override void OnGamePaused(bool paused)
		{
			// On resume, refreshes the network status with a zero time step before the base pause
			// handling runs.
			if (!paused && m_networkStatus != null)
			{
				m_networkStatus.Update(0);
			}
			
			base.OnGamePaused(paused);
		}

        #endregion
	}
}
