/*
 * Shows an integer quantity on the sibling BPText. If an AnimatedCountingLabel is present it hands
 * the quantity to that label; otherwise it formats the quantity with formatString or pluralFormat,
 * first passing the format through LM.Text when localized. lastQuantity keeps the last value so
 * that RefreshText and RefreshCulture can redraw it.
 */
using UnityEngine;

[RequireComponent(typeof(BPText))]
public class BPInventoryKVLabel : MonoBehaviour
{
   public bool localized;
   public string formatString = "{0:F0}";
   public bool usePluralFormat;
   public string pluralFormat = "{0:F0}";

   private int lastQuantity;

   void Start()
   {
      UpdateText(0);
    }

   void OnDestroy()
   {
   }

   private void RefreshCulture()
   {
      // Skipped when an AnimatedCountingLabel is present, because that label formats its own text.
      if (localized && gameObject.GetComponent<AnimatedCountingLabel>() == null)
      {
         RefreshText();
      }
   }
    
   public void RefreshText()
   {
      
         UpdateText(lastQuantity);
      
   }

   private void UpdateText(int quantity, bool animated=false)
   {
      lastQuantity = quantity;

      AnimatedCountingLabel animatedLabel = gameObject.GetComponent<AnimatedCountingLabel>();
      if (animatedLabel != null)
      {
         animatedLabel.SetCount(quantity, animated);
      }
      else
      {
         string localizedFormat = formatString;
         // The plural format applies to every quantity except exactly 1, including 0 and negative
         // numbers.
         if (usePluralFormat && quantity != 1)
         {
            localizedFormat = pluralFormat;
         }
         string text;
         if (localized)
         {
            text = string.Format(LM.Text(localizedFormat), quantity);
         }
         else
         {
            text = string.Format(localizedFormat, quantity);
         }

         GetComponent<BPText>().SetText(text);
      }
   }

   private void QuantityChanged(object sender, object key, int quantity, int oldQuantity)
   {
      // While the component is disabled the change is dropped, and lastQuantity keeps the older
      // value.
      if (enabled)
      {
         UpdateText(quantity);
      }
   }
}
