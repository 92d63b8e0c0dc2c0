/*
 * Keeps the lobby HUD's event icons in step with the game's active events. About once a second
 * UpdateHud refreshes the icons and then slides each icon container in or out depending on whether
 * it holds any icons. The icons are rebuilt from scratch only when a shown icon has gone stale, or
 * when an active event that isn't shown yet has a usable top or bottom icon. A rebuild sorts the
 * active events, creates views up to a cap, and hands top icons to the scroll view and bottom
 * icons to the grid view; badges and offline banners are refreshed on every pass. Icon clicks
 * return through OnClick and are routed by resource type to a scene, window or game flow.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Bingo.ReferenceData;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Events;
using Velrilix.Framework.Casual.Sales;
using Velrilix.Framework.Casual.Events.Collections;
using CollectionEvent = Velrilix.Framework.Casual.Events.Collections.CollectionEvent;

public class HudController : MonoBehaviour, IHudController {

  [SerializeField] public GameObject m_hudIconScrollPrefab;
  [SerializeField] public HudIconScrollView m_hudIconScrollView;
  [SerializeField] public GameObject m_hudIconGridPrefab;
  [SerializeField] public HudIconGridView m_hudIconGridView;

  /// <summary>
  /// Every icon view that currently exists, in creation order. Counts, lookups and notification
  /// refreshes all read this list, and only DestroyHudIcons empties it.
  /// </summary>
  private List<HudIconView> m_hudIconViews = new List<HudIconView>();
  private const float REFRESH_INTERVAL_IN_SECONDS = 1f;
  private float m_timeToNextRefresh = REFRESH_INTERVAL_IN_SECONDS; // Refresh interval
  /// <summary>
  /// Caps how many icon views may exist at once; both the "room to add" check and the creation loop
  /// compare against it.
  /// </summary>
  private int m_maxHudIcons = 20;

	public void Initialize(GameSettings gameSettings) {
    // Passes the current value as the fallback, so the setting only replaces the built-in 20 when
    // GetInt returns something else.
    m_maxHudIcons = gameSettings.GetInt("max_hud_controller_icons", m_maxHudIcons);
	}

	// Update is called once per frame
	public void Update () {
    // The countdown resets to a full second rather than carrying the overshoot, so a refresh runs
    // at most once per frame. For example, with 0.3s left and a 0.5s frame the timer reaches -0.2,
    // the HUD refreshes and the timer restarts at 1.0.
    m_timeToNextRefresh -= Time.deltaTime;

    if (m_timeToNextRefresh <= 0f) {
      m_timeToNextRefresh = REFRESH_INTERVAL_IN_SECONDS;
      UpdateHud();
    }
	}

  /// <summary>
  /// The icons are refreshed first so that the top and bottom counts below describe the rebuilt
  /// list.
  /// </summary>
  public void UpdateHud() {
    RefreshHudIcons();

    int top = 0;
    int bottom = 0;
    // Icons at any other location are not counted, but CreateHudIcons never makes those anyway.
    foreach (var icon in m_hudIconViews) {
      switch (icon.IconLocation) {
        case HudIconLocation.Top:
          top++;
          break;
        case HudIconLocation.Bottom:
          bottom++;
          break;
      }
    }

    // A locked view is still mid-transition; it is left alone this tick and checked again on the
    // next refresh a second later.
    if (!m_hudIconScrollView.IsLocked()) {
      // The view hides when it has no icons, and comes back in when it has icons of its own
      // again.
      if (top <= 0 && !m_hudIconScrollView.isInOutPosition) {
        m_hudIconScrollView.TransitionOutWithUnlock();
      } else if (top > 0 && m_hudIconScrollView.isInOutPosition) {
        m_hudIconScrollView.TransitionIn();
      }
    }

    if (!m_hudIconGridView.IsLocked()) {
      // Applies the same rule to the grid using the bottom count: with 0 bottom icons a shown grid
      // slides out, and with 3 bottom icons a grid that is out slides back in.
      if (bottom <= 0 && !m_hudIconGridView.isInOutPosition) {
        m_hudIconGridView.TransitionOutWithUnlock();
      } else if (bottom > 0 && m_hudIconGridView.isInOutPosition) {
        m_hudIconGridView.TransitionIn();
      }
    }
  }

  public void RefreshHudIcons() {
    // Two checks can trigger a full rebuild: a stale icon already on screen, or a new event that
    // could get an icon.
    bool hudIconsNeedUpdate = false;

    HudIcons hudIcons = BingoPop.Get().hudIcons;
    DateTime utcNow = BingoPop.Get().m_time.UtcNow();

    // An icon is stale when it needs a network that is down, when it has expired at the current
    // UTC time, or when its reference no longer resolves in the HUD icon data. One stale icon is
    // enough, so the loop stops at the first.
    foreach (var icon in m_hudIconViews) {
      if ((icon.IsOnlineOnly && !BingoPop.Get().m_networkStatus.IsNetworkAvailable()) || icon.IsExpired(utcNow)) {
        hudIconsNeedUpdate = true;
        break;
      }
      if (hudIcons.Get(icon.Reference) == null) {
        hudIconsNeedUpdate = true;
        break;
      }
    }

    // New events are looked for only when there is room under the cap. For example, with a cap of
    // 20 and 20 views, new events wait until some icon goes stale.
    if (!hudIconsNeedUpdate && m_hudIconViews.Count < m_maxHudIcons) {
      List<IEvent> activeEvents = GetActiveEvents();
      foreach (var evt in activeEvents) {
        string icon_ref = evt.GetIconReference();
        bool canAdd = true;
        // Matching is by icon reference, so two events that share one icon reference count as
        // already shown once either is displayed.
        foreach (var iconView in m_hudIconViews) {
          if (iconView.Reference == icon_ref) {
            canAdd = false;
          }
        }
        if (!canAdd) {
          continue;
        }

        HudIcon icon = BingoPop.Get().hudIcons.Get(icon_ref);
        if (icon == null || (icon.IsOnlineOnly && !BingoPop.Get().m_networkStatus.IsNetworkAvailable())) {
          canAdd = false;
        }
        if (!canAdd) {
          continue;
        }

        // Only top and bottom icons trigger a rebuild, because those are the only locations
        // CreateHudIcons instantiates; an event with any other location can't cause a rebuild on
        // every pass.
        if (icon.IconLocation == HudIconLocation.Top || icon.IconLocation == HudIconLocation.Bottom) {
          hudIconsNeedUpdate = true;
          break;
        }
      }
    }

    if (hudIconsNeedUpdate) {
      // Destroying comes first so both containers are empty before the new icons are added; the
      // scroll view is updated after the new icons are in place.
      DestroyHudIcons();
      CreateHudIcons();
      m_hudIconScrollView.UpdateScrollView();
    }

    // Badges and banners are refreshed on every pass, with or without a rebuild, because their
    // sources change independently of the event list.
    RefreshHudNotifications();
    RefreshFeatureEventBanners();
  }

  /// <summary>
  /// Each icon starts with its badge hidden and the number -1. Only collection events and the
  /// Gifts, Goals and Pets feature types can turn the badge on.
  /// </summary>
  private void RefreshHudNotifications() {
    foreach (var icon in m_hudIconViews) {
      bool notificationShouldShow = false;
      int notificationNumber = -1;

      switch (icon.ResourceType) {
        case HudResourceType.CollectionEvent:
          CollectionEvent collectionEvent = BingoPop.Get().m_collectionEvents.Get(icon.ResourceReference);
          if (collectionEvent != null) {
            notificationShouldShow = collectionEvent.PlayerHasUnredeemedItems(BingoPop.Get().Inventory);
          }
          break;
        case HudResourceType.FeatureEvent:
          FeatureEvent featureEvent = BingoPop.Get().featureEvents.Get(icon.ResourceReference);
          if (featureEvent != null) {
            bool networkIsAvailable = BingoPop.Get().m_networkStatus.IsNetworkAvailable();
            switch(featureEvent.featureType) {
              // Gifts shows the count only when it is positive. Goals always passes its count, so
              // with 0 unclaimed goals the number is 0 but the badge stays hidden.
              case FeatureType.Gifts: {
                  int gifts = BingoPop.Get().gifting.receivedGifts.Count;
                  if (gifts > 0) {
                    notificationShouldShow = true;
                    notificationNumber = gifts;
                  }
                }
                break;
              case FeatureType.Goals: {
                  int goals = BingoPop.Get().goalsController.GetTotalUnclaimedGoals();
                  notificationShouldShow = goals > 0;
                  notificationNumber = goals;
                }
                break;
              case FeatureType.Pets: {
                  notificationShouldShow = BingoPop.Get().petDataController.HasUncollectedPets();
                }
                break;
            }
          }
          break;
      }

      // Every icon is toggled, so a badge that no longer applies is cleared on the next pass.
      icon.ToggleNotificationIcon(notificationShouldShow, notificationNumber);
    }
    // The grid recounts its lit badges only after every icon has been toggled.
    m_hudIconGridView.OnNotificationsChanged();
  }

  /// <summary>
  /// Gifts and Pets icons show the offline banner while the network is down and hide it again once
  /// the network is back.
  /// </summary>
  private void RefreshFeatureEventBanners() {
    bool networkIsAvailable = BingoPop.Get().m_networkStatus.IsNetworkAvailable();

    foreach (var icon in m_hudIconViews) {
      if (icon.ResourceType == HudResourceType.FeatureEvent) {
        FeatureEvent featureEvent = BingoPop.Get().featureEvents.Get(icon.ResourceReference);
        // An icon whose feature event no longer resolves gets no banner.
        if (featureEvent != null &&
            (featureEvent.featureType == FeatureType.Gifts ||
            featureEvent.featureType == FeatureType.Pets)) {
          icon.ToggleOfflineBanner(!networkIsAvailable);
        }
      }
    }
  }

  /// <summary>
  /// Collects events from eight sources in a fixed order, and uses one UTC snapshot for every
  /// time-based query. Clubs feature events and stage events are included only when their feature
  /// flags are on.
  /// </summary>
  private List<IEvent> GetActiveEvents() {
    DateTime utcNow = BingoPop.Get().m_time.UtcNow();

    List<IEvent> activeEvents = new List<IEvent>();

    // Collection Events
    foreach (var activeEvent in BingoPop.Get().m_collectionEvents.GetAllActiveCollections(utcNow)) {
      activeEvents.Add(activeEvent);
    }

    // Farm Events
    foreach (var activeEvent in BingoPop.Get().farmCollectionEvents.GetActiveCollectionEvents(utcNow)) {
      activeEvents.Add(activeEvent);
    }

    // Dynamic Sales
    foreach (var activeEvent in BingoPop.Get().dynamicSaleItems.GetActiveDynamicSales()) {
      // The as-cast yields null for sales of any other type, so only visible BPDynamicSaleItem
      // sales are kept.
      BPDynamicSaleItem bpActiveEvent = activeEvent as BPDynamicSaleItem;
      if (bpActiveEvent != null && bpActiveEvent.IsVisible(utcNow)) {
        activeEvents.Add(bpActiveEvent);
      }
    }

    // Boosters
    foreach (var activeEvent in BingoPop.Get().tileBoosterEvents.GetActiveBoosterEvents()) {
      activeEvents.Add(activeEvent);
    }

    // Mini Events
    foreach (var activeEvent in BingoPop.Get().miniEvents.GetActiveMiniEvents(utcNow)) {
      activeEvents.Add(activeEvent);
    }

    // Goals
    foreach (var goalEvt in BingoPop.Get().goalsController.GetActiveGoalEvents()) {
      activeEvents.Add(goalEvt);
    }

    // FeatureEvents
    foreach (var evt in BingoPop.Get().featureEvents.GetActiveFeatureEvents(utcNow)) {
      if (evt.featureType == FeatureType.Clubs && !BingoPop.Get().features.GetValue("enable_clubs")) {
        continue;
      }

      activeEvents.Add(evt);
    }

    // StageEvents
    if (BingoPop.Get().features.GetValue("enable_stage_events")) {
      foreach (var activeEvent in BingoPop.Get().stageEvents.GetActiveEvents(utcNow)) {
        activeEvents.Add(activeEvent);
      }
    }

    return activeEvents;
  }

  private void DestroyHudIcons() {
    // Each view's GameObject is destroyed before the list is cleared; the containers then reset
    // their own bookkeeping.
    foreach(var hudicon in m_hudIconViews) {
      Destroy(hudicon.gameObject);
    }
    m_hudIconViews.Clear();
    m_hudIconScrollView.ClearHudIcons();
    m_hudIconGridView.ClearHudIcons();
  }

  private void CreateHudIcons() {
    // Sorts ascending by display priority, then by end time, then by feature display order, with 0
    // for non-feature events. For example, two events with equal priority and end time place a
    // non-feature event (0) ahead of a feature event with order 2.
    var activeEvents = GetActiveEvents()
      .OrderBy(evt => evt.GetDisplayPriority())
      .ThenBy(evt => evt.ResourceEndTime())
      .ThenBy(evt => {
        return (evt is FeatureEvent)
          ? ((FeatureEvent)evt).GetFeatureDisplayOrder() // This prevents the possibility of overlaps.
          : 0;
      })
      .ToList()
      ;

    foreach (var icon_evt in activeEvents) {
      // The cap is checked before each creation, so at most m_maxHudIcons views ever exist.
      if (m_hudIconViews.Count >= m_maxHudIcons) {
        break;
      }

      HudIcon icon = BingoPop.Get().hudIcons.Get(icon_evt.GetIconReference());
      // An unresolved icon, or an online-only icon while offline, is skipped without using up a
      // slot under the cap.
      if (icon == null || (icon.IsOnlineOnly && !BingoPop.Get().m_networkStatus.IsNetworkAvailable())) {
        continue;
      }

      GameObject go = null;
      switch (icon.IconLocation) {
        case HudIconLocation.Bottom:
          go = Instantiate(m_hudIconGridPrefab) as GameObject;
          break;
        case HudIconLocation.Top:
          go = Instantiate(m_hudIconScrollPrefab) as GameObject;
          break;
        default:
          // In C#, continue inside this switch continues the foreach, so other locations get no
          // GameObject.
          continue;
      }
      HudIconView icon_view = go.GetComponent<HudIconView>();
      // The DynamicLTOImages component is attached before Initialize, so it is already on the
      // object when Initialize runs.
      icon_view.gameObject.AddComponent<DynamicLTOImages>();
      icon_view.Initialize(icon, this, icon_evt);
      icon_view.StartBackgroundAnimation();
      m_hudIconViews.Add(icon_view);
    }

    // Views are handed to the containers in a second pass, in sorted order, after creation has
    // finished.
    foreach (var icon_view in m_hudIconViews) {
      switch (icon_view.IconLocation) {
        case HudIconLocation.Bottom:
          m_hudIconGridView.AddHudIcon(icon_view);
          break;
        case HudIconLocation.Top:
          m_hudIconScrollView.AddHudIcon(icon_view);
          break;
      }
    }
  }

  public void OnClick(HudIconView iconClicked) {
    // While the tutorial locks lobby actions, every icon click shows the finish-tutorial popup
    // instead of its normal action.
    if (BingoPop.Get().tutorialController.ShouldLockActionsOnLobbyScreen()) {
      BingoPop.Get().tutorialController.ShowFinishTutorialPopup();
      return;
    }

    switch (iconClicked.ResourceType) {
      case HudResourceType.CollectionEvent:
        OnCollectionClicked(iconClicked);
        break;
      case HudResourceType.DynamicSaleItem:
        OnDynamicSaleItemClicked(iconClicked);
        break;
      case HudResourceType.FarmCollectionEvent:
        OnFarmCollectionClicked(iconClicked);
        break;
      case HudResourceType.BoosterEvent:
        OnBoosterClicked(iconClicked);
        break;
      case HudResourceType.MiniEvent:
        OnMiniEventClicked(iconClicked);
        break;
      case HudResourceType.StageEvent:
        OnStageEventClicked(iconClicked);
        break;
      case HudResourceType.GoalEvent:
        OnGoalEventClicked(iconClicked);
        break;
      case HudResourceType.FeatureEvent:
        OnFeatureEventClicked(iconClicked);
        break;
      default:
        Debug.Log("Warning: Unsupported HUD Resource Type: " + iconClicked.ResourceType);
        break;
    }
  }

  private void OnBoosterClicked(HudIconView icon) {
    ShowBoosterWindow(icon.ResourceReference);
  }

  private void OnFeatureEventClicked(HudIconView icon) {
    // An unresolved feature event does nothing. Gifts, Pets and Clubs need the network; the other
    // feature types open without checking it.
    FeatureEvent featureEvent = BingoPop.Get().featureEvents.Get(icon.ResourceReference);
    if (featureEvent == null) {
      return;
    }
    bool networkIsAvailable = BingoPop.Get().m_networkStatus.IsNetworkAvailable();

    switch(featureEvent.featureType) {
      case FeatureType.Gacha:
        BingoPop.Get().viewStackController.TransitionTo(BPGachaSceneController.sceneName);
        break;
      case FeatureType.Gifts: {
          if (!networkIsAvailable) {
            OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\nto access this feature!");
            return;
          }

          GiftingWindowController gifting_window = WindowController.InstantiateWindowController(GiftingWindowController.GiftingWindowPrefab) as GiftingWindowController;
          gifting_window.Setup();
          gifting_window.Show();
          break;
        }
      case FeatureType.Goals: {
          GoalsWindowView goals_window = WindowController.InstantiateWindowController(GoalsWindowView.WindowPrefab) as GoalsWindowView;
          goals_window.Setup();
          goals_window.Show();
          break;
        }
      case FeatureType.Pets: {
          if (!networkIsAvailable) {
            OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\nto access this feature!");
            return;
          }

          BingoPop.Get().viewStackController.TransitionTo(PetAdventureSceneController.sceneName);
          break;
        }
      case FeatureType.Scratcher: {
          BingoPop game = BingoPop.Get();
          // A locked scratcher stage shows a message built from the stage's m_unlockValue. An
          // unlocked one logs the open, snaps the lobby to the stage and starts the scratchers
          // flow.
          Stage stage_to_open = game.stages.GetStage("scratcher_stage1");
          if (!stage_to_open.IsStageUnlocked()) {
            GenericWindowView window = WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab) as GenericWindowView;
            window.Setup("Sorry, you must be level " + stage_to_open.m_unlockValue + " to play!\nPlease come back later.", "Sprites/Dialogs/Modals/uhOh", false, "BP#Ok");
            window.SetAutoCloseOnConfirm(true);
            window.Show();
          } else {
            BingoPop.Get().analytics.SendLegacyLog(GameLogType.Lobby, "scratcher_open");
            game.lobbyController.SnapToStage("scratcher_stage1");
            game.gameFlowController.StartFlow(GameFlowController.GameFlowType.Scratchers);
          }
          break;
        }
      case FeatureType.Spinner: {
          SpinnerWindow spinner = WindowController.InstantiateWindowController("Prefabs/LobbyView/Spinner/SpinnerWindow", windowTheme: WindowView.WindowTheme.Default) as SpinnerWindow;
          spinner.Setup();
          spinner.Show();
          break;
        }
      case FeatureType.Clubs: {
          if (!networkIsAvailable) {
            OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\nto access this feature!");
            return;
          }

          // The gate defaults to 0 here. A player below it gets a message and no scene change; for
          // example, with a gate of 10, a level 9 player is blocked.
          int clubsLevelGate = BingoPop.Get().gameSettings.GetInt("clubs_level_gate", 0);

          if (BingoPop.Get().m_userProfiler.Level() < clubsLevelGate) {
            GenericWindowView window = WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab) as GenericWindowView;
            window.Setup("Sorry, you must be level " + clubsLevelGate + " to access this feature!\nPlease come back later.", "Sprites/Dialogs/Modals/uhOh", false, "BP#Ok");
            window.SetAutoCloseOnConfirm(true);
            window.Show();
            return;
          }

          BingoPop.Get().viewStackController.TransitionTo(ClubSceneController.sceneName);
          break;
        }
    }
  }

  private void OnMiniEventClicked(HudIconView icon) {
    RDAlert alert = new RDAlert("booster_bad_alert");

    // Opens a URL window showing the mini event's AlertURL.
    MiniEvent miniEvent = BingoPop.Get().miniEvents.Get(icon.ResourceReference);
    URLWindowController window = WindowController.InstantiateWindowController(URLWindowController.prefab) as URLWindowController;
    window.Setup(miniEvent.AlertURL);
    window.Show();
  }

  private void OnStageEventClicked(HudIconView icon) {
    StageEvent stageEvent = BingoPop.Get().stageEvents.Get(icon.ResourceReference);
    Stage stageToShow = BingoPop.Get().stages.GetStage(stageEvent.StageRef);
    // The stage opens only when the stage event's StageRef resolves to a stage.
    if (stageToShow != null) {
      StageView.DoOpenStage(stageToShow, true);
    }
  }

  private void OnGoalEventClicked(HudIconView icon) {
    // Passes the lobby as the previous scene and the lobby's current background sprite into the
    // goal event scene load.
    Dictionary<string, object> extraParams = new Dictionary<string, object>();
    extraParams.Add(CollectionSceneController.PARAM_PREV_SCENE, LobbySceneController.sceneName);
    Sprite background = BingoPop.Get().lobbyController.lobbySceneController.currentBackground.sprite;

    BingoPop.Get().m_sceneManager.LoadScene("GoalEventScene", background, extraParams);
  }

  private void OnDynamicSaleItemClicked(HudIconView icon) {
    // The as-cast drops sales that are not BPDynamicSaleItem, and those clicks do nothing.
    BPDynamicSaleItem dynamicSaleItem = BingoPop.Get().dynamicSaleItems.Get(icon.ResourceReference) as BPDynamicSaleItem;
    if (dynamicSaleItem != null) {
      dynamicSaleItem.Show(false, 0f, true);
    }
  }

  private void OnFarmCollectionClicked(HudIconView icon) {
    if (!BingoPop.Get().m_networkStatus.IsNetworkAvailable()) {
      OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\nto access this feature!");
      return;
    }

    FarmCollectionEvent data = BingoPop.Get().farmCollectionEvents.Get(icon.ResourceReference);
    FarmCollectionView window = WindowController.InstantiateWindowController(FarmCollectionView.WindowPrefab) as FarmCollectionView;
    window.Setup(data);
    // When the window starts hiding, the badge is re-evaluated from the farm data. The null check
    // covers an icon view destroyed by a rebuild while the window was open, since Unity treats
    // destroyed objects as equal to null.
    window.OnHideStarted_Event.AddListener(delegate() {
      if (icon == null) {
        return;
      }

      icon.ToggleNotificationIcon(data.ShouldShowNotificationIcon());
    });
    window.Show();
  }

  private void OnCollectionClicked(HudIconView icon) {
    if (!BingoPop.Get().m_networkStatus.IsNetworkAvailable()) {
      OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\nto access this feature!");
      return;
    }

    // The lobby key the player came from is saved to PlayerPrefs under fallback_lobby_key before
    // the scene changes.
    PlayerPrefs.SetInt("fallback_lobby_key", (int)BingoPop.Get().lobbyController.previousSceneLobbyKey);

    Dictionary<string, object> extraParams = new Dictionary<string, object>();
    extraParams.Add(CollectionSceneController.PARAM_EVENT_REF, icon.ResourceReference);
    extraParams.Add(CollectionSceneController.PARAM_PREV_SCENE, LobbySceneController.sceneName);

    BingoPop.Get().m_sceneManager.LoadScene("CollectionEventScene", null, extraParams);
  }

  public void ShowBoosterWindow(string reference) {
    TileBoosterEvent boosterEvent = BingoPop.Get().tileBoosterEvents.Get(reference);
    if (boosterEvent == null) {
      return;
    }

    URLWindowController window = WindowController.InstantiateWindowController(URLWindowController.prefab) as URLWindowController;
    window.Setup(boosterEvent.alertURL);
    window.Show();
    // The popup is marked viewed only after the window has been shown.
    BingoPop.Get().tileBoosterEvents.SetPopupViewed(boosterEvent.reference);
  }

  public void ShowStageEventWindow(StageEvent stageEvent) {
    // With no URL the method returns early, so the popup is never marked viewed.
    if (string.IsNullOrEmpty(stageEvent.AlertURL)) {
      return;
    }

    URLWindowController window = WindowController.InstantiateWindowController(URLWindowController.prefab) as URLWindowController;
    window.Setup(stageEvent.AlertURL);
    window.Show();
    BingoPop.Get().stageEvents.SetPopupViewed(stageEvent.reference);
  }

  public void ShowCollectionWindow(CollectionEvent collection) {
    // Simulates a click on the first icon for this collection; nothing happens if that collection
    // isn't currently shown.
    foreach (var icon in m_hudIconViews) {
      if (icon.ResourceType == HudResourceType.CollectionEvent &&
          icon.ResourceReference == collection.reference) {
        icon.OnClick();
        return;
      }
    }
  }

  public void ToggleHudIconLocks(bool shouldLock) {
    foreach (var icon in m_hudIconViews) {
      // Null entries, such as views Unity has already destroyed, are skipped.
      if (icon != null) {
        icon.ToggleLock(shouldLock);
      }
    }
  }

  public void RefreshHudIcon(HudIconView icon) {
    // Only restarts the icon's background animation; the icon list and containers are left
    // untouched.
    icon.StartBackgroundAnimation();
  }
}
