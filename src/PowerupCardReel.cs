/*
 * Shows a single reel's powerup card. InitializeWithPowerup stores the data and hides every
 * highlight. SetupCard loads the icon, the localized name and the rarity background, and records
 * which highlights apply. ShowBurst and HideBurst then toggle the burst and badges from those
 * flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerupCardReel : MonoBehaviour {
	public Sprite blueBackground;
	public Sprite goldBackground;
	public Image backgroundImage;

	public Image powerupImage;
	public Text powerupName;

	public BingoPopGame.BPPowerupData powerupData;

	public GameObject StarBurst;
	public GameObject EpicBadge;
	public GameObject RareBadge;

	private bool useBurst;
	private bool showRare;
	private bool showEpic;

	public void InitializeWithPowerup(BingoPopGame.BPPowerupData selectedPowerUp) {
		this.powerupData = selectedPowerUp;

		// Only the burst flag is reset here. The rare and epic flags keep their old values until
		// SetupCard runs, so ShowBurst should follow SetupCard.
		this.useBurst = false;

		this.StarBurst.SetActive (false);
		this.EpicBadge.SetActive (false);
		this.RareBadge.SetActive (false);
	}

	public void SetupCard() {
		if (this.powerupData == null) {
			return;
		}
		string iconSpriteName = this.powerupData.m_imagePath;
		// The icon loads through a callback, so the image changes after this method returns.
		BingoPop.Get().Resources.LoadSprite( iconSpriteName, PowerupSpriteLoaded );

		// Strips "Bonus " from the translated name, so "Bonus Extra Daub" displays as "Extra
		// Daub". The untranslated name is passed as the fallback.
		this.powerupName.text = BingoPop.Get ().m_localization.TranslateString(this.powerupData.m_niceName, this.powerupData.m_niceName).Replace ("Bonus ", string.Empty);

		// These rarity groups match PowerCardsView's list sorting: four epic keys get gold with
		// the burst and epic badge, extra_daub gets gold with the rare badge, and every other key
		// gets blue.
		switch (this.powerupData.m_powerupItemName) {
			case "instant_bingo":
			case "double_daub":
			case "triple_daub":
			case "quadruple_daub":
				this.backgroundImage.sprite = this.goldBackground;
				this.useBurst = true;
				this.showEpic = true;
				this.showRare = false;
				break;
			case "extra_daub":
				this.backgroundImage.sprite = this.goldBackground;
				this.useBurst = false;
				this.showEpic = false;
				this.showRare = true;
				break;
			default:
				this.backgroundImage.sprite = this.blueBackground;
				this.useBurst = false;
				this.showRare = false;
				this.showEpic = false;
				break;
		}
	}

	public void ShowBurst() {
		this.StarBurst.SetActive (this.useBurst);
		this.EpicBadge.SetActive (this.showEpic);
		this.RareBadge.SetActive (this.showRare);
	}

	public void HideBurst() {
		this.StarBurst.SetActive (false);
		this.EpicBadge.SetActive (false);
		this.RareBadge.SetActive (false);
	}

	/// <summary>
	/// If the load fails, the previous sprite is left in place.
	/// </summary>
	private void PowerupSpriteLoaded(bool success, Sprite sprite) {
		if( success ) {
			this.powerupImage.sprite = sprite;
		}
	}


}
