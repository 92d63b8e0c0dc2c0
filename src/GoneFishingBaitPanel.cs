/*
 * Shows one bait grade's image and cost. When pressed, it passes its stored type and cost to the
 * owning BaitView.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoneFishingBaitPanel : MonoBehaviour
{
    [Header("Visual Components")]
    public Image BaitImage;
    public BPText BaitCost;
    public BPDynamicImage BaitCurrency;
    public BPText BaitGrade;
    public BPText BaitDescription;
    public BaitView baitView;

    private string baitType;
    private int baitCost;

    public void SetBaitType(string ibaitType, int ibaitCost, string baitImagePath)
    {
        // A null or empty path leaves the current image in place, and so does a failed load.
        if (!string.IsNullOrEmpty(baitImagePath))
        {
            BingoPop.Get().Resources.LoadSprite(baitImagePath, delegate(bool success, Sprite sprite)
            {
                if (success)
                {
                    BaitImage.sprite = sprite;
                }
            });
        }

        baitType = ibaitType;
        baitCost = ibaitCost;
        // Costs of zero or below show as Free.
        BaitCost.SetText(ibaitCost > 0 ? ibaitCost.ToString() : "Free");
    }

    public void BaitButtonPressed()
    {
        baitView.BaitButtonPressed(baitCost, baitType);
    }
}
