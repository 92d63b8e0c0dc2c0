/*
 * Shows a collection event's progress as a path climbing a mountain. SetSprites loads the art and
 * creates the scrolling road tiles once, and UpdateRewardTiers builds one marker per reward tier
 * and fills in its reward text. SetProgress sets targetProgress, and Update moves currentProgress
 * toward it a step per frame, with each step redrawn by UpdateProgressInternal.
 * UpdateProgressInternal places the tiles along CenterBezier, the mountain along EdgeBezier and
 * the tier markers by distance. The Walking and Celebrating animator flags are switched by the
 * progress, reward and completion overrides and cleared when an animation ends.
 */
using UnityEngine;
using System.Collections.Generic;
using Velrilix.Framework.Casual.Events.Collections;
using Velrilix.Framework.Casual;

public class AdventurePathVisualizer : CollectionVisualizer {

	public UnityEngine.UI.Image mountainImage;

	public GameObject TierObjectTemplate;
	public BPDynamicImage PathImage;
		public GameObject TileObject;
		public int tileCount;
		public float TileStartingScale;
		public float TileEndingScale;
		/// <summary>
		/// Stays null until the first SetSprites call, so the tiles are only created once and
		/// UpdateProgressInternal skips them before then.
		/// </summary>
		private RectTransform[] tileTransforms;
	
	public RectTransform MountainImage;
	public float StartingMountainHeight;
	public float EndingMountainHeight;

	public AnimationCurve HeightMap;
	public BezierController EdgeBezier;
	public BezierController CenterBezier;
	/// <summary>
	/// Progress is multiplied by this before EdgeBezier and HeightMap are sampled, so with the
	/// default 0.8 full progress reaches only 0.8 of those curves.
	/// </summary>
	public float MountainOffset = 0.8f;
	/// <summary>
	/// Index-matched to TierList, and filled only by UpdateRewardTiers; until then the tier loop in
	/// UpdateProgressInternal has nothing to do.
	/// </summary>
	private List<TierLineView> m_visualTierObjects = new List<TierLineView>();

	public Animator BingusRig;
	public UnityEngine.UI.Image bingusBodyImage;

	float hackDelayProgress = 0f;
	
    private List<RDCollectionEventData.CollectionEventTier> TierList;

    private Vector2 Tempv2;
	
	/// <summary>
	/// The point total from the last UpdateRewardTiers call, compared with tier costs to hide the
	/// markers of tiers already reached.
	/// </summary>
	int totalEarnedCollectionPoints = 0;
	bool isMountainReward = false;
	
	/// <summary>
	/// Equals 1 / tileCount, so the tiles are spaced evenly around the loop; for example, 4 tiles
	/// gives offsets of 0, 0.25, 0.5 and 0.75.
	/// </summary>
	float TileOffset;

	private RDCollectionEventData.CollectionEventTier _activeTier;

	public override void SetSprites(string imagePath)
	{	
		BingoPop.Get().Resources.LoadSprite(imagePath, OnMountainSpriteLoaded, false);
		
		// replace the user placeholder image.
		if (!string.IsNullOrEmpty(collection.adventurePathBingusBody))
		{
			// The body sprite changes only if the load succeeds; otherwise the placeholder stays.
			BingoPop.Get().Resources.LoadSprite(collection.adventurePathBingusBody, (success, sprite) => { if (success) { bingusBodyImage.sprite = sprite; } }, false);
		}
		
		PathImage.SetBaseSprite(collection.adventurePathRoad, false, false);
		
		// Tiles are built on the first call only; later calls keep the same tiles and the detail
		// sprite they were given at creation.
		if(tileTransforms == null) 
		{
			TileOffset = 1f / tileCount;
			tileTransforms = new RectTransform[tileCount];
			for(int i = 0; i < tileCount; i++) 
			{
				GameObject spawnedTile = (GameObject)GameObject.Instantiate(TileObject);
				spawnedTile.GetComponent<BPDynamicImage>().SetBaseSprite(collection.adventurePathDetail, false, false);
				// Each copy becomes a sibling of the template, and passing false keeps the copy's
				// local layout values.
				spawnedTile.transform.SetParent(TileObject.transform.parent, false);
				tileTransforms[i] = spawnedTile.GetComponent<RectTransform>();
			}
			// Only the template is hidden, so only the spawned copies are drawn.
			TileObject.SetActive(false);
		}
	}
	
	public override void RewardTriggered()
	{
		BingusRig.SetBool("Celebrating", true);
		BingusRig.SetBool("Walking", false);
		base.RewardTriggered();
	}
	
	public override void SetMountainComplete(bool _val)
	{
		BingusRig.SetBool("Celebrating", false);
		BingusRig.SetBool("Walking", false);
		base.SetMountainComplete(_val);
	}
	
	private void OnMountainSpriteLoaded(bool success, UnityEngine.Object sprite)
	{	
		if (success)
        {
            mountainImage.sprite = sprite as Sprite;
        } 
        else 
        {
            Debug.LogWarning("MountainScript - Failed to load mountain images.");
        }
	}
	
	public override void SetProgress(float percent, bool animated)
	{	
		// When not animated, progress jumps straight to the value computed from the currency
		// quantity and is redrawn. Target is then set to the same value, so Update sees nothing to
		// animate. When animated, only the rig changes here, and Update carries the walk.
		if (!animated)
		{
			currentProgress = collection.GetPercentageIntoMountain(BingoPop.Get().Inventory.QuantityOfItem(collection.currency));
			UpdateProgressInternal(currentProgress);
		}
		else
		{
			BingusRig.SetBool("Walking", true);
			BingusRig.SetBool("Celebrating", false);
		}
		
		_activeTier = collection.GetTier(BingoPop.Get().Inventory.QuantityOfItem(collection.currency));
		
		targetProgress = collection.GetPercentageIntoMountain(BingoPop.Get().Inventory.QuantityOfItem(collection.currency));
	}
	
	void UpdateProgressInternal(float amount)
	{
		this.currentProgress = amount;
		if(tileTransforms != null) 
		{
			for(int i =0; i < tileCount; i++) 
			{
				Tempv2 = tileTransforms[i].position;
				// Each tile sits at (progress + i * offset) % 1 along the centre curve, so tiles
				// wrap back to the start. For example, with 4 tiles and progress 0.9, tile 1 lands
				// at 0.15.
				Tempv2 = CenterBezier.GetPointOnLine((currentProgress + (TileOffset * (float)i))%1f);
				tileTransforms[i].position = Tempv2;
				
				Tempv2 = tileTransforms[i].sizeDelta;
				// Size follows the same wrapped fraction without clamping, so a tile grows or
				// shrinks as it advances and snaps back to its starting scale when it wraps.
				Tempv2 =  Mathf.LerpUnclamped(TileStartingScale, TileEndingScale, (currentProgress + (TileOffset * (float)i))%1f) * Vector2.one;
				tileTransforms[i].sizeDelta = Tempv2;
			}
		}
		
		Tempv2 = MountainImage.position;
		// Only the y position follows the edge curve; the image keeps its x.
		Tempv2.y = EdgeBezier.GetPointOnLine(currentProgress * MountainOffset).y;
		MountainImage.position = Tempv2;
		
		Tempv2 = MountainImage.sizeDelta;
		Tempv2.y = Mathf.Lerp(StartingMountainHeight, EndingMountainHeight, HeightMap.Evaluate(currentProgress * MountainOffset));
		MountainImage.sizeDelta = Tempv2;
		
		
		RDCollectionEventData.CollectionEventTier activeData = collection.GetTier(BingoPop.Get().Inventory.QuantityOfItem(collection.currency));
		
		// The last marker is skipped here and stays as UpdateRewardTiers left it.
		for(int i=0; i<m_visualTierObjects.Count-1; i++)
		{
			if(collection.GetTierCost(TierList[i]) <= totalEarnedCollectionPoints)
			{
				m_visualTierObjects[i].gameObject.SetActive(false);
			}
			else
			{
				m_visualTierObjects[i].gameObject.SetActive(true);
				// The fraction of the remaining path up to this tier's evenly spaced position is
				// flipped. For example, with 4 tiers at progress 0.5, tier index 2 sits at 0.75,
				// InverseLerp gives 0.5, and the marker goes to 0.5. Tier index 0 at 0.25 clamps
				// to 0, so _t is 1 and the marker is hidden.
				float _t = Mathf.InverseLerp(currentProgress, 1f, (i+1) * (1.0f / (float)TierList.Count));
				_t = (1f-_t);
				
				if(_t >= 1f)
				{
					m_visualTierObjects[i].gameObject.SetActive(false);
				}
				
				m_visualTierObjects[i].GetRectTransform().position = (Vector2)EdgeBezier.GetPointOnLine(_t);
			}
		}
	}
	
	bool AlmostEqual(float a, float b)
	{
		// Tolerance of 0.001, used to stop the progress animation.
		if(Mathf.Abs(a-b) < 0.001f)
		{
			return true;
		}
		return false;
	}
	
	void Update()
	{
		if(!AlmostEqual(this.targetProgress, this.currentProgress))
		{
			this.isAnimating = true;
			// The step is 0.25 * deltaTime, so a full climb takes 4 seconds. Mathf.Min caps the
			// step at the remaining gap, so moving up never overshoots. A target below the current
			// value gives a negative gap, which Min picks, so progress drops to it in one frame.
			UpdateProgressInternal(this.currentProgress + Mathf.Min(0.25f * Time.deltaTime, this.targetProgress - this.currentProgress));
		}
		else
		{
			if(isAnimating)
			{
				// Walking is cleared once, on the frame the animation settles.
				BingusRig.SetBool("Walking", false);
			}
			this.isAnimating = false;
		}
	}
	
	public override void UpdateRewardTiers(CollectionEvent collectionData, int totalCollectionPoints)
	{
		// The template is hidden first, so clones are created inactive and only the ones turned on
		// below appear.
		TierObjectTemplate.gameObject.SetActive(false);
		List<RDCollectionEventData.CollectionEventTier> rewardTiers = collectionData.GetCurrentTierSet(BingoPop.Get().Inventory.QuantityOfItem(collectionData.currency));
        TierList = rewardTiers;
		totalEarnedCollectionPoints = totalCollectionPoints;
		
		// Markers are recreated only when the tier count changes; otherwise the existing ones are
		// reinitialised in place.
		if(m_visualTierObjects.Count != rewardTiers.Count)
		{
			m_visualTierObjects.Clear();
			for(int i=0; i<TierList.Count; i++)
			{
				m_visualTierObjects.Add(GameObject.Instantiate(TierObjectTemplate).GetComponent<TierLineView>() as TierLineView);
				m_visualTierObjects[i].transform.SetParent(TierObjectTemplate.transform.parent);
				
				// The final tier's clone stays inactive from the template.
				if(i != TierList.Count-1)
				{
					m_visualTierObjects[i].gameObject.SetActive(true);
				}
			}
		}
		
		TierObjectTemplate.SetActive(false);
		
		for(int i=0; i<rewardTiers.Count; i++)
		{
            bool tierReached = collection.GetTierCost(rewardTiers[i]) <= totalCollectionPoints;
			if(tierReached)
			{
				m_visualTierObjects[i].gameObject.SetActive(false);
			}

			// Set true when the player's current tier is the last one in this set, and false when
			// it is any earlier tier.
			if(collection.GetTier(BingoPop.Get().Inventory.QuantityOfItem(collection.currency)) == rewardTiers[i])
			{
				if(i==rewardTiers.Count-1)
				{
					isMountainReward = true;
				}
				else
				{
					isMountainReward = false;
				}
			}

            RewardGroup rewardGroup = collectionData.GetRewardForTier(rewardTiers[i].TierNumber);
            // Only the first reward of the tier's group is shown, and an empty list throws here.
            Reward rewardData = rewardGroup.GetRewards(BingoPop.Get().Inventory)[0];

            string spritePath = string.Empty;
			// When rewards are hidden, every tier gets the brown chest path except the last, which
			// gets the red one.
			if(!collection.showRewards)
			{
				spritePath = BrownChestPath;
	
				if(i == rewardTiers.Count-1)
				{
					spritePath = RedChestPath;
				}
				
			}
			else 
			{
				spritePath = InventoryHelper.GetInventoryItemSpritePath(rewardData.ItemName);
			}
			int copy = i;
			bool lastTier = (copy == (rewardTiers.Count - 1));
			m_visualTierObjects[copy].Initialize(collectionData, rewardData.ItemName, tierReached, collection.showRewards, lastTier, null);
			
			if(!collection.showRewards)
			{
				// A question mark stands in for the amount when rewards are hidden.
				m_visualTierObjects[i].rewardText.SetText("?", false, false);
			}
			else 
			{
				int reward = rewardData.GetQuantity();
				if(collection.useScale && rewardData.IsScalable)
				{
					// For example, an amount of 3 with factor 1.5 gives 4.5, which rounds up to 5.
					// Max then keeps the text at least 1 even when the amount is 0.
					reward = Mathf.CeilToInt((float)reward * collection.rewardScaleFactor);
				}
				m_visualTierObjects[i].rewardText.SetText(Mathf.Max(1, reward).ToString(), false, false);
			}
		}
	}
}
