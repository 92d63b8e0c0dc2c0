/*
 * Fills a reward row from a Reward. The icon path comes from the game's item lookup and loads
 * asynchronously, while the amount and name labels are set right away.
 */
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Framework.Casual;
using Bingo.ReferenceData;

public class RewardItemView : MonoBehaviour {
    public Image m_icon;
    public BPText m_amountText;
		
		public BPText m_itemText;

    public void SetReward(Reward reward)
    {
        SetImage(BingoPop.Get().GetImageForItem(reward.ItemName));
        SetAmountText(reward.GetQuantity().ToString());
				SetNameText(reward.ItemName);
    }

    public void SetImage(string imagePath)
    {
        BingoPop.Get().Resources.LoadSprite(imagePath, (success, sprite)=>
        {
            if(success)
            {
                m_icon.sprite = sprite;
            }
            else
            {
                Debug.LogError("Failed to load reward info's image at: " + imagePath);
                // On a failed load the icon is made fully transparent rather than left showing its
                // previous sprite.
                m_icon.color = new Color(0, 0, 0, 0);
            }
        });
    }

    public void SetAmountText(string amount)
    {
        // The text labels are optional; a null label is skipped.
        if(m_amountText != null)
        {
            m_amountText.SetText(amount);
        }
    }
		
		 public void SetNameText(string name)
    {
        if(m_itemText != null)
        {
            m_itemText.SetText(name);
        }
    }

 
}
