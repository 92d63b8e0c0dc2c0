/*
 * Base view for one card in a game summary row. It keeps the rewards added to it and running cash,
 * xp and token totals, and positions itself in its parent by the current child count. Subclasses
 * fill in Initialize, and AddReward calls should come before anything reads the totals or the
 * reward list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Core;
using Bingo.ReferenceData;

public class GameSummaryCardView : MonoBehaviour
{
    const string RewardPrefabPath = "Prefabs/LobbyView/GameSummaryWinningsStars";

    /// <summary>
    /// Counts only rewards added with incrementCount set, so it can differ from rewards.Count.
    /// </summary>
    public int rewardCount = 0;

    public List<GameObject> animatedRewards;
    public string collectibleParticleImage;
    public RectTransform animationTransform;
    public Transform[] medalTransforms;
    public List<GameObject> medals;

    public int xpToReward = 0;

    public int tokensToReward = 0;
    public int cashToReward = 0;

    public Image flashSprite;

    protected List<GameRewardData> rewards = new List<GameRewardData>();

    public virtual void Initialize(GameObject parent, Transform startingTransform)
    {
        
    }

    public virtual float Spacing()
    {
        // The horizontal step between cards is 61.5% of this card's width; for example, a 200-wide
        // card gives 123.
        return this.GetRectTransform().rect.width * .615f;
    }

    protected void AddToParent(GameObject parent, Transform startingTransform)
    {
        transform.SetParent(parent.transform, false);
        // Becomes the first sibling, yet its x comes from the parent's child count. For example,
        // with 3 children, Spacing 123 and world scale 1, x is 2 + 2 × 123 = 248. The y and z
        // values are taken from startingTransform.
        transform.SetAsFirstSibling();
        transform.localPosition = new Vector3(2*transform.lossyScale.x + ((parent.transform.childCount - 1) * Spacing()), startingTransform.localPosition.y, startingTransform.localPosition.z);
    }
    
    public void AnimateStars()
    {
        // The stars are spawned at the animation anchor and then reparented with world position
        // kept, so they stay where the anchor was while belonging to the card's parent.
        GameObject animatedReward = Instantiate(Resources.Load<GameObject>(RewardPrefabPath));
        animatedReward.transform.SetParent(animationTransform);
        animatedReward.transform.localPosition = Vector3.zero;
        animatedReward.transform.SetParent(transform.parent);
        animatedReward.transform.localScale = Vector3.one;
    }
    
    public void AddReward(GameRewardData reward, bool incrementCount = true)
    {
        // Null rewards are ignored.
        if(reward != null)
        {
            rewards.Add(reward);

            if (incrementCount)
            {
                this.rewardCount++;
            }

            TallyReward(reward);
        }
    }
    
    /// <summary>
    /// Only cash, xp and tokens are tallied. Other item names stay in rewards but add to no total.
    /// </summary>
    private void TallyReward(GameRewardData reward)
    {
        if(reward.m_rewardData.ItemName == "cash")
        {
            cashToReward += reward.m_rewardData.GetQuantity();
        }
        else if (reward.m_rewardData.ItemName == "xp")
        {
            xpToReward += reward.m_rewardData.GetQuantity();
        }
        else if (reward.m_rewardData.ItemName == "tokens")
        {
            tokensToReward += reward.m_rewardData.GetQuantity();
        }
    }
}
