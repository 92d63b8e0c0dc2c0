using System.Collections.Generic;
using BingoPopGame;
using UnityEngine;
using Velrilix.Framework.Casual.Bingo;
using Xunit;

// Job 14, scratchers: the round the scratcher scene sets up (ScratcherSceneController.SetupNewGame) on the
// stage the scratcher button snaps to, run by ScratcherController / GameLogicScratchers as the scratched
// tiles feed it numbers. The card view (ScratchCard, Scratchable) and the prize screen are prefabs.
[Collection("Start")]
public class ScratcherTests
{
    // The scene's stage set-up (LoadStageConfigurationData: reward tiles, bet interval) on the round's config.
    private class SceneSetup : ScratcherSceneController
    {
        public void Load(BPGameLogicConfig config)
        {
            m_gameConfig = config;
            LoadStageConfigurationData();
        }
    }

    // BDScratcherButton.OnClick's stage snap, then SetupNewGame's config and controller, started as the
    // view's OnGameCreated starts it.
    private static ScratcherController NewRound(BingoPop game)
    {
        game.lobbyController.SnapToStage("scratcher_stage1");
        BPGameLogicConfig config = game.m_CurrentGameConfig = new BPGameLogicConfig(game.lobbyController.currentStage);
        config.m_userID = game.userController.UserID;
        GameObject sceneObject = new GameObject("ScratcherGameScene");
        sceneObject.SetActive(false);
        sceneObject.AddComponent<SceneSetup>().Load(config);
        config.SetNumberOfCards(1);
        config.SetAutoDaub(true);
        ScratcherController controller = new ScratcherController(new BPGameSummaryData(config));
        controller.NewGame(config);
        controller.StartGame();
        return controller;
    }

    private static BPGameLogic Logic(ScratcherController controller)
    {
        return (BPGameLogic)typeof(ScratcherController).GetField("m_activeLogic", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(controller);
    }

    // A tile scratched: its number goes to the round, which calls it on the next update.
    private static void Scratch(ScratcherController controller, int number)
    {
        controller.ScratchNumber(number);
        controller.Update(1f / 30f);
    }

    private static List<int> CardNumbers(CardData card)
    {
        List<int> numbers = new List<int>();
        foreach (List<CardCellData> column in card.m_cells)
        {
            foreach (CardCellData cell in column)
            {
                numbers.Add(cell.m_callNumber);
            }
        }
        return numbers;
    }

    // The lobby's scratcher button is shown (feature enable_scratchers), and a new player holds the
    // scratchers a card is scratched with.
    [Fact]
    public void ScratcherButtonIsShownToANewPlayerWithScratchers()
    {
        TestGame.WithGame(game =>
        {
            GameObject button = new GameObject("ScratcherButton");
            button.AddComponent<BDScratcherButton>();

            Assert.True(button.activeSelf);
            Assert.True(ScratcherController.HasScratchCards());
        });
    }

    // Job 14: every number of the card scratched, the auto-daubed card fills its four bingos and the
    // round is over.
    [Fact]
    public void ScratchingTheCardsNumbersDaubsThemUpToFourBingos()
    {
        TestGame.WithGame(game =>
        {
            ScratcherController controller = NewRound(game);
            BPGameLogic logic = Logic(controller);
            CardData card = logic.GetCards()[0];

            foreach (int number in CardNumbers(card))
            {
                Assert.True(controller.IsGoodDaub(number));
                Scratch(controller, number);
            }

            Assert.Equal(4, card.GetBingoCount());
            Assert.Equal(BPGameLogic.GameState.RoundOver, logic.GetGameState());
            Assert.Equal(4, controller.m_gameSummaryData.GetAllBingos()[0]);
        });
    }

    // Numbers off the card are called but daub nothing; the round ends at its 37th number.
    [Fact]
    public void RoundEndsAfterThirtySevenNumbersOffTheCard()
    {
        TestGame.WithGame(game =>
        {
            ScratcherController controller = NewRound(game);
            BPGameLogic logic = Logic(controller);
            CardData card = logic.GetCards()[0];
            List<int> onCard = CardNumbers(card);
            int scratched = 0;

            for (int number = 1; number <= 75 && scratched < 37; number++)
            {
                if (!onCard.Contains(number))
                {
                    Assert.False(controller.IsGoodDaub(number));
                    Assert.Equal(BPGameLogic.GameState.InProgress, logic.GetGameState());
                    Scratch(controller, number);
                    scratched++;
                }
            }

            Assert.Equal(37, logic.GetGameData().m_calledNumbers.Count);
            Assert.Equal(BPGameLogic.GameState.RoundOver, logic.GetGameState());
            Assert.Equal(0, card.GetBingoCount());
            Assert.DoesNotContain(card.m_cells, column => column.Exists(cell => cell.m_cellState != CardCellData.CellState.Blank));
        });
    }

    // A double-daub power-up tile scratches two undaubed numbers of the card; a tile with no power-up
    // shows a bad daub.
    [Fact]
    public void DoubleDaubPowerupDaubsTwoCardCells()
    {
        TestGame.WithGame(game =>
        {
            ScratcherController controller = NewRound(game);
            CardData card = Logic(controller).GetCards()[0];

            Assert.True(controller.OnPowerupScratched(ScratcherController.PowerupType.DoubleDaub));
            controller.Update(1f / 30f);
            Assert.False(controller.OnPowerupScratched(ScratcherController.PowerupType.None));

            int daubed = 0;
            foreach (List<CardCellData> column in card.m_cells)
            {
                daubed += column.FindAll(cell => cell.m_cellState == CardCellData.CellState.Daubbed).Count;
            }
            Assert.Equal(2, daubed);
        });
    }
}
