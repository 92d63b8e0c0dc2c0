/*
 * Progress meter for a stage's puzzle. Setup stores the stage; UpdatePanel then reads inventory
 * counts to work out pieces collected toward the next puzzle level and fills the bar, optionally
 * animating from its current fill. Once every puzzle is completed, it shows the max-level text and
 * a full bar.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PuzzleMeterPanel : MonoBehaviour
{
	public const string Prefab = "Prefabs/LobbyView/HighStakes/PuzzleView/PuzzleMeterPanel";
	private const string mc_sMaxRewardText = "Max Level";

	public Image m_ProgressBar;
	public BPText m_PuzzleCount;
	public BPText m_panelTitle;
	public float m_AnimationLength;
	public AnimationCurve m_AnimationEase;
	
	private Stage m_stageData;
	private Velrilix.Library.Inventory.InventoryController m_inventoryController;

	public void Setup(Stage stageData, Velrilix.Library.Inventory.InventoryController inventory)
	{
		m_stageData = stageData;
		m_inventoryController = inventory;
	}

	public void UpdatePanel(bool animated)
	{
		string completedPuzzleName = this.m_stageData.CompletedPuzzleName();
		int totalPuzzlesCompleted = BingoPop.Get().Inventory.QuantityOfItem(completedPuzzleName);

		int nextPuzzleLevel = totalPuzzlesCompleted + 1;
		// Counts are relative to the current level. If GetTotalPieceCountForPuzzle gives 30 for 2
		// completed puzzles and 50 for level 3, then 42 merged pieces read "12/20" and fill the
		// bar to 0.6.
		int targetValue = this.m_stageData.GetTotalPieceCountForPuzzle(nextPuzzleLevel) - this.m_stageData.GetTotalPieceCountForPuzzle(totalPuzzlesCompleted);

		string mergedPuzzleName = m_stageData.MergedPuzzleName();
		int currentValue = BingoPop.Get().Inventory.QuantityOfItem(mergedPuzzleName) - this.m_stageData.GetTotalPieceCountForPuzzle(totalPuzzlesCompleted);

		if (totalPuzzlesCompleted >= this.m_stageData.GetTotalPuzzleCount())
		{
			m_PuzzleCount.SetText(mc_sMaxRewardText);

			// The title field is optional; a panel without one skips the title text.
			if (m_panelTitle != null)
			{
				m_panelTitle.SetText("Complete!", true);
			}
		}
		else
		{
			this.SetGoalText(currentValue, targetValue);

			if (m_panelTitle != null)
			{
				m_panelTitle.SetText("Puzzle Level " + nextPuzzleLevel.ToString(), true);
			}
		}

		float meterFillAmount = 0f;

		if( totalPuzzlesCompleted >= m_stageData.GetTotalPuzzleCount() )
		{
			meterFillAmount = 1;
		}
		else
		{
			meterFillAmount = ((float)(currentValue) / (float)(targetValue));
		}
		
		if (animated)
		{
			// The animation starts from the bar's present fill, so repeated updates continue from
			// wherever the last one left off.
			Velrilix.Core.VelrilixSubroutineController.StartCoroutine(this.MeterAnimator(this.m_ProgressBar.fillAmount, meterFillAmount));
		}
		else
		{
			this.m_ProgressBar.fillAmount = meterFillAmount;
		}
	}

	private void SetGoalText(int nCurrentValue, int nTargetValue)
	{
		// Shown as current over target, for example "12/20".
		m_PuzzleCount.SetText(nCurrentValue.ToString() + "/" + nTargetValue.ToString());
	}

	private IEnumerator MeterAnimator(float _meterStart, float _meterFinal)
	{
		float _duration = 0.0f;

		// Steps through the easing curve using frame time. If the panel is destroyed
		// mid-animation, the null check ends the loop instead of writing to the destroyed bar.
		while (_duration < m_AnimationLength)
		{
			if (this != null)
			{
				float lerpval = _duration / m_AnimationLength;
				m_ProgressBar.fillAmount = Mathf.Lerp(_meterStart, _meterFinal, m_AnimationEase.Evaluate(lerpval));

				_duration += Time.deltaTime;

				yield return null;
			}
			else
			{
				// Escape Clause
				_duration = m_AnimationLength;
			}
		}
	}
}
