using Bingo.ReferenceData;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Framework.Casual;

/// <summary>
/// Main collection event window: collectible counts, points, mountain visualizer and progress line.
/// </summary>
public class GlobalCollectionView : WindowController
{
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

	List<CollectionImageView> collectibleImages;
	int lastRank;

	float animation_CollectibleRedemptionTime;
	float animation_PrizeRedemptionTime;
	public static string WindowPrefab = "Prefabs/CollectionEvent/CollectionVisualView";

	CollectionVisualizer visualizer;
	string DefaultVisualizerPrefab = "Prefabs/CollectionEvent/Visualizers/DefaultMountain";

    /// <summary>
    /// Sends every owned collectible to the visualizer as particles, then starts the redeem and
    /// prize timers.
    /// </summary>
    public void AddAllItems()
    {
        bool isReadyToCollect = false;

        List<Reward> collectibleRewards = BingoPop.Get().m_rewardGroups.GetRewardGroup(m_collection.CollectiblesRewardGroupName).Rewards;
        for (int i = 0; i < collectibleRewards.Count; i++)
        {
			int quantity = BingoPop.Get().Inventory.QuantityOfItem(collectibleRewards[i].ItemName);
			// Index i must match the order of collectibleImages built in Setup, which skips
			// rewards with no catalogue item; a skipped item shifts this mapping.
			if(quantity == 0) continue;

			collectibleImages[i].SetParticleTarget(ParticleTarget);
			isReadyToCollect = true;
			collectibleImages[i].EmitParticles(visualizer.gameObject, quantity);
			
			NDGoals goals = BingoPop.Get().networkDataController.goals;
			var store = goals.GetActiveStore();
			store.TrackEventDelta("collection_event_items", quantity);
        }

		animation_CollectibleRedemptionTime = collectAnimationTime;
		animation_PrizeRedemptionTime = redeemAnimationTime;

		if(isReadyToCollect) {
			visualizer.CollectablesAdded();
		}
    }

	/// <summary>
	/// Two chained timers: collectibles are redeemed after 1 second, then prizes after the
	/// remaining prize time.
	/// </summary>
	protected override void Update () {
		base.Update();

		if(animation_CollectibleRedemptionTime > 0) {
			animation_CollectibleRedemptionTime -= Time.deltaTime;
			if(animation_CollectibleRedemptionTime <= 0) {
				int neededTier = m_collection.GetCurrentMountainTier().tier;
				m_collection.RedeemCollectibles();
				OnCollectiblesRedeemed();

				int tier = m_collection.GetCurrentMountainTier().tier;
				bool mountainCompleted = false;
				// A lower tier number after redemption means a new mountain started, so the old
				// one was finished.
				if (tier < neededTier || m_collection.IsCollectionComplete()) {
					mountainCompleted = true;
				}

				if(mountainCompleted) {
					// Adds 1.5 seconds so the completed-mountain display stays up before prizes
					// pay out.
					animation_PrizeRedemptionTime += collectAnimationTime * 1.5f;
					visualizer.SetMountainComplete(true);
				}
			}
		}

		if(animation_PrizeRedemptionTime > 0) {
			animation_PrizeRedemptionTime -= Time.deltaTime;
			if(animation_PrizeRedemptionTime <= 0) {
				visualizer.SetMountainComplete(false);
				if(m_collection.IsCollectionComplete()) {
					visualizer.SetEventComplete();
				}
				bool curPrize = m_collection.RedeemPrizes(UpdateVisualizer);
				if(curPrize) {
					visualizer.RewardTriggered();
                }
            }
        }
    }

    /// <summary>
    /// Order matters: UpdateData needs the visualizer, which loads asynchronously, so it is called
    /// again once the prefab arrives.
    /// </summary>
    public void Setup(CollectionEvent data)
    {
        Setup();

        m_collection = data;

        BingoPop.Get().Resources.LoadSprite(m_collection.BackgroundImage, OnBackgroundLoaded, false);

		OfflineWarningHelper.RegisterOnlineOnlyWindow(this);

        progressLine.Setup(m_collection.NumberOfMountains());
        addButtonText.SetText("Add " + m_collection.CurrencyDisplayName);
        titleText.SetText(m_collection.DisplayName);
        helpButton.url = m_collection.PopupWindow;

        List<Reward> collectibleRewards = BingoPop.Get().m_rewardGroups.GetRewardGroup(m_collection.CollectiblesRewardGroupName).Rewards;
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

            BingoPop.Get().Resources.LoadSprite(m_collection.CollectibleBackgroundImage, delegate(bool success, Sprite sprite) {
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

			imageView.pointsPrizeText.SetText(item.points + " PTS");
        }

		if(!string.IsNullOrEmpty(m_collection.VisualizerPath)) {
			DefaultVisualizerPrefab = m_collection.VisualizerPath;
		}

		BingoPop.Get().Resources.LoadGameObject(DefaultVisualizerPrefab, delegate(bool success, GameObject g) {
			if(success) {
				// Sibling index 1 places the visualizer just above the first child, behind the
				// rest of the window.
				visualizer = (Instantiate(g) as GameObject).GetComponent<CollectionVisualizer>();
				visualizer.gameObject.transform.SetParent(transform, false);
				visualizer.gameObject.transform.SetSiblingIndex(1);
				visualizer.Setup(m_collection);

				UpdateData();

				visualizer.SetProgress(m_collection.MountainProgress(), false);
				if(m_collection.IsCollectionComplete()) {
					visualizer.SetEventComplete();
				}
			} else {
				Debug.LogWarning("Failed to load a collectionvisualizer prefab");
			}
		},false);

		UpdateProgressBar(false);

        // Runs before the visualizer may exist; UpdateData dereferences it.
        UpdateData();

        bool showLeaderboards = BingoPop.Get().features.GetValue("show_collection_leaderboards") && data.hasLeaderboard;
        leaderboardButton.SetActive(showLeaderboards);
        if(showLeaderboards)
        {
            leaderboardButton.GetComponent<BDOpenCollectionLeaderboard>().leaderboardName = data.reference;
        }

        GoToStageButton.SetActive(m_collection.StageShortcut != null);

		// If you start a collection on the last collectable, we need to jump immediately.
		animation_CollectibleRedemptionTime = 0f;
		// Starting the prize timer here pays out a tier already reached when the window opens,
		// without any new collectibles.
		animation_PrizeRedemptionTime = redeemAnimationTime;
		lastRank = m_collection.GetCurrentMountainTier().mountain;
    }



	/// <summary>
	/// Moving to a new mountain skips the animated fill; UpdateVisualizer handles that case after
	/// prizes.
	/// </summary>
	void OnCollectiblesRedeemed() {
		if(m_collection.GetCurrentMountainTier().mountain > lastRank) {

			lastRank = m_collection.GetCurrentMountainTier().mountain;

		} else {
			visualizer.SetProgress(m_collection.MountainProgress(), true);
		}

		UpdateProgressBar(true);

        BingoPop.Get().networkDataController.leaderboards.PostLeaderboardUpdate(m_collection.GetProgressQuantity(), "collection_event", null, m_collection.reference);
    }

	void UpdateProgressBar(bool animated) {
		var mountainProgress = m_collection.MountainProgress();			
		var currentMountain = m_collection.GetCurrentMountainTier().mountain;			
		// Take care of the super duper special special case for predicted system...if mountain progress is 1, we should take one more step
		if (mountainProgress >= 1 && currentMountain == m_collection.NumberOfMountains() - 1) {
			currentMountain++;
		}
		progressLine.UpdateProgressForCollection(mountainProgress, currentMountain, animated);

	}

	void UpdateVisualizer() {
		visualizer.SetMountainComplete(false);
		UpdateData();
		if(!visualizer.isAnimating) visualizer.SetProgress(m_collection.MountainProgress(), false);
    }

	/// <summary>
	/// Points are shown relative to the current mountain: 1200 total with the previous mountain
	/// ending at 1000 and this one at 1500 reads 200/500.
	/// </summary>
	void UpdateData() {

		RDCollectionRewardData currentTierData = m_collection.GetCurrentMountainTier();
		var pointsForCompletedTiers = m_collection.GetProgressQuantity();

		collectionText.SetText(pointsForCompletedTiers + " PTS");

		visualizer.SetMainText("" + m_collection.mountainName + " " + (currentTierData.mountain + 1) + "/" + m_collection.NumberOfMountains());

		var lastTierForMountain = m_collection.GetFinalMountainTier(currentTierData.mountain);

		int overallPointsRequired = m_collection.GetTierCost(lastTierForMountain);
		int pointsRequired = overallPointsRequired;

		if(currentTierData.mountain > 0) {
			var lastTierOfPreviousMountain = m_collection.GetFinalMountainTier(currentTierData.mountain - 1);
			var pointsForPreviousTiers = m_collection.GetTierCost(lastTierOfPreviousMountain);

			pointsForCompletedTiers -= pointsForPreviousTiers;
			pointsRequired -= pointsForPreviousTiers;
		}

		visualizer.SetProgressText(pointsForCompletedTiers + "/" + pointsRequired + " Points");

		if(m_collection.mountainImages != null && m_collection.mountainImages.Count > 0) {
			// NOTE: If the backend doesn't give us enough images we'll just use the last one.
			if(m_collection.mountainImages.Count > currentTierData.mountain) {
				visualizer.SetSprites(m_collection.mountainImages[currentTierData.mountain]);
			} else {
				visualizer.SetSprites(m_collection.mountainImages[m_collection.mountainImages.Count - 1]);
			}
		}

		foreach(CollectionImageView iv in collectibleImages) {
			int itemQuantity = BingoPop.Get().Inventory.QuantityOfItem(iv.setData.ItemName);
			iv.numOwnedText.SetText(itemQuantity.ToString());
        }

		visualizer.UpdateRewardTiers(m_collection, pointsForCompletedTiers);
    }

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

    /// <summary>
    /// Closing the window triggers any goals the collection run completed but did not redeem.
    /// </summary>
    public override void Hide(float delay = 0)
    {
		base.Hide(delay);
	
		NDGoals goals = BingoPop.Get().networkDataController.goals;
		goals.GetActiveStore().TriggerUnredeemedGoals(null);
	}

    public override void Show(float delay = 0)
    {
        base.Show(delay);

		BPAnalyticsLogger.Get().Create(GameLogType.Lobby, "collection_open")
							   .EventData("collection_event", m_collection.reference)
							   .Send();
    }
}
