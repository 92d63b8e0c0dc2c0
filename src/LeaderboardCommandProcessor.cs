/*
 * Turns a leaderboard result command into received gifts. Process requires leaderboard and rank
 * keys and a matching local config; otherwise it acknowledges and moves on.
 * GrantLeaderboardRewards picks the reward group for the rank and adds one gift per reward,
 * labelled with the stage and placing, then acknowledges and advances the queue. Acknowledgements
 * here are sent directly, not queued on the atomic route.
 */
using System.Collections.Generic;

using fastJSON;
using Bingo.ReferenceData;
using Velrilix.Core;
using Velrilix.Core.Extensions;

using Velrilix.Framework.Casual;

public class LeaderboardCommandProcessor : CommandProcessorBase
{
    public LeaderboardCommandProcessor () {}

    public override void Process()
    {
        Dictionary<string, object> commandData = (Dictionary<string, object>)JSONHelper.ParseLegacy(Command.data);

        if(commandData == null || !commandData.ContainsKey("leaderboard") || !commandData.ContainsKey("rank"))
        {
            UnityEngine.Debug.LogWarning("Invalid leaderboard data");
            //Remove the command and move on.
            CommandQueue.AcknowledgeCommand(Command);
            CommandQueue.ProcessNextCommand();
            return;
        }

        string leaderboardId = commandData["leaderboard"].ToString();
        // A missing or null stage becomes an empty string, which is also shown as the stage name
        // when no stage data is found.
        string stage = (commandData.ContainsKey("stage") && commandData["stage"] != null) ? commandData["stage"].ToString() : string.Empty;
        // Rank stays -1 only when its value is null; int.TryParse sets it to 0 when the text is
        // not an integer.
        int rank = -1;
        if(commandData.ContainsKey("rank") && commandData["rank"] != null)
        {
            int.TryParse(commandData["rank"].ToString(), out rank);
        }

        //Find the local leaderboard data!
        LeaderboardConfig relevantConfig = BingoPop.Get().m_leaderboardConfigs.Get(leaderboardId);
        if(relevantConfig == null)
        {
            //This should not happen in the wild but if there's something broken with leaderboards the command could be
            //Erroneously sent. However the client can ignore it
            UnityEngine.Debug.LogWarning("Old leaderboard command ignored (data no longer exists");
            CommandQueue.AcknowledgeCommand(Command);
            CommandQueue.ProcessNextCommand();
            return;
        }

        //Look up the apropriate rewards.
        GrantLeaderboardRewards(relevantConfig, rank, stage);
    }

    private void GrantLeaderboardRewards(LeaderboardConfig config, int rank, string stage)
    {
        // The group is chosen by comparing the rank with the config's reward bounds; no group or
        // an empty one grants nothing but still acknowledges.
        RewardGroup relevantGroup = config.rewards.GetRewardGroupForBoundsValue(rank);

        if(relevantGroup != null && relevantGroup.Rewards.Count > 0)
        {
            Stage stageData = BingoPop.Get().stages.GetStage(stage);
            string stageName = (stageData != null) ? stageData.name : stage;
            
            for(int i = 0; i < relevantGroup.Rewards.Count; i++)
            {
                string itemName = relevantGroup.Rewards[i].ItemName;
                int quantity = relevantGroup.Rewards[i].GetQuantity();

                // Example: rank 2 on a stage named Forest gives the sender name "Forest 2nd Place"
                // and a description of the quantity, item name and "!".
                ReceivedGiftData rewardData = new ReceivedGiftData() 
                { 
                    currency = itemName, 
                    amount = quantity, 
                    description = string.Format("{0} {1}!", quantity, InventoryHelper.GetInventoryItemName(itemName, quantity)),
                    senderName = string.Format("{0} {1} Place", stageName, GetRankText(rank)),
                    senderFacebookId = "velrilix",
                    awfulLeaderboardHackSourceSink = stage
                };

                BingoPop.Get().gifting.receivedGifts.Add(rewardData);
            }
        }

        //Ack & continue.
        CommandQueue.AcknowledgeCommand(Command);
        CommandQueue.ProcessNextCommand();
    }

    private string GetRankText(int rank)
    {
        // Only ranks 1 to 3 get localized ordinal text; any other rank, including -1 or 0, is
        // shown as the bare number.
        switch(rank)
        {
            case 1:
                return BingoPop.Get().m_localization.TranslateString("BP#1st", "1st");
            case 2:
                return BingoPop.Get().m_localization.TranslateString("BP#2nd", "2nd");
            case 3:
                return BingoPop.Get().m_localization.TranslateString("BP#3rd", "3rd");
            default:
                return rank.ToString();
        }
    }
}
