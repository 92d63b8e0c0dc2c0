using System;
using System.Collections.Generic;
using BingoPopGame;
using UnityEngine;

public class RiggedGameData
{
	public int gameNumber;					// When should this mode be active.
	public int numberOfBingos;              // How many total bingos should we include (as evenly as possible spread through numbers called)
	public float probability;               // The probability that this mode is active (a random number less than or equal will trigger this mode if it is the current mode)
	
	public bool ShouldRigNumbers()
	{
		// A probability of 1 always rigs; Random.value can also return 0, so a probability of 0
		// still rigs on rare rolls.
		return UnityEngine.Random.value <= probability;
	}
	
	/// <summary>
	/// Builds a full call order of every ball number: the chosen lines' numbers mixed into the
	/// first numCalls balls, then the rest.
	/// </summary>
	public List<BingoPopGame.BallData> GetRiggedBingoNumbers(List<BingoPopGame.CardData> cards, int numCalls)
	{
		//Pick a card to use as a basis - it will not be guaranteed on this card, but at least once
		int useCard = UnityEngine.Random.Range(0, cards.Count);
		BingoPopGame.CardData card = cards[useCard];
		
		List<int> remainingBallNums = new List<int>();
		for (int i = 1; i < BingoPopGame.GameData.MaxBallCallCount + 1; i++)
		{
			remainingBallNums.Add(i);
		}
		
		// The column count is used as the third BallData argument for every ball.
		int ballCallDataIndex = card.GetColumnCount();
		List<BingoPopGame.BallData> bingoPopNumbers = GetWinningNumbers(ref remainingBallNums, card, numCalls);		//Get the guaranteed numbers
		
		ArrayHelper.Shuffle<int>(ref remainingBallNums);
		
		//Fill the balls in that we missed on the guaranteed BINGO - which need to fall within the confines of the game
		int numToFill = numCalls - bingoPopNumbers.Count;
		for (int i = 0; i < numToFill && remainingBallNums.Count > 0; i++)
		{
			int index = remainingBallNums.Count - 1;
			bingoPopNumbers.Add(new BingoPopGame.BallData(remainingBallNums[index], -1, ballCallDataIndex));
			remainingBallNums.RemoveAt(index);
		}
		// Only the first numCalls balls are shuffled together, so the winning numbers stay inside
		// the called part of the game.
		ArrayHelper.Shuffle<BingoPopGame.BallData>(ref bingoPopNumbers);
		
		//Now fill in the numbers that may not be covered - these are generally the ones at the end of a game
		for (int i = 0; i < remainingBallNums.Count; i++)
		{
			bingoPopNumbers.Add(new BingoPopGame.BallData(remainingBallNums[i], -1, ballCallDataIndex));
		}
		
		//Fix the indices - they are zero based
		for (int i = 0; i < bingoPopNumbers.Count; i++)
		{
			bingoPopNumbers[i].m_callIndex = i;
		}
		
		return bingoPopNumbers;
	}
	
	//Take the winning card and remove all numbers possible on that card from the list of numbers available to generate out - fill the list up to the sizding
	private List<BingoPopGame.BallData> GetWinningNumbers(ref List<int> remainingBallNums, BingoPopGame.CardData card, int numCalls)
	{
		int ballCallDataIndex = card.GetColumnCount();
		
		int numBingoTypes = card.GetRowCount() + ballCallDataIndex;		// the number of lines on the card for bingo - columns + rows
		// Assumes numberOfBingos does not exceed rows plus columns, or orderedBingoRolls[i] goes
		// out of range.
		int[] orderedBingoRolls = ArrayHelper.RandomRange(0, numBingoTypes);
		List<BingoPopGame.BallData> bingoPopNumbers = new List<BingoPopGame.BallData>();
		
		for (int i = 0; i < numberOfBingos; i++)	//the number of bingos to include
		{
			int[] cellNumbersFromCard = GetCellNumbersFromCard(card, orderedBingoRolls[i]);		// sets all numbers from the card - may not all be set on the basis of a winning card
			
			for (int j = 0; j < cellNumbersFromCard.Length; j++)
			{
				// only use the first covering list
				if (remainingBallNums.Contains(cellNumbersFromCard[j]))
				{
					bingoPopNumbers.Add(new BingoPopGame.BallData(cellNumbersFromCard[j], -1, ballCallDataIndex));
					remainingBallNums.Remove(cellNumbersFromCard[j]);
				}
				
				if (bingoPopNumbers.Count >= numCalls)
				{
					break;
				}
			}
			
			if (bingoPopNumbers.Count >= numCalls)
			{
				break;
			}
		}
		
		return bingoPopNumbers;
	}
	
	//return the cells from a card relative to a bingo pattern index (see GetWinningNumbers for the ordering - columns + rows)
	private int[] GetCellNumbersFromCard(BingoPopGame.CardData card, int randomRoll)
	{
		// odd numbers == row, even numbers == column
		if (randomRoll % 2 == 0) 
		{
			int columnIndex = randomRoll / 2;
			int[] bingoCount_0 = new int[card.GetColumnCount()];
			for (int i = 0; i < card.GetColumnCount(); i++) {
				bingoCount_0[i] = card.GetCellNumber(columnIndex, i);
			}
			return bingoCount_0;
		} 
		else 
		{
			int rowIndex = (randomRoll - 1) / 2;
			int[] bingoCount_1 = new int[card.GetRowCount()];
			for (int i = 0; i < card.GetRowCount(); i++) {
				bingoCount_1[i] = card.GetCellNumber(i, rowIndex);
			}
			return bingoCount_1;
		}
	}
}
