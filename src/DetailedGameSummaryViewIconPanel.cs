/*
 * Groups a set of rewards by display category and shows one icon per category. It then tallies
 * cash, tokens and XP into a totals bar and slides itself away. AddRewards must run before Show,
 * since Show builds its icons from the grouped rewards. After Show, Update waits one second before
 * OnPanelShown fires the revealed callback and starts the tally. With auto-hide on, Update also
 * counts down Lifetime before Hide moves the panel to the hide position. The owning window polls
 * IsComplete, which turns true only when that move finishes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Velrilix.Library.Animation;
using Bingo.ReferenceData;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Bingo;


public class DetailedGameSummaryViewIconPanel : MonoBehaviour
{
   //prefabs, to be duplicated and populated on Setup and the animation settings
   public DetailedGameSummaryViewIcon iconTemplate;
   public float Lifetime = 5.0f;
   public float ShowDuration = 1.0f;
   public float HideDuration = 1.0f;


   //translation vectors
   protected Vector2 m_hidePosition;

   //booleans to determine if the animations have completed
   protected bool m_bHideCompleted = false;
   protected List<DetailedGameSummaryViewIcon> m_visibleIcons = new List<DetailedGameSummaryViewIcon>();

   /// <summary>
   /// Keyed by the display category chosen in AddReward. Each list holds every reward in that
   /// category.
   /// </summary>
   protected Dictionary<string, List<BPCardCellReward>> m_rewardsToShow = new Dictionary<string, List<BPCardCellReward>>();

   //time until the panel should hide
   protected float m_timeUntilHide = 999;
   /// <summary>
   /// Seconds until OnPanelShown runs. A negative value means no reveal is pending.
   /// </summary>
   private float m_revealDelay = -1;

   protected DetailedGameSummaryViewTotals m_totalsBar;
   private Action onPanelRevealed;
   private Action onTallyComplete;


   void Awake()
   {
      // Hides the template so that only its copies appear.
      if (iconTemplate.gameObject.activeSelf)
      {
         iconTemplate.gameObject.SetActive(false);
      }
   }

   void Start()
   {

   }

   /// <summary>
   /// Becomes true only in the hide animation's completion callback, after which the owning window
   /// destroys the panel.
   /// </summary>
   public bool IsComplete()
   {
      return m_bHideCompleted;
   }

   public void AddRewards(Dictionary<EBPRewardType, List<BPCardCellReward>> rewards)
   {
      foreach (EBPRewardType type in rewards.Keys)
      {
         List<BPCardCellReward> typedRewards = rewards[type];

         foreach (BPCardCellReward reward in typedRewards)
         {
            AddReward(reward);
         }
      }
   }

   public void AddReward(BPCardCellReward reward)
   {
      //Check to see if this is a single collection star or not
      bool isLeafCollectionStar = false;
      // A collection star whose item matches an active collection event is flagged as a leaf star
      // before its summary names are set.
      if (reward.RewardType == (int) EBPRewardType.CollectionStar)
      {
         DateTime utcNow = BingoPop.Get().m_time.UtcNow();
         List<FarmCollectionEvent> events = BingoPop.Get().farmCollectionEvents.GetActiveCollectionEvents(utcNow);
         foreach (FarmCollectionEvent eventObject in events)
         {
            if (reward.GetReward().ItemName == eventObject.CollectionItemRef)
            {
               isLeafCollectionStar = true;
               break;
            }
         }
      }

      // This comes before the grouping below, which reads the reward's summary name and icon path.
      reward.SetDetailedSummaryNames(isLeafCollectionStar);

      // Determine the category this reward should be grouped into. For most reward types, this will be the same category as the reward itself.
      // For some rewards, we're handling things a little differently. You can see the special cases handled in that logic below.
      string category = reward.m_summaryName;

      if (reward.RewardType == (int)EBPRewardType.CollectionStar)
      {
         // Collection stars are grouped by icon path, so stars that share an icon become a single
         // icon.
         category = reward.m_summaryIconPath;
      }
      else if (reward.RewardType == (int)EBPRewardType.SpecialObjectPayout)
      {
         // Payout rewards are keyed by the enum name so that Show can find them when building
         // special object and map piece icons.
         category = EBPRewardType.SpecialObjectPayout.ToString();
      }
      else if (reward.RewardType == (int)EBPRewardType.MapPayout)
      {
         category = EBPRewardType.MapPayout.ToString();
      }

      if (!m_rewardsToShow.ContainsKey(category))
      {
         m_rewardsToShow.Add(category, new List<BPCardCellReward>());
      }
      m_rewardsToShow[category].Add(reward);
   }

   /// <summary>
   /// Returns the display cap for a reward type, where -1 means no cap. Medals are capped at 1.
   /// </summary>
   private int GetMaxRewardCount(EBPRewardType type)
   {
      // Only medal rewards are clamped for DGSV display. Each cell can provide many of the other reward types.
      if (type == EBPRewardType.BingoMedal1 || type == EBPRewardType.BingoMedal2 || type == EBPRewardType.BingoMedal3)
      {
         return 1;
      }

      return -1;
   }

   public void Show(Vector2 hidePosition, bool autoHide, DetailedGameSummaryViewTotals totalsBar, Action panelRevealedCallback, Action tallyCompleteCallback)
   {
      m_totalsBar = totalsBar;
      onPanelRevealed = panelRevealedCallback;
      onTallyComplete = tallyCompleteCallback;

      // Auto-hide uses Lifetime. A value of -1 makes Update skip the hide countdown, so the panel
      // stays up.
      if (autoHide)
      {
         m_timeUntilHide = Lifetime;
      }
      else
      {
         m_timeUntilHide = -1;
      }

      m_bHideCompleted = false;
      m_hidePosition = hidePosition;

      foreach (string bpType in m_rewardsToShow.Keys)
      {
         // A category is skipped when it is empty or when its first reward is not visible on the
         // summary. The first reward stands for the whole group.
         if (m_rewardsToShow[bpType].Count <= 0 || !m_rewardsToShow[bpType][0].IsVisibleOnDetailedGameSummary())
         {
            continue;
         }

         List<BPCardCellReward> typedRewards = m_rewardsToShow[bpType];
         Dictionary<string, int> typedWinnings = new Dictionary<string, int>();

         // A clone of the first reward serves as the template for the combined icon, and its
         // quantity is filled in below.
         Reward typedReward = typedRewards[0].GetReward().Clone();
         typedReward.QuantityMin = typedReward.QuantityMax = 0;
         typedReward.NumRewardsMin = typedReward.NumRewardsMax = 1;

         // the total quantity of items that were rewarded
         int totalQuantity = typedRewards.Count;

         // For collection stars, the shown quantity is the sum of the star quantities, e.g. stars
         // worth 2, 1 and 2 show 5. For other types it is the number of rewards in the group.
         if (typedRewards[0].RewardType == (int) EBPRewardType.CollectionStar)
         {
            typedWinnings["collectionPoints"] = 0;
            foreach (BPCardCellReward collectableStar in typedRewards)
            {
               typedWinnings["collectionPoints"] += collectableStar.GetReward().GetQuantity();
            }
            totalQuantity = typedWinnings["collectionPoints"];
         }
         else
         {
            List<BPCardCellReward> rewardListToUse = typedRewards;

            // Special objects and map pieces list the winnings of their payout groups when those
            // groups exist, otherwise their own rewards.
            if (typedRewards[0].RewardType == (int)EBPRewardType.SpecialObject)
            {
               if (m_rewardsToShow.ContainsKey(EBPRewardType.SpecialObjectPayout.ToString()))
               {
                  rewardListToUse = m_rewardsToShow[EBPRewardType.SpecialObjectPayout.ToString()];
               }
            }
            else if (typedRewards[0].RewardType == (int)EBPRewardType.MapPiece)
            {
               if (m_rewardsToShow.ContainsKey(EBPRewardType.MapPayout.ToString()))
               {
                  rewardListToUse = m_rewardsToShow[EBPRewardType.MapPayout.ToString()];
               }
            }

            foreach (BPCardCellReward reward in rewardListToUse)
            {
               string rewardItemName = reward.GetReward().ItemName;
               if (!typedWinnings.ContainsKey(rewardItemName))
               {
                  typedWinnings[rewardItemName] = 0;
               }
               // Winnings are summed per item name, e.g. cash 100, cash 50 and tokens 2 give cash
               // 150 and tokens 2.
               typedWinnings[rewardItemName] += reward.GetReward().GetQuantity();
            }

            int maxCount = GetMaxRewardCount((EBPRewardType) typedRewards[0].RewardType);
            if (maxCount >= 0)
            {
               // Medal groups are clamped, so three first-place medals display as 1.
               totalQuantity = Mathf.Clamp(totalQuantity, 0, maxCount);
            }
         }

         typedReward.QuantityMax = typedReward.QuantityMin = totalQuantity;

         // A category whose total ends at zero gets no icon.
         if (totalQuantity > 0)
         {
            BPCardCellReward rewardForSingleIcon = new BPCardCellReward(typedReward, typedRewards[0]);

            DetailedGameSummaryViewIcon rewardIcon = Instantiate(iconTemplate);
            rewardIcon.Setup(rewardForSingleIcon, typedWinnings);
            m_visibleIcons.Add(rewardIcon);
         }


      }

      // Sorts in ascending sortOrder. The icons are then parented in that order, which sets their
      // sibling order.
      m_visibleIcons.Sort(delegate(DetailedGameSummaryViewIcon x, DetailedGameSummaryViewIcon y) { return x.sortOrder.CompareTo(y.sortOrder); });
      foreach (DetailedGameSummaryViewIcon icon in m_visibleIcons)
      {
         icon.gameObject.transform.SetParent(gameObject.transform, false);
         icon.gameObject.SetActive(true);
      }

      // Update counts this down and calls OnPanelShown after one second.
      m_revealDelay = 1;

      BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnDetailedGameSummaryReveal);
   }

   private void OnPanelShown()
   {
      if (this.onPanelRevealed != null)
      {
         this.onPanelRevealed();
      }

      // kick off totals bar animations
      if (m_totalsBar == null)
      {
         return;
      }

      // Only cash, XP and tokens are tallied; other item names are skipped. Amounts are summed
      // across every category, payout groups included.
      Dictionary<string, int> animatingCurrency = new Dictionary<string, int>()
      {
         {"cash", 0},
         {"xp", 0 },
         {"tokens", 0 }
      };

      foreach (string bpType in m_rewardsToShow.Keys)
      {
         foreach (BPCardCellReward reward in m_rewardsToShow[bpType])
         {
            string rewardItemName = reward.GetReward().ItemName;
            if (!animatingCurrency.ContainsKey(rewardItemName))
            {
               continue;
            }

            animatingCurrency[rewardItemName] += reward.GetReward().GetQuantity();
         }
      }

      m_totalsBar.TallyRewards(animatingCurrency["cash"], animatingCurrency["tokens"], animatingCurrency["xp"], this.onTallyComplete);


   }

   private void Hide(Vector2 hiddenPosition)
   {
      // The completion callback sets the flag that IsComplete reports.
      VelrilixAnim.Get().Translate(gameObject, gameObject.transform.localPosition, hiddenPosition, HideDuration, () =>
      {
         m_bHideCompleted = true;
      }, 0, VelrilixAnimEaseType.EaseInOutElastic);
   }

   void Update()
   {
      if (m_revealDelay > 0)
      {
         m_revealDelay -= Time.deltaTime;

         if (m_revealDelay <= 0)
         {
            this.OnPanelShown();
         }
      }

      // Check to see if should be hiding
      if (m_timeUntilHide > 0)
      {
         // A value of -1 never counts down. The hide runs once, when the timer crosses zero.
         m_timeUntilHide -= Time.deltaTime;
         if (m_timeUntilHide <= 0)
         {
            Hide(m_hidePosition);
         }
      }
   }
}
