/*
 * Creates the reward icon for one tier line, choosing both the sprite path and the icon prefab
 * from the reward and its state. The icon is placed at the centre of rewardIconTransform.
 */
using Bingo.ReferenceData;
using CollectionEvent = Velrilix.Framework.Casual.Events.Collections.CollectionEvent;
using UnityEngine;
using UnityEngine.UI;

public class TierLineView : MonoBehaviour
{
    public GameObject defaultIconPrefab;
    public GameObject fragmentRewardBuilderIconPrefab;

    public RectTransform rewardIconTransform;
    public Image rewardTab;
    public BPText rewardText;

    /// <summary>
    /// Hidden rewards show a brown chest, or a red one for the final tier. Shown rewards that are
    /// completed show a green check, and the rest use the item's own inventory sprite.
    /// </summary>
    public void Initialize(CollectionEvent collectionData, string itemName, bool isComplete, bool showReward, bool isFinalTier, TutorialController tutorialController)
    {
        string icon;
        if (!showReward) {
            icon = "Assets/Resources/Sprites/Icons/chestBrown.png";
            if (isFinalTier) {
                icon = "Assets/Resources/Sprites/Icons/chestRed.png";
            }
        } else if (isComplete) {
            icon = "Assets/Resources/Sprites/Collections/completedcheckGreen.png";
        } else {
            icon = InventoryHelper.GetInventoryItemSpritePath(itemName);
        }

        GameObject go;

        RDDauberItem dauberItem = BingoPop.Get().Catalogs.GetDauberItem(itemName);
        // Items found in the dauber catalog get the fragment builder prefab when the event's
        // dauberRewardFraction is below 1. All other items get the default prefab.
        if(dauberItem != null && collectionData.dauberRewardFraction < 1f)
        {
            go = (GameObject)GameObject.Instantiate(fragmentRewardBuilderIconPrefab);
        }
        else
        {
            go = (GameObject)GameObject.Instantiate(defaultIconPrefab);
        }
        
        TierLineIconView lineIcon = go.GetComponent<TierLineIconView>();

        lineIcon.Initialize(icon, tutorialController);

        go.transform.SetParent(rewardIconTransform.transform, false);
        go.transform.localPosition = Vector3.zero;
    }
}
