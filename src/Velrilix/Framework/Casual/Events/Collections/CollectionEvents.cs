/*
 * Turns collection-event reference data into CollectionEvent objects, each bound to its data set,
 * art set, reward distributor, leaderboard config and schedule. OnDataUpdated rebuilds that bound
 * list from the CasualDataStoreModel whenever data arrives, starts asset bundle downloads for
 * events inside their download window, and then runs the ticket check. Queries search the bound
 * list linearly. GetAllActiveCollections and DownloadActiveEventBundles rerun the ticket check
 * first, so a ticket acquired since the last update can stretch its event's schedule before
 * activity is tested. Popup-viewed flags live in a dictionary keyed by event reference.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Core;
using Velrilix.Library.ReferenceData;
using Velrilix.Library.VelrilixTime;
using CasualFramework.DataStore;

namespace Velrilix.Framework.Casual.Events.Collections
{
/// <summary>
/// Plain data holder; the constructor copies its item name, quantity and hide-on-card flag exactly
/// as given.
/// </summary>
public class DistributorTile
{
    public string itemName;
    public int quantity;
    public bool hideOnCard;

    public DistributorTile(string _itemName, int _quantity, bool _hideOnCard)
    {
        itemName = _itemName;
        quantity = _quantity;
        hideOnCard = _hideOnCard;
    }
}

/// <summary>
/// Manager for all of the different collections events.
/// 
/// Provides them seamless query access.
/// </summary>
public class CollectionEvents : DepotController
{
    public static readonly string CLUB_COLLECTION_LEADERBOARD_FEATURE = "enable_club_collection_leaderboards";
    public static readonly int TOP_LEADERBOARD_ENTRIES_TO_SHOW = 10;

    /// <summary>
    /// These depot tables are null until the first OnDataUpdated copies them from the store model,
    /// and every later update replaces them wholesale.
    /// </summary>
    public DepotEntity<RDRewardGroup>           m_RewardGroups;
    public DepotEntity<RDCollectionItem>        m_CollectionItems;
    protected DepotEntity<RDCollectionEvent>        m_CollectionEvents;
    protected DepotEntity<RDCollectionEventArt>     m_CollectionEventArtSets;
    protected DepotEntity<RDCollectionEventData>    m_CollectionEventDataSets;
    protected DepotEntity<RDRewardDistributor>      m_RewardDistributors;
    protected DepotEntity<RDLeaderboardConfig>      m_LeaderboardConfigs;

    protected CasualGame        m_game;
    protected EventSchedules    m_schedules;
    
    /// <summary>
    /// Per-event popup flag keyed by event reference; a missing key reads as not seen.
    /// </summary>
    private Dictionary<string, bool> m_viewedEventPopups = new Dictionary<string, bool>();

    /// <summary>
    /// Rebuilt from scratch on each data update; every lookup, activity query and ticket check
    /// walks this list.
    /// </summary>
    protected List<CollectionEvent> m_boundCollectionEvents = new List<CollectionEvent>();

    /// <summary>
    /// Only stores dependencies; until OnDataUpdated binds events, lookups return null and queries
    /// return empty lists.
    /// </summary>
    public CollectionEvents( CasualGame game, Velrilix.Library.ReferenceData.DataStoreController dataController, EventSchedules schedules ) : base(dataController)
    {
        m_game = game;
        m_schedules = schedules;
    }

    override public void OnDataUpdated()
    {
        base.OnDataUpdated();

        // The store data must be a CasualDataStoreModel: for any other type `as` yields null and
        // the field reads below throw NullReferenceException.
        CasualDataStoreModel castModel = (m_dataStoreController.GetBaseStoreData() as CasualDataStoreModel);

        m_CollectionEvents = castModel.CollectionEvents;
        m_CollectionEventArtSets = castModel.CollectionEventArtSets;
        m_CollectionEventDataSets = castModel.CollectionEventDataSets;
        m_CollectionItems = castModel.CollectionItems;
        m_RewardGroups = castModel.RewardGroups;
        m_RewardDistributors = castModel.RewardDistributor;
        m_LeaderboardConfigs = castModel.LeaderboardConfigs;

        // Clearing first means events removed from the data disappear, and a record whose links no
        // longer resolve is dropped rather than left over from an older update.
        m_boundCollectionEvents.Clear();

        foreach (RDCollectionEvent eventData in m_CollectionEvents.GetDocuments())
        {
            // Bind each collection event to it's data sets.
            CollectionEvent boundEvent = CreateFromData(eventData);
            if (boundEvent != null)
            {
                m_boundCollectionEvents.Add(boundEvent);
                //We need to make sure we download the asset bundle when it is active.
                DateTime assetStartDate = boundEvent.ResourceStartTime().Subtract(new TimeSpan(1, 0, 0, 0));
                DateTime cutOffDate = boundEvent.EndTime();

                if(m_game.m_time.UtcNow() >= assetStartDate && m_game.m_time.UtcNow() < cutOffDate )
                {
                    m_game.m_assetController.DownloadAssetBundle(boundEvent.assetBundle);
                }

                // Clean up any lopsided iterations.
                boundEvent.ClearOldIterationItems(CasualGame.Get().m_inventory);
            }
        }

        // Runs only after the list is rebuilt, because it finds each ticket's event through Get,
        // which searches m_boundCollectionEvents.
        CheckAllTickets();
    }
    
    /// <summary>
    /// Resolves the record's references into depot documents and a schedule, and returns null with
    /// a logged message if the data set, art set, reward distributor or schedule is missing. A
    /// missing leaderboard config is not checked and is passed on as null.
    /// </summary>
    private CollectionEvent CreateFromData(RDCollectionEvent data)
    {
        var eventDataSet = m_CollectionEventDataSets.Get(data.eventDataSet);
        var eventArtSet = m_CollectionEventArtSets.Get(data.eventArtSet);
        var rewardDistributor = m_RewardDistributors.Get(data.rewardDistributor);
        var leaderboardConfig = m_LeaderboardConfigs.Get(data.leaderboardConfig);

        if (eventDataSet == null || eventArtSet == null || rewardDistributor == null )
        {
            Debug.LogWarning("Trying to create event " + data.reference + " with null parameters!");
            return null;
        }

        EventSchedule schedule = m_schedules.Get( data.eventSchedule );

        if( schedule == null )
        {
            Debug.LogError("Error no schedule available for " + data.reference + " ScheduleName: " + data.eventSchedule);
            return null;
        }

        // IsBundleDownloaded is passed as a delegate, so the event can query download state later
        // rather than only at creation.
        return new CollectionEvent(data, 
                                    eventDataSet, 
                                    eventArtSet, 
                                    rewardDistributor,
                                    leaderboardConfig,
                                    schedule,
                                    m_game.m_assetController.IsBundleDownloaded,
                                    (m_dataStoreController as CasualDataStoreController)
                                    );
    }

    /// <summary>
    /// Finds the first bound event with this reference, active or not; null means no bound event
    /// has it.
    /// </summary>
    public CollectionEvent Get(string reference)
    {
        foreach(CollectionEvent collectionEvent in m_boundCollectionEvents)
        {
            if( collectionEvent.reference == reference )
            {
                return collectionEvent;
            }
        }

        return null;
    }

    /// <summary>
    /// The ticket check runs first so that temporary schedules count toward IsActive. While the
    /// game is offline or its time is not valid, the list stays empty. The download step afterwards
    /// tests activity against the game clock, not currentTime.
    /// </summary>
    public List<CollectionEvent> GetAllActiveCollections( DateTime currentTime )
    {
        CheckAllTickets();

        List<CollectionEvent> returnEvents = new List<CollectionEvent>();

        if ( !CasualGame.Get().IsOnlineAndTimeValid() )
            return returnEvents;

        foreach (CollectionEvent boundEvent in m_boundCollectionEvents)
        {
            if (boundEvent.IsActive(currentTime))
            {
                returnEvents.Add(boundEvent);
            }
        }

        DownloadActiveEventBundles();

        return returnEvents;
    }

    /// <summary>
    /// Returns a copy, so callers can change the list without affecting the bound list; the event
    /// objects themselves are shared.
    /// </summary>
    public List<CollectionEvent> GetAllCollections()
    {
        return new List<CollectionEvent>(m_boundCollectionEvents);
    }

    /// <summary>
    /// Unlike GetAllActiveCollections, this skips the ticket check and the online test, so it sees
    /// schedules as they were last updated.
    /// </summary>
    public CollectionEvent GetEventData( string reference, DateTime currentTime)
    {
        foreach( CollectionEvent item in m_boundCollectionEvents)
        {
            if( item.reference == reference && item.IsActive(currentTime) )
            {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// Requests only bundles not yet downloaded, and only for events active by the game's UTC
    /// clock.
    /// </summary>
    public void DownloadActiveEventBundles()
    {
        CheckAllTickets();
        
        DateTime currentTime = m_game.m_time.UtcNow();
        foreach (CollectionEvent boundEvent in m_boundCollectionEvents)
        {
            if (boundEvent.IsActive(currentTime) &&
                !m_game.m_assetController.IsBundleDownloaded(boundEvent.assetBundle))
            {
                m_game.m_assetController.DownloadAssetBundle(boundEvent.assetBundle);
            }
        }
    }

    /// <summary>
    /// Active events whose dauber rewards are handed out in fragments (dauberRewardFraction below
    /// 1) and that have a dauber among the current mountain's rewards.
    /// </summary>
    public List<CollectionEvent> FindAllActiveCollectionsWithFragmentDaubers()
    {
        List<CollectionEvent> result = new List<CollectionEvent>();
        foreach (CollectionEvent data in GetAllActiveCollections(m_game.m_time.UtcNow()))
        {
            // Events paying whole daubers (fraction 1 or more) are skipped without any reward
            // scan.
            if (data.dauberRewardFraction < 1.0f)
            {
                CacheFragmentDauberForCollection(data);
                // The found name is stored on the event object, so it lasts until the next data
                // update rebuilds the bound list.
                if (data.foundFragmentDauber != null)
                {
                    result.Add(data);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// A set, so two events sharing the same dauber contribute one entry.
    /// </summary>
    public HashSet<string> FindAllFragmentDaubersInActiveEvents()
    {
        HashSet<string> result = new HashSet<string>();
        foreach (CollectionEvent data in FindAllActiveCollectionsWithFragmentDaubers())
        {
            result.Add(data.foundFragmentDauber);
        }
        return result;
    }

    /// <summary>
    /// Keeps the first reward of the current mountain's tiers whose name contains "dauber"; an
    /// event without one is scanned again on the next call.
    /// </summary>
    private void CacheFragmentDauberForCollection(CollectionEvent data)
    {
        // Once set, the name is reused without rescanning, even if the player's currency later
        // selects a different tier set.
        if (data.foundFragmentDauber != null) return;

        // The player's held quantity of the event currency selects the tier set, and tiers are
        // scanned in the order that set yields them.
        foreach (var tier in data.GetCurrentTierSet(m_game.m_inventory.QuantityOfItem(data.currency)))
        {
            RewardGroup rewardGroup = data.GetRewardForTier(tier.TierNumber);
            if (rewardGroup == null) continue;
            foreach (Reward reward in rewardGroup.Rewards)
            {
                // string.Contains is an ordinal, case-sensitive test, so a name containing only
                // "Dauber" does not match.
                if (reward.ItemName.Contains("dauber"))
                {
                    data.foundFragmentDauber = reward.ItemName;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Events never recorded read as not seen.
    /// </summary>
    public bool HasSeenPopup(CollectionEvent cEvent)
    {
        if (m_viewedEventPopups.ContainsKey(cEvent.reference) )
        {
            return m_viewedEventPopups[cEvent.reference];
        }
        else
            return false;
    }

    /// <summary>
    /// Passing false records the popup as not seen again.
    /// </summary>
    public void UpdatePopupViewed( CollectionEvent cEvent, bool value = true)
    {
        m_viewedEventPopups[cEvent.reference] = value;
    }

    /// <summary>
    /// For each active collection-type ticket with a positive inventory count, a matching
    /// EventTicketItem and a bound event, a ticket that expires after the event ends gives the
    /// event a temporary schedule. That schedule runs up to the ticket's expiry plus
    /// RewardCutoffDays, and the event's bundle is requested if it is missing.
    /// </summary>
    void CheckAllTickets()
    {
        EventTickets tickets = CasualGame.Get().m_eventTickets;
        // Without the ticket system, no event gets an extension.
        if ( tickets == null ) return;

        List<EventTicket> activeTickets = tickets.GetActiveTickets();

        foreach ( EventTicket ticket in activeTickets )
        { //Collection tickets will always be inventory items.
            if ( ticket.EventType != tickets.CollectionEventTicketType ||
                 CasualGame.Get().m_inventory.QuantityOfItem(ticket.Reference) <= 0 ) continue;

            EventTicketItem ticketItem = CasualGame.Get().m_inventory.GetItem<EventTicketItem>( ticket.Reference );
            if ( ticketItem == null ) continue;

            CollectionEvent boundEvent = this.Get( ticket.EventRef );
            if ( boundEvent == null ) continue;

            // The event end is converted to Unix seconds so it can be compared directly with the
            // ticket's ExpiresAt value.
            double endTimeUnixSeconds = CasualGame.Get().m_time.UnixSecondsSinceEpoch( boundEvent.EndTime() );
            // The ticket outlasts the event, so the event gets a temporary schedule.
            if ( ticketItem.ExpiresAt() > endTimeUnixSeconds )
            { //create temporary schedule.
                DateTime endTime = CasualGame.Get().m_time.UnixSecondsSinceEpochToDateTime(ticketItem.ExpiresAt());
                // A ticket expiring at day 20, 00:00 with RewardCutoffDays of 3 gives a cutoff of
                // day 23, 00:00.
                DateTime cutOffDate = endTime.AddDays(boundEvent.RewardCutoffDays);

                // Starting at VelrilixTimeController.Epoch means only the cutoff bounds the
                // temporary schedule.
                boundEvent.InsertTemporarySchedule( VelrilixTimeController.Epoch, cutOffDate );

                if (!m_game.m_assetController.IsBundleDownloaded(boundEvent.assetBundle))
                {
                    m_game.m_assetController.DownloadAssetBundle(boundEvent.assetBundle);
                }
            }
        }
    }
}
}
