using System;
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using Velrilix.Library.ReferenceData;
using Velrilix.Framework.Casual.Bingo;

namespace Bingo.ReferenceData
{
  /// <summary>
  /// Reference data wrapper for accessing rigged game data configured on our CMS. 
  /// </summary>
  public class RiggedGames : DepotController<BPDataStoreController>
  {
    public RiggedGames(BPDataStoreController controller) : base(controller) { }

    DepotEntity<RDRiggedGame> m_RiggedGames
    {
      get { return m_dataStoreController.Data.M25_RiggedGames; }
    }


    /// <summary>
    /// Convenience method to decide whether or not we should rig the numbers for 
    /// the current game.
    /// </summary>
    /// <param name="riggedGame"> RDRiggedGame </param>
    public bool ShouldRigNumbers(RDRiggedGame riggedGame)
    {
      // A probability of 1 always rigs. A probability of 0 still rigs when Random.value returns
      // exactly 0.
      return UnityEngine.Random.value <= riggedGame.probability;
    }


    public RDRiggedGame CheckForRiggedGame()
    {
      // The number of games played so far plus one selects the entry for the game about to start.
      int numberOfGamesOfPlayer = BingoPop.Get().Inventory.QuantityOfItem("played_game");
      int gameNumberPlayerPlaysNext = numberOfGamesOfPlayer + 1;

      foreach (RDRiggedGame data in m_RiggedGames.GetDocuments())
      {
        if (data.gameNumber == gameNumberPlayerPlaysNext)
        {
          return data;
        }
      }
      return null;
    }


    /// <summary>
    /// Creates a List of ball data, that will win the numbers for the current game
    /// in a random order.
    /// </summary>
    /// <param name="riggedGame"> RDRiggedGame as the point of configuration </param>
    /// <param name="cards">Cards of player</param>
    /// <param name="numCalls"> The lenght of numbers needed </param>
    public List<BallData> GetRiggedBingoNumbers(RDRiggedGame riggedGame, List<CardData> cards, int numCalls)
    {
      // Only one randomly chosen card receives the winning lines.
      int randIndex = UnityEngine.Random.Range(0, cards.Count);
      CardData card = cards[randIndex];

      List<int> remainingBallNums = new List<int>();
      for (int i = 1; i < GameData.MaxBallCallCount + 1; i++) // add every possible num to list
      {
        remainingBallNums.Add(i);
      }
      int numColumns = card.GetColumnCount();

      List<BallData> ret = GetWinningNumbers(riggedGame, ref remainingBallNums, card, numCalls);

      // Filler balls are taken from the end of the shuffled pool and removed, so no number
      // repeats.
      ArrayHelper.Shuffle(ref remainingBallNums);
      int fillCount = numCalls - ret.Count;
      for (int i = 0; i < fillCount; i++)
      {
        int index = remainingBallNums.Count - 1;
        BallData data = new BallData(remainingBallNums[index], -1, numColumns);
        ret.Add(data);
        remainingBallNums.RemoveAt(index);
      }

      // Winning and filler balls are mixed within the first numCalls. The unused numbers follow in
      // shuffled order.
      ArrayHelper.Shuffle(ref ret);

      for (int i = 0; i < remainingBallNums.Count; i++)
      {
        ret.Add(new BallData(remainingBallNums[i], -1, numColumns));
      }

      for (int i = 0; i < ret.Count; i++)
      {
        // Call indices follow the final list order.
        ret[i].m_callIndex = i;
      }

      return ret;
    }

    private List<BallData> GetWinningNumbers(RDRiggedGame riggedGame, ref List<int> remainingBallNums, CardData card, int numCalls)
    {
      int numColumns = card.GetColumnCount();
      int numRows = card.GetRowCount();
      int numColsAndRows = numRows + numColumns;

      // Each index is one line: even values are rows and odd values are columns. numberOfBingos
      // must not exceed rows plus columns.
      int[] numbers = ArrayHelper.RandomRange(0, numColsAndRows);
      List<BallData> ballDatas = new List<BallData>();
      for (int i = 0; i < riggedGame.numberOfBingos; i++)
      {
        int[] cellNumbers = GetCellNumbersFromCard(card, numbers[i]);
        for (int j = 0; j < cellNumbers.Length; j++)
        {
          // Numbers shared by crossing lines or already used are skipped, so a line may add fewer
          // balls than its length.
          if (remainingBallNums.Contains(cellNumbers[j]))
          {
            ballDatas.Add(new BallData(cellNumbers[j], -1, numColumns));
            remainingBallNums.Remove(cellNumbers[j]);
          }

          // Stops once numCalls balls are chosen, even partway through a line.
          if (ballDatas.Count >= numCalls)
          {
            break;
          }
        }

        if (ballDatas.Count >= numCalls)
        {
          break;
        }
      }
      return ballDatas;
    }

    private int[] GetCellNumbersFromCard(CardData card, int randomRoll)
    {
      // Example: roll 4 is row 2 and roll 5 is column 2.
      if (randomRoll % 2 == 0) // row
      {
        int row = randomRoll / 2;
        int[] arr = new int[card.GetColumnCount()];
        for (int i = 0; i < card.GetColumnCount(); i++)
        {
          arr[i] = card.GetCellNumber(row, i);
        }
        return arr;
      }
      else // column
      {
        int column = (randomRoll - 1) / 2;
        int[] arr = new int[card.GetRowCount()];
        for (int i = 0; i < card.GetRowCount(); i++)
        {
          arr[i] = card.GetCellNumber(i, column);
        }
        return arr;
      }
    }
  }
}
