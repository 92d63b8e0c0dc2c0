/*
 * Collection data holding display names and image paths for the classic and global collection
 * screens, plus the rule for when the notification icon shows and the window prefab path the
 * collection reports.
 */
using System.Collections.Generic;

public class ClassicCollectionData : CollectionData
{
	public bool showRewards = true;
		
	//used in classic collectible
	public string displayName;
	public string mountainName;
	public string currencyDisplayName;
	[System.Obsolete("remove this and only use mountain images.  Requires back end update and data migration")]
	public string mountainImage;
	public string rewardTabImage;

	//used in global collectibles
	public string collectibleBackgroundImage;
	public string visualizerPath;
	
	public string adventurePathRoad;
	public string adventurePathDetail;
	public string adventurePathBingusBody;
	public List<string> mountainImages;

	/// <summary>
	/// Returns true when the collection is incomplete and progress plus potential points exceed the
	/// current tier's scaled requirement (e.g. 40 + 15 = 55 &gt; 50), or when it is complete,
	/// potential points remain and hasLeaderboard is set.
	/// </summary>
	public override bool ShouldShowNotificationIcon()
	{
		float progressQuantity = GetProgressQuantity();
		float shouldLeaderboard = GetPotentialPointsQuantity();
		float totalAmount = progressQuantity + shouldLeaderboard;

		//show just rewards
		bool hasRewards = (!IsCollectionComplete() && GetCurrentMountainTier().GetScaledAmountRequired(this) < totalAmount);

		//show leaderboard hint
		bool clearedAllRewards = (IsCollectionComplete() && shouldLeaderboard > 0);

		return hasRewards || (clearedAllRewards && hasLeaderboard);
	}

	public override string GetCollectionViewPrefabPath()
	{
		return GlobalCollectionView.WindowPrefab;
	}
}
