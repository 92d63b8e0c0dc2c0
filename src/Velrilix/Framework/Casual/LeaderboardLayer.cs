/*
 * Represents one level in a chain of leaderboards, together with the settings struct that is
 * passed down the chain while it is built. Each LeaderboardLayer holds its config, the user or
 * club id it posts under, and an optional child. Fetches go through the leaderboard controller
 * with a callback, while PostEvent walks down the whole chain. LeaderboardLayerConfigData carries
 * either explicit leaderboard names or an outbound source and schedule, and advances one step for
 * each child layer.
 */
using System;
using System.Collections.Generic;

using Velrilix.Library.ReferenceData;
using Velrilix.Framework.Casual.Leaderboards;

namespace Velrilix.Framework.Casual
{
    public class LeaderboardLayer
    {
        protected RDLeaderboardLayer m_layerData; 

        public LeaderboardLayer(RDLeaderboardLayer layerData, LeaderboardConfig leaderboardConfig, string identifier, Leaderboards.LeaderboardController leaderboardsCntrl)
        {
            m_layerData = layerData;
            m_leaderboardConfig = leaderboardConfig;
            m_identifier = identifier;
            m_leaderboardsCntrl = leaderboardsCntrl;
        }

        public Leaderboards.LeaderboardController m_leaderboardsCntrl { get; protected set; }
        public LeaderboardConfig m_leaderboardConfig { get; protected set; }
        public LeaderboardLayer m_childLayer { get; protected set; }
        public string m_identifier { get; protected set; }

        public LeaderboardIdentifierType IdentifierType { get { return m_layerData.identifier; } }

        /// <summary>
        /// A null child is ignored, so any existing child stays; a non-null child replaces it.
        /// </summary>
        public void AddChildLayer(LeaderboardLayer childLayer)
        {
            if(childLayer != null)
            {
                m_childLayer = childLayer;
            }
        }

        /// <summary>
        /// Does nothing when there is no callback. With no identifier or no config, it answers null
        /// at once instead of calling the controller.
        /// </summary>
        public void GetLeaderboard(Action<Leaderboard> onComplete)
        {
            if (onComplete == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(m_identifier) || m_leaderboardConfig == null)
            {
                onComplete(null);
                return;
            }

            m_leaderboardsCntrl.GetLeaderboardData(m_leaderboardConfig, m_identifier, true, delegate (Leaderboard leaderboard) 
            {
                onComplete(leaderboard);
                return;
            });
        }

        /// <summary>
        /// Reaches only one level down, through the child's own GetLeaderboard, so that method's
        /// null rules apply here too.
        /// </summary>
        public void GetChildLeaderboard(Action<Leaderboard> onComplete)
        {
            if(onComplete == null)
            {
                return;
            }

            if (m_childLayer != null)
            {
                m_childLayer.GetLeaderboard(onComplete);
            }
            else
            {
                onComplete(null);
            }
        }

        /// <summary>
        /// A layer without a config stops here, and its children receive nothing. A layer with a
        /// config but no identifier skips its own post but still forwards the value to its child,
        /// and so on down the chain.
        /// </summary>
        public void PostEvent(int eventValue)
        {
            if(m_leaderboardConfig == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(m_identifier))
            {
                m_leaderboardsCntrl.PostEvent(m_leaderboardConfig, m_identifier, eventValue, null);
            }

            if(m_childLayer != null)
            {
                m_childLayer.PostEvent(eventValue);
            }
        }
    }

    /// <summary>
    /// Because this is a struct, the copy handed to each child layer carries its own
    /// currentChildIndex and m_source. Advancing it for a child never changes the caller's copy.
    /// </summary>
    public struct LeaderboardLayerConfigData
    {
        public readonly List<string> m_explicitLeaderboardNames;
        public readonly string m_dataType;
        public readonly string m_description;
        public readonly string m_rootLayerRef;
        public readonly Events.IEvent m_schedule;

        /// <summary>
        /// These two fields are mutable because UpdateDataForChildLayer changes them per layer; the
        /// readonly fields stay the same for the whole chain.
        /// </summary>
        public string m_source;
        public int currentChildIndex;

        public LeaderboardLayerConfigData(List<string> explicitLeaderboardNames)
        {
            m_explicitLeaderboardNames = explicitLeaderboardNames;
            m_source = null;
            m_dataType = null;
            m_description = null;
            m_rootLayerRef = null;
            m_schedule = null;
            currentChildIndex = 0;
        }

        public LeaderboardLayerConfigData(string source, string dataType, string description, string rootLayerRef, Events.IEvent schedule)
        {
            m_source = source;
            m_dataType = dataType;
            m_description = description;
            m_rootLayerRef = rootLayerRef;
            m_schedule = schedule;
            m_explicitLeaderboardNames = null;
            currentChildIndex = 0;
        }

        public bool IsOutboundConfig()
        {
            return m_source != null && m_schedule != null;
        }

        public bool IsInboundConfig()
        {
            // Example: the names ["club", "club:abc"] count as inbound at index 0 and at index 1.
            // At index 2 this returns false, and GetExplicitLeaderboardName returns null.
            return m_explicitLeaderboardNames != null && m_explicitLeaderboardNames.Count > currentChildIndex;
        }

        public string GetExplicitLeaderboardName()
        {
            return IsInboundConfig() ? m_explicitLeaderboardNames[currentChildIndex] : null;
        }

        /// <summary>
        /// Inbound data moves to the next explicit name and ignores nextSource. Outbound data takes
        /// nextSource as the child's source. Either way the changed copy is returned.
        /// </summary>
        public LeaderboardLayerConfigData UpdateDataForChildLayer(string nextSource)
        {
            if (m_explicitLeaderboardNames != null)
            {
                currentChildIndex++;
                return this;
            }
            
            m_source = nextSource;
            return this;
        }
    }
}
