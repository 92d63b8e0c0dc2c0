/*
 * Runs the window for a collection event. The player's collectibles are turned into event points,
 * and the tier rewards they unlock are shown over a visualizer that draws progress through a
 * series of mountains. Setup must run before Show: it builds the collectible tile, loads the
 * visualizer prefab asynchronously and fills the texts. AddAllItems arms two countdowns that
 * Update runs. At the first, AddItems converts the items and gathers granted rewards into
 * m_grantedRewards. At the second, RedeemPrizes drains that list into reward windows and
 * UpdateVisualizer refreshes the display.
 */
using Velrilix.Framework.Casual.Events.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Framework.Casual;

public class GlobalCollectionView : WindowController
{
    /// <summary>
    /// AddAllItems arms the countdowns from these two values. Both count down together, so items
    /// convert after 1 s and prizes show after 3 s.
    /// </summary>
    const float collectAnimationTime = 1f;
    const float redeemAnimationTime = 3f;

    public Image m_backgroundImage;
    protected CollectionEvent m_collection;

    public GameObject collectiblePrefab;
    public RectTransform imageParent;
    public BPText titleText;
    public BPText collectionText;
    public BPText addButtonText;

    public GlobalCollectionsProgressLineView progressLine;
    public BDCollectionHelp helpButton;
    public GameObject ParticleTarget;
    public GameObject leaderboardButton;
    public GameObject GoToStageButton;

	/// <summary>
	/// Tiles for the event's collectibles. Setup creates at most one, for collectionItem.
	/// </summary>
	List<CollectionImageView> collectibleImages;
	/// <summary>
	/// Mountain index last seen, which OnCollectiblesRedeemed compares against to tell whether
	/// points moved into a new mountain.
	/// </summary>
	int lastRank;

	float animation_CollectibleRedemptionTime;
	float animation_PrizeRedemptionTime;
	public static string WindowPrefab = "Prefabs/CollectionEvent/CollectionVisualView";

	CollectionVisualizer visualizer;
	/// <summary>
	/// Filled by AddItems' callback and emptied by RedeemPrizes.
	/// </summary>
	List<Reward> m_grantedRewards = new List<Reward>();
	string DefaultVisualizerPrefab = "Prefabs/CollectionEvent/Visualizers/DefaultMountain";

    /// <summary>
    /// For each tile whose item the player owns, sends particles toward ParticleTarget scaled by
    /// the quantity. The visualizer is told only when at least one item was owned. The countdowns
    /// are armed even when nothing is owned, so Update still runs AddItems and RedeemPrizes.
    /// </summary>
    public void AddAllItems()
    {
        bool isReadyToCollect = false;

        for (int i = 0; i < collectibleImages.Count; i++)
        {
			int quantity = BingoPop.Get().Inventory.QuantityOfItem(collectibleImages[i].setData.ItemName);
			if(quantity == 0) continue;

			collectibleImages[i].SetParticleTarget(ParticleTarget);
			isReadyToCollect = true;
			collectibleImages[i].EmitParticles(visualizer.gameObject, quantity);
        }

		animation_CollectibleRedemptionTime = collectAnimationTime;
		animation_PrizeRedemptionTime = redeemAnimationTime;

		if(isReadyToCollect) {
			visualizer.CollectablesAdded();
		}
    }

	protected override void Update () {
		base.Update();

		if(animation_CollectibleRedemptionTime > 0) {
			animation_CollectibleRedemptionTime -= Time.deltaTime;
			if(animation_CollectibleRedemptionTime <= 0) {
				// Tier position inside the current mountain, taken before AddItems so it can be
				// compared with the position afterwards.
				int neededTier = m_collection.GetTierNumberInMountain(m_collection.GetTier(Points()).TierNumber);
				// AddItems turns the collectibles into points, grants the tiers passed (shown
				// later by RedeemPrizes), posts the points to the leaderboards and counts the goal.
				m_collection.AddItems(int.MaxValue, m_grantedRewards.AddRange, BingoPop.Get().Inventory);
				OnCollectiblesRedeemed();

				int tier = m_collection.GetTierNumberInMountain(m_collection.GetTier(Points()).TierNumber);
				bool mountainCompleted = false;
				// A smaller position afterwards, such as 4 then 0, means a mountain was finished,
				// and so does completing the event. Either case adds 1.5 s to the prize countdown
				// while the visualizer shows mountain completion, so 2 s remaining becomes 3.5 s.
				if (tier < neededTier || m_collection.IsComplete(Points())) {
					mountainCompleted = true;
				}

				if(mountainCompleted) {
					animation_PrizeRedemptionTime += collectAnimationTime * 1.5f;
					visualizer.SetMountainComplete(true);
				}
			}
		}

		if(animation_PrizeRedemptionTime > 0) {
			animation_PrizeRedemptionTime -= Time.deltaTime;
			// Clears the mountain-complete display and marks the event complete if all points are
			// in. It then shows the queued rewards, with UpdateVisualizer passed as the queue's
			// completion callback.
			if(animation_PrizeRedemptionTime <= 0) {
				visualizer.SetMountainComplete(false);
				if(m_collection.IsComplete(Points())) {
					visualizer.SetEventComplete();
				}
				bool curPrize = RedeemPrizes(UpdateVisualizer);
				if(curPrize) {
					visualizer.RewardTriggered();
                }
            }
        }
    }

    /// <summary>
    /// Binds the window to one event. The background, collectible sprites and visualizer load
    /// asynchronously, so UpdateData and SetProgress run again inside the visualizer callback once
    /// the visualizer exists.
    /// </summary>
    public void Setup(CollectionEvent data)
    {
        Setup();

        m_collection = data;

        BingoPop.Get().Resources.LoadSprite(m_collection.backgroundImage, OnBackgroundLoaded, false);

		OfflineWarningHelper.RegisterOnlineOnlyWindow(this);

        addButtonText.SetText("Add " + m_collection.currencyDisplayName);
        titleText.SetText(m_collection.displayName);
        helpButton.url = m_collection.popupWindow;

        // Only the event's collectionItem gets a tile, and a reference missing from the catalog
        // yields no tile at all.
        List<Reward> collectibleRewards = new List<Reward> { new Reward(m_collection.collectionItem.reference) };
		collectibleImages = new List<CollectionImageView>();
        foreach (Reward reward in collectibleRewards)
        {
            RDCollectionItem item = BingoPop.Get().Catalogs.GetCollectionItem(reward.ItemName);
            if(item == null)
            {
                continue;
            }

            GameObject newCollectible = (GameObject)Instantiate(collectiblePrefab);
            CollectionImageView imageView = newCollectible.GetComponent<CollectionImageView>();

            BingoPop.Get().Resources.LoadSprite(m_collection.collectibleBackgroundImage, delegate(bool success, Sprite sprite) {
                if (success) {
                    imageView.backgroundImage.sprite = sprite;
                }
            },false);

            BingoPop.Get().Resources.LoadSprite(item.image, delegate(bool success, Sprite sprite) {
                if (success) {
                    imageView.icon.sprite = sprite;
                }
            },false);
            newCollectible.transform.SetParent(imageParent, false);
            imageView.setData = reward;
			collectibleImages.Add(imageView);

			// Each collectible adds one point (CollectionEvent.AddItems).
			imageView.pointsPrizeText.SetText("1 PTS");
        }

		// An event's own viewPrefab replaces the default mountain visualizer.
		if(!string.IsNullOrEmpty(m_collection.viewPrefab)) {
			DefaultVisualizerPrefab = m_collection.viewPrefab;
		}

		BingoPop.Get().Resources.LoadGameObject(DefaultVisualizerPrefab, delegate(bool success, GameObject g) {
			if(success) {
				visualizer = (Instantiate(g) as GameObject).GetComponent<CollectionVisualizer>();
				visualizer.gameObject.transform.SetParent(transform, false);
				// Sibling index 1 places the visualizer right after this window's first child.
				visualizer.gameObject.transform.SetSiblingIndex(1);
				visualizer.Setup(m_collection);

				UpdateData();

				visualizer.SetProgress(m_collection.GetPercentageIntoMountain(Points()), false);
				if(m_collection.IsComplete(Points())) {
					visualizer.SetEventComplete();
				}
			} else {
				Debug.LogWarning("Failed to load a collectionvisualizer prefab");
			}
		},false);

		UpdateProgressBar(false);

        // Runs before the visualizer may exist; UpdateData then only sets the points text.
        UpdateData();

        // The leaderboard button appears only when the feature flag is on and the event has a
        // leaderboard. It then targets the leaderboard named by the event reference.
        bool showLeaderboards = BingoPop.Get().features.GetValue("show_collection_leaderboards") && data.hasLeaderboard;
        leaderboardButton.SetActive(showLeaderboards);
        if(showLeaderboards)
        {
            leaderboardButton.GetComponent<BDOpenCollectionLeaderboard>().leaderboardName = data.reference;
        }

        GoToStageButton.SetActive(m_collection.StageShortcut != null);

		// If you start a collection on the last collectable, we need to jump immediately.
		animation_CollectibleRedemptionTime = 0f;
		// The prize countdown still runs 3 s after Setup, so RedeemPrizes and UpdateVisualizer run
		// once even if AddAllItems is never called.
		animation_PrizeRedemptionTime = redeemAnimationTime;
		// Starting lastRank at the current mountain makes OnCollectiblesRedeemed react only to
		// later changes.
		lastRank = m_collection.GetCurrentMountain(Points());
    }



	/// <summary>
	/// When points have moved into a higher mountain, only lastRank is updated and the visualizer
	/// is not animated here. Within the same mountain, the visualizer animates to the new
	/// percentage. The progress bar animates in both cases.
	/// </summary>
	void OnCollectiblesRedeemed() {
		if(m_collection.GetCurrentMountain(Points()) > lastRank) {

			lastRank = m_collection.GetCurrentMountain(Points());

		} else {
			visualizer.SetProgress(m_collection.GetPercentageIntoMountain(Points()), true);
		}

		UpdateProgressBar(true);
    }

	/// <summary>
	/// Event points are the inventory quantity of the event's currency item.
	/// </summary>
	int Points() {
		return BingoPop.Get().Inventory.QuantityOfItem(m_collection.currency);
	}

	/// <summary>
	/// Shows the tier rewards AddItems granted, one window each, then calls onComplete; true when
	/// there were any.
	/// </summary>
	bool RedeemPrizes(Action onComplete) {
		var rewardQueue = new BPRewardWindowQueue(null, BingoPop.Get().Inventory);
		foreach (Reward reward in m_grantedRewards) {
			rewardQueue.AddReward(reward, m_collection.GetEventNameWithIteration(), "redeem_collection_rewards", 1.0f);
		}
		m_grantedRewards.Clear();
		// Counted before ShowNext, so the result reflects what was queued.
		bool rewardsWereUnlocked = rewardQueue.GetRewardQueueCount() > 0;
		rewardQueue.ShowNext(onComplete);
		return rewardsWereUnlocked;
	}

	/// <summary>
	/// Passes the mountain index as the number of full dots and the progress into that mountain as
	/// the partial dot.
	/// </summary>
	void UpdateProgressBar(bool animated) {
		var mountainProgress = m_collection.GetPercentageIntoMountain(Points());
		var currentMountain = m_collection.GetCurrentMountain(Points());
		// Take care of the super duper special special case for predicted system...if mountain progress is 1, we should take one more step
		if (mountainProgress >= 1 && currentMountain == m_collection.GetNumberOfMountains() - 1) {
			// For example, with 3 mountains, full progress on index 2 becomes 3, which fills every
			// dot.
			currentMountain++;
		}
		progressLine.UpdateProgressForCollection(mountainProgress, currentMountain, animated);

	}

	void UpdateVisualizer() {
		visualizer.SetMountainComplete(false);
		UpdateData();
		if(!visualizer.isAnimating) visualizer.SetProgress(m_collection.GetPercentageIntoMountain(Points()), false);
    }

	/// <summary>
	/// Always writes total points. Once the visualizer exists, it also writes points relative to
	/// the current mountain. Example: the previous mountain's final tier costs 50, the current one
	/// 120, and the player has 80 points; this shows "30/70 Points", and for mountain index 1 of 3
	/// the header reads "&lt;mountainName&gt; 2/3".
	/// </summary>
	void UpdateData() {

		int currentMountain = m_collection.GetCurrentMountain(Points());
		var pointsForCompletedTiers = Points();

		collectionText.SetText(pointsForCompletedTiers + " PTS");

		if(visualizer == null) return;
		visualizer.SetMainText("" + m_collection.mountainName + " " + (currentMountain + 1) + "/" + m_collection.GetNumberOfMountains());

		var lastTierForMountain = m_collection.GetFinalTierInMountain(currentMountain);

		int overallPointsRequired = m_collection.GetTierCost(lastTierForMountain);
		int pointsRequired = overallPointsRequired;

		// The first mountain (index 0) has no previous tiers to subtract.
		if(currentMountain > 0) {
			var lastTierOfPreviousMountain = m_collection.GetFinalTierInMountain(currentMountain - 1);
			var pointsForPreviousTiers = m_collection.GetTierCost(lastTierOfPreviousMountain);

			pointsForCompletedTiers -= pointsForPreviousTiers;
			pointsRequired -= pointsForPreviousTiers;
		}

		visualizer.SetProgressText(pointsForCompletedTiers + "/" + pointsRequired + " Points");

		if(m_collection.mountainImages != null && m_collection.mountainImages.Count > 0) {
			// NOTE: If the backend doesn't give us enough images we'll just use the last one.
			if(m_collection.mountainImages.Count > currentMountain) {
				visualizer.SetSprites(m_collection.mountainImages[currentMountain]);
			} else {
				visualizer.SetSprites(m_collection.mountainImages[m_collection.mountainImages.Count - 1]);
			}
		}

		foreach(CollectionImageView iv in collectibleImages) {
			int itemQuantity = BingoPop.Get().Inventory.QuantityOfItem(iv.setData.ItemName);
			iv.numOwnedText.SetText(itemQuantity.ToString());
        }

		// Receives the mountain-relative points, e.g. 30 rather than 80.
		visualizer.UpdateRewardTiers(m_collection, pointsForCompletedTiers);
    }

	/// <summary>
	/// Does nothing when the event has no StageShortcut, and Setup hides the button in that case.
	/// </summary>
	public void OnPlayButtonClick() {
		if(m_collection.StageShortcut != null) {
			Hide();
			StageView.DoOpenStage(BingoPop.Get().stages.GetStage(m_collection.StageShortcut));
		}
    }

    protected void OnBackgroundLoaded(bool success, UnityEngine.Object sprite)
    {
        if (success)
        {
            m_backgroundImage.sprite = sprite as Sprite;
        }
        else
        {
            Debug.LogWarning("GlobalCollectionView - Couldn't load backgroup sprite!");
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    public override void Hide(float delay = 0)
    {
		base.Hide(delay);
	}

    /// <summary>
    /// Logs a collection_open analytics event with the event reference, so Setup must have set
    /// m_collection before Show runs.
    /// </summary>
    public override void Show(float delay = 0)
    {
        base.Show(delay);

		BPAnalyticsLogger.Get().Create(GameLogType.Lobby, "collection_open")
							   .EventData("collection_event", m_collection.reference)
							   .Send();
    }
}
