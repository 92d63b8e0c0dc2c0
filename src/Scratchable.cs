/*
 * Drives one scratch tile: it holds the tile's bingo number or powerup, toggles the good and bad
 * daub markers, and checks each frame how much of its foil is gone. Reset must run first, because
 * it supplies the ScratcherController that Update calls back into and it locks the foil. Once more
 * than 70% of the foil pixels count as revealed, the tile reveals itself once and plays a random
 * daub sound. It then either reports its number to the controller or asks the controller to apply
 * its powerup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BingoPopGame;

public class Scratchable : MonoBehaviour
{
	public BPText Number;
	public Animator RevealAnimation;
	public ScratchableImage FoilImage;
	public GameObject goodDaub;
	public GameObject badDaub;
	public GameObject SingleDaubPowerup;
	public GameObject DoubleDaubPowerup;
	public List<AudioSource> DaubSounds;

	public int BingoNumber { get { return number; } }

	ScratcherController.PowerupType powerupType = ScratcherController.PowerupType.None;
	bool hasBeenRevealed = false;
	/// <summary>
	/// -1 marks a tile without a bingo number, and Update treats any negative value as a powerup
	/// tile. SetNumber replaces it.
	/// </summary>
	int number = -1;
	ScratcherController m_gameController = null;

	public void Reset(ScratcherController cntrl)
	{
		m_gameController = cntrl;
		FoilImage.Reset();
		hasBeenRevealed = false;
		goodDaub.SetActive(false);
		badDaub.SetActive(false);
		RevealAnimation.enabled = false;
		powerupType = ScratcherController.PowerupType.None;
		Number.GetTextComponent().color = Color.black;
		Number.GetTextComponent().enabled = true;
		number = -1;
		SetLocked(true);
	}

	public void SetLocked(bool value)
	{
		FoilImage.bIsLocked = value;
	}

	public bool IsRevealed()
	{
		return hasBeenRevealed;
	}

	public bool IsBeingScratched()
	{
		return FoilImage.IsBeingScratched();
	}

	public void SetNumber(int callNumber)
	{
		number = callNumber;
		Number.SetText(number.ToString(), false, false);
		Number.GetTextComponent().enabled = true;
		SetPowerup(ScratcherController.PowerupType.None);
	}

	/// <summary>
	/// DummyNumber is only displayed and never stored, so number is left unchanged. The tile is
	/// handled as a powerup on reveal only while number is still negative, as it is after Reset.
	/// </summary>
	public void SetPowerup(ScratcherController.PowerupType type, int DummyNumber = 0)
	{
		powerupType = type;
		switch (type)
		{
			case ScratcherController.PowerupType.DoubleDaub:
				SingleDaubPowerup.SetActive(false);
				DoubleDaubPowerup.SetActive(true);
				break;
			case ScratcherController.PowerupType.SingleDaub:
				DoubleDaubPowerup.SetActive(false);
				SingleDaubPowerup.SetActive(true);
				break;
			case ScratcherController.PowerupType.None:
			default:
				DoubleDaubPowerup.SetActive(false);
				SingleDaubPowerup.SetActive(false);
				break;
		}
		if (type != ScratcherController.PowerupType.None)
		{
			Number.SetText(DummyNumber.ToString(), false, false);
			Number.GetTextComponent().enabled = true;
		}
	}

	void Start()
	{}

	public void OnNumberCalled(bool bOnCard)
	{
		if (bOnCard)
		{
			goodDaub.SetActive(true);
			Number.GetTextComponent().color = Color.white;
		}
		else
		{
			badDaub.SetActive(true);
		}
		// Powerup tiles hide their text here, since it only ever showed the dummy number.
		if (powerupType != ScratcherController.PowerupType.None)
		{
			Number.GetTextComponent().enabled = false;
		}
	}

	// Scratched events should look at the sound property of the scratchable to determine what sound to play on each scratch of the foil
	void Update()
	{
		if (!hasBeenRevealed)
		{
			float percent = FoilImage.PercentRevealed();
			// PercentRevealed returns a fraction of foil pixels, so 0.7f means more than 70% of
			// them have been cleared.
			if (percent > 0.7f)
			{
				if (!BingoPop.Get().audioManager.CategoryMuted(SoundCategory.SFX))
				{
					// SOUND - Scratch continuous sound effect
					int soundIndex = UnityEngine.Random.Range(0, DaubSounds.Count);
					DaubSounds[soundIndex].gameObject.SetActive(true);
					DaubSounds[soundIndex].Play();
				}
				RevealAnimation.enabled = true;
				// The flag is set before the callbacks below, so the reveal, sound and controller
				// call happen once per Reset. FoilImage.Reveal stamps the brush once more at the
				// tile's position.
				hasBeenRevealed = true;
				FoilImage.Reveal();
				if (number < 0)
				{
					if (m_gameController.OnPowerupScratched(powerupType))
					{
						goodDaub.SetActive(true);
					}
					else
					{
						badDaub.SetActive(true);
					}
					// hide the text since the powerup already shows a fake number
					Number.GetTextComponent().enabled = false;
				}
				else
				{
					m_gameController.ScratchNumber(number);
				}
			}
		}
	}
}
