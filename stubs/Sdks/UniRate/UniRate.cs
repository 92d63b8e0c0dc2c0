// Stands in for the UniRate rate-the-app plugin: it keeps its settings and prompts nothing (there is no store
// to rate the app in); the player's answers sent to it are logged.
using System;
using UnityEngine;

public enum UniRateMarketType
{
	GooglePlay,
	AmazonAppstore
}

public class UniRate : MonoBehaviour
{
	static UniRate s_instance;

	public UniRateMarketType marketType;
	public float daysUntilPrompt;
	public int usesUntilPrompt;
	public bool useCustomizedPromptView;

	public event Action OnPromptedForRating;

	public static UniRate Instance
	{
		get
		{
			if (s_instance == null)
			{
				GameObject go = new GameObject("UniRateManager");
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<UniRate>();
			}
			return s_instance;
		}
	}

	// No store to rate in, so the player is never prompted and OnPromptedForRating is never raised.
	public void TryPromptForRating()
	{
	}

	public void RateIfNetworkAvailable()
	{
		Debug.Log("UniRate: no store to rate the app in (" + marketType + ")");
	}

	void UniRateUserDeclinedPrompt()
	{
		Debug.Log("UniRate: the player declined to rate");
	}

	void UniRateUserWantToRate()
	{
		RateIfNetworkAvailable();
	}
}
