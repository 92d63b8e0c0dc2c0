/*
 * Alternates a stage view between its regular and deluxe postcards. Setup syncs the on/off icons
 * and the deluxe star counter. Update then fills or drains a radial image over five seconds and
 * flips the postcards when the image is done. Setup must run first, because Update reads the
 * stored stage view every frame.
 */
using UnityEngine;

public class DeluxeStageViewVisuals : MonoBehaviour {
	
	public UnityEngine.UI.Image deluxeFillImage;
	public GameObject iconContainer;
	public UnityEngine.UI.Image iconOff;
	public UnityEngine.UI.Image iconOn;
	
	public GameObject deluxePostcardContainer;
	public PuzzleStarsNumericCounter DeluxePuzzleStarCount;

	private StageView stageView;
	
	private float deluxeFillTime = 0;
	private const float deluxeAnimationTime = 5.0f;

	public void Setup(StageView _stageView) {
		stageView = _stageView;
	
		iconOff.gameObject.SetActive(!stageView.areDeluxePostcardsShowing);
		iconOn.gameObject.SetActive(stageView.areDeluxePostcardsShowing);
		Stage stage = stageView.m_stage;
		if (stage.IsDeluxeToggleAvailable()) {
			Stage dStage = BingoPop.Get().stages.GetStage(stage.deluxeToggleStageRef);

			deluxePostcardContainer.SetActive(false);
			int completed = BingoPop.Get().Inventory.QuantityOfItem(dStage.CompletedPuzzleName());
			// Caps the counter at the total, e.g. 12 completed of 10 shows 10/10.
			if (completed >= dStage.GetTotalPuzzleCount())
				completed = dStage.GetTotalPuzzleCount();
			DeluxePuzzleStarCount.SetStarCount(completed, dStage.GetTotalPuzzleCount());
		}
	}
	
	/// <summary>
	/// Example: at 2.5 s, t is 0.5, so the image is half filled, or half drained if the postcards
	/// are showing. At five seconds the views flip and the icons resync. The next frame resets the
	/// timer and starts the next cycle.
	/// </summary>
	private void Update() {
		if (deluxeFillTime < deluxeAnimationTime) {
			deluxeFillTime += Time.deltaTime;
			
			float t = deluxeFillTime/deluxeAnimationTime;
			
			if (!stageView.areDeluxePostcardsShowing) {
				deluxeFillImage.fillAmount = Mathf.Min(t, 1.0f);
			} else {
				deluxeFillImage.fillAmount = 1.0f - Mathf.Min(t, 1.0f);
 			}
			
			if (t >= 1) {
				stageView.FlipPostcardViews();
				iconOff.gameObject.SetActive(!stageView.areDeluxePostcardsShowing);
				iconOn.gameObject.SetActive(stageView.areDeluxePostcardsShowing);
			}
		} else {
			deluxeFillTime = 0;
		}
	}
}
