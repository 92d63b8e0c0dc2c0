/*
 * Shows a level number and an XP fill bar driven by an ILevelCalculator. Setup stores the
 * calculator and draws without animation; UpdateXPAmount turns a new XP total into a fraction of
 * the new level and, on a level-up, fires the callback and animates the fill to full before
 * refilling from zero. The label keeps the old level until the animation's completion handlers
 * write the new one.
 */
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Library.Animation;
using System;
using BingoPopGame;

[RequireComponent( typeof(Image) )]
public class BaseXPProgressBar : MonoBehaviour
{
	public int currentXP;
	public BPText xpLabel;
	public Image xpFill;

	public float animateSpeed = 1f;
	float desiredCutoff;
	float startCutoff;
	protected int newLevel;

	protected ILevelCalculator calculator;
	protected Action<int> levelUpCallback;

	protected string keyPath;
	protected bool initialized;

	// Use this for initialization
	public virtual void Setup(ILevelCalculator levelCalculator, Action<int> levelUpCallback = null)
	{
		this.levelUpCallback = levelUpCallback;
		calculator = levelCalculator;
		startCutoff = desiredCutoff = 0f;
		initialized = true;
		
		UpdateXPAmount(currentXP, false);
	}

	void AnimateProgressBar(float currentLevel, float newLevel, float startCutoff = 0)
	{
		if (xpFill == null)
			return;

		if (currentLevel == newLevel)
		{
			// This startCutoff is the parameter, not the field, so the reset only changes the
			// duration computed below.
			if (desiredCutoff < startCutoff)
				startCutoff = 0;

			// Prevents a completely full progress bar from having a zero duration.
			if (desiredCutoff == 0)
				desiredCutoff = 0.01f;

			// Duration grows with the square root of the distance, e.g. animateSpeed 1 from 0.2 to
			// 0.6 takes about 0.63 seconds.
			VelrilixAnim.Get().FillImage( xpFill, desiredCutoff, Mathf.Sqrt(animateSpeed * (desiredCutoff - startCutoff)),
			() =>
			{
				xpLabel.SetText(this.newLevel.ToString());
				this.startCutoff = desiredCutoff;
			}, 0f, VelrilixAnimEaseType.EaseOutCubic);
		}
		else
		{
			// A level change first fills to full; its completion shows the next level, resets the
			// field to 0 and recurses with equal levels to fill up to desiredCutoff, so a
			// multi-level jump still shows one full fill.
			VelrilixAnim.Get().FillImage(xpFill, 1, Mathf.Sqrt(animateSpeed * (1 - this.startCutoff)),
			() =>
			{

				xpLabel.SetText((currentLevel + 1).ToString(), false, false);
				this.startCutoff = 0.0f;
				AnimateProgressBar(newLevel, newLevel, 0f);

			}, 0f, VelrilixAnimEaseType.EaseInCubic);
		}
		
	}

	int LevelForXP(int xp)
	{
		return calculator.GetLevelForXP(xp);
	}
	
	protected void UpdateXPAmount(int newXP, bool animated = true)
	{
		if (calculator == null)
		{
			Debug.LogError("No level requirements given to " + name);
			return;
		}

		// The old level must come from currentXP before it is overwritten below.
		int currentLevel = LevelForXP(currentXP);
		newLevel = LevelForXP(newXP);
		int neededXpForcurrentLevel = calculator.GetXPForLevel(newLevel);
		int neededXpForNextLevel = calculator.GetXPForLevel(newLevel + 1);
		currentXP = newXP;

		if (xpLabel != null)
		{
			xpLabel.SetText(currentLevel.ToString());
		}
		
		// Fraction of the way through the new level, e.g. thresholds 100 and 200 with 150 XP give
		// 0.5.
		desiredCutoff = (float)(newXP - neededXpForcurrentLevel) / (neededXpForNextLevel - neededXpForcurrentLevel);
		if (newLevel > currentLevel)
		{
			// Keeps only the fractional part, so 1.25 becomes 0.25.
			desiredCutoff -= (float)Math.Truncate(desiredCutoff);
			if (levelUpCallback != null)
				levelUpCallback(newLevel);
		}

		if (xpFill == null)
			return;

		if (animated)
		{
			startCutoff = xpFill.fillAmount;
			if (desiredCutoff != startCutoff)
				AnimateProgressBar(currentLevel, newLevel, startCutoff);
		}
		else
		{
			xpFill.fillAmount = (float)(newXP - neededXpForcurrentLevel) / (neededXpForNextLevel - neededXpForcurrentLevel);
		}
	}

	// For now, this is things that should happen offline
	void UpdateXPImmediate(double newXp)
	{
		// Sets label and fill straight from the given XP, without animation, callback or any
		// change to currentXP.
		newLevel = LevelForXP((int) newXp);
		int neededXpForcurrentLevel = calculator.GetXPForLevel(newLevel);
		int neededXpForNextLevel = calculator.GetXPForLevel(newLevel + 1);

		if (xpLabel != null)
			xpLabel.SetText(LevelForXP((int)newXp).ToString());
		if (xpFill != null)
			xpFill.fillAmount = (float)(newXp - neededXpForcurrentLevel) / (neededXpForNextLevel - neededXpForcurrentLevel);
	}
}
