/*
 * Groups a reward with a scale, an event name and a source/sink label into one value passed as a
 * unit.
 */
using Bingo.ReferenceData;

public struct RewardQueueData
{
    public Reward rewardData;
    public float scale;
    public string event_name;
    public string source_sink;

    public RewardQueueData(Reward aRewardData, float aScale, string aEventName, string aSourceSink)
    {
        rewardData = aRewardData;
        scale = aScale;
        event_name = aEventName;
        source_sink = aSourceSink;
    }
}
