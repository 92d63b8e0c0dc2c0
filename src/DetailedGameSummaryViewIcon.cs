/*
 * Fills one summary icon from a reward: its sort order, icon sprite, singular or plural title, an
 * optional quantity badge, and up to two winnings rows taken from the winnings dictionary.
 */
using Bingo.ReferenceData;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Velrilix.Framework.Casual.Bingo;

public class DetailedGameSummaryViewIcon : MonoBehaviour
{
   public BPText titleText;
   public Image summaryIcon;
   public GameObject quantityBadge;
   public BPText quantityText;

   public DetailedGameSummaryViewIconWinnings winningsTemplate;
   public GameObject winningsList;

   public int sortOrder;
   private const int maxDisplayedWinnings = 2;

   public void Setup(BPCardCellReward reward, Dictionary<string, int> winnings)
   {
      // The panel sorts icons in ascending order of this value.
      sortOrder = reward.GetDisplayPriority();

      // Icon
      string assetPath = reward.GetSummaryIcon();
      // The sprite is assigned in the load callback, so it may appear after Setup returns.
      BingoPop.Get().Resources.LoadSprite(assetPath, (bool success, Sprite sprite) => summaryIcon.sprite = sprite);

      if (reward.ShouldDisplayItemName())
      {
         // The plural name is used only when the quantity is above one and a plural name exists.
         // For example, a quantity of 3 with an empty plural falls back to the singular name.
         if (reward.GetReward().QuantityMax > 1 && !string.IsNullOrEmpty(reward.m_summaryNamePlural))
         {
            titleText.SetText(reward.m_summaryNamePlural, true, false);
         }
         else
         {
            titleText.SetText(reward.m_summaryName, true, false);
         }
      }
      else
      {
         titleText.gameObject.SetActive(false);
      }
      

      if (reward.ShouldDisplayQuantity())
      {
         quantityBadge.SetActive(true);
         quantityText.SetText(reward.GetReward().GetQuantity().ToString(), true, false);
      }

      int winningsCount = 0;
      foreach (string itemName in winnings.Keys)
      {
         // Only the first two keys in the dictionary's enumeration order get a row; any others are
         // not shown.
         if (winningsCount >= maxDisplayedWinnings)
         {
            break;
         }

         winningsCount++;

         var winningsView = Instantiate(winningsTemplate);
         winningsView.Setup(itemName, winnings[itemName]);
         winningsView.transform.SetParent(winningsList.transform, false);

         winningsView.gameObject.SetActive(true);
      }

      
   }
}
