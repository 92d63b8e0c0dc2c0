using System;
using UnityEngine;
using Velrilix.Framework.Casual;

[Obsolete]
public class PostcardMeterView : ProgressMeterView
{
	//obsolete class
	public void UpdatePostcardMeter(Stage stageData)
	{	
		// Let's fetch some key information:
		// # of merged puzzle pieces we have for this particular puzzle
		// # of puzzles we've completed
		string mergedPuzzleKey = stageData.MergedPuzzleName();
		string completedPuzzleKey = stageData.CompletedPuzzleName();
		
		// Read as double, so the equality test and subtraction below work on doubles.
		double mergedPuzzleQuantity = BingoPop.Get().Inventory.QuantityOfItem(mergedPuzzleKey);
		double completedPuzzleQuantity = BingoPop.Get().Inventory.QuantityOfItem(completedPuzzleKey);
		
		// # of puzzle pieces needed for the next puzzle to be completed
		int requiredPieceCount = stageData.CurrentPostcardPieceCount();
		
		float progress;
		
		// If you need no pieces for the current tier, that means your progress is 0 -- avoid a divide by 0
		if (requiredPieceCount == 0)
			progress = 0f;
		// Unless you've not completed any puzzles
		else if (completedPuzzleQuantity == 0)
			progress = Mathf.Clamp01((float)mergedPuzzleQuantity / requiredPieceCount);
		// If you've completed all the puzzles -- the meter's progress is 100
		else if (completedPuzzleQuantity >= stageData.GetTotalPuzzleCount())
		{
			progress = 1f;
		}
		else
		{
			// Seek backwards through puzzle completions to get the necessary piece count for the LAST completed puzzle
			// since the number of pieces we have shouldn't go down, even though we DID get some completions along the way
			int previousPuzzlePieceCount = stageData.GetTotalPieceCountForPuzzle((int)completedPuzzleQuantity);
			double previousQuantityPieces = mergedPuzzleQuantity - previousPuzzlePieceCount;
			progress = Mathf.Clamp01((float)previousQuantityPieces / requiredPieceCount);
		}
		
		UpdateProgress(progress);
	}
}
