/*
 * Configuration for a hidden-object stage. It holds sound path lists per daub outcome, single
 * asset paths for the thief, cells and reward, reward animation delays, and the names and icon
 * used in the generic game summary.
 */
using System.Collections.Generic;
using Bingo.Deprecated;

public class StageData_HiddenObject{
	public StageData stage;
	public List<string> cellCoverSoundPaths = new List<string>();
	public List<string> daubSelectHitSoundPaths = new List<string>();
	public List<string> daubSelectAnimateSoundPaths = new List<string>();
	public List<string> daubSelectSpecialSoundPaths = new List<string>();
	public List<string> daubSelectMissSoundPaths = new List<string>();

	public string thiefAppearSoundsPath;
	public string thiefStealSoundsPath;
	public string thiefExitSoundsPath;
	public string cellPrefabPath;
	public string cellRevealSoundPath;
	public string rewardPrefabPath;
	public string cellCoverHitPrefabPath;
	public string cellCoverMissPrefabPath;
	public float rewardAnimationStartDelay;
	public float rewardAnimationShowDelay;

	public string genericGameSummaryIcon;
	public string genericGameSummaryName;
	public bool genericGameSummaryNameLocalized;
	public string genericGameSummaryNamePlural;
	public bool genericGameSummaryNamePluralLocalized;
	public string genericGameSummaryParticle;

	/// <summary>
	/// True only when the name matches a hidden-object type of the stage's mode with a positive
	/// chance per card. A type listed with zero chance counts as not special.
	/// </summary>
	public bool IsSpecialObject(string itemName){
		foreach(var hoData in stage.Mode().hiddenObjects){
			if(itemName == hoData.type && hoData.chancePerCard > 0) return true;
		}
		return false;
	}
}
