/*
 * Shows a whole-second countdown, rounding up so 2.3 seconds shows 3, and updates the text and
 * plays the countdown sound only when that number changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class CountdownView : MonoBehaviour {

	public Image fade;
	public Text Countdown;

	public int lastNumber = 999;
    
    public void SetValue(float timeUntilStart)
	{
		int currentNumber = Mathf.CeilToInt(timeUntilStart);

		if(currentNumber != lastNumber)
		{
			Countdown.text = currentNumber.ToString();
			lastNumber = currentNumber;

            if(BingoPop.Get() != null)
            {
			    BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnGameCountdown);
            }
		}
	}
}
