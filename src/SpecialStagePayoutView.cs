/*
 * Holds a payout title and label; Setup takes the parent card view and changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using Bingo.ReferenceData;

public class SpecialStagePayoutView : MonoBehaviour 
{
	public Text payoutTitle;
	public Text payoutLabel;

	public void Setup(BaseCardSelectView parentView)
	{
	}	
}
