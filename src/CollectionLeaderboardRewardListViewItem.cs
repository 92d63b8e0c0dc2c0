/*
 * Row header showing a reward rank range. Single ranks 1 to 3 get the medal background, medal
 * outline colour, serif font at 48 and a localized ordinal. Every other range gets the generic
 * background, a dark red outline, another font at 32 and plain numbers. Long labels then shrink.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectionLeaderboardRewardListViewItem : MonoBehaviour
{
   public RectTransform prizeParent;
   public Image rankBackground;
   public Text rankText;
   
   /* Initializes this item.
    */
   public void Setup(int lower, int upper)
   {
      string val = string.Empty;

      // 1st place
      // 2nd place
      // 3rd place
      // everybody else
      if (lower == upper && upper <= 3)
      {
         // When lower equals upper but upper is 0 or below, no branch matches and the label stays
         // empty and unstyled.
         if (upper == 1)
         {
            rankBackground.sprite = Resources.Load<Sprite>(LeaderListViewItem.FirstPlaceBackgroundPath);
            rankBackground.gameObject.SetActive(true);

            SetOutlineColour(BPColor.DarkGold);

            rankText.font = Resources.Load<Font>("Fonts/HVDComicSerifPro");
            rankText.fontSize = 48;
            rankText.lineSpacing = 0.8f;

            val = LM.Text("BP#1st");
         }
         else if(upper == 2)
         {
            rankBackground.sprite = Resources.Load<Sprite>(LeaderListViewItem.SecondPlaceBackgroundPath);
            rankBackground.gameObject.SetActive(true);

            SetOutlineColour(BPColor.DarkSilver);

            rankText.font = Resources.Load<Font>("Fonts/HVDComicSerifPro");
            rankText.fontSize = 48;
            rankText.lineSpacing = 0.8f;

            val = LM.Text("BP#2nd");
         }
         else if (upper == 3)
         {
            rankBackground.sprite = Resources.Load<Sprite>(LeaderListViewItem.ThirdPlaceBackgroundPath);
            rankBackground.gameObject.SetActive(true);

            SetOutlineColour(BPColor.DarkBronze);

            rankText.font = Resources.Load<Font>("Fonts/HVDComicSerifPro");
            rankText.fontSize = 48;
            rankText.lineSpacing = 0.8f;

            val = LM.Text("BP#3rd");
         }
      }
      else
      {
         // This branch swaps the sprite but does not change whether rankBackground is active.
         rankBackground.sprite = Resources.Load<Sprite>(LeaderListViewItem.NthPlaceBackgroundPath);

         SetOutlineColour(BPColor.DarkRed);

         rankText.font = Resources.Load<Font>("Fonts/HammersmithOne");
         rankText.lineSpacing = 1;

         rankText.fontSize = 32;

         // Examples: 7–7 gives "7"; 4–10 gives "4-10".
         val = lower == upper ? lower.ToString() : lower + "-" + upper;
      }

      // set label text and shrink for long text
      rankText.text = val;
      // Shrinking overrides the sizes above: "100-250" (7 chars) drops to 24, and "1000-2500" (9
      // chars) drops to 18.
      if(val.Length >= 8)
      {
         rankText.fontSize = 18;
      }
      else if (val.Length >= 6)
      {
         rankText.fontSize = 24;
      }
   }

   private void SetOutlineColour(Color colour)
   {
      // Reuses the text's Outline component, or adds one when it is missing.
      Outline outline = rankText.gameObject.GetOrAddComponent<Outline>();
      outline.effectColor = colour;
   }
}
