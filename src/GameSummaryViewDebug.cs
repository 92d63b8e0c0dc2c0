/*
 * Lists each round reward as a debug text row. VisualizeData destroys the rows from the previous
 * call and then clones the hidden template row once per reward for every reward type. Each row
 * shows the total value and total count against the per-card maximums multiplied by the number of
 * cards.
 */
using System.Collections.Generic;

public class GameSummaryViewDebug : UnityEngine.MonoBehaviour
{
    public GameSummaryViewDebugTextRow textTemplate;
    public UnityEngine.GameObject textBox;

    private List<GameSummaryViewDebugTextRow> spawnedRows = new List<GameSummaryViewDebugTextRow>();

    public GameSummaryViewDebug()
	{}

    public void VisualizeData(BingoPopGame.BPGameSummaryData summaryData)
    {
        textTemplate.gameObject.SetActive(false);

        // Rows are destroyed from the end, and the list is cleared afterwards so the next call
        // starts from nothing.
        for (var i = spawnedRows.Count - 1; i >= 0; --i)
        {
            Destroy(spawnedRows[i].gameObject);
        }

        spawnedRows.Clear();

        Dictionary<EBPRewardType, List<BingoPopGame.BPGameSummaryData.GameRewardSummaryData>> gameRewards = summaryData.GetFlattenGameRewards();

        foreach (EBPRewardType rewardType in gameRewards.Keys)
        {
            List<BingoPopGame.BPGameSummaryData.GameRewardSummaryData> rewardList = gameRewards[rewardType];
            foreach (BingoPopGame.BPGameSummaryData.GameRewardSummaryData reward in rewardList)
            {
                GameSummaryViewDebugTextRow newRow;
                newRow = Instantiate(textTemplate);
                spawnedRows.Add(newRow);
                newRow.gameObject.transform.SetParent(textBox.transform, false);
                newRow.gameObject.SetActive(true);

                // With maxPossibleCount 3 and 4 cards, the count column reads as x/12.
                int maxTotalCount = reward.maxPossibleCount * summaryData.m_lastGameConfig.m_totalCards;
                int maxTotalValue = reward.maxPossibleValue * summaryData.m_lastGameConfig.m_totalCards;
                newRow.name.text = rewardType.ToString();
                newRow.qty.text = reward.totalValue.ToString() + "/" + maxTotalValue.ToString();
                newRow.count.text = reward.totalCount.ToString() + "/" + maxTotalCount.ToString();
                newRow.item.text = reward.itemName;
            }
        }
    }

    /// <summary>
    /// Values run from 0 without gaps, so fieldCount is 31, the number of entries before it.
    /// </summary>
    private enum SummaryName : int
    {
        StageName = 0,
        TotalCards,
        BaseBet,
        TotalBet,
        CoinTiles,
        CherryTiles,
        XpTiles,
        PuzzleTiles,
        XpPerDaub,
        SingleBingoCherryRewards,
        DoubleBingoCherryRewards,
        TripleBingoCherryRewards,
        MegaBingoCherryRewards,
        SingleBingoCoinRewards,
        Rank1st,
        Rank2nd,
        Rank3rd,
        MinJackpot,
        MaxJackpot,
        StdPowerupCost,
        PrmPowerupCost,
        PowerUpA,
        PowerUpB,
        PowerUpC,
        ThreeMoreCalls,
        InstantBingos,
        TotalCalls,
        TotalDaubs,
        EndedByPlayer,
        RoundDuration,
        AutoDaub,
        fieldCount
    }
}
