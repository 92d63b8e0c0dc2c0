/*
 * Draws the farm's progress bar as a row of checkpoint lines, one per reward on the current
 * mountain, and fills them from the collection event's progress quantity. RefreshProgressLine
 * rebuilds the lines only when the current mountain changes and then refills them. Once the
 * collection is complete, it swaps the bar for a completion box. Setup resets the tracked mountain
 * to -1 so that the first refresh always builds the lines.
 */
using System.Collections.Generic;
using Bingo.ReferenceData;
using UnityEngine;


public class FarmProgressionView : MonoBehaviour
{
	FarmCollectionEvent m_CollectionData;
	int m_currentMountain;
	public GameObject m_CompletionTextBox;

	public GameObject m_farmProgressBar;
	public GameObject m_farmProgressLinePrefab;


	private List<ProgressLineView> m_progressLines = new List<ProgressLineView>();

	public void Setup( FarmCollectionEvent collectionData )
	{
		m_CollectionData = collectionData;
		m_currentMountain = -1;

		RefreshProgressLine( false );
	}

	public void RefreshProgressLine( bool animated )
	{
		var newMountainTier = m_CollectionData.GetCurrentMountainTier();

		// A rebuild happens only on a mountain change; otherwise the existing lines are just
		// refilled.
		if(newMountainTier.mountain != m_currentMountain)
		{
			m_currentMountain = newMountainTier.mountain;
			RefreshCheckPoints();
		}

		FillProgressLines( animated );

		if ( m_CollectionData.IsCollectionComplete() )
		{
			SetEventComplete();
		}
	}

	private void RefreshCheckPoints()
	{
		List<FarmCollectionReward> farmProgressRewards = m_CollectionData.GetMountainRewards();

		// clear all children from the progress bar
		foreach ( Transform child in m_farmProgressBar.transform )
		{
			Destroy( child.gameObject );
		}
		// The list is emptied together with the children, so its indices keep matching the rewards
		// from GetMountainRewards.
		m_progressLines.Clear();

		for ( int i = 0; i < farmProgressRewards.Count; i++ )
		{
			GameObject lineGO = (GameObject)Instantiate( m_farmProgressLinePrefab );
			ProgressLineView lineView = lineGO.GetComponent<ProgressLineView>();
			// Every line except the one for the last reward shows a banner.
			bool showBanner = i < farmProgressRewards.Count - 1;

			lineView.Setup( m_CollectionData.GetRewardImagePath( farmProgressRewards[i] ), showBanner );
			lineView.transform.SetParent( m_farmProgressBar.transform, false );
			// Each new line becomes the first child, so the lines appear in reverse reward order
			// on screen while the list keeps reward order.
			lineView.transform.SetAsFirstSibling();

			m_progressLines.Add( lineView );
		}
	}

	private void FillProgressLines( bool animated )
	{
		List<FarmCollectionReward> farmProgressRewards = m_CollectionData.GetMountainRewards();

		// The baseline starts at the previous mountain's cost, so the first segment measures
		// progress from where that mountain ended.
		int lastMountainCost = 0;
		if(m_currentMountain>0)
		{
			lastMountainCost = m_CollectionData.GetMountainCost(m_currentMountain-1);
		}
		int progressQuantity = m_CollectionData.GetProgressQuantity();
		for ( int i = 0; i < farmProgressRewards.Count; i++ )
		{
			int scaledCost = farmProgressRewards[i].GetScaledAmountRequired( m_CollectionData );
			if ( progressQuantity >= scaledCost )
			{
				m_progressLines[i].SetProgress( 1, animated );
				// Each completed segment moves the baseline up to its own cost, ready for the next
				// segment.
				lastMountainCost = scaledCost;
			}
			else
			{
				// With a baseline of 100, a cost of 300 and a progress of 150, the fill is 50/200
				// = 0.25; the clamp turns any negative fraction into 0.
				float progress = Mathf.Clamp((progressQuantity-(float)lastMountainCost) / (float)(scaledCost-(float)(lastMountainCost)), 0, float.MaxValue);
				m_progressLines[i].SetProgress( progress, true );
				// The first unfinished segment stops the loop, so later lines keep whatever fill
				// they had.
				break;
			}
		}
	}

	private void SetEventComplete()
	{
		m_CompletionTextBox.SetActive( true );
		m_farmProgressBar.gameObject.SetActive( false );
	}
}
