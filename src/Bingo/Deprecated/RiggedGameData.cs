using System;
using System.Collections.Generic;

using BingoPopGame;
using Velrilix.Framework.Casual.Bingo;
namespace Bingo.Deprecated
{
    /// <summary>
    /// Server setting for rigging a game: with the given probability, one card gets numberOfBingos
    /// lines inside the first numCalls balls.
    /// </summary>
    public class RiggedGameData
    {
        public RiggedGameData()
        {
        }

        public int gameNumber;
        public float probability;
        public int numberOfBingos;

        /// <summary>
        /// Determine if we should rig the number sequence for this game.
        /// </summary>
        public bool ShouldRigNumbers()
        {
            return UnityEngine.Random.value <= this.probability;
        }

        /// <summary>
        /// Generate a ball call sequence rigged so one card gets a set number of bingos.
        /// </summary>
        public List<BallData> GetRiggedBingoNumbers(List<CardData> cards, int numCalls)
        {
            // We want to rig this game to get a certain amount of bingos.  
            // We'll start by randomly picking a card and then getting all of its individual numbers.
            int cardIndex = UnityEngine.Random.Range(0, cards.Count);
            CardData card = cards[cardIndex];

            // Setup a number queue to track what numbers we have left over.
            List<int> remainingBallNums = new List<int>();
            for (int iter = 1; iter < GameData.MaxBallCallCount + 1; ++iter)
            {
                remainingBallNums.Add(iter);
            }

            int columnCount = card.GetColumnCount();

            // Dump the winning numbers first.
            List<BallData> ballNumList = this.GetWinningNumbers(ref remainingBallNums, card, numCalls);

            // Shuffle the remaining numbers.
            ArrayHelper.Shuffle(ref remainingBallNums);

            // Fill in random usable numbers from the remaining number list.
            int fillCount = numCalls - ballNumList.Count;
            for (int iter = 0; iter < fillCount; ++iter)
            {
                // Takes from the end after the shuffle, which acts as a random draw without reuse.
                int findex = remainingBallNums.Count - 1;

                ballNumList.Add(new BallData(remainingBallNums[findex], -1, columnCount));
                remainingBallNums.RemoveAt(findex);
            }

            // Mix up the rigged list we have.
            ArrayHelper.Shuffle(ref ballNumList);

            // Add the rest in after shuffling.
            for (int iter = 0; iter < remainingBallNums.Count; ++iter)
            {
                ballNumList.Add(new BallData(remainingBallNums[iter], -1, columnCount));
            }

            // Make sure numbers are stored correctly.
            for (int iter = 0; iter < ballNumList.Count; ++iter)
            {
                ballNumList[iter].m_callIndex = iter;
            }

            return ballNumList;
        }

        /// <summary>
        /// Return a list of winning ball numbers matching the winning card.
        /// </summary>
        /// <param name="remainingBallNums">A List of Remaining bal number - NOTE: THIS IS MODIFIED BY REFERNCE.</param>
        /// <param name="card">The winning card.</param>
        /// <returns>A list of the winning numbers.</returns>
        private List<BallData> GetWinningNumbers(ref List<int> remainingBallNums, CardData card, int numCalls)
        {
            int numCols = card.GetColumnCount();
            // Each row and each column is one bingo line; numberOfBingos must not exceed this
            // count or winner is indexed past its end.
            int totalBingoTypes = card.GetRowCount() + numCols;

            // get the winning bingos randomly.
            int[] winner = ArrayHelper.RandomRange(0, totalBingoTypes);

            // Comb the winning card for the start of the last ball list.
            List<BallData> ballList = new List<BallData>();
            for (int iter = 0; iter < this.numberOfBingos; ++iter)
            {
                int[] numSet = this.GetCellNumbersFromCard(card, winner[iter]);

                for (int numIter = 0; numIter < numSet.Length; ++numIter)
                {
                    // Numbers shared by two lines are added once; the list is cut at numCalls, so
                    // too few calls can leave a line unfinished.
                    if (remainingBallNums.Contains(numSet[numIter]))
                    {
                        ballList.Add(new BallData(numSet[numIter], -1, numCols));
                        remainingBallNums.Remove(numSet[numIter]);
                    }
                    if (ballList.Count >= numCalls)
                    {
                        break;
                    }
                }

                if (ballList.Count >= numCalls)
                {
                    break;
                }
            }
            return ballList;
        }

        private int[] GetCellNumbersFromCard(CardData card, int randomRoll)
        {
            // Even rolls pick row roll/2, odd rolls pick column (roll-1)/2, e.g. 5 is column 2.
            if (randomRoll % 2 == 0)
            {
                int index = randomRoll / 2;
                int[] listings = new int[card.GetColumnCount()];
                for (int iter = 0; iter < card.GetColumnCount(); ++iter)
                {
                    listings[iter] = card.GetCellNumber(index, iter);
                }
                return listings;
            }

            int cindex = (randomRoll - 1) / 2;
            int[] rlistings = new int[card.GetRowCount()];

            for (int iter = 0; iter < card.GetRowCount(); ++iter)
            {
                rlistings[iter] = card.GetCellNumber(iter, cindex);
            }

            return rlistings;
        }
    }
}
