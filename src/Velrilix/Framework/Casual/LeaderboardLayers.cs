/*
 * Builds a linked chain of LeaderboardLayer objects from layer reference data, starting at a root
 * record and following each record's subLeaderboard reference. Both public QueryLayers overloads
 * validate the chain first. BuildLeaderboardSeries then resolves each layer's user or club id,
 * builds its config from the shared LeaderboardLayerConfigData, and recurses into the child before
 * passing the finished root to the callback. Results arrive through callbacks, and null means the
 * chain could not be built.
 */
using System;
using System.Collections.Generic;

using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual
{
    public class LeaderboardLayers : DepotController
    {
        /// <summary>
        /// Used both to join a parent source to a child identifier and to split an explicit name
        /// into its root part.
        /// </summary>
        protected const string LayerSeparatorChar = ":";
        protected Velrilix.Framework.Casual.Leaderboards.LeaderboardController m_leaderboards;
        protected LeaderboardConfigs m_leaderboardConfigs;

        public LeaderboardLayers(DataStoreController dataStoreController, Velrilix.Framework.Casual.Leaderboards.LeaderboardController leaderboards, LeaderboardConfigs leaderboardConfigs) : base (dataStoreController)
        {
            m_leaderboards = leaderboards;
            m_leaderboardConfigs = leaderboardConfigs;
        }

        /// <summary>
        /// Read from the data store on every access rather than cached, so it follows data reloads
        /// without needing an OnDataUpdated override.
        /// </summary>
        protected DepotEntity<RDLeaderboardLayer> m_LeaderboardLayers
        {
            get { return ((CasualDataStoreModel)m_dataStoreController.GetBaseStoreData()).LeaderboardLayers; }
        }

        public bool IsLeaderboardLayer(string reference)
        {
            RDLeaderboardLayer leaderboardLayerData = m_LeaderboardLayers.Get(reference);
            return (leaderboardLayerData != null);
        }

        /// <summary>
        /// An invalid or unknown root answers null. Otherwise the root's own reference is kept as
        /// rootLayerRef, which every layer later uses as its leaderboard key.
        /// </summary>
        public void QueryLayers(string reference, string source, string dataType, string description, Events.IEvent customSchedule, Action<LeaderboardLayer> onComplete)
        {
            RDLeaderboardLayer leaderboardLayerData = m_LeaderboardLayers.Get(reference);
            if (!IsValidLayerChain(leaderboardLayerData))
            {
                if (onComplete != null)
                {
                    onComplete(null);
                }
                return;
            }
            QueryLayers(leaderboardLayerData, new LeaderboardLayerConfigData(source, dataType, description, leaderboardLayerData.reference, customSchedule), onComplete);
        }

        public void QueryLayers(string reference, string deepestChildLeaderboardName, Action<LeaderboardLayer> onComplete)
        {
            RDLeaderboardLayer leaderboardLayerData = m_LeaderboardLayers.Get(reference);
            bool isValidLayer = IsValidLayerChain(leaderboardLayerData);

            List<string> explicitLeaderboardNames = ExtractExplicitLeaderboardNames(deepestChildLeaderboardName);

            // Accepts only a chain whose layer count equals the number of names.
            // ExtractExplicitLeaderboardNames yields either zero or two names, so only two-layer
            // chains pass: "club:abc" fits a root with one sub layer. Because of the
            // short-circuit, GetTotalLayers runs only on a chain that has already been validated.
            if (!isValidLayer || GetTotalLayers(leaderboardLayerData) != explicitLeaderboardNames.Count)
            {
                if (onComplete != null)
                {
                    onComplete(null);
                }
                return;
            }

            QueryLayers(leaderboardLayerData, new LeaderboardLayerConfigData(explicitLeaderboardNames), onComplete);
        }

        /// <summary>
        /// Returns the part before the first separator plus the full name, e.g. "club:abc" gives
        /// ["club", "club:abc"]. A name without the separator gives an empty list.
        /// </summary>
        protected List<string> ExtractExplicitLeaderboardNames(string leaderboardName)
        {
            int separatorIndex = leaderboardName.IndexOf(LayerSeparatorChar);
            if (separatorIndex < 0)
            {
                return new List<string>();
            }
            string rootLayerReference = leaderboardName.Substring(0, separatorIndex);
            return new List<string> { rootLayerReference, leaderboardName };
        }

        /// <summary>
        /// BuildLeaderboardSeries has no loop check of its own, so callers must run
        /// IsValidLayerChain first, as both public overloads do.
        /// </summary>
        protected void QueryLayers(RDLeaderboardLayer parentLayerData, LeaderboardLayerConfigData layerConfigData, Action<LeaderboardLayer> onComplete)
        {
            if (onComplete == null)
            {
                return;
            }

            if (parentLayerData == null)
            {
                onComplete(null);
                return;
            }

            BuildLeaderboardSeries(parentLayerData, layerConfigData, onComplete);
        }

        /// <summary>
        /// Recurses once per layer through callbacks. A missing id at the root yields null. A
        /// missing id deeper down sends null to the parent's continuation, where AddChildLayer
        /// ignores it, so the parent comes back without that child.
        /// </summary>
        protected void BuildLeaderboardSeries(RDLeaderboardLayer layerData, LeaderboardLayerConfigData layerConfigData, Action<LeaderboardLayer> onComplete)
        {
            GetIdentifierId(layerData.identifier, (identifier) => 
			{
                if (!string.IsNullOrEmpty(identifier))
                {
                    LeaderboardConfig leaderboardConfig = GetConfigForLayer(layerData.leaderboard, layerData.identifier, layerConfigData);
                    LeaderboardLayer layer = new LeaderboardLayer(layerData, leaderboardConfig, identifier, m_leaderboards);

                    RDLeaderboardLayer subLeaderboardLayer = m_LeaderboardLayers.Get(layerData.subLeaderboard);
                    if (subLeaderboardLayer == null)
                    {
                        onComplete(layer);
                        return;
                    }

                    // Example: source "weekly" with club id "abc" gives the child source
                    // "weekly:abc". For inbound data the source is null, and
                    // UpdateDataForChildLayer ignores the result.
                    string newSource = ConstructChildLayerSource(layerConfigData.m_source, identifier);
                    BuildLeaderboardSeries(subLeaderboardLayer, layerConfigData.UpdateDataForChildLayer(newSource), delegate (LeaderboardLayer childLayer)
                    {
                        layer.AddChildLayer(childLayer);
                        onComplete(layer);
                        return;
                    });
                }
                else
                {
                    onComplete(null);
                }
                return;
            });
        }

        /// <summary>
        /// Inbound data is checked first, and it only sets the explicit name. Outbound data builds
        /// the config with the custom source and schedule, then overwrites the display and key
        /// fields, using the identifier's enum name (such as "Club") as the title. Data that is
        /// neither inbound nor outbound yields null, which leaves the layer unable to fetch or
        /// post.
        /// </summary>
        protected LeaderboardConfig GetConfigForLayer(string configKey, LeaderboardIdentifierType identifier, LeaderboardLayerConfigData layerConfigData)
        {
            LeaderboardConfig config = null;
            if (layerConfigData.IsInboundConfig())
            {
                config = m_leaderboardConfigs.Get(configKey);
                config.SetExplicitLeaderboardName(layerConfigData.GetExplicitLeaderboardName());
                return config;
            }

            if(layerConfigData.IsOutboundConfig())
            {
                config = m_leaderboardConfigs.Get(configKey, layerConfigData.m_source, layerConfigData.m_schedule);
                config.dataType = layerConfigData.m_dataType;
                config.title = identifier.ToString();
                config.description = layerConfigData.m_description;
                config.identifierType = identifier;
                config.OverrideLeaderboardKey(layerConfigData.m_rootLayerRef);
                return config;
            }

            return null;
        }

        /// <summary>
        /// Counts records until a subLeaderboard lookup fails. It follows references without
        /// checking for loops, so it is only called on chains that have already been checked.
        /// </summary>
        protected int GetTotalLayers(RDLeaderboardLayer rootLayer)
        {
            int layerCount = 0;
            RDLeaderboardLayer layer = rootLayer;
            while (layer != null)
            {
                layerCount++;
                layer = m_LeaderboardLayers.Get(layer.subLeaderboard);
            }
            return layerCount;
        }

        /// <summary>
        /// Returns true only when the walk reaches a layer whose subLeaderboard is empty. A null
        /// root, a reference to a missing layer, or a repeated reference all give false. Example:
        /// for A→B→A, the walk records B, then A, and stops when B appears again.
        /// </summary>
        protected bool IsValidLayerChain(RDLeaderboardLayer rootLayer)
        {
            List<string> refTree = new List<string>();
            RDLeaderboardLayer layer = rootLayer;
            while (layer != null)
            {
                if (string.IsNullOrEmpty(layer.subLeaderboard))
                {
                    return true;
                }

                if (refTree.Contains(layer.subLeaderboard))
                {
                    UnityEngine.Debug.LogError(string.Format("Circular dependency found on {0}, LeaderboardLayer is broken and cannot be used.", rootLayer.reference));
                    return false;
                }

                refTree.Add(layer.subLeaderboard);
                layer = m_LeaderboardLayers.Get(layer.subLeaderboard);
            }
            return false;
        }

        protected string ConstructChildLayerSource(string source, string identifier)
        {
            return source + LayerSeparatorChar + identifier;
        }

        /// <summary>
        /// Runs the callback synchronously with the current user id, or for clubs with the current
        /// club id, which may be null.
        /// </summary>
        protected void GetIdentifierId(LeaderboardIdentifierType identifierType, Action<string> onComplete)
        {
            switch (identifierType)
            {
                case LeaderboardIdentifierType.User:
                    onComplete(GetUserBaseEntityId());
                    break;
                case LeaderboardIdentifierType.Club:
                    onComplete(GetClubBaseEntityId());
                    break;
            }
        }

        protected string GetUserBaseEntityId()
        {
            return CasualGame.Get().GetUserID();
        }

        /// <summary>
        /// Returns null when the clubs controller is absent, the "enable_clubs" feature is off, or
        /// the user has no club. BuildLeaderboardSeries then treats the layer as failed.
        /// </summary>
        protected string GetClubBaseEntityId()
        {
            Velrilix.Library.Clubs.ClubsController clubs = CasualGame.Get().m_clubs;
            if (clubs == null || !(CasualGame.Get().m_features.GetValue("enable_clubs")))
            {
                return null;
            }

            var club =  CasualGame.Get().m_clubs.GetClub();
            if (club != null)
            {
                return club.ClubID;
            }
            return null;
        }
    }
}
