// Stands in for the Unity Ads package (UnityEngine.Advertisements): no ad is ever ready, and showing one
// reports failure.
using System;

namespace UnityEngine.Advertisements
{
	public enum PlacementState
	{
		Ready,
		NotAvailable,
		Disabled,
		Waiting,
		NoFill
	}

	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
		public string gamerSid { get; set; }
	}

	public static class Advertisement
	{
		public static bool isSupported
		{
			get { return true; }
		}

		public static bool isInitialized { get; private set; }

		public static void Initialize(string gameId, bool testMode)
		{
			Debug.Log("Advertisement: initialized for game " + gameId + "; no ads are served");
			isInitialized = true;
		}

		public static bool IsReady(string placementId)
		{
			// Always false, so no placement ever becomes ready here; Unity Ads gives true once an
			// ad has loaded for the placement.
			return false;
		}

		public static PlacementState GetPlacementState()
		{
			return isInitialized ? PlacementState.NoFill : PlacementState.NotAvailable;
		}

		public static void Show(string placementId, ShowOptions options)
		{
			Debug.Log("Advertisement: no ad to show for placement " + placementId);
			if (options != null && options.resultCallback != null)
			{
				options.resultCallback(ShowResult.Failed);
			}
		}
	}
}
