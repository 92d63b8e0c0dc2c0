using System.Linq;
using BingoPopGame;
using UnityEngine;
using Velrilix.Framework.Casual.Bingo;
using Xunit;
using GameController = BingoPopGame.GameController;

// A bingo round as the game joins it: the card select screen builds BPGameLogicConfig from a stage of
// the shipped reference data, the game scene seeds the random generator, creates
// BingoPopGame.GameController (which runs GameLogicBingo), starts the countdown and steps it each
// frame. Without the scene's view objects the test steps the controller itself.
[Collection("Start")]
public class BingoTests
{
    private const int Seed = 27;

    // Starts the game as the host does until its content is ready, then sets up a one-card round on
    // stage1 (MultiBingo, 5x5) and runs its start countdown until the round is in progress.
    private static GameController StartRound()
    {
        BingoPop game = TestGame.LoadContent();

        // BaseCardSelectView: ResetGameConfig, SetNumberOfCards, SetCardBet, StartGame, FinalizeGameConfiguration.
        BPGameLogicConfig config = TestGame.RoundConfig(game, "stage1", 1);
        config.m_rngFeatureEnabled = game.features.GetValue("new_bingo_rng");

        // GameSceneController.StartGame and SetupNewGame.
        return TestGame.StartRound(config, Seed);
    }

    [Fact]
    public void DaubedLineReportsItsBingo()
    {
        TestGame.WithServer(server =>
        {
            GameController controller = StartRound();
            BPGameData data = controller.GetGameData();
            CardData card = data.m_bingoCards[0];

            // Each frame the player daubs every called number on the card, as a tap on its cell does.
            for (int frame = 0; frame < 10000 && card.GetBingoCount() == 0 && controller.GetState() == BPGameLogic.GameState.InProgress; frame++)
            {
                controller.Update(TestGame.FrameTime);
                TestGame.DaubCalledNumbers(controller, data, card);
            }

            // On this seed the 18th call completes column 3 (all five cells daubed); the player is first to bingo.
            Assert.Equal(18, data.m_calledNumbers.Count);
            Assert.Equal(1, card.GetBingoCount());
            BingoData bingo = card.m_validBingos[0];
            Assert.Equal(Enumerable.Range(0, 5).Select(row => (row, 3)), bingo.m_patternCells.Select(cell => (cell.m_row, cell.m_column)));
            Assert.All(bingo.m_patternCells, cell => Assert.True(card.IsCellDaubed(cell.m_row, cell.m_column)));
            Assert.Equal(1, controller.m_gameSummaryData.GetAllBingos()[0]);
            Assert.Contains(data.m_winners, winner => winner.m_isLocalPlayer && winner.m_rank == 1);
        });
    }

    [Fact]
    public void DaubOnNumberNotCalledIsIgnored()
    {
        TestGame.WithServer(server =>
        {
            GameController controller = StartRound();
            BPGameData data = controller.GetGameData();
            CardData card = data.m_bingoCards[0];
            for (int frame = 0; frame < 300 && data.m_calledNumbers.Count < 3; frame++)
            {
                controller.Update(TestGame.FrameTime);
            }
            Assert.Equal(3, data.m_calledNumbers.Count);

            (int row, int column) cell = Enumerable.Range(0, 25).Select(i => (row: i / 5, column: i % 5))
                .First(c => !card.IsCellDaubed(c.row, c.column) && !data.m_calledNumbers.Contains(card.GetCellNumber(c.row, c.column)));
            controller.OnCellTouched(cell.column, cell.row, 0);

            Assert.False(card.IsCellDaubed(cell.row, cell.column));
            Assert.Equal(1, TestGame.DaubedCount(card));
        });
    }

    [Fact]
    public void MultiBingoCardStartsWithFreeCentre()
    {
        TestGame.WithServer(server =>
        {
            GameController controller = StartRound();
            CardData card = controller.GetGameData().m_bingoCards[0];

            Assert.True(card.IsFreeDaub(2, 2));
            Assert.True(card.IsCellDaubed(2, 2));
            Assert.Equal(1, TestGame.DaubedCount(card));
        });
    }
}
