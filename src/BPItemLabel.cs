/*
 * Shows an item quantity on the sibling BPText. It either hands the quantity to an
 * AnimatedCountingLabel or formats it with the format that TranslationKey picks, passing that
 * format through LM.Text when localized. lastQuantity does two jobs: it chooses the singular or
 * plural format, and it decides whether the next update animates.
 */
using UnityEngine;

[RequireComponent(typeof(BPText))]
public class BPItemLabel : MonoBehaviour
{
   public string itemKey;
   public bool localized;
   public string formatString = "{0:F0}";
   public bool usePluralFormat;
   public string pluralFormat = "{0:F0}";

   private int lastQuantity;

   public string TranslationKey
   {
      // The choice is based on lastQuantity, so UpdateText stores the new quantity before reading
      // this property.
      get
      {
         string localizedFormat = formatString;
         if (usePluralFormat && lastQuantity != 1)
         {
            localizedFormat = pluralFormat;
         }
         return localizedFormat;
      }
   }

   void Awake()
   {
      this.enabled = false;
   }

   void Start()
   {
      UpdateText(0);
   }

   private void RefreshCulture()
   {
      if (localized && gameObject.GetComponent<AnimatedCountingLabel>() == null)
      {
         UpdateText(lastQuantity);
      }
   }

   private void UpdateText(int quantity, bool animated=false)
   {
      AnimatedCountingLabel animatedLabel = gameObject.GetComponent<AnimatedCountingLabel>();

      /* 
      only animate if the label has been set before
      */

      bool animatedFlag = animated || lastQuantity != 0;

      // animatedFlag was computed from the previous value before this overwrite, and a previous 0
      // counts as "never set". So 0→50 snaps, 50→80 animates, 80→0 animates, and then 0→30 snaps
      // again.
      lastQuantity = quantity;

        if (animatedLabel != null)
      {
         bool animate = false;
         if (animatedFlag)
         {
            animate = true;
         }

         animatedLabel.SetCount(quantity, animate);
      }
      else
      {
         string text;
         if (localized)
         {
            text = string.Format(LM.Text(TranslationKey), quantity);
         }
         else
         {
            text = string.Format(TranslationKey, quantity);
         }
         // BPText is required by the attribute, but the text is still only set when the component
         // is found.
         BPText textInstance = GetComponent<BPText>();

         if (textInstance != null)
         {
            GetComponent<BPText>().SetText(text);
         }
      }
   }

   private void QuantityChanged(object sender, object key, int quantity, int oldQuantity)
   {
      UpdateText(quantity);
   }
}
