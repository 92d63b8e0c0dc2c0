/*
 * Button for redeeming the current stage's postcard. ThemeChanged stores the stage key, and
 * QuantityChanged re-checks whether enough puzzle pieces have been merged. When they have, the
 * button is enabled and pulses; otherwise the pulse pauses and the button is disabled. A click
 * opens a window controller created from the stage key and disables the button if it was enabled.
 * Start must create the pulse before UpdateState or OnClick use it.
 */
using UnityEngine;
using Velrilix.Library.Animation;
using Velrilix.Library;
using Bingo.ReferenceData;

/// <summary>
/// The delegate for redeeming a puzzle/postcard
/// </summary>
[System.Obsolete]
public class BDRedeemPostcard : ButtonDelegate
{
    VelrilixAnimTransform pulseAnimation;

    public ThemeNotifier themeNotifier;

    string stageKey;

    void Start()
    {
        pulseAnimation = VelrilixAnim.Get().Pulse(transform.parent.gameObject, 1f, new Vector3(1.15f, 1.15f, 1f));
    }

    void UpdateStageKey(string stageKey)
    {
        this.stageKey = stageKey;

    }

    /// <summary>
    /// Only the next unfinished puzzle counts: with 3 puzzles and 1 completed, puzzle 2 needs its
    /// full piece count merged, so 12 merged pieces for a 12-piece puzzle returns true. Zero total
    /// puzzles, or all puzzles completed, returns false.
    /// </summary>
    public static bool HasMergedEnoughToRedeemPostcard(Stage stageData)
    {
        int mergedPieces
            = BingoPop.Get().Inventory.QuantityOfItem(ItemConstants.Puzzle.Merged(stageData.stageRef));
        int completedPuzzles
            = BingoPop.Get().Inventory.QuantityOfItem(ItemConstants.Puzzle.Complete(stageData.stageRef));

        if (stageData.GetTotalPuzzleCount() == 0)
        {
            // stages config wasn't loaded?
            return false;
        }

        if (completedPuzzles >= stageData.GetTotalPuzzleCount())
        {
            // all puzzles are already done
            return false; // show no postcard view
        }
        int pieceCount = stageData.GetTotalPieceCountForPuzzle(completedPuzzles + 1);
        if (mergedPieces >= pieceCount)
            return true;

        return false;

    }

    void UpdateState()
    {
        Stage stageData = BingoPop.Get().stages.GetStage(stageKey);

        if (HasMergedEnoughToRedeemPostcard(stageData))
        {
            button.state = BPButton.State.Normal;
            VelrilixAnim.Get().AddAnimation(pulseAnimation);
        }
        else
        {
            VelrilixAnim.Get().PausePulse(transform.parent.gameObject, pulseAnimation);
            button.state = BPButton.State.Disabled;
        }
    }

    public void ThemeChanged(System.Object sender, System.Object key, string theme, string oldTheme)
    {
        // A null theme keeps the previous stage key.
        if (theme != null)
        {
            UpdateStageKey(theme);
        }
    }

    public void QuantityChanged(System.Object sender, System.Object key, int quantity, int oldQuantity)
    {
        UpdateState();
    }

    public override void OnClick()
    {
        // show the window view
        WindowController.InstantiateWindowController(stageKey).Show();
        if (button.state == BPButton.State.Normal)
        {
            VelrilixAnim.Get().PausePulse(transform.parent.gameObject, pulseAnimation);
            button.state = BPButton.State.Disabled;
        }
    }
}
