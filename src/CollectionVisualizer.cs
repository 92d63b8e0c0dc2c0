/*
 * Base for collection event progress views. It holds the event, the current and target progress
 * values, and shared text objects. Most virtual methods are empty here for subclasses to override,
 * while the completion and text methods switch or fill the shared objects.
 */
using UnityEngine;
using Velrilix.Library.Animation;
using Velrilix.Framework.Casual.Events.Collections;

public class CollectionVisualizer : MonoBehaviour
{
	/// <summary>
	/// Progress fractions that subclasses such as AdventurePathVisualizer move current toward
	/// target.
	/// </summary>
	public float currentProgress;
	public float targetProgress;
	
	public GameObject MountainCompleteText;
	public GameObject eventCompleteTextbox;
	public GameObject congratulationsText;
	public GameObject continueOnLeaderboardText;
	public BPText mainText;
	public BPText progressText;
	
	public CollectionEvent collection;

	public bool isAnimating = false;

	/// <summary>
	/// Chest sprite paths used by subclasses when an event hides its rewards.
	/// </summary>
	public const string RedChestPath = "Assets/Resources/Sprites/Icons/chestRed.png";
	public const string BrownChestPath = "Assets/Resources/Sprites/Icons/chestBrown.png";
	
	public virtual void Setup(CollectionEvent _collection)
	{
		// Methods that read collection, such as SetEventComplete, need Setup to have run.
		collection = _collection;
	}
	
	public virtual void UpdateRewardTiers(CollectionEvent collectionData, int totalCollectionPoints)
	{
		
	}
	
	public virtual void SetSprites(string imagePath)
	{

	}

	public virtual void CollectablesAdded()
	{

	}

	public virtual void RewardTriggered()
	{

	}

	public virtual void SetProgress(float percent, bool animated)
	{ 

	}
	
	public virtual void SetMountainComplete(bool _val)
	{
		MountainCompleteText.SetActive(_val);
	}
	
	public virtual void SetEventComplete()
	{
		eventCompleteTextbox.SetActive(true);
		congratulationsText.SetActive(true);
		// The leaderboard prompt appears only for events that have a leaderboard.
		continueOnLeaderboardText.SetActive(collection.hasLeaderboard);
	}

	public virtual void SetMainText(string _text, bool _loc=false)
	{
		mainText.SetText(_text, _loc, false);
	}
	
	public virtual void SetProgressText(string _text, bool _loc=false)
	{
		progressText.SetText(_text, _loc, false);
	}
}
