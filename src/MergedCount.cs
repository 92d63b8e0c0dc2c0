/*
 * Shows the active merged postcard piece count over the current postcard's piece total. It
 * re-reads inventory every half second and whenever QuantityChanged is invoked. When the count
 * rises, a repeating timer steps the shown number up by one until it meets the new value. Once all
 * puzzles are complete, the label's object is hidden instead.
 */
using UnityEngine;

public class MergedCount : MonoBehaviour
{

	/* Public Variables */
	public GameObject PiecesRemainingGameObject;

    public string format = "{0}/{1}";

	/* Private Variables */
	private const int UnsetQuantity = -999;

	/// <summary>
	/// UnsetQuantity marks that nothing has been read yet, so the first read sets the value without
	/// counting up.
	/// </summary>
	private int quantity = UnsetQuantity;
	private Stage stage = null;
	private float timeSinceUpdate = 0f;
	private int temporaryOffset = 0;
	private BPTimer timer = null;

	void Start()
	{
		UpdateStageKey(BingoPop.Get().lobbyController.currentStage);
	}

	void UpdateStageKey(Stage stageKey)
	{
		stage = stageKey;
		UpdateValues();
	}

	void Update()
	{
		timeSinceUpdate += Time.deltaTime;
		if (timeSinceUpdate > 0.5f)
			UpdateValues();
	}

	void UpdateValues()
	{
		timeSinceUpdate = 0f;

		int newQuantity = BingoPop.Get().Inventory.ActiveMergedPostcardPieces(stage);

		// If we have a timer running and our quantity updated, kill the timer
		if (newQuantity != quantity && timer != null)
		{
			timer.Cancel();
			timer = null;
		}

		// Our quantity increased, yay!
		if (newQuantity > quantity && quantity != UnsetQuantity)
		{
			// Example: going from 4 to 7 gives an offset of 3 and a step of 0.55 / 3 ≈ 0.18. The
			// label shows 4, then 5, 6 and 7, and the timer cancels itself at 0.
			temporaryOffset = (newQuantity - quantity);

			quantity = newQuantity;
			float step = 0.55f/temporaryOffset;

			timer = BPTimerController.ScheduleTimer(0f, () =>
			{
				if (temporaryOffset > 0)
				{
					temporaryOffset--;
					UpdateText();

					if(temporaryOffset == 0)
					{
						timer.Cancel();
						timer = null;
					}
				}
			}, step, "_timer");
		}
		else if (newQuantity != quantity)
		{
			temporaryOffset = 0;
			quantity = newQuantity;
		}
		UpdateText();
	}

	void UpdateText()
	{
		int completed = BingoPop.Get().Inventory.QuantityOfItem(stage.CompletedPuzzleName());
		if (completed < stage.GetTotalPuzzleCount())
		{
			GetComponent<BPText>().SetText(string.Format(format, quantity - temporaryOffset, stage.CurrentPostcardPieceCount()), false, false);
		}
		else
		{
			PiecesRemainingGameObject.SetActive(false);
		}
	}

	public void QuantityChanged(object sender, object key, int quantity, int oldQuantity)
	{
		UpdateValues();
	}
}
