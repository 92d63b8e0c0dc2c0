/*
 * Turns a server response listing collection events into ClassicCollectionData objects stored by
 * event reference, then reports which events are usable now. ProcessJSON accepts only a list,
 * skips nodes without an event_name and fills each object through ParseEventData.
 * GetActiveCollectionEvents and GetHudData both read the active store and return nothing unless
 * the network status is online with valid time, the event's packages are downloaded and the event
 * is active by time.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Velrilix.Library.NetworkData;
using Velrilix.Core.Extensions;

namespace Bingo.Deprecated
{
    // Returned data object from the server.
    public class NDCollections : BPNetworkData
    {
        public override string GetDataName()
        {
            return "nd_collections";
        }

        /// <summary>
        /// Only the top-level shape is checked here; each element is cast to a dictionary later, in
        /// ProcessJSON.
        /// </summary>
        protected override bool ValidateResponse(ref object response)
        {
            List<object> responseList = response as List<object>;
            if (responseList == null)
            {
                Debug.LogWarning("NDCollection response data was invalid.");
                return false;
            }

            return true;
        }

        protected override bool ProcessJSON(ref object response, out NetworkDataStore newDataStore)
        {
            NDCollectionsStore newStore;
            // The new store goes into the out parameter before any parsing, so the caller receives
            // it even when false is returned.
            newDataStore = newStore = new NDCollectionsStore();

            List<object> responseList = response as List<object>;
            if (responseList == null)
            {
                Debug.LogWarning("NDCollection response data was invalid.");
                return false;
            }
            
            foreach (Dictionary<string, object> collectionNode in responseList)
            {
                if (collectionNode.ContainsKeyAndValueNotNull("event_name"))
                {
                    ClassicCollectionData ccd = ParseEventData(collectionNode);
                    // Keyed by the parsed reference, so duplicate event names keep only the last
                    // node.
                    newStore.collections[ccd.reference] = ccd;
                }
            }

            return true;
        }

        private ClassicCollectionData ParseEventData( Dictionary<string, object> node )
        {
            ClassicCollectionData cd = new ClassicCollectionData();

            // Most reads pass the field's current value as the default, so keys absent from the
            // node keep the ClassicCollectionData defaults.
            cd.reference = node.AsString( "event_name", cd.reference );
            cd.currency = node.AsString( "currency", cd.currency );
            cd.progressItemName = cd.currency;
            cd.displayName = node.AsString( "display_name", cd.displayName );
            cd.currencyDisplayName = node.AsString( "currency_display_name", cd.currencyDisplayName );
            cd.mountainName = node.AsString( "mountain_name", cd.mountainName );
            cd.mountainImage = node.AsString( "mountain_image", cd.mountainImage );
            // The list starts as just mountain_image; a mountain_images string replaces it
            // entirely, split on commas without trimming, so "a.png,b.png" gives two entries and
            // "a.png, b.png" keeps a leading space on the second.
            cd.mountainImages = new List<string>();
            cd.mountainImages.Add(cd.mountainImage);
            string mtImageList = node.AsString("mountain_images", null);
            if(mtImageList != null)
            {
                string[] imageList = mtImageList.Split( new char[] { ',' } );
                cd.mountainImages.Clear();
                for (int i = 0; i < imageList.Length; ++i)
                {
                    cd.mountainImages.Add(imageList[i]);
                }
            }
            cd.backgroundImage = node.AsString( "background_image", cd.backgroundImage );
            cd.rewardTabImage = node.AsString( "reward_tab_image", cd.rewardTabImage );
            cd.collectibleBackgroundImage = node.AsString( "collectible_background_image", cd.collectibleBackgroundImage );
            cd.rewardScaleFactor = node.AsFloat( "reward_scale_factor", cd.rewardScaleFactor );
            cd.pointsScaleFactor = node.AsFloat( "points_scale_factor", cd.pointsScaleFactor );
            cd.leaderboardRewardScale = node.AsFloat( "leaderboard_reward_scale", cd.leaderboardRewardScale );

            // Each date reads its string with DateTime.MinValue.ToString() as the missing-key
            // default and gives the time service DateTime.MaxValue as its fallback.
            cd.collectionStart = BingoPop.Get().m_time.StringToDateTime( node.AsString( "collection_start", DateTime.MinValue.ToString() ), DateTime.MaxValue );
            cd.collectionEnd = BingoPop.Get().m_time.StringToDateTime( node.AsString( "collection_end", DateTime.MinValue.ToString() ), DateTime.MaxValue );
            cd.distributorStart = BingoPop.Get().m_time.StringToDateTime( node.AsString( "distributor_start", DateTime.MinValue.ToString() ), DateTime.MaxValue );
            cd.distributorEnd = BingoPop.Get().m_time.StringToDateTime( node.AsString( "distributor_end", DateTime.MinValue.ToString() ), DateTime.MaxValue );
            cd.collectiblesRewardGroupName = node.AsString( "collectibles_reward_group_name", cd.collectiblesRewardGroupName );
            cd.dauberRewardFraction = node.AsFloat( "dauber_reward_fraction", cd.dauberRewardFraction );
            cd.hasLeaderboard = node.AsBool( "has_leaderboard", cd.hasLeaderboard );
            cd.hudImage = node.AsString( "hud_image_path", cd.hudImage );
            cd.popupWindow = node.AsString( "popup_window", cd.popupWindow );
            cd.stageShortcut = node.AsString( "stage_shortcut", cd.stageShortcut );
            cd.bundle = node.AsString( "bundle", cd.bundle );
            // Called once the image paths and bundle have been read, and before the remaining
            // fields.
            cd.DownloadPackages();

            cd.showRewards = node.AsBool( "show_rewards", cd.showRewards );

            cd.mountainRewards = new List<CollectionRewardData>();
            // Without a rewards key the list stays empty; each reward node is read as a
            // dictionary, and sequential and use_scale default to false.
            if (node.ContainsKeyAndValueNotNull("rewards"))
            {
                List<object> rewards = node.AsList("rewards");
                foreach (Dictionary<string, object> rewardNode in rewards)
                {
                    CollectionRewardData crd = new CollectionRewardData();
                    crd.amountRequired = rewardNode.AsInt("amount_required", crd.amountRequired);
                    crd.mountain = rewardNode.AsInt("mountain", crd.mountain);
                    crd.tier = rewardNode.AsInt("tier", crd.tier);
                    crd.rewardGroupName = rewardNode.AsString("tier_reward_group_name", crd.rewardGroupName);
                    crd.isSequential = rewardNode.AsBool( "sequential", false );
                    crd.giveScaledReward = rewardNode.AsBool( "use_scale", false );

                    cd.mountainRewards.Add(crd);
                }
            }

            // Sorted by ascending amountRequired, so thresholds 500, 100, 250 become 100, 250,
            // 500; List.Sort is not stable, so rewards with equal amounts may swap order.
            cd.mountainRewards.Sort(delegate(CollectionRewardData x, CollectionRewardData y)
            {
                return x.amountRequired.CompareTo(y.amountRequired);
            });

            // Event cycle iteration.
            cd.iteration = node.AsInt( "iteration", 0 );
            cd.visualizerPath = node.AsString( "visualizer_path", cd.visualizerPath );
            cd.adventurePathRoad = node.AsString( "adventurepath_road", cd.adventurePathRoad );
            cd.adventurePathDetail = node.AsString( "adventurepath_roaddetail", cd.adventurePathDetail );
            cd.adventurePathBingusBody = node.AsString( "adventurepath_bingus_body", cd.adventurePathBingusBody );

            return cd;
        }

        protected override NetworkDataStore GenerateEmptyData()
        {
            return new NDCollectionsStore();
        }

        /// <summary>
        /// Returns a new list on each call, empty when offline or the time is not valid; an event
        /// is added only when its packages are downloaded and it is active by time.
        /// </summary>
        public List<ClassicCollectionData> GetActiveCollectionEvents()
        {
            List<ClassicCollectionData> tEvents = new List<ClassicCollectionData>();

            if (BingoPop.Get().m_networkStatus.IsOnlineAndTimeValid())
            {
                foreach (ClassicCollectionData collection in ((NDCollectionsStore)GetActiveData()).collections.Values)
                {
                    // If the images are ready to go, add it.
                    if (collection.ArePackagesDownloaded())
                    {
                        if (collection.IsActiveByTime())
                        {
                            tEvents.Add(collection);
                        }
                    }
                }
            }

            return tEvents;
        }

        /// <summary>
        /// Applies the same checks as GetActiveCollectionEvents to a single reference; unknown
        /// references and events not ready return null.
        /// </summary>
        public object GetHudData( string resourceRef )
        {
            if (BingoPop.Get().m_networkStatus.IsOnlineAndTimeValid())
            {
                if (((NDCollectionsStore)GetActiveData()).collections.ContainsKey(resourceRef))
                {
                    CollectionData s = ((NDCollectionsStore)GetActiveData()).collections[resourceRef];
                    if ( s.ArePackagesDownloaded( ) && s.IsActiveByTime( ) )
                        return s;
                }
            }
            return null;
        }
    }
}
