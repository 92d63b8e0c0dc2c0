/*
 * Lobby panel that shows a stage's puzzle progress. Setup reads completed-puzzle and merged-piece
 * counts from the inventory and fills the star, puzzle and piece labels, the meter and the
 * postcard. It also shows a notification when unmerged pieces are waiting. Clicking opens the
 * postcard dialog when online. When that dialog closes, the parent card panel is told and Setup
 * runs again to redraw.
 */
using UnityEngine;
using UnityEngine.UI;

public class PuzzlePreviewPanelView : MonoBehaviour
{
    public BPText m_LevelInfo;
    public BPText m_StarCount;
    public BPText m_PieceCount;
    public BPText m_LockPanelRequiredLevel;
    public Image m_PieceMeter;
    public GameObject m_LockPanel;
    public PostcardView m_PostcardView;
    public Image m_NotificationIcon;

    private CardSelectPanel m_cardPanel;
    private Stage m_stageData;

    HighStakesPostcardView view;

    public void Setup(Stage stageData, CardSelectPanel parentPanel = null)
    {
        m_cardPanel = parentPanel;
        m_stageData = stageData;

        if (m_PostcardView != null)
            m_PostcardView.Setup(stageData);

        if (m_NotificationIcon != null)
            m_NotificationIcon.gameObject.SetActive(false);

        var puzzlesCompleted = BingoPop.Get().Inventory.QuantityOfItem(stageData.CompletedPuzzleName());
        // Cap puzzles at totalPuzzleCount
        if (puzzlesCompleted >= m_stageData.GetTotalPuzzleCount())
            puzzlesCompleted = m_stageData.GetTotalPuzzleCount();

        UpdatePuzzleCompletionCount(puzzlesCompleted, stageData.GetTotalPuzzleCount());

        var incompletePuzzleName = stageData.CompletedPuzzleName();
        var completedCount = BingoPop.Get().Inventory.QuantityOfItem(incompletePuzzleName);
        var preNextPuzzleNumber = completedCount + 1;
        // Piece counts are treated as running totals, so the next puzzle's size is the difference.
        // For example, 30 pieces through puzzle 2 minus 12 through puzzle 1 gives 18.
        var totalPuzzlePiecesInBook = stageData.GetTotalPieceCountForPuzzle(preNextPuzzleNumber) -
                                             m_stageData.GetTotalPieceCountForPuzzle(completedCount);

        if (puzzlesCompleted >= stageData.GetTotalPuzzleCount())
        {
            PuzzleComplete(totalPuzzlePiecesInBook);
        }
        else
        {
            // Merged pieces also form a running total. Subtracting the pieces of finished puzzles
            // leaves progress in the current puzzle: 20 merged minus 12 gives 8 of 18.
            var piecesInBook = BingoPop.Get().Inventory.QuantityOfItem(stageData.MergedPuzzleName()) -
                           m_stageData.GetTotalPieceCountForPuzzle(completedCount);
            UpdatePieceCollectionCount(piecesInBook, totalPuzzlePiecesInBook);
        }

        // The notification shows only when unmerged pieces are held and puzzles remain.
        if (BingoPop.Get().Inventory.QuantityOfItem(stageData.UnmergedPuzzleName()) != 0)
        {
            if (puzzlesCompleted != m_stageData.GetTotalPuzzleCount())
            {
                if (m_NotificationIcon != null)
                    m_NotificationIcon.gameObject.SetActive(true);
            }
        }
    }

    public void OnClick()
    {
        if (!BingoPop.Get().m_networkStatus.IsNetworkAvailable())
        {
            OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\nto access this feature!");
        }
        else
        {
            view = (HighStakesPostcardView)WindowController.InstantiateWindowController(HighStakesPostcardView.HighStakesPostcardViewPrefab, -1, WindowView.WindowTheme.Unset);
            view.Setup(m_stageData);
            // Setup runs again on close because the dialog may have merged pieces or finished
            // puzzles.
            view.SetOnHidden(DialogClosed);
            view.Show();
        }
    }

    private void DialogClosed()
    {
        if (m_cardPanel != null)
        {
            m_cardPanel.OnPuzzlePiecesChanged();
        }

        Setup(m_stageData, m_cardPanel);
    }

    public void LockPanel(string unlockLevel)
    {
        m_LockPanel.SetActive(true);

        m_LockPanelRequiredLevel.SetText(unlockLevel);
    }

    public void UpdatePuzzleCompletionCount(int completedPuzzles, int totalPuzzles)
    {
        if (m_StarCount != null)
        {
            m_StarCount.SetText(string.Format("{0}/{1}",
            completedPuzzles.ToString(),
            totalPuzzles.ToString()));
        }

        // Shows the next puzzle's number, so 2 completed shows "Puzzle 3".
        m_LevelInfo.SetText(string.Format("Puzzle {0}", (completedPuzzles + 1).ToString()));
    }

    // Activated whenever a puzzle piece is unlocked
    public void UpdatePieceCollectionCount(int completedPieces, int totalPieces)
    {
        m_PieceCount.SetText(string.Format("{0}/{1}",
            completedPieces.ToString(),
            totalPieces.ToString()));
        // Float division: a zero totalPieces gives NaN or infinity instead of throwing.
        m_PieceMeter.fillAmount = (float)completedPieces / (float)totalPieces;
        if (m_PostcardView != null)
        {
            m_PostcardView.UpdatePuzzleTextures();
            m_PostcardView.SetPieces(completedPieces);
        }
    }

    // Activated whenever a puzzle is completed
    public void PuzzleComplete(int totalPieces)
    {
        m_PieceCount.SetText("Complete!");
        m_LevelInfo.SetText(string.Format("Complete!"));
        m_PieceMeter.fillAmount = 1f;

        if (m_PostcardView != null)
        {
            m_PostcardView.UpdatePuzzleTextures();
            // Fills the postcard with every piece of the final puzzle.
            m_PostcardView.SetPieces(totalPieces);
        }
    }

}
