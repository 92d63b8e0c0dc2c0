/*
 * Extends the framework leaderboard controller with game-specific display data, posting rules and
 * prize handling. Entity data is a comma-separated string that GetUserData reads as Facebook id,
 * dauber name and xp. The id drives a Facebook graph lookup, and the formatted name from it,
 * together with the dauber sprite path, becomes LeaderboardEntityMetaData. Posting also requires a
 * Facebook connection. When a leaderboard ends, the stage maps are built once, a top-ten
 * high-roller finish raises an event, and a "leaderboard" command with the stage and rank or score
 * is queued for CommandProcessorFactory to route.
 */
using Velrilix.Library.Scoreboards;
using Velrilix.Core;
using Velrilix.Library.VelrilixTime;
using System;
using System.Collections.Generic;
using Velrilix.Framework.Casual.Leaderboards;
using Velrilix.Framework.Casual.UserProfilers;
using Velrilix.Framework.Casual;
using Bingo.ReferenceData;

public class BPLeaderboards : Velrilix.Framework.Casual.Leaderboards.LeaderboardController
{
    /// <summary>
    /// Parsed form of an entity's CSV data. A field keeps its default when its column is absent.
    /// </summary>
    public class BPUserData
    {
        public long xp = 0;
        public string facebookID = string.Empty;
        public string dauberName = string.Empty;
    }

    /// <summary>
    /// Maps leaderboard key to stageRef for stages in the high-roller lobby. It is null until
    /// CacheStageData runs.
    /// </summary>
    Dictionary<string, string> m_highRollerLeaderboardHash;
    /// <summary>
    /// Maps leaderboard key to stageRef across all stages. It is null until CacheStageData runs.
    /// </summary>
    Dictionary<string, string> m_leaderboardStageHash;
    /// <summary>
    /// Set only when both stage lists loaded, so a failed load is retried at the next leaderboard
    /// end.
    /// </summary>
    bool m_stagesCached = false;

    public BPLeaderboards(ScoreboardController scoreCntrl, LeaderboardConfigs config, VelrilixTimeController time,
                                                        BaseUserProfiler userProfiler):
        base(scoreCntrl, config, time, userProfiler)
    {
    }

    /// <summary>
    /// onComplete is called only when the graph returns data. The entity's CSV is parsed again for
    /// the image and the id.
    /// </summary>
    public override void QueryUserEntityData(LeaderboardEntity entity, Action<LeaderboardEntityMetaData> onComplete)
    {
        if (onComplete == null)
        {
            return;
        }
        
        GetUserEntityFacebookData(entity, delegate(FacebookUserData facebookData)
        {
            if (facebookData != null && onComplete != null)
            {
                LeaderboardEntityMetaData metaData = new LeaderboardEntityMetaData(GetUserEntityFormattedFacebookName(facebookData), 
                                                                                        GetUserEntityDauberImage(entity), 
                                                                                            GetUserEntityFacebookId(entity));
                onComplete(metaData);
            }
        });
    }

    public override bool CanUserPostEvent(LeaderboardConfig config)
    {
        return base.CanUserPostEvent(config) &&
                BingoPop.Get().authenticator.IsFacebookConnected();
    }

    /// <summary>
    /// For example, "42,star,abc" gives id "42", dauber "star" and xp 0, because the parse fails.
    /// "42" alone sets only the id. An empty string yields id "", because Split returns one empty
    /// element.
    /// </summary>
    protected static BPUserData GetUserData(string csvText)
    {
        BPUserData userData = new BPUserData();

        string[] dataNodes = csvText.Split(','); // get stat addition CSV
        if (dataNodes == null)
        {
            UnityEngine.Debug.LogError("Invalid user data for leaderboard: " + csvText);
            return userData;
        }
            
        long xp = 0;
        if (dataNodes.Length >= 1)
        {
            userData.facebookID = dataNodes[0];
        }
        if (dataNodes.Length >= 2)
        {
            userData.dauberName = dataNodes[1];
        }
        if (dataNodes.Length >= 3)
        {
            if (!long.TryParse(dataNodes[2], out xp))
            {
                xp = 0;
            }
            userData.xp = xp;
        }
        
        return userData;
    }

    protected override void AwardLeaderboardPrize(LeaderboardConfig config, int rank, int score, 
                                                    double startTime, double endTime)
    {
        // The stage is null when the maps are not cached yet or the key belongs to no stage.
        string stage = m_leaderboardStageHash != null && m_leaderboardStageHash.ContainsKey(config.leaderboardKey) ?
                    m_leaderboardStageHash[config.leaderboardKey] : null;

        QueuedCommand command = new QueuedCommand();
        command.name = "leaderboard";

        Dictionary<string,object> dataDict = new Dictionary<string, object> 
            { 
                { "leaderboard", config.leaderboardKey }, 
                { "rank", (config.rewardType == LeaderboardRewardType.Score ? score : rank) },
                { "stage", stage }
            }; // score reward types expect to sent the score in the rank key
        command.data = JSONHelper.ToJson(dataDict);
        command.id = 999;
        command.multiUser = false;
       
        // The command is queued rather than sent directly. CommandProcessorFactory maps the name
        // "leaderboard" to LeaderboardCommandProcessor.
        BingoPop.Get().commandQueueController.AddCommand(command);
    }

    protected override void OnLeaderboardEnd(LeaderboardConfig leaderboardData, int rank, int score, 
                                                double startTime, double endTime)
    {
        // The cache must be built before IsHighRollerLeaderboard and AwardLeaderboardPrize read
        // the maps.
        if (!m_stagesCached)
        {
            CacheStageData();
        }
        
        // Rank 10 qualifies and rank 11 does not. Before a successful cache, no key counts as
        // high-roller.
        if(rank <= 10 && IsHighRollerLeaderboard(leaderboardData.leaderboardKey))
        {
            BingoPop.Get().scoreboardEventBusController.DispatchEvent(BPScoreboardEvents.EventType.TopTenForHighRollerLeaderboard, 1);
        }

        AwardLeaderboardPrize(leaderboardData, rank, score, startTime, endTime);
    }

    /// <summary>
    /// Rebuilds both maps from scratch. If the all-stages list is null, the maps stay empty. If the
    /// high-roller list is null, only the stage map is filled. In both cases m_stagesCached stays
    /// false.
    /// </summary>
    void CacheStageData()
    {
        m_leaderboardStageHash = new Dictionary<string, string>();
        m_highRollerLeaderboardHash = new Dictionary<string, string>();

        List<Stage> allStages = BingoPop.Get().stages.AllStages(RDStage.LobbyKey.All);

        if (allStages == null)
        {
            return;
        }

        for (int i = 0; i < allStages.Count; ++i)
        {
            Stage stage = allStages[i];
            if (stage == null ||
                stage.leaderboards == null)
            {
                continue;
            }

            for (int j = 0; j < stage.leaderboards.Count; ++j)
            {
                if (!m_leaderboardStageHash.ContainsKey(stage.leaderboards[j]))
                {
                    // When several stages list the same key, the first one keeps it.
                    m_leaderboardStageHash[stage.leaderboards[j]] = stage.stageRef;
                }
            }
        }

        List<Stage> highRollerLobbyStages = BingoPop.Get().stages.AllStages(RDStage.LobbyKey.HighRollerLobby);

        if (highRollerLobbyStages == null)
        {
            return;
        }

        for (int i = 0; i < highRollerLobbyStages.Count; ++i)
        {
            Stage stage = highRollerLobbyStages[i];
            if (stage == null ||
                stage.leaderboards == null)
            {
                continue;
            }

            for (int j = 0; j < stage.leaderboards.Count; ++j)
            {
                // Here a later stage overwrites an earlier one for the same key.
                m_highRollerLeaderboardHash[stage.leaderboards[j]] = stage.stageRef;
            }
        }

        m_stagesCached = true;
    }

    protected bool IsHighRollerLeaderboard(string leaderboardKey)
    {
        if (m_highRollerLeaderboardHash == null)
        {
            return false;
        }

        return m_highRollerLeaderboardHash.ContainsKey(leaderboardKey);
    }

    protected bool IsCollectionLeaderboard(string leaderboardKey)
    {
        // Before the cache exists, every key counts as a collection leaderboard. Afterwards, only
        // keys listed by some stage do.
        if (m_leaderboardStageHash == null)
        {
            return true;
        }

        return m_leaderboardStageHash.ContainsKey(leaderboardKey);
    }

    protected string GetUserEntityFormattedFacebookName(FacebookUserData facebookData)
    {
        // firstName "A" with lastName "Bc" gives "A B.". An empty lastName gives "A " with a
        // trailing space.
        return facebookData.firstName + " " + (string.IsNullOrEmpty(facebookData.lastName) ? 
                                                                        string.Empty : facebookData.lastName[0] + ".");
    }

    protected string GetUserEntityDauberImage(LeaderboardEntity entity)
    {
        BPUserData bpUserData = GetUserData(entity.GetEntityData());
        string dauberImage = InventoryHelper.GetInventoryItemSpritePath(bpUserData.dauberName, false);

        return dauberImage;
    }

    protected string GetUserEntityFacebookId(LeaderboardEntity entity)
    {
        BPUserData bpUserData = GetUserData(entity.GetEntityData());
        return bpUserData.facebookID;
    }

    protected void GetUserEntityFacebookData(LeaderboardEntity entity, Action<FacebookUserData> onComplete)
    {
        // The result is dropped when the graph returns null, so callers never see a null.
        BingoPop.Get().facebookGraph.GetUserData(GetUserEntityFacebookId(entity), 
        delegate(FacebookUserData userData)
        {
            if (userData != null && onComplete != null)
            {
                onComplete(userData);
            }
        });
    }
}
