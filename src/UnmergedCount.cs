/*
 * Shows the current stage's unmerged puzzle piece count in this object's BPText. It polls the
 * inventory about twice a second and rewrites the text only when the count changes.
 */
using UnityEngine;

public class UnmergedCount : MonoBehaviour {
  
	private string itemKey;
	public bool hideTextOnZero;

	private int quantity;
	/// <summary>
	/// Starts high so the first Update polls at once.
	/// </summary>
	private float timeSinceUpdate = 999f;

	// Use this for initialization
	void Start () {
		UpdateItemKey(BingoPop.Get().lobbyController.currentStage);
	}

	public void Update()
	{
		timeSinceUpdate += Time.deltaTime;
		if (timeSinceUpdate > 0.5) 
		{
			CheckValues();
		}
	}

	private void UpdateItemKey(Stage stage)
	{
		itemKey = stage.UnmergedPuzzleName();
		CheckValues();
	}

	private void UpdateText()
	{
		int newQuantity = BingoPop.Get().Inventory.QuantityOfItem(itemKey);
		// Since quantity starts at 0, an initial count of 0 leaves the authored text unchanged.
		if (newQuantity == quantity) 
		{
			return;
		}
		quantity = newQuantity;
		if (hideTextOnZero && quantity == 0)
		{
			this.GetComponent<BPText>().SetText(string.Empty);
		}
		else
		{
			this.GetComponent<BPText>().SetText(quantity.ToString());
		}
	}

	public void CheckValues()
	{
		timeSinceUpdate = 0f;
		UpdateText();
	}
}
