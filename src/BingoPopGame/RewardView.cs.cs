/*
 * Shows a card cell reward's icon and plays its collection animation. `Setup` first looks for the
 * reward's item name in the inspector table, where any puzzle piece matches an entry named
 * "puzzle". If nothing matches, it loads the reward's icon path, asynchronously through the game's
 * resource loader or directly from Unity `Resources` when no `BingoPop` instance exists.
 * `AnimateCollectionReward` moves this view's parent under a given object, fades the icon and
 * sparkle in, and grows them. When the grow finishes it calls `HideCollectionRewardAnimation`,
 * which shrinks and fades the view out and then deactivates it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Library.Animation;

namespace BingoPopGame
{
    /// <summary>
    /// Serializable so that the array of these pairs can be edited in the inspector on
    /// `RewardView`.
    /// </summary>
    [Serializable]
    public class RewardToSprite
    {
        public string ItemName;
        public Sprite Sprite;
    }

    public class RewardView : MonoBehaviour
    {
        public RewardToSprite[] rewardImages;

        public Image image;
        public Image SparkleImage;

        public void Setup(BPCardCellReward reward)
        {
            bool isPiece = ItemConstants.Puzzle.IsPuzzlePiece(reward.GetReward().ItemName);
            for (int i = 0; i < rewardImages.Length; i++)
            {
                // For a puzzle piece, the puzzle check and the exact-name check run on each entry
                // in turn, so whichever matching entry comes first in the array wins.
                if (isPiece && rewardImages[i].ItemName == "puzzle")
                {
                    image.sprite = rewardImages[i].Sprite;
                    return;
                }
                if (rewardImages[i].ItemName == reward.GetReward().ItemName)
                {
                    image.sprite = rewardImages[i].Sprite;
                    return;
                }
            }

            // Only reached when no table entry matched; these two reward types hide the image by
            // clearing its color, and the icon loaded below still lands on that hidden image.
            if (reward.RewardType == 113 || reward.RewardType == 114)
            {
                image.color = Color.clear;
            }

            if (!string.IsNullOrEmpty(reward.m_IconPath))
            {
                if (BingoPop.Get() != null)
                {
                    // The sprite is assigned later, from the loader's callback; a failed load only
                    // logs and leaves the current sprite.
                    BingoPop.Get().Resources.LoadSprite(reward.m_IconPath, (success, sprite) => 
                        {
                            if (success)
                            {
                                image.sprite = sprite;
                            }
                            else
                            {
                                Debug.Log("Couldn't load reward sprite: " + reward.m_IconPath);
                            }
                        }, true);
                }
                else
                {
                    // for the game scene, which we are testing in here
                    var sprite = Resources.Load<Sprite>(reward.m_IconPath);
                    // A path that `Resources` cannot resolve returns null and leaves the sprite
                    // unchanged.
                    if (sprite != null)
                    {
                        image.sprite = sprite;
                    }
                }
            }
            
        }

        public void AnimateCollectionReward(GameObject _parent)
        {
            SparkleImage.gameObject.SetActive(true);

            // Passing true keeps the parent's on-screen position while it moves under the new
            // object, and making it the last sibling draws it above its new siblings.
            this.transform.parent.SetParent(_parent.transform, true);
            this.transform.parent.SetAsLastSibling();

            // Both images start fully transparent so that they fade in when the color changes
            // start after their 0.2 second delay.
            SparkleImage.color = new Color(1, 1, 1, 0);
            image.color = new Color(1, 1, 1, 0);

            VelrilixAnim.Get().ChangeColor(image, Color.white, 1, null, 0.2f, VelrilixAnimEaseType.EaseOutExp);
            VelrilixAnim.Get().ChangeColor(SparkleImage, Color.white, 1, null, 0.2f, VelrilixAnimEaseType.EaseOutExp);

            VelrilixAnim.Get().Rotate(SparkleImage.gameObject, Vector3.forward * 180f, 2f, null, 0.2f, VelrilixAnimEaseType.Linear);

            // The view grows from 0.1 to 1.55 times its size over 1.5 seconds with an elastic
            // ease, and only when that finishes does the hide sequence begin.
            VelrilixAnim.Get().Scale(this.gameObject, Vector3.one * 0.1f, Vector3.one * 1.55f, 1.5f, () =>
                {
                    HideCollectionRewardAnimation();
                }, 0.2f, VelrilixAnimEaseType.EaseOutElastic);
        }

        void HideCollectionRewardAnimation()
        {
            // Unity's object bool check is false once this component has been destroyed, which
            // guards the case where the grow callback arrives after the view is gone.
            if(this)
            {
                VelrilixAnim.Get().ChangeColor(image, Color.clear, 0.3f, null, 0.2f, VelrilixAnimEaseType.EaseInExp);
                VelrilixAnim.Get().ChangeColor(SparkleImage, Color.clear, 0.2f, null, 0, VelrilixAnimEaseType.EaseInExp);

                VelrilixAnim.Get().Scale(SparkleImage.gameObject, Vector3.one, Vector3.zero, 0.1f, null);

                VelrilixAnim.Get().Scale(this.gameObject, Vector3.one * 1.55f, Vector3.one * 0.1f, 0.3f, () =>
                {
                    // The parent drops back to first sibling so it draws behind the others, but it
                    // stays under the object it was moved to.
                    this.transform.parent.SetAsFirstSibling();
                    this.gameObject.SetActive(false);
                }, 0.2f, VelrilixAnimEaseType.EaseInExp);
            }
        }
    }
}
