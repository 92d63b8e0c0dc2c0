/*
 * One reward marker on the tier path. Setup fills in the text and scale, loads the reward and
 * background sprites, hides each image whose load fails, and turns every part back on.
 * UpdateCompletionProgress switches the tab between complete and incomplete only when that state
 * changes, as tracked by isComplete, either hiding the tab's parts or swapping in a completion
 * icon and text.
 */
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Library.AssetBundles;

namespace Velrilix.Framework.Casual.Events.Collections
{
    public class RewardTab : MonoBehaviour
    {
        public Image tierLine;
        public Image background;
        public Text rewardText;
        public Image rewardImage;
        /// <summary>
        /// Lets UpdateCompletionProgress act only when the state flips, so repeated reports neither
        /// reload sprites nor toggle images again.
        /// </summary>
        private bool isComplete;

        private VelrilixResourceManager m_resourceManager;

        string completeImage = "Assets/Resources/Sprites/Collections/completedcheckGreen.png";
        
        public void Setup(string _rewardImagePath, string _rewardText, string _tabBackgroundPath, float _prizeScale, VelrilixResourceManager resourceManager)
        {
            rewardText.text = _rewardText;

            rewardImage.gameObject.transform.localScale = Vector3.one * _prizeScale;
            m_resourceManager = resourceManager;
            resourceManager.LoadSprite(_rewardImagePath, (success, sprite) => {
                if(success)
                {
                    rewardImage.sprite = sprite;
                }
                else
                {
                    rewardImage.enabled = false;
                }
            });

            if (background != null)
            {
                resourceManager.LoadSprite(_tabBackgroundPath, (success, sprite) =>
                    {
                        if (success)
                        {
                            background.sprite = sprite;
                        }
                        else
                        {
                            background.enabled = false;
                        }
                    });
            }
            // Turns every part back on, which undoes an earlier DisableImages(true) when a tab is
            // reused.
            DisableImages(false);
        }

        /// <summary>
        /// true hides the parts and false shows them. Each part is null-checked, and the text is
        /// toggled through its GameObject rather than the component.
        /// </summary>
        public void DisableImages(bool disabled)
        {
            if (tierLine != null)
            {
                tierLine.enabled = !disabled;
            }
            if(background != null)
            {
                background.enabled = !disabled;
            }
            if(rewardImage != null)
            {
                rewardImage.enabled = !disabled;
            }
            if(rewardText != null)
            {
                rewardText.gameObject.SetActive(!disabled);
            }
        }

        /// <summary>
        /// At 1.0 or more the tab completes once: with removeOnComplete its parts are hidden;
        /// otherwise the completion sprite replaces the reward image and the text reads COMPLETED
        /// if that load succeeds. Dropping below 1.0 again clears the flag and shows the parts.
        /// </summary>
        public void UpdateCompletionProgress(float percentage, bool removeOnComplete = false)
        {
            if(percentage >= 1.0f && !isComplete)
            {
                isComplete = true;
               
                if(removeOnComplete)
                {
                    DisableImages(true);
                }
                else
                {
                    m_resourceManager.LoadSprite(completeImage, (success, sprite) =>
                        {
                            if (success)
                            {
                                rewardImage.sprite = sprite;
                                rewardText.text = "COMPLETED";
                            }
                        });
                }
            }
            else if(percentage < 1.0f && isComplete)
            {
                isComplete = false;
                DisableImages(false);
            }
        }
    }
}
