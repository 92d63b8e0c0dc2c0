/*
 * Holds the HUD texts and warning background for a remaining-bingos counter, plus normal and
 * warning background sprite paths.
 */
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Library.Animation;


public class BingosRemainingCounter : MonoBehaviour
{
	public BPText count;
	public BPText title;
	public GameObject WarningBG;
	
	public const string BackgroundSprite = "Sprites/Buttons/BazingoButtonHud";
	public const string BackgroundWarningSprite = "Sprites/Buttons/BazingoButtonHudRed";
}
