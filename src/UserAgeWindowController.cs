/*
 * Age gate window in which the dropdown index is the chosen age. Confirming at or above the
 * required age saves it and closes the window. Each underage confirmation stores an incremented
 * attempt count and a timestamp in PlayerPrefs. Reaching the configured maximum swaps the input
 * panel for the blocked panel. The count resets in Setup once the timeout since the last attempt
 * has passed. Closing, or pressing escape while the window is frontmost, quits the application.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class UserAgeWindowController : WindowController
{
	public static string WindowViewPrefab = "Prefabs/LobbyView/UserAgeWindowView";

	public static string UserAgePrefKey = "user_age";
    public static string UserAgeNumAttemptPrefKey = "user_age_num_attempts";
    public static string UserAgeLastAttemptPrefKey = "user_age_last_attempt";

	public static string UserAgeRequiredSettingKey = "user_age_required";
	public static string UserAgeMaxAttemptSettingKey = "user_age_max_attempt";
	public static string UserAgeTimeoutSettingKey = "user_age_timeout_min";

	[Header("Input Mode")]
	public GameObject m_inputPanel;
	public Dropdown m_dropdown;
	public GameObject m_warningText;

	[Header("Blocked Mode")]
    public GameObject m_blockedPanel;
	
	private int m_requiredAge;

    private int m_maxAttemptsAllowed;
    private int m_numAttempts;

    /// <summary>
    /// -1 means no dropdown change has been reported yet, so with a non-negative required age the
    /// ready button counts an attempt.
    /// </summary>
    private int m_selectedIndex = -1;

    private bool m_quitRequested = false;

    private BingoPop m_game;

	public void Setup(BingoPop game, int requiredAge)
	{
		Setup();

		m_requiredAge = requiredAge;
        m_game = game;

        // The defaults are a 240-minute timeout and 4 attempts.
        int timeoutMin = game.gameSettings.GetInt(UserAgeTimeoutSettingKey, 240);

        // Only keep track of attempts for a certain timespan.
        if (game.m_time.UtcNow() > this.GetLastAttemptTime().AddMinutes(timeoutMin))
        {
            PlayerPrefs.SetInt(UserAgeNumAttemptPrefKey, 0);
        }

        m_maxAttemptsAllowed = m_game.gameSettings.GetInt(UserAgeMaxAttemptSettingKey, 4);

		System.Collections.Generic.List<string> ageList = new System.Collections.Generic.List<string>();

		// The options are ages 0 to 98 and then "100+" at index 99, so choosing "100+" saves 99.
		for (int i = 0; i < 99; ++i)
		{
			ageList.Add(i.ToString());
		}

		// Last one is 100+
		ageList.Add("100+");

		m_dropdown.ClearOptions();
		m_dropdown.AddOptions(ageList);

        if (m_warningText != null)
        {
            m_warningText.SetActive(false);
        }

        RefreshView();
    }

    private void RefreshView()
    {
        m_numAttempts = PlayerPrefs.GetInt(UserAgeNumAttemptPrefKey, 0);

        if (m_numAttempts >= m_maxAttemptsAllowed)
        {
            m_inputPanel.SetActive(false);
            m_blockedPanel.SetActive(true);
        }
        else
        {
            m_inputPanel.SetActive(true);
            m_blockedPanel.SetActive(false);
        }
    }

	public override void Start()
	{
		base.Start();
	}

    DateTime GetLastAttemptTime()
    {
        // The last attempt is stored as a tick-count string; an empty or unparseable value falls
        // back to DateTime.MinValue.
        string lastAttemptTicksStr = PlayerPrefs.GetString(UserAgeLastAttemptPrefKey, null);
        if(string.IsNullOrEmpty(lastAttemptTicksStr))
        {
            return DateTime.MinValue;
        }

        try
        {
            DateTime convertedDate = new DateTime(Convert.ToInt64(lastAttemptTicksStr));
            return convertedDate;
        }
        catch { }

        return DateTime.MinValue;
    }

	public void OnDropdownUpdated(int input)
	{
        m_selectedIndex = input;
	}

	public void OnPressedReadyButton()
	{
		if (m_selectedIndex >= m_requiredAge)
		{
			// Save the age...
			PlayerPrefs.SetInt(UserAgePrefKey, m_selectedIndex);

			CloseDialog();
		}
        else
        {
            ++m_numAttempts;
            PlayerPrefs.SetInt(UserAgeNumAttemptPrefKey, m_numAttempts);
            PlayerPrefs.SetString(UserAgeLastAttemptPrefKey, m_game.m_time.UtcNow().Ticks.ToString());
            
            if (m_warningText != null)
            {
                m_warningText.SetActive(true);
            }

            RefreshView();
        }
	}

    public void OnPressedCloseButton()
    {
        // The flag keeps Application.Quit from being requested more than once.
        if (!m_quitRequested)
        {
            Application.Quit();

            m_quitRequested = true;
        }
    }

    protected virtual void Update()
    {
        // Escape quits only when this window is in front of all overlays, and it is ignored once a
        // quit has been requested.
        if (InputHelper.isEscapedPressed())
        {
            //can't back out
            if (m_quitRequested)
            {
                //do nothing
                return;
            }

            //if not window is open
            if (BingoPop.Get().overlayManager.IsObjectInFrontOfAllOverlays(this.gameObject))
            {
                //quit
                Application.Quit();

                m_quitRequested = true;
            }
        }
    }
}
