/*
 * Collects game rewards into groups, shows one summary icon per group on a panel that slides in,
 * then feeds every individual reward to a totals bar at one per frame, and can slide the panel out
 * after a timer. Callers add rewards with AddReward or AddRewards and then call Show; the grouping
 * and the show-by-item-name flag are shared state that Show reads. When the slide-in ends,
 * OnPanelShown queues the rewards, and Update drains that queue and runs the hide countdown.
 * IsComplete turns true only once the hide animation finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Velrilix.Library.Animation;
using Bingo.ReferenceData;
using Velrilix.Framework.Casual;
using RDRewardGroup = Bingo.ReferenceData.RDRewardGroup;

public class GameSummaryViewIconPanel : MonoBehaviour {
	public GameSummaryViewIcon 		iconTemplate;
    
    public float					Lifetime		= 5f;
	public float					CardWidth		= 100f;
    public float                    ShowDuration    = 1f;
    public float                    HideDuration    = 1f;

	protected List<GameSummaryViewIcon> 							m_visibleIcons 		= new List <GameSummaryViewIcon>();
	/// <summary>
	/// Rewards grouped by display key; each list is merged into one amount and becomes at most one
	/// icon.
	/// </summary>
	protected Dictionary<string, List<GameRewardData>>				m_rewardsToShow		= new Dictionary<string, List<GameRewardData>>();
	/// <summary>
	/// Seconds left before auto-hide; Update counts down only while this is positive, so -1
	/// disables hiding.
	/// </summary>
	protected float													m_timeUntilHide		= 999f;
    protected Vector2                                               m_hidePosition;
    protected bool                                                  m_bHideCompleted;

    protected bool m_bShowByItemNameCounts = false;

    protected GameSummaryViewTotals m_totalsBar;

    void Awake() {
		if(iconTemplate.gameObject.activeSelf){
			iconTemplate.gameObject.SetActive(false);
		}
	}

	void Start () {
	}

    public bool IsComplete() {
        return m_bHideCompleted;
    }

	public void AddRewards(Dictionary<RDRewardGroup.eRewardType, List<GameRewardData>> rewards, bool showByItemNameCounts) {
        // The flag is stored before adding because AddReward reads it to pick each key; the
        // reward-type keys of the dictionary are not used for grouping.
        m_bShowByItemNameCounts = showByItemNameCounts;

		foreach(RDRewardGroup.eRewardType type in rewards.Keys){
			List<GameRewardData> list = rewards[type];
			foreach(GameRewardData data in list){
				AddReward( data );
			}
		}
	}

	public void AddReward(GameRewardData reward){
		// The key decides grouping: rewards with the same summary name merge, and collection tiles
		// group by icon path. In item-name mode the catalog item's name is used, or the raw
		// ItemName when BingoPop is absent; when the catalog has no such item, the earlier key is
		// kept.
		string key = reward.m_summaryName;
        if (reward.m_type == RDRewardGroup.eRewardType.CollectionTile)
        {
            key = reward.m_summaryIconPath;
        }
       
        if (m_bShowByItemNameCounts) {
            if (BingoPop.Get() == null) {
                key = reward.m_rewardData.ItemName;
            } else {
                RDLegacyCollectibleItem item  = null;
                if (BingoPop.Get() != null)
                {
                    item = BingoPop.Get().Catalogs.GetCollectibleItem(reward.m_rewardData.ItemName);
                }
                if(item != null) {
                    key = item.name;
                }
            }
        }

        if(!m_rewardsToShow.ContainsKey(key)){
			m_rewardsToShow.Add(key, new List<GameRewardData>());
		}
		m_rewardsToShow[key].Add(reward);
	}

	/// <summary>
	/// Per-type cap on a group's amount: 1 for the three medal types, and -1, meaning no cap, for
	/// every other type.
	/// </summary>
	private int GetMaxRewardCount(RDRewardGroup.eRewardType type) {
		if(type == RDRewardGroup.eRewardType.BingoMedal1 || type == RDRewardGroup.eRewardType.BingoMedal2 || type == RDRewardGroup.eRewardType.BingoMedal3){
			return 1;
		}
		return -1;
	}

	public void Show(Vector2 spawnStart, Vector2 spawnEnd, Vector2 hidePosition, bool autoHide, GameSummaryViewTotals totalsBar, int totalBingos) {
        m_totalsBar = totalsBar;
        if (autoHide){
			m_timeUntilHide = Lifetime;
		}else{
			m_timeUntilHide = -1f;
		}

        m_bHideCompleted = false;
        m_hidePosition   = hidePosition;
		
        foreach(string key in m_rewardsToShow.Keys){

			// Only the first reward of a group is checked for visibility, and its reward data is
			// cloned as the template for the merged icon.
			if( m_rewardsToShow[key].Count > 0  
            && m_rewardsToShow[key][0].IsVisibleOnGameSummary() ){
				List<GameRewardData> rewardList = m_rewardsToShow[key];

                Reward amountReward = rewardList[0].m_rewardData.Clone();
                amountReward.QuantityMax = amountReward.QuantityMin = 0;
                amountReward.NumRewardsMin = amountReward.NumRewardsMax = 1;
                
                int amount = 0;
                // The amount is the number of rewards in count mode and the sum of summary values
                // otherwise; for example, values 50, 50 and 100 give 200, or 3 when counting.
                if(rewardList[0].m_summaryUseCount || m_bShowByItemNameCounts)
                {
                    amount = rewardList.Count;
                }
                else
                {
                    foreach (GameRewardData item in rewardList)
                    {
                        amount += item.m_summaryValue;
                    }
                }

                // Medal groups are capped, so two BingoMedal1 rewards counted as 2 show as 1.
                int maxAllowed = GetMaxRewardCount(rewardList[0].m_type);
				if(maxAllowed >= 0){
					amount = Mathf.Clamp(amount, 0, maxAllowed);
				}

                amountReward.QuantityMax = amountReward.QuantityMin = amount;

				// Groups whose amount ends at 0 get no icon. The title is set to the key, so in
				// item-name mode it shows the item name.
				if(amount > 0){
                    GameRewardData data = new GameRewardData(amountReward, rewardList[0]);
                    data.m_summaryValue = amount;
                    data.m_summaryName = key;
                    
					GameSummaryViewIcon icon  = Instantiate(iconTemplate) as GameSummaryViewIcon;
                    icon.Setup(data, m_bShowByItemNameCounts);

					icon.gameObject.transform.SetParent(this.gameObject.transform, false);
					icon.gameObject.SetActive(true);
					
					m_visibleIcons.Add(icon);
				}
			}
		}

		// EXTREMELY bad hack
		if (totalBingos <= 0) {
			// With no bingos, one extra icon is added from a zero-quantity SingleBingo reward,
			// after any group icons.
			Reward noBingo = new Reward("No Bingo");
			noBingo.SetQuantity(0);
			GameRewardData rewardData = new GameRewardData(noBingo, RDRewardGroup.eRewardType.SingleBingo );

			GameSummaryViewIcon icon  = Instantiate(iconTemplate) as GameSummaryViewIcon;
            icon.Setup(rewardData, m_bShowByItemNameCounts);

			icon.gameObject.transform.SetParent(this.gameObject.transform, false);
			icon.gameObject.SetActive(true);
			
			m_visibleIcons.Add(icon);
		}

        this.gameObject.transform.localPosition = spawnStart;
		// OnPanelShown runs when the slide-in ends, and that is what starts reporting to the
		// totals bar.
		VelrilixAnim.Get().Translate(this.gameObject, spawnStart, spawnEnd, ShowDuration, OnPanelShown);
    }


    /// <summary>
    /// Queues every individual reward rather than the merged groups, so the totals bar adds each
    /// one. Without a totals bar nothing is queued and reporting never starts.
    /// </summary>
    private void OnPanelShown() {
        if (m_totalsBar == null)
        {
            return;
        }

        if(m_totalsBar != null)
        {
            foreach (string key in m_rewardsToShow.Keys)
            {
                List<GameRewardData> rewardList = m_rewardsToShow[key];
                foreach (GameRewardData item in rewardList)
                {
					reportAnimQueue.Enqueue(item);
                }
            }
        }
		animateRewards = true;
    }
	private Queue<GameRewardData> reportAnimQueue = new Queue<GameRewardData>();
	private bool animateRewards = false;
	/// <summary>
	/// Reports one reward per call: collection tiles are dequeued without being reported, medals
	/// also play a sound, and an empty queue stops the per-frame reporting.
	/// </summary>
	private void ReportNext(){
		if (reportAnimQueue.Count > 0) {
            GameRewardData itemData = reportAnimQueue.Dequeue();
			if(itemData.m_type == RDRewardGroup.eRewardType.CollectionTile){
				return;
			}
			if(itemData.m_type == RDRewardGroup.eRewardType.BingoMedal1
				|| itemData.m_type == RDRewardGroup.eRewardType.BingoMedal2
				|| itemData.m_type == RDRewardGroup.eRewardType.BingoMedal3) {
				BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnBingoMedalEarned, -1);
			}
			m_totalsBar.ReportReward(itemData.m_rewardData.ItemName, itemData.m_rewardData.GetQuantity());
		} else {
			animateRewards = false;
		}
	}

	private void Hide(Vector2 hiddenPosition) {
        // The hide slide starts from the current position, and its callback sets the flag read by
        // IsComplete.
        VelrilixAnim.Get().Translate(this.gameObject, this.gameObject.transform.localPosition, hiddenPosition, HideDuration, (() => m_bHideCompleted = true));
    }
	
	void Update () {
		if (animateRewards) {
			ReportNext();
		}
		// Once the countdown crosses zero it stays non-positive, so Hide runs once; with autoHide
		// off, it never runs from here.
		if( m_timeUntilHide > 0){
			m_timeUntilHide -= Time.deltaTime;
			if( m_timeUntilHide <= 0){
				Hide(m_hidePosition);
			}
		}
	}
}
