using System;
using UnityEngine;

/// <summary>
/// Countdown label; when the end time passes it shows the default text and stops refreshing.
/// </summary>
public class HudTimer : MonoBehaviour
{
    public BPText m_displayText;
	private string m_defaultText = string.Empty;
	private bool m_isTimerEnded;
	private bool m_showsTimer;
    private DateTime m_displayTimerEndTime;

	// A note about refreshes. This really isn't a big deal necesarily, but if it did get to be an issue we would need to look into it.
	// This component does it's own refresh on the hud item which calls a refresh on each hudicon, not even sure if it's needed, maybe just having
	// both do the refresh in of itself and not from the parent hudcontroller would be better?
	private float m_timeToNextRefresh;
	private const float REFRESH_INTERVAL = 1.0f;

	public void Initialize(DateTime displayTimerEndTime, bool showsTimer, string defaultText = "")
    {
		m_defaultText = defaultText;
		m_showsTimer = showsTimer;
		m_isTimerEnded = false;
        m_displayTimerEndTime = displayTimerEndTime;
        if (m_showsTimer)
        {
            RefreshTimerText();
        }
        else
        {
			SetDisplayText(m_defaultText);
        }
    }

    void Update()
    {
		m_timeToNextRefresh -= Time.deltaTime;
		if (m_timeToNextRefresh <= 0)
		{
			m_timeToNextRefresh = REFRESH_INTERVAL;
			if(m_showsTimer && !m_isTimerEnded)
			{
				RefreshTimerText();
			}
		}
    }

	/// Converts the time set to a string readable by the user and sets it to display
	/// > 48 hours  = Days (Hours)
	/// hours = Hours (Minutes)
	/// < 60 minutes = Minutes (Seconds)
	private void RefreshTimerText()
	{
		if (m_isTimerEnded)
			return;
		
		// End time is compared against UTC, so it must be given in UTC.
		var timeToTimerEnd = m_displayTimerEndTime - BingoPop.Get ().m_time.UtcNow ();

	 	// Example: 50 hours left shows days/hours, 5 hours shows hours/minutes, 30 minutes shows
	 	// minutes/seconds.
	 	if (timeToTimerEnd.TotalHours > 48) //If Greater than 2 Days
		{
			// Show Days / Hours
			SetDisplayText(BingoPop.Get ().m_time.TimeSpanToDaysHoursString (timeToTimerEnd));
		}
		else if ((timeToTimerEnd.TotalHours <= 48) && (timeToTimerEnd.TotalHours > 1)) //If Greater than 1 Hour
		{
			//Show Hours
			SetDisplayText(BingoPop.Get ().m_time.TimeSpanToHoursMinutesString (timeToTimerEnd));
		}
		else if ((timeToTimerEnd.TotalHours <= 1) && (timeToTimerEnd.TotalHours >= 0)) //If Greater than 0 Hours
		{
			//Show Minutes/Seconds
			SetDisplayText(BingoPop.Get ().m_time.TimeSpanToMinutesSecondsString (timeToTimerEnd));
		}
		else
		{
			// Negative remaining time ends the timer permanently for this initialization.
			SetDisplayText(m_defaultText);
			m_isTimerEnded = true;
		}
	}

	public void SetDisplayText(string text, bool localized = false)
	{
		// Null or empty text hides the label instead of showing a blank.
		if (!string.IsNullOrEmpty(text))
		{
            m_displayText.SetText(text, localized);
			m_displayText.gameObject.SetActive(true);
		}
		else
		{
			m_displayText.gameObject.SetActive(false);
		}
	}
}
