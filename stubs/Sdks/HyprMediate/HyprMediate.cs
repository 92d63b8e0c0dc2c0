// Stands in for the HyprMediate ad mediation SDK for Unity: it never has an ad. Checking inventory tells the
// listener no ad can be shown; showing one anyway reports an error.
public interface HyprMediateListener
{
	void HyprMediateCanShowAd(bool canShowAd);
	void HyprMediateAdStarted();
	void HyprMediateAdFinished();
	void HyprMediateRewardDelivered(HyprMediateReward reward);
	void HyprMediateErrorOccurred(HyprMediateError error);
}

public class HyprMediateReward
{
}

public class HyprMediateError
{
	public string errorType;
	public string errorTitle;
	public string errorDescription;
}

public static class HyprMediate
{
	static HyprMediateListener s_listener;

	public static void Initialize(string apiToken, string userId, HyprMediateListener listener)
	{
		s_listener = listener;
		UnityEngine.Debug.Log("HyprMediate: initialized for user " + userId + "; no ads are served");
	}

	public static void CheckInventory()
	{
		if (s_listener != null)
		{
			s_listener.HyprMediateCanShowAd(false);
		}
	}

	public static void ShowAd()
	{
		if (s_listener != null)
		{
			s_listener.HyprMediateErrorOccurred(new HyprMediateError { errorType = "NoAd", errorTitle = "No ad", errorDescription = "No ad is available to show." });
		}
	}
}
