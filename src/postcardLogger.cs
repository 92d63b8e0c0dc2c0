/*
 * Sends postcard analytics events for one stage; each event carries the stage ref plus the total
 * pieces and earned tokens held on the logger.
 */
using Velrilix.Core;
using System.Collections.Generic;

public class PostcardLogger
{
    public string StageRef;
    public int TotalPieces;
    public int RedeemCount;
    public int EarnedTokens;

    public PostcardLogger(Stage stage)
    {
        StageRef = stage.stageRef;
    }

    /// <summary>
    /// Stores the counts before sending, so later events from the same logger reuse them: after
    /// LogRedeem(10, 2, 50), LogRedeemClose also reports 10 pieces and 50 tokens. Before any
    /// redeem, they report 0.
    /// </summary>
    public void LogRedeem(int totalPieces, int redeemCount, int earnedTokens = 0)
    {
        TotalPieces = totalPieces;
        RedeemCount = redeemCount;
        EarnedTokens = earnedTokens;
        fillEventDataAndDispatch("postcard", "postcard_redeem");
    }

    public void LogRedeemClose()
    {
        fillEventDataAndDispatch("postcard", "postcard_redeem_close");
    }

    public void LogOpen()
    {
        fillEventDataAndDispatch("postcard", "postcard_open");
    }

    public void LogFullscreen()
    {
        fillEventDataAndDispatch("postcard", "postcard_fullscreen");
    }

    public void LogFullscreenClose()
    {
        fillEventDataAndDispatch("postcard", "postcard_fullscreen_close");
    }

    private void fillEventDataAndDispatch(string category, string name)
    {
        var eventData = new Dictionary<string, object>();
        eventData.Add("stage_ref", StageRef);
        eventData.Add("total_pieces", TotalPieces);
        eventData.Add("earned_tokens", EarnedTokens);
        BingoPop.Get().analytics.SendLegacyLog(category, name, eventData);
    }
}
