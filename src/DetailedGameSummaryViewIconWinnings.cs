/*
 * Shows one winnings row: an icon picked from the item name, plus the quantity with thousands
 * separators. Cash, tokens and XP have fixed icons and puzzle pieces get the postcard icon. Any
 * other item hides the icon and shows only the number.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DetailedGameSummaryViewIconWinnings : MonoBehaviour
{
   public BPText quantityText;
   public BPDynamicImage icon;

   public void Setup(string itemName, int quantity)
   {
      string iconPrefabPath = null;

      switch (itemName)
      {
         case "cash":
            iconPrefabPath = "Sprites/Icons/iconCash";
            break;   


         case "tokens":
            iconPrefabPath = "Sprites/Icons/iconTokens";
            break;   


         case "xp":
            iconPrefabPath = "Sprites/Icons/iconXP";
            break;
      }

      if (ItemConstants.Puzzle.IsPuzzlePiece(itemName))
      {
         iconPrefabPath = "Sprites/Icons/iconPostcards";
      }

      if (String.IsNullOrEmpty(iconPrefabPath))
      {
         icon.gameObject.SetActive(false);
      }
      else
      {
         icon.SetBaseSprite(iconPrefabPath);
      }

      quantityText.SetText(TextHelper.AddThousandsSeperators(quantity), true,false);
   }
}
