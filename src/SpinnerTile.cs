/*
 * Displays one spinner prize tile: it keeps the prize reference and amount that the view
 * controller uses to match the tile to a reward, shows a label, loads the icon asynchronously and
 * sets the background colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpinnerTile : MonoBehaviour
{
	public Image background;
	public Image icon;
	public BPText amountText;

	public string PrizeRef { get; private set; }
	public int Amount { get; private set; }

	public void Setup(string prizeRef, int amount, string spritePath, Color backgroundColour)
	{
		PrizeRef = prizeRef;
		Amount = amount;

		// Prize refs containing "dauber" show a fixed text key instead of the amount.
		if (PrizeRef.Contains("dauber"))
		{
			amountText.SetText("BP#DAUBER", true);
		}
		else
		{
			var amountString = amount.ToString();
			// For example, 25000 shows as "25k" and 12500 as "12.5k"; amounts below 10000 show in
			// full.
			if (amount >= 10000) { amountString = (amount / 1000f) + "k"; }
			amountText.SetText(amountString, false);
		}

		if (!string.IsNullOrEmpty(spritePath))
		{
			BingoPop.Get().Resources.LoadSprite(spritePath, (success, sprite) =>
			{
				if (success && sprite != null && icon != null)
				{
					icon.sprite = sprite;
				}
			});
		}

		SetColour(backgroundColour);
	}

	public void SetColour(Color colour)
	{
		background.color = colour;
	}
}
